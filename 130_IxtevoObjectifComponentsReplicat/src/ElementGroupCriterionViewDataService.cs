/*
 * Maps element group criteria and their revisions to view data and back. Reading an entity fills
 * the stereotype id and name and the owning group's id. Reading a revision fills only the
 * stereotype fields. When no source entity is given, the owner id falls back to the parent passed
 * in. Writing resolves the stereotype from the id in the view data and saves the entity through
 * the session. New criteria are created under an element group, and wrapped parents are unwrapped
 * first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ElementGroupCriterionViewDataService :
        EntityAndRevisionViewDataServiceBase<ElementGroupCriterionViewData, ElementGroupCriterion, ElementGroupCriterionRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementGroupCriterionViewData resultViewData, object parentEntity, ElementGroupCriterion sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // With no source entity, the owner id is taken from the parent argument instead of the
            // entity's ElementGroup.
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ElementGroup != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ElementGroup);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revisions get no owner id here; only the stereotype id and name are copied, and only
        /// when a stereotype is assigned.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ElementGroupCriterionViewData resultViewData, object parentEntity, ElementGroupCriterionRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ElementGroupCriterion targetEntity, ElementGroupCriterionViewData sourceViewData)
        {
            // The stereotype is looked up by the id the view data carries, so a changed
            // StereoTypeId reassigns the stereotype before the save.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override ElementGroupCriterion CreateEntity(RiaSession session, object parentEntity)
        {
            ElementGroupCriterion entity = null;
            // Parents that are neither an ElementGroup nor an IDomainEntityWrapper yield null. A
            // wrapper is unwrapped with GetInstance and the method recurses, so a wrapped
            // ElementGroup reaches this first branch.
            if (parentEntity is ElementGroup)
            {
                ElementGroup owner = (ElementGroup)parentEntity;
                entity = new ElementGroupCriterion();
                // The new criterion is added to the owner's criteria collection here, so it is
                // linked to its group as soon as it is created.
                owner.AddItemToElementGroupCriteria(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
