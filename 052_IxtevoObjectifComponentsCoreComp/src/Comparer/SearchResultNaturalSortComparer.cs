using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    /// <summary>
    /// Compare strings that could contain numbers, based on the idea of natural sorting.
    /// This is for instance that the string "to_123" is greater than the string "to_2".
    /// </summary>
    public class SearchResultNaturalSortComparer<T> : IComparer<object>, IComparer
    {
        private readonly Regex _regex;
        private readonly ListSortDirection _sortDirection;
        private readonly PropertyInfo _propertyInfo;
        
        /// <summary>
        /// A property name that T does not have leaves _propertyInfo null.
        /// </summary>
        public SearchResultNaturalSortComparer(string propertyName, ListSortDirection sortDirection)
        {
            _sortDirection = sortDirection;
            _propertyInfo = typeof(T).GetProperty(propertyName);
            _regex = new Regex("(?<=\\D)(?=\\d)|(?<=\\d)(?=\\D)", RegexOptions.Compiled);
        }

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
                // Nulls come first in ascending order and last in descending order.
                return ResultBasedOnDirection(-1);
            }

            if (yIn == null)
            {
                return ResultBasedOnDirection(1);
            }

            // A property value of null, or a missing property, is treated as an empty value.
            var x = _propertyInfo?.GetValue(xIn, null)?.ToString().ToLower();
            var y = _propertyInfo?.GetValue(yIn, null)?.ToString().ToLower();

            if (string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(x))
            {
                return ResultBasedOnDirection(-1);
            }

            if (string.IsNullOrEmpty(y))
            {
                return ResultBasedOnDirection(1);
            }

            // When one value is a prefix of the other, the shorter one comes first in ascending
            // order.
            if (string.Compare(x, 0, y, 0, Math.Min(x.Length, y.Length)) == 0)
            {
                if (x.Length == y.Length)
                {
                    return 0;
                }

                return x.Length >= y.Length ? ResultBasedOnDirection(1) : ResultBasedOnDirection(-1);
            }

            var a = _regex.Split(x);
            var b = _regex.Split(y);
            int i = 0;

            while (a.Length > i && b.Length > i)
            {
                int r = PartCompare(a[i], b[i]);
                if (r != 0)
                {
                    return ResultBasedOnDirection(r);
                }

                i++;
            }

            // The direction is not applied to this final fallback, so descending sorts keep these
            // ties in ascending order.
            return x.CompareTo(y);
        }

        private int ResultBasedOnDirection(int i)
        {
            return _sortDirection != ListSortDirection.Descending ? i : i * -1;
        }

        /// <summary>
        /// Compare two values.
        /// </summary>
        /// <param name="x">The value of a property.</param>
        /// <param name="y">The value of a property.</param>
        /// <returns>Less than zero if the strings should be placed before each other,
        /// zero if they are equal, and greater than zero if they should be placed after each other.</returns>
        private static int PartCompare(string x, string y)
        {
            if (int.TryParse(x, out int nx) && int.TryParse(y, out int ny))
            {
                return nx.CompareTo(ny);
            }

            // Unlike NaturalSortComparer, non-numeric parts compare ordinally, by character code.
            return string.CompareOrdinal(x, y);
        }
    }
}
