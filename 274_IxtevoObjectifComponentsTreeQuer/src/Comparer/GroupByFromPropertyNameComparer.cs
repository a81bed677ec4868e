/*
 * Decides whether two view models belong in the same group by comparing the text of a property or
 * of an AdditionalValues entry, both read by reflection. Equals turns both values into strings
 * through TryGetProperty and treats them as equal when NaturalSortComparer ranks them the same.
 * GetHashCode returns a constant, so every grouping decision is left to Equals.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer
{
    public class GroupByFromPropertyNameComparer : IEqualityComparer<ViewModel>
    {
        public string PropertyName { get; set; }

        public string AdditionalValueName { get; set; }
        /// <summary>
        /// Returns true if both rows have equal values, or if neither row has a value.
        /// </summary>
        public bool Equals(ViewModel x, ViewModel y)
        {
            var xHasValue = TryGetProperty(x, out var xValue);
            var yHasValue = TryGetProperty(y, out var yValue);
            if (xHasValue && yHasValue)
            {
                var naturalSortComparer = new NaturalSortComparer();
                return naturalSortComparer.Compare(xValue, yValue) == 0;
            }
            // Reached when at least one side has no value. Two rows without values group together,
            // and a row with a value never matches a row without one.
            return xHasValue == yHasValue;
        }

        public int GetHashCode(ViewModel obj)
        {
            // Every row shares hash 0, so hash-based lookups compare each candidate through
            // Equals. This lets NaturalSortComparer equality define the groups, at the cost of
            // checking rows one by one within a single bucket.
            return 0;
        }

        /// <summary>
        /// A found property counts as a value even when it holds null: null becomes an empty string
        /// and the method returns true. The dictionary is tried only when no such property exists.
        /// </summary>
        private bool TryGetProperty(object item, out string value)
        {
            if (PropertyName != null)
            {
                var propInfo = item.GetType().GetProperty(PropertyName);
                if (propInfo != null)
                {
                    var stringPropValue = propInfo.GetValue(item, null);
                    if (stringPropValue != null)
                    {
                        // Non-string values are grouped by their ToString text, so the number 5
                        // and the string "5" end up in the same group.
                        value = stringPropValue as string ?? stringPropValue.ToString();
                    }
                    else
                    {
                        value = string.Empty;
                    }
                    //any time that you have a property, it should exist so just returning the result here... 
                    return true;
                }
            }

            // ReSharper disable once InvertIf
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
                // One character is removed from each end of the stored name, so a quoted "Status"
                // is looked up as Status.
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
                            // Dictionary entries are converted with ToString. A missing key or a
                            // null entry counts as no value.
                            value = additionalValue.ToString();
                            return true;
                        }
                    }
                }
            }
            value = string.Empty;
            return false;
        }
    }
}
