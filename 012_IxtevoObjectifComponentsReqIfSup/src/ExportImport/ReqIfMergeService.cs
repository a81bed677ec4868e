/*
 * Combines the ReqIF definitions and spec-type mappings from a previous import with those of a new
 * one. Each method starts from the new items, folds matching old items into them by identifier,
 * and appends old items with no new counterpart, so new data wins where both exist and nothing old
 * is dropped. The inputs themselves are changed: new items absorb merged data and unmatched old
 * mappings are flagged as merged.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    internal static class ReqIfMergeService
    {
        /// <summary>
        /// Example: old {A, B} and new {B, C} give {B, C, A}, where B is the new definition after
        /// merging old B into it. When new identifiers repeat, only the first new item with that
        /// identifier receives the merge.
        /// </summary>
        internal static IEnumerable<DatatypeDefinition> MergeDatatypeDefinitions(IEnumerable<DatatypeDefinition> oldItems, IEnumerable<DatatypeDefinition> newItems)
        {
            var result = new List<DatatypeDefinition>(newItems);
            foreach (var oldDatatype in oldItems)
            {
                // newItems is enumerated again for every old item, so the cost grows with the
                // product of both counts.
                var newDatatype = newItems.FirstOrDefault(cur => cur.Identifier == oldDatatype.Identifier);
                if (newDatatype == null)
                {
                    result.Add(oldDatatype);
                    continue;
                }

                // Merged in place into the new object already held in result, so result needs no
                // update.
                newDatatype.Merge(oldDatatype);
            }
            return result;
        }

        /// <summary>
        /// Merges on three levels, spec type, attribute definition and enum value, each keyed by
        /// its identifier. At every level an old entry missing from the new side is flagged
        /// WasMerged and added. An old entry with a match is descended into or, at the enum level,
        /// dropped in favour of the new one.
        /// </summary>
        internal static IEnumerable<SpecTypeMappingViewData> MergeMappings(IEnumerable<SpecTypeMappingViewData> oldItems, IEnumerable<SpecTypeMappingViewData> newItems)
        {
            var result = new List<SpecTypeMappingViewData>(newItems);
            foreach (var oldSpecTypeMapping in oldItems)
            {
                var newSpecTypeMapping = newItems.FirstOrDefault(cur => cur.SpecTypeIdentifier == oldSpecTypeMapping.SpecTypeIdentifier);

                if (newSpecTypeMapping == null)
                {
                    // WasMerged marks mappings that come only from the earlier import.
                    oldSpecTypeMapping.WasMerged = true;
                    result.Add(oldSpecTypeMapping);
                    continue;
                }

                foreach (var oldAttributeMapping in oldSpecTypeMapping.AttributeDefinitionMappings.Items)
                {
                    var newAttributeMapping = newSpecTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == oldAttributeMapping.AttributeDefinitionIdentifier);

                    if (newAttributeMapping == null)
                    {
                        oldAttributeMapping.WasMerged = true;
                        // Added to the new spec type's mapping collection, which is the same
                        // object already in result.
                        newSpecTypeMapping.AttributeDefinitionMappings.Add(oldAttributeMapping);
                        continue;
                    }

                    foreach (var oldEnumValueMapping in oldAttributeMapping.EnumValueMappings.Items)
                    {
                        var newEnumValueMapping = newAttributeMapping.EnumValueMappings.Items.FirstOrDefault(cur => cur.EnumValueIdentifier == oldEnumValueMapping.EnumValueIdentifier);

                        if (newEnumValueMapping == null)
                        {
                            oldEnumValueMapping.WasMerged = true;
                            newAttributeMapping.EnumValueMappings.Add(oldEnumValueMapping);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as MergeDatatypeDefinitions: new spec types come first, matches are updated
        /// by Merge, and unmatched old ones are appended at the end.
        /// </summary>
        internal static IEnumerable<SpecType> MergeSpecTypes(IEnumerable<SpecType> oldItems, IEnumerable<SpecType> newItems)
        {
            var result = new List<SpecType>(newItems);
            foreach (var oldSpecType in oldItems)
            {
                var newSpecType = newItems.FirstOrDefault(cur => cur.Identifier == oldSpecType.Identifier);
                if (newSpecType == null)
                {
                    result.Add(oldSpecType);
                    continue;
                }
                newSpecType.Merge(oldSpecType);
            }
            return result;
        }
    }
}
