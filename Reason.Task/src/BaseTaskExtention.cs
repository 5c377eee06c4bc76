/*
 * Reads a column only when the reader's schema lists it. A row mapper shared by queries with
 * different columns gets an empty string for an absent column instead of an exception.
 */
using System.Data;
using System.Data.OleDb;

namespace Reason.Task
{
	public static class BaseTaskExtention
	{
		public static string GetDataReadValue(this OleDbDataReader dr, string fieldName)
		{
			string _FieldValue = string.Empty;
			DataView dvFilter = dr.GetSchemaTable().DefaultView;
			dvFilter.RowFilter = string.Format("ColumnName = '{0}'", fieldName);
			if (dvFilter.Count > 0)
			{
				_FieldValue = dr[fieldName].ToString();
			}

			return _FieldValue;
		}
	}
}
