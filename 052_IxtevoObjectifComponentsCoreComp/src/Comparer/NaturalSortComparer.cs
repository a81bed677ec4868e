using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    /// <summary>
    /// Compare strings based on implementation of natural sorting. This is for instance that the value "1231" is greater than value "2".
    /// </summary>
    public class NaturalSortComparer : IComparer<object>, IComparer
    {
        /// <summary>
        /// Splits at every boundary between a digit and a non-digit, so "to12b" becomes "to", "12"
        /// and "b".
        /// </summary>
        private static readonly Regex Regex = new Regex("(?<=\\D)(?=\\d)|(?<=\\d)(?=\\D)", RegexOptions.Compiled);

        #region IComparer implementation
        /// <summary>
        /// Compare two values.
        /// </summary>
        /// <param name="xIn">The value of a property.</param>
        /// <param name="yIn">The value of a property.</param>
        /// <returns>Less than zero if the strings should be placed before each other,
        /// zero if they are equal, and greater than zero if they should be placed after each other.</returns>
        public int Compare(object xIn, object yIn)
        {
            if (xIn == null && yIn == null)
            {
                return 0;
            }

            if (xIn == null)
            {
                return -1;
            }

            if (yIn == null)
            {
                return 1;
            }

            // ToLower uses the current culture, so the same values can sort differently depending
            // on the culture.
            var x = xIn.ToString().ToLower();
            var y = yIn.ToString().ToLower();

            try
            {
                // When one string is a prefix of the other, the shorter one comes first; for
                // example "ab" sorts before "ab1".
                if (string.Compare(x, 0, y, 0, Math.Min(x.Length, y.Length)) == 0)
                {
                    if (x.Length == y.Length)
                    {
                        return 0;
                    }
                    return x.Length < y.Length ? -1 : 1;
                }

                var a = Regex.Split(x);
                var b = Regex.Split(y);

                int i = 0;

                // When all shared parts are equal, the loop ends and the whole-string comparison
                // below decides.
                while (a.Length > i && b.Length > i)
                {
                    int r = PartCompare(a[i], b[i]);
                    if (r != 0)
                    {
                        return r;
                    }

                    i++;
                }
            }
            catch
            {
                // Do nothing
            }

            // Also used as the fallback when splitting or comparing the parts throws.
            return x.CompareTo(y);
        }
        #endregion

        /// <summary>
        /// Compare two values.
        /// </summary>
        /// <param name="x">The value of a property.</param>
        /// <param name="y">The value of a property.</param>
        /// <returns>Less than zero if the strings should be placed before each other,
        /// zero if they are equal, and greater than zero if they should be placed after each other.</returns>
        private static int PartCompare(string x, string y)
        {
            // Numeric parts compare by value, so "2" comes before "10". A part too large for int
            // falls back to string order.
            if (int.TryParse(x, out int nx) && int.TryParse(y, out int ny))
            {
                return nx.CompareTo(ny);
            }

            return string.Compare(x, y);
        }
    }
}
