using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Fills the dialog for creating or editing a descriptive link on a goal or other element, and
	/// writes only the name back.
	/// </summary>
	public class CreateGoalUrlDialogDataService : EntityViewDataServiceBase<CreateGoalUrlDialogData, GoalDescriptiveLink >
	{
		/// <summary>
		/// A null source means a new link is being created, so only the owner id from the parent
		/// can be filled.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, CreateGoalUrlDialogData resultViewData, object parentEntity,
			GoalDescriptiveLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) 
			{ 
				// copy attributes of sourceEntity to resultViewData
				resultViewData.Name = sourceEntity.Instance.Name;
				
				// copy owner entity id if there is a goal
				if (sourceEntity.Goal != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
				}
				
				// do not copy references to avoid large viewdata, e.g. links back to owner
			} 
			else 
			{ // create new entity, set e.g. owner id in case of a new entity
				if (parentEntity != null) 
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}
		
		protected override void CopyToEntity(RiaSession session, GoalDescriptiveLink targetEntity, 
			CreateGoalUrlDialogData sourceViewData)
		{
			targetEntity.Instance.Name = sourceViewData.Name;
			// The edited name is saved here, so the link is stored as soon as it is copied back.
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Creates an entity instance when a new data object is to be created.
		/// </summary>
		protected override GoalDescriptiveLink CreateEntity(RiaSession session, object parentEntity)
		{
			GoalDescriptiveLink entity = null;
			
			// A Goal is checked first, so it is attached through the Goal property rather than as
			// a generic element parent.
			if ( parentEntity is Goal  )
			{
				var parent = (Goal)parentEntity;
				entity = new GoalDescriptiveLink(session);
				entity.Goal = parent;
			}
			
			else if ( parentEntity is IElement  )
			{
				var parent = (IElement)parentEntity;
				entity = new GoalDescriptiveLink(session);
				entity.Instance.Parent = parent;
			}
			
			else if ( typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()) )
			{
				// Wrappers are unwrapped and handled again by the same checks; if the parent
				// matches no branch the result is null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			
			return entity;
		}
	}
}
