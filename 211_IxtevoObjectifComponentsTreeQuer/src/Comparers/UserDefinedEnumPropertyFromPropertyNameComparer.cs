/*
 * Orders view models by a long stored in their AdditionalValues dictionary under a key derived
 * once in the constructor. Compare asks TryGetProperty for both items, and TryGetProperty finds
 * the AdditionalValues property by reflection on each item's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Comparers
{
    /// <summary>
    /// A comparer for a UserDefinedEnumProperty
    /// </summary>
    public class UserDefinedEnumPropertyFromPropertyNameComparer : IComparer<ViewModel>
    {
        /// <summary>
        /// Gets Additional Property Name.
        /// </summary>
        public string AdditionalValueName { get; private set; }

        /// <summary>
        /// Builds the lookup key by dropping the first and last characters of the given name and
        /// appending "_Position", so the key stays fixed for the comparer's lifetime.
        /// </summary>
        public UserDefinedEnumPropertyFromPropertyNameComparer(string additionalValuesPropertyName)
        {
            if (string.IsNullOrEmpty(additionalValuesPropertyName))
            {
                throw new ArgumentException("parameter must be set", additionalValuesPropertyName);
            }

            // Example: "[Status]" becomes "Status_Position"; a two-character name gives just
            // "_Position".
            AdditionalValueName= string.Format("{0}_Position", additionalValuesPropertyName.Substring(1, additionalValuesPropertyName.Length - 2));
        }

        /// <summary>
        /// Compares two ViewModels by a long value in the AdditionalValues set with keys provided at construction. 
        /// </summary>
        public int Compare(ViewModel x, ViewModel y)
        {
            long a, b;
            // Items that lack the key sort after items that have it and are equal to each other.
            bool hasA = TryGetProperty(x, out a);
            bool hasB = TryGetProperty(y, out b);
            // Both keyed: ascending by the stored long, e.g. 3 before 7.
            if (hasA && hasB)
            {
                return a.CompareTo(b);
            }
            if (hasA)
            {
                return -1;
            }
            if (hasB)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns false with value 0 when the key is absent, so Compare can treat the item as
        /// unkeyed.
        /// </summary>
        private bool TryGetProperty(object item, out long value)
        {
            if (AdditionalValueName != null)
            {
                // Reflection runs on every call, so each comparison during a sort repeats this
                // lookup for both items.
                PropertyInfo additionalValues = item.GetType().GetProperty("AdditionalValues");
                if (additionalValues == null)
                {
                    // An item type without an AdditionalValues property stops the comparison with
                    // an exception rather than sorting it as unkeyed.
                    throw new ArgumentException(string.Format("Could not find AdditionalValues-Property on ViewModelType '{0}'", item.GetType().FullName));
                }
                string accessKey = AdditionalValueName;
                object accessValue;
                // The property value is cast to Dictionary<string, object>, so it must be that
                // exact type.
                if (!string.IsNullOrEmpty(accessKey) &&
                    ((Dictionary<string, object>)additionalValues.GetValue(item, null)).TryGetValue(accessKey, out accessValue))
                {
                    // Unboxing requires the stored object to be a boxed long; an int or other
                    // numeric type throws here.
                    value = (long)accessValue;
                    return true;
                }
            }
            value = 0;
            return false;
        }
    }
}
