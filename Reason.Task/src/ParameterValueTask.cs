/*
 * Reads, checks and saves the allowed values of a parameter, and copies them over from the old
 * layout. The Value_ID, Parameter_ID and Value properties choose the filter SelectQuery applies,
 * so setting them before SelectAll narrows what is read. SaveParametersValues syncs an edited list
 * for one parameter and keeps ItemValue and ConditionParameterValue in step. MigrateData finds
 * each old value's new parameter by name through ParameterTask.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ParameterValueTask : BaseTask<ParameterValueInfo>
    {
        #region ALL VARIABLES
        public string Value { get; set; }
        public long Parameter_ID { get; set; }
        public long Value_ID { get; set; }

        #region ALL QUERIES
        /// <summary>
        /// Only one filter applies, checked in the order Value_ID, Parameter_ID, Value, and a zero
        /// or negative ID counts as unset. For example, Value_ID 5 with Parameter_ID 2 gives WHERE
        /// Value_ID=5 only.
        /// </summary>
        internal override string SelectQuery
        {
            get
            {
                if ( Value_ID > 0 )
                {
                    return string.Format( "{0}  WHERE Value_ID={1} ORDER BY SortOrder" , base.SelectQuery , Value_ID );
                }
                if ( Parameter_ID > 0 )
                {
                    return string.Format( "{0}  WHERE Parameter_ID={1} ORDER BY SortOrder" , base.SelectQuery , Parameter_ID );
                }
                if ( !string.IsNullOrWhiteSpace( Value ) )
                {
                    return string.Format( "{0}  WHERE Value='{1}' ORDER BY SortOrder" , base.SelectQuery , Value.Replace( "'" , "''" ) );
                }
                return string.Format( "{0} ORDER BY SortOrder" , base.SelectQuery );
            }
        }

        /// <summary>
        /// Takes only values whose Property has TYPE_ID 1. SortOrder comes back as the text '0',
        /// and Parameter_Name is included so that MigrateData can look up the new parameter by
        /// name.
        /// </summary>
        internal override string DataMigrationQuery
        {
            get
            {
                return "" +
                   "SELECT  " +
                   " [Values].VALUE_ID          as VALUE_ID " +
                   " , [Values].PROPERTY_ID    as Parameter_ID " +
                   " , Property.PROPERTY_NAME as Parameter_Name " +
                   " , [Values].VALUE_ANUM     as [Value] " +
                   " , '0'                   as SortOrder " +
                   "FROM [Values] " +
                   " INNER JOIN Property ON ( Property.PROPERTY_ID = [Values].PROPERTY_ID " +
                   "     AND Property.TYPE_ID = 1 )";
            }
        }
        #endregion ALL QUERIES
        #endregion ALL VARIABLES        
        #region FUNCTION AND METHODS        
        /// <summary>
        /// Parameter_Name is only selected by the migration query. An empty VALUE_ID or
        /// Parameter_ID makes Int64.Parse throw.
        /// </summary>
        protected override ParameterValueInfo FillEntityDetails( OleDbDataReader dr )
        {
            return new ParameterValueInfo
            {
                VALUE_ID = Int64.Parse( dr[ "VALUE_ID" ].ToString() ) ,
                Parameter_ID = Int64.Parse( dr[ "Parameter_ID" ].ToString() ) ,
                Parameter_Name = dr.GetDataReadValue( "Parameter_Name" ) ,
                Value = dr[ "Value" ].ToString() ,
                SortOrder = Int64.Parse(dr["SortOrder"].ToObjectString(0))
            };
        }
        /// <summary>
        /// Applies the same rule as ParameterTask.ValidateDuplicate, but on Value: it returns the
        /// first repeated value in order of first appearance, or an empty string, and the
        /// comparison is case-sensitive.
        /// </summary>
        public string ValidateDuplicate( List<ParameterValueInfo> parametersValues )
        {
            var result = parametersValues.GroupBy( parameterValue => parameterValue.Value ).Select( g => new
            {
                Name = g.Key ,
                TotalCount = parametersValues.Where( parameterValue => parameterValue.Value == g.Key ).Count()
            } ).Where( x => x.TotalCount > 1 );

            return result.Count() > 0 ? result.FirstOrDefault().Name : "";
        }
        #endregion FUNCTION AND METHODS

        public void SaveParametersValues( List<ParameterValueInfo> parametersValues , long parameter_ID , bool isSorting )
        {
            // Set first so SelectQuery limits the stored rows to this parameter. Values of other
            // parameters are never compared or deleted.
            this.Parameter_ID = parameter_ID;
            var resultSet = SelectAll();
            if ( isSorting )
            {
                // Builds new objects, so the caller's list keeps its old SortOrder and
                // Parameter_Name is not carried over. For example, pear, apple become apple 1,
                // pear 2.
                parametersValues = parametersValues.OrderBy( x => x.Value )
                .Select( ( parameterValue , index ) => new ParameterValueInfo { VALUE_ID = parameterValue.VALUE_ID , Value = parameterValue.Value , Parameter_ID = parameterValue.Parameter_ID , SortOrder = ++index } ).ToList();
            }
            else
            {
                // Without sorting, every value is stored with SortOrder 0.
                parametersValues.ForEach( x => x.SortOrder = 0 );
            }

            var updateData = parametersValues.Where( x => x.VALUE_ID > 0 ).ToList();
            var insertData = parametersValues.Where( x => x.VALUE_ID == 0 ).ToList();
            foreach ( var _updatevalue in resultSet )
            {
                var result = updateData.Where( x => x.VALUE_ID == _updatevalue.VALUE_ID ).ToList();
                if ( result.Count > 0 )
                {
                    // Also rewrites ItemValue.AlphaNumeric for this VALUE_ID so that item entries
                    // show the new text. A null Value is written as an empty string.
                    UpdateData( result.SingleOrDefault() , string.Format( " Where [VALUE_ID] = {0} and [Parameter_ID] = {1}" , _updatevalue.VALUE_ID , parameter_ID ) );
                    string sqlItemValueUpdate = "Update ItemValue Set [AlphaNumeric]  = '" + ( updateData.Where( q => q.VALUE_ID == _updatevalue.VALUE_ID ).SingleOrDefault().Value ?? string.Empty ).Replace( "'" , "''" ) + "'  WHERE [VALUE_ID] = " + _updatevalue.VALUE_ID.ToString();
                    ExecuteStatement( sqlItemValueUpdate );
                }
                else
                {
                    string sqlDelete = _updatevalue.Delete( string.Format( " Where [VALUE_ID] = {0} and [Parameter_ID] = {1}" , _updatevalue.VALUE_ID , parameter_ID ) );
                    ExecuteStatement( sqlDelete );

                    // Deleting a value also removes the conditions that use it, by
                    // ParameterValue_ID, and the item values that use it, by VALUE_ID.
                    string sqlConditionParameterValueUpdate = "DELETE FROM ConditionParameterValue WHERE [ParameterValue_ID] = " + _updatevalue.VALUE_ID.ToString();
                    ExecuteStatement( sqlConditionParameterValueUpdate );


                    string sqlItemValueUpdate = "DELETE FROM ItemValue WHERE [VALUE_ID] = " + _updatevalue.VALUE_ID.ToString();
                    ExecuteStatement( sqlItemValueUpdate );
                }
            }
            //Inserting Data 
            foreach ( var _data in insertData )
            {
                // Inserted rows keep the Parameter_ID each entry carries rather than parameter_ID,
                // and the returned ID is not written back.
                InsertData( _data );
            }
        }

        internal void MigrateData()
        {
            var resultData = DataMigrationData();
            if (resultData != null && resultData.Count >0)
            {
                // The counter runs across all parameters and rises only for inserted rows. So the
                // values of a first parameter get 1 and 2, and those of the next parameter
                // continue with 3.
                int localSort = 0;
                DatasetName = ApplicationConfiguration.LastDatasetPath;
                foreach ( var result in resultData )
                {
                    // A value whose parameter name matches no parameter is skipped. If several
                    // parameters match, the first one's ID is used.
                    var paramterTask = new ParameterTask();
                    paramterTask.Name = result.Parameter_Name;
                    var localParameters = paramterTask.SelectAll();
                    if ( localParameters.Any() )
                    {
                        result.Parameter_ID = localParameters.FirstOrDefault().Parameter_ID;
                        result.SortOrder = ++localSort;
                        InsertData( result );
                    }
                }
            }
        }
    }
}
