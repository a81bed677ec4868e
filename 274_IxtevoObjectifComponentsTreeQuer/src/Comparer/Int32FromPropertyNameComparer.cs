/*
 * Sorts view models by an int read by reflection from a named property or from the
 * AdditionalValues dictionary. Compare gets both values through TryGetProperty and orders them
 * with int.CompareTo when both exist. A row that has a value comes before a row without one.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer
{
    public class Int32FromPropertyNameComparer : IComparer<ViewModel>
    {
        public string PropertyName { get; set; }

        public string AdditionalValueName { get; set; }

        public int Compare(ViewModel x, ViewModel y)
        {
            // Rows without a value sort after rows with one and are equal to each other.
            bool hasX = TryGetProperty(x, out var xValue);
            bool hasY = TryGetProperty(y, out var yValue);
            if (hasX && hasY)
            {
                return xValue.CompareTo(yValue);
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
        /// Returns true with the value when either source yields one. A property found on the
        /// item's type decides the result, so the dictionary is consulted only when PropertyName is
        /// null or names no property.
        /// </summary>
        private bool TryGetProperty(object item, out int value)
        {
            if (PropertyName != null)
            {
                var propInfo = item.GetType().GetProperty(PropertyName);
                if (propInfo != null)
                {
                    // This unboxing cast requires a boxed int exactly. A long or short property
                    // value would not convert here.
                    value = (int)propInfo.GetValue(item, null);
                    return true;
                }
            }

            if (AdditionalValueName != null)
            {
                var additionalValuesPropertyInfo = item.GetType().GetProperty("AdditionalValues");
                if (additionalValuesPropertyInfo == null)
                {
                    throw new ArgumentException(
                        $"Could not find AdditionalValues-Property on ViewModelType '{item.GetType().FullName}'");
                }
                var additionalValues =
                    (Dictionary<string, object>)additionalValuesPropertyInfo.GetValue(item, null);
                // Strips one character at each end, so a quoted key such as "Count" is looked up
                // as Count.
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
                            // Dictionary entries are unboxed the same way, so they must be stored
                            // as int.
                            value = (int)additionalValue;
                            return true;
                        }
                    }
                }
            }
            // The 0 is only a placeholder. Compare ignores the value when false is returned.
            value = 0;
            return false;
        }
    }
}
