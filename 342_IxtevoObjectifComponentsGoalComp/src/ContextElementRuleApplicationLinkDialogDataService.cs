/*
 * Converts between a ContextElementRuleApplicationLink entity and its dialog view data, where the
 * view data holds a nested ContextElementRuleApplicationDialogData as SemanticElement plus the id
 * of the owning diagram. CopyFromEntity either reads an existing link, querying the nested element
 * one level shallower, or builds fresh nested view data under the given parent. CopyToEntity
 * writes the nested element back by clearing it, inserting it or re-pointing and updating it, and
 * then saves the link. CreateEntity makes a new link under a SystemContextDiagram or an IElement,
 * and unwraps IDomainEntityWrapper parents first.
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
    /// The context element rule application link dialog data service
    /// </summary>
    public class ContextElementRuleApplicationLinkDialogDataService
        : EntityViewDataServiceBase<ContextElementRuleApplicationLinkDialogData, ContextElementRuleApplicationLink>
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
            ContextElementRuleApplicationLinkDialogData resultViewData,
            object parentEntity,
            ContextElementRuleApplicationLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested element is read one level shallower, floored at zero: depth 2 gives 1,
            // and depth 1, 0 or a negative value gives 0.
            int childDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;
         
            // A null sourceEntity means the dialog is for a new link, so nothing is read and the
            // nested view data is initialised instead.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, that is when the
                // nested element is queried at childDepth 0. At every other depth null is passed
                // on.
                if (depth == 1)
                {
                    // The counts are keyed by the link's own id, not by the id of the nested rule
                    // application.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                    
                // A link with no rule application leaves SemanticElement untouched in
                // resultViewData.
                if (sourceEntity.ContextElementRuleApplication != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ContextElementRuleApplicationDialogData>(session, sourceEntity.ContextElementRuleApplication, childDepth, filter, grandChildCounts);
                }
                  
                // The owner is the diagram the link sits on. If the link has no diagram,
                // OwnerEntityId is not set.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
                 
                
            }
            else
            {
                // For a new link, the parent passed in is taken as the owner. A null parent leaves
                // OwnerEntityId unset, but the nested view data is still initialised.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ContextElementRuleApplicationDialogData>(session, parent, childDepth, filter);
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
        protected override void CopyToEntity(RiaSession session, ContextElementRuleApplicationLink targetEntity, ContextElementRuleApplicationLinkDialogData sourceViewData)
        {
            // There are three cases. A null SemanticElement clears the reference. A transient one
            // has not been stored yet, so it is inserted first. A stored one is re-pointed if
            // needed and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.ContextElementRuleApplication = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // The insert returns the new id, and the entity is loaded by that id so the link
                // references the stored instance rather than view data.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.ContextElementRuleApplication = EntityService.QueryEntity<ContextElementRuleApplication>(session, entityId);
            }
            else
            {
                // The null test comes first so GetEntityId is never called with null. Comparing
                // ids avoids reloading when the link already points at the chosen element.
                if (targetEntity.ContextElementRuleApplication == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ContextElementRuleApplication))
                {
                    targetEntity.ContextElementRuleApplication = EntityService.QueryEntity<ContextElementRuleApplication>(session, sourceViewData.SemanticElement.EntityId);
                }
                // This runs whether or not the reference changed, so edits made to the nested
                // element in the dialog are stored either way.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved last, after its nested reference has been resolved in the same
            // session.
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
        /// The <see cref="ContextElementRuleApplicationLink"/>.
        /// </returns>
        protected override ContextElementRuleApplicationLink CreateEntity(RiaSession session, object parentEntity)
        {
            ContextElementRuleApplicationLink entity = null;
            // The branches are tried in order: diagram, then element, then wrapper. A parent that
            // matches none of them yields null.
            if (parentEntity is SystemContextDiagram)
            {
                var parent = (SystemContextDiagram)parentEntity;
                entity = new ContextElementRuleApplicationLink(session);
                entity.SystemContextDiagram = parent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new ContextElementRuleApplicationLink(session);
                // An IElement parent is attached through Instance.Parent instead of through the
                // SystemContextDiagram property.
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back into this method, so a wrapper around a
                // diagram or an element ends up in the matching branch above.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
