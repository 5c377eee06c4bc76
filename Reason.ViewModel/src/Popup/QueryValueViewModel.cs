/*
 * Adds only an empty public constructor to BasePopupViewModel, which supplies all of its behavior.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;

namespace Reason.ViewModel.Popup
{
    public class QueryValueViewModel : BasePopupViewModel
    {
        #region Public Members

        #region Constructor

        public QueryValueViewModel()
        {
        }

        #endregion

        #endregion
    }
}
