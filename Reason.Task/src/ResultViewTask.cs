/*
 * Builds the result grid for one query as a DataTable in which every cell holds a
 * ParameterValueInfo. GetQueryResult first calls AddDataColumns, which loads the query's sort
 * orders, adds the table columns and writes pivot SQL columns into a shared StringBuilder. It then
 * calls GetConditions, which loads the query's conditions and turns them into WHERE clauses. One
 * Access SQL statement, with {0} filled by Query_ID, gives one row per item, and a final summary
 * row of Sum, Average, Deviation, Min or Max may follow. The sort-order list sets both the column
 * order and the index base that parameterColumns refers to.
 */
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Reason.Task
{
    public class ResultViewTask : BaseTask<ParameterValueInfo>
    {
        /// <summary>
        /// Must be set before GetQueryResult, since the sort orders, conditions, deleted items and
        /// saved colours are all loaded for this query.
        /// </summary>
        public long Query_ID { get; set; }

        #region Data Fill Method

        protected override ParameterValueInfo FillEntityDetails( OleDbDataReader dr )
        {
            // This task builds its rows in GetQueryResult, so the generic per-row fill is not
            // supported.
            throw new NotSupportedException();
        }

        #endregion

        #region Public Method

        /// <summary>
        /// parameterColumns lists table column indexes in the order they should sort the result;
        /// parameter indexes start at 2 because Select and Link take 0 and 1. An empty list is
        /// filled in place with every parameter column, so the caller sees the new contents.
        /// </summary>
        public DataTable GetQueryResult(List<int> parameterColumns)
        {
            DataTable _resultView = new DataTable();
            StringBuilder query = new StringBuilder();
            StringBuilder _itemParameterValue = new StringBuilder();
            // Must run before the query is assembled, because it fills _itemParameterValue, which
            // is spliced into the middle SELECT below.
            List<SortOrderInfo> sortOrders = AddDataColumns(_resultView, _itemParameterValue, parameterColumns);
            List<ConditionInfo> conditions = null;
            // Conditions whose parameter has no sort order get no WHERE clause because DATA has no
            // Parameter column for them; the full list still comes back through conditions for the
            // formula row.
            List<string> conditionQueries = GetConditions(sortOrders, out conditions);

            #region Query
            // The outermost SELECT wraps everything as DATA so the WHERE and ORDER BY below can
            // refer to the Parameter{id} aliases.
            query.Append(@"SELECT "); 
            query.Append(@"  * ");
            query.Append(@"FROM");
            query.Append(@"(");
            query.Append(@"      SELECT ");
            query.Append(@"          ItemParameterValue.ITEM_ID ");
            // Access ISNULL gives 0 for a present value, so the item name is used when it exists
            // and the item ID otherwise.
            query.Append(@"          , IIF( ISNULL( ItemParameterValue.ITEM_Name ) = 0, ItemParameterValue.ITEM_Name, ItemParameterValue.ITEM_Id ) AS Item_Name ");
            query.Append(@"          , ( ");
            // LinkCount counts the item's LinkItem rows with a positive Item_Link_ID; it only
            // drives the Yes or No shown in the Link cell.
            query.Append(@"              SELECT COUNT(Link_ID) ");
            query.Append(@"              FROM LinkItem");
            query.Append(@"              WHERE LinkItem.Item_ID = ItemParameterValue.ITEM_ID");
            query.Append(@"                  AND LinkItem.Item_Link_ID > 0 ");
            query.Append(@"            ) AS LinkCount ");
            // For each parameter this adds three aggregated columns, Parameter{id}, ForeColor{id}
            // and BackColor{id}, which the reading loop looks up by these names.
            query.Append(@"          " + _itemParameterValue.ToString());
            query.Append(@"      FROM ");
            query.Append(@"      ( ");
            query.Append(@"          SELECT ");
            query.Append(@"              ItemParameter.Item_ID ");
            query.Append(@"              , ItemParameter.Item_Name ");
            query.Append(@"              , ItemParameter.Parameter_ID ");
            query.Append(@"              , ItemParameter.ForeColor ");
            query.Append(@"              , ItemParameter.BackColor  ");
            query.Append(@"              , iif( isnull( ItemValue.AlphaNumeric ) = 0, ItemValue.AlphaNumeric, '' ) AS AlphaNumericValue ");
            query.Append(@"          FROM ");
            query.Append(@"          ( ");
            query.Append(@"              SELECT ");
            query.Append(@"                  Item.Item_ID ");
            query.Append(@"                  , Item.Item_Name ");
            query.Append(@"                  , Parameter.Parameter_ID ");
            query.Append(@"                  , Parameter.ForeColor ");
            query.Append(@"                  , Parameter.BackColor  ");
            // Item and Parameter are cross joined so every item gets one row per parameter even
            // without a stored value; items listed in DeletedItems for this query with a nonzero
            // IS_TEMPORARY are left out.
            query.Append(@"              FROM Item, Parameter ");
            query.Append(@"              WHERE Item.Item_ID NOT IN ( SELECT Item_ID FROM DeletedItems WHERE DeletedItems.Query_ID = {0} AND DeletedItems.IS_TEMPORARY <> 0 ) ");
            query.Append(@"          ) AS ItemParameter ");
            // The LEFT JOIN keeps item and parameter pairs without an ItemValue row, and their
            // AlphaNumericValue becomes an empty string.
            query.Append(@"              LEFT JOIN ItemValue ON ( ItemValue.Item_ID=ItemParameter.Item_ID AND ItemValue.Parameter_ID=ItemParameter.Parameter_ID ) ");
            query.Append(@"      ) AS ItemParameterValue ");
            query.Append(@" ");
            query.Append(@"          LEFT JOIN ");
            query.Append(@"          ( ");
            query.Append(@"              SELECT ForeColor ");
            query.Append(@"                  , BackColor ");
            query.Append(@"                  , Parameter_ID ");
            query.Append(@"                  , Item_ID ");
            query.Append(@"                  FROM SaveQueryColor ");
            query.Append(@"                  WHERE Query_ID = {0}");
            // Colours saved for this query are joined per item and parameter; in the pivot columns
            // a saved colour is taken before the parameter's own colour.
            query.Append(@"          ) AS SaveQueryColor ON ( SaveQueryColor.Parameter_ID = ItemParameterValue.Parameter_ID AND SaveQueryColor.Item_ID = ItemParameterValue.Item_ID ) ");
            // Grouping by item folds the item's per-parameter rows into one result row, which the
            // MAX(IIf(...)) columns rely on.
            query.Append(@"      GROUP BY ");
            query.Append(@"          ItemParameterValue.ITEM_ID");
            query.Append(@"          , ItemParameterValue.ITEM_Name ");
            query.Append(@") AS DATA");


            // Clauses are joined with and, so a row must meet every condition.
            if (conditionQueries.Count > 0)
            {
                query.Append(string.Format(" WHERE {0}", string.Join(" and ", conditionQueries)));
            }

            // The position in parameterColumns sets sort priority: position 0 writes ORDER BY and
            // later positions add a comma. With three sort orders and an empty list passed in,
            // parameterColumns becomes 2, 3, 4 and maps to sortOrders indexes 0, 1, 2.
            for (int i = 0; i < parameterColumns.Count; i++)
            {
                // Subtracting 2 skips Select and Link so the table column index becomes a
                // sortOrders index; an index outside that range makes the List indexer throw
                // ArgumentOutOfRangeException.
                if (sortOrders[parameterColumns[i] - 2] != null)
                {
                    if (i == 0)
                        query.Append(@" ORDER BY ");
                    else
                        query.Append(@" , ");

                    SortOrderInfo sortOrder = sortOrders[parameterColumns[i] - 2];
                    // Number parameters are sorted through CInt so that, for example, 10 sorts
                    // after 9 rather than before it as text would; date parameters through CDate.
                    query.Append(string.Format("{0}(Parameter{1})", sortOrder.ParameterType == ParameterType.Number ? "CInt" : sortOrder.ParameterType == ParameterType.Date ? "CDate" : "", sortOrder.PARAMETER_ID));
                }
            }

            #endregion
            // The whole statement goes through string.Format once, so each {0} becomes Query_ID
            // and any other brace in the text must be doubled; the reader is disposed when the
            // block ends.
            using (OleDbDataReader dr = ExecuteReader(string.Format(query.ToString(), Query_ID)))
            {
                #region Loadling Data
                while (dr.Read())
                {
                    DataRow row = _resultView.NewRow();

                    // long.Parse throws on a missing or non-numeric ID, which stops the load.
                    long itemId = long.Parse(dr["ITEM_ID"].ToString());
                    string itemName = dr["ITEM_Name"].ToObjectString("");
                    int linkCount = 0;
                    // A LinkCount that does not parse leaves linkCount at 0, which shows as No.
                    int.TryParse(dr["LinkCount"].ToObjectString(0), out linkCount);

                    // The SQL already falls back to the ID for a null name; this also covers names
                    // that are empty or only whitespace.
                    if (string.IsNullOrWhiteSpace(itemName))
                        itemName = itemId.ToString();

                    // Every item row starts with its checkbox ticked.
                    row["Select"] = new ParameterValueInfo()
                    {
                        Item_Id = itemId,
                        Query_Id = Query_ID,
                        Value = "",
                        ViewFieldType = ViewFieldType.Checkbox,
                        IsChecked = true
                    };

                    row["Link"] = new ParameterValueInfo()
                    {
                        Item_Id = itemId,
                        Query_Id = Query_ID,
                        Value = linkCount > 0 ? "Yes" : "No",
                        ViewFieldType = ViewFieldType.LinkItem
                    };

                    // The Item_Id column shows the display name, while the cell's Item_Id keeps
                    // the numeric ID.
                    row["Item_Id"] = new ParameterValueInfo()
                    {
                        Item_Id = itemId,
                        Query_Id = Query_ID,
                        Value = itemName,
                        ViewFieldType = ViewFieldType.Item_ID
                    };

                    // One cell per sort order, stored under the column named after the parameter;
                    // the reader columns exist because AddDataColumns built them from the same
                    // list.
                    foreach (SortOrderInfo sort in sortOrders)
                    {
                        ParameterValueInfo _parameterValue = new ParameterValueInfo();
                        _parameterValue.Item_Id = itemId;
                        _parameterValue.Query_Id = Query_ID;
                        _parameterValue.Parameter_ID = sort.PARAMETER_ID;
                        _parameterValue.Value = dr["Parameter" + sort.PARAMETER_ID.ToString()].ToString();
                        _parameterValue.ForeColor = dr["ForeColor" + sort.PARAMETER_ID.ToString()].ToString();
                        _parameterValue.BackColor = dr["BackColor" + sort.PARAMETER_ID.ToString()].ToString();
                        _parameterValue.ViewFieldType = ViewFieldType.Parameter;
                        row[sort.PARAMETER_Name] = _parameterValue;
                    }

                    _resultView.Rows.Add(row);
                }
                #endregion
            }

            #region Creating a Data for Formula
            // The summary row is added only when some condition uses a formula ID from Number_Sum
            // to Number_MAX; it goes after all item rows and its cells carry Item_Id 0.
            if (conditions.Any(q => q.FORMULA_ID >= (long)Formula.Number_Sum && q.FORMULA_ID <= (long)Formula.Number_MAX))
            {
                IEnumerable<ConditionInfo> _conditionFormulas = conditions.Where(q => q.FORMULA_ID >= (long)Formula.Number_Sum && q.FORMULA_ID <= (long)Formula.Number_MAX);
                DataRow _dataRow = _resultView.NewRow();

                _dataRow["Select"] = new ParameterValueInfo()
                {
                    Item_Id = 0,
                    Query_Id = Query_ID,
                    Value = "",
                    ViewFieldType = ViewFieldType.Checkbox,
                    IsChecked = true
                };

                _dataRow["Link"] = new ParameterValueInfo()
                {
                    Item_Id = 0,
                    Query_Id = Query_ID,
                    Value = "",
                    ViewFieldType = ViewFieldType.LinkItem
                };

                _dataRow["Item_Id"] = new ParameterValueInfo()
                {
                    Item_Id = 0,
                    Query_Id = Query_ID,
                    Value = "",
                    ViewFieldType = ViewFieldType.Item_ID
                };

                // Every column other than Select, Link and Item_Id is a parameter column.
                foreach (DataColumn _column in _resultView.Columns)
                {
                    if (_column.Caption != "Select" && _column.Caption != "Link" && _column.Caption != "Item_Id")
                    {
                        // Caption defaults to the column name, which AddDataColumns set to
                        // PARAMETER_Name, so the match finds this column's sort order.
                        long _parameter_ID = sortOrders.FirstOrDefault(q => q.PARAMETER_Name == _column.Caption).PARAMETER_ID;

                        ParameterValueInfo _parameterValue = new ParameterValueInfo();
                        _parameterValue.Item_Id = 0;
                        _parameterValue.Query_Id = Query_ID;
                        _parameterValue.Parameter_ID = _parameter_ID;
                        _parameterValue.Value = "";
                        _parameterValue.ForeColor = "";
                        _parameterValue.BackColor = "";
                        _parameterValue.ViewFieldType = ViewFieldType.Parameter;

                        // Parameters without a formula condition get an empty cell in the summary
                        // row.
                        if (_conditionFormulas.Any(q => q.PARAMETER_ID == _parameter_ID))
                        {
                            double _valueOfItem = 0;
                            List<double> values = new List<double>();
                            // The values are read before the summary row is added, so the summary
                            // never includes itself; cells that do not parse count as 0, and with
                            // no rows every formula gives 0.
                            foreach (DataRow item in _resultView.Rows)
                            {
                                // Resetting before each cell makes a cell that is not a
                                // ParameterValueInfo count as 0 instead of repeating the previous
                                // value.
                                _valueOfItem = 0;
                                if (item[_column.Caption] is ParameterValueInfo)
                                    double.TryParse((item[_column.Caption] as ParameterValueInfo).Value, out _valueOfItem);
                                values.Add(_valueOfItem);
                            }

                            // When a parameter has several formula conditions, only the first in
                            // loaded order is used.
                            ConditionInfo formula = _conditionFormulas.FirstOrDefault(q => q.PARAMETER_ID == _parameter_ID);
                            if (formula != null)
                            {
                                _valueOfItem = 0;
                                #region Sum
                                if (formula.FORMULA_ID == (long)Formula.Number_Sum)
                                {
                                    // For values 3, 4 and 8 this gives Sum : 15, formatted with
                                    // the current culture.
                                    _parameterValue.Value = string.Format("Sum : {0}", values.Sum());
                                }
                                #endregion

                                #region Average
                                else if (formula.FORMULA_ID == (long)Formula.Number_AVERAGE)
                                {
                                    // For values 3, 4 and 8 the average is 15 / 3, so this gives
                                    // Average : 5.
                                    _parameterValue.Value = string.Format("Average : {0}", values.DefaultIfEmpty().Average());
                                }
                                #endregion

                                #region Deviation
                                else if (formula.FORMULA_ID == (long)Formula.Number_DEVIATION)
                                {
                                    double avg = values.DefaultIfEmpty().Average();
                                    double sum = values.Sum(d => Math.Pow(d - avg, 2));
                                    // Sample deviation divides by n minus 1 (at least 1, so a single
                                    // item gives 0); for values 2, 4 and 6 the mean is 4, the squared
                                    // deviations sum to 8, and the result is the square root of 8 / 2,
                                    // which is 2.
                                    _parameterValue.Value = string.Format("Deviation : {0}", Math.Sqrt((sum) / Math.Max(values.Count() - 1, 1)));
                                }
                                #endregion

                                #region Min
                                else if (formula.FORMULA_ID == (long)Formula.Number_MIN)
                                {
                                    // For values 3, a cell that does not parse and 8, the list is
                                    // 3, 0, 8, so Min is 0.
                                    _parameterValue.Value = string.Format("Min : {0}", values.DefaultIfEmpty().Min());
                                }
                                #endregion

                                #region Max
                                else if (formula.FORMULA_ID == (long)Formula.Number_MAX)
                                {
                                    // For values 3, 4 and 8 this gives Max : 8.
                                    _parameterValue.Value = string.Format("Max : {0}", values.DefaultIfEmpty().Max());
                                }
                                #endregion
                            }

                        }

                        _dataRow[_column.Caption] = _parameterValue;
                    }
                }

                _resultView.Rows.Add(_dataRow);
            }
            #endregion

            return _resultView;
        }

        /// <summary>
        /// Loads the query's sort orders and, for each one, appends the pivot SQL to
        /// _itemParameterValue and adds a table column named after the parameter. Columns end up as
        /// Select, Link, one per parameter, then Item_Id, and the returned list keeps the parameter
        /// column order.
        /// </summary>
        List<SortOrderInfo> AddDataColumns(DataTable _resultView, StringBuilder _itemParameterValue, List<int> parameterColumns)
        {
            // True when the caller already supplied columns; only then is the list left untouched.
            bool hasParameterColumns = parameterColumns.Any();
            // The sort orders decide which parameters appear at all; a parameter without one gets
            // no column and cannot be filtered or summed.
            List<SortOrderInfo> sortOrders = new SortOrderTask() { QUERY_ID = Query_ID }.SelectAll();
            // index holds the table index of the last added column, starting at -1 so Select is 0
            // and Link is 1.
            int index = -1;
            _resultView.Columns.Add(new DataColumn("Select", typeof(ParameterValueInfo))); index = index + 1;
            _resultView.Columns.Add(new DataColumn("Link", typeof(ParameterValueInfo))); index = index + 1;

            foreach (SortOrderInfo sort in sortOrders)
            {
                // Number parameters default to '0' so the CDbl filters and CInt sort get a
                // convertible value for items with no stored value; other types default to an
                // empty string.
                if (sort.ParameterType == ParameterType.Number)
                    _itemParameterValue.Append(string.Format(", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.AlphaNumericValue ) = 0, ItemParameterValue.AlphaNumericValue, '0'), '0') ) AS Parameter{0} ", sort.PARAMETER_ID));
                else
                    _itemParameterValue.Append(string.Format(", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.AlphaNumericValue ) = 0, ItemParameterValue.AlphaNumericValue, ''), '') ) AS Parameter{0} ", sort.PARAMETER_ID));

                // Colour columns take a colour saved for this query first, then the parameter's
                // own colour, then an empty string.
                _itemParameterValue.Append(string.Format(", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIf( ISNULL( SaveQueryColor.ForeColor ) = 0, SaveQueryColor.ForeColor, IIF( ISNULL( ItemParameterValue.ForeColor ) = 0, ItemParameterValue.ForeColor, '') ), '') ) AS ForeColor{0} ", sort.PARAMETER_ID));
                _itemParameterValue.Append(string.Format(", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIf( ISNULL( SaveQueryColor.BackColor ) = 0, SaveQueryColor.BackColor, IIF( ISNULL( ItemParameterValue.BackColor ) = 0, ItemParameterValue.BackColor, '') ), '') ) AS BackColor{0} ", sort.PARAMETER_ID));

                // DataTable column names must be unique, so two sort orders with the same
                // parameter name make Add throw DuplicateNameException.
                _resultView.Columns.Add(new DataColumn(sort.PARAMETER_Name, typeof(ParameterValueInfo)));
                // ++index gives the first parameter index 2, the next 3, and so on.
                if (!hasParameterColumns)
                    parameterColumns.Add(++index);
            }
            // Item_Id is added after the parameters, so parameter indexes never shift when it is
            // added.
            _resultView.Columns.Add(new DataColumn("Item_Id", typeof(ParameterValueInfo))); index = index + 1;

            return sortOrders;
        }

        /// <summary>
        /// Loads every condition of the query into conditions and returns WHERE clauses for those
        /// whose parameter has a sort order. Conditions of other types, or with operations or
        /// arguments not handled below, add no clause.
        /// </summary>
        List<string> GetConditions(List<SortOrderInfo> sortOrders, out List<ConditionInfo> conditions)
        {
            List<string> conditionQueries = new List<string>();
            conditions = new ConditionTask() { QUERY_ID = Query_ID }.SelectAll();
            if (conditions != null && conditions.Count > 0)
            {
                foreach (ConditionInfo condition in conditions.Where(_condition => sortOrders.Any(q => q.PARAMETER_ID == _condition.PARAMETER_ID)))
                {
                    switch (condition.ParameterType)
                    {
                        case ParameterType.Alphanumeric:
                            // With no values, no clause is added, so the condition does not
                            // filter.
                            if (condition.OperationType == OperationType.Alphanumeric_NONE
                                && condition.ConditionParameterValues.Any())
                            {
                                // The Like operation is run as an exact IN match; single quotes
                                // are doubled so the values stay inside their SQL literals, and
                                // braces because the query text is formatted with Query_ID.
                                conditionQueries.Add(string.Format("Parameter{0} IN ('{1}')", condition.PARAMETER_ID, string.Join("','", condition.ConditionParameterValues.Select(q => q.ParameterValue_Name.ToObjectString("").Replace("'", "''").Replace("{", "{{").Replace("}", "}}")))));
                            }

                            break;
                        case ParameterType.Number:
                            switch (condition.OperationType)
                            {
                                case OperationType.Number_GREATER:
                                case OperationType.Number_GREATER_OR_EQUAL:
                                case OperationType.Number_LOWER:
                                case OperationType.Number_LOWER_OR_EQUAL:
                                case OperationType.Number_EQUAL:
                                    // Opration supplies the comparison text placed between the
                                    // converted value and Argument_Number1; CDbl turns the stored
                                    // text into a number so 10 compares above 9.
                                    conditionQueries.Add(string.Format("CDbl(Parameter{0}) {1} {2}", condition.PARAMETER_ID, condition.Opration, condition.Argument_Number1));
                                    break;
                                case OperationType.Number_BETWEEN:
                                    // BETWEEN includes both ends, so bounds 2 and 5 keep values 2
                                    // and 5.
                                    conditionQueries.Add(string.Format("CDbl(Parameter{0}) BETWEEN {1} AND {2}", condition.PARAMETER_ID, condition.Argument_Number1, condition.Argument_Number2));
                                    break;
                            }
                            break;
                        case ParameterType.Date:
                            switch (condition.OperationType)
                            {
                                case OperationType.Date_AFTER:
                                case OperationType.Date_ON_AND_AFTER:
                                case OperationType.Date_BEFORE:
                                case OperationType.Date_ON_AND_BEFORE:
                                case OperationType.Date_ON:
                                    // A date condition without its first argument is skipped, so
                                    // no empty date reaches the SQL.
                                    if (condition.Argument_Date1.HasValue)
                                        conditionQueries.Add(string.Format("CDate(Parameter{0}) {1} CDate('{2}')", condition.PARAMETER_ID, condition.Opration, condition.Argument_Date1.Value));
                                    break;
                                case OperationType.Date_BETWEEN:
                                    // Both dates are required; their short date strings are quoted
                                    // and turned back into dates by CDate.
                                    if (condition.Argument_Date1.HasValue && condition.Argument_Date2.HasValue)
                                        conditionQueries.Add(string.Format("CDate(Parameter{0}) BETWEEN CDate('{1}') AND CDate('{2}')", condition.PARAMETER_ID, condition.Argument_Date1.Value.ToShortDateString(), condition.Argument_Date2.Value.ToShortDateString()));
                                    break;
                            }
                            break;
                    }
                }
            }
            return conditionQueries;
        }

        #endregion
    }
}
