/*
 * Converts state entities and their revisions into dialog-state view data, and writes that data
 * back. Reading copies icon, position and name, and records the owner's entity id, taking it from
 * the parent when there is no entity yet. Writing back copies only the position and then saves.
 * CreateEntity builds a new state attached to a state machine or to an owning element, and unwraps
 * entity wrappers recursively until it finds one of these.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class ProcessStateMachineDialogStateViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineDialogStateViewData, IState, IStateRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineDialogStateViewData resultViewData, object parentEntity, IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.Position = sourceEntity.Position;
				resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // This branch runs only when the source is missing, as for a state not yet
                // created, so the parent supplies the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
		}

		/// <summary>
		/// Revisions give no owner here, so only icon, position and name are copied and
		/// OwnerEntityId is not set.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineDialogStateViewData resultViewData, object parentEntity, IStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.Position = sourceEntity.Position;
				resultViewData.Name = sourceEntity.Name;
			}
		}

		protected override void CopyToEntity(RiaSession session, IState targetEntity, ProcessStateMachineDialogStateViewData sourceViewData)
		{
			// Only Position flows back to the entity; icon and name in the view are not written.
			targetEntity.Position = sourceViewData.Position;
			session.SaveOrUpdate(targetEntity);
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

			// The parent is checked in order. A state machine becomes the new state's machine, an
			// element takes the state as an owned element, and a wrapper is unwrapped and the
			// check runs again. Any other parent yields null.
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
