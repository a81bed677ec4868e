/*
 * Sorts view models by text read by reflection from a named property or from the AdditionalValues
 * dictionary. Compare gets both strings through TryGetProperty and orders them with
 * NaturalSortComparer when both exist. A row with a value comes before a row without one.
 * CurrentStateComparer uses this class as its tie-breaker, with only PropertyName set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer
{
    public class StringFromPropertyNameComparer : IComparer<ViewModel>
    {
        public string PropertyName { get; set; }

        public string AdditionalValueName { get; set; }

        /// <summary>
        /// An empty string from a null property still counts as a value here, so such rows sort
        /// among the other strings and are not placed after them.
        /// </summary>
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
        /// Returns true as soon as the property is found, even when it holds null, which becomes an
        /// empty string. Only when no such property exists is the AdditionalValues entry tried.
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
                        // Non-string values are sorted by their ToString text, so numbers are
                        // ordered as text by NaturalSortComparer.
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
                // One character is removed from each end, so a quoted "Name" is looked up as Name.
                // A two-character name gives an empty key and yields no value.
                var additionalValueName =
                    AdditionalValueName.Substring(
                        1,
                        AdditionalValueName.Length - 2); // Remove quotes from AdditionalValueName
                if (!string.IsNullOrEmpty(additionalValueName))
                {
                    // Both a missing key and a null entry count as no value, so such rows sort
                    // after rows that have text.
                    if (additionalValues.TryGetValue(additionalValueName, out var additionalValue) && additionalValue != null)
                    {
                        value = additionalValue as string ?? additionalValue.ToString();
                        return true;
                    }
                }
            }
            value = string.Empty;
            return false;
        }
    }
}
