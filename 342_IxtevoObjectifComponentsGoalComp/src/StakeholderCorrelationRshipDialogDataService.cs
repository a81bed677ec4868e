/*
 * Maps a StakeholderCorrelationRship to its dialog data, which holds Content, Effect, the name of
 * its underlying Instance and an ElementViewData for that Instance;
 * StakeholderCorrelationLinkDialogDataService nests this dialog data as its SemanticElement.
 * Reading records the stakeholder that the relationship correlates from as its owner. Writing
 * copies the scalar fields back, updates the element through its service, and saves. CreateEntity
 * attaches new relationships to a Stakeholder or an element parent, and unwraps wrapper parents
 * and retries.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections;
    using GoalEntityWrapper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

	public class StakeholderCorrelationRshipDialogDataService : EntityViewDataServiceBase<GoalViewDatas.StakeholderCorrelationRshipDialogData, GoalEntityWrapper.StakeholderCorrelationRship>
	{
		protected override void CopyFromEntity(RiaSession session, GoalViewDatas.StakeholderCorrelationRshipDialogData resultViewData, object parentEntity, GoalEntityWrapper.StakeholderCorrelationRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int nextDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, sourceEntityId);
				}

                resultViewData.Content = sourceEntity.Content;
                resultViewData.Effect = sourceEntity.Effect;
                // Name is read from the wrapped Instance rather than from the wrapper, and that
                // same Instance backs the Element view queried at full depth.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance,
                        entityType, depth, filter);
				// Only a stakeholder parent supplies an owner id; otherwise OwnerEntityId stays
				// unset.
				if (sourceEntity.ParentCorrelationFromStakeholder != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentCorrelationFromStakeholder);
				}
			}
			else
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
                // With no source relationship, the element view is initialized under parentEntity
                // instead of being queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalEntityWrapper.StakeholderCorrelationRship targetEntity, GoalViewDatas.StakeholderCorrelationRshipDialogData sourceViewData)
		{
            targetEntity.Content = sourceViewData.Content;
            targetEntity.Effect = sourceViewData.Effect;
            // The name is written back to the Instance, matching where it was read from.
            targetEntity.Instance.Name = sourceViewData.Name;
            // A missing Element view leaves the rest of the Instance's data as it was; only
            // Content, Effect and Name change.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            // The save comes after every field, including the element update, has been applied.
            session.SaveOrUpdate(targetEntity);
        }

		protected override GoalEntityWrapper.StakeholderCorrelationRship CreateEntity(RiaSession session, object parentEntity)
		{
			GoalEntityWrapper.StakeholderCorrelationRship entity = null;
			// Stakeholder is tested before IElement, so a parent matching both is set as
			// ParentCorrelationFromStakeholder.
			if (parentEntity is GoalEntityWrapper.Stakeholder)
			{
				var castedParentEntity = (GoalEntityWrapper.Stakeholder)parentEntity;
				entity = new GoalEntityWrapper.StakeholderCorrelationRship(session);
				entity.ParentCorrelationFromStakeholder = castedParentEntity;
			}
            else if (parentEntity is IElement)
            {
                var castedParentEntity = (IElement)parentEntity;
                entity = new GoalEntityWrapper.StakeholderCorrelationRship(session);
                entity.Instance.Parent = castedParentEntity;
            }
            // Try to traverse the parent entities
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // An unmatched wrapper is unwrapped through GetInstance and tried again; a
                // non-wrapper parent that matches nothing yields null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
		}

	}
}
