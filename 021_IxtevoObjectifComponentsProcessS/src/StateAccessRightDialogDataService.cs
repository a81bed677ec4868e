/*
 * Maps a state to the access-rights dialog, reading its name, its granted StateAccess permissions
 * and its owner id, and writes the name and permissions back. Reading passes the state's
 * StateAccess items through GetItems with the filter before turning each one into
 * StateAccessViewData. Writing saves the state first and then hands the owned permission list to
 * the factory. CreateEntity uses the same parent rules as the dialog-state service.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class StateAccessRightDialogDataService : EntityViewDataServiceBase<StateAccessRightDialogData, IState>
	{
		protected override void CopyFromEntity(RiaSession session, StateAccessRightDialogData resultViewData, object parentEntity, IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            if (sourceEntity != null)
			{
                GrandChildCounts extraGrandChildCounts = null;

                // Grandchild counts are fetched only at the top expansion level; at any other
                // depth null is passed on to the permission collection.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    extraGrandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

				resultViewData.Name = sourceEntity.Name;
                // The "StateAccess" string names the collection GetItems reads, and the same
                // filter is also passed on to each permission's conversion.
                IEnumerable<StateAccess> grantedPermissions = GetItems(session, sourceEntity.StateAccess, "StateAccess", filter);
                resultViewData.GrantedPermissions = ViewDataServiceFactory.QueryViewDataCollection<StateAccessViewData>(session, grantedPermissions, depth, filter, extraGrandChildCounts);

                if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, IState targetEntity, StateAccessRightDialogData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);

            // This runs after the state is saved and receives the state as owner, its current
            // StateAccess collection and the view's GrantedPermissions.
            ViewDataServiceFactory.SaveOwnedEntityList<StateAccess, StateAccessViewData>(session, targetEntity, targetEntity.StateAccess, sourceViewData.GrantedPermissions);
        }

		/// <summary>
		/// Creates the domain object that should be the target of CopyToEntity, given the session and the owner of the domain object to create, .
		/// </summary>
		/// <param name="session">The session to use when creating the entity.</param>
		/// <param name="parentEntity">The owner of the created entity.</param>
		/// <returns>The new domain object created.</returns>
		protected override IState CreateEntity(RiaSession session, object parentEntity)
		{
			IState state = null;

			// Returns null when the parent is not a state machine, an element or a wrapper; a
			// wrapper recurses on its wrapped instance.
			if (parentEntity is IStateMachine)
			{
				IStateMachine instance = (IStateMachine)parentEntity;
				state = new IState();
				state.StateMachine = instance;
			}
			else if (parentEntity is IElement)
			{
				IElement instance = (IElement)parentEntity;
				state = new IState();
				instance.AddItemToOwnedElements(state);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				state = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return state;
		}
	}
}
