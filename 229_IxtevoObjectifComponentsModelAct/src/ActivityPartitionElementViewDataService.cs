/*
 * Maps ModelActivityPartitionElement entities and their revisions to
 * ActivityPartitionElementViewData, which records the element a partition refers to. Reading
 * exposes the referenced element's id and name and, for live entities, the owner id. Writing
 * resolves the partition from the entity's owner and the element from the id in the view data,
 * then saves. New entries get an empty name and the global partition-element stereotype and are
 * attached to their parent element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityPartitionElementViewDataService : EntityAndRevisionViewDataServiceBase<ActivityPartitionElementViewData, ModelActivityPartitionElement,
        ModelActivityPartitionElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityPartitionElementViewData resultViewData,
            object parentEntity, ModelActivityPartitionElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // An entry without a referenced element leaves ElementId and ElementName unset.
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                    resultViewData.ElementName = sourceEntity.Element.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityPartitionElement targetEntity,
            ActivityPartitionElementViewData sourceViewData)
        {
            // The partition comes from the owner, not from the view data: the owner's entity id is
            // queried as a ModelActivityPartition.
            targetEntity.Partition =
                EntityService.QueryEntity<ModelActivityPartition>(session, EntityService.GetEntityId(session, targetEntity.Owner));
            // The referenced element is resolved from ElementId alone; ElementName in the view
            // data is not written back.
            targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override ModelActivityPartitionElement CreateEntity(RiaSession session, object parentEntity,
            ActivityPartitionElementViewData sourceViewData)
        {
            var entity = CreateEntity(session, parentEntity);
            // The name is set to an empty string rather than left unset.
            entity.Name = string.Empty;

            entity.StereoType =
                session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_PARTITION_ELEMENT);
            return entity;
        }

        /// <summary>
        /// Only IElement parents are linked directly, through Parent. A domain wrapper is unwrapped
        /// and retried, any other parent gives null, and parentEntity must not be null.
        /// </summary>
        protected override ModelActivityPartitionElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityPartitionElement entity = null;

            if (parentEntity is IElement)
            {
                var parentPartition = (IElement) parentEntity;

                entity = new ModelActivityPartitionElement {Parent = parentPartition};
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Revisions expose only the referenced element's id and name; no owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            ActivityPartitionElementViewData resultViewData,
            object parentEntity, ModelActivityPartitionElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                    resultViewData.ElementName = sourceEntity.Element.Name;
                }
            }
        }
    }
}
