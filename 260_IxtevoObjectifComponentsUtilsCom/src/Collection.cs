/*
 * Keeps items under unique string keys and returns them either by key or by 1-based position.
 * Positions follow insertion order, or, when Sorted is set, the order of the sort key passed to
 * each Add. m_mapContent holds the items, m_vecKeys records insertion order, m_setKeys answers
 * duplicate and existence checks, and one of m_vecStringSort or m_vecIntegerSort holds the sort
 * entries. Add and Remove mark the order as stale through m_bCurrentlySorted, and positional reads
 * sort lazily before they read. Sorted and Referencing can only be set while the collection is
 * empty, so set them before the first Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL { 

/// <summary>
/// None keeps insertion order; Ascending and Descending order positions by the sort key given to
/// each Add.
/// </summary>
public enum SortMode { None, Ascending, Descending };

public interface ICollection
{
    void Add(object pi_vItem);
    void Add(object pi_vItem, string pi_sIndexKey);
    void Add(object pi_vItem, string pi_sIndexKey, object pi_vSortKey);
    int Count { get; }
    void Remove(object pi_vIndexKey);
    string Key(int pi_lIndex);
    bool Referencing { get; set; }
    SortMode Sorted { get; set; }
    void Clear();
    bool Exists(string pi_sIndexKey);
    object Item(object pi_vIndexKey);
    /// <summary>
    /// Yields the items in current position order.
    /// </summary>
    IEnumerable<Object> _NewEnum { get; }
    /// <summary>
    /// Returns the concrete enumerator, so a foreach over an ICollection walks positions 1..Count.
    /// </summary>
    Collection.CollectionEnumerator GetEnumerator();
}


public class Collection : ICollection
{
    /// <summary>
    /// The enumerator reads through Item, so a sorted collection is walked in sorted order.
    /// </summary>
    public CollectionEnumerator GetEnumerator()
    {
        return new CollectionEnumerator(this);
    }
    /// <summary>
    /// Maps index key to item; its Count is the collection's Count.
    /// </summary>
    private Dictionary<string, Object> m_mapContent = new Dictionary<string, Object>();

    /// <summary>
    /// Keys in insertion order; in unsorted mode position n reads entry n - 1.
    /// </summary>
    private List<string> m_vecKeys = new List<string>();
    private HashSet<string> m_setKeys = new HashSet<string>(); // Keys are checked with a HashSet instead of a linear search
    private bool m_bReferencing;
    private SortMode m_eSorted;
    /// <summary>
    /// The type of the sort keys is fixed by the first sorted Add. Using the other type afterwards
    /// throws, and Clear does not reset it.
    /// </summary>
    private enum SortDataType { None, Integer, String };
    private SortDataType m_eSortDataType;
    /// <summary>
    /// Set to false after any Add or Remove; a positional reader that finds it false calls Sort,
    /// which sets it back to true.
    /// </summary>
    private bool m_bCurrentlySorted;
    /// <summary>
    /// Pairs each sort key with its index key; only the list that matches m_eSortDataType is
    /// filled.
    /// </summary>
    private List<SortStringEntry> m_vecStringSort = new List<SortStringEntry>();
    private List<SortIntegerEntry> m_vecIntegerSort = new List<SortIntegerEntry>();
    /// <summary>
    /// Buffer reused by _NewEnum; every read of that property clears and refills this same list.
    /// </summary>
    private List<Object> m_vecEnum = new List<Object>();

    /// <summary>
    /// A new collection is referencing, unsorted and has no sort key type yet.
    /// </summary>
    public Collection()
    {
        m_bReferencing = true;
        m_eSorted = SortMode.None;
        m_eSortDataType = SortDataType.None;
        m_bCurrentlySorted = false;
    }

    public void Add(Object pi_vItem)
    {
        Add(pi_vItem, null);
    }

    /// <summary>
    /// Passes a null sort key, so this overload also works only while Sorted is None.
    /// </summary>
    public void Add(Object pi_vItem, string pi_sIndexKey)
    {
        Add(pi_vItem, pi_sIndexKey, null);
    }

    public void Add(Object pi_vItem, string pi_sIndexKey, Object pi_vSortKey)
    {
        // This check runs before anything is stored, so a rejected call leaves the collection
        // unchanged.
        if (m_eSorted != SortMode.None && pi_vSortKey == null)
        {
            throw new ArgumentException("pi_vSortKey must not be null, if SortMode is not equal to None.");
        }

        string lIndexKey;
        object lItem;

        // A null or empty key is replaced by the first free "##n", counting n from 1. With "##1"
        // and "##2" present the new key is "##3"; after "##1" is removed, the next generated key
        // is "##1" again.
        if (string.IsNullOrEmpty(pi_sIndexKey))
        {
            // auto-generate key
            int i = 0;
            do
            {
                i++;
                lIndexKey = "##" + i;

            } while (m_setKeys.Contains(lIndexKey));
        }
        else
        {
            lIndexKey = pi_sIndexKey;

            // Explicit keys are compared case-sensitively through the HashSet, so "A" and "a" are
            // different keys. A duplicate throws before anything is stored.
            if (m_setKeys.Contains(lIndexKey))
            {
                throw new ArgumentException("pi_sIndexKey already exists.");
            }
        }

        lItem = pi_vItem;

        m_mapContent.Add(lIndexKey, lItem);
        m_vecKeys.Add(lIndexKey);
        m_setKeys.Add(lIndexKey);

        // In sorted mode only string, short, int or long sort keys are accepted.
        if (m_eSorted != SortMode.None)
        {
            if (pi_vSortKey is string)
            {
                // Empty string sort keys are rejected just like null ones.
                if (String.IsNullOrEmpty((string)pi_vSortKey))
                {
                    throw new ArgumentException("pi_vSortKey must not be null or empty.");
                }
                else if (m_eSortDataType != SortDataType.None && m_eSortDataType != SortDataType.String)
                {
                    throw new ArgumentException("SortDataType is neither String nor None.");
                }
                else
                {
                    m_eSortDataType = SortDataType.String;
                    string lsSortKey = (string)pi_vSortKey;
                    m_vecStringSort.Add(new SortStringEntry(lsSortKey, lIndexKey));
                }
            }
            else if (pi_vSortKey is short || pi_vSortKey is int || pi_vSortKey is long)
            {
                if (m_eSortDataType != SortDataType.None && m_eSortDataType != SortDataType.Integer)
                {
                    throw new ArgumentException("SortDataType is neither Integer nor None.");
                }
                else
                {
                    m_eSortDataType = SortDataType.Integer;
                    // Short, int and long sort keys are all stored as int entries.
                    var liSortKey = (int)(pi_vSortKey is long ? (long)pi_vSortKey : (pi_vSortKey is int ? (int)pi_vSortKey : (short)pi_vSortKey));
					m_vecIntegerSort.Add(new SortIntegerEntry(liSortKey, lIndexKey));
                }
            }
            else
            {
                throw new ArgumentException("pi_vSortKey must be of type string, short or int.");
            }
        }

        // Any Add invalidates the sorted order; the next positional read sorts again.
        m_bCurrentlySorted = false;
    }

    public int Count
    {
        get
        {
            return m_mapContent.Count;
        }
    }

    /// <summary>
    /// A string argument is looked up as a key, and a missing key raises KeyNotFoundException from
    /// the dictionary. A short, int or long argument is a 1-based position in the current order.
    /// Any other type, including null, reaches the final throw.
    /// </summary>
    public Object Item(Object pi_vIndexKey)
    {
        if (pi_vIndexKey is string)
        {
            if (String.IsNullOrEmpty((string)pi_vIndexKey))
            {
                throw new ArgumentException("pi_vIndexKey must not be null or empty.");
            }
            else
            {
                string psIndexKey = (string)pi_vIndexKey;
                return m_mapContent[psIndexKey];
            }
        }
        else if (pi_vIndexKey is short || pi_vIndexKey is int || pi_vIndexKey is long)
        {
            int liIndex = (int)(pi_vIndexKey is long ? (long)pi_vIndexKey : (pi_vIndexKey is int ? (int)pi_vIndexKey : (short)pi_vIndexKey));
            // Valid positions are 1..Count; both 0 and Count+1 throw.
            if (1 <= liIndex && liIndex <= m_mapContent.Count)
            {
                // Example: Sorted = Ascending, then Add(a, "k1", 3) and Add(b, "k2", 1). Item(1)
                // sorts the entries to [1→k2, 3→k1] and returns b.
                if (m_eSorted != SortMode.None)
                {
                    if (!m_bCurrentlySorted)
                    {
                        Sort();
                    }

                    if (m_eSortDataType == SortDataType.String)
                    {
                        return m_mapContent[m_vecStringSort[liIndex - 1].Key()];
                    }
                    else if (m_eSortDataType == SortDataType.Integer)
                    {
                        return m_mapContent[m_vecIntegerSort[liIndex - 1].Key()];
                    }
                    else
                    {
                        throw new Exception("Invalid SortDataType.");
                    }
                }
                else
                {
                    // In unsorted mode position 1 is the earliest added key that is still present.
                    string psIndexKey = m_vecKeys[liIndex - 1];
                    return m_mapContent[psIndexKey];

                }
            }
            else
            {
                throw new ArgumentException("Index must be in the range 1..Count.");
            }

        }
        throw new ArgumentException("pi_vIndexKey must be of type string, short or int.");
    }

    /// <summary>
    /// Accepts the same string key or 1-based position as Item and resolves a position to a key the
    /// same way. It then removes the entry from the map, the key set and, when sorted, the sort
    /// list, and updates the insertion-order list.
    /// </summary>
    public void Remove(Object pi_vIndexKey)
    {
        string sIndexKey;
        // -1 marks removal by key; a positional call overwrites it with the position.
        int liIndex = -1;

        // An unknown string key is not caught here. The dictionary lookup below throws
        // KeyNotFoundException before anything is removed.
        if (pi_vIndexKey is string)
        {
            if (String.IsNullOrEmpty((string)pi_vIndexKey))
            {
                throw new ArgumentException("pi_vIndexKey must not be null or empty.");
            }
            else
            {
                sIndexKey = (string)pi_vIndexKey;
            }
        }
        else if (pi_vIndexKey is short || pi_vIndexKey is int || pi_vIndexKey is long)
        {
            liIndex = (int)(pi_vIndexKey is long ? (long)pi_vIndexKey : (pi_vIndexKey is int ? (int)pi_vIndexKey : (short)pi_vIndexKey));
            if (1 <= liIndex && liIndex <= m_mapContent.Count)
            {
                if (m_eSorted != SortMode.None)
                {
                    if (!m_bCurrentlySorted)
                    {
                        Sort();
                    }

                    if (m_eSortDataType == SortDataType.String)
                    {
                        sIndexKey = m_vecStringSort[liIndex - 1].Key();
                    }
                    else if (m_eSortDataType == SortDataType.Integer)
                    {
                        sIndexKey = m_vecIntegerSort[liIndex - 1].Key();
                    }
                    else
                    {
                        throw new Exception("Invalid SortDataType.");
                    }
                }
                else
                {
                    sIndexKey = m_vecKeys[liIndex - 1];
                }
            }
            else
            {
                throw new ArgumentException("Index must be in the range 1..Count.");
            }
        }
        else
        {
            throw new ArgumentException("pi_vIndexKey must be of type string, short or int.");
        }

        /* VERIFY KEY */
        Object lItem = m_mapContent[sIndexKey];

        /* REMOVE */
        m_mapContent.Remove(sIndexKey);

        if (liIndex != -1)
        {
            m_vecKeys.RemoveAt(liIndex - 1);
        }
        else if (m_vecKeys.Contains(sIndexKey))
        {
            // Delete the corresponding entry in m_vecKeys.
            m_vecKeys.Remove(sIndexKey);
        }

        // Removing the corresponding key from HashSet m_setKeys.
        if (m_setKeys.Contains(sIndexKey))
        {
            m_setKeys.Remove(sIndexKey);
        }

        // Finds the sort entry by a linear scan over the index keys; removing it keeps the other
        // entries in their relative order.
        if (m_eSorted != SortMode.None)
        {
            bool lbFound = false;
            if (m_eSortDataType == SortDataType.String)
            {
                for (int i = 0; i != m_vecStringSort.Count; i++)
                {
                    if (m_vecStringSort[i].Key() == sIndexKey)
                    {
                        lbFound = true;
                        m_vecStringSort.RemoveAt(i);
                        break;
                    }
                }
                if (!lbFound)
                {
                    throw new Exception(String.Format("m_vecStringString does not contain key '{0}'.", sIndexKey));
                }
            }
            else if (m_eSortDataType == SortDataType.Integer)
            {
                for (int i = 0; i != m_vecIntegerSort.Count; i++)
                {
                    if (m_vecIntegerSort[i].Key() == sIndexKey)
                    {
                        lbFound = true;
                        m_vecIntegerSort.RemoveAt(i);
                        break;
                    }
                }
                if (!lbFound)
                {
                    throw new Exception(String.Format("m_vecIntegerSort does not contain key '{0}'.", sIndexKey));
                }
            }
            else
            {
                throw new Exception("Invalid SortDataType.");
            }
        }

        // Makes the next positional read call Sort again.
        m_bCurrentlySorted = false;
    }


    /// <summary>
    /// Builds the item list in current position order: sorted order after a lazy Sort, otherwise
    /// insertion order.
    /// </summary>
    public IEnumerable<Object> _NewEnum
    {
        get
        {
            // The same m_vecEnum instance is returned on every read, so a sequence obtained
            // earlier is emptied and refilled by the next read.
            m_vecEnum.Clear();

            if (m_eSorted != SortMode.None)
            {
                if (!m_bCurrentlySorted)
                {
                    Sort();
                }

                if (m_eSortDataType == SortDataType.String)
                {
                    for (int i = 0; i < m_vecStringSort.Count; i++)
                    {
                        m_vecEnum.Add(m_mapContent[m_vecStringSort[i].Key()]);
                    }
                }
                else if (m_eSortDataType == SortDataType.Integer)
                {
                    for (int i = 0; i < m_vecIntegerSort.Count; i++)
                    {
                        m_vecEnum.Add(m_mapContent[m_vecIntegerSort[i].Key()]);
                    }
                }
                else if (m_eSortDataType != SortDataType.None)
                {
                    throw new Exception("Invalid SortDataType.");
                }
            }
            else
            {
                for (int i = 0; i < m_vecKeys.Count; i++)
                {
                    m_vecEnum.Add(m_mapContent[m_vecKeys[i]]);
                }
            }

            return m_vecEnum;
        }
    }

    /// <summary>
    /// Returns the index key at a 1-based position in current order; in the Item example above,
    /// Key(1) is "k2".
    /// </summary>
    public string Key(int pi_lIndex)
    {
        string bsKey;
        if (1 <= pi_lIndex && pi_lIndex <= m_mapContent.Count)
        {
            if (m_eSorted != SortMode.None)
            {
                if (!m_bCurrentlySorted)
                {
                    Sort();
                }

                if (m_eSortDataType == SortDataType.String)
                {
                    bsKey = m_vecStringSort[pi_lIndex - 1].Key();
                }
                else if (m_eSortDataType == SortDataType.Integer)
                {
                    bsKey = m_vecIntegerSort[pi_lIndex - 1].Key();
                }
                else
                {
                    throw new Exception("Invalid SortDataType.");
                }
            }
            else
            {
                bsKey = m_vecKeys[pi_lIndex - 1];
            }
            return bsKey;
        }
        else
        {
            throw new ArgumentException("Index must be in the range 1..Count.");
        }
    }


    /// <summary>
    /// The flag can only be changed while the collection holds no items.
    /// </summary>
    public bool Referencing
    {
        get 
        {
            return m_bReferencing;
        }
        set
        {
            if (m_mapContent.Count != 0)
            {
                throw new Exception("m_mapContent.Count != 0");
            }
            m_bReferencing = value;
        }
    }

    public SortMode Sorted
    {
        get { return m_eSorted; }
        // Only allowed while empty. Clearing m_bCurrentlySorted makes the first positional read
        // after adding sort the entries.
        set
        {
            if (m_mapContent.Count != 0)
            {
                throw new Exception("m_mapContent.Count != 0");
            }
            m_bCurrentlySorted = false;
            m_eSorted = value;
        }
    }

    /// <summary>
    /// Empties every store and the enum buffer but keeps Sorted, Referencing and the sort key type
    /// chosen by earlier Adds.
    /// </summary>
    public void Clear()
    {
        ReleaseAll();
        m_mapContent.Clear();
        m_vecEnum.Clear();
        m_vecKeys.Clear();
        m_setKeys.Clear();
        m_vecStringSort.Clear();
        m_vecIntegerSort.Clear();
        m_bCurrentlySorted = false;
    }

    private void ReleaseAll()
    {
        // this is no longer required in .NET, because we do not use COM-Pointers
    }

    /// <summary>
    /// Null throws. An empty string returns false, because Add never stores an empty key and
    /// generates one instead.
    /// </summary>
    public bool Exists(string pi_sIndexKey)
    {
        if (pi_sIndexKey == null)
        {
            throw new ArgumentException("pi_sIndexKey must not be null.");
        }
        else
        {
            return m_setKeys.Contains(pi_sIndexKey);
        }
    }

    // Sorts the whole list of sort entries whenever a sorted access is needed
    // after the collection was changed.
    private void Sort()
    {
        // List.Sort is not stable, so items with equal sort keys may come out in any order. String
        // keys are compared with String.CompareTo, which uses the current culture.
        if (m_eSortDataType == SortDataType.String)
        {
            if (m_eSorted == SortMode.Ascending)
            {
                m_vecStringSort.Sort(SortStringEntry.less);
            }
            else if (m_eSorted == SortMode.Descending)
            {
                m_vecStringSort.Sort(SortStringEntry.greater);
            }
        }
        else if (m_eSortDataType == SortDataType.Integer)
        {
            if (m_eSorted == SortMode.Ascending)
            {
                m_vecIntegerSort.Sort(SortIntegerEntry.less);
            }
            else if (m_eSorted == SortMode.Descending)
            {
                m_vecIntegerSort.Sort(SortIntegerEntry.greater);
            }
        }
        m_bCurrentlySorted = true;
    }

    /// <summary>
    /// Walks positions 1..Count by calling Collection.Item, so the order matches the collection's
    /// current position order.
    /// </summary>
    public class CollectionEnumerator : IEnumerator
    {
        int index;
        private readonly Collection collection;

        public CollectionEnumerator(Collection collection)
        {
            // Starts before position 1, so the first MoveNext moves to position 1.
            index = 0;
            this.collection = collection;
        }

        public bool MoveNext()
        {
            // With Count 2, successive calls return true (index 1), true (index 2) and false
            // (index 3).
            index++;
            return index <= collection.Count;
        }

        public void Reset()
        {
            index = 0;
        }

        public Object Current
        {
            get
            {
                // Looks the item up at access time, so an Add or Remove between MoveNext calls
                // changes what later positions return.
                return collection.Item(index);
            }
        }
    }

    /// <summary>
    /// Pairs a string sort key with the index key it orders. less and greater serve as Comparison
    /// delegates for List.Sort.
    /// </summary>
    private class SortStringEntry
    {
        String m_sSortKey;
        String m_sKey;

        public SortStringEntry(String pi_sSortKey, String pi_sKey)
        {
            m_sSortKey = pi_sSortKey;
            m_sKey = pi_sKey;
        }

        public String SortKey()
        {
            return m_sSortKey;
        }

        public String Key()
        {
            return m_sKey;
        }

        public static int less(SortStringEntry pi_A, SortStringEntry pi_B)
        {
            return pi_A.SortKey().CompareTo(pi_B.SortKey());
        }

        public static int greater(SortStringEntry pi_A, SortStringEntry pi_B)
        {
            // Negates less to reverse the order for Descending.
            return -pi_A.SortKey().CompareTo(pi_B.SortKey());
        }
    }


    /// <summary>
    /// Integer counterpart of SortStringEntry, holding the sort key already converted to int.
    /// </summary>
    private class SortIntegerEntry
    {
        int m_lSortKey;
        String m_sKey;

        public SortIntegerEntry(int pi_lSortKey, String pi_sKey)
        {
            m_lSortKey = pi_lSortKey;
            m_sKey = pi_sKey;
        }

        public int SortKey()
        {
            return m_lSortKey;
        }

        public String Key()
        {
            return m_sKey;
        }

        public static int less(SortIntegerEntry pi_A, SortIntegerEntry pi_B)
        {
            return pi_A.SortKey().CompareTo(pi_B.SortKey());
        }

        public static int greater(SortIntegerEntry pi_A, SortIntegerEntry pi_B)
        {
            // Negates less to reverse the order for Descending.
            return -pi_A.SortKey().CompareTo(pi_B.SortKey());
        }
    }

}
}
