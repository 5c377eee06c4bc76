using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.Model;
using Reason.View.Factory;
using Reason.ViewModel.BaseModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Reason.View
{
    /// <summary>
    /// Hosts the popup named by PopupViewName and hands its saved values on, tagged with that
    /// name. ItemView and StackView have no popup view: they are hosted as their screens.
    /// </summary>
    public partial class PopupWindow : Window
    {
        public delegate void SavePopupControlValue(PopupViewName popupViewName, BaseEntity entity);
        public event SavePopupControlValue SavePopupControlValueEvent;

        public delegate void SavePopupControlListValue(PopupViewName popupViewName, ObservableCollection<BaseEntity> entityList);
        public event SavePopupControlListValue SavePopupControlListValueEvent;

        public BaseEntity Entity { get; set; }
        public ObservableCollection<BaseEntity> EntityList { get; set; }
        public PopupViewName PopupViewName { get; set; }
        public BaseChildViewModel ChildViewModel { get; private set; }
        public BasePopupViewModel PopupViewModel { get; private set; }

        public PopupWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The content is built when the window is shown, after the caller has set Entity,
        /// EntityList and PopupViewName and subscribed the save events.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            ViewName viewName;
            UserControl view;
            if (Type.GetType($"Reason.View.Popup.{PopupViewName}") == null && Enum.TryParse(PopupViewName.ToString(), out viewName))
            {
                view = ViewFactory.CreateObject(viewName);
                ChildViewModel = (BaseChildViewModel)view.DataContext;
            }
            else
            {
                view = PopupViewFactory.CreateObject(PopupViewName);
                PopupViewModel = (BasePopupViewModel)view.DataContext;
                PopupViewModel.SavePopupControlValueEvent += SaveValue;
                PopupViewModel.SavePopupControlListValueEvent += SaveList;
                PopupViewModel.ClosePopupControlEvent += Close;
                PopupViewModel.PopupWindowEvent += ShowNestedPopup;
            }
            BaseModelClass model = (BaseModelClass)view.DataContext;
            model.Entity = Entity;
            model.EntityList = EntityList;
            model.LoadControl();

            var display = (PopupDisplayAttribute[])typeof(PopupViewName).GetField(PopupViewName.ToString()).GetCustomAttributes(typeof(PopupDisplayAttribute), true);
            if (string.IsNullOrEmpty(Title) && display.Length > 0)
            {
                Title = display[0].Name;
            }
            Content = view;
        }

        public void RefreshData(BaseEntity entity)
        {
            ((BaseModelClass)ChildViewModel ?? PopupViewModel)?.RefreshData(entity);
        }

        /// <summary>
        /// A popup closes once its value is saved; the saved-query list stays open and reports
        /// each query picked.
        /// </summary>
        private void SaveValue(BaseEntity entity)
        {
            SavePopupControlValueEvent?.Invoke(PopupViewName, entity);
            if (PopupViewName != PopupViewName.QueryListView)
            {
                Close();
            }
        }

        private void SaveList(ObservableCollection<BaseEntity> entityList)
        {
            SavePopupControlListValueEvent?.Invoke(PopupViewName, entityList);
            Close();
        }

        /// <summary>
        /// A popup opened from this one saves on this one's behalf.
        /// </summary>
        private void ShowNestedPopup(BaseEntity entity, PopupViewName popupItem)
        {
            var popup = new PopupWindow { Owner = this, Width = Width, Height = Height, Entity = entity, PopupViewName = popupItem };
            popup.SavePopupControlValueEvent += (name, value) => SaveValue(value);
            popup.SavePopupControlListValueEvent += (name, list) => SaveList(list);
            popup.ShowDialog();
        }
    }
}
