/*
 * Stores saved column orderings of a query, each kept as a comma-separated list of column numbers
 * together with a permutation number. SelectQuery limits reads to the query in Query_ID.
 * MigrateData reads Combo rows joined to their query names, finds the query by name, computes
 * PermutationNumber from PermutationField with GetPermutationNumber and inserts the row; rows
 * whose query name finds no match are skipped.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace Reason.Task
{
    public class SaveQueryResultTask : BaseTask<SaveQueryResultInfo>
    {
        public long Query_ID { get; set; }

        internal override string SelectQuery
        {
            get
            {
                return string.Format("{0} WHERE Query_ID={1}", base.SelectQuery, Query_ID);
            }
        }
        internal override string DataMigrationQuery
        {
            get
            {
                // Save_ID and PermutationNumber are selected as 0; the permutation number is
                // computed in MigrateData before each insert.
                return @"SELECT 0 as Save_ID
    , Combo.QUERY_ID
    , Queries.QUERY_NAME
    , Combo.COMBO_NAME as Name
    , 0 as PermutationNumber
    , Combo.COMBO as PermutationField
FROM Combo
    INNER JOIN Queries ON Queries.QUERY_ID = Combo.QUERY_ID";
            }
        }

        protected override SaveQueryResultInfo FillEntityDetails(OleDbDataReader dr)
        {
            // long.Parse throws on a null or non-numeric Save_ID, QUERY_ID or PermutationNumber.
            return new SaveQueryResultInfo() { Save_ID = long.Parse(dr["Save_ID"].ToString()), QUERY_ID = long.Parse(dr["QUERY_ID"].ToString()), QUERY_NAME = dr.GetDataReadValue("QUERY_NAME"), Name = dr["Name"].ToString(), PermutationNumber = long.Parse(dr["PermutationNumber"].ToString()), PermutationField = dr.GetDataReadValue("PermutationField") };
        }

        internal void MigrateData()
        {
            List<SaveQueryResultInfo> queryResults = DataMigrationData();
            if (queryResults != null && queryResults.Count > 0)
            {
                DatasetName = ApplicationConfiguration.LastDatasetPath;
                foreach (SaveQueryResultInfo q in queryResults)
                {
                    QueryTask queryTask = new QueryTask(true);
                    queryTask.Name = q.QUERY_NAME;
                    List<QueryInfo> queries = queryTask.SelectAll();
                    if (queries.Any())
                    {
                        // The first query whose name matches supplies the ID, and the permutation
                        // number must be set before InsertData stores the row.
                        q.QUERY_ID = queries.FirstOrDefault().QUERY_ID;
                        q.PermutationNumber = GetPermutationNumber(q.PermutationField);
                        InsertData(q);
                    }

                }
            }
        }
        /// <summary>
        /// Returns the 1-based position of the stored ordering among the permutations that
        /// PermuteUtils.Permute yields, or 0 when none matches.
        /// </summary>
        private long GetPermutationNumber(string PermutationField)
        {
            long PermutationNumber = 0;
            long CounterPermutation = 0;
            // Each entry is a 1-based column number made 0-based; int.Parse throws on an empty or
            // non-numeric entry, so an empty field fails here.
            List<int> parameterList = PermutationField.Split(',').Select(q => int.Parse(q) - 1).ToList();
            // Orderings are numbered as permutations of the columns in their natural order.
            var permutations = PermuteUtils.Permute(parameterList.OrderBy(q => q).ToList(), parameterList.Count());
            // For example, if Permute yields 0,1 before 1,0, the field 2,1 becomes 1,0, matches
            // the second set and gives 2.
            foreach (var permuteSet in permutations)
            {
                int counter = 0;
                CounterPermutation++;
                for (counter = 0; counter < parameterList.Count; counter++)
                {
                    // Compares the ordering with the permutation element at the same position and
                    // stops at the first difference.
                    if (parameterList[counter] != permuteSet.Skip(counter).Take(1).FirstOrDefault())
                    {
                        break;
                    }
                }
                // counter reaches the list length only when every position matched, so the first
                // full match wins.
                if (counter == parameterList.Count)
                {
                    PermutationNumber = CounterPermutation;
                    break;
                }
            }
            return PermutationNumber;
        }
    }
}
