/*
 * Dispatches on the runtime type of both arguments. Mixed types, nulls, strings, EntityId values
 * and unlisted types go through NaturalSortComparer, while long, bool, DateTime, int, double and
 * decimal use their own ordering.
 */
using System;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    public class SortComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Nulls and values of differing types have no common type to compare as, so they use
            // natural text ordering, which puts null first.
            if (x == null || y == null || x.GetType() != y.GetType())
            {
                IComparer sortComparer = new NaturalSortComparer();
                return sortComparer.Compare(x, y);
            }

            var type = x.GetType();

            if (type == typeof(string))
            {
                IComparer sortComparer = new NaturalSortComparer();
                return sortComparer.Compare(x, y);
            }

            if (type == typeof(long))
            {
                // Both values are boxed long, so the round trip through text parses back to the
                // same numbers.
                if (long.TryParse(x.ToString(), out long fst) && long.TryParse(y.ToString(), out long snd))
                {
                    return fst.CompareTo(snd);
                }

                return 0;
            }

            if (type == typeof(bool))
            {
                if (bool.TryParse(x.ToString(), out bool xb) && bool.TryParse(y.ToString(), out bool yb))
                {
                    return xb.CompareTo(yb);
                }

                return 0;
            }

            if (type == typeof(EntityId))
            {
                IComparer sortComparer = new NaturalSortComparer();
                return sortComparer.Compare(x, y);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Compare((DateTime)x, (DateTime)y);
            }

            // Both values share one of these types, so x's CompareTo accepts y; for double, NaN
            // sorts before every other number.
            if (type == typeof(int) || type == typeof(double) || type == typeof(decimal))
            {
                return ((IComparable)x).CompareTo(y);
            }

            IComparer current = new NaturalSortComparer();
            return current.Compare(x, y);
        }
    }
}
