/*
 * Builds a view of one element that nests a collection of configurable AI assistant views, along
 * with the element's owner id. Reading fills the owner from the element or, for a not-yet-created
 * element, from the parent, then asks the view data factory to build the nested assistant views
 * with the same depth and filters. Saving only persists the element; creation adds a new element
 * under an element parent or unwraps a wrapper parent first.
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
    public class ElementWithConfigurableAiAssistantsViewDataService : EntityViewDataServiceBase<ElementWithConfigurableAiAssistantsViewData, IElement>
    {
        #region CopyFrom/CopyTo

        protected override void CopyFromEntity(RiaSession session, ElementWithConfigurableAiAssistantsViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<ConfigurableAiAssistant> elementConfigurableAiAssistantsView = new List<ConfigurableAiAssistant>();
            if (sourceEntity != null)
            {
                // Grandchild counts are requested only when depth is exactly 1, using the
                // element's entity id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The factory builds one ElementConfigurableAiAssistantsViewData per item in the
            // collection, passing on this call's depth and filters.
            resultViewData.ElementConfigurableAiAssistantsView = ViewDataServiceFactory.QueryViewDataCollection<ElementConfigurableAiAssistantsViewData>(
                session, elementConfigurableAiAssistantsView, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementWithConfigurableAiAssistantsViewData sourceViewData)
        {
            // No view fields are copied; the element is only persisted.
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement newEntity = null;
            if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newEntity = new IElement();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped instance so a wrapper parent is handled like the element
                // it wraps.
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        #endregion

        #region Action methods
        #endregion
    }
}
