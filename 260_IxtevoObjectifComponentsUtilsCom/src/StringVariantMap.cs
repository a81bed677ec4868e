/*
 * Maps non-empty string keys to arbitrary values in a Dictionary. Add refuses an existing key,
 * while put_Item and putref_Item both insert or overwrite in the same way. get_Item throws when
 * Find reports the key absent, and Remove returns whether anything was removed. Values and Keys
 * are exposed as live Dictionary views.
 */
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IStringVariantMap
    {
        object get_Item(string pi_sKey);
        void put_Item(string pi_sKey, object pi_vItem);
        void putref_Item(string pi_sKey, object pi_vItem);
        void Add(object pi_vItem, string pi_sKey);
        int Count { get; }
        bool Remove(string pi_sKey);
        void RemoveAt(int pi_lIndex);
        void Clear();
        bool Find(string pi_sKey);
        bool Find(string pi_sKey, out object po_vItem);
        object ItemAt(int pi_lIndex);
        IEnumerable<Object> _NewEnum();
    }

    public class StringVariantMap : IStringVariantMap
    {
        public IEnumerator<Object> GetEnumerator()
        {
            return _NewEnum().GetEnumerator();
        }

        /// <summary>
        /// Keys are matched with the default ordinal, case-sensitive string comparison.
        /// </summary>
        private Dictionary<string, Object> _map = new Dictionary<string, Object>();

        public void Add(Object pi_vItem, string pi_sKey)
        {
            // Null and empty keys both fail here, so no entry ever has an empty key.
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new ArgumentException("pi_sKey", "key is required");
            }

            // A duplicate key throws; use put_Item or putref_Item to replace a value.
            if(_map.ContainsKey(pi_sKey))
            {
                throw new Exception("object exists for specified key");
            }
 	        
            _map.Add(pi_sKey, pi_vItem);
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
            // Returns false for an absent key instead of throwing; only a null or empty key
            // throws.
            if (_map.ContainsKey(pi_sKey))
            {
                _map.Remove(pi_sKey);
                return true;
            }
            return false;
        }

        public void RemoveAt(int pi_lIndex)
        {
            throw new NotSupportedException("StringVariantMap.RemoveAt");
        }

        public void Clear()
        {
            _map.Clear();
        }

        public bool Find(string pi_sKey)
        {
            Object po_vItem;
            return Find(pi_sKey, out po_vItem);
        }

        public bool Find(string pi_sKey, out Object po_oItem)
        {
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new ArgumentException("pi_sKey", "key is required");
            }
            // A stored null comes back together with true, so the return value, not po_oItem,
            // tells whether the key exists.
            if (_map.ContainsKey(pi_sKey))
            {
                po_oItem = _map[pi_sKey];
                return true;
            }
            else {
                po_oItem = null;
                return false;
            }
        }

        public Object get_Item(string pi_sKey)
        {
            Object pVal = null;
            // A missing key throws a plain Exception; callers that expect absence should call
            // Find.
            if (!Find(pi_sKey, out pVal)) {
                throw new Exception("object not found");
            }
            
            return pVal;
        }

        public void put_Item(string pi_sKey, Object pi_vItem)
        {
            if (string.IsNullOrEmpty(pi_sKey))
            {
                throw new Exception("key is required");
            }

            // Adds the key when it is new and overwrites it otherwise. For example, put_Item("a",
            // 1) and then put_Item("a", 2) leaves Count at 1 with value 2.
            _map[pi_sKey] = pi_vItem;
        }

        public void putref_Item(string pi_sKey, Object pi_vItem)
        {
          if (string.IsNullOrEmpty(pi_sKey))
          {
              throw new Exception("key is required");
          }

          // Same effect as put_Item: the entry is inserted or overwritten.
          _map[pi_sKey] = pi_vItem;
        }

        public Object ItemAt(int pi_lIndex)
        {
            throw new NotSupportedException("StringVariantMap.ItemAt");
        }

        public IEnumerable<Object> _NewEnum()
        {
            // Live value view; Dictionary defines no enumeration order, and changing the map
            // during a foreach makes the enumerator throw.
            return _map.Values;
        }

        public IEnumerable<String> Keys
        {
            get
            {
                // Live key view over the same Dictionary, so it reflects later Adds and Removes.
                return _map.Keys;
            }
        }
    };

}
