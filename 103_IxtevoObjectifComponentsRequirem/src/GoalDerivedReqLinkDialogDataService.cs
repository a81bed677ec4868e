/*
 * Maps a goal-diagram link entity to and from its dialog view data. The link holds one
 * GoalDerivedReqRshp relationship, which appears in the dialog as the nested SemanticElement.
 * CopyFromEntity fills the dialog from an existing link, taking the nested relationship and the
 * owning diagram's id. When there is no link, it fills the dialog from the caller's parent so a
 * new one can be started. CopyToEntity creates, swaps or updates the relationship before saving
 * the link, and CreateEntity builds a new link attached to the parent it is given. The nested
 * relationship is read and written through ViewDataServiceFactory, so its own service does the
 * field-level work.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices.ContextServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Service for GoalDerivedReqLinkDialogData ViewData.
    /// </summary>
    public class GoalDerivedReqLinkDialogDataService : EntityViewDataServiceBase<GoalDerivedReqLinkDialogData, GoalDerivedReqLink>
    {
        protected override void CopyFromEntity(RiaSession session, GoalDerivedReqLinkDialogData resultViewData, Object parentEntity, GoalDerivedReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is loaded one level shallower, floored at zero: depth 2 gives 1,
            // depth 1 gives 0, and depth 0 stays 0 rather than becoming -1.
            int transformedDepth = Math.Max(0, depth - 1);
            Object parent = parentEntity;
            if (sourceEntity != null && sourceEntity.GoalDeriveReqRshp != null)
            {
                // Looks up the relationship's element context, searching through its parents,
                // before any view data is built.
                RiaContextService.GetElementContext<object>(session, EntityService.GetEntityId(session, sourceEntity.GoalDeriveReqRshp), ContextSearchOption.Parents);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandCounts = null;
                // Grandchild counts are fetched only at depth 1, where the nested relationship is
                // queried at depth 0; at any other depth null is passed on to the nested query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.GoalDeriveReqRshp != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalDerivedReqRshpDialogData>(session, sourceEntity.GoalDeriveReqRshp, transformedDepth, filter, grandCounts);
                }

                // The owning goal diagram's id becomes OwnerEntityId; without a diagram the field
                // keeps whatever value the view data already had.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
            }
            else
            {
                // No link exists yet, so the caller's parent becomes the owner, and fresh
                // relationship view data is initialised against that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalDerivedReqRshpDialogData>(session, parent, transformedDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, GoalDerivedReqLink targetEntity, GoalDerivedReqLinkDialogData sourceViewData)
        {
            // An empty SemanticElement only clears the link's reference; nothing here deletes the
            // relationship entity itself.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.GoalDeriveReqRshp = null;
            }
            else
            {
                // A transient relationship is inserted first and then re-read by its new id, so
                // the link points at the persisted entity and not at the view data.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.GoalDeriveReqRshp = EntityService.QueryEntity<GoalDerivedReqRshp>(session, entityId);
                }
                else
                {
                    // The reference is re-resolved only when the link has none or the dialog chose
                    // a different id; in both cases the chosen relationship's own edits are then
                    // written.
                    if (targetEntity.GoalDeriveReqRshp == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GoalDeriveReqRshp))
                    {
                        targetEntity.GoalDeriveReqRshp = EntityService.QueryEntity<GoalDerivedReqRshp>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // The link is saved last, after its relationship has been inserted or updated.
            session.SaveOrUpdate(targetEntity);
        }

        protected override GoalDerivedReqLink CreateEntity(RiaSession session, Object parentEntity)
        {
            GoalDerivedReqLink newEntity = null;
            // The parent is matched by exact full type name, so a subclass of that diagram type
            // does not take this branch; a match is cast to AbstractDomainEntityWrapper and
            // becomes the owner wrapper.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new GoalDerivedReqLink(session);
                newEntity.SetOwnerWrapper(parentWrapper);
            }
            else if (parentEntity is IElement)
            {
                // A bare element parent becomes the Parent of the link's underlying instance.
                var parentElement = (IElement)parentEntity;
                newEntity = new GoalDerivedReqLink(session);
                newEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Any other wrapper is unwrapped and the method runs again on the inner instance,
                // so a wrapped IElement ends in the branch above. A parent that matches no branch
                // yields null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
