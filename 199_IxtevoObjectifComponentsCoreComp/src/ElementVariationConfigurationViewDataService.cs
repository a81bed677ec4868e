/*
 * Converts an element's consumed variation configurations between the domain model and
 * ElementVariationConfigurationViewData, for both live elements and their revisions. On reading,
 * the ConsumedVariations collection is fetched under the given filters and turned into child view
 * data by ViewDataServiceFactory. At the top depth, grandchild counts for the element are computed
 * first and passed along. On writing, the element is saved and then its owned list and the
 * view-data list go to SaveOwnedEntityList. New elements are attached to a parent element, and
 * domain wrappers are unwrapped first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAssemblyService;
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementVariationConfigurationViewDataService :
        EntityAndRevisionViewDataServiceBase
        <ElementVariationConfigurationViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ElementVariationConfigurationViewData resultViewData,
            object parentEntity,
            IElement sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // With no source element, as for an item not yet created, only the owner ID is taken
            // from parentEntity and ConsumedVariations stays unset.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are gathered only at depth 1; at any deeper level null is
                // passed to the factory instead.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The property name string goes with the filters to GetItems, so it must match the
                // ConsumedVariations property exactly.
                IEnumerable<VariationConfiguration> consumedVariations =
                    GetItems<VariationConfiguration>(session, sourceEntity.ConsumedVariations,
                    "ConsumedVariations", filter);

                resultViewData.ConsumedVariations =
                    ViewDataServiceFactory.QueryViewDataCollection<VariationConfigurationViewData>(
                        session, consumedVariations, depth, filter, grandChildCounts);

                // check if the element has an owner.
                if (sourceEntity.Owner != null)
                {
                    // An element with no owner keeps whatever OwnerEntityId the view data already
                    // had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Follows the same path as CopyFromEntity but with revision types, and it never sets
        /// OwnerEntityId, not even from parentEntity.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ElementVariationConfigurationViewData resultViewData,
            object parentEntity,
            IElementRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                IEnumerable<VariationConfigurationRevision> consumedVariations =
                    GetItems<VariationConfigurationRevision>(session, sourceEntity.ConsumedVariations,
                    "ConsumedVariations", filter);

                resultViewData.ConsumedVariations =
                    ViewDataServiceFactory.QueryViewDataCollection<VariationConfigurationViewData>(
                        session, consumedVariations, depth, filter, grandChildCounts);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            IElement targetEntity,
            ElementVariationConfigurationViewData sourceViewData)
        {
            // The element is saved before its owned list is handled, so the list is processed
            // against an element the session already tracks.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(
                session, targetEntity, targetEntity.ConsumedVariations, sourceViewData.ConsumedVariations);
        }

        /// <summary>
        /// Returns null when parentEntity is neither an IElement nor a wrapper. A non-null parent
        /// is required, because GetType is called on it whenever it is not an IElement.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdVariationConfigurator = null;
            if (parentEntity is IElement)
            {
                IElement systemSpecification = (IElement)parentEntity;
                createdVariationConfigurator = new IElement();
                // The new element is linked by adding it to the parent's owned elements, not by
                // setting a property on the child.
                systemSpecification.AddItemToOwnedElements(createdVariationConfigurator);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks again, so wrappers nested
                // inside wrappers are unwrapped one level per call.
                createdVariationConfigurator =
                    CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            return createdVariationConfigurator;
        }
    }
}
