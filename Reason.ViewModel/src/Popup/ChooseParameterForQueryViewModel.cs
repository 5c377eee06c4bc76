/*
 * Lets the user pick which parameters a query uses and in what order, moving sort-order entries
 * between a left list of available parameters and a right list of chosen ones. LoadControl copies
 * the caller's entries into the right list and records their positions. It then builds the left
 * list from every parameter the parameter task returns that is not already chosen, and wires the
 * commands. Add and Add All give each moved entry the next position after the right list's
 * highest, while Remove and Remove All move entries back without renumbering. OK hands the right
 * list back through EntityList for saving; Cancel restores the recorded positions and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    /// <summary>
    /// Every command handler catches its own exceptions, logs them under this type's name and shows
    /// a message, so a failure part way through a move leaves the moves already made in place.
    /// </summary>
    public class ChooseParameterForQueryViewModel : BasePopupViewModel
    {
        #region Variable declaration

        /// <summary>
        /// Working copy of the caller's entries, built in LoadControl as a new collection, so
        /// moving entries in or out of it does not change EntityList until OK replaces that.
        /// </summary>
        public ObservableCollection<SortOrderInfo> SortOrderInfo { get; set; }

        /// <summary>
        /// Parameters not yet chosen; entries here carry a provisional SORT_ORDER that Add or Add
        /// All overwrites.
        /// </summary>
        public ObservableCollection<SortOrderInfo> LeftPanel { get; set; }

        /// <summary>
        /// Chosen entries, the same collection object as SortOrderInfo; its highest SORT_ORDER plus
        /// one is the position given to the next entry added.
        /// </summary>
        public ObservableCollection<SortOrderInfo> RightPanel { get; set; }

        /// <summary>
        /// Every parameter read from the parameter task, refilled on each LoadItems; the left list
        /// is derived from it.
        /// </summary>
        public ObservableCollection<ParameterInfo> _parameter = new ObservableCollection<ParameterInfo>();

        /// <summary>
        /// Entry the Add command moves from the left list to the right; null makes Add do nothing.
        /// </summary>
        public SortOrderInfo existingItem { get; set; }

        /// <summary>
        /// Entry the Remove command moves from the right list back to the left; null makes Remove
        /// do nothing.
        /// </summary>
        public SortOrderInfo RightPanelParameterName { get; set; }

        /// <summary>
        /// Positions of the caller's chosen entries as they were on open, put back on Cancel: Add
        /// and Add All renumber the entry itself.
        /// </summary>
        private Dictionary<SortOrderInfo, int> originalSortOrders;

        public DelegateCommand OKCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand AddCommand { get; set; }

        public DelegateCommand RemoveCommand { get; set; }

        public DelegateCommand AddAllCommand { get; set; }

        public DelegateCommand RemoveAllCommand { get; set; }
        
        private bool _isEnableRemoveButton;
        /// <summary>
        /// True only while the right list holds at least one entry; CheckParameterIndex keeps it in
        /// step after every move.
        /// </summary>
        public bool IsEnableRemoveButton
        {
            get { return _isEnableRemoveButton; }
            set
            {
                _isEnableRemoveButton = value;
                RaisePropertyChanged(() => IsEnableRemoveButton);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters: positions are recorded before any command can renumber entries, and
        /// LoadItems needs the right list in place so that chosen parameters are left out of the
        /// left one.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                SortOrderInfo = new ObservableCollection<SortOrderInfo>(EntityList.OfType<SortOrderInfo>());

                // Caller entries are discarded when the first one has no QUERY_ID, so a list not
                // tied to a saved query opens with nothing chosen.
                if (SortOrderInfo == null || SortOrderInfo.FirstOrDefault() == null || SortOrderInfo.FirstOrDefault().QUERY_ID == 0)
                {
                    SortOrderInfo = new ObservableCollection<SortOrderInfo>();
                }
                RightPanel = SortOrderInfo;
                // Keyed by the entry object itself, so Cancel can write each position back onto
                // the same instance the caller holds.
                originalSortOrders = SortOrderInfo.ToDictionary(sortOrder => sortOrder, sortOrder => sortOrder.SORT_ORDER);
                if (RightPanel == null)
                {
                    RightPanel = new ObservableCollection<SortOrderInfo>();
                }
                LoadItems();
                CommandSetting();
                CheckParameterIndex();

            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while opening the window.");
            }
        }

        /// <summary>
        /// Load data in both grid views.
        /// </summary>
        private void LoadItems()
        {
            // A fresh task is made on each load, and the results of SelectAll decide which
            // parameters can be offered.
            ParameterTask _parameterTask = new Task.ParameterTask();

            _parameter = new ObservableCollection<ParameterInfo>(_parameterTask.SelectAll());

            if (RightPanel == null)
            {
                LeftPanel = new ObservableCollection<SortOrderInfo>(_parameter.Select(parameter => new SortOrderInfo()
                {
                    PARAMETER_ID = parameter.Parameter_ID,
                    PARAMETER_Name = parameter.Name,
                    ParameterType = parameter.ParameterType_ID,
                    SORT_ORDER = ((RightPanel.Any()) ? RightPanel.Max(f => f.SORT_ORDER) : 0) + 1
                }).ToList());
            }
            else
            {
                // A parameter is left out when any chosen entry has the same PARAMETER_ID. Every
                // new entry gets the same provisional position, the right list's highest plus one:
                // with chosen positions 1, 2 and 4, each available entry shows 5 until it is
                // added.
                LeftPanel = new ObservableCollection<SortOrderInfo>(_parameter.Where(parameter => !RightPanel.Any(x => x.PARAMETER_ID == parameter.Parameter_ID)).Select(parameter => new SortOrderInfo()
                {
                    PARAMETER_ID = parameter.Parameter_ID,
                    PARAMETER_Name = parameter.Name,
                    ParameterType = parameter.ParameterType_ID,
                    SORT_ORDER = ((RightPanel.Any()) ? RightPanel.Max(f => f.SORT_ORDER) : 0) + 1
                }).ToList());
            }
        }

        /// <summary>
        /// Each command maps to one handler; the commands are created only after both lists are
        /// filled.
        /// </summary>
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

        /// <summary>
        /// Called after every change to the right list, so IsEnableRemoveButton turns false once
        /// nothing is left to remove.
        /// </summary>
        private void CheckParameterIndex()
        {
            if (RightPanel.Count > 0)
            {
                IsEnableRemoveButton = true;
            }
            else
            {
                IsEnableRemoveButton = false;
            }
        }

        /// <summary>
        ///  Ok button click will save the selected parameter name into database and close the popup window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // EntityList is replaced by the chosen entries with their current positions; the
                // list object the popup opened with is not edited.
                EntityList = new ObservableCollection<BaseEntity>(RightPanel.OfType<BaseEntity>());

                // An empty choice is refused with a message and nothing is passed to
                // SavePopupValue.
                if (EntityList.Count > 0)
                    SavePopupValue(EntityList);
                else
                    MessageBox.Show("Parameter is not selected, data can not save");
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the changes.");
            }
        }      

        /// <summary>
        /// Cancel button click will close the window without saving the selected parameter name into database.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Only positions are put back, because membership changes were made on a copy and
                // never reached EntityList. Entries that started in the left list are not in the
                // dictionary and keep whatever position they were given.
                foreach (var sortOrder in originalSortOrders)
                {
                    sortOrder.Key.SORT_ORDER = sortOrder.Value;
                }
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the window.");
            }
        }

        /// <summary>
        /// Remove All button click will remove all the selected parameter name from right grid view 
        /// and add all name into left grid view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Entries are copied first and the right list is cleared after the loop, because
                // changing a collection while a foreach runs over it throws. Entries keep their
                // SORT_ORDER, which Add overwrites if they are chosen again.
                foreach (var removeItem in RightPanel)
                {
                    LeftPanel.Add(removeItem);
                }

                RightPanel.Clear();

                CheckParameterIndex();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while removing an item.");
            }
        }

        /// <summary>
        /// Add All button click will add all parameter name from left grid view into right grid view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Positions grow one by one because Max is taken again after each add: with a
                // highest of 3, three entries get 4, 5 and 6; with an empty right list they get 1,
                // 2 and 3.
                foreach (var addItem in LeftPanel)
                {
                    // Each one chosen goes after those already chosen, so no two share a position.
                    addItem.SORT_ORDER = ((RightPanel.Any()) ? RightPanel.Max(f => f.SORT_ORDER) : 0) + 1;
                    RightPanel.Add(addItem);
                }

                // Cleared after the loop for the same reason as in Remove All.
                LeftPanel.Clear();

                CheckParameterIndex();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while adding an item.");
            }
        }

        /// <summary>
        /// Remove button click will remove selected single parameter name from right grid view into left grid view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {           
            try
            {
                if(RightPanelParameterName!=null)
                {
                    // The entry keeps its position number, so the remaining chosen entries may
                    // have gaps such as 1 and 3; Add still places the next entry after the
                    // highest.
                    LeftPanel.Add(RightPanelParameterName);
                    RightPanel.Remove(RightPanelParameterName);

                    CheckParameterIndex();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while removing an item.");
            }
        }

        /// <summary>
        /// Add button click will add selected single parameter name from left grid view into right grid view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {            
            try
            {
                if (existingItem != null)
                {
                    // Max is taken over the right list before the entry joins it: with chosen
                    // positions 2 and 7 the entry becomes 8, and with none it becomes 1.
                    existingItem.SORT_ORDER = ((RightPanel.Any()) ? RightPanel.Max(f => f.SORT_ORDER) : 0) + 1;
                    RightPanel.Add(existingItem);
                    LeftPanel.Remove(existingItem);

                    CheckParameterIndex();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while adding an item.");
            }
        }

        #endregion
    }
}
