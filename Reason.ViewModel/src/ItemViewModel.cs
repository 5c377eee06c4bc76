using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Media;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Application = System.Windows.Application;
using ParameterInfo = Reason.Model.ParameterInfo;
using System.ServiceModel;
using System.Data;

namespace Reason.ViewModel
{
    /// <summary>
    /// This class serves as the ViewModel for the Item screen.
    /// This class tuens around Three different UI elements.
    /// (1) Item Query Icon on the toolbar.
    ///    When user Select the Item Query Icon from the Toolbar this class ItemViewModel.
    ///    will be called and LoadControl() method will be executed, Item Query will be
    ///    uploaded on the Content Panel.
    /// (2) Item Filter
    ///    Item Filter is available on the left side of the Item View Screen. Selecting an
    ///    examination filter narrows the items shown on the item screen.
    /// (3) Item Button Click
    ///    This button works as a toggle between the Item Query Results Grid View and the
    ///    Single Item View. This button is available below the Item Filters on the left side of
    ///    the Items View Screen. This only works when there is at least one item on the screen.
    ///    If user click on this button, ItemViewModel class gets called and LoadControl() method
    ///    will be executed. The Single Item View will be displayed as a result.
    /// </summary>
    public class ItemViewModel : BaseChildViewModel
    {

        #region Data Members
        public const string DEFAULT_MARKER_FOREGROUND_COLOR = "#000000";
        public const string DEFAULT_MARKER_BACKGROUND_COLOR = "#FFFFFF";

        List<ParameterInfo> AllParameterData;
        ObservableCollection<ParameterValueInfoWrapperViewModel> AllParametersValues;
        ObservableCollection<ItemValueInfo> AllParametersValueItems;
        List<LinkItemInfo> AllLinkItems;

        /// <summary>
        /// Static, so every instance of this view model shares this index.
        /// </summary>
        static int ItemIndex;
        bool _isEnabledPreviousButton;
        bool _isEnabledNextButton;
        bool _isEnableEditButton;
        bool _isEnableAutoButton;
        bool isItemLinkViewEnabled;
        bool _isEnableAddButton;
        long _linkItemId = 0;
        ItemInfo _itemExaminData;
        Visibility _isEnableReturnPanel = Visibility.Collapsed;
        ItemExamin _selectedItemExamin;
        ObservableCollection<ItemInfoWrapperViewModel> _mainItems;
        ObservableCollection<ItemInfoWrapperViewModel> _items;
        ItemInfoWrapperViewModel _selectedItem;

        bool _isenable = true;
        bool _isShowItemExamine;

        Visibility stackQueryPanelVisibility = Visibility.Collapsed;
        Visibility noteAttachedVisibility = Visibility.Collapsed;
        BindingExpression _foreColorBinding;
        BindingExpression _backColorBinding;

        private QueryInfo selectedQuery = new QueryInfo();
        #endregion Data Members

        #region Public Members

        /// <summary>
        /// Flag to indicate whether the view model is to be used in modal popup mode. True means modal,
        /// false means volatile modeless popup.
        /// </summary>
        public bool ItemPopupModeActive { get; set; }

        /// <summary>
        /// Flag to indicate whether the data has been refreshed to date.
        /// </summary>
        public bool DataRefreshed { get; set; }

        List<ToolbarItemViewModel> _toolbarItems { get; set; }

        /// <summary>
        /// Gets or Sets the LoadedCommand.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }


        /// <summary>
        /// Gets or Sets the item examins.
        /// </summary>
        public List<ItemExamin> ItemExamins { get; set; }

        /// <summary>
        /// Gets or Sets the query list.
        /// </summary>
        public ObservableCollection<QueryInfo> Querylist { get; set; }

        /// <summary>
        /// Gets or Sets the ParameterName property for the Active Marker Field.
        /// </summary>
        public String ActiveMarkerField { get; set; }


        /// <summary>
        /// Gets or Sets StackOptionEnabled of Item.
        /// </summary>        
        public bool StackOptionEnabled { get; set; }


        /// <summary>
        /// Gets or Sets StackQueryPanelVisibility of Item.
        /// </summary>
        public Visibility StackQueryPanelVisibility
        {
            get

            {
                // Depends only on StackOptionEnabled; the value passed to the setter is stored but
                // never read back.
                if (!StackOptionEnabled)
                {
                    return Visibility.Collapsed;

                }
                else
                {
                    return Visibility.Visible;
                }

            }

            set
            {
                stackQueryPanelVisibility = value;
                RaisePropertyChanged(() => this.StackQueryPanelVisibility);
            }

        }


        /// <summary>
        /// Gets or Sets NoteAttachedVisibility of Item.
        /// </summary>
        public Visibility NoteAttachedVisibility
        {
            get
            {
                // Computed from the selected item's note; the setter only stores a field that this
                // getter never reads, so the setter serves only to raise the change notification.
                if (SelectedItem == null || string.IsNullOrWhiteSpace(SelectedItem.Note))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            set
            {
                noteAttachedVisibility = value;
                RaisePropertyChanged(() => this.NoteAttachedVisibility);
            }
        }

        /// <summary>
        /// Gets or Sets the selected query.
        /// </summary>
        public QueryInfo SelectedQuery
        {
            get { return selectedQuery; }
            set
            {
                selectedQuery = value;
                RaisePropertyChanged(() => SelectedQuery);

            }
        }

        /// <summary>
        /// Gets or Sets the selected item examin.
        /// </summary>
        public ItemExamin SelectedItemExamin
        {
            get
            {
                return _selectedItemExamin;
            }
            set
            {
                _selectedItemExamin = value;
                RaisePropertyChanged(() => SelectedItemExamin);
                CheckExaminItems();
            }
        }

        /// <summary>
        /// Gets or Sets the item list.
        /// </summary>
        public ObservableCollection<ItemInfoWrapperViewModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                CheckButtonNavigation();
            }
        }

        /// <summary>
        /// Gets or sets selected item from Item list.
        /// </summary>
        public ItemInfoWrapperViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;

