/*
 * Converts a stakeholder-requirement-interest link to and from the dialog view data in which its
 * nested relationship is edited. CopyFromEntity fills the view data from an existing link or, when
 * none is given, starts a fresh relationship under the parent. CopyToEntity writes the
 * relationship back, inserting it first if still transient, then saves the link. CreateEntity
 * attaches a new link to a diagram, an element, or a wrapper's unwrapped instance.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class StakeholderReqInterestLinkDialogDataService : EntityViewDataServiceBase<StakeholderReqInterestLinkDialogData, StakeholderReqInterestLink>
    {
        /// <summary>
        /// Copies the viewdata entity from the given entity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderReqInterestLinkDialogData resultViewData, object parentEntity, StakeholderReqInterestLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested data loads one level shallower, never below zero: depth 3 gives 2, depth 1
            // and 0 give 0.
            var childDepth = Math.Max(0, depth - 1);
            object ownerEntity = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1, where the relationship is queried at depth
                // 0, and are passed to that query; otherwise null goes with it.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.StakeholderReqInterestRelationship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StakeholderReqInterestRshpDialogData>(session, sourceEntity.StakeholderReqInterestRelationship, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.RequirementsDiagram != null)
                {
                    // The owner id is the diagram holding the link, not parentEntity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                // With no source entity a new link is being prepared: owner from the parent if
                // given, and new relationship view data under that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StakeholderReqInterestRshpDialogData>(session, ownerEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Copies the entity from the given RiaViewData object.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StakeholderReqInterestLink targetEntity, StakeholderReqInterestLinkDialogData sourceViewData)
        {
            // A null SemanticElement detaches the relationship from the link.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.StakeholderReqInterestRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // A transient relationship is inserted first to obtain an id, then the entity with
                // that id is attached.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.StakeholderReqInterestRelationship = EntityService.QueryEntity<StakeholderReqInterestRelationship>(session, entityId);
            }
            else
            {
                // The link is repointed only when it holds no relationship or a different one; the
                // relationship's own edits are saved below either way.
                if (targetEntity.StakeholderReqInterestRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.StakeholderReqInterestRelationship))
                {
                    targetEntity.StakeholderReqInterestRelationship = EntityService.QueryEntity<StakeholderReqInterestRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // Saving comes last, so the link is stored with its settled relationship reference.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates an entity of the service's entity type within the given parent entity using the given RiaSession.
        /// </summary>
        protected override StakeholderReqInterestLink CreateEntity(RiaSession session, object parentEntity)
        {
            StakeholderReqInterestLink result = null;
            
            // For diagrams
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // A requirements diagram, matched by full type name, becomes the owner wrapper of
                // the new link.
                var parentEntityWrapper = (AbstractDomainEntityWrapper)parentEntity;
                result = new StakeholderReqInterestLink(session);
                result.SetOwnerWrapper(parentEntityWrapper);
            }
            else if (parentEntity is IElement)
            {
                // An element parent becomes the parent of the link's underlying instance.
                var parentElement = (IElement)parentEntity;
                result = new StakeholderReqInterestLink(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Other wrappers are unwrapped and the method recurses on their instance.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // A parent matching none of the branches yields null.
            return result;
        }
    }
}
