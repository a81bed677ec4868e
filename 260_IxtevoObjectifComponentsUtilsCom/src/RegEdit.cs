/*
 * Wraps one open registry key in a RegEdit object and reads string values and name lists from it.
 * An Init call must come first. InitCurrentUser and InitLocalMachine pass a root hive to InitEx,
 * which closes any key already held and lets init open or create the named subkey; init throws
 * RegistryAccessException when no key results. SubKey creates a further RegEdit opened read-only
 * below the held key. ValueNames and SubKeyNames copy names into a Collection.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Linq;


namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public interface IRegEdit
    {
        void InitCurrentUser(string in_key, bool in_bCreate, bool in_bReadOnly);
        void InitLocalMachine(string in_key, bool in_bCreate, bool in_bReadOnly);
        IRegEdit SubKey(string in_bstrSubKey);
        string get_String(string in_bstrKey);
        void put_String(string in_bstrKey, string newVal);
        string String2(string in_key, string in_default);
        void DeleteValue(string in_key);
        bool ValueExists(string in_bstrKey);
        int get_Long(string in_bstrKey);
        void put_Long(string in_bstrKey, int newVal);
        int Long2(string in_key,int in_defaultValue);
        ICollection ValueNames { get; }
        ICollection SubKeyNames { get; }
        bool SubKeyExists(string pi_sKeyName);
        int hKey { get; }
        void InitEx(RegistryKey pi_hRootKey, string in_key, bool in_bCreate, bool in_bReadOnly);
        string get_ExpandString(string in_bstrKey);
        void put_ExpandString(string in_bstrKey, string newVal);
        string ExpandString2(string in_key, string in_default);
        void DeleteKey(string in_key);
    }

    public class RegEdit : IRegEdit
    {
        /// <summary>
        /// Null before the first successful Init; String2 is the only reader that tests for null.
        /// </summary>
        private RegistryKey i_pHKey;
        private bool m_bReadOnlyAccess;

        public RegEdit() {
            i_pHKey = null;
            m_bReadOnlyAccess = false;
        }

        public void InitCurrentUser(string in_key, bool in_bCreate, bool in_bReadOnly)
        {
            InitEx(Registry.CurrentUser, in_key, in_bCreate, in_bReadOnly);
        }

        public void InitLocalMachine(string in_key, bool in_bCreate, bool in_bReadOnly)
        {
            InitEx(Registry.LocalMachine, in_key, in_bCreate, in_bReadOnly);
        }

        protected void init(RegistryKey in_pKey, string in_key, bool in_bCreate, bool in_bReadOnly)
        {
            m_bReadOnlyAccess = in_bReadOnly;

            closeKey();

            // Read-only mode opens an existing key without write access, because the second
            // argument is false here. It ignores in_bCreate, so a missing key throws instead of
            // being created.
            if (in_bReadOnly)
            {
                i_pHKey = in_pKey.OpenSubKey(in_key, !in_bReadOnly);
                if (i_pHKey == null)
                {
                    throw new RegistryAccessException("Could not initialize registry.");
                }
            }
            else
            {
                
                // Otherwise in_bCreate chooses between opening an existing key and CreateSubKey,
                // which opens the key or creates it along with any missing parents.
                if (!in_bCreate)
                {
                    i_pHKey = in_pKey.OpenSubKey(in_key);
                }
                else
                {
                    i_pHKey = in_pKey.CreateSubKey(in_key);
                }


                if (i_pHKey == null)
                {
                    throw new RegistryAccessException("Could not initialize registry.");
                }
            }
        }

        /// <summary>
        /// Returns a new RegEdit that holds its own key handle, opened read-only under this key.
        /// This RegEdit must be initialized first, and a missing subkey throws
        /// RegistryAccessException.
        /// </summary>
        public IRegEdit SubKey(string in_bstrSubKey)
        {
            RegEdit newChild = new RegEdit();
            newChild.InitEx(i_pHKey, in_bstrSubKey, false, true);
            return newChild;
        }

        public string get_String(string in_bstrKey)
        {
            // A missing value gives null. A value of a non-string kind, such as a DWORD, makes the
            // cast throw InvalidCastException.
            return (string) i_pHKey.GetValue(in_bstrKey);
        }

        public void put_String(string in_bstrKey, string in_value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns in_default when no key is held or the value name is absent. Otherwise the result
        /// depends on the value kind. A String value "abc" gives "abc", but an empty one gives
        /// null, not the default. A DWORD 5 gives "5". Any other kind, including expandable
        /// strings, gives in_default.
        /// </summary>
        public string String2(string in_key, string in_default)
        {
            string result = in_default;

            if (i_pHKey == null || !i_pHKey.GetValueNames().Contains(in_key)) {
                return in_default;
            }
           
            switch (i_pHKey.GetValueKind(in_key)) {
                case RegistryValueKind.String:
                    string strTmp = (string)i_pHKey.GetValue(in_key);
                    if (strTmp != null && strTmp.Length > 0)
                    {
                        result = strTmp;
                    }
                    else
                    {
                        result = null;
                    }
                    break;
                case RegistryValueKind.DWord:
                    result = i_pHKey.GetValue(in_key).ToString();
                    break;
                default:
                    result = in_default; 
                    break;
            }
            return result;
        }

        public string get_ExpandString(string in_bstrKey)
        {
            throw new NotSupportedException();
        }

        public void put_ExpandString(string in_bstrKey, string in_value)
        {
            throw new NotSupportedException();
        }

        public string ExpandString2(string in_key, string in_default)
        {
            throw new NotSupportedException();
        }

        public void DeleteValue(string in_key)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// GetValue yields null only for a missing value, so a value holding an empty string counts
        /// as existing.
        /// </summary>
        public bool ValueExists(string in_bstrKey)
        {
            return (i_pHKey.GetValue(in_bstrKey, null) != null);
        }

        public int get_Long(string in_bstrKey)
        {
            throw new NotSupportedException();
        }

        public void put_Long(string in_bstrKey, int newVal)
        {
            throw new NotSupportedException();
        }

        public int Long2(string in_key, int in_defaultValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Releases the held key. With no key held it does nothing, so a second call has no effect.
        /// </summary>
        protected void closeKey()
        {
            if (i_pHKey != null)
            {
                i_pHKey.Close();
                i_pHKey = null;
            }
        }

        /// <summary>
        /// Each name becomes the item, key and sort key of a new unsorted Collection. The sort key
        /// is therefore ignored, and positions follow the order GetValueNames returns. The unnamed
        /// default value, listed with an empty name, is stored under a generated "##n" key.
        /// </summary>
        public ICollection ValueNames
        {
            get
            {

                Collection values = new Collection();
                  foreach(string valueName in i_pHKey.GetValueNames()) {
                      values.Add(valueName, valueName, valueName);
                }

                return values;
            }
        }

        /// <summary>
        /// Same shape as ValueNames: each subkey name is item and key, in the order GetSubKeyNames
        /// returns.
        /// </summary>
        public ICollection SubKeyNames
        {
            get
            {

                Collection keys = new Collection();
                foreach (string keyName in i_pHKey.GetSubKeyNames())
                {
                    keys.Add(keyName, keyName, keyName);
                }

                return keys;
            }
        }

        public bool SubKeyExists(string pi_sKeyName)
        {
            throw new NotSupportedException();
        }

        public int hKey
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Public entry point for any root key. init repeats the closeKey call, which then has
        /// nothing to close.
        /// </summary>
        public void InitEx(RegistryKey pi_hRootKey, string in_key, bool in_bCreate, bool in_bReadOnly)
        {
            closeKey();
            init(pi_hRootKey, in_key, in_bCreate, in_bReadOnly);
        }

        public void DeleteKey(string in_key)
        {
            throw new NotSupportedException();
        }
    }
}
