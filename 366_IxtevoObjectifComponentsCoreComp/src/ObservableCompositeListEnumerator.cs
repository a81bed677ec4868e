/*
 * Steps through several lists as one sequence, either in list order or in the order of a single
 * list that the sort function builds at construction from all items cast to ViewModel. The
 * position starts at -1; MoveNext advances it and checks it against the sorted list's count or the
 * lists' current total, and Current maps the position to an item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
  public class ObservableCompositeListEnumerator : IEnumerator
  {
    private readonly List<IList> _containedLists;

    private readonly IList _sortedList;

    internal ObservableCompositeListEnumerator(List<IList> containedLists, Func<IEnumerable, IList> sortFunction)
    {
      _containedLists = containedLists;

      if (sortFunction != null)
      {
        _sortedList = sortFunction(containedLists.SelectMany(list => list.Cast<ViewModel>()));
      }
    }

    private long Length => _containedLists.Aggregate(0, (count, c) => count + c.Count);

    #region IEnumerator Members

    public bool MoveNext()
    {
      ++_position;
      return (_position < (_sortedList != null ? _sortedList.Count : Length));
    }

    public void Reset()
    {
      _position = -1;
    }

    public object Current
    {
      get
      {
        if (_position == -1) throw new InvalidOperationException();
        var position = _position;
        if (_sortedList == null)
        {
          foreach (var list in _containedLists)
          {
            // Each list before the target reduces the position by its count: with lists of 2 and 3
            // items, position 3 becomes 1 and item 1 of the second list is returned.
            if (position >= list.Count)
            {
              // The indexed list does not contain item with desired index
              position -= list.Count;
            }
            else
            {
              // Found list with desired item
              return list[position];
            }
          }
        }
        else
        {
          // The sorted snapshot is taken once at construction, and MoveNext bounds use its count.
          return _sortedList[position];
        }

        throw new InvalidOperationException();
      }
    }
    #endregion

    private int _position = -1;
  }
}
