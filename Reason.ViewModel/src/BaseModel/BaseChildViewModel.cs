/*
 * Defines a base view model that lets child view models send requests to a host through one event,
 * plus the action object that carries each request. A subclass calls ExecuteChildViewModelEvent
 * with a ChildViewModelAction saying what to open or refresh, and the host's handler acts on it.
 * The base load, save and close overrides do nothing and report success, so a subclass overrides
 * only what it needs.
 */
using Reason.Common.Enums;
using Reason.Common;
using Reason.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

namespace Reason.ViewModel.BaseModel
{
    /// <summary>
    /// Base class for all Child ViewModel classes in the Aplication.<seealso cref="Reason.ViewModel.BaseModel.BaseModelClass"/>
    /// </summary>
    public class BaseChildViewModel : BaseModelClass
    {
        public delegate void ChildViewModelHandle(ChildViewModelAction childViewModelAction);
        /// <summary>
        /// Occurs when included child views load.
        /// </summary>
        public event ChildViewModelHandle ChildViewModelEvent;

        /// <summary>
        /// execute the activity chain for Child window.
        /// </summary>
        /// <param name="childViewModelAction"></param>
        public void ExecuteChildViewModelEvent(ChildViewModelAction childViewModelAction)
        {
            // With no subscriber the request is silently dropped, and invoking the null delegate
            // would throw.
            if (ChildViewModelEvent != null)
            {
                ChildViewModelEvent(childViewModelAction);
            }
        }

        /// <summary>
        /// The colour hooks are empty by default, so a color name sent to a child that does not
        /// override them has no effect.
        /// </summary>
        public virtual void SetControlForeColor(string colorName)
        {

        }

        public virtual void SetControlBackColor(string colorName)
        {

        }

        public override void LoadControl()
        {

        }

        public override Boolean SaveData()
        {
            return true;
        }

        public override Boolean CloseControl()
        {
            return true;
        }
    }

    /// <summary>
    /// Class for ChildViewModel Action
    /// </summary>
    public class ChildViewModelAction
    {
        /// <summary>
        /// The host reads ActionType to choose what to do, and reads the other properties only as
        /// that action needs them.
        /// </summary>
        public ActionType ActionType { get; set; }

        public BaseEntity Entity { get; set; }

        public MenuName MenuItem { get; set; }

        public Boolean IsOpenInDiffrentWindow { get; set; }

        public Boolean IsRefreshItemWindow { get; set; }

        public PopupViewName PopupItem { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<BaseEntity> Entities { get; set; }

        public List<MenuItemViewModel> MenuItems { get; set; }

        public List<ToolbarItemViewModel> ToolbarItems { get; set; } 
    }
}
