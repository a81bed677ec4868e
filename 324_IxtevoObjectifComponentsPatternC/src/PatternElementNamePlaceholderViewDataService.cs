/*
 * Maps a TextPlaceholderInfo into PatternElementNamePlaceholderViewData and nests its available
 * replacements as PlaceholderReplacementViewData items. A source of another type yields only an
 * empty replacement collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternElementNamePlaceholderViewDataService : EntityViewDataServiceBase<PatternElementNamePlaceholderViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PatternElementNamePlaceholderViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int expansion = Math.Max(0, depth-1);
            IEnumerable<object> availableReplacements = new List<object>();

            var patternElementPlaceholder = sourceEntity as TextPlaceholderInfo;

            if (patternElementPlaceholder != null)
            {
                // The key and the display value both start from the placeholder name. Below, the
                // substitute and the default both start from the placeholder value. So the two
                // fields in each pair are equal until something else changes one of them.
                resultViewData.PlaceholderKey = patternElementPlaceholder.PlaceholderName;
                resultViewData.PlaceholderValue = patternElementPlaceholder.PlaceholderName;
                resultViewData.IsNamePlaceholder = patternElementPlaceholder.IsNamePlaceholder;
                resultViewData.SubstituteValue = patternElementPlaceholder.PlaceholderValue;
                resultViewData.DefaultValue = patternElementPlaceholder.PlaceholderValue;
                // Replacements are plain objects. PlaceholderReplacementViewDataService reads its
                // source as a string, so a non-string item gets a null Value there.
                availableReplacements = patternElementPlaceholder.AvailableReplacements;
            }

            resultViewData.AvailableReplacements = ViewDataServiceFactory.QueryViewDataCollection<PlaceholderReplacementViewData>(
                session, availableReplacements, depth, filter);
        }
    }
}
