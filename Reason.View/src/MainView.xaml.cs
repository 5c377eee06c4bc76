/*
 * Hosts the main screen: the current child view sits in MenuControlContainer, and popup windows
 * are opened and tracked around it. Two inputs drive it: MVVM Light NotificationMessages, matched
 * by their text in NotificationMessageReceived, and requests from child view models, dispatched in
 * ChildViewModel_ChildViewModelEvent. DisplayMenuControl builds the child view through
 * ViewFactory, stores its view model as the MainViewModel's ChildViewControl and subscribes to its
 * events. Popups hand saved values back through SavePopupWindowValue to that same child. The
 * MainViewModel is read from DataContext on Loaded. Print, preview and PDF output come either from
 * the result grid's data via ReportManager or from a capture of the container itself.
 */
using Reason.Common;
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.Control;
using Reason.Model;
using Reason.Report;
using Reason.Task;
using Reason.View.Factory;
using Reason.ViewModel;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Popup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO; 

namespace Reason.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// The screen's MainViewModel, read from DataContext each time Loaded fires. It is null
        /// before the first Loaded, and the handlers below read the current menu, view, toolbar and
        /// child view model through it.
        /// </summary>
        private MainViewModel _dataContext;

        /// <summary>
        /// Each kind of window has a field: the stack window, the general popup, the saved query
        /// list and the item spec window. A field is null while no window of that kind is open, and
        /// CloseAllPopupWindow closes and nulls all four.
        /// </summary>
        private PopupWindow _popupWindowStack;
        private PopupWindow _popupWindow;
        private PopupWindow _popupWindowQueries;
        /// <summary>
        /// The item spec window is a second MainWindow built for MenuName.QueryResult_EditItem, not
        /// a PopupWindow, so CreatePopupWindow wires no save events to it. OpenInDiffrentWindow
        /// creates it and its callers show it.
        /// </summary>
        private MainWindow _popupWindowItemSpec;

        public MainView()
        {
            InitializeComponent();

            // Every NotificationMessage sent on the default messenger reaches
            // NotificationMessageReceived, which sorts the messages by their text. Messages that
            // arrive before Loaded find _dataContext still null.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, NotificationMessageReceived);
            this.Loaded += MainView_Loaded;
        }
      
        /// <summary>
        /// WPF raises Loaded each time the control joins a loaded visual tree, so the view model
        /// redisplays its current menu each time, not just once.
        /// </summary>
        void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext = this.DataContext as MainViewModel;
            _dataContext.DisplayMenuControl(_dataContext.CurrentMenu);
            
        }

        /// <summary>
        /// The active flag is kept on Application.Current.MainWindow rather than on this control,
        /// so this setter and the getter below share one value for the whole application. The cast
        /// requires the application's main window to be a MainWindow.
        /// </summary>
        private void SetItemSpecPopupWindowActive(bool active)
        {
            var window = (MainWindow)System.Windows.Application.Current.MainWindow;
            window.ItemSpecPopupWindowActive = active;
        }

        private bool GetItemSpecPopupWindowActive()
        {
            var window = (MainWindow)System.Windows.Application.Current.MainWindow;
            return window.ItemSpecPopupWindowActive;
        }

        #region ColorPicker
        /// <summary>
        /// Builds a "#RRGGBB" string from the picked colour and drops alpha: R 255, G 128, B 0
        /// gives "#FF8000". CurrentToolbar decides whether the string becomes the child's text
        /// colour or its back colour. Under any other toolbar nothing is applied, yet the picker
        /// still closes.
        /// </summary>
        private void colorPicker_ColorSelected(System.Windows.Media.Color color)
        {
            string color2String = $"#{color.R.ToString("X2")}{color.G.ToString("X2")}{color.B.ToString("X2")}";

            if (_dataContext.CurrentToolbar == ToolbarName.TextColor)
            {
                _dataContext.ChildViewControl.SetControlForeColor(color2String);
            }
            else if (_dataContext.CurrentToolbar == ToolbarName.BackColor)
            {
                _dataContext.ChildViewControl.SetControlBackColor(color2String);
            }

            //--> Close Color Picker
           
            this.colorPicker.Visibility = Visibility.Hidden;
        }

        private void colorPicker_Closed()
        {
            //--> Close Color Picker

            this.colorPicker.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Context Menu
        /// <summary>
        /// PreviewMouseDown tunnels before Click, so the toolbar item's context-menu flag is
        /// cleared on every press. ShowContextMenu raises it again only for the buttons that open a
        /// menu.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                HideShowContextMenu(btn, false);
            }
        }

        /// <summary>
        /// Click either opens a context menu or runs a capture, depending on the toolbar item
        /// carried in the button's CommandParameter.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                ShowContextMenu(btn);
            }
        }

        /// <summary>
        /// The two print menu items build report data from the result grid. Whether that data is
        /// printed, previewed or mailed follows CurrentToolbar in OpenReportWindow.
        /// </summary>
        private void AllItemMenu_Click(object sender, RoutedEventArgs e)
        {
            PrintAllItems();
        }

        private void PrintCheckedItems_Click(object sender, RoutedEventArgs e)
        {
            PrintCheckedItems();
        }

        /// <summary>
        /// The two capture menu items work on the visible container itself rather than on grid
        /// data.
        /// </summary>
        private void CapturePrint_Click(object sender, RoutedEventArgs e)
        {
            CaptureScreenToPrint();
        }

        private void CapturePDF_Click(object sender, RoutedEventArgs e)
        {
            CaptureScreenToPDF();
        }

        #endregion

        #region Popup Window Event

        /// <summary>
        /// Central dispatcher for requests from child view models. These come from the views shown
        /// by DisplayMenuControl, from the stack window's view model, and from requests synthesized
        /// in NotificationMessageReceived. An action type with no case here is ignored.
        /// </summary>
        private void ChildViewModel_ChildViewModelEvent(ChildViewModelAction childViewModelAction)
        {
            switch (childViewModelAction.ActionType)
            { 
                case ActionType.OpenMenuControl:
                    // Three exclusive cases: open the entity in a separate stack window, refresh a
                    // window already open, or switch the main screen to the requested menu.
                    if (childViewModelAction.IsOpenInDiffrentWindow)
                    {
                        ShowStackWindow(childViewModelAction.Entity);
                    }
                    else if (childViewModelAction.IsRefreshItemWindow)
                    {
                        // A refresh goes to the stack window when one is open, and otherwise to
                        // the item spec window. With neither window open, or with no entity,
                        // nothing happens. Show comes before RefreshData so that a hidden window
                        // reappears.
                        if (childViewModelAction.Entity != null)
                        {
                            if (_popupWindowStack != null)
                            {
                                _popupWindowStack.Show();
                                _popupWindowStack.RefreshData(childViewModelAction.Entity);
                            }
                            else if (_popupWindowItemSpec != null)
                            {
                                _popupWindowItemSpec.Show();
                                _popupWindowItemSpec.RefreshData(childViewModelAction.Entity);
                            }
                        }
                    }
                    else
                    {

                        // The entity and menu are stored on the view model before it is asked to
                        // display the menu, so the new child view is built with them.
                        _dataContext.Entity = childViewModelAction.Entity;
                        _dataContext.CurrentMenu = childViewModelAction.MenuItem;
                        _dataContext.DisplayMenuControl(childViewModelAction.MenuItem);

                        // The private DisplayMenuControl below closes every popup window, so an
                        // extra window is opened only after the menu has been displayed. Only the
                        // edit-item menu requested with the item popup gets the item spec window.
                        if (childViewModelAction.MenuItem == MenuName.QueryResult_EditItem
                            && childViewModelAction.PopupItem == PopupViewName.ItemView)
                        {
                            OpenInDiffrentWindow();
                            this._popupWindowItemSpec.Show();
                        }
                        else if (childViewModelAction.PopupItem == PopupViewName.StackView)
                        {
                            // The table with the stack beside it, opened after DisplayMenuControl
                            // for the same reason.
                            ShowStackWindow(childViewModelAction.Entity);
                        }
                    }
                    break;
                case ActionType.OpenPopupWindow:
                    ShowPopupWindow(childViewModelAction.Entities, childViewModelAction.Entity, childViewModelAction.PopupItem);
                    break;
                case ActionType.ShowHelpURL:
                    // Help opens the address registered for the menu shown now, not for any menu
                    // named in the action.
                    ShowHelpURL(_dataContext.CurrentMenu); 
                    break;
                case ActionType.UpdateMenuAndToolbarItem:
                    // The menu and toolbar lists are replaced on the view model; nothing on this
                    // screen is rebuilt here.
                    _dataContext.ChangeMenuAndToolbarItem(childViewModelAction.MenuItems, childViewModelAction.ToolbarItems);
                    break;
                case ActionType.DisplayItemOnTop:
                    // The request reaches the stack window only when one is open and its child
                    // view model is a StackViewModel. Otherwise it is dropped.
                    if (this._popupWindowStack != null)
                    {
                        var stackViewModel = this._popupWindowStack.ChildViewModel as StackViewModel;
                        if (stackViewModel != null)
                        {
                            stackViewModel.DisplayItemOnTop(childViewModelAction.Entity);
                        }
                    }
                    break;
                case ActionType.ClosePopupWindow:
                    // The general popup, the query list, the item spec window and the stack window
                    // are all closed alike.
                    CloseAllPopupWindow();
                    break;
                case ActionType.CloseItemSpecPopup:
                    // Acts only while the application-wide flag says an item spec window is
                    // active, that is from OpenInDiffrentWindow until CloseAllPopupWindow clears
                    // the flag.
                    if(GetItemSpecPopupWindowActive())
                    {
                        // The window hosting this control is found as the parent of its Grid
                        // parent. It is hidden rather than closed, so the window object lives on.
                        var mainWindow = ((Grid)this.Parent).Parent as MainWindow;
                        mainWindow.Visibility = Visibility.Hidden;
                        // The item was saved on close: the result screen shows it again.
                        _dataContext.RefreshItemView();
                    }
                    break;
            }
        }

        /// <summary>
        /// Both save events funnel into SavePopupWindowValue: a list save passes no entity, and a
        /// single save passes no list.
        /// </summary>
        private void _popupWindow_SavePopupControlListValueEvent(PopupViewName popupViewName, ObservableCollection<BaseEntity> entityList)
        {
            this.SavePopupWindowValue(popupViewName, null, entityList);
        }

        private void _popupWindow_SavePopupControlValueEvent(PopupViewName popupViewName, BaseEntity entity)
        {
            this.SavePopupWindowValue(popupViewName, entity, null);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Only toolbar buttons whose DataContext is a ToolbarItemViewModel carry the flag; other
        /// buttons are left unchanged.
        /// </summary>
        private void HideShowContextMenu(Button button, bool isShowContextMenu)
        {
            if (button.DataContext is ToolbarItemViewModel)
            {
                (button.DataContext as ToolbarItemViewModel).IsVisibleContextMenu = isShowContextMenu;
            }
        }

        /// <summary>
        /// Branches are tried in order, and the first match wins. Most use Contains, so a text
        /// naming both DisplayMenuControl and Help is handled as DisplayMenuControl. The text and
        /// back colour branches need the exact toolbar name, with case ignored.
        /// </summary>
        private void NotificationMessageReceived(GalaSoft.MvvmLight.Messaging.NotificationMessage msg)
        {
            if (msg.Notification.Contains(NotificationMessages.DisplayMenuControl.ToString()))
            {
                string viewName = string.Empty;

                // Split always returns at least one piece, so the view name is the text after the
                // last colon. "DisplayMenuControl:ItemView" gives "ItemView",
                // "DisplayMenuControl:" gives "", and a text with no colon gives the whole text.
                if (msg.Notification.Split(':').Count() > 0)
                {
                    viewName = msg.Notification.Split(':').LastOrDefault();
                }

                if(_dataContext != null)
                {                    
                    // A redisplay needs both a view and a menu. An empty view name refreshes
                    // whatever is shown, while a named one refreshes only when it matches the
                    // current view, so notices for other screens are ignored. With no menu the
                    // container is emptied; with a menu but no view nothing changes.
                    if(_dataContext.ViewName != ViewName.None && _dataContext.CurrentMenu != MenuName.None)
                    {
                        if (viewName.Length == 0)
                        {                           
                            DisplayMenuControl();
                        }
                        else if (viewName.Length > 0)
                        {                            
                            if (viewName == _dataContext.ViewName.ToString())
                            {
                                //--> Refresh current view control.
                                DisplayMenuControl();                                
                            }
                        }
                    }
                    else if (_dataContext.CurrentMenu == MenuName.None)
                    {
                        //--> Clear Menu Container.
                        ClearMenuContainer(true);
                    }                    
                }
            }
            else if (msg.Notification.Contains(NotificationMessages.PopupWindow.ToString()))
            {
                if (_dataContext != null)
                {   

                    // Escape re-raises ShowPopup for the view model's current popup with no
                    // entity. ShowPopupWindow ignores PopupViewName.None.
                    ChildViewModel_ChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.OpenPopupWindow, Entity = null, PopupItem = _dataContext.PopupViewName });
                }
            }
            else if (msg.Notification.Contains(NotificationMessages.File_Exit.ToString()))
            {
                // Ends the whole application, closing every window and not just this screen.
                System.Windows.Application.Current.Shutdown();
            }
            else if (msg.Notification.Equals(ToolbarName.TextColor.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                //--> Display Color Picker Popup.

                if (_dataContext != null && (msg.Target == null || msg.Target == _dataContext))
                {
                    // The picker opens only when the current child has something selected: a
                    // selected parameter, a selected result cell of parameter type, or a selected
                    // item whose current marker field supplies the colour. Messages aimed at
                    // another target are ignored. Black is offered as the reset colour for text.
                    if (_dataContext.ChildViewControl is ParameterViewModel)
                    {
                        var _parameterViewModel = (ParameterViewModel)_dataContext.ChildViewControl;
                        if (_parameterViewModel.SelectedParameter != null)
                        {
                            this.colorPicker.Heading = "Set Text Color";
                            this.colorPicker.SetColor(_parameterViewModel.SelectedParameter.ForeColor);
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.Black);
                        }
                    }
                    else if (_dataContext.ChildViewControl is ResultViewModel)
                    {
                        var _resultViewModel = (ResultViewModel)_dataContext.ChildViewControl;
                        if (_resultViewModel.SelectedResult != null
                            && _resultViewModel.SelectedResult.ViewFieldType == ViewFieldType.Parameter)
                        {
                            this.colorPicker.Heading = "Set Text Color";
                            this.colorPicker.SetColor(_resultViewModel.SelectedResult.ForeColor);
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.Black);
                        }
                    }
                    else if (_dataContext.ChildViewControl is ItemViewModel)
                    {
                        var _itemViewModel = (ItemViewModel)_dataContext.ChildViewControl;
                        if (_itemViewModel.SelectedItem != null)
                        {
                            this.colorPicker.Heading = "Set Text Color";
                            this.colorPicker.SetColor(_itemViewModel.GetCurrentMarkerFieldForegroundColor());
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.Black);
                        }
                    }
                }
            }
            else if (msg.Notification.Equals(ToolbarName.BackColor.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                //--> Display Color Picker Popup.

                if (_dataContext != null && (msg.Target == null || msg.Target == _dataContext))
                {                    
                    // Same selection rules as the text colour branch, except that the starting
                    // colour is the back colour and white is the reset colour.
                    if (_dataContext.ChildViewControl is ParameterViewModel)
                    {
                        var _parameterViewModel = (ParameterViewModel)_dataContext.ChildViewControl;
                        if (_parameterViewModel != null && _parameterViewModel.SelectedParameter != null)
                        {
                            this.colorPicker.Heading = "Set Background Color";
                            this.colorPicker.SetColor(_parameterViewModel.SelectedParameter.BackColor);
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.White);
                        }
                    }
                    else if (_dataContext.ChildViewControl is ResultViewModel)
                    {
                        var _resultViewModel = (ResultViewModel)_dataContext.ChildViewControl;
                        if (_resultViewModel != null && _resultViewModel.SelectedResult != null
                            && _resultViewModel.SelectedResult.ViewFieldType == ViewFieldType.Parameter)
                        {
                            this.colorPicker.Heading = "Set Background Color";
                            this.colorPicker.SetColor(_resultViewModel.SelectedResult.BackColor);
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.White);
                        }
                    }
                    else if (_dataContext.ChildViewControl is ItemViewModel)
                    {
                       
                        var _itemViewModel = (ItemViewModel)_dataContext.ChildViewControl;
                        if(_itemViewModel.SelectedItem != null)
                        {
                            this.colorPicker.Heading = "Set Background Color";
                            this.colorPicker.SetColor(_itemViewModel.GetCurrentMarkerFieldBackgroundColor());
                            this.colorPicker.Visibility = Visibility.Visible;
                            this.colorPicker.SetResetColor(System.Drawing.KnownColor.White);
                        }
                    }
                }
            }            
            else if (msg.Notification.Contains(MenuName.Help.ToString()))
            {
                //--> Open Help URL

                this.ShowHelpURL(MenuName.Help);
            }            
            else if (msg.Notification.Contains("RefreshItemView"))
            {
                //--> Refresh Item View - When update item from  popup for all view.
                if (msg.Notification.Contains(_dataContext.ViewName.ToString()))
                {
                    // Reached only for texts that contain RefreshItemView and the current view's
                    // name; the open saved query list then moves to its first item. A text that
                    // also contains Help is taken by the earlier Help branch instead.
                    if (_popupWindowQueries != null && _popupWindowQueries.PopupViewModel is QueryListViewModel)
                    {
                        (_popupWindowQueries.PopupViewModel as QueryListViewModel).ShowQueryFirstItem();
                    }
                }
            }
        }

        /// <summary>
        /// Remove menu user control from menu container 
        /// </summary>
        /// <param name="isDisplayBackImage"></param>
        private void ClearMenuContainer(bool isDisplayBackImage)
        {            
            // Removes every child view from the container. ChildViewControl on the view model
            // keeps pointing at the last child view model.
            this.MenuControlContainer.Children.Clear();
        }

        //--> Dispaly Menu User Conrol in Center
        private void DisplayMenuControl()
        {
            // The steps run in a fixed order: popups close first, then the new view is created,
            // and only a view whose DataContext is a BaseChildViewModel replaces the old one. If
            // the factory returns null or another kind of view model, the old view stays in the
            // container even though the popups are already closed.
            if (this._dataContext.ViewName != ViewName.None)
            {
                this.CloseAllPopupWindow();
                UserControl view = Factory.ViewFactory.CreateObject(this._dataContext.ViewName);

                if (view != null)
                {
                    BaseChildViewModel childViewModel = view.DataContext as BaseChildViewModel;
                    if (childViewModel != null)
                    {
                        ClearMenuContainer(false);
                        // Removing the handler before adding it keeps at most one subscription
                        // when the same view model instance comes back, so each request is handled
                        // once.
                        childViewModel.ChildViewModelEvent -= ChildViewModel_ChildViewModelEvent;
                        childViewModel.ChildViewModelEvent += ChildViewModel_ChildViewModelEvent;
                        childViewModel.Entity = this._dataContext.Entity;
                        // The child is current before it loads, so requests it raises while
                        // loading reach this screen.
                        this._dataContext.ChildViewControl = childViewModel;
                        if (childViewModel is ItemViewModel)
                        {
                            // In the item spec window the item screen closes its window.
                            (childViewModel as ItemViewModel).ItemPopupModeActive = this._dataContext.IsSeprateWindow;
                        }
                        // LoadControl runs before the view is added to the container. The width
                        // check runs after, once the new view's MinWidth can be compared with this
                        // control.
                        childViewModel.LoadControl();
                        MenuControlContainer.Children.Add(view);
                        EnsureMinimumWidth(view.MinWidth);                        
                    }
                }
            }
            else if (this._dataContext.ViewName == ViewName.None)
            {
                //--> Clear Menu Container.
                ClearMenuContainer(true);
            }
        }
        
        /// <summary>
        /// The needed window width is the current width plus however much the view's MinWidth
        /// exceeds this control's current width. With a window of 1000, a control of 800 and a view
        /// MinWidth of 900: 1000 + 900 − 800 = 1100, so the window grows to 1100. If MinWidth is at
        /// most the control's width, the window is left alone; it is never narrowed.
        /// </summary>
        private void EnsureMinimumWidth(double minWidth)
        {
            //-- Make sure that the main window is wide enough to display the view.
            var mainWindow = ((Grid)this.Parent).Parent as MainWindow;
            double minMainWindowWidth = mainWindow.Width + minWidth - this.ActualWidth;
            if (mainWindow.Width < minMainWindowWidth) { mainWindow.Width = minMainWindowWidth; }
        }

        /// <summary>
        /// Each window is closed and its field nulled, so later checks for an open window find
        /// none. Closing the item spec window also clears the application-wide active flag; the
        /// other windows carry no flag.
        /// </summary>
        private void CloseAllPopupWindow()
        {
            if (this._popupWindow != null)
            {
                this._popupWindow.Close();
                this._popupWindow = null;
            }

            if (this._popupWindowQueries != null)
            {
                this._popupWindowQueries.Close();
                this._popupWindowQueries = null;
            }

            if (this._popupWindowItemSpec != null)
            {
                this._popupWindowItemSpec.Close();
                this._popupWindowItemSpec = null;
                this.SetItemSpecPopupWindowActive(false);
            }

            if (this._popupWindowStack != null)
            {
                this._popupWindowStack.Close();
                this._popupWindowStack = null;
            }
        }

        /// <summary>
        /// Builds the item spec window beside the window hosting this control, but does not show
        /// it. A main window of 1000 × 700 at left 100, top 50 gives an item spec window of 1000 ×
        /// 750 at left 1120, top 50. Its minimum sizes equal these, so it can grow but not shrink.
        /// If the host is not a MainWindow, nothing is created and the flag stays as it was.
        /// </summary>
        private void OpenInDiffrentWindow()
        {
            var mainWindow = ((Grid)this.Parent).Parent as MainWindow;
            if (mainWindow != null)
            {
                double width = mainWindow.Width;
                // The item spec window matches the main window's width, is 50 taller, and sits 20 to
                // its right.
                double height = mainWindow.Height + 50;

                // A window asked for again replaces the one already open.
                if (this._popupWindowItemSpec != null) { this._popupWindowItemSpec.Close(); }
                // Owner is the configured parent window, so the item spec window stays above it
                // and is minimized with it, as WPF does for owned windows.
                this._popupWindowItemSpec = new MainWindow(MenuName.QueryResult_EditItem)
                {                   
                    Owner = Configration.Singleton.ParentWindow,
                    Width = width,
                    MinWidth = width,
                    Height = height,
                    MinHeight = height,
                    Title = "Item Spec",
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    Left = mainWindow.Left + mainWindow.Width + 20,
                    Top = mainWindow.Top
                };

                // The window is only created here. Callers call Show themselves. Closed by the
                // user, it is gone: the next item opens none rather than showing a closed window.
                this._popupWindowItemSpec.Closed += (sender, e) => { if (this._popupWindowItemSpec == sender) this._popupWindowItemSpec = null; };
                // The flag is set as soon as the window exists, before any caller shows it.
                this.SetItemSpecPopupWindowActive(true);
               
            }
        }
        /// <summary>
        /// Picks a size for the popup kind, then opens the popup. Kinds without a case, such as the
        /// item note and description popups, keep the 450 × 300 default. The saved query list
        /// ignores the size chosen here and uses PopupSavedQuery's own 260 × 300.
        /// </summary>
        private void ShowPopupWindow(ObservableCollection<BaseEntity> entityList, BaseEntity entity, PopupViewName popupViewName)
        {
            if (popupViewName != PopupViewName.None)
            {
                int _popupWidth = 450;
                int _popupHeight = 300;
                switch (popupViewName)
                {
                    case PopupViewName.ItemLinkView:
                        _popupWidth = 600;
                        _popupHeight = 275;
                        break;

                    case PopupViewName.QueryListView:
                        _popupWidth = 400;
                        _popupHeight = 400;
                        break;

                    case PopupViewName.OptionView:
                        _popupWidth = 320;
                        _popupHeight = 310;
                        break;

                    case PopupViewName.ParameterValueView:
                        _popupWidth = 500;
                        _popupHeight = 300;
                        break;

                    case PopupViewName.NumbersValuesForQueryView:
                        _popupWidth = 370;
                        _popupHeight = 220;
                        break;

                    case PopupViewName.DateValuesForQueryView:
                        _popupWidth = 470;
                        _popupHeight = 220;
                        break;

                    case PopupViewName.ChooseParameterForQueryView:
                        _popupWidth = 470;
                        _popupHeight = 295;
                        break;

                    case PopupViewName.AddPermutation:
                        _popupWidth = 300;
                        _popupHeight = 120;
                        break;

                    case PopupViewName.SaveChangestoDeletedItems:
                        _popupWidth = 500;
                        _popupHeight = 130;
                        break;

                    case PopupViewName.AddParameterValueView:
                        _popupWidth = 300;
                        _popupHeight = 250;
                        break;

                    case PopupViewName.None:
                    default:
                        break;
                }


                //-- Check Saved Query
                if (popupViewName == PopupViewName.QueryListView)
                {
                    // The parent window is moved to the top-left corner and given a height of 460.
                    // The list placed below it then starts at 10 + 460 + 20 = 490, unless the
                    // screen is too short.
                    Window _currentWindow = Configration.Singleton.ParentWindow;
                    _currentWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    _currentWindow.Top = 10;
                    _currentWindow.Left = 10;
                    _currentWindow.Height = 460;
                    PopupSavedQuery(_currentWindow, entityList, entity);

                    //ItemInfo Windown on Right Side
                    this.OpenInDiffrentWindow();
                }
                else
                {
                    // ShowDialog is modal: this call returns only after the popup closes, and any
                    // save the popup raised has already reached SavePopupWindowValue by then. The
                    // field keeps the closed window until CloseAllPopupWindow clears it.
                    this._popupWindow = CreatePopupWindow(entityList, entity, popupViewName, _popupWidth, _popupHeight);
                    this._popupWindow.ShowDialog();
                }
            }
        }
        /// <summary>
        /// The list is shown modeless, so the screen behind it and the item spec window stay usable
        /// while it is open.
        /// </summary>
        private void PopupSavedQuery(Window _currentWindow, ObservableCollection<BaseEntity> entityList, BaseEntity entity)
        {

            int _popupHeight = 300;
            int _popupWidth = 260;

            // A list asked for again replaces the one already open.
            if (this._popupWindowQueries != null) { this._popupWindowQueries.Close(); }
            this._popupWindowQueries = CreatePopupWindow(entityList, entity, PopupViewName.QueryListView, _popupWidth, _popupHeight);
            this._popupWindowQueries.Title = "Saved Queries";
            this._popupWindowQueries.Show();

            // Places the list 20 below the main window. If that would fall off the screen, it is
            // moved up by _popupHeight (300) from the bottom edge. DeviceBounds are in device
            // pixels, while Top is in DIPs.
            double top = _currentWindow.Top + _currentWindow.Height + 20;
            WpfScreen _screen = WpfScreen.GetScreenFrom(_currentWindow);
            // Example: a computed top of 800 on a screen whose bounds are 768 high becomes 768 −
            // 300 = 468.
            if (top > _screen.DeviceBounds.Height)
            {
                top = _screen.DeviceBounds.Height - _popupHeight;
            }
            this._popupWindowQueries.Top = top;
            this._popupWindowQueries.Left = 10;
            // Focus and Activate come after the position is set, so the list is already in place
            // when it takes the keyboard.
            this._popupWindowQueries.Focus();
            this._popupWindowQueries.Activate();
        }

        /// <summary>
        /// The stack opens in its own window; its requests come back here like the screen's.
        /// </summary>
        private void ShowStackWindow(BaseEntity entity)
        {
            // The stack window is modeless and sized 700 × 500, and the field is overwritten with
            // the new window. Its requests are subscribed only after Show, so anything its view
            // model raises while showing is not handled here.
            this._popupWindowStack = CreatePopupWindow(null, entity, PopupViewName.StackView, 700, 500);
            this._popupWindowStack.Title = "Stack";
            this._popupWindowStack.Show();
            this._popupWindowStack.ChildViewModel.ChildViewModelEvent += ChildViewModel_ChildViewModelEvent;
        }

        /// <summary>
        /// The requested size is also the minimum, so the user can enlarge a popup but not shrink
        /// it. Both save events are wired here, so every popup made through this method reports
        /// back to SavePopupWindowValue. Callers choose between Show and ShowDialog.
        /// </summary>
        private PopupWindow CreatePopupWindow(ObservableCollection<BaseEntity> entityList, BaseEntity entity, PopupViewName popupViewName, double popupWidth, double popupHeight)
        {

            var _window = new PopupWindow
            {                
                Owner = Configration.Singleton.ParentWindow,
                Width = popupWidth,
                MinWidth = popupWidth,
                Height = popupHeight,
                MinHeight = popupHeight,
                Entity = entity,
                EntityList = entityList,
                PopupViewName = popupViewName
            };

            _window.SavePopupControlValueEvent += new PopupWindow.SavePopupControlValue(_popupWindow_SavePopupControlValueEvent);
            _window.SavePopupControlListValueEvent += new PopupWindow.SavePopupControlListValue(_popupWindow_SavePopupControlListValueEvent);

            return _window;
        }

        /// <summary>
        /// Routes a saved popup value to the current child view model. Most cases first check that
        /// the child is the kind they expect, and do nothing otherwise.
        /// </summary>
        private void SavePopupWindowValue(PopupViewName popupViewName, BaseEntity entity, ObservableCollection<BaseEntity> entityList)
        {
            switch (popupViewName)
            {
                case PopupViewName.ItemDescriptionView:
                case PopupViewName.ItemNoteView:
                    var _itemViewModelNote = this._dataContext.ChildViewControl as ItemViewModel;
                    if (_itemViewModelNote != null)
                    {
                        _itemViewModelNote.SetItemNotePopupValue(entity);
                    }
                    break;

                case PopupViewName.ItemLinkView:
                    var _itemViewModelLinkItem = this._dataContext.ChildViewControl as ItemViewModel;
                    if (_itemViewModelLinkItem != null)
                    {
                        _itemViewModelLinkItem.SetLinkItemPopupValue(entityList);
                    }
                    break;

                case PopupViewName.OptionView:
                    var _resultViewModelParam = this._dataContext.ChildViewControl as ResultViewModel;
                    if (_resultViewModelParam != null)
                    {
                        _resultViewModelParam.ShowHideLinks();
                    }
                    break;

                case PopupViewName.ParameterValueView:
                    var _queryViewModelParamVal = this._dataContext.ChildViewControl as QueryViewModel;
                    if (_queryViewModelParamVal != null)
                    {
                        // Only the ConditionParameterValueInfo entries of the list are kept. The
                        // selected condition's values are replaced wholesale, and then the query
                        // is marked changed.
                        _queryViewModelParamVal.SelectedCondition.ConditionParameterValues = new ObservableCollection<ConditionParameterValueInfo>(entityList.OfType<ConditionParameterValueInfo>());
                        _queryViewModelParamVal.SetIsChange();
                    }
                    break;

                case PopupViewName.AddParameterValueView:
                    var _itemViewModelParamVal = this._dataContext.ChildViewControl as ItemViewModel;
                    if (_itemViewModelParamVal != null)
                    {
                        _itemViewModelParamVal.AddParameterValue(entity);
                    }
                    break;

                case PopupViewName.NumbersValuesForQueryView:
                    (this._dataContext.ChildViewControl as QueryViewModel).SetIsChange();
                    break;

                case PopupViewName.DateValuesForQueryView:
                    (this._dataContext.ChildViewControl as QueryViewModel).SetIsChange();
                    break;

                case PopupViewName.ChooseParameterForQueryView:
                    var _queryViewModelSort = this._dataContext.ChildViewControl as QueryViewModel;
                    if (_queryViewModelSort != null)
                    {
                        // The sort order is rebuilt from the SortOrderInfo entries in the popup's
                        // order, and then the view is filtered again.
                        _queryViewModelSort.SortOrder = new ObservableCollection<SortOrderInfo>(entityList.OfType<SortOrderInfo>());
                        _queryViewModelSort.FilterAfterChooseParameterToView();
                    }
                    break;

                // On the result screen, a QueryInfo either opens a new query, when its name is the
                // marker "#Open New Query#", or becomes the selected query; an ItemInfo goes to
                // the item spec window only if one is open. On the item screen, an ItemInfo
                // refreshes that screen and any QueryInfo opens a new query.
                case PopupViewName.QueryListView:
                    if (this._dataContext.ChildViewControl is ResultViewModel)
                    {
                        if (entity is QueryInfo)
                        {
                            var _resultViewModelSaveQueryCancel = this._dataContext.ChildViewControl as ResultViewModel;
                            if ((entity as QueryInfo).Name == "#Open New Query#")
                            {
                                this.OpenNewQuery();
                            }
                            else
                            {
                                _resultViewModelSaveQueryCancel.SelectedQueryChange(entity as QueryInfo);
                            }
                        }
                        else if (entity is ItemInfo && this._popupWindowItemSpec != null)
                        {
                            // The first item of the picked query shows in the item window.
                            this._popupWindowItemSpec.Show();
                            this._popupWindowItemSpec.RefreshData(entity);
                        }
                    }
                    else if (this._dataContext.ChildViewControl is ItemViewModel)
                    {
                        var _itemViewModelSaveQuery = this._dataContext.ChildViewControl as ItemViewModel;
                        if (entity is ItemInfo)
                        {
                            _itemViewModelSaveQuery.RefreshData(entity);
                        }
                        else if (entity is QueryInfo)
                        {
                            OpenNewQuery();
                        }
                    }
                    break;

                case PopupViewName.AddPermutation:
                    var _resultViewModelSetting = this._dataContext.ChildViewControl as ResultViewModel;
                    if (_resultViewModelSetting != null)
                    {
                        _resultViewModelSetting.SetNewQueryResult(entity);
                    }
                    break;

                // A QueryInfo answer picks between queries: IsCancelPopup returns to the previous
                // query, and otherwise the given query is set. Any other answer is read as the
                // list of deleted items, keeping only DeletedItemsInfo entries, before the
                // follow-up save runs.
                case PopupViewName.SaveChangestoDeletedItems:
                    var _resultViewModelDeleteQuery = this._dataContext.ChildViewControl as ResultViewModel;
                    if (entity != null && entity is QueryInfo)
                    {
                        if ((entity as QueryInfo).IsCancelPopup) { _resultViewModelDeleteQuery.SetPreviousQuery(); }
                        else { _resultViewModelDeleteQuery.SetNewQuery(entity); }
                    }
                    else if (_resultViewModelDeleteQuery != null)
                    {
                        _resultViewModelDeleteQuery.DeletedItemsInfoAll = new ObservableCollection<DeletedItemsInfo>(entityList.OfType<DeletedItemsInfo>());
                        _resultViewModelDeleteQuery.AfterSaveChangestoDeletedItems();
                    }
                    break;
            }
        }

        /// <summary>
        /// The parent window takes focus, all popups close, and then the view model displays the
        /// new query menu. Closing first means the item spec and query list windows do not outlive
        /// the switch.
        /// </summary>
        private void OpenNewQuery()
        {
            Window _currentWindow = Configration.Singleton.ParentWindow;
            _currentWindow.Focus();
            CloseAllPopupWindow();
            _dataContext.DisplayMenuControl(MenuName.Queries_NewQuery);
        }
       
        /// <summary>
        /// Uses the first entry registered for the menu. No entry, or a blank address, does
        /// nothing; otherwise the address is passed to Process.Start as given.
        /// </summary>
        private void ShowHelpURL(MenuName menuName)
        {
            var helpURL = _dataContext.helpURLs.FirstOrDefault(q => q.MenuItem == menuName);
            if (helpURL != null && !string.IsNullOrWhiteSpace(helpURL.HelpURL))
            {
                System.Diagnostics.Process.Start(helpURL.HelpURL);
            }
        }
        #endregion

        #region Context Menu Methods
        /// <summary>
        /// Only the print, preview, email PDF and capture buttons react. On the item screen they
        /// act at once on a screen capture, and the capture button there does nothing. Elsewhere,
        /// the button's own context menu opens.
        /// </summary>
        private void ShowContextMenu(Button toolbarButton)
        {
           
            var toolbarItemViewModel = toolbarButton.CommandParameter as ToolbarItemViewModel;
            if(toolbarItemViewModel != null)
            {
                if (toolbarItemViewModel.ToolbarName == ToolbarName.Print 
                    || toolbarItemViewModel.ToolbarName == ToolbarName.Preview
                    || toolbarItemViewModel.ToolbarName == ToolbarName.EmailPDF
                    || toolbarItemViewModel.ToolbarName == ToolbarName.Capture)
                {

                    if (this._dataContext.ViewName == ViewName.ItemView)
                    {
                        switch (toolbarItemViewModel.ToolbarName)
                        {
                            case ToolbarName.Print:
                                CaptureScreenToPrint();
                                break;
                            case ToolbarName.EmailPDF:
                                CaptureScreenToPDF();
                                break;
                            case ToolbarName.Preview:
                                CaptureScreenToPrint(true);
                                break;
                            default:
                                break;
                        }                    
                    }
                    else
                    {
                        // The menu is placed against this control rather than against the button.
                        // Then the flag is raised, so the toolbar item knows its menu is showing
                        // until the next press clears it.
                        toolbarButton.ContextMenu.PlacementTarget = this;
                        toolbarButton.ContextMenu.IsOpen = true;
                        this.HideShowContextMenu(toolbarButton, true);

                        // The menu is expected to hold four items: the first two are shown for
                        // print, preview and email PDF, and the last two for capture. Visibility
                        // is set by position, so the order of the menu's items matters.
                        if (toolbarItemViewModel.ToolbarName == ToolbarName.Print 
                            || toolbarItemViewModel.ToolbarName == ToolbarName.Preview
                            || toolbarItemViewModel.ToolbarName == ToolbarName.EmailPDF)
                        {
                            (toolbarButton.ContextMenu.Items[0] as MenuItem).Visibility = Visibility.Visible;
                            (toolbarButton.ContextMenu.Items[1] as MenuItem).Visibility = Visibility.Visible;
                            (toolbarButton.ContextMenu.Items[2] as MenuItem).Visibility = Visibility.Collapsed;
                            (toolbarButton.ContextMenu.Items[3] as MenuItem).Visibility = Visibility.Collapsed;
                        }
                        else if (toolbarItemViewModel.ToolbarName == ToolbarName.Capture)
                        {
                            (toolbarButton.ContextMenu.Items[0] as MenuItem).Visibility = Visibility.Collapsed;
                            (toolbarButton.ContextMenu.Items[1] as MenuItem).Visibility = Visibility.Collapsed;
                            (toolbarButton.ContextMenu.Items[2] as MenuItem).Visibility = Visibility.Visible;
                            (toolbarButton.ContextMenu.Items[3] as MenuItem).Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }
        #region Code For Capture Screen
        /// <summary>
        /// Flattens the displayed grid into one report row per cell: every cell holding a
        /// ResultParameterViewModel, except checkbox cells, gives a row. Three items with four such
        /// columns give twelve rows, each repeating the query name, user, date and permutation
        /// text.
        /// </summary>
        private void PrintAllItems()
        {
            var _resultViewModel = this._dataContext.ChildViewControl as ResultViewModel;
            if (_resultViewModel != null)
            {
                // ToTable copies the rows the view shows, in the view's order, so the report
                // follows the current filter and sort.
                DataTable dtSearch = _resultViewModel.DisplayDataView.ToTable();

                //--> Save Param Name and Value to table which is given to report
                DataTable _dtItems = new DataTable();
                _dtItems.Columns.Add("Parameter_Name");
                _dtItems.Columns.Add("Parameter_Value");
                _dtItems.Columns.Add("Item_Id");
                _dtItems.Columns.Add("SelectedQueryName");
                _dtItems.Columns.Add("RegisteredUser");
                _dtItems.Columns.Add("CurrentDate");
                _dtItems.Columns.Add("PermutationDisplay");
                DataRow drItem;

                // A null or empty registered name is reported as "Unregistered user".
                var _registeredUser = ApplicationConfiguration.RegisteredUserName != null && ApplicationConfiguration.RegisteredUserName != string.Empty ? ApplicationConfiguration.RegisteredUserName : "Unregistered user";

                //--> Get current query name.
                var _currentQueryName = _resultViewModel.SelectedQuery.Name;
                var _permutationDisplay = _resultViewModel.PermutationDisplay;

                foreach (DataRow dr in dtSearch.Rows)
                {

                    foreach (DataColumn column in dtSearch.Columns)
                    {
                        // Cells are looked up by the column's Caption, which DataColumn returns as
                        // the column name unless a caption was set.
                        ResultParameterViewModel _resultField = dr[column.Caption] as ResultParameterViewModel;

                        if (_resultField != null && _resultField.ViewFieldType != ViewFieldType.Checkbox)
                        {
                            drItem = _dtItems.NewRow();
                            drItem["Parameter_Name"] = column.Caption;
                            drItem["Parameter_Value"] = _resultField.Value;
                            drItem["Item_Id"] = _resultField.Item_Id;
                            drItem["RegisteredUser"] = _registeredUser;
                            drItem["CurrentDate"] = DateTime.Today;
                            drItem["SelectedQueryName"] = _currentQueryName;
                            drItem["PermutationDisplay"] = _permutationDisplay;
                            _dtItems.Rows.Add(drItem);
                        }
                    }
                }

                var _reportManager = new ReportManager
                {
                    dtAllItems = _dtItems
                };

                // Passing true marks this as the all-items report for ReportManager.
                this.OpenReportWindow(_reportManager,true);
            }
        }

       

        /// <summary>
        /// The toolbar in use decides the output. Print and EmailPDF run directly, while Preview
        /// prepares the report and then shows ReportManager as a modal 750 × 600 window, centred on
        /// screen and owned by the parent. Any other toolbar produces nothing.
        /// </summary>
        private void OpenReportWindow(ReportManager _ReportManager,bool bAllItems)
        {
            switch (this._dataContext.CurrentToolbar)
            {
                case ToolbarName.Print:
                    _ReportManager.PrintReport(bAllItems);
                    break;
                case ToolbarName.Preview:
                    _ReportManager.PrintPreview(bAllItems);
                    _ReportManager.Owner = Configration.Singleton.ParentWindow;
                    _ReportManager.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    _ReportManager.Width = 750;
                    _ReportManager.Height = 600;
                    _ReportManager.ShowDialog();                    
                    break;
                case ToolbarName.EmailPDF:
                    _ReportManager.EmailPDF(bAllItems);
                    break;
            }
        }

        /// <summary>
        /// Builds two tables for the checked items. A grid row belongs to an item through its first
        /// cell's Item_Id, and only parameter cells are kept. With checked items 7 and 9, and row 7
        /// holding A = 1 and B = 2, item 7 gets the rows "A = 1" and "B = 2". The item table gets
        /// one row per checked id, in the checked list's order.
        /// </summary>
        private void PrintCheckedItems()
        {
            var _resultViewModel = this._dataContext.ChildViewControl as ResultViewModel;
            if (_resultViewModel != null)
            {

                DataTable dtSearch = _resultViewModel.DisplayDataView.ToTable();
                var checkedItemIdList = _resultViewModel.CheckedItemIDs;
                //--> save ItemInfo grid infomation to table which is given to report
                DataTable _dtItemParams = new DataTable();
                _dtItemParams.Columns.Add("Parameter_Name");
                _dtItemParams.Columns.Add("Parameter_Value");
                _dtItemParams.Columns.Add("Item_Id");
                //--> save marker, linked id etc. to table which is given to report               
                DataTable _dtItems = new DataTable();
                _dtItems.Columns.Add("Item_Id");
                _dtItems.Columns.Add("Item_Identifier");               
                _dtItems.Columns.Add("SelectedQueryName");
                _dtItems.Columns.Add("RegisteredUser");
                _dtItems.Columns.Add("CurrentDate");                
                _dtItems.Columns.Add("Note");
                _dtItems.Columns.Add("Description");
                _dtItems.Columns.Add("Link");
                DataRow drItemParam, drItem;

                var _registeredUser = ApplicationConfiguration.RegisteredUserName != null && ApplicationConfiguration.RegisteredUserName != string.Empty ? ApplicationConfiguration.RegisteredUserName : "Unregistered user";

                //--> Get current query name.
                var _currentQueryName = _resultViewModel.SelectedQuery.Name;

                //--> save ItemInfo grid infomation to table which is given to report
                foreach (DataRow dr in dtSearch.Rows)
                {
                    var field = dr[0] as ResultParameterViewModel;

                    // The inner loop runs once per checked id, so an id listed twice adds its
                    // parameter rows twice.
                    foreach (var itemId in checkedItemIdList)
                    {
                        if (field != null && field.Item_Id == itemId)
                        {
                            foreach (DataColumn column in dtSearch.Columns)
                            {
                                ResultParameterViewModel _field = dr[column.Caption] as ResultParameterViewModel;
                                if (_field != null && _field.ViewFieldType == ViewFieldType.Parameter)
                                {

                                    drItemParam = _dtItemParams.NewRow();
                                    drItemParam["Parameter_Name"] = column.Caption + " = " + _field.Value;
                                    drItemParam["Parameter_Value"] = _field.Value;
                                    drItemParam["Item_Id"] = field.Item_Id;

                                    _dtItemParams.Rows.Add(drItemParam);
                                }
                            }
                        }
                    }
                }

                var _service = new ItemTask();

                foreach (var itemId in checkedItemIdList)
                {
                    // The identifier, note, description and links come from the item's details,
                    // fetched once per checked id.
                    var _itemInfo = _dataContext.GetItemDetail(itemId);

                    drItem = _dtItems.NewRow();

                    drItem["Item_Id"] = itemId;
                    drItem["Item_Identifier"] = _itemInfo.IDENTIFIER;
                    drItem["RegisteredUser"] = _registeredUser;
                    drItem["CurrentDate"] = DateTime.Today;
                    drItem["SelectedQueryName"] = _currentQueryName;
                    drItem["Note"] = _itemInfo.Note;
                    drItem["Description"] = _itemInfo.Description;

                    // Link ids are joined with commas, so 12 and 15 give "12,15", and an item with
                    // no links passes an empty string. ItemTask's returned value fills the Link
                    // column.
                    drItem["Link"] = _service.GetLinkedIdentifiers(string.Join(",",_itemInfo.LinkItems.Select(q=>q.ITEM_LINK_ID.ToString()).ToArray()));

                    _dtItems.Rows.Add(drItem);
                }

                var _reportManager = new ReportManager
                {
                    dtItemParams = _dtItemParams,
                    dtItems = _dtItems
                };

                this.OpenReportWindow(_reportManager, false);
               
            }
        }

        /// <summary>
        /// Prints or previews the container as one fixed page. The container is measured and
        /// arranged to the printable area, then moved from its Border onto a FixedPage, because a
        /// visual can have only one parent. It is put back in finally, so the screen gets it back
        /// even if printing throws.
        /// </summary>
        private void CaptureScreenToPrint(bool preview = false)
        {
            System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();
            // PrintDialog only supplies the printable area here; this method never shows it.
            Size pageSize = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);

            // sizing of the element.
            MenuControlContainer.Measure(pageSize);
            // Measure comes before Arrange. The arranged rectangle starts 5 in from the top-left
            // corner and spans the printable size.
            MenuControlContainer.Arrange(new Rect(new System.Windows.Point(5, 5), new System.Windows.Size(pageSize.Width, pageSize.Height)));
            FixedDocument document = new FixedDocument();
            PageContent pageContent = new PageContent();
            FixedPage page = new FixedPage();
            // The page offset centres the content in an 850 × 1100 page: a printable width of 816
            // gives a left margin of (850 − 816) / 2 = 17.
            page.Margin = new Thickness((850 - pageSize.Width) / 2, (1100 - pageSize.Height) / 2, 0, 0);

            // The container's parent must be a Border; its Child is cleared before the container
            // joins the page.
            var container = (Border)MenuControlContainer.Parent;
            container.Child = null;

            try
            {
                page.Children.Add(MenuControlContainer);
                ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
                document.Pages.Add(pageContent);

                var viewer = new DocumentViewer
                {
                    Document = document
                };

                // A preview shows the document in a modal window; otherwise DocumentViewer's Print
                // is used on the document.
                if (preview)
                {
                    var win = new Window
                    {
                        Title = "Print Preview",
                        Content = viewer
                    };
                    win.ShowDialog();
                }
                else
                {
                    viewer.Print();
                }
            }
            finally
            {
                page.Children.Remove(MenuControlContainer);
                container.Child = MenuControlContainer;
            }
        }
        /// <summary>
        /// Renders the container to a PNG and places it in the LayoutCapture report as an external
        /// image. The report is rendered to a PDF, which is then offered as an Outlook attachment.
        /// Both files are written into the application data folder under fixed names, so each
        /// capture replaces the last. If Outlook cannot be used, the error is logged and a save
        /// dialog is offered instead.
        /// </summary>
        private void CaptureScreenToPDF()
        {
            // The page name is read from the MenuDisplayAttribute on the current menu's enum
            // member; a member without one leaves the name empty.
            var _menuDisplayAttributes = _dataContext.CurrentMenu.GetType().GetField(_dataContext.CurrentMenu.ToString()).GetCustomAttributes(typeof(MenuDisplayAttribute), true) as MenuDisplayAttribute[];
            var _pageName = "";
            if (_menuDisplayAttributes != null && _menuDisplayAttributes.Count() > 0)
            {
                _pageName = _menuDisplayAttributes[0].Name;
            }


            var _registeredUser = ApplicationConfiguration.RegisteredUserName != null && ApplicationConfiguration.RegisteredUserName != string.Empty ? ApplicationConfiguration.RegisteredUserName : "Unregistered user";

            DataTable _dtPageDetail = new DataTable();
            _dtPageDetail.Columns.Add("PageName");
            _dtPageDetail.Columns.Add("RegisteredUser");

            DataRow dr = _dtPageDetail.NewRow();
            dr["PageName"] = _pageName;
            dr["RegisteredUser"] = _registeredUser;

            _dtPageDetail.Rows.Add(dr);

            // create the capture for the Content
            double actualWidth = MenuControlContainer.ActualWidth;
            double actualHeight = MenuControlContainer.ActualHeight;
            // The bitmap matches the container's current size, rounded to whole pixels.
            RenderTargetBitmap screenCapture = new RenderTargetBitmap((int)Math.Round(actualWidth), (int)Math.Round(actualHeight), 0.0, 0.0, PixelFormats.Default);

            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // Drawing a VisualBrush of the container at the origin keeps the capture from
                // being shifted by the container's position inside its parent.
                VisualBrush visualBrush = new VisualBrush(MenuControlContainer);
                drawingContext.DrawRectangle(visualBrush, null, new Rect(new System.Windows.Point(), new System.Windows.Size(actualWidth, actualHeight)));
            }
            screenCapture.Render(drawingVisual);

            // encode the capture 
            var pngImage = string.Format("{0}CaptureScreen.png", ApplicationConfiguration.ApplicationDataFolder);
            // The folder is prefixed with no separator added, so ApplicationDataFolder must end
            // with one. FileMode.Create replaces an existing image.
            using(var _filestream = new FileStream(pngImage,FileMode.Create))
            {
                var bitmapEncoder = new PngBitmapEncoder();
                bitmapEncoder.Frames.Add(BitmapFrame.Create(screenCapture));
                bitmapEncoder.Save(_filestream);
            }


            //---> Render to PDF using Report
            string mimeType;
            string encoding;
            string extension;
            string[] streams;
            Microsoft.Reporting.WinForms.Warning[] warnings;

            // The page is 11 inches wide and 8.5 inches high, landscape, with half-inch top and
            // left margins and none on the other sides.
            string deviceInfo = @"<DeviceInfo> <OutputFormat>EMF</OutputFormat> <PageWidth>11in</PageWidth> <PageHeight>8.5in</PageHeight> <MarginTop>0.50in</MarginTop> <MarginLeft>0.50in</MarginLeft> <MarginRight>0.00in</MarginRight> <MarginBottom>0.00in</MarginBottom></DeviceInfo>";

            Microsoft.Reporting.WinForms.ReportParameter[] param = new Microsoft.Reporting.WinForms.ReportParameter[1];
            // The report receives the image as a file URI; EnableExternalImages below must be on
            // for the image to load.
            param[0] = new Microsoft.Reporting.WinForms.ReportParameter("ScreenLayout", "file:///" + pngImage);

            // The report reads its page name and user from the one-row table under the data source
            // name dtPageInfo, and its image from the ScreenLayout parameter.
            using (Microsoft.Reporting.WinForms.LocalReport _report = new Microsoft.Reporting.WinForms.LocalReport { ReportPath = @"Report\LayoutCapture.rdlc" })
            {
                _report.EnableExternalImages = true;
                _report.SetParameters(param);
                _report.DataSources.Clear();
               _report.DataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("dtPageInfo", _dtPageDetail));                    
                
                byte[] _bytes = _report.Render("PDF", deviceInfo, out mimeType, out encoding, out extension, out streams, out warnings);

                // The PDF is written next to the PNG and replaces any earlier one; pdf below names
                // the same file.
                using (FileStream fs = new FileStream(string.Format("{0}CaptureScreen.pdf", ApplicationConfiguration.ApplicationDataFolder), FileMode.Create))
                {
                    fs.Write(_bytes, 0, _bytes.Length);
                    fs.Close();
                }
            }

            string pdf = ApplicationConfiguration.ApplicationDataFolder + "CaptureScreen.pdf";
            try
            {
                // The mail item is only displayed for the user to finish; it is never sent from
                // here. Any failure while creating or filling it falls through to the save dialog.
                Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                Microsoft.Office.Interop.Outlook._MailItem oMailItem = (Microsoft.Office.Interop.Outlook._MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                
                string displayName = "MyAttachment";
                int position = 1;
                int attachmentType = 1;
                oMailItem.Attachments.Add(pdf, attachmentType, position, displayName);

                oMailItem.Subject = "Reason permutation";

                oMailItem.Display(Type.Missing);
            }
            catch (Exception ex)
            {
                // The failure is logged first, and the same PDF can still be saved by hand.
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                SavePDFFile(pdf);
            }

        }
        /// <summary>
        /// Lets the user copy a PDF to a place of their choice, starting in the user profile
        /// folder. Copying rather than moving leaves the working file in place, where the next
        /// capture overwrites it. Cancelling the dialog does nothing.
        /// </summary>
        internal static void SavePDFFile(string pdfFile)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog sfdSave = new System.Windows.Forms.SaveFileDialog();
                sfdSave.Filter = "PDF File|*.pdf";
                sfdSave.Title = "Save an PDF File";
                sfdSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                if (sfdSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Overwrites an existing file of the same name. A failure is logged and told.
                    System.IO.File.Copy(pdfFile, sfdSave.FileName, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, typeof(MainView).FullName);
                System.Windows.Forms.MessageBox.Show("The PDF file could not be saved.\n\n" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
