using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    /// <summary>
    ///     Enumerator class for enumerate the contents of an ObservableCompositeList.
    /// </summary>
    /// <remarks>
    ///     This class is specific to Objectif.
    /// </remarks>
    public class ObservableCompositeListEnumeratorExt : IEnumerator<ViewModel>
    {
        private readonly List<IList<ViewModel>> _containedLists;
        private readonly IList<ViewModel> _sortedList;
        private int _position = -1;

        /// <summary>
        /// When a sort function is given, all items are flattened and sorted once here, so later
        /// changes to the contained lists are not reflected in this enumerator.
        /// </summary>
        internal ObservableCompositeListEnumeratorExt(List<IList<ViewModel>> containedLists, Func<IEnumerable, IList> sortFunction)
        {
            _containedLists = containedLists;

            if (sortFunction != null)
            {
                _sortedList =
                    sortFunction(_containedLists.SelectMany(list => list.Cast<ViewModel>()))
                        .Cast<ViewModel>()
                        .ToList();
            }
        }

        /// <summary>
        /// Recomputed on every unsorted MoveNext from the live lists, so the count can change while
        /// enumeration is in progress.
        /// </summary>
        private long Length
        {
            get { return _containedLists.Aggregate(0, (count, c) => count + c.Count); }
        }

        #region IEnumerator<T> Members

        #region IDisposable Members

        public void Dispose()
        {
            // do nothing
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Returns false once the position passes the combined count; with no items the first call
        /// already returns false.
        /// </summary>
        public bool MoveNext()
        {
            _position++;

            return (_position < (_sortedList != null ? _sortedList.Count : Length));
        }

        public void Reset()
        {
            _position = -1;
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <returns>
        ///     The element in the collection at the current position of the enumerator.
        /// </returns>
        public ViewModel Current
        {
            get
            {
                if (_position == -1)
                    throw new InvalidOperationException();

                // Without sorting, the flat position is mapped to a list by subtracting each
                // list's count; with lists of 2 and 3 items, position 3 gives index 1 of the
                // second list.
                var pos = _position;

                if (_sortedList == null)
                {
                    foreach (var containedList in _containedLists)
                    {
                        if (pos >= containedList.Count)
                            pos -= containedList.Count;
                        else
                            return containedList[pos];
                    }
                }
                else
                {
                    return _sortedList[pos];
                }

                // Reached when the position lies past every contained list, which happens after
                // MoveNext has returned false.
                throw new InvalidOperationException();
            }
        }

        #endregion

        #endregion
    }
}
