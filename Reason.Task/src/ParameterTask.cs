/*
 * Reads, checks and saves the list of parameters, and copies parameters over from an older
 * database layout. Rows reach FillEntityDetails either through SelectQuery or, during migration,
 * through DataMigrationQuery. SaveParameters syncs a whole edited list against the stored rows and
 * removes every dependent row of a parameter that was dropped. MigrateData sets IsDataMigration,
 * which changes how colour columns are read, and nothing clears it again for that instance.
 */
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ParameterTask : BaseTask<ParameterInfo>
    {
        public string Name { get; set; }
        private bool IsDataMigration { get; set; }

        #region Variables      
        #region QUERIES   
        /// <summary>
        /// Renames the old Property columns to the names FillEntityDetails reads. Object_Type=0
        /// sits in the join condition rather than a WHERE, so a property with no colour row still
        /// comes back, and IIF/ISNULL turns its missing colours into empty text.
        /// </summary>
        internal override string DataMigrationQuery { get { return "" +
             "SELECT "+      
			 "   Property.PROPERTY_ID AS Parameter_ID "+      
             "  , Property.PROPERTY_NAME AS Name "+     
			 "  , Property.TYPE_ID AS ParameterType_ID "+   
			 "  , Property.PRESCISION AS PRESCISION "+      
			 "  , Property.SORT_ORDER AS SORTORDER "+       
			 "  , IIF( ISNULL( Colors.Color_FG ), '' , Colors.Color_FG ) as ForeColor "+   
             "  , IIF( ISNULL( Colors.Color_BG ), '' , Colors.Color_BG ) as BackColor "+
             "FROM Property "+   
             "  LEFT OUTER JOIN Colors ON ( Colors.OBJECT_ID = Property.PROPERTY_ID "+       
			 "      AND Object_Type=0)"; } } 
        /// <summary>
        /// Doubling single quotes keeps a name such as O'Brien inside the string literal. Rows come
        /// in the order the Parameters screen saved (SORTORDER), then in the order they were added.
        /// </summary>
        internal override string SelectQuery { get { return ( string.IsNullOrWhiteSpace( Name ) ? base.SelectQuery : string.Format( "{0} WHERE Name ='{1}'" , base.SelectQuery , Name.Replace( "'" , "''" ) ) ) + " ORDER BY SORTORDER, Parameter_ID"; } }
        #endregion QUERIES       
        #endregion Variables 

        /// <summary>
        /// A NULL PRESCISION becomes 0. The other numeric columns are parsed from their text, so an
        /// empty value makes Parse throw.
        /// </summary>
        protected override ParameterInfo FillEntityDetails( OleDbDataReader dr )
        {
            ParameterInfo parameterInfo = new ParameterInfo();
            Byte defaultValue = 0;
            parameterInfo.Parameter_ID = Int64.Parse( dr[ "Parameter_ID" ].ToString() );
            parameterInfo.Name = dr[ "Name" ].ToString();
            parameterInfo.ParameterType_ID = ( ParameterType )Int64.Parse( dr[ "ParameterType_ID" ].ToString() );
            parameterInfo.PRESCISION = dr[ "PRESCISION" ] != DBNull.Value ? Byte.Parse( dr[ "PRESCISION" ].ToString() ) : defaultValue;
            parameterInfo.SORTORDER = Int32.Parse( dr[ "SORTORDER" ].ToString() );
            string foreColor = "";
            string backColor = "";
            // Migration rows go through ToHexConvertor and normal rows through ToObjectString.
            // Either result is then passed to ToObjectString below with #000000 or #FFFFFF as the
            // fallback.
            if (IsDataMigration)
            {
                foreColor = dr["ForeColor"].ToHexConvertor();
                backColor = dr["BackColor"].ToHexConvertor();
            }
            else
            {
                foreColor = dr["ForeColor"].ToObjectString("");
                backColor = dr["BackColor"].ToObjectString("");
            }
            parameterInfo.ForeColor = foreColor.ToObjectString("#000000");
            parameterInfo.BackColor = backColor.ToObjectString("#FFFFFF");
            return parameterInfo;
        }
        /// <summary>
        /// Returns the first name that occurs more than once, in order of first appearance, or an
        /// empty string when there are none. For example, A, B, A, B gives A. The comparison is
        /// ordinal and case-sensitive, and two null names give null rather than an empty string.
        /// </summary>
        public string ValidateDuplicate( List<ParameterInfo> parametersValues )
        {
            var result = parametersValues.GroupBy( parameter => parameter.Name ).Select( g => new
            {
                Name = g.Key ,
                TotalCount = parametersValues.Where( parameter => parameter.Name == g.Key ).Count()
            } ).Where( x => x.TotalCount > 1 );

            return result.Count() > 0 ? result.FirstOrDefault().Name : "";
        }
        /// <summary>
        /// Full sync against the list: stored rows with a matching ID are updated, stored rows with
        /// no match are deleted, and rows with ID 0 are inserted and take their new ID. The list is
        /// in display order, which is stored as SORTORDER.
        /// </summary>
        public void SaveParameters( List<ParameterInfo> parameters )
        {
            // Read before the list is touched, so it holds the rows as stored. When Name is set,
            // SelectQuery limits it to that name, and only those rows can be updated or deleted.
            var resultSet = SelectAll();
            // For example, a list A, B, C gets SORTORDER 1, 2, 3. IndexOf finds the first equal
            // entry, so an object listed twice gets the same number both times.
            parameters.ForEach( x => x.SORTORDER = parameters.IndexOf( x ) + 1 );
            // An entry with a positive ID that matches no stored row is neither updated nor
            // inserted.
            var updateData = parameters.Where( x => x.Parameter_ID > 0 ).ToList();
            var insertData = parameters.Where( x => x.Parameter_ID == 0 ).ToList();

            foreach ( var _updatevalue in resultSet )
            {
                var result = updateData.Where( x => x.Parameter_ID == _updatevalue.Parameter_ID ).ToList();
                if ( result.Count > 0 )
                {
                    // SingleOrDefault throws if two list entries share this ID.
                    UpdateData( result.SingleOrDefault() , string.Format( " Where [Parameter_ID] = {0}" , _updatevalue.Parameter_ID ) );
                }
                else
                {
                    // The parameter row goes first. Then each table that refers to it by
                    // Parameter_ID is cleared, so no values, item values, conditions, sort orders
                    // or saved query colours keep the removed ID.
                    string sqlDelete = _updatevalue.Delete( string.Format( " Where [Parameter_ID] = {0}" , _updatevalue.Parameter_ID ) );
                    ExecuteStatement( sqlDelete );

                    string sqlParameterValueUpdate = string.Format( "DELETE FROM ParameterValue WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlParameterValueUpdate );

                    string sqlItemValueUpdate = string.Format( "DELETE FROM ItemValue WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlItemValueUpdate );

                    string sqlConditionUpdate = string.Format( "DELETE FROM Condition WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlConditionUpdate );

                    string sqlConditionParameterValueUpdate = string.Format( "DELETE FROM ConditionParameterValue WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlConditionParameterValueUpdate );

                    string sqlSortOrderUpdate = string.Format( "DELETE FROM SortOrder WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlSortOrderUpdate );

                    string sqlSaveQueryColorUpdate = string.Format( "DELETE FROM SaveQueryColor WHERE [Parameter_ID] = {0}" , _updatevalue.Parameter_ID );
                    ExecuteStatement( sqlSaveQueryColorUpdate );
                }
            }
            //Inserting Data 
            foreach ( var _data in insertData )
            {
                // The new ID is written back into the caller's object, so saving the same list
                // again updates the row instead of inserting it twice.
                _data.Parameter_ID = InsertData( _data );
            }
        }

        internal void MigrateData()
        {
            // Set before DataMigrationData, so every row read from here on takes the
            // ToHexConvertor path.
            IsDataMigration = true;
            var resultData = DataMigrationData();
            if (resultData != null && resultData.Count>0)
            {
                // The old rows are read before DatasetName changes. The inserts then go to the
                // dataset at LastDatasetPath, one row at a time in the order returned.
                DatasetName = ApplicationConfiguration.LastDatasetPath;
                foreach ( var result in resultData )
                {
                    InsertData( result );
                }
            }
        }
    }
}
