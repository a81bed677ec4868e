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
    public class ElementVariationViewDataService :
        EntityAndRevisionViewDataServiceBase<ElementVariationViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ElementVariationViewData resultViewData,
            object parentEntity,
            IElement sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Without a source element, only the owner ID can be filled, and it comes from
            // parentEntity when that is present.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Counts are only computed for depth 1; deeper levels hand null to
                // QueryViewDataCollection.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The string must name the AssignedVariations property, because it is handed to
                // GetItems together with the filters.
                IEnumerable<VariationAsset> assignedVariations =
                    GetItems<VariationAsset>(session, sourceEntity.AssignedVariations,
                    "AssignedVariations", filter);

                resultViewData.AssignedVariations =
                    ViewDataServiceFactory.QueryViewDataCollection<VariationAssetViewData>(
                        session, assignedVariations, depth, filter, grandChildCounts);

                // check if the element has an owner.
                if (sourceEntity.Owner != null)
                {
                    // If the element has no owner, the existing OwnerEntityId is left unchanged.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Same as CopyFromEntity but for revisions: it maps AssignedVariations of the revision and
        /// never sets OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ElementVariationViewData resultViewData,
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

                IEnumerable<VariationAssetRevision> assignedVariations =
                    GetItems<VariationAssetRevision>(session, sourceEntity.AssignedVariations,
                    "AssignedVariations", filter);

                resultViewData.AssignedVariations =
                    ViewDataServiceFactory.QueryViewDataCollection<VariationAssetViewData>(
                        session, assignedVariations, depth, filter, grandChildCounts);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            IElement targetEntity,
            ElementVariationViewData sourceViewData)
        {
            // The element is saved first, so the assigned list is handled for an element the
            // session already holds.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(
                session, targetEntity, targetEntity.AssignedVariations, sourceViewData.AssignedVariations);
        }

        /// <summary>
        /// Returns null if parentEntity is neither an IElement nor a wrapper. parentEntity must not
        /// be null, since GetType is called on it in the second branch.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdVariationConsumer = null;
            if (parentEntity is IElement)
            {
                IElement systemSpecification = (IElement)parentEntity;
                createdVariationConsumer = new IElement();
                // The new element is tied to its parent through the parent's owned elements
                // collection.
                systemSpecification.AddItemToOwnedElements(createdVariationConsumer);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps and recurses, so a wrapped IElement is treated exactly like a direct
                // one.
                createdVariationConsumer =
                    CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            return createdVariationConsumer;
        }
    }
}