                if (_selectedItem != null)
                {
                    // Each time an item is selected its handler is added again and never removed,
                    // so an item selected n times raises IsChange through n handlers; the flag
                    // still ends up true only once.
                    _selectedItem.ChangeItemValuesEvent += new ItemInfoWrapperViewModel.ChangeItemValuesHandle(_selectedItem_ChangeItemValuesEvent);
                }
                RaisePropertyChanged(() => SelectedItem);
                RaisePropertyChanged(() => SelectedItemName);
                // These notifications cover bindings that read the item's id and name through
                // SelectedItem, besides the wrapper properties of this class.
                RaisePropertyChanged(() => SelectedItem.ITEM_ID);
                RaisePropertyChanged(() => SelectedItem.ITEM_Name);
                RaisePropertyChanged(() => IsEnablePopup);
                RaisePropertyChanged(() => NoteAttachedVisibility);
                CheckButtonNavigation();

            }

        }

        private void PlayNoteAttachedSound()
        {
            if (ApplicationConfiguration.IsPlaySound)
            {
                if (_selectedItem != null && !string.IsNullOrWhiteSpace(_selectedItem.Note))
                {
                    string SoundLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "NoteAttached.wav");
                    if (System.IO.File.Exists(SoundLocation))
                    {
                        SoundPlayer simpleSound = new SoundPlayer(SoundLocation);
                        simpleSound.Play();
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the selected examin item visibility.
        /// </summary>
        public bool IsShowItemExamine
        {
            get
            {
                return _isShowItemExamine;
            }
            set
            {
                _isShowItemExamine = value;
                RaisePropertyChanged(() => IsShowItemExamine);
            }

        }


        public bool IsEnablePopup
        {
            get
            {
                if (SelectedItem == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public ObservableCollection<ParameterInfoWrapperViewModel> selectedParameter { get; set; }


        /// <summary>
        /// Gets or sets the Description of the selected item.
        /// </summary>
        public string Description
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.Description;
                }
                else
                {
                    return "";
                }
            }

            set
            {
                SelectedItem.Description = value;
                RaisePropertyChanged(() => this.Description);
            }


        }


        /// <summary>
        /// Gets or sets the SelectedTempItemName name of the selected item.
        /// </summary>
        public string SelectedTempItemName { get; set; }

        /// <summary>
        /// Gets or sets the atached item id.
        /// </summary>
        public long LinkItemId
        {
            get
            {
                return _linkItemId;
            }
            set
            {
                _linkItemId = value;
                RaisePropertyChanged(() => LinkItemId);
            }

        }

        /// <summary>
        /// Gets or sets the SelectedItemName name of the selected item.
        /// </summary>
        public string SelectedItemName
        {
            get
            {

                if (SelectedItem != null)
                {
                    return SelectedItem.ITEM_Name;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.ITEM_Name = value;
                    RaisePropertyChanged(() => SelectedItemName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsChange property.
        /// Need to be changed if user makes changes to the different controls on the item view.
        /// </summary>
        public bool IsChange { get; set; }

        /// <summary>
        /// Gets or sets the IsDuplicate property.
        /// Determined if the item is duplicated or not. This is set in the DuplicateCommand_Executed method.
        /// </summary>
        public bool IsDuplicate { get; set; }


        /// <summary>
        /// Gets or sets the IsEnabledPreviousButton property.
        /// Set to true or false depending on the scenario.
        /// Disables the Previous navigation button once user is nsvigated to the very first item on the items grid.
        /// </summary>
        public bool IsEnabledPreviousButton
        {
            get
            {
                return _isEnabledPreviousButton;
            }
            set
            {
                _isEnabledPreviousButton = value;
                RaisePropertyChanged(() => IsEnabledPreviousButton);
            }
        }

        /// <summary>
        /// Gets or sets the IsEnabledNextButton property.
        /// Set to true or false depending on the scenario.
        /// Disables the Next navigation button once user is navigated to the very last item on the items grid.
        /// </summary>
        public bool IsEnabledNextButton
        {
            get
            {
                return _isEnabledNextButton;
            }
            set
            {
                _isEnabledNextButton = value;
                RaisePropertyChanged(() => IsEnabledNextButton);
            }
        }

        /// <summary>
        /// Gets or sets the IsEnableEditButton property.
        /// If items grid for the items query is empty. EditButton get disabled.
        /// </summary>
        public bool IsEnableEditButton
        {
            get
            {
                return _isEnableEditButton;
            }
            set
            {
                _isEnableEditButton = value;
                RaisePropertyChanged(() => IsEnableEditButton);
            }
        }

        /// <summary>
        /// Gets or sets the IsEnableAutoButton property.
        /// If items grid for the items query is empty. AutoButton get disabled.
        /// </summary>
        public bool IsEnableAutoButton
        {
            get
            {
                return _isEnableAutoButton;
            }
            set
            {
                _isEnableAutoButton = value;
                RaisePropertyChanged(() => IsEnableAutoButton);
            }
        }


        /// <summary>
        /// Gets or sets the isAttachedItemViewEnabled property.
        /// This property is to show one item at a time which is attached with the previous selected item.
        /// </summary>
        public bool IsItemLinkViewEnabled
        {
            get
            {
                return isItemLinkViewEnabled;
            }
            set
            {
                isItemLinkViewEnabled = value;
                RaisePropertyChanged(() => IsItemLinkViewEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the IsEnableAddButton property.
        /// If items grid for the items query is empty. AddButton will be enabled.
        /// </summary>
        public bool IsEnableAddButton
        {
            get
            {
                return _isEnableAddButton;
            }
            set
            {
                _isEnableAddButton = value;
                RaisePropertyChanged(() => IsEnableAddButton);
            }
        }


        /// <summary>
        /// Gets or sets the IsEnable property.
        /// This property will be used when user navigates to the item attached items view.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _isenable;
            }
            set
            {
                _isenable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the IsEnableReturnPanel property.
        /// This property is for the return item link button.
        /// </summary>
        public Visibility IsEnableReturnPanel
        {
            get
            {
                return _isEnableReturnPanel;
            }
            set
            {
                _isEnableReturnPanel = value;
                RaisePropertyChanged(() => IsEnableReturnPanel);
            }
        }


        public BindingExpression ForeColorBinding
        {
            get
            {
                return _foreColorBinding;
            }

            set
            {
                if (_foreColorBinding != value)
                {
                    _foreColorBinding = value;
                    List<ToolbarItemViewModel> fontcolor = new List<ToolbarItemViewModel>();
                    // Enables the font colour toolbar button only while a marker binding is
                    // captured; raising the toolbar event only on a real change avoids repeated
                    // toolbar updates for the same binding.
                    fontcolor.Add(new ToolbarItemViewModel(ToolbarName.TextColor, value != null));
                    ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.UpdateMenuAndToolbarItem, MenuItems = null, ToolbarItems = fontcolor });
                }
            }
        }

        public BindingExpression BackColorBinding
        {
            get
            {
                return _backColorBinding;
            }

            set
            {
                if (_backColorBinding != value)
                {
                    _backColorBinding = value;
                    List<ToolbarItemViewModel> bkcolor = new List<ToolbarItemViewModel>();
                    bkcolor.Add(new ToolbarItemViewModel(ToolbarName.BackColor, value != null));
                    ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.UpdateMenuAndToolbarItem, MenuItems = null, ToolbarItems = bkcolor });
                }
            }
        }
        #endregion Public Members

        #region Commnad Members


        /// <summary>
        /// Gets or sets the DeleteCommand property.
        /// </summary>
        public DelegateCommand DeleteCommand { get; set; }


        /// <summary>
        /// Gets or sets the CloseCommand property.
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }


        /// <summary>
        /// Gets or sets the DuplicateCommand property.
        /// </summary>
        public DelegateCommand DuplicateCommand { get; set; }

        /// <summary>
        /// Gets or sets the NextCommand property.
        /// </summary>
        public DelegateCommand NextCommand { get; set; }

        /// <summary>
        /// Gets or sets the PreviousCommand property.
        /// </summary>
        public DelegateCommand PreviousCommand { get; set; }

        /// <summary>
        /// Gets or sets the ItemNotePopup property.
        /// </summary>
        public DelegateCommand ItemNotePopup { get; set; }

        /// <summary>
        /// Gets or sets the EditLinksPopup property.
        /// </summary>
        public DelegateCommand EditLinksPopup { get; set; }

        /// <summary>
        /// Gets or sets the ItemDescriptionPopup property.
        /// </summary>
        public DelegateCommand ItemDescriptionPopup { get; set; }

        /// <summary>
        /// Gets or sets the AddParameterValuePopup property; its parameter is the parameter row.
        /// </summary>
        public DelegateCommand AddParameterValuePopup { get; set; }

        /// <summary>
        /// Gets or sets the LinkICommand property.
        /// </summary>
        public DelegateCommand LinkICommand { get; set; }


        /// <summary>
        /// Gets or sets the ReturnCommand property.
        /// </summary>
        public DelegateCommand ReturnCommand { get; set; }


        /// <summary>
        /// Gets or sets the ValuesCommand property.
        /// </summary>
        public DelegateCommand ValuesCommand { get; set; }


        /// <summary>
        /// Gets or sets the QueryCommand property.
        /// </summary>
        public DelegateCommand QueryCommand { get; set; }


        /// <summary>
        /// Gets or sets the HelpCommand property.
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }


        /// <summary>
        /// Gets or sets the AddCommand property.
        /// </summary>
        public DelegateCommand AddCommand { get; set; }

        #endregion Commnad Members

        #region Constructor

        /// <summary>
        /// Contructor for ItemViewModel
        /// </summary>
        public ItemViewModel()
        {
            CommandSetting();
        }

        #endregion Constructor

        #region public methods

        public override void LoadControl()
        {
            LoadToolbarItems();

            LoadItemExamins();
            LoadItems();
            LoadQueries();
        }

        private void LoadToolbarItems()
        {
            _toolbarItems = new List<ToolbarItemViewModel>();

            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.TextColor, false));
            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.BackColor, false));
            ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.UpdateMenuAndToolbarItem, MenuItems = null, ToolbarItems = this._toolbarItems });


        }

        public override bool CloseControl()
        {
            bool returnValue = true;

            // Returns false only when the user cancels; "No" discards nothing from memory but
            // clears no flag either, so IsChange stays true and the prompt comes back on the next
            // navigation.
            if (IsChange)
            {
                if (ApplicationConfiguration.ManualSaving)
                {
                    MessageBoxResult result = MessageBox.Show("Changes have been made.\n\nSave changes?",
                                      "Save", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        // SaveData writes every changed item in Items, not only the one selected;
                        // selectedParameter is just kept as a reference to the selected item's
                        // parameters, if one is selected (deleting the only, unsaved item leaves none).
                        selectedParameter = SelectedItem?.Parameters;
                        returnValue = SaveData();
                        IsChange = false;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
                else
                {
                    selectedParameter = SelectedItem?.Parameters;
                    returnValue = SaveData();
                    IsChange = false;
                }
            }

            return returnValue;
        }

        public override bool SaveData()
        {
            ItemTask task = new ItemTask();

            // Only items flagged IsChange are written; Add and Duplicate flag the item they make.
            foreach (ItemInfoWrapperViewModel _item in Items)
            {
                if (_item.IsChange)
                {
                    ItemInfo entityInfo = _item.ItemInfo;

                    if (entityInfo.ITEM_ID == 0)
                    {
                        // The insert returns the new key, which is written back to ITEM_ID so the
                        // value rows inserted next point at the new row and a later save takes the
                        // update branch instead of inserting again.
                        entityInfo.ITEM_ID = task.InsertData(entityInfo);
                        if (_item.Parameters != null)
                        {
                            InsertItemValues(_item.Parameters, entityInfo.ITEM_ID);
                        }
                    }
                    else
                    {
                        // An ITEM_ID above zero means the row already exists, so the item row is
                        // updated in place and its stored values are then replaced.
                        task.UpdateData(entityInfo, String.Format(" Where [Item_ID] = {0}", _item.ITEM_ID));

                        // Every stored value row of this item goes, also those stored since the
                        // screen loaded (a new item saved earlier), and the inserts below recreate
                        // the rows from the current selections.
                        new ItemValueTask().DeleteData(String.Format(" Where [Item_ID] = {0}", _item.ITEM_ID));

                        if (_item.Parameters != null)
                        {
                            InsertItemValues(_item.Parameters, entityInfo.ITEM_ID);
                        }


                    }
                }
            }
            // Always reports success; a failing task call surfaces as an exception, not as a false
            // return.
            return true;

        }

        public override void RefreshData(Reason.Model.BaseEntity entity)
        {
            if (entity is Reason.Model.ItemInfo)
            {
                DataRefreshed = true;
                SelectedItem = Items.FirstOrDefault(q => q.ITEM_ID == ((entity as Reason.Model.ItemInfo).ITEM_ID));

                if (this.ItemPopupModeActive)
                {
                    // In popup mode the sound plays as soon as the refresh selects the item,
                    // before the view has finished loading.
                    PlayNoteAttachedSound();
                }

            }
        }

        #endregion public methods
        #region privates

        private void LoadItems()
        {

            _itemExaminData = new ItemInfo();

            if (Entity != null)
            {
                if (Entity is ItemInfo)
                {
                    if ((Entity as ItemInfo).ITEM_ID > 0)
                    {
                        _itemExaminData = Entity as ItemInfo;
                        IsShowItemExamine = true;
                    }
                }
            }
            // Order matters: parameters, values, stored value rows and links are cached first,
            // because GetItems builds each item from these caches.
            GetAllParameter();
            GetAllParametersValues();
            GetAllParametersValueItems();
            GetAllLinkItems();
            GetItems();
            CheckExaminItems();

            if (Items != null && Items.Count > 0)
            {
                // Reselects the item passed in as Entity if it is in the list; otherwise the first
                // entry chosen by CheckExaminItems stays selected.
                if (Items.Any(q => q.ITEM_ID == _itemExaminData.ITEM_ID))
                {
                    SelectedItem = Items.FirstOrDefault(q => q.ITEM_ID == _itemExaminData.ITEM_ID);
                    if (SelectedItem != null)
                        SelectedItemName = SelectedItem.ITEM_Name.ToString();
                }
            }
            RaisePropertyChanged(() => Items);

            IsEnabledPreviousButton = false;

        }

        private void LoadQueries()
        {
            QueryTask task = new QueryTask();
            Querylist = new ObservableCollection<QueryInfo>(task.SelectAll());
        }

        private void GetAllParameter()
        {
            ParameterTask task = new ParameterTask();
            AllParameterData = task.SelectAll();
        }

        private void CommandSetting()
        {
            AddCommand = new DelegateCommand();
            AddCommand.Executed += new DelegateCommandExecutedEventHandler(AddCommand_Executed);

            DeleteCommand = new DelegateCommand();
            DeleteCommand.Executed += new DelegateCommandExecutedEventHandler(DeleteCommand_Executed);

            DuplicateCommand = new DelegateCommand();
            DuplicateCommand.Executed += new DelegateCommandExecutedEventHandler(DuplicateCommand_Executed);

            CloseCommand = new DelegateCommand();
            CloseCommand.Executed += new DelegateCommandExecutedEventHandler(CloseCommand_Executed);

            NextCommand = new DelegateCommand();
            NextCommand.Executed += new DelegateCommandExecutedEventHandler(NextCommand_Executed);

            PreviousCommand = new DelegateCommand();
            PreviousCommand.Executed += new DelegateCommandExecutedEventHandler(PreviousCommand_Executed);

            ItemNotePopup = new DelegateCommand();
            ItemNotePopup.Executed += new DelegateCommandExecutedEventHandler(ItemNotePopup_Executed);

            EditLinksPopup = new DelegateCommand();
            EditLinksPopup.Executed += new DelegateCommandExecutedEventHandler(EditLinksPopup_Executed);

            ItemDescriptionPopup = new DelegateCommand();
            ItemDescriptionPopup.Executed += new DelegateCommandExecutedEventHandler(ItemDescriptionPopup_Executed);

            AddParameterValuePopup = new DelegateCommand();
            AddParameterValuePopup.Executed += new DelegateCommandExecutedEventHandler(AddParameterValuePopup_Executed);

            LinkICommand = new DelegateCommand();
            LinkICommand.Executed += new DelegateCommandExecutedEventHandler(LinkICommand_Executed);

            ReturnCommand = new DelegateCommand();
            ReturnCommand.Executed += new DelegateCommandExecutedEventHandler(ReturnCommand_Executed);

            ValuesCommand = new DelegateCommand();
            ValuesCommand.Executed += new DelegateCommandExecutedEventHandler(ValuesCommand_Executed);

            QueryCommand = new DelegateCommand();
            QueryCommand.Executed += new DelegateCommandExecutedEventHandler(QueryCommand_Executed);

            HelpCommand = new DelegateCommand();
            HelpCommand.Executed += new DelegateCommandExecutedEventHandler(HelpCommand_Executed);

            LoadedCommand = new DelegateCommand();
            LoadedCommand.Executed += new DelegateCommandExecutedEventHandler(LoadedCommand_Executed);


        }

        private void LoadedCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Plays the note sound on load only for a normal view that has not been refreshed, or
            // for a popup that has been; the two other cases rely on RefreshData and navigation to
            // play it.
            if ((!this.ItemPopupModeActive && !this.DataRefreshed) || (this.ItemPopupModeActive && this.DataRefreshed))
            {
                PlayNoteAttachedSound();
            }

        }


        private void GetAllParametersValues()
        {
            ParameterValueTask task = new ParameterValueTask();
            AllParametersValues = new ObservableCollection<ParameterValueInfoWrapperViewModel>(task.SelectAll().Select(q => new ParameterValueInfoWrapperViewModel(q)));
        }

        private void GetAllParametersValueItems()
        {
            ItemValueTask task = new ItemValueTask();
            AllParametersValueItems = new ObservableCollection<ItemValueInfo>(task.SelectAll());
        }

        private void GetAllLinkItems()
        {

            LinkItemTask taskLink = new LinkItemTask();
            AllLinkItems = taskLink.SelectAll();

            ItemTask itemTask = new ItemTask();
            IEnumerable<ItemInfoWrapperViewModel> itemsAll = itemTask.SelectAll().Select(q => new ItemInfoWrapperViewModel(q));

            foreach (LinkItemInfo item in AllLinkItems)
            {
                // Looks up the linked item by ITEM_LINK_ID so each link carries the name of the
                // item it points to; a link to a missing item keeps its stored name.
                ItemInfoWrapperViewModel _item = itemsAll.Where(items => items.ITEM_ID == item.ITEM_LINK_ID).FirstOrDefault();
                if (_item != null)
                {
                    item.Item_Name = _item.ITEM_Name;
                }

            }
        }


        private void GetItems()
        {

            ItemTask task = new ItemTask();
            // Parameters and links are built for every item at load, so the four Get... calls
            // before this must have filled their caches.
            IEnumerable<ItemInfoWrapperViewModel> items = task.SelectAll().Select(q => new ItemInfoWrapperViewModel(q)
            { Parameters = GetParameters(q.ITEM_ID), LinkItems = GetLinkItems(q.ITEM_ID) });
            _mainItems = new ObservableCollection<ItemInfoWrapperViewModel>(items);
        }


        /// <summary>
        /// Method to check the examination of items.
        /// </summary>
        private void CheckExaminItems()
        {

            if (SelectedItemExamin != ItemExamin.All_items_in_dataset)
            {

                // Joins the full list against the review records of the item passed in as Entity,
                // so with no item passed in, the filtered list can only come from
                // _itemExaminData.ItemExamins of an empty ItemInfo.
                var items = from _mainItem in _mainItems
                            join _itemExamin in _itemExaminData.ItemExamins on _mainItem.ITEM_ID equals _itemExamin.Item_Id
                            select new { _mainItem, _itemExamin } into c
                            where c._itemExamin.ItemExamin == SelectedItemExamin
                            select c._mainItem;

                // Assigning Items also runs CheckButtonNavigation, so the buttons are recomputed
                // before the first entry is selected below.
                Items = new ObservableCollection<ItemInfoWrapperViewModel>(items);

            }
            else
            {
                // With no filter the visible list is the same collection as _mainItems, so adding
                // or removing items here also changes the unfiltered list; a filtered list is a
                // separate copy.
                Items = _mainItems;
            }


            // An empty result keeps the previous SelectedItem, even though that item is not in the
            // filtered list.
            if (Items.Count > 0)
            {
                SelectedItem = Items.FirstOrDefault();
            }

        }

        public ObservableCollection<ParameterInfoWrapperViewModel> GetParameters(long ItemId)
        {

            List<ParameterInfoWrapperViewModel> params_items_values = new List<ParameterInfoWrapperViewModel>();


            foreach (ParameterInfo p in AllParameterData)
            {


                ParameterInfoWrapperViewModel parameters = new ParameterInfoWrapperViewModel(p);

                parameters.Parametervalues = GetParameterValues(parameters.Parameter_ID, ItemId);

                parameters.ItemValues = GetItemValues(parameters.Parameter_ID, ItemId);
                // The first list value of this parameter that the item has a stored row for
                // becomes the selection; it stays null when the stored rows only hold free text
                // with no matching VALUE_ID.
                parameters.SelectedParameterValue = (from parametervalue in parameters.Parametervalues
                                                     join item in parameters.ItemValues on parametervalue.VALUE_ID equals item.VALUE_ID
                                                     select parametervalue).FirstOrDefault();


                if (parameters.ItemValues.Count > 0)
                {
                    if (parameters.ParameterType_ID == ParameterType.Number)
                    {
                        // Accepts only digits and dots, so a stored numeric text such as "12.5" is
                        // shown while "-3" or "1e5" is left blank; an empty string also matches.
                        Regex r = new Regex(@"^[0-9.]*$");
                        if (r.IsMatch(parameters.ItemValues.FirstOrDefault().AlphaNumeric))
                        {
                            parameters.Alphanumeric = parameters.ItemValues.FirstOrDefault().AlphaNumeric;
                        }
                    }
                    else
                    {
                        parameters.Alphanumeric = parameters.ItemValues.FirstOrDefault().AlphaNumeric;
                    }

                    if (parameters.ParameterType_ID == ParameterType.Date)
                    {
                        // Date parameters keep both the raw text and a parsed date, and the parsed
                        // one is always taken from the first stored value row.
                        parameters.AlphanumericDate = parameters.ItemValues.FirstOrDefault().AlphaNumeric.ToDate();
                    }

                }



                parameters.ChangeItemValuesEvent += new ParameterInfoWrapperViewModel.ChangeItemValuesHandle(parameters_ChangeItemValuesEvent);


                params_items_values.Add(parameters);
            }

            return new ObservableCollection<ParameterInfoWrapperViewModel>(params_items_values);
        }

        void _selectedItem_ChangeItemValuesEvent()
        {

            IsChange = true;
        }

        void parameters_ChangeItemValuesEvent()
        {
            SelectedItem.IsChange = true;

            IsChange = true;

        }

        private ObservableCollection<ParameterValueInfoWrapperViewModel> GetParameterValues(long parameterId, long ItemId)
        {

            ObservableCollection<ParameterValueInfoWrapperViewModel> parameter_values = new ObservableCollection<ParameterValueInfoWrapperViewModel>(AllParametersValues.Where(x => x.Parameter_ID == parameterId).ToList());

            foreach (ParameterValueInfoWrapperViewModel pval in parameter_values)
            {

                foreach (ItemValueInfo pItemval in GetParameterValueItems(pval.VALUE_ID, ItemId))
                {
                    pval.ParametervalueItemValues.Add(pItemval);
                }

            }


            return parameter_values;

        }

        private ObservableCollection<ItemValueInfo> GetParameterValueItems(long parameterValueId, long ItemId)
        {
            return new ObservableCollection<ItemValueInfo>(AllParametersValueItems.Where(x => x.VALUE_ID == parameterValueId && x.ITEM_ID == ItemId).ToList());

        }

        private ObservableCollection<ItemValueInfo> GetItemValues(long parameterId, long ItemId)
        {
            return new ObservableCollection<ItemValueInfo>(AllParametersValueItems.Where(x => x.ITEM_ID == ItemId && x.Parameter_ID == parameterId).ToList());

        }


        public ObservableCollection<LinkItemInfo> GetLinkItems(long Item_ID)
        {
            return new ObservableCollection<LinkItemInfo>(AllLinkItems.Where(x => x.ITEM_ID == Item_ID).ToList());
        }

        protected ItemInfoWrapperViewModel FillItemEntityCopy(ItemInfoWrapperViewModel objSource)
        {
            // The copy gets a new ItemInfo with ITEM_ID 0; the links are not copied.
            ItemInfoWrapperViewModel copy = new ItemInfoWrapperViewModel(new ItemInfo())
            {
                ITEM_ID = 0,
                ITEM_Name = objSource.ITEM_Name,
                Note = objSource.Note,
                IDENTIFIER = objSource.IDENTIFIER,
                MARKER1 = objSource.MARKER1,
                MARKER1_ForeColor = objSource.MARKER1_ForeColor,
                MARKER1_BackColor = objSource.MARKER1_BackColor,
                MARKER2 = objSource.MARKER2,
                MARKER2_ForeColor = objSource.MARKER2_ForeColor,
                MARKER2_BackColor = objSource.MARKER2_BackColor,
                MARKER3 = objSource.MARKER3,
                MARKER3_ForeColor = objSource.MARKER3_ForeColor,
                MARKER3_BackColor = objSource.MARKER3_BackColor,
                Description = objSource.Description,
                IsLink = objSource.IsLink,
                IDENT = objSource.IDENT,
                Parameters = GetParameters(0)
            };
            // Its parameters are built as for a new item and take the source's current values, so
            // editing the copy leaves the source as it is.
            foreach (ParameterInfoWrapperViewModel parameter in copy.Parameters)
            {
                ParameterInfoWrapperViewModel source = objSource.Parameters.First(q => q.Parameter_ID == parameter.Parameter_ID);
                if (source.SelectedParameterValue != null)
                    parameter.SelectedParameterValue = source.SelectedParameterValue;
                else if (source.AlphanumericDate.HasValue)
                    parameter.AlphanumericDate = source.AlphanumericDate;
                else if (source.Alphanumeric != "")
                    parameter.Alphanumeric = source.Alphanumeric;
            }
            return copy;
        }



        /// <summary>
        /// Takes the save of the note popup and of the description popup: both edit the selected
        /// item's ItemInfo in place, so the wrapper's setters see no change.
        /// </summary>
        public void SetItemNotePopupValue(BaseEntity entity)
        {
            ItemInfo response = entity as ItemInfo;

            if (response != null)
            {
                // Replaces the whole stored entity with the one from the popup, not only the note;
                // the item is marked for saving and the screen reads it again.
                SelectedItem.ItemInfo = response;
                SelectedItem.IsChange = true;
                SelectedItem = SelectedItem;
            }

        }

        public void SetLinkItemPopupValue(ObservableCollection<BaseEntity> entityList)
        {

            ObservableCollection<LinkItemInfo> response = new ObservableCollection<LinkItemInfo>(entityList.OfType<LinkItemInfo>());

            if (response != null)

            {
                // Compares references, and the list is always new, so choosing links always marks
                // the item as changed, even when the same links are chosen.
                if (SelectedItem.LinkItems != response)
                {
                    SelectedItem.LinkItems = response;
                    SelectedItem.IsChange = true;
                    IsChange = true;
                }
            }
        }



        private void LoadItemExamins()
        {
            ItemExamins = new List<ItemExamin>();
            ItemExamins.Add(ItemExamin.All_items_in_dataset);
            ItemExamins.Add(ItemExamin.All_items_in_current_query);
            ItemExamins.Add(ItemExamin.All_items_in_current_permutation);
            ItemExamins.Add(ItemExamin.Checked_item_in_permutation);
            RaisePropertyChanged(() => ItemExamins);

        }


        private void InsertItemValues(ObservableCollection<ParameterInfoWrapperViewModel> paramenters, long ItemId)
        {
            foreach (ParameterInfoWrapperViewModel parameter in paramenters)
            {
                // A chosen list value takes precedence, so its VALUE_ID and text are stored and
                // any typed text is ignored; otherwise the typed text is stored with VALUE_ID 0,
                // and a parameter with neither is not stored at all.
                if (parameter.SelectedParameterValue != null)
                {
                    ItemValueInfo itemvalue = new ItemValueInfo();
                    itemvalue.ITEM_ID = ItemId;
                    itemvalue.VALUE_ID = parameter.SelectedParameterValue.VALUE_ID;
                    itemvalue.AlphaNumeric = parameter.SelectedParameterValue.Value;
                    itemvalue.Parameter_ID = parameter.Parameter_ID;
                    ItemValueTask task = new ItemValueTask();
                    task.InsertData(itemvalue);
                }
                else if (parameter.Alphanumeric != null && parameter.Alphanumeric != "")
                {
                    ItemValueInfo itemvalue = new ItemValueInfo();
                    itemvalue.ITEM_ID = ItemId;
                    itemvalue.VALUE_ID = 0;
                    itemvalue.AlphaNumeric = parameter.Alphanumeric;
                    itemvalue.Parameter_ID = parameter.Parameter_ID;
                    ItemValueTask task = new ItemValueTask();
                    task.InsertData(itemvalue);
                }
            }
        }


        private void PreviousNextEnable()
        {

            int selectedIndex = Items.IndexOf(SelectedItem);

            // An index of -1, when the selection is not in the list, falls into the last branch
            // and enables both buttons.
            if (selectedIndex == 0)//first Item
            {
                IsEnabledPreviousButton = false;
                IsEnabledNextButton = true;
            }
            else if (selectedIndex == Items.Count - 1) //last Item
            {
                IsEnabledNextButton = false;
                IsEnabledPreviousButton = true;

            }
            else
            {
                IsEnabledNextButton = true;
                IsEnabledPreviousButton = true;
            }
        }


        private void CheckButtonNavigation()
        {

            if (Items.Count == 0)
            {
                IsEnableAutoButton = false;
                IsEnabledPreviousButton = false;
                IsEnabledNextButton = false;
                IsEnable = false;
                IsEnableEditButton = false;
            }
            else
            {
                IsEnableAutoButton = true;
                IsEnabledPreviousButton = true;
                IsEnabledNextButton = true;
                IsEnable = true;
                IsEnableEditButton = true;
            }
            // Runs even when the list is empty or nothing is selected, where IndexOf returns -1
            // and neither button is changed again.
            if (Items.IndexOf(SelectedItem) == 0)
            {
                IsEnabledPreviousButton = false;
            }
            else if (Items.IndexOf(SelectedItem) == Items.Count - 1)
            {
                IsEnabledNextButton = false;
            }

            IsEnableAddButton = true;

        }
        #region Commands

        private void CloseCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {

            if (CloseControl())
            {
                if (this.ItemPopupModeActive)
                {
                    System.Console.WriteLine("ItemViewModel.CloseCommand_Executed: popup mode active, close the window");
                    ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.CloseItemSpecPopup });
                }
                else
                {
                    System.Console.WriteLine("ItemViewModel.CloseCommand_Executed: calling ExecuteChildViewModelEvent");
                    ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.Items_Close, });
                }
            }
        }

        private void DuplicateCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            IsChange = true;
            IsDuplicate = true;

            if (SelectedItem != null)
            {
                SelectedTempItemName = "Copy of " + SelectedItem.ITEM_Name.ToString();

                ItemInfoWrapperViewModel copy = FillItemEntityCopy(SelectedItem);
                // The copy has ITEM_ID 0 so a save inserts it as a new item, with values of its own.
                Items.Add(copy);
                SelectedItem = copy;
                // Named once selected, so only the copy is renamed.
                SelectedItemName = SelectedTempItemName;
            }
        }

        private void DeleteCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            IsChange = true;

            if (SelectedItem != null)
            {
                if (SelectedItem.ITEM_ID > 0)
                {
                    MessageBoxResult result = MessageBox.Show("Delete current Item?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        ItemTask task = new ItemTask();
                        task.DeleteData(String.Format(" Where [Item_ID] = {0}", SelectedItem.ITEM_ID));
                        // Its values and the links from and to it go too, so no item keeps a
                        // link button to an item that is gone.
                        new ItemValueTask().DeleteData(" Where [Item_ID] = ?", SelectedItem.ITEM_ID);
                        new LinkItemTask().DeleteData(" Where [Item_ID] = ? Or [Item_Link_ID] = ?", SelectedItem.ITEM_ID, SelectedItem.ITEM_ID);
                        foreach (ItemInfoWrapperViewModel other in _mainItems)
                            foreach (LinkItemInfo link in other.LinkItems.Where(l => l.ITEM_LINK_ID == SelectedItem.ITEM_ID).ToList())
                                other.LinkItems.Remove(link);

                        // The index is taken before the selection moves, because the neighbour
                        // selection below changes SelectedItem and the removal still needs the
                        // deleted item's position.
                        int numberToDelete = Items.IndexOf(SelectedItem);

                        // Deleting the only entry selects a fresh blank item that is not in Items,
                        // so the list ends empty while the screen shows a blank record.
                        if ((Items.Count - 1) == 0)
                        {
                            IsEnabledNextButton = false;
                            IsEnabledPreviousButton = false;
                            SelectedItem = new ItemInfoWrapperViewModel(new ItemInfo());
                        }
                        else if (numberToDelete == Items.Count - 1)
                        {
                            IsEnabledNextButton = false;
                            if (Items.IndexOf(SelectedItem) > 0)
                            {
                                SelectedItem = Items.ElementAt(Items.IndexOf(SelectedItem) - 1);
                            }
                            else
                            {
                                SelectedItem = new ItemInfoWrapperViewModel(new ItemInfo());
                            }

                        }
                        else if (numberToDelete == 0)
                        {
                            IsEnabledPreviousButton = false;

                            // A deleted first or middle entry is replaced by the entry after it;
                            // after RemoveAt that entry moves into the deleted index.
                            SelectedItem = Items.ElementAt(Items.IndexOf(SelectedItem) + 1);
                        }
                        else
                        {
                            SelectedItem = Items.ElementAt(Items.IndexOf(SelectedItem) + 1);
                        }
                        Items.RemoveAt(numberToDelete);
                        // The blank item that replaces the only entry has no name yet.
                        SelectedItemName = SelectedItem.ITEM_Name;
                        RaisePropertyChanged(() => Items);
                    }
                }

                else

                {
                    // An item with ITEM_ID 0 has never been stored, so it is dropped from memory
                    // only, without a database call or a confirmation.
                    Items.Remove(SelectedItem);
                    SelectedItem = Items.LastOrDefault();
                }

            }
        }

        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            IsChange = true;
            SelectedTempItemName = "New Item";
            RaisePropertyChanged(() => SelectedTempItemName);

            ItemInfoWrapperViewModel newItem = new ItemInfoWrapperViewModel(new ItemInfo());
            newItem.ITEM_ID = 0;
            newItem.Note = "";
            newItem.IDENTIFIER = "";
            newItem.MARKER1 = "";
            newItem.MARKER1_ForeColor = DEFAULT_MARKER_FOREGROUND_COLOR;
            newItem.MARKER1_BackColor = DEFAULT_MARKER_BACKGROUND_COLOR;
            newItem.MARKER2 = "";
            newItem.MARKER2_ForeColor = DEFAULT_MARKER_FOREGROUND_COLOR;
            newItem.MARKER2_BackColor = DEFAULT_MARKER_BACKGROUND_COLOR;
            newItem.MARKER3 = "";
            newItem.MARKER3_ForeColor = DEFAULT_MARKER_FOREGROUND_COLOR;
            newItem.MARKER3_BackColor = DEFAULT_MARKER_BACKGROUND_COLOR;
            newItem.IsLink = false;
            newItem.IDENT = "";

            // Passing id 0 builds the full parameter list with no stored values, since no stored
            // value row is expected to use item id 0.
            newItem.Parameters = new ObservableCollection<ParameterInfoWrapperViewModel>(GetParameters(0));
            Items.Add(newItem);
            SelectedItem = newItem;
            SelectedItemName = SelectedTempItemName;


        }

        private void PreviousCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            bool resultClosed = CloseControl();

            // When a duplicated copy is not saved because the user cancelled, it is taken out
            // before moving so the unsaved copy does not remain in the list.
            if (IsDuplicate)
            {
                if (!resultClosed)
                {
                    Items.Remove(SelectedItem);
                }
                IsDuplicate = false;
            }

            // Once the previous entry is selected, ItemIndex still holds the index before the
            // move; an index of 1 means the first entry is now shown and Previous is disabled.
            ItemIndex = Items.IndexOf(SelectedItem);

            if (ItemIndex > 0)
            {
                SelectedItem = Items[ItemIndex - 1];

                // As in Next, an item without a name is shown by its id.
                SelectedTempItemName = SelectedItem.ITEM_Name ?? SelectedItem.ITEM_ID.ToString();
                SelectedItemName = SelectedItem.ITEM_Name ?? SelectedItem.ITEM_ID.ToString();
            }



            if (ItemIndex - 1 == 0)
            {
                IsEnabledPreviousButton = false;
            }
            IsEnabledNextButton = true;

            PlayNoteAttachedSound();

        }

        private void NextCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            bool resultClosed = CloseControl();

            if (IsDuplicate)
            {
                if (!resultClosed)
                {
                    // Removes the last entry on the assumption that the duplicate was appended at
                    // the end by DuplicateCommand_Executed.
                    Items.RemoveAt(Items.Count - 1);
                }

                IsDuplicate = false;
            }


            ItemIndex = Items.IndexOf(SelectedItem);
            // At the last entry the selection stays put; reaching the second-to-last index means
            // the move lands on the last entry, so Next is disabled.
            if (ItemIndex + 1 != Items.Count)
            {
                SelectedItem = Items[ItemIndex + 1];
                if (SelectedItem.ITEM_Name != null)
                {
                    SelectedTempItemName = SelectedItem.ITEM_Name;
                    SelectedItemName = SelectedItem.ITEM_Name;
                }
                else
                {
                    // An item without a name is shown by its id, so a new unsaved item reads "0".
                    SelectedTempItemName = SelectedItem.ITEM_ID.ToString();
                    SelectedItemName = SelectedItem.ITEM_ID.ToString();
                }
            }

            if (ItemIndex + 1 == Items.Count - 1)
            {
                IsEnabledNextButton = false;


            }
            IsEnabledPreviousButton = true;

            PlayNoteAttachedSound();

        }

        private void ItemNotePopup_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenPopupWindow, Entity = SelectedItem.ItemInfo, PopupItem = PopupViewName.ItemNoteView });
            }
        }

        private void EditLinksPopup_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenPopupWindow, Entity = SelectedItem.ItemInfo, PopupItem = PopupViewName.ItemLinkView });
            }
        }

        private void ItemDescriptionPopup_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenPopupWindow, Entity = SelectedItem.ItemInfo, PopupItem = PopupViewName.ItemDescriptionView });
            }
        }

        private void AddParameterValuePopup_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Only alphanumeric parameters have a list of values; the popup's save comes back to
            // AddParameterValue.
            ParameterInfoWrapperViewModel parameter = e.Parameter as ParameterInfoWrapperViewModel;
            if (parameter != null && parameter.ParameterType_ID == ParameterType.Alphanumeric)
            {
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenPopupWindow, Entity = new ParameterValueInfo { Parameter_ID = parameter.Parameter_ID }, PopupItem = PopupViewName.AddParameterValueView });
            }
        }

        private void LinkICommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // User Clicks on the Item Link Button of a Specific Item.

            LinkItemId = SelectedItem.ITEM_ID;

            IsEnableReturnPanel = Visibility.Visible;
            // The parameter is the linked item's id; the current id is kept in LinkItemId so
            // Return can go back, and navigation and editing stay off while a linked item is
            // shown. The linked item is looked up in the whole list, since a filter may leave it out.
            SelectedItem = _mainItems.Where(item => item.ITEM_ID == Convert.ToInt64(e.Parameter)).FirstOrDefault();
            SelectedItemName = SelectedItem.ITEM_Name.ToString();

            IsEnable = false;
            IsEnableAddButton = false;
            IsEnableAutoButton = false;
            IsItemLinkViewEnabled = true;
            IsEnabledNextButton = false;
            IsEnabledPreviousButton = false;

        }

        private void ReturnCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // User clicks on the Return Button to come back to the previous selected Item.

            IsEnableReturnPanel = Visibility.Collapsed;
            IsEnable = true;
            IsEnableAddButton = true;
            IsEnableAutoButton = true;
            IsItemLinkViewEnabled = false;

            // Goes back to the item that was selected when the link was followed (a linked item
            // too, out of the filter, when links were followed on), then recomputes Previous and
            // Next from its position.
            SelectedItem = _mainItems.Where(item => item.ITEM_ID == LinkItemId).FirstOrDefault();
            SelectedItemName = SelectedItem.ITEM_Name.ToString();
            PreviousNextEnable();
        }

        private void QueryCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Save changes if any change.
            // Load Items query view on the content pane.
            if (IsChange)
            {
                // A cancelled save prompt keeps the user on this screen.
                if (!CloseControl())
                    return;
            }

            ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.Modeling_Query });
        }

        private void ValuesCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Save changes if any change.
            // Load Parameters query view on the content panel.
            if (IsChange)
            {
                if (!CloseControl())
                    return;
            }

            ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.Data_Values });
        }

        private void HelpCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.ShowHelpURL });
        }

        private void AutoCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {


            CloseControl();

            ItemIndex = Items.IndexOf(SelectedItem);

            // Steps through the remaining entries one second apart; the sleep blocks the calling
            // thread, and ItemIndex is not advanced inside the loop, so every pass selects the
            // same next entry.
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemIndex + 1 != Items.Count)
                {
                    SelectedItem = Items[ItemIndex + 1];

                    SelectedTempItemName = SelectedItem.ITEM_Name.ToString();
                    SelectedItemName = SelectedItem.ITEM_Name.ToString();
                }

                if (ItemIndex + 1 == Items.Count - 1)
                {
                    IsEnabledNextButton = false;


                }
                Thread.Sleep(1000);


            }
            IsEnabledPreviousButton = true;
        }
        #endregion

        public long findParameterIdByValueInfo(ParameterValueInfoWrapperViewModel valueInfo)
        {
            for (var i = 0; i < AllParametersValues.Count; i++)
            {
                // Matches by reference, so only a wrapper held in AllParametersValues is found; an
                // equal copy returns -1.
                if (AllParametersValues[i] == valueInfo)
                {
                    // found value info
                    return AllParametersValues[i].Parameter_ID;
                }
            }

            return -1;
        }

        public void AddParameterValue(BaseEntity entity)
        {
            // add parameter value to current items parameterValuesInfo
            ParameterValueInfo vInfo = entity as ParameterValueInfo;

            // save parameter value in database
            ParameterValueTask valueTask = new ParameterValueTask() { Parameter_ID = vInfo.Parameter_ID };
            // Stores the new value first; only a positive returned key adds it to the in-memory
            // lists.
            valueTask.Value_ID = valueTask.InsertData(vInfo);

            // also add value info to in-memory all paramters values list
            if (valueTask.Value_ID > 0)
            {
                // Takes the first row that the task returns, after Parameter_ID is set on the
                // task, as the value just inserted.
                vInfo = valueTask.SelectAll().FirstOrDefault();

                if (vInfo != null)
                {
                    ParameterValueInfoWrapperViewModel wrapper = new ParameterValueInfoWrapperViewModel(vInfo);
                    AllParametersValues.Add(wrapper);

                    // add parameter value to items and values for current item
                    foreach (ParameterInfoWrapperViewModel w in Items.SelectMany(x => x.Parameters).Where(x => x.Parameter_ID == vInfo.Parameter_ID).ToList())
                    {
                        // Every item's copy of this parameter gets the new value, so it can be
                        // chosen on any item without a reload.
                        w.Parametervalues.Add(wrapper);
                    }

                    // select newly added value
                    foreach (ParameterInfoWrapperViewModel w in SelectedItem.Parameters.Where(x => x.Parameter_ID == vInfo.Parameter_ID))
                    {
                        // Only the selected item has the new value chosen.
                        w.SelectedParameterValue = w.Parametervalues.FirstOrDefault(x => x.VALUE_ID == vInfo.VALUE_ID);
                    }
                }
            }
        }


        public override void SetControlBackColor(string colorName)
        {
            SetColor(BackColorBinding,colorName);
        }

        public override void SetControlForeColor(string colorName)
        {
            SetColor(ForeColorBinding, colorName);
        }

        private void SetColor(BindingExpression bindingExpression, string colorName)
        {
            if (bindingExpression != null)
            {

                var source = bindingExpression.ResolvedSource;
                var propertyKey = bindingExpression.ResolvedSourcePropertyName;
                // Writes the colour through reflection onto whatever property the focused binding
                // resolved to, so the bound source must expose a writable string property of that
                // name; a null ResolvedSource or a non-string property makes this call throw.
                source.GetType().GetProperty(propertyKey).SetValue(source, colorName);
            }
        }

        public string GetCurrentMarkerFieldForegroundColor()
        {
            string markerColor = string.Empty;

            // Matches the names of the three marker fields; any other name gives an empty string.
            switch (this.ActiveMarkerField)
            {
                case "ItemMarker1":
                    markerColor = this.SelectedItem.MARKER1_ForeColor;
                    break;
                case "ItemMarker2":
                    markerColor = this.SelectedItem.MARKER2_ForeColor;
                    break;
                case "ItemMarker3":
                    markerColor = this.SelectedItem.MARKER3_ForeColor;
                    break;
            }
            return markerColor;
        }

        public string GetCurrentMarkerFieldBackgroundColor()
        {
            string markerColor = string.Empty;

            switch (this.ActiveMarkerField)
            {
                case "ItemMarker1":
                    markerColor = this.SelectedItem.MARKER1_BackColor;
                    break;
                case "ItemMarker2":
                    markerColor = this.SelectedItem.MARKER2_BackColor;
                    break;
                case "ItemMarker3":
                    markerColor = this.SelectedItem.MARKER3_BackColor;
                    break;
            }
            return markerColor;
        }

        #endregion privates


    }
}
