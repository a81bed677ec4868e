using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public static class ObservableCollectionSortExtension
    {
        /// <summary>
        /// Wraps a Comparison delegate so it can be passed to OrderBy, which only accepts an
        /// IComparer.
        /// </summary>
        private class Comparer<T> : IComparer<T>
        {
            private readonly Comparison<T> _comparison;

            public Comparer(Comparison<T> comparison)
            {
                _comparison = comparison;
            }

            public int Compare(T x, T y)
            {
                return _comparison.Invoke(x, y);
            }
        }

        /// <summary>
        /// Sorts in place with Move, so the collection instance stays the same and raises a change
        /// notification for each move instead of a reset. OrderBy is stable, so equal items keep
        /// their relative order.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            Comparer<T> comparer = new Comparer<T>(comparison);

            List<T> sortedList = collection.OrderBy(x => x, comparer).ToList();
            for (int i = 0; i < sortedList.Count(); i++)
            {
                // Duplicates that compare equal by Equals could match an already placed copy.
                // Positions before i are already final, so the search starts at index i and
                // always finds the item there or later.
                int index = i;
                while (!EqualityComparer<T>.Default.Equals(collection[index], sortedList[i]))
                {
                    index++;
                }
                collection.Move(index, i);
            }
        }
    }
}
