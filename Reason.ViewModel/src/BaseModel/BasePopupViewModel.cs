using Reason.Common;
using Reason.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Reason.ViewModel.BaseModel;
using Reason.Common.Enums;
namespace Reason.ViewModel.BaseModel
{
    /// <summary>
    /// ViewModel for BasePopup
    /// </summary>
    public class BasePopupViewModel : BaseModelClass
    {

        public override void LoadControl()
        {

        }

        /// <summary>
        /// Default popup saves and closes always succeed; derived popups override these to veto.
        /// </summary>
        public override Boolean SaveData()
        {
            return true;
        }

        public override Boolean CloseControl()
        {
            return true;
        }

        #region Poup General Event

        public delegate void SavePopupControlValue(BaseEntity entity);
        /// <summary>
        /// event to save the current value of popup
        /// </summary>
        public event SavePopupControlValue SavePopupControlValueEvent;

        /// <summary>
        /// Save popup control entity
        /// </summary>
        /// <param name="enitity"></param>
        public void SavePopupValue(BaseEntity enitity)
        {
            // A handler that throws is logged and reported to the user instead of reaching the
            // caller.
            try
            {
                // With no subscriber nothing is saved and no error occurs.
                if (SavePopupControlValueEvent != null)
                {
                    SavePopupControlValueEvent(enitity);
                }
            }
            catch (Exception exception)
            {
                ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving data from a popup window.");
            }
        }

        public delegate void ClosePopupControl();
        /// <summary>
        /// event to close the popup
        /// </summary>
        public event ClosePopupControl ClosePopupControlEvent;

        /// <summary>
        /// Close popup control
        /// </summary>
        public void ClosePopup()
        {
            // Close errors are only logged; no message box is shown, unlike the save methods.
            try
            {
                if (ClosePopupControlEvent != null)
                {
                    ClosePopupControlEvent();
                }
            }
            catch (Exception exception)
            {
                ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);                
            }
        }
        #endregion Poup General Event

        #region Poup General List Event
        /// <summary>
        /// List version of the save event, for popups that return several entities at once.
        /// </summary>
        public delegate void SavePopupControlListValue(ObservableCollection<BaseEntity> entity);
        /// <summary>
        /// event to save the current value of popup
        /// </summary>
        public event SavePopupControlListValue SavePopupControlListValueEvent;

        /// <summary>
        /// Save popup control entity
        /// </summary>
        /// <param name="entity"></param>
        public void SavePopupValue(ObservableCollection<BaseEntity> entity)
        {
            try
            {
                if (SavePopupControlListValueEvent != null)
                {
                    SavePopupControlListValueEvent(entity);
                }
            }
            catch (Exception exception)
            {
                ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("Error in save data");
            }
        }
        #endregion

        #region PoupWindow

        public delegate void OpenPopupWindowHandle(BaseEntity entity, PopupViewName popupItem);
        /// <summary>
        /// Occurs when popup view window opens.
        /// </summary>
        public event OpenPopupWindowHandle PopupWindowEvent;

        /// <summary>
        /// execute the activity chain for popup window.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="popupItem"></param>
        public void ShowPopupWindow(BaseEntity entity, PopupViewName popupItem)
        {
            // Unlike the save and close methods, exceptions from handlers reach the caller here.
            if (PopupWindowEvent != null)
            {
                PopupWindowEvent(entity, popupItem);
            }
        }
        #endregion

    }
}
