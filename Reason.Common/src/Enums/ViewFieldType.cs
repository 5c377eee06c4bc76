/*
 * Field kinds of a view, numbered implicitly from 0, Checkbox.
 */
namespace Reason.Common.Enums
{
    public enum ViewFieldType
    {
        Checkbox,
        LinkItem,
        Parameter,
        Item_ID,
    }
}
