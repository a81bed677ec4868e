/*
 * Copies a placeholder value object's Value and IsDefault flag into
 * PatternDialogPlaceholderValueViewData. A source of another type leaves the view data untouched,
 * and the revision path copies nothing.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternDialogPlaceholderValueViewDataService : EntityAndRevisionViewDataServiceBase<
        PatternDialogPlaceholderValueViewData, object, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PatternDialogPlaceholderValueViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            var placeholderConfigurationPlaceholderValue = sourceEntity as PlaceholderConfigurationPlaceholderValue;
            // A source that is not a PlaceholderConfigurationPlaceholderValue, including null,
            // leaves both fields as they were.
            if (placeholderConfigurationPlaceholderValue != null)
            {
                resultViewData.Value = placeholderConfigurationPlaceholderValue.Value;
                resultViewData.IsDefault = placeholderConfigurationPlaceholderValue.IsDefault;
            }
        }

        /// <summary>
        /// Left empty: a revision source contributes no fields to this view data.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            PatternDialogPlaceholderValueViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
