using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    /// <summary>
    /// Comparer that allows multiple sort parameters to be used.
    /// Separates the sort parameter by pipe (|).
    /// x is an object from which sort parameters will be taken.
    /// </summary>
    public class MultiSortComparer : IComparer<object>, IComparer
    {
        private readonly string[] _parameters;

        public MultiSortComparer(string sortingParameter)
        {
            // An empty parameter string yields one empty name. No property matches it, so all
            // items compare as equal.
            _parameters = sortingParameter?.Split('|') ?? new string[0];
        }

        public int Compare(object x, object y)
        {
            foreach (var param in _parameters)
            {
                var result = 0;
                PropertyInfo pi = x.GetType().GetProperty(param);
                PropertyInfo pi2 = y.GetType().GetProperty(param);

                if (pi == null && pi2 == null)
                {
                    continue;
                }

                // An item that lacks the property sorts before an item that has it.
                if (pi == null)
                {
                    return -1;
                }

                if (pi2 == null)
                {
                    return 1;
                }

                object piX = pi.GetValue(x, null);
                object piY = pi2.GetValue(y, null);

                if (piX is IComparable)
                {
                    result = ((IComparable)piX).CompareTo(piY);
                }
                else if (piY is IComparable)
                {
                    // When only y's value is comparable, the result is taken from y's side and is
                    // negated, so it has the same sign as x.CompareTo(y).
                    result = -Math.Sign(((IComparable)piY).CompareTo(piX));
                }

                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }
}
