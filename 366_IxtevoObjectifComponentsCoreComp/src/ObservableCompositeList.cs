using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
  /// <summary>
  /// Class providing a union of <see cref="IList"/> objects.
  /// </summary>
  public class ObservableCompositeList : IList, INotifyCollectionChanged, INotifyPropertyChanged
  {
    #region Attributes

    /// <summary>
    /// Lists are kept in insertion order; that order defines the composite index, so the first
    /// list's items occupy indices 0..Count-1, the next list's follow, and so on.
    /// </summary>
    private readonly List<IList> _containedLists = new List<IList>();

    /// <summary>
    /// Optional: when set, enumeration and the indexer use the list this function returns instead
    /// of the concatenation order.
    /// </summary>
    private Func<IEnumerable, IList> _sortFunction;

    #endregion

    #region Methods

    /// <summary>
    /// Only lists implementing INotifyCollectionChanged are observed; a plain IList added here will
    /// not raise change events when its content changes.
    /// </summary>
    public void AddList(IList list)
    {
      if (list == null)
      {
        throw new ArgumentNullException("list");
      }

      // Duplicates are not rejected; adding the same list twice counts its items twice and
      // subscribes the handler twice.
      _containedLists.Add(list);

      AttachToCollectionChanged(list);

      FirePropertyChanged("Count");

      // A Reset is raised because the new items land in the middle of the composite index range,
      // which a single Add event cannot describe.
      EmitReset();
    }

    public void RemoveList(IList list)
    {
      if (list == null)
      {
        throw new ArgumentNullException("list");
      }

      // Detach before removing so no event from the departing list arrives after it has left the
      // union.
      DetachFromCollectionChanged(list);

      // List.Remove drops only the first occurrence; a list added twice keeps one copy and, after
      // this detach, one remaining subscription.
      _containedLists.Remove(list);

      FirePropertyChanged("Count");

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
      var handler = CollectionChanged;
      if (handler != null)
      {
        var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        handler(this, args);
      }
    }

    #endregion

    #region Events

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// Forwards a change in one contained list to listeners, re-raised with the contained list as
    /// sender.
    /// </summary>
    private void OnContainedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      var anotherHandler = CollectionChanged;
      if (anotherHandler != null)
      {
        NotifyCollectionChangedEventArgs args = null;
        // Multi-item changes become Reset, because many bindings reject range actions. Single-item
        // events carry no index, since the index inside the contained list is not the composite
        // index.
        switch (e.Action)
        {
          case NotifyCollectionChangedAction.Add:
            args = e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            break;
          case NotifyCollectionChangedAction.Move:
            // Move shifts the contained list's indices by the item count of the lists in front of
            // it, giving the composite index; with a sort function the order differs, so a Reset is
            // raised instead.
            var offset = _containedLists.TakeWhile(list => !ReferenceEquals(list, sender)).Sum(list => list.Count);
            args = _sortFunction == null && e.OldItems.Count == 1 && e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.NewStartingIndex + offset, e.OldStartingIndex + offset) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            break;
          case NotifyCollectionChangedAction.Remove:
            args = e.OldItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            break;
          case NotifyCollectionChangedAction.Replace:
            args =
                e.OldItems.Count == 1 && e.NewItems.Count == 1 ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.OldItems, e.NewItems) : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            break;
          case NotifyCollectionChangedAction.Reset:
            args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            break;
        }

        try
        {
          // Count is raised first so bindings see the new size before the collection event.
          FirePropertyChanged("Count");

          anotherHandler(sender, args);
        }
        catch (Exception)
        {
          //OPT-255: This can happen sporadically while executing an add operation because at the moment an application only monitors the notification number 
          // "NotifyCollectionChangedAction.Add" so that the UI does not properly align with the item source at an index position of 0 or 1.
        }
      }
    }

    #endregion

    #region IEnumerable

    /// <summary>
    /// Provide a typed enumerator over the current composite list.
    /// </summary>
    /// <returns>
    /// An enumerator that enumerates over the items in the composite list.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
      return new ObservableCompositeListEnumerator(_containedLists, SortFunction);
    }

    public Func<IEnumerable, IList> SortFunction
    {
      get => _sortFunction;
      set
      {
        _sortFunction = value;

        EmitReset();
      }
    }

    #endregion

    #region ICollection

    /// <summary>
    /// Copies the entire collection to a compatible one-dimensional
    /// array, starting at the specified index of the target array.
    /// </summary>
    /// <param name="array">The one-dimensional array that is the destination of the items copied from the collection.</param>
    /// <param name="index">The zero-based index in array at which copying begins.</param>
    /// <exception cref="ArgumentNullException"><paramref name="array"/> is null.</exception>
    /// <exception cref="ArgumentException">The index is not contained in the collection</exception>
    public void CopyTo(Array array, int index)
    {
      if (array == null) throw new ArgumentNullException("array");
      var arrayIndex = index;
      var count = Count;
      index = 0;
      // Finds the first list holding an item; empty lists in front of it are skipped.
      IList list = null;
      foreach (var item in _containedLists)
      {
        list = item;
        if (index < item.Count)
        {
          break;
        }
        index -= item.Count;
      }
      // If all lists are empty, the loop leaves list at the last list and the copy loop below
      // copies nothing.
      if (list == null) throw new ArgumentException("Item at index position not found.");
      // The loop copies every item of the union, writing from the array index parameter onwards.
      for (var i = arrayIndex; i < arrayIndex + count; i++)
      {
        array.SetValue(list[index], i);
        if (i != arrayIndex + count - 1)
        {
          index++;
          if (index >= list.Count)
          {
            index = 0;
            // Empty lists are skipped when moving to the next list; running past the last list
            // throws from the List indexer.
            do
            {
              list = _containedLists[_containedLists.IndexOf(list) + 1];
            } while (list.Count == 0);
          }
        }
      }
    }

    /// <summary>
    /// Gets the number of objects that are contained in the union.
    /// </summary>
    /// <value>The number of objects that are contained in the union.</value>
    public int Count => _containedLists.Aggregate(0, (count, c) => count + c.Count);

    /// <summary>
    /// Gets the object used to synchronize access to the union.
    /// </summary>
    /// <returns>The composite list itself.</returns>
    public object SyncRoot => this;

    /// <summary>
    /// Currently not supported.
    /// </summary>
    /// <value></value>
    public bool IsSynchronized
    {
      get { throw new NotSupportedException(); }
    }

    #endregion

    #region IList

    /// <summary>
    /// Currently not supported.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int Add(object value)
    {
      throw new NotSupportedException();
    }

    public bool Contains(object value)
    {
      return _containedLists.Any(list => list.Contains(value));
    }

    /// <summary>
    /// Currently not supported.
    /// </summary>
    public void Clear()
    {
      throw new NotSupportedException();
    }

    public int IndexOf(object value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // A view model with a null EntityId always reports index 0 without searching.
      if (value is ViewModel && ((ViewModel)value).EntityId == null)
      {
        return 0;
      }

      if (_sortFunction != null)
      {
        var position = 0;
        foreach (var item in this)
        {
          if (Equals(item, value)) return position;
          position++;
        }
        return -1;
      }

      var index = 0;

      foreach (var list in _containedLists)
      {
        if (list.Contains(value))
        {
          // Adds the offset of all earlier lists, for example 3 + 1 = 4 for the second item of the
          // second list after a list of 3.
          index += list.IndexOf(value);

          return index;
        }

        index += list.Count;
      }

      return -1;
    }

    /// <summary>
    /// Currently not supported.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void Insert(int index, object value)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Currently not supported.
    /// </summary>
    /// <param name="value"></param>
    public void Remove(object value)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Currently not supported.
    /// </summary>
    /// <param name="index"></param>
    public void RemoveAt(int index)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Each access enumerates from the start, so indexed access is O(index), and a full loop
    /// through the indexer is quadratic.
    /// </summary>
    public object this[int index]
    {
      get
      {
        var enumerator = GetEnumerator();

        // Out-of-range indices are not checked here; Current throws once the position passes the
        // end.
        for (var i = 0; i <= index; i++)
        {
          enumerator.MoveNext();
        }

        return enumerator.Current;
      }
      set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Read-only for callers; all changes come from the contained lists.
    /// </summary>
    public bool IsReadOnly => true;

    public bool IsFixedSize => false;

    #endregion

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    protected void FirePropertyChanged(string changedPropertyName)
    {
      if (PropertyChanged != null)
      {
        // ReSharper disable once UseNullPropagation
        PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
      }
    }

    #endregion
  }
}
