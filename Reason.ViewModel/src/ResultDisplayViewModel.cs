/*
 * Turns MainDataSource into a DataView whose cells are ResultParameterViewModel wrappers, one per
 * source row and listed column. Checkbox changes from those cells are relayed through a single
 * IsCheckedEvent. MainDataSource and DisplayColumns must be set before GetDisplayDataView is
 * called, and every listed caption must name a column in the source table.
 */
using Reason.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace Reason.ViewModel
{
    public class ResultDisplayViewModel
    {
        public DataTable MainDataSource { get; set; }
        public List<DataColumn> DisplayColumns { get; set; }

        public delegate void IsCheckedHandle(long item_Id, bool isChecked);
        public event IsCheckedHandle IsCheckedEvent;

        internal DataView GetDisplayDataView()
        {
            DataTable destTable = new DataTable();
            // Destination columns and their cells both come from DisplayColumns, so a source
            // column left out of the list is left out of the view.
            foreach (DataColumn column in DisplayColumns)
            {
                // A caption matching Item_Id in any letter case becomes the column ItemID, and the
                // cell loop below must apply the same mapping, or the write would name a column
                // that does not exist.
                if (column.Caption.Equals("Item_Id", StringComparison.OrdinalIgnoreCase))
                {
                    destTable.Columns.Add("ItemID", typeof(ResultParameterViewModel));
                }
                else
                {
                    destTable.Columns.Add(column.Caption, typeof(ResultParameterViewModel));
                }
            }

            foreach(DataRow row in MainDataSource.Rows)
            {
                DataRow newRow = destTable.NewRow();

                foreach(DataColumn column in DisplayColumns)
                {
                    // A cell that is not a ParameterValueInfo, such as DBNull, gives null here,
                    // and the wrapper then holds default values.
                    ResultParameterViewModel displayValue = new ResultParameterViewModel(row[column.Caption] as ParameterValueInfo);
                    if (displayValue.ViewFieldType == Common.Enums.ViewFieldType.Checkbox)
                    {
                        // Only checkbox cells are wired, so a toggle in the grid reaches
                        // IsCheckedEvent through displayValue_IsCheckedEvent.
                        displayValue.IsCheckedEvent += displayValue_IsCheckedEvent;
                    }

                    if (column.Caption.Equals("Item_Id", StringComparison.OrdinalIgnoreCase))
                    {
                        newRow["ItemID"] = displayValue;
                    }
                    else
                    {
                        newRow[column.Caption] = displayValue;
                    }
                }

                destTable.Rows.Add(newRow);
            }

            return destTable.DefaultView;
        }

        private void displayValue_IsCheckedEvent(long item_Id, bool isChecked)
        {
            IsCheckedEvent?.Invoke(item_Id, isChecked);
        }
    }
}
