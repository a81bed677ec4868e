/*
 * Builds clipboard validation result view data. The view data factory produces
 * ValidClipboardElements from a newly created element list, turning each element into
 * SimpleElementViewData at the given depth and filter.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ClipboardValidationResultViewDataService : EntityViewDataServiceBase<ClipboardValidationResultViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ClipboardValidationResultViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int num = Math.Max(0, depth - 1);
            // The list starts empty and nothing is added to it here, so the factory is given no
            // elements to convert.
            IEnumerable<IElement> validClipboardElements = new List<IElement>();
            resultViewData.ValidClipboardElements = ViewDataServiceFactory.QueryViewDataCollection<SimpleElementViewData>(session, validClipboardElements, depth, filter);
        }
    }
}
