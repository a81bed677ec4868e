/*
 * Maps ProjectBudget entities to and from ValueStreamBudgetViewData. Reading copies the budget
 * amount, the validity range and the owner id. Writing copies the three values back and saves the
 * budget. Creation attaches a new budget to a Project or ValueStream parent.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	
	public class ValueStreamBudgetViewDataService :
		EntityViewDataServiceBase<ValueStreamBudgetViewData, ProjectBudget>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ValueStreamBudgetViewData resultViewData,
			object parentEntity,
			ProjectBudget sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// With no source entity only the owner id is set, taken from the parent.
			if (null != sourceEntity)
			{
				resultViewData.Budget = sourceEntity.Budget;
				resultViewData.ValidFrom = sourceEntity.ValidFrom;
				resultViewData.ValidTo = sourceEntity.ValidTo;
				// A budget linked to a Project reports the project as its owner even if a
				// ValueStream is also set; with neither set, OwnerEntityId stays unset.
				if (null != sourceEntity.Project)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
				else if (null != sourceEntity.ValueStream)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ValueStream);
				}
				
			}
			else if (null != parentEntity)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		protected override void CopyToEntity(
			RiaSession session,
			ProjectBudget targetEntity,
			ValueStreamBudgetViewData sourceViewData)
		{
			// Owner links are never written back; only the amount and the dates change before the
			// save.
			targetEntity.Budget = sourceViewData.Budget;
			targetEntity.ValidFrom = sourceViewData.ValidFrom;
			targetEntity.ValidTo = sourceViewData.ValidTo;
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ProjectBudget CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			// Returns null when the parent is not a Project, a ValueStream or a wrapper.
			// parentEntity must not be null, since the last check calls GetType on it.
			ProjectBudget rootEntity = null;
			if (parentEntity is Project)
			{
				var parentProject = (Project) parentEntity;
				rootEntity = new ProjectBudget();
				// A project parent takes the budget through AddItemToBudgets, while a value stream
				// parent is only set on the budget's ValueStream property.
				parentProject.AddItemToBudgets(rootEntity);
			}
			else if (parentEntity is ValueStream)
			{
				var parentValueStream = (ValueStream) parentEntity;
				rootEntity = new ProjectBudget();
				rootEntity.ValueStream = parentValueStream;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and run through the same checks again.
				rootEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
				
			}
			return rootEntity;
		}
		

	}
}
