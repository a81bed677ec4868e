/*
 * Walks several lists as one sequence through a single position counter. MoveNext compares the
 * position with the total count, recomputed on every call. Current maps the position to a list and
 * an index on every read. The constructor stores the list-of-lists reference it is given, so
 * changes to the contained lists during enumeration show up instead of being detected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// This class enumerates a list of lists.
    /// </summary>
    public class DiagramElementListEnumerator : IEnumerator
    {
        #region private member variables

        private readonly List<IList> _containedLists;
        /// <summary>
        /// -1 means before the first element; MoveNext moves it to 0.
        /// </summary>
        private int _position = -1; // iteration have not started yet

        #endregion

        #region constructor

        internal DiagramElementListEnumerator(List<IList> containedLists)
        {
            _containedLists = containedLists;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Sum of all contained list counts, taken fresh on each access.
        /// </summary>
        private long Length
        {
            get
            {
                return _containedLists.Aggregate(0, (count, c) => count += c.Count);
            }
        }

        #endregion

        #region public members

        #region IEnumerator Members

        public bool MoveNext()
        {
            _position++;

            // Empty or absent lists add nothing, so with all lists empty the first MoveNext
            // returns false.
            return (_position < Length);
        }

        public void Reset()
        {
            _position = -1;
        }

        public object Current
        {
            get
            {
                // Reading Current before MoveNext throws.
                if (_position == -1)
                {
                    throw new System.InvalidOperationException();
                }

                // accumulate until the list with the item is found
                var index = _position;
                // Example with sizes 2, 0 and 3 at position 3: the first list leaves index 1, the
                // empty one leaves 1, and the third returns its item at 1.
                foreach (var list in _containedLists)
                {
                    if (index >= list.Count)
                    {
                        index -= list.Count;
                        continue;
                    }
                    return list[index];
                }
                // Reached when the position is past the end, e.g. after MoveNext returned false.
                throw new System.InvalidOperationException();
            }
        }
        #endregion
        #endregion
    }
}
