/*
 * Copies the source into PlaceholderReplacementViewData as its Value when it is a string; any
 * other source, including null, gives a null Value.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PlaceholderReplacementViewDataService : EntityViewDataServiceBase<PlaceholderReplacementViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PlaceholderReplacementViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
                resultViewData.Value = sourceEntity as string;
        }
    }
}
