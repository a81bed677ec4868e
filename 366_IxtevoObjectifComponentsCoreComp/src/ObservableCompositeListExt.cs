/*
 * Presents several view-model lists as one read-only logical list whose changes can be observed.
 * Items are numbered by joining the contained lists in the order they were added, or by the order
 * an optional SortFunction returns. AddList, RemoveList and Replace change the set of lists, and
 * each of them raises a Count property change plus a Reset. When a contained list raises
 * CollectionChanged, OnContainedCollectionChanged turns it into an event for this list, using
 * GetOffsetOf to shift indices and falling back to Reset for multi-item or unmappable changes.
 * Reading goes through ObservableCompositeListEnumeratorExt, which the indexer, both CopyTo
 * overloads and the sorted IndexOf all walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    /// <summary>
    ///     Composite class for representing several lists in one logical list.
    /// </summary>
    /// <remarks>
    ///     This class is specific to Objectif.
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ObservableCompositeListExt : IList<ViewModel>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Lists in the order AddList received them. An item's unsorted position is the sum of the
        /// counts of the lists before its own, plus its index inside that list.
        /// </summary>
        private readonly List<IList<ViewModel>> _containedLists = new List<IList<ViewModel>>();
        /// <summary>
        /// When non-null, this is applied to the flattened items each time an enumerator is
        /// created. The sorted result is a snapshot, so later changes to the contained lists are
        /// not seen by that enumerator.
        /// </summary>
        private Func<IEnumerable, IList> _sortFunction;

        /// <summary>
        ///     Adds a list.
        /// </summary>
        /// <param name="list">List to be added to the lists.</param>
        /// <remarks>The new list is not copied, but all of its modifications are reflected in this composite list.</remarks>
        public void AddList(IList<ViewModel> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            // The same list may be added twice. It then appears twice in the union, and its
            // handler is attached twice, so each of its changes is forwarded twice.
            _containedLists.Add(list);
            // Only lists that implement INotifyCollectionChanged get a handler. A plain list still
            // counts in the union, but its changes raise no events here.
            AttachToCollectionChanged(list);
            FirePropertyChanged("Count");
            // A whole list arriving at once is signalled as a Reset, so bound views re-read the
            // full union rather than a per-item change.
            EmitReset();
        }

        /// <summary>
        ///     Removes a list.
        /// </summary>
        /// <param name="list">List to be removed from the lists.</param>
        public void RemoveList(IList<ViewModel> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            // Detaching first means no change from the list can be forwarded after it leaves;
            // removing a handler that was never attached does nothing. List.Remove drops only the
            // first matching entry, so a list added twice stays once. An absent list is left out
            // silently, but Count and Reset are still raised.
            DetachFromCollectionChanged(list);
            _containedLists.Remove(list);
            FirePropertyChanged("Count");
            EmitReset();
        }

        public void Replace(IList<ViewModel> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            // ToList takes a copy because RemoveList changes _containedLists, and changing a List
            // during its own foreach would throw InvalidOperationException. With n lists held,
            // Replace raises n + 1 Resets: one per removal and one for the add.
            foreach (var containedList in _containedLists.ToList())
            {
                RemoveList(containedList);
            }
            AddList(list);
        }

        private void DetachFromCollectionChanged(IList<ViewModel> list)
        {
            var notifyList = list as INotifyCollectionChanged;
            if (notifyList != null)
                notifyList.CollectionChanged -= OnContainedCollectionChanged;
        }

        private void AttachToCollectionChanged(IList<ViewModel> list)
        {
            var notifyList = list as INotifyCollectionChanged;
            if (notifyList != null)
                notifyList.CollectionChanged += OnContainedCollectionChanged;
        }

        /// <summary>
        /// Sums the counts of the lists that come before the one that is the same reference as
        /// list. Example: with counts 3 and 5 and the second list as sender, the offset is 3. If
        /// list is not contained, the total of all counts is returned.
        /// </summary>
        private int GetOffsetOf(object list)
        {
            var offset = 0;
            foreach (var containedList in _containedLists)
            {
                if (ReferenceEquals(containedList, list))
                    return offset;
                offset += containedList.Count;
            }
            return offset;
        }

        /// <summary>
        /// Public, so callers can force bound views to re-read the whole list. The handler is
        /// copied to a local before the null check, so a subscriber leaving between the check and
        /// the call cannot make it null.
        /// </summary>
        public void EmitReset()
        {
            var eh = CollectionChanged;
            if (eh != null)
            {
                var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                eh(this, e);
            }
        }

        /// <summary>
        /// Translates one contained-list event into one event for this list. Single-item Add,
        /// Remove and Replace are forwarded with their items but without a position. Any of them
        /// with more than one item becomes a Reset, and so does a Reset.
        /// </summary>
        private void OnContainedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;

            if (handler != null)
            {
                NotifyCollectionChangedEventArgs args = null;

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        args = e.NewItems.Count == 1
                            ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems)
                            : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;

                    case NotifyCollectionChangedAction.Move:
                        // Move is the only case that keeps indices, shifted by the list's offset.
                        // With offset 3, a move from 1 to 4 inside the second list is reported as
                        // 4 to 7. With a SortFunction set, inner positions do not match the sorted
                        // order, so a Reset is sent instead.
                        var offset = GetOffsetOf(sender);
                        args = SortFunction == null && e.OldItems.Count == 1 && e.NewItems.Count == 1
                            ? new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex + offset, e.OldStartingIndex + offset)
                            : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        args = e.OldItems.Count == 1
                            ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems)
                            : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        args = e.OldItems.Count == 1 && e.NewItems.Count == 1
                            ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.OldItems, e.NewItems)
                            : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                        break;
                }

                try
                {
                    // Count is announced before the collection event, so a listener that reads
                    // Count while handling the collection event already sees the new total.
                    FirePropertyChanged("Count");
                    handler(sender, args);
                }
                catch (Exception)
                {
                }
            }
        }

        #region IList Members

        /// <summary>
        /// Each call builds a fresh enumerator over the live lists. With a SortFunction set, the
        /// sort runs right here, once per enumeration.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new ObservableCompositeListEnumeratorExt(_containedLists, SortFunction);
        }

        public Func<IEnumerable, IList> SortFunction 
        { 
            get { return _sortFunction; }
            // Every assignment raises a Reset, even when the same function is assigned again.
            // Setting null returns to the joined order.
            set
            {
                _sortFunction = value;
                EmitReset();
            }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Same enumerator as the non-generic GetEnumerator. The casts to
        /// IEnumerable&lt;ViewModel&gt; used inside this class come here.
        /// </summary>
        IEnumerator<ViewModel> IEnumerable<ViewModel>.GetEnumerator()
        {
            return new ObservableCompositeListEnumeratorExt(_containedLists, SortFunction);
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Items are written in enumeration order, so with a SortFunction set the array receives
        /// the sorted order.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // Copies every item of the union, writing from the array index parameter onwards.
            foreach (var item in (IEnumerable<ViewModel>)this)
                array.SetValue(item, index++);
        }

        public bool Remove(ViewModel item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sums the live counts of all contained lists. SortFunction is not applied, so Count
        /// matches the sorted view only when the function returns every item.
        /// </summary>
        public int Count
        {
            get { return _containedLists.Aggregate(0, (count, c) => count + c.Count); }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IList Members

        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ICollection<T> Members


        public void Add(ViewModel item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes from arrayIndex onwards in enumeration order. An array with too little room
        /// throws IndexOutOfRangeException partway, after the earlier items were already written.
        /// </summary>
        public void CopyTo(ViewModel[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            foreach (var item in (IEnumerable<ViewModel>)this)
                array[arrayIndex++] = item;
        }

        public bool Contains(ViewModel value)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public int IndexOf(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // added check to fix ModuleCollaboration issue with invitations without user profile selected
            if (value is ViewModel && ((ViewModel)value).EntityId == null)
            {
                return 0;
            }
            // With a SortFunction, this walks a freshly sorted enumeration and compares with
            // Equals. Each call therefore costs a full sort plus a scan.
            if (SortFunction != null)
            {
                var position = 0;
                foreach (var sortedItem in (IEnumerable<ViewModel>)this)
                {
                    if (Equals(sortedItem, value))
                        return position;
                    position++;
                }
                return -1;
            }

            var i = 0;
            // The foreach casts each contained list to the non-generic IList, so every contained
            // list must also implement IList or this throws InvalidCastException. Example: with
            // lists [a, b] and [c, d, e], searching for d misses the first list and adds 2, then
            // the second list gives 1, for a result of 3.
            foreach (IList list in _containedLists)
            {
                if (list.Contains(value))
                {
                    i += list.IndexOf(value);
                    return i;
                }
                // only increase if not found
                i += list.Count;
            }
            return -1;
        }

        /// <summary>
        ///     Gets the index of the first contained list that contains a given item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>The index of item if item it is found in any of contained lists otherwise, -1.</returns>
        /// <remarks>
        ///     The method searches in all contained lists until it finds the first match. It returns the index of the item if
        ///     the item is  found and -1 if the item is absent.
        /// </remarks>
        public int IndexOf(ViewModel item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // added check to fix ModuleCollaboration issue with invitations without user profile selected
            if (item.EntityId== null)
            {
                return 0;
            }
            if (SortFunction != null)
            {
                var position = 0;
                foreach (var sortedItem in (IEnumerable<ViewModel>)this)
                {
                    if (Equals(sortedItem, item))
                        return position;
                    position++;
                }
                return -1;
            }
            // Same search as IndexOf(object), but through IList<ViewModel>, so no non-generic cast
            // happens. Contains and IndexOf use each list's own equality.
            var i = 0;
            foreach (var list in _containedLists)
            {
                if (list.Contains(item))
                {
                    i += list.IndexOf(item);
                    return i;
                }
                // only increase if not found
                i += list.Count;
            }
            return -1;
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, ViewModel item)
        {
            throw new NotImplementedException();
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
        /// Walks a new enumerator index + 1 steps, so each read costs O(index), plus a full sort
        /// when a SortFunction is set. Index 0 needs one MoveNext. A negative index leaves the
        /// enumerator before the first item, so Current throws InvalidOperationException. An index
        /// past the end also throws from Current.
        /// </summary>
        public ViewModel this[int index]
        {
            get
            {
                var enumerator = ((IEnumerable<ViewModel>)this).GetEnumerator();
                for (var i = 0; i <= index; i++)
                    enumerator.MoveNext();
                return enumerator.Current;
            }
            set { throw new NotSupportedException(); }
        }


        /// <summary>
        /// Reported as read-only because the item-changing members here (Add, Insert, Remove,
        /// RemoveAt, Clear and the indexer setter) all throw. Changes go through the contained
        /// lists.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }


        #endregion

        #region IList<T> Members
        /// <summary>
        ///     Determines whether this list is fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region INotifyCollectionChanged Members

        // This is necessary in order to support two-way binding within WPF.
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Within this class, this is raised only for "Count": by AddList, by RemoveList and by
        /// each forwarded contained-list change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes a clone of the delegate, whose invocation list is fixed when it is cloned, with
        /// this list as the sender.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
                ((PropertyChangedEventHandler)PropertyChanged.Clone()).Invoke(this,
                    new PropertyChangedEventArgs(changedPropertyName));
        }

        #endregion
    }
}
