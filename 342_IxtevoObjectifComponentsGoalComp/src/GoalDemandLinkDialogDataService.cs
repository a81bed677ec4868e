/*
 * Converts between a GoalDemandLink entity and its dialog view data, which nests a
 * GoalDemandRelationshipDialogData as SemanticElement and records the id of the owning
 * GoalDiagram. Reading either copies from an existing link, querying the nested relationship one
 * level shallower, or prepares fresh nested data under the parent. Writing settles the nested
 * relationship by clearing, inserting or re-pointing it, saves its edits, and then saves the link.
 * CreateEntity attaches new links to a GoalDiagram or an IElement, unwrapping IDomainEntityWrapper
 * parents.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;

    /// <summary>
    /// The goal demand link dialog data service
    /// </summary>
    public class GoalDemandLinkDialogDataService
        : EntityViewDataServiceBase<GoalDemandLinkDialogData, GoalDemandLink>
    {
        /// <summary>
        /// Copies from entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param> 
        /// <param name="resultViewData">
        /// The result view data.
        /// </param>
        /// <param name="parentEntity">
        /// The parent entity.
        /// </param>
        /// <param name="sourceEntity">
        /// The source entity.
        /// </param>
        /// <param name="entityType">
        /// Type of the entity.
        /// </param>
        /// <param name="depth">
        /// The depth.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        protected override void CopyFromEntity(
            RiaSession session,
            GoalDemandLinkDialogData resultViewData,
            object parentEntity,
            GoalDemandLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested depth is one less than depth and never negative: depth 1 gives 0, and
            // depth 0 also gives 0.
            int childDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;

            // A null sourceEntity marks a new link, which gets only an owner id and initialised
            // nested data.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1. Otherwise the nested
                // query receives null.
                if (depth == 1)
                {
                    // The counts are looked up by the link's own entity id.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                    
                // A link without a demand relationship leaves SemanticElement as it already was.
                if (sourceEntity.GoalDemandRelationship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalDemandRelationshipDialogData>(session, sourceEntity.GoalDemandRelationship, childDepth, filter, grandChildCounts);
                }
                  
                // The owner id comes from the GoalDiagram and is left unset when there is none.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
               
            }
            else
            {
                // For a new link, the supplied parent is the owner if present. Nested data is
                // initialised even with a null parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalDemandRelationshipDialogData>(session, parent, childDepth, filter);
            }
            
               
        }

        /// <summary>
        /// Copies to entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="targetEntity">
        /// The target entity.
        /// </param>
        /// <param name="sourceViewData">
        /// The source view data.
        /// </param>
        protected override void CopyToEntity(RiaSession session, GoalDemandLink targetEntity, GoalDemandLinkDialogData sourceViewData)
        {
            // There are three cases. A null SemanticElement clears the relationship, a transient
            // one is inserted first, and a persisted one is looked up by id and updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.GoalDemandRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // The id returned by the insert is used to load the entity, so the link holds a
                // stored relationship.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.GoalDemandRelationship = EntityService.QueryEntity<GoalDemandRelationship>(session, entityId);
            }
            else
            {
                // The null check prevents GetEntityId being called on null. The reference changes
                // only when the ids differ.
                if (targetEntity.GoalDemandRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GoalDemandRelationship))
                {
                    targetEntity.GoalDemandRelationship = EntityService.QueryEntity<GoalDemandRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                // Edits to the nested relationship are stored whether or not the reference
                // changed.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved once its relationship reference is resolved.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="parentEntity">
        /// The parent entity.
        /// </param>
        /// <returns>
        /// The <see cref="GoalDemandLink"/>.
        /// </returns>
        protected override GoalDemandLink CreateEntity(RiaSession session, object parentEntity)
        {
            GoalDemandLink entity = null;
            // The parent is matched as a diagram, then as an element, then as a wrapper. A parent
            // matching none of them yields null.
            if (parentEntity is GoalDiagram)
            {
                var parent = (GoalDiagram)parentEntity;
                entity = new GoalDemandLink(session);
                entity.GoalDiagram = parent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new GoalDemandLink(session);
                // An IElement parent is attached through Instance.Parent, and GoalDiagram is not
                // set here.
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion on the wrapper's instance lets a wrapped diagram or element reach its
                // own branch.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
