/*
 * Lets the user choose which other items are linked to one item. LoadControl takes the edited item
 * from Entity, or a blank item, and loads every item and every link row. It splits the items into
 * candidates (AllItems) and current links (LinkItems). Add and Remove move the bound selection
 * between the two lists, and AddAll and RemoveAll move everything. OK replaces the stored link
 * rows for the item with one row per entry in LinkItems, then hands the new rows on through
 * SavePopupValue. LoadControl must run first, because it creates both lists and every command.
 */
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class ItemLinkViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Candidates the user can link: every item except the edited one and those it already
        /// links to.
        /// </summary>
        public ObservableCollection<ItemInfo> AllItems { get; set; }
        /// <summary>
        /// Items the edited item links to; on OK this list alone decides which link rows exist.
        /// </summary>
        public ObservableCollection<ItemInfo> LinkItems { get; set; }

        /// <summary>
        /// The item whose links are edited, read and written through ITEM_ID.
        /// </summary>
        private ItemInfo _itemInfo { get; set; }
        private ObservableCollection<ItemInfo> _items = new ObservableCollection<ItemInfo>();
        private ObservableCollection<LinkItemInfo> _linkitems = new ObservableCollection<LinkItemInfo>();
        private ObservableCollection<LinkItemInfo> _entitylinkitems { get; set; }
        /// <summary>
        /// Bound selection in AllItems; Add does nothing while it is null.
        /// </summary>
        public ItemInfo existingItem { get; set; }
        /// <summary>
        /// Bound selection in LinkItems; Remove does nothing while it is null.
        /// </summary>
        public ItemInfo linkItem { get; set; }
        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public DelegateCommand RemoveCommand { get; set; }
        public DelegateCommand AddAllCommand { get; set; }
        public DelegateCommand RemoveAllCommand { get; set; }

        public override void LoadControl()
        {
            try
            {
                // When Entity is not an ItemInfo, a new ItemInfo is used so the ITEM_ID
                // comparisons in LoadItems still have an item to read.
                _itemInfo = Entity as ItemInfo;
                if (_itemInfo == null)
                {
                    _itemInfo = new ItemInfo();
                }
                LoadItems();
                CommandSetting();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        private void LoadItems()
        {
            ItemTask itemTask = new ItemTask();
            _items = new ObservableCollection<ItemInfo>(itemTask.SelectAll());

            LinkItemTask linkItemTask = new LinkItemTask();
            _linkitems = new ObservableCollection<LinkItemInfo>(linkItemTask.SelectAll());

            // Keeps items that no link row connects from the edited item, and drops the edited
            // item itself. For example, with edited item 5, items 1, 5, 7 and 8, and link rows 5→7
            // and 3→8, this gives 1 and 8, since 8 is linked only from item 3.
            AllItems = new ObservableCollection<ItemInfo>((from items in _items
                                                           where
                                                           !_linkitems.Any(x => x.ITEM_LINK_ID == items.ITEM_ID && x.ITEM_ID == _itemInfo.ITEM_ID)
                                                           where items.ITEM_ID != _itemInfo.ITEM_ID
                                                           select items).ToList());

            // An inner join yields one entry per matching link row, so in the example above this
            // gives only item 7; two rows 5→7 would list item 7 twice.
            LinkItems = new ObservableCollection<ItemInfo>((from items in _items
                                                            join linkitems in _linkitems
                                                            on items.ITEM_ID equals linkitems.ITEM_LINK_ID
                                                            where linkitems.ITEM_ID == _itemInfo.ITEM_ID
                                                            select items).ToList());

        }

        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
            AddCommand = new DelegateCommand();
            AddCommand.Executed += AddCommand_Executed;
            RemoveCommand = new DelegateCommand();
            RemoveCommand.Executed += RemoveCommand_Executed;
            AddAllCommand = new DelegateCommand();
            AddAllCommand.Executed += AddAllCommand_Executed;
            RemoveAllCommand = new DelegateCommand();
            RemoveAllCommand.Executed += RemoveAllCommand_Executed;
        }

        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                LinkItemTask linkItemTask = new LinkItemTask();
                LinkItemInfo linkItemInfo = new LinkItemInfo();
                ObservableCollection<LinkItemInfo> linkitemtemp = new ObservableCollection<LinkItemInfo>();

                // Every existing link of this item is deleted first, so the loop below recreates
                // exactly the contents of LinkItems; an empty list leaves the item with no links.
                linkItemTask.DeleteData(string.Format(" Where ITEM_ID = {0} ", _itemInfo.ITEM_ID));
                foreach (var iteminfo in LinkItems)
                {
                    linkItemInfo = new LinkItemInfo();
                    linkItemInfo.ITEM_ID = _itemInfo.ITEM_ID;
                    linkItemInfo.ITEM_LINK_ID = iteminfo.ITEM_ID;
                    linkItemInfo.Item_Name = iteminfo.ITEM_Name;
                    // The new row's key; ITEM_ID stays the edited item's id for the item screen.
                    linkItemInfo.LINK_ID = linkItemTask.InsertData(linkItemInfo);
                    linkitemtemp.Add(linkItemInfo);
                }

                // The inserted rows are passed on as BaseEntity values, each with ITEM_ID,
                // ITEM_LINK_ID, name and new LINK_ID set.
                EntityList = new ObservableCollection<Model.BaseEntity>(linkitemtemp.OfType<Model.BaseEntity>());
                SavePopupValue(EntityList);
            }
            catch (Exception ex)
            {

                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in ok command");
            }
        }

        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                ClosePopup();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in cancel command");
            }
        }

        private void RemoveAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Items are appended to the end of AllItems rather than returned to their first
                // order. LinkItems is cleared only after the loop because it is the collection
                // being enumerated.
                foreach (var iteminfo in LinkItems)
                {
                    AllItems.Add(iteminfo);
                }
                LinkItems.Clear();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in remove all");
            }
        }

        private void AddAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Mirror of RemoveAll: every candidate is appended to LinkItems, then AllItems is
                // emptied after the enumeration ends.
                foreach (var iteminfo in AllItems)
                {
                    LinkItems.Add(iteminfo);
                }
                AllItems.Clear();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in add all");
            }
        }

        private void RemoveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (linkItem != null)
                {
                    // The item is added to the other list before it is removed, so the same object
                    // instance moves and selection bindings keep a valid reference.
                    AllItems.Add(linkItem);
                    LinkItems.Remove(linkItem);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in remove");
            }
        }

        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (existingItem != null)
                {
                    // Same move as Remove in the other direction, from the candidates into the
                    // linked list.
                    LinkItems.Add(existingItem);
                    AllItems.Remove(existingItem);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in add command");
            }
        }

    }
}
