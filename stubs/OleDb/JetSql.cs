// Part of the stand-in for System.Data.OleDb with the Jet engine, which this machine does not have
// (see OleDb.cs): rewrites the Jet SQL the task code sends into SQL that SQLite runs, and gives
// SQLite the Jet functions that SQL calls but SQLite lacks.
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        internal static void RegisterFunctions()
        {
            foreach (Type function in new[] { typeof(IsNull), typeof(CInt), typeof(CDbl), typeof(CDate) })
                SqliteFunction.RegisterFunction(function);
        }

        internal static string ToSqlite(string sql)
        {
            // The key the last insert on this connection made.
            sql = Regex.Replace(sql, @"@@IDENTITY", "last_insert_rowid()", Options);
            // ISNULL is an SQLite operator keyword, so Jet's function is renamed.
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "JET_ISNULL(", Options);
            if (Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s+TABLE\b", Options))
            {
                sql = Regex.Replace(sql, @"\b(AUTOINCREMENT|COUNTER)\s*(\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER PRIMARY KEY AUTOINCREMENT", Options);
                // Dates stay text as written, because the SQLite reader reads back ISO dates only.
                sql = Regex.Replace(sql, @"\bDATETIME\b", "TEXT", Options);
            }
            return sql;
        }

        static bool IsNothing(object value) => value == null || value is DBNull;

        static double? ToDouble(object value)
        {
            double number;
            return !IsNothing(value) && double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out number) ? number : (double?)null;
        }

        /// <summary>Jet's ISNULL(x): True (-1) when x is NULL.</summary>
        [SqliteFunction(Name = "JET_ISNULL", Arguments = 1, FuncType = FunctionType.Scalar)]
        class IsNull : SqliteFunction
        {
            public override object Invoke(object[] args) => IsNothing(args[0]) ? -1L : 0L;
        }

        [SqliteFunction(Name = "CINT", Arguments = 1, FuncType = FunctionType.Scalar)]
        class CInt : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                double? number = ToDouble(args[0]);
                return number.HasValue ? (object)(long)Math.Round(number.Value, MidpointRounding.ToEven) : null;
            }
        }

        [SqliteFunction(Name = "CDBL", Arguments = 1, FuncType = FunctionType.Scalar)]
        class CDbl : SqliteFunction
        {
            public override object Invoke(object[] args) => ToDouble(args[0]);
        }

        /// <summary>Jet's CDATE(x), as text that compares and sorts in date order.</summary>
        [SqliteFunction(Name = "CDATE", Arguments = 1, FuncType = FunctionType.Scalar)]
        class CDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                DateTime date;
                return !IsNothing(args[0]) && DateTime.TryParse(args[0].ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : null;
            }
        }
    }
}
