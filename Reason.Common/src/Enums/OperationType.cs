/*
 * Lists comparison operations, each prefixed by a ParameterType member name; the three NONE
 * members share that type's number, 1 to 3, and real comparisons begin at 4.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum OperationType
    {
        Alphanumeric_NONE = 1,

        Number_NONE = 2,

        Date_NONE = 3,

        Number_GREATER = 4,

        Number_LOWER = 5,

        Number_EQUAL = 6,

        Number_GREATER_OR_EQUAL = 7,

        Number_LOWER_OR_EQUAL = 8,

        Date_ON =9,

        Date_BEFORE = 10,

        Date_AFTER = 11,

        Date_ON_AND_BEFORE = 12,

        Date_ON_AND_AFTER = 13,

        Number_BETWEEN = 14,

        Date_BETWEEN =15
    }
}
