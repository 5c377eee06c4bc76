/*
 * Loads an item table from StackTask and turns it into a bindable view through
 * ResultDisplayViewModel. It also offers a command that asks the host to open the run-query menu.
 * LoadControl must run first, because it creates TableCommand and fills _mainDataSource, which
 * GetDisplayDataView and DisplayItemOnTop both read. DisplayItemOnTop rebuilds the table with the
 * chosen item's rows first, then regenerates the view.
 */
using Reason.Common;
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Reason.ViewModel
{
    public class StackViewModel : BaseChildViewModel
    {
        #region Member

        /// <summary>
        /// Raw table from StackTask. DisplayItemOnTop replaces it with a new table and never edits
        /// it in place.
        /// </summary>
        private DataTable _mainDataSource;
        private DataView _displayDataView = new DataView();
        private Boolean _isTableEnable;

        #endregion Member

        #region Construction

        public StackViewModel()
        {
            // The table action starts enabled and is switched off after the command has run.
            IsTableEnable = true;
        }

        #endregion Construction

        #region Properties

        public DelegateCommand TableCommand { get; set; }

        public DataView DisplayDataView
        {
            get { return _displayDataView; }
            set
            {
                _displayDataView = value;
                RaisePropertyChanged(() => DisplayDataView);
            }
        }

        public bool IsTableEnable
        {
            get { return _isTableEnable; }
            set
            {
                _isTableEnable = value;
                RaisePropertyChanged(() => IsTableEnable);
            }
        }

        #endregion Properties

        #region Public Method

        /// <summary>
        /// Load Control
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                // TableCommand stays null until LoadControl runs. Calling LoadControl again
                // creates a new command with its own subscription.
                this.TableCommand = new DelegateCommand();
                TableCommand.Executed += TableCommand_Executed;
                StackTask stack = new StackTask();
                // If loading throws, the catch logs it and shows a message, and DisplayDataView
                // keeps its earlier value.
                _mainDataSource = stack.GetItemList();
                GetDisplayDataView();
            }
            catch (Exception exception)
            {
                ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        private void GetDisplayDataView()
        {
            List<DataColumn> displayColumns = new List<DataColumn>();
            foreach (DataColumn column in _mainDataSource.Columns)
            {
                // Each source column gets a display column with the same caption, typed as
                // ResultParameterViewModel, so cells hold view models instead of raw values.
                displayColumns.Add(new DataColumn(column.Caption, typeof(ResultParameterViewModel)));
            }

            ResultDisplayViewModel resultDisplayViewModel = new ResultDisplayViewModel();
            resultDisplayViewModel.MainDataSource = _mainDataSource;
            resultDisplayViewModel.DisplayColumns = displayColumns;
            // Assigning through the property raises change notification, so bound views pick up
            // the rebuilt view.
            DisplayDataView = resultDisplayViewModel.GetDisplayDataView();
        }

        /// <summary>
        /// Table command execute.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Asks the host to open the run-query menu control for this view's Entity.
                base.ExecuteChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.OpenMenuControl, Entity = this.Entity, MenuItem = MenuName.Queries_RunQuery });
                // After the first run the table action is disabled.
                IsTableEnable = false;
            }
            catch (Exception exception)
            {
                Common.ExceptionLogManager.Instance.LogError(exception, this.GetType().FullName);
                MessageBox.Show("Error in query view");
            }
        }

        #endregion Public Method

        public void DisplayItemOnTop(BaseEntity entity)
        {

            // An entity that is not an ItemInfo, or whose ITEM_ID is zero or less, leaves the
            // table and the view unchanged.
            ItemInfo _selectedItem = entity as ItemInfo;

            if (_selectedItem != null && _selectedItem.ITEM_ID > 0)
            {
                // Clone copies only the schema, so the new table starts with no rows.
                DataTable reorderedTable = _mainDataSource.Clone();

                foreach (DataRow row in _mainDataSource.Rows)
                {
                    // First pass copies the rows for the selected item. For Item_ID cells 3, 7, 3
                    // with item 3 selected, the order becomes 3, 3, 7. A row whose Item_ID cell is
                    // not a ParameterValueInfo fails both passes and is left out.
                    if (row["Item_ID"] is ParameterValueInfo && (row["Item_ID"] as ParameterValueInfo).Item_Id == _selectedItem.ITEM_ID)
                    {
                        DataRow NewRow = reorderedTable.NewRow();
                        foreach (DataColumn column in _mainDataSource.Columns)
                        {
                            NewRow[column.Caption] = row[column.Caption];
                        }

                        reorderedTable.Rows.Add(NewRow);
                    }
                }

                foreach (DataRow row in _mainDataSource.Rows)
                {
                    // Second pass appends every other item's rows in their original order.
                    if (row["Item_ID"] is ParameterValueInfo && (row["Item_ID"] as ParameterValueInfo).Item_Id != _selectedItem.ITEM_ID)
                    {
                        DataRow NewRow = reorderedTable.NewRow();
                        foreach (DataColumn column in _mainDataSource.Columns)
                        {
                            NewRow[column.Caption] = row[column.Caption];
                        }

                        reorderedTable.Rows.Add(NewRow);
                    }
                }

                // Later calls reorder this already reordered table, not the table first loaded.
                _mainDataSource = reorderedTable;

                GetDisplayDataView();
            }
        }

    }
}
