namespace Reason.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Permution utility class to handle permutation for the queries.
    /// </summary>
    public class PermuteUtils
    {
        /// <summary>
        /// Permutes the specified list.
        /// </summary>
        /// <typeparam name="T">Permutation data type.</typeparam>
        /// <param name="list">List data.</param>
        /// <param name="count">Permutation Records count.</param>
        /// <returns>Permutated records.</returns>
        public static IEnumerable<IEnumerable<T>> Permute<T>(IEnumerable<T> list, int count)
        {
            // Count zero yields one empty sequence, which ends the recursion. Permute([a,b,c], 2)
            // gives ab, ac, ba, bc, ca, cb, which is 3 × 2 = 6 results. A count larger than the
            // list yields nothing.
            if (count == 0)
            {
                yield return new T[0];
                yield break;
            }

            var startingElementIndex = 0;
            foreach (var startingElement in list)
            {
                // Items are removed by position, not by value, so equal items each appear. The
                // list is enumerated again at every level, so its order must stay stable.
                IEnumerable<T> remainingItems = AllExcept(list, startingElementIndex);

                foreach (var permutationOfRemainder in Permute(remainingItems, count - 1))
                {
                    yield return Concat(new[] { startingElement }, permutationOfRemainder);
                }

                startingElementIndex++;
            }
        }

        /// <summary>
        /// Concatenates the specified data.
        /// </summary>
        /// <typeparam name="T">Type of the data.</typeparam>
        /// <param name="a">First param value.</param>
        /// <param name="b">Second param value.</param>
        /// <returns>Concatenated enumeration output.</returns>
        public static IEnumerable<T> Concat<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            foreach (T item in a)
            {
                yield return item;
            }

            foreach (T item in b)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Collectin of output except provided input index.
        /// </summary>
        /// <typeparam name="T">Type of the data.</typeparam>
        /// <param name="input">Data as collection.</param>
        /// <param name="indexToSkip">Skippable index to be skipped while returning values.</param>
        /// <returns>Enumeration values.</returns>
        public static IEnumerable<T> AllExcept<T>(IEnumerable<T> input, int indexToSkip)
        {
            // Counts every item, including the skipped one, so the positions match the caller's
            // index.
            var index = 0;
            foreach (T item in input)
            {
                if (index != indexToSkip)
                {
                    yield return item;
                }

                index++;
            }
        }
    }
}
