/*
 * Builds a pivoted DataTable with one row per item and one column per parameter. Each cell holds a
 * ParameterValueInfo carrying the item's value and colours for that parameter. AddDataColumns has
 * to run before the SQL is put together: it adds the table's columns, appends one set of aggregate
 * SELECT expressions per parameter to a StringBuilder that GetItemList then places inside its
 * query, and returns the parameter list used to read those same column aliases back from each row.
 * Rows are read straight from the reader, so the entity fill method is not supported.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Text;

using Reason.Common.Enums;
using Reason.Model;
using Reason.Model.Extension;

namespace Reason.Task
{
    public class StackTask : BaseTask<ParameterValueInfo>
    {
        #region Constructors

        #endregion

        #region Data Fill Method

        /// <summary>
        /// Always throws; this task builds its results in GetItemList and never uses the entity
        /// fill.
        /// </summary>
        protected override ParameterValueInfo FillEntityDetails( OleDbDataReader dr )
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Result View Methods

        public DataTable GetItemList()
        {
            DataTable stackResultView = new DataTable();
            StringBuilder query = new StringBuilder();
            StringBuilder itemParameterValue = new StringBuilder();
            // Must come before the query text is built, because it fills itemParameterValue, which
            // is inserted into the middle SELECT below.
            List<ParameterInfo> parameterList = AddDataColumns( stackResultView, itemParameterValue );

            query.Append( "SELECT " );
            query.Append( "  * " );
            query.Append( "FROM" );
            query.Append( "(" );
            query.Append( "      SELECT " );
            query.Append( "          ItemParameterValue.ITEM_ID " );
            // Uses ITEM_Name when it is not null, and falls back to the item id otherwise.
            query.Append( "          , IIF( ISNULL( ItemParameterValue.ITEM_Name ) = 0, ItemParameterValue.ITEM_Name, ItemParameterValue.ITEM_Id ) AS Item_Name " );
            query.Append( "          , ( " );
            // Counts only this item's links whose Item_Link_ID is above zero.
            query.Append( "              SELECT COUNT(Link_ID) " );
            query.Append( "              FROM LinkItem" );
            query.Append( "              WHERE LinkItem.Item_ID = ItemParameterValue.ITEM_ID" );
            query.Append( "                  AND LinkItem.Item_Link_ID > 0 " );
            query.Append( "            ) AS LinkCount " );
            query.Append( "          " + itemParameterValue.ToString() );
            query.Append( "      FROM " );
            query.Append( "      ( " );
            query.Append( "          SELECT " );
            query.Append( "              ItemParameter.Item_ID " );
            query.Append( "              , ItemParameter.Item_Name " );
            query.Append( "              , ItemParameter.Parameter_ID " );
            query.Append( "              , ItemParameter.ForeColor " );
            query.Append( "              , ItemParameter.BackColor  " );
            query.Append( "              , iif( isnull( ItemValue.AlphaNumeric ) = 0, ItemValue.AlphaNumeric, '' ) AS AlphaNumericValue " );
            query.Append( "          FROM " );
            query.Append( "          ( " );
            query.Append( "              SELECT " );
            query.Append( "                  Item.Item_ID " );
            query.Append( "                  , Item.Item_Name " );
            query.Append( "                  , Parameter.Parameter_ID " );
            query.Append( "                  , Parameter.ForeColor " );
            query.Append( "                  , Parameter.BackColor  " );
            // The cross join pairs every item with every parameter, so 3 items and 4 parameters
            // give 12 rows. The LEFT JOIN keeps pairs that have no ItemValue, and for those
            // AlphaNumericValue becomes ''.
            query.Append( "              FROM Item, Parameter " );
            query.Append( "          ) AS ItemParameter " );
            query.Append( "              LEFT JOIN ItemValue ON ( ItemValue.Item_ID=ItemParameter.Item_ID AND ItemValue.Parameter_ID=ItemParameter.Parameter_ID ) " );
            query.Append( "      ) AS ItemParameterValue " );
            // Grouping folds the item-parameter pairs back into one row per item. Each
            // MAX(IIf(...)) picks out one parameter's value because every pair for a different
            // parameter contributes only the '' or '0' default.
            query.Append( "      GROUP BY " );
            query.Append( "          ItemParameterValue.ITEM_ID" );
            query.Append( "          , ItemParameterValue.ITEM_Name " );
            query.Append( ") AS DATA" );

            using( var dr = ExecuteReader( query.ToString() ) )
            {
                while( dr.Read() )
                {
                    DataRow row = stackResultView.NewRow();
                    // ITEM_ID must parse as a long, or reading the row throws.
                    long itemId = long.Parse( dr[ "ITEM_ID" ].ToString() );
                    string itemName = dr[ "ITEM_Name" ].ToObjectString();
                    int linkCount = 0;

                    int.TryParse( dr[ "LinkCount" ].ToObjectString( 0 ), out linkCount );

                    // A blank or whitespace-only name is shown as the id instead, so item 42
                    // appears as "42".
                    if( string.IsNullOrWhiteSpace( itemName ) )
                    {
                        itemName = itemId.ToString();
                    }

                    // The first column holds the item itself, marked with ViewFieldType.Item_ID
                    // and Query_Id 0.
                    row[ "Item_Id" ] = new ParameterValueInfo()
                    {
                        Item_Id = itemId,
                        Query_Id = 0,
                        Value = itemName,
                        ViewFieldType = ViewFieldType.Item_ID
                    };

                    foreach( ParameterInfo item in parameterList )
                    {
                        var parameterValueObject = new ParameterValueInfo();

                        parameterValueObject.Item_Id = itemId;
                        parameterValueObject.Query_Id = 0;
                        parameterValueObject.Parameter_ID = item.Parameter_ID;
                        // These aliases match the ones AddDataColumns generated; parameter 5, for
                        // example, is read from Parameter5, ForeColor5 and BackColor5.
                        parameterValueObject.Value = dr[ "Parameter" + item.Parameter_ID.ToString() ].ToString();
                        parameterValueObject.ForeColor = dr[ "ForeColor" + item.Parameter_ID.ToString() ].ToString();
                        parameterValueObject.BackColor = dr[ "BackColor" + item.Parameter_ID.ToString() ].ToString();
                        parameterValueObject.ViewFieldType = ViewFieldType.Parameter;

                        // Cells are stored under the parameter's name, which is the column name
                        // AddDataColumns created for that parameter.
                        row[ item.Name ] = parameterValueObject;
                    }

                    stackResultView.Rows.Add( row );
                }
            }

            return stackResultView;
        }

        /// <summary>
        /// Loads every parameter, adds the Item_Id column and then one object-typed column per
        /// parameter. For each parameter it also appends three aggregate expressions (value, fore
        /// colour, back colour) that produce per-parameter columns in the grouped query.
        /// </summary>
        private List<ParameterInfo> AddDataColumns( DataTable _resultView, StringBuilder _itemParameterValue )
        {
            var taskParameter = new ParameterTask();
            List<ParameterInfo> parameterList = taskParameter.SelectAll();

            _resultView.Columns.Add( new DataColumn( "Item_Id", typeof( ParameterValueInfo ) ) );

            foreach( ParameterInfo parameter in parameterList )
            {
                // When an item has no stored value, Number parameters default to '0' and all other
                // types default to ''.
                if( parameter.ParameterType_ID == ParameterType.Number )
                {
                    _itemParameterValue.Append( string.Format( ", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.AlphaNumericValue ) = 0, ItemParameterValue.AlphaNumericValue, '0'), '0') ) AS Parameter{0} ", parameter.Parameter_ID ) );
                }
                else
                {
                    _itemParameterValue.Append( string.Format( ", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.AlphaNumericValue ) = 0, ItemParameterValue.AlphaNumericValue, ''), '') ) AS Parameter{0} ", parameter.Parameter_ID ) );
                }

                _itemParameterValue.Append( string.Format( ", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.ForeColor ) = 0, ItemParameterValue.ForeColor, ''), '') ) AS ForeColor{0} ", parameter.Parameter_ID ) );
                _itemParameterValue.Append( string.Format( ", MAX( IIf( ItemParameterValue.Parameter_ID={0}, IIF( ISNULL( ItemParameterValue.BackColor ) = 0, ItemParameterValue.BackColor, ''), '') ) AS BackColor{0} ", parameter.Parameter_ID ) );

                // DataTable column names must be unique, and the check ignores case, so two
                // parameters with the same name make Columns.Add throw DuplicateNameException.
                _resultView.Columns.Add( new DataColumn( parameter.Name, typeof( ParameterValueInfo ) ) );
            }

            return parameterList;
        }

        #endregion
    }
}
