/*
 * Builds SQL statement text from entity objects by reflecting over their public properties and
 * attributes, and adds a few string-conversion helpers. Insert, Update and TableSchema take only
 * properties whose IncludeInQuery attribute has IsInclude true, while CreateTable takes every
 * property that carries IncludeInCreateQuery. Each property value becomes a SQL fragment through a
 * switch on the lowercased CLR type name, and Update and Insert each have their own formatter;
 * properties of other types drop out. Values are written into the text directly, with single
 * quotes doubled for string-like types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Reason.Model.Attributes;

namespace Reason.Model.Extension
{
    public static class ModelExtension
    {
        /// <summary>
        /// Returns obj.ToString() unless obj is null or its text is empty, in which case it returns
        /// defaultValue.ToString(), so defaultValue must not be null.
        /// </summary>
        public static string ToObjectString(this object obj, object defaultValue)
        {
            if (obj != null && (obj.ToString().Length > 0))
                return obj.ToString();

            return defaultValue.ToString();
        }
        public static string ToObjectString(this object obj)
        {
            return obj.ToObjectString("");
        }
        /// <summary>
        /// Parses the object's text as an int, with null or empty text becoming "0", and formats
        /// positive values as lowercase hex after a '#' with no padding, e.g. 255 gives "#ff";
        /// zero, negative or unparsable input gives an empty string.
        /// </summary>
        public static string ToHexConvertor(this object obj)
        {
            int argb = 0;
            int.TryParse(ToObjectString(obj,0), out argb);
            if (argb > 0)
            {
                return string.Format("#{0:x}", argb);
            }
            return "";
        }
        /// <summary>
        /// whereCondition is appended verbatim, so it must carry its own WHERE keyword. For a
        /// SortOrderInfo with SORT_ORDER 2, PARAMETER_ID 5 and QUERY_ID 7 the result is "UPDATE
        /// SortOrder SET [SORT_ORDER] = 2,[PARAMETER_ID] = 5,[QUERY_ID] = 7 " followed by the
        /// condition.
        /// </summary>
        public static string Update(this BaseEntity entity, string whereCondition)
        {
            if (entity == null)
                return "";
            var setValueString = string.Join
                (",",
            entity
              .GetType()
              .GetProperties()
              .Where(prop => prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).Count() > 0
              && (prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).FirstOrDefault()
              as IncludeInQueryAttribute).IsInclude)
              .Select(prop=> ValidateUpdate (entity,prop))
              .Where(q=> q.ToString().Length> 0));
            return string.Format("UPDATE {0} SET {1} {2}", entity.TableName, setValueString, whereCondition);
        }

        /// <summary>
        /// As in Update, the condition text is appended as given, and an empty condition yields a
        /// statement with no filter.
        /// </summary>
        public static string Delete(this BaseEntity entity, string whereCondition)
        {
            if (entity == null)
                return "";
            return string.Format("Delete From {0} {1}", entity.TableName, whereCondition);
        }
        /// <summary>
        /// Columns and values are built from the same list in the same order, so each value lines
        /// up with its column.
        /// </summary>
        public static string Insert(this BaseEntity entity)
        {
            if (entity == null)
                return "";
            var insertions = new List<InsertFieldValue>();
            insertions.AddRange(entity
              .GetType()
              .GetProperties()
              .Where(prop => prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).Count() > 0
              && (prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).FirstOrDefault()
              as IncludeInQueryAttribute).IsInclude)
              .Select(prop => GetInsertFieldValues(entity, prop))
              .Where(q => q.columnName.Length > 0));

            var column = "";
            var value = "";
            // Each pair is appended with a trailing comma, which the Remove calls below strip off;
            // with no recognized included properties the strings stay empty and Remove(-1) throws
            // ArgumentOutOfRangeException.
            for (int count = 0; count < insertions.Count; count++)
            {
                column += insertions[count].columnName + ",";
                value += insertions[count].columnValue + ",";
            }
            return string.Format("insert into {0}({1}) values ({2}) ", entity.TableName
                ,column.Remove(column.Length-1)
                ,value.Remove(value.Length - 1));
        }
        /// <summary>
        /// Returns an "[Name] = value" fragment for Update, or an empty string when the value is
        /// null or the type name matches no case. Types are matched by their CLR Name, so an int
        /// property arrives as "int32" and a long as "int64".
        /// </summary>
        private static object ValidateUpdate(object entity, PropertyInfo propertyInfo)
        {
            var value = propertyInfo.GetValue(entity, null);
            if (value != null)
            {
                switch (propertyInfo.PropertyType.Name.ToLower())
                {
                    case "string":
                        // Doubling single quotes keeps the value inside its literal, e.g. it's
                        // becomes 'it''s'.
                        return string.Format("[{0}] = '{1}'", propertyInfo.Name, value.ToString().Replace("'", "''"));
                    case "datetime":
                        // DateTime is written through its default ToString, so the text follows
                        // the current culture.
                        return string.Format("[{0}] = '{1}'", propertyInfo.Name, value);
                    case "int":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "int64":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "int32":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "long":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "byte":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "boolean":
                        // Booleans are written as True or False without quotes.
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "single":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value);
                    case "nullable`1":
                        // A non-null Nullable value is written quoted, e.g. an int? of 5 gives
                        // '5'; a null one returns before the switch and is skipped.
                        return string.Format("[{0}] = '{1}'", propertyInfo.Name, value);
                    case "parametertype":
                        return string.Format("[{0}] = {1}", propertyInfo.Name, value.GetHashCode());
                    case "menuname":
                        return string.Format("[{0}] = '{1}'", propertyInfo.Name, value.ToString().Replace("'", "''"));

                }
            }
            return "";
        }
        /// <summary>
        /// Builds the column name and value text for Insert; unmatched types return empty strings
        /// for both, which Insert filters out.
        /// </summary>
        private static InsertFieldValue GetInsertFieldValues(object entity, PropertyInfo propertyInfo)
        {

            var value = propertyInfo.GetValue(entity, null);
            string columnName = string.Empty;
            string columnValue = string.Empty;
            // Replacing null with an empty string lets the switch format it, so a null string
            // becomes '' and a null Nullable becomes NULL.
            if (value == null)
                value = string.Empty;
            switch (propertyInfo.PropertyType.Name.ToLower())
            {
                case "string":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("'{0}'", value.ToString().Replace("'", "''"));
                    break;
                case "datetime":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("'{0}'", value);
                    break;
                case "int":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "int64":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "int32":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "long":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "byte":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "boolean":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "single":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value);
                    break;
                case "nullable`1":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    // A null Nullable arrives here as the empty string from above and is written
                    // as the NULL keyword; any other value is quoted.
                    columnValue = value.ToString().Length > 0 ? string.Format("'{0}'", value) : "NULL";
                    break;
                case "parametertype":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("{0}", value.GetHashCode());
                    break;
                case "menuname":
                    columnName = string.Format("[{0}]", propertyInfo.Name);
                    columnValue = string.Format("'{0}'", value.ToString().Replace("'", "''"));
                    break;
            }
            return new InsertFieldValue(columnName, columnValue);
        }
        /// <summary>
        /// Returns pairs of column name and "FieldType FieldLength" for included properties, e.g.
        /// SORT_ORDER maps to "Long " with a trailing space because FieldLength is unset. The [0]
        /// index means every included property must also carry IncludeInCreateQuery. A null entity
        /// gives null.
        /// </summary>
        public static List<KeyValuePair<string, string>> TableSchema(this BaseEntity entity)
        {
            if (entity == null)
                return null;
            return entity
              .GetType()
              .GetProperties()
              .Where(prop => prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).Count() > 0
              && (prop.GetCustomAttributes(typeof(IncludeInQueryAttribute), true).FirstOrDefault()
              as IncludeInQueryAttribute).IsInclude)
              .Select(prop => new { prop.Name, Field = (prop.GetCustomAttributes(typeof(IncludeInCreateQueryAttribute), true) as IncludeInCreateQueryAttribute[])[0] })
              .Select(column => new KeyValuePair<string, string>(column.Name, string.Format("{0} {1}", column.Field.FieldType, column.Field.FieldLength)))
              .ToList();
        }
        /// <summary>
        /// Returns every type of the executing assembly declared exactly in Reason.Model, except
        /// the one named BaseEntity; the ordinal match excludes sub-namespaces such as
        /// Reason.Model.Extension.
        /// </summary>
        public static Type[] GetClassInNamespace()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            var nameSpace = "Reason.Model";

            return asm.GetTypes().Where(t => string.Equals(t.Namespace, nameSpace, StringComparison.Ordinal) && t.Name != "BaseEntity").ToArray();

        }
        /// <summary>
        /// Unlike the other builders, this selects by IncludeInCreateQuery alone, so SORT_ID on
        /// SortOrderInfo is included, giving "CREATE TABLE SortOrder ([SORT_ID] AUTOINCREMENT (1,
        /// 1), [SORT_ORDER] Long , ...)". A null entity gives null and no qualifying property gives
        /// an empty string.
        /// </summary>
        public static string CreateTable(this BaseEntity entity)
        {
            if (entity == null)
                return null;
            var fieldValue = entity
              .GetType()
              .GetProperties()
              .Where(prop => prop.GetCustomAttributes(typeof(IncludeInCreateQueryAttribute), true).Count() > 0)
              .Select(prop => ValidateCreateTable(prop, 
              (prop.GetCustomAttributes(typeof(IncludeInCreateQueryAttribute), true) as IncludeInCreateQueryAttribute[])[0]));
            // fieldValue is a lazy query, so Count and Join each enumerate the properties again.
            if (fieldValue.Count() > 0)
                return string.Format ("CREATE TABLE {0} ({1})", entity.TableName, string.Join(", ", fieldValue));
            return "";
        }
        internal static string ValidateCreateTable(PropertyInfo propertyInfo, IncludeInCreateQueryAttribute includeInCreateQueryAttribute)
        {
            // FieldType prints as its enum member name, and a null FieldLength leaves a trailing
            // space.
            return string.Format( "[{0}] {1} {2}", propertyInfo.Name, includeInCreateQueryAttribute.FieldType, includeInCreateQueryAttribute.FieldLength);
        }
    }

    /// <summary>
    /// Holds one column name and its value text for Insert; an empty columnName means the property
    /// was skipped.
    /// </summary>
    public class InsertFieldValue
    {
        public string columnName { get; set; }
        public string columnValue { get; set; }
        public InsertFieldValue(string column, string value)
        {
            this.columnName = column;
            this.columnValue = value;
        }
    }
}
