using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper
{
    public static class EnumerationExtension
    {
        /// <summary>
        /// Merges two sequences into one by inserting the items of the secondary sequence next to the corresponding item in the primary sequence.
        /// </summary>
        /// <example>
        /// Merging element types generated during project import with all relevant element types of the target project.
        /// (e.g. 'IElement' may occur more than once in the primary sequence due to various stereotypes)
        /// </example>
        /// <example>
        /// Merging element types with all specific element stereotypes when the project hasn't been initialized correctly.
        /// (e.g. 'IElement' (more than once with various stereotypes) is also available even though the configuration doesn't require it)
        /// </example>
        /// <param name="primarySequence">Sequence where additional items will be inserted into</param>
        /// <param name="secondarySequence">Additional items that will be inserted into the primary sequence</param>
        /// <param name="equalsPropertyAccessor">Supports filtering of comparison of different items regarding relevant properties.
        ///                            When reference or value is processed for comparison it depends on the implementation of GetHashCode and Equals of the objects the accessor returns.
        ///                            (e.g. item => item.InternalName)</param>
        /// <returns>Merged sequence</returns>
        public static IEnumerable<T> MergeSequence<T>(
            this IEnumerable<T> primarySequence,
            IEnumerable<T> secondarySequence,
            Func<T, object> equalsPropertyAccessor = null)
        {
            if (primarySequence == null)
            {
                throw new ArgumentNullException("primarySequence");
            }
            if (secondarySequence == null)
            {
                throw new ArgumentNullException("secondarySequence");
            }
            if (equalsPropertyAccessor == null)
            {
                equalsPropertyAccessor = arg => arg;
            }

            // A copy is used so the caller's primary sequence is never modified.
            List<T> primarySequenceList = primarySequence.ToList();
            // Secondary items with no match wait here until the next matched secondary item, then
            // go in ahead of that match.
            var unfindedSecondaryItems = new List<T>();

            foreach (T secondaryItem in secondarySequence)
            {
                object secondaryItemProperty = equalsPropertyAccessor
                    .Invoke(secondaryItem);

                // Only the first matching primary item counts; a second match for the same key is
                // not used.
                int index = primarySequenceList
                    .FindIndex(item =>
                    {
                        object comparisionPrimaryItemProperty = equalsPropertyAccessor.Invoke(item);
                        // A null key matches only a null key, and a null primary key never calls
                        // Equals.
                        return comparisionPrimaryItemProperty != null
                            ? comparisionPrimaryItemProperty.Equals(secondaryItemProperty)
                            : secondaryItemProperty == null;
                    });

                if (index >= 0)
                {
                    // Example: primary [A, C], secondary [B, C] gives [A, B, C]; B has no match,
                    // so it lands just before C's match.
                    primarySequenceList.InsertRange(index, unfindedSecondaryItems);
                    unfindedSecondaryItems.Clear();
                    continue;
                }

                unfindedSecondaryItems.Add(secondaryItem);
            }

            // Trailing unmatched secondary items, or all of them when nothing matches, are
            // appended at the end.
            primarySequenceList.AddRange(unfindedSecondaryItems);
            return primarySequenceList;
        }
    }
}
