namespace Reason.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class to contain extended methods required for custom controls.
    /// </summary>
    public static class Extention
    {
        /// <summary>
        /// Update variant delegate.
        /// </summary>
        /// <typeparam name="TArg0">Argument types.</typeparam>
        /// <param name="element">Element which should be updated.</param>
        public delegate void Func<TArg0>(TArg0 element);

        /// <summary>
        /// Gets data from enum.
        /// </summary>
        /// <param name="enumType">Enum type.</param>
        /// <returns>Enum data as dictionary.</returns>
        public static Dictionary<int, string> GetEnumData(this Type enumType)
        {
            var localEnumData = new Dictionary<int, string>();

            // A null or non-enum type returns an empty dictionary rather than throwing.
            if (enumType != null && enumType.IsEnum)
            {
                foreach (int value in Enum.GetValues(enumType))
                {
                    // Enum.GetValues also returns aliased values, and a repeated value makes Add
                    // throw. Unboxing to int requires an int-based enum.
                    localEnumData.Add(value, Enum.GetName(enumType, value));
                }
            }

            return localEnumData;
        }

        /// <summary>
        /// Updates the argument.
        /// </summary>
        /// <typeparam name="TSource">Variant type.</typeparam>
        /// <param name="source">Source.</param>
        /// <param name="update">Update data.</param>
        /// <returns>Updated element.</returns>
        public static int Update<TSource>(this IEnumerable<TSource> source, Func<TSource> update)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // Value types are rejected because update would receive a copy, and its changes would
            // be lost.
            if (typeof(TSource).IsValueType)
            {
                throw new NotSupportedException("value type elements are not supported by update.");
            }

            // Returns how many elements were passed to update.
            var total = 0;
            foreach (var element in source)
            {
                update(element);
                total++;
            }

            return total;
        }

        /// <summary>
        /// Removes every element that matches the predicate.
        /// </summary>
        /// <typeparam name="TSource">Element type.</typeparam>
        /// <param name="source">Source collection.</param>
        /// <param name="predicate">Condition of the elements to remove.</param>
        /// <returns>Number of elements removed.</returns>
        public static int Remove<TSource>(this ICollection<TSource> source, System.Func<TSource, bool> predicate)
        {
            var matches = source.Where(predicate).ToList();
            matches.ForEach(element => source.Remove(element));
            return matches.Count;
        }

        /// <summary>
        /// Converts string data to date.
        /// </summary>
        /// <param name="date">String date value.</param>
        /// <returns>Data as <see cref="DateTime"/>.</returns>
        public static DateTime ToDate(this string date)
        {
            try
            {
                return Convert.ToDateTime(date);
            }
            catch (Exception)
            {
            }

            // Null input, or text that cannot be parsed in the current culture, yields
            // DateTime.MinValue.
            return DateTime.MinValue; 
        }
    }
}
