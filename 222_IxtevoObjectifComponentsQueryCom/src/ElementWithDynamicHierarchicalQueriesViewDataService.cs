/*
 * Maps an element to a view data that lists the dynamic hierarchical queries available for it. The
 * element's stereotype is asked for all AvailableHierarchicalQueryForStereotype links in the
 * element's context. Each link is then turned into AvailableDynamicHierarchicalQueryViewData
 * through ViewDataServiceFactory at the same depth. Writing back only saves the element, and
 * CreateEntity makes a new element owned by a parent element, unwrapping domain entity wrappers
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Element = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ElementWithDynamicHierarchicalQueriesViewDataService
        : EntityViewDataServiceBase<ElementWithDynamicHierarchicalQueriesViewData, Element>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ElementWithDynamicHierarchicalQueriesViewData resultViewData,
            object parentEntity,
            Element sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            // The list starts empty, so a call without a source entity still yields an empty
            // collection rather than null.
            IEnumerable<AvailableHierarchicalQueryForStereotype> stereoTypes = new List<AvailableHierarchicalQueryForStereotype>();
            if (sourceEntity != null)
            {
                // The context is resolved from the session for this element and passed to the
                // stereotype lookup, so the links are chosen for that context as well as for the
                // stereotype.
                Element context = session.GetContext(sourceEntity);
                stereoTypes = sourceEntity.StereoType.GetAllAvailableHierarchicalQueriesForStereotype(session, context, null);
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.Owner != null)
                {
                    // The owner id is the element's own owner, not the parent entity that was
                    // passed in.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent entity's id becomes the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // The collection is built even when there is no source entity, in which case the empty
            // list is passed. Depth is passed as received rather than reduced.
            resultViewData.AvailableDynamicHierarchicalQueries =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableDynamicHierarchicalQueryViewData>(session, stereoTypes, depth, filter);
        }
        
        /// <summary>
        /// No field of the view data is copied back, and the element is only saved in the session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Element targetEntity, ElementWithDynamicHierarchicalQueriesViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        protected override Element CreateEntity(RiaSession session, object parentEntity)
        {
            Element element = null;
            // Parents that are neither an element nor a domain entity wrapper return null.
            if (parentEntity is Element)
            {
                var parent = parentEntity as Element;
                element = new Element();
                // The new element is added to the parent's owned elements before it is returned,
                // which is what ties it to its owner.
                parent.AddItemToOwnedElements(element);
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses, so a wrapped
                // element ends up as the parent.
                element = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return element;
        }
    }
}
