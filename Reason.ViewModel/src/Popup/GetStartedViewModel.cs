using Reason.Common;
using Reason.Model;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System.Windows;

namespace Reason.ViewModel.Popup
{
    /// <summary>
    /// View Model for Get started screen
    /// </summary>
    public class GetStartedViewModel : BasePopupViewModel
    {
     
       
    }



}
