/*
 * Fills PatternDialogPlaceholderViewData from a placeholder definition: its name, its obsolete
 * flag, and its values as a nested collection of PatternDialogPlaceholderValueViewData items. A
 * source of another type, or a definition without values, still gets a collection, just an empty
 * one. The revision path produces that empty collection and sets no name or flag.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternDialogPlaceholderViewDataService : EntityAndRevisionViewDataServiceBase<
        PatternDialogPlaceholderViewData, object, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PatternDialogPlaceholderViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int expansion = Math.Max(0, depth - 1);
            IEnumerable<PlaceholderConfigurationPlaceholderValue> placeholderValues = new List<PlaceholderConfigurationPlaceholderValue>();

            var placeholderConfigurationPlaceholderValue = sourceEntity as PlaceholderConfigurationPlaceholderDefinition;
            if (placeholderConfigurationPlaceholderValue != null)
            {
                resultViewData.Name = placeholderConfigurationPlaceholderValue.Name;
                resultViewData.IsObsolete = placeholderConfigurationPlaceholderValue.IsObsolete;
                // A null Values is guarded, so the empty default list is passed on rather than
                // null.
                if (placeholderConfigurationPlaceholderValue.Values != null)
                {
                    placeholderValues = placeholderConfigurationPlaceholderValue.Values;
                }
            }

            // Each value is mapped as a PatternDialogPlaceholderValueViewData, with the same depth
            // and filters.
            resultViewData.PlaceholderValues = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogPlaceholderValueViewData>(
                session, placeholderValues, depth, filter);
        }

        protected override void CopyFromEntityRevision(
            RiaSession session,
            PatternDialogPlaceholderViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Revisions supply no values, yet PlaceholderValues is still set from an empty list
            // rather than left unset.
            int expansion = Math.Max(0, depth - 1);
            IEnumerable<PlaceholderConfigurationPlaceholderValue> placeholderValues = new List<PlaceholderConfigurationPlaceholderValue>();

            resultViewData.PlaceholderValues = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogPlaceholderValueViewData>(
                session, placeholderValues, depth, filter);
        }
    }
}
