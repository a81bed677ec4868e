/*
 * Orders items by a stereotype name read through reflection, then by their Name property.
 * Stereotype names are compared ordinally, and equal stereotype names fall through to a
 * case-insensitive natural comparison in NaturalSortComparer. Any item without a readable
 * stereotype or Name property makes the pair compare as equal, so such items keep no defined
 * order.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer
{
    public class StereoTypeThenNameComparer : IComparer
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every caller.
        /// </summary>
        public static readonly StereoTypeThenNameComparer Instance = new StereoTypeThenNameComparer();

        private const int EqualStereotypeAndName = 0;

        public int Compare(object contextItem, object itemToCompare)
        {
            // The second lookup runs only if the first succeeds; a null stereotype name on both
            // sides counts as equal, while null on one side sorts first under ordinal comparison.
            if (TryGetStereotypeName(contextItem, out string contextStereotypeName) &&
                TryGetStereotypeName(itemToCompare, out string itemToCompareStereotypeName))
            {
                if (contextStereotypeName != itemToCompareStereotypeName)
                {
                    return string.Compare(contextStereotypeName, itemToCompareStereotypeName, StringComparison.Ordinal);
                }

                if (TryGetName(contextItem, out string contextName) &&
                    TryGetName(itemToCompare, out string itemToCompareName))
                {
                    // Names that differ only in case pass this check but still give 0 below,
                    // because NaturalSortComparer lowercases both: "Block" and "block" compare
                    // equal.
                    if (contextName != itemToCompareName)
                    {
                        var naturalSortComparer = new NaturalSortComparer();
                        return naturalSortComparer.Compare(contextName, itemToCompareName);
                    }
                }
            }

            return EqualStereotypeAndName;
        }

        private static bool TryGetStereotypeName(object item, out string stereotypeName)
        {
            // The property spellings are tried in a fixed order. A null item throws here.
            PropertyInfo property = item.GetType().GetProperty("StereotypeName");
            if (property != null)
            {
                // The cast throws if the property's value is not a string.
                stereotypeName = (string)property.GetValue(item, null);
                return true;
            }

            property = item.GetType().GetProperty("StereoTypeName");
            if (property != null)
            {
                stereotypeName = (string)property.GetValue(item, null);
                return true;
            }

            // Stereotype and StereoType hold an object whose own Name property supplies the text;
            // a null value, or one without Name, falls through to the next spelling.
            property = item.GetType().GetProperty("Stereotype");
            if (property != null)
            {
                object stereotypeValue = property.GetValue(item, null);
                PropertyInfo stereotypeProperty = stereotypeValue?.GetType().GetProperty("Name");
                if (stereotypeProperty != null)
                {
                    stereotypeName = (string)stereotypeProperty.GetValue(stereotypeValue, null);
                    return true;
                }
            }

            property = item.GetType().GetProperty("StereoType");
            if (property != null)
            {
                object stereotypeValue = property.GetValue(item, null);
                PropertyInfo stereotypeProperty = stereotypeValue?.GetType().GetProperty("Name");
                if (stereotypeProperty != null)
                {
                    stereotypeName = (string)stereotypeProperty.GetValue(stereotypeValue, null);
                    return true;
                }
            }

            stereotypeName = null;
            return false;
        }

        /// <summary>
        /// Reads Name by reflection; a Name value that is not a string makes the cast throw.
        /// </summary>
        private static bool TryGetName(object item, out string name)
        {
            PropertyInfo property = item.GetType().GetProperty("Name");
            if (property != null)
            {
                name = (string)property.GetValue(item, null);
                return true;
            }

            name = null;
            return false;
        }
    }
}
