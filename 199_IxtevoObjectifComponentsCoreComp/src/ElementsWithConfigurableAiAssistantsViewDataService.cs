/*
 * Builds a top-level list view whose only content is a collection of per-element AI assistant
 * views. It has no entity of its own, so the entity type is object and nothing is read from
 * sourceEntity or parentEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementsWithConfigurableAiAssistantsViewDataService : EntityViewDataServiceBase<ElementsWithConfigurableAiAssistantsViewData, object>
    {
        #region CopyFrom/CopyTo

        protected override void CopyFromEntity(RiaSession session, ElementsWithConfigurableAiAssistantsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<IElement> elementWithConfigurableAiAssistantsView = new List<IElement>();
            // The factory turns each element in the collection into an
            // ElementWithConfigurableAiAssistantsViewData, using this call's depth and filters.
            resultViewData.ElementWithConfigurableAiAssistantsView = ViewDataServiceFactory.QueryViewDataCollection<ElementWithConfigurableAiAssistantsViewData>(
                session, elementWithConfigurableAiAssistantsView, depth, filter);
        }

        #endregion

        #region Action methods

        #endregion
    }
}
