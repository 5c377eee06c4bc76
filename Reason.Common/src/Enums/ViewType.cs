
/*
 * Two view types, All and Saved; All, zero, is the default.
 */
namespace Reason.Common.Enums
{
    public enum ViewType
    {
        All =0,
        Saved =1,
    }
}
