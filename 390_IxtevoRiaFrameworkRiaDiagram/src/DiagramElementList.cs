using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// This list implementation outputs a list of child elements from contained lists.
    /// Elements can be added via AddList and RemoveList, two possible ways for editing the
    /// list of child items in XAML (use it as a content or create it as a collection resource).
    /// </summary>
    public class DiagramElementList : IList, INotifyCollectionChanged
    {
        #region private collection members

        /// <summary>
        /// Order of the contained lists fixes the continuous index: items of an earlier list always
        /// come before those of a later one.
        /// </summary>
        private readonly List<IList> _containedLists = new List<IList>();

        #endregion
        #region public methods

        public void AddList(IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            _containedLists.Add(list);

            // Only lists implementing INotifyCollectionChanged forward their changes; other lists
            // are picked up only through the Reset sent below.
            AttachToCollectionChanged(list);

            // A Reset is raised because the new items land somewhere inside the joined index
            // range, not just at the end.
            EmitReset();
        }

        public void RemoveList(IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // Detaching first stops the removed list from reaching subscribers after it is gone.
            // Removing a list that was never added still raises a Reset.
            DetachFromCollectionChanged(list);

            _containedLists.Remove(list);

            EmitReset();
        }

        private void DetachFromCollectionChanged(IList list)
        {
            if (list is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)list).CollectionChanged -= OnContainedCollectionChanged;
            }
        }

        private void AttachToCollectionChanged(IList list)
        {
            if (list is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)list).CollectionChanged += OnContainedCollectionChanged;
            }
        }

        public void EmitReset()
        {
            var eventHandler = CollectionChanged;
            if (eventHandler != null)
            {
                var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// Forwards a contained list's change. Single-item changes pass through with their items;
        /// a Move's indexes are shifted into the joined list. Multi-item changes become Reset, since many
        /// WPF views reject range actions.
        /// </summary>
        private void OnContainedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var eventHandler = CollectionChanged;
            if (eventHandler != null)
            {
                NotifyCollectionChangedEventArgs args = null;
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        args = e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // The indexes forwarded here are shifted by the counts of the lists before
                        // the contained list, giving positions in this joined list.
                        var moveOffset = _containedLists.TakeWhile(l => !ReferenceEquals(l, sender)).Sum(l => l.Count);
                        args = e.OldItems.Count == 1 && e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, e.NewItems, e.NewStartingIndex + moveOffset, e.OldStartingIndex + moveOffset) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        args = e.OldItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        args = e.OldItems.Count == 1 && e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.OldItems, e.NewItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                }
                // Exceptions from subscribers are swallowed so that one failing listener does not
                // break the change in the contained list.
                try
                {
                    // The sender passed on is the contained list, not this list.
                    eventHandler(sender, args);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new DiagramElementListEnumerator(_containedLists);
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies all items of the joined list into the target array, starting at array position
        /// index.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            var offset = index;
            var count = Count;
            index = 0;

            // skip collections to the last index
            IList list = null;
            // Walks forward through the lists until index falls inside one. Example: with lists of
            // 2 and 3 items, index 3 ends in the second list at local index 1.
            foreach (var c in _containedLists)
            {
                list = c;
                if (index < c.Count)
                {
                    break;
                }
                index -= c.Count;
            }
            // Null only when there are no contained lists at all.
            if (list == null)
            {
                throw new ArgumentException("Item at index position not found.");
            }

            // copy item from target index and go on copying adding items from
            // the container lists
            for (int i = 0; i < count; i++)
            {
                array.SetValue(list[index], offset + i);

                // Do not move to the next list if this is the last
                // element to be copied
                if (i != count - 1)
                {
                    index++;
                    if (index >= list.Count)
                    {
                        // move to the next list, skip empty lists
                        index = 0;
                        // Finds the next non-empty list by searching for the current one, so a
                        // list added twice restarts from its first occurrence.
                        do
                        {
                            list = _containedLists[_containedLists.IndexOf(list) + 1];
                        } while (list.Count == 0);
                    }
                }
            }
        }
        public int Count
        {
            get
            {
                // Count is computed again on each call; it is a sum over all contained lists, e.g.
                // 2 + 0 + 3 = 5.
                return _containedLists.Aggregate(0, (count, c) => count += c.Count);
            }
        }
        public object SyncRoot
        {
            get
            {
                return this;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Supports XAML collection syntax: only a CollectionContainer that wraps an IList is
        /// accepted, and it is added as a whole contained list.
        /// </summary>
        public int Add(object value)
        {
            if (value is CollectionContainer)
            {
                var sourceList = ((CollectionContainer)value).Collection as IList;
                if (sourceList != null)
                {
                    AddList(sourceList);
                    // Returns the new total count, not the position of an added item.
                    return Count;
                }
            }
            throw new NotSupportedException();
        }

        public bool Contains(object value)
        {
            return _containedLists.Any(list => list.Contains(value));
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the first match in list order. The position is offset by the counts of the
        /// earlier lists, e.g. position 1 in the second list after a list of 2 gives 3.
        /// </summary>
        public int IndexOf(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // accumulate until the list with the item is found
            var index = 0;
            foreach(var list in _containedLists)
            {
                if (list.Contains(value))
                {
                    index += list.IndexOf(value);
                    return index;
                }
                index += list.Count;
            }
            return -1;
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Iterates through lists and fetches the element at the continuous index 
        /// (index within concatenated lists).
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object this[int index]
        {
            // A negative index is returned by the first list's own indexer instead of raising an
            // out-of-range error here.
            get
            {
                foreach (var list in _containedLists)
                {
                    if (index >= list.Count)
                    {
                        index -= list.Count;
                        continue;
                    }
                    return list[index];
                }
                throw new ArgumentOutOfRangeException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true; // writing not supported
            }
        }

        public bool IsFixedSize
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region INotifyCollectionChanged Members
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion
    }
}
