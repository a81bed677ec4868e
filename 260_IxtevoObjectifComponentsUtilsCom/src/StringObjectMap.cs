/*
 * Maps non-empty string keys to objects held in a Dictionary. Add refuses an existing key, while
 * putref_Item inserts or overwrites. get_Item throws when Find reports the key absent, and Remove
 * returns whether anything was removed. Referencing can only change while the map is empty, and
 * enumeration yields the Dictionary's values.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IStringObjectMap
    { 
        object get_Item(string pi_sKey);
        void putref_Item(string pi_sKey, object pVal);
        void Add(object pi_oItem, string pi_sKey);
        int Count { get; }
        bool Remove(string pi_sKey);
        void RemoveAt(int pi_lIndex);
        bool Referencing { get; set; }
        void Clear();
        bool Find(string pi_sKey);
        bool Find(string pi_sKey, out object po_oItem);
        object ItemAt(int pi_lIndex);
        IEnumerable<object> _NewEnum();
    }

    public class StringObjectMap : IStringObjectMap
    {
        /// <summary>
        /// Keys are matched with the default ordinal, case-sensitive string comparison.
        /// </summary>
        private Dictionary<String, Object> _map = new Dictionary<String, Object>();
        private bool _bReferencing = true;


        public IEnumerator<Object> GetEnumerator()
        {
            return _NewEnum().GetEnumerator();
        }
        public void Add(Object pi_oItem, string pi_sKey)
        {
            // Null and empty keys both fail here, so no entry ever has an empty key.
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new ArgumentException("pi_sKey", "key is required");
            }

            // A duplicate key throws instead of replacing the stored object; putref_Item is the
            // replacing path.
            if (_map.ContainsKey(pi_sKey))
            {
                throw new Exception("object exists for specified key");
            }

            _map.Add(pi_sKey, pi_oItem);
        }

        public int Count
        {
            get
            {
                return _map.Count;
            }
        }

        public bool Remove(string pi_sKey)
        {
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new ArgumentException("pi_sKey", "key is required");
            }
            // Example: after Add(x, "a"), Remove("a") returns true and a second Remove("a")
            // returns false.
            if (_map.ContainsKey(pi_sKey))
            {
                _map.Remove(pi_sKey);
                return true;
            }
            return false;
        }


        public void RemoveAt(int pi_lIndex)
        {
            throw new NotSupportedException("StringObjectMap.RemoveAt");
        }

        public bool Referencing
        {
            set
            {
                // Setting the flag throws once any entry exists, even when the value is unchanged.
                if(Count>0)
                {
                    throw new Exception("the collection allready contains objects");
                }
                _bReferencing = value;
            }
            get
            {
                return _bReferencing;
            }
        }

        public void Clear()
        {
            _map.Clear();
        }

        /// <summary>
        /// Existence check that discards the found object; it follows the same argument rules as
        /// the two-argument Find.
        /// </summary>
        public bool Find(string pi_sKey)
        {
            Object po_oItem;
            return Find(pi_sKey, out po_oItem);
        }

        public bool Find(string pi_sKey, out Object po_oItem)
        {
            if (string.IsNullOrEmpty(pi_sKey)) {
                throw new ArgumentException("pi_sKey", "key is required");
            }
            // A stored null is returned together with true, so a null po_oItem alone does not mean
            // the key is missing.
            if (_map.ContainsKey(pi_sKey)) {
                po_oItem = _map[pi_sKey];
                return true;
            }
            else
            {
                po_oItem = null;
                return false;
            }
        }

        public object get_Item(string pi_sKey)
        {
            Object pVal;

            // A missing key throws a plain Exception instead of returning null.
            if (!Find(pi_sKey, out pVal))
            {
                throw new Exception("object not found");
            }
            return pVal;
        }

        public void putref_Item(string pi_sKey, Object pi_oItem)
        {
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new Exception("key is required");
            }

            // Indexer assignment adds the key when it is new and overwrites it otherwise, so Count
            // grows by at most one.
            _map[pi_sKey] = pi_oItem;
        }

        public Object ItemAt(int pi_lIndex)
        {
            throw new NotSupportedException("StringObjectMap.ItemAt");
        }
		
        public IEnumerable<Object> _NewEnum()
        {
            // Returns the live value collection. Dictionary defines no enumeration order, and
            // changing the map during a foreach makes the enumerator throw.
            return _map.Values;
        }
    }
}
