/*
 * Reads parameter types and makes sure the three built-in types are present in the store.
 */
using Reason.Common.Enums;
using Reason.Model;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ParameterTypeTask : BaseTask<ParameterTypeInfo>
    {

        protected override ParameterTypeInfo FillEntityDetails( OleDbDataReader dr )
        {
            // ParameterType_ID is parsed from its text and cast to the enum without a range check.
            return new ParameterTypeInfo
            {
                ParameterType = ( ParameterType )Int64.Parse( dr[ "ParameterType_ID" ].ToString() ) ,
                Name = dr[ "Name" ].ToString() ,

            };
        }
        /// <summary>
        /// Matches on the ParameterType value, not the name, and inserts only the missing types.
        /// Once all three exist, repeated calls add nothing, and an existing type stored under a
        /// different name is left as it is.
        /// </summary>
        internal void CheckPrepopulateData()
        {
            var resultData = new List<ParameterTypeInfo>();
            var currentData = SelectAll();

            resultData.Add( new ParameterTypeInfo { ParameterType = ParameterType.Alphanumeric , Name = "Alphanumeric" } );
            resultData.Add( new ParameterTypeInfo { ParameterType = ParameterType.Number , Name = "Number" } );
            resultData.Add( new ParameterTypeInfo { ParameterType = ParameterType.Date , Name = "Date" } );
            var result = resultData.Where( _expacted => !( currentData.Any( x => x.ParameterType == _expacted.ParameterType ) ) );
            if ( result.Count() > 0 )
            {
                foreach ( var data in result )
                {
                    InsertData( data );
                }
            }
        }
    }
}
