/*
 * Kinds of parameter value, numbered from 1; zero names no member.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum ParameterType
    {
        Alphanumeric = 1,

        Number = 2,

        Date = 3
    }
}
