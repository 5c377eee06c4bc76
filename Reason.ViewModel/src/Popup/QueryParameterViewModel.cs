/*
 * Declares a popup view model with only an empty constructor, so all its behavior comes from
 * BasePopupViewModel.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class QueryParameterViewModel : BasePopupViewModel
    {
        #region Public Members

        #region Constructor

        public QueryParameterViewModel()
        {
        }

        #endregion

        #endregion

    }
}
