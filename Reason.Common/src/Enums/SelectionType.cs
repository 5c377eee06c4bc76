/*
 * Two selection modes; Manual is zero, so it is the default.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum SelectionType
    {
        Manual = 0,
        Auto = 1,
    }
}
