/*
 * Names main views; None is 0, ItemView 1, and later members count up from it.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum ViewName
    {
        None = 0,

        ItemView = 1,

        ParameterValueView,

        ParameterView,

        QueryView,

        ResultView,

        StackView,
    }
}
