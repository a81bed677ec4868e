/*
 * Sorts view models by a boolean read by reflection, either from a named property or from an entry
 * in the item's AdditionalValues dictionary. Compare asks TryGetProperty for both values. When
 * both exist, NaturalSortComparer orders them; otherwise the row that has a value comes first.
 * PropertyName and AdditionalValueName must be set before sorting and are read again on every
 * comparison.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer
{
    public class BooleanFromPropertyNameComparer : IComparer<ViewModel>
    {
        /// <summary>
        /// Name of a public property read by reflection. When the item's type has this property,
        /// AdditionalValueName is never consulted for that item.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Key into AdditionalValues. It is stored with one enclosing character at each end, which
        /// TryGetProperty strips before the lookup.
        /// </summary>
        public string AdditionalValueName { get; set; }

        public int Compare(ViewModel x, ViewModel y)
        {
            // Rows without a value sort after rows with one and are equal to each other.
            bool hasX = TryGetProperty(x, out var xValue);
            bool hasY = TryGetProperty(y, out var yValue);
            if (hasX && hasY)
            {
                var naturalSortComparer = new NaturalSortComparer();
                return naturalSortComparer.Compare(xValue, yValue);
            }
            if (hasX)
            {
                return -1;
            }
            if (hasY)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns true only when it finds a non-null value, and the property path takes priority
        /// over the dictionary path.
        /// </summary>
        private bool TryGetProperty(object item, out bool value)
        {
            if (PropertyName != null)
            {
                var propInfo = item.GetType().GetProperty(PropertyName);
                if (propInfo != null)
                {
                    var propValue = propInfo.GetValue(item, null);
                    // If the property exists but holds null, the search ends with false, so the
                    // dictionary is not tried for that item.
                    if (propValue != null)
                    {
                        value = (bool)propValue;
                        return true;
                    }
                    value = false;
                    return false;
                }
            }

            if (AdditionalValueName != null)
            {
                var additionalValuesPropertyInfo = item.GetType().GetProperty("AdditionalValues");
                if (additionalValuesPropertyInfo == null)
                {
                    // Setting a key on a type that has no AdditionalValues property is treated as
                    // an error, not as a missing value.
                    throw new ArgumentException(
                        $"Could not find AdditionalValues-Property on ViewModelType '{item.GetType().FullName}'");
                }
                var additionalValues =
                    (Dictionary<string, object>)additionalValuesPropertyInfo.GetValue(item, null);
                // For example, "Done" in quotes becomes Done. A two-character name gives an empty
                // key, which is skipped, so the method returns false.
                var additionalValueName =
                    AdditionalValueName.Substring(
                        1,
                        AdditionalValueName.Length - 2); // Remove quotes from AdditionalValueName
                if (!string.IsNullOrEmpty(additionalValueName))
                {
                    if (additionalValues.TryGetValue(additionalValueName, out var additionalValue))
                    {
                        if (additionalValue != null)
                        {
                            value = (bool)additionalValue;
                            return true;
                        }
                    }
                }
            }
            value = false;
            return false;
        }

    }
}
