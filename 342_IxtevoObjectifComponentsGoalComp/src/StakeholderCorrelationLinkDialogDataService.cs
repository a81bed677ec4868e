/*
 * Maps a StakeholderCorrelationLink to a dialog whose SemanticElement is the view of the linked
 * StakeholderCorrelationRship, and writes dialog edits back. Reading hands the relationship to its
 * own view-data service at reduced depth and records the owning goal or requirements diagram.
 * Writing decides whether the relationship is cleared, newly inserted, re-pointed or updated, and
 * then saves the link. CreateEntity attaches a new link to a goal diagram, a requirements diagram
 * matched by type name, or an element, and otherwise unwraps a wrapper parent and retries.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections;
    using GoalEntityWrapper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    public class StakeholderCorrelationLinkDialogDataService : EntityViewDataServiceBase<GoalViewDatas.StakeholderCorrelationLinkDialogData, GoalEntityWrapper.StakeholderCorrelationLink>
	{
		protected override void CopyFromEntity(RiaSession session, GoalViewDatas.StakeholderCorrelationLinkDialogData resultViewData, object parentEntity, GoalEntityWrapper.StakeholderCorrelationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            int nextDepth = Math.Max(0, depth - 1);
            // This alias of parentEntity is used only to initialize the relationship view when
            // there is no source link.
            object internalParentEntity = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
				}

                if (sourceEntity.StakeholderCorrelationRship != null)
                {
                    // The relationship is queried at nextDepth, one level shallower and never
                    // below 0: depth 2 gives 1, and depth 0 stays 0. Any grandchild counts
                    // gathered at depth 1 are passed along with it.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalViewDatas.StakeholderCorrelationRshipDialogData>(session, sourceEntity.StakeholderCorrelationRship,
                        nextDepth, filter, grandChildCounts);
                }

				if (sourceEntity.GoalDiagram != null)
				{ 
					// The goal diagram takes precedence as owner; a link with neither diagram
					// leaves OwnerEntityId unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
				else if (sourceEntity.RequirementsDiagram != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}

            }
            else
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
                // Without a source link, a relationship view is initialized under parentEntity, so
                // the dialog has a SemanticElement to edit.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalViewDatas.StakeholderCorrelationRshipDialogData>(session, internalParentEntity,
                    nextDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalEntityWrapper.StakeholderCorrelationLink targetEntity, GoalViewDatas.StakeholderCorrelationLinkDialogData sourceViewData)
		{
            // A null SemanticElement only detaches the relationship from the link; the code here
            // does not delete the relationship entity itself.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.StakeholderCorrelationRship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // A transient relationship view is inserted first, and the entity is then loaded
                // back by the returned id, so the link references the persisted object.
                EntityId entityId =
                    ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.StakeholderCorrelationRship = EntityService.QueryEntity<GoalEntityWrapper.StakeholderCorrelationRship>(session, entityId);
            }
            else
            {
                // The reference is re-pointed only if the link had no relationship or its
                // relationship id differs from the view's id; otherwise the current reference is
                // kept.
                if (targetEntity.StakeholderCorrelationRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.StakeholderCorrelationRship))
                {
                    targetEntity.StakeholderCorrelationRship =
                        EntityService.QueryEntity<GoalEntityWrapper.StakeholderCorrelationRship>(session, sourceViewData.SemanticElement.EntityId);
                }
                // The relationship's own fields are then written through its service, whether or
                // not the reference changed.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
            // The link is saved last, after its relationship reference is settled in every branch.
            session.SaveOrUpdate(targetEntity);
        }


		protected override GoalEntityWrapper.StakeholderCorrelationLink CreateEntity(RiaSession session, object parentEntity)
		{
			GoalEntityWrapper.StakeholderCorrelationLink entity = null;
			if (parentEntity is GoalEntityWrapper.GoalDiagram)
			{
				var castedParentEntity = (GoalEntityWrapper.GoalDiagram)parentEntity;
				entity = new GoalEntityWrapper.StakeholderCorrelationLink(session);
				entity.GoalDiagram = castedParentEntity;
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				// Requirements diagrams are recognized by full type name rather than by a type
				// test; such a parent is cast to AbstractDomainEntityWrapper and set as owner
				// through SetOwnerWrapper.
				var castedParentEntity = (AbstractDomainEntityWrapper)parentEntity;
				entity = new GoalEntityWrapper.StakeholderCorrelationLink(session);
				entity.SetOwnerWrapper(castedParentEntity);
			}
            else if (parentEntity is IElement)
            {
                var castedParentEntity = (IElement)parentEntity;
                entity = new GoalEntityWrapper.StakeholderCorrelationLink(session);
                // For an element parent, the link is attached on the underlying Instance.
                entity.Instance.Parent = castedParentEntity;
            }
            // Try to traverse the parent entities
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // An unmatched wrapper is unwrapped and tried again; any other parent, including
                // null, yields a null entity.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
		}

	}
}
