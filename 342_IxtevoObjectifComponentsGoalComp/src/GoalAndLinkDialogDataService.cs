/*
 * Converts between a GoalAndLink entity and its dialog view data, which carries a nested
 * GoalAndRelationshipDialogData as SemanticElement and the id of the owning GoalDiagram. Reading
 * fills the view data from an existing link, or for a new link initialises the nested relationship
 * data under the parent. Writing resolves the nested relationship by clearing, inserting or
 * re-pointing it, pushes its edits, and saves the link. CreateEntity attaches a new link to a
 * GoalDiagram or an IElement, unwrapping IDomainEntityWrapper parents by recursion.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// The goal and link dialog data service
    /// </summary>
    public class GoalAndLinkDialogDataService
        : EntityViewDataServiceBase<GoalAndLinkDialogData, GoalAndLink>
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
            GoalAndLinkDialogData resultViewData,
            object parentEntity,
            GoalAndLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested relationship is read one level below this link, never below zero: depth 3
            // gives 2, and depth 0 stays 0.
            int childDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;
         
            // An existing link is read. A null link means a new dialog, so only the owner and
            // fresh nested data are set up.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are computed only at depth 1, where the nested data is queried at
                // childDepth 0. At other depths null goes to the query.
                if (depth == 1)
                {
                    // The counts use the link's id, not the relationship's id.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                    
                // Without a GoalAndRelationship, SemanticElement keeps whatever value
                // resultViewData already had.
                if (sourceEntity.GoalAndRelationship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalAndRelationshipDialogData>(session, sourceEntity.GoalAndRelationship, childDepth, filter, grandChildCounts);
                }
                  
                // OwnerEntityId is taken from the GoalDiagram and stays unset when the link has
                // none.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                 
                
            }
            else
            {
                // For a new link, the owner is the supplied parent, if there is one. The nested
                // data is initialised even when the parent is null.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalAndRelationshipDialogData>(session, parent, childDepth, filter);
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
        protected override void CopyToEntity(RiaSession session, GoalAndLink targetEntity, GoalAndLinkDialogData sourceViewData)
        {
            // A null SemanticElement removes the relationship from the link. A transient one is
            // inserted, and a persisted one is matched by id and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.GoalAndRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // InsertViewData returns the stored id, and the entity loaded by that id becomes
                // the link's relationship.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.GoalAndRelationship = EntityService.QueryEntity<GoalAndRelationship>(session, entityId);
            }
            else
            {
                // The null check short-circuits before GetEntityId. The reference is replaced only
                // when the chosen relationship's id differs from the current one.
                if (targetEntity.GoalAndRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GoalAndRelationship))
                {
                    targetEntity.GoalAndRelationship = EntityService.QueryEntity<GoalAndRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                // The nested relationship's edits are written even when the link already pointed
                // at it.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved after its relationship reference has been settled.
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
        /// The <see cref="GoalAndLink"/>.
        /// </returns>
        protected override GoalAndLink CreateEntity(RiaSession session, object parentEntity)
        {
            GoalAndLink entity = null;
            // The parent types are checked in this order. A non-null parent that is none of them
            // produces null.
            if (parentEntity is GoalDiagram)
            {
                var parent = (GoalDiagram)parentEntity;
                entity = new GoalAndLink(session);
                entity.GoalDiagram = parent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new GoalAndLink(session);
                // For an IElement parent, the link is attached through Instance.Parent and
                // GoalDiagram is not assigned here.
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper's inner instance is fed back into CreateEntity so it reaches the
                // diagram or element branch.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
