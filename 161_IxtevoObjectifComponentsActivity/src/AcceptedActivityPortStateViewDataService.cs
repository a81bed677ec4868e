/*
 * Converts AcceptedActivityPortState entities and their revisions into
 * AcceptedActivityPortStateViewData and writes edited view data back. Both read paths copy the
 * state element's id and name, and fill the icon only when that element is a state. Only the
 * live-entity path sets OwnerEntityId. CreateEntity attaches a new record to its ActivityPort
 * parent, and CopyToEntity then sets the state element and saves it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class AcceptedActivityPortStateViewDataService : EntityAndRevisionViewDataServiceBase<AcceptedActivityPortStateViewData, AcceptedActivityPortState, AcceptedActivityPortStateRevision>
	{
		/// <summary>
		/// Icon is set only when StateElement is an IState. Any other state element still gets its
		/// id and name copied. OwnerEntityId comes from the entity's ActivityPort, or from
		/// parentEntity when there is no source entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, AcceptedActivityPortStateViewData resultViewData, object parentEntity, AcceptedActivityPortState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				IState state = sourceEntity.StateElement as IState;
				if (state != null)
				{
					resultViewData.Icon = state.Icon;
				}
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.StateElement != null)
				{
					resultViewData.StateElementId = EntityService.GetEntityId(session, sourceEntity.StateElement);
					resultViewData.StateElementName = sourceEntity.StateElement.Name;
				}
				if (sourceEntity.ActivityPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityPort);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// StateElementId is resolved through EntityService.QueryEntity and replaces the current
		/// element. SaveOrUpdate runs only after that assignment, so the reference is stored with
		/// it.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, AcceptedActivityPortState targetEntity, AcceptedActivityPortStateViewData sourceViewData)
		{
			targetEntity.StateElement = EntityService.QueryEntity<IStateElement>(session, sourceViewData.StateElementId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// An ActivityPort parent gets the new state added to its accepted-state collection. A
		/// wrapper is unwrapped and the call repeats on the wrapped instance. Any other parent type
		/// gets null.
		/// </summary>
		protected override AcceptedActivityPortState CreateEntity(RiaSession session, object parentEntity)
		{
			AcceptedActivityPortState acceptedActivityPortState = null;
			if (parentEntity is ActivityPort)
			{
				ActivityPort activityPort = (ActivityPort)parentEntity;
				acceptedActivityPortState = new AcceptedActivityPortState();
				activityPort.AddItemToAcceptedActivityPortStates(acceptedActivityPortState);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				acceptedActivityPortState = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return acceptedActivityPortState;
		}

		/// <summary>
		/// Mirrors CopyFromEntity, but the icon needs an IStateRevision, and OwnerEntityId is never
		/// set, whatever parentEntity is.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, AcceptedActivityPortStateViewData resultViewData, object parentEntity, AcceptedActivityPortStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				IStateRevision state = sourceEntity.StateElement as IStateRevision;
				if (state != null)
				{
					resultViewData.Icon = state.Icon;
				}
			}
			if (sourceEntity != null && sourceEntity.StateElement != null)
			{
				resultViewData.StateElementId = EntityService.GetEntityId(session, sourceEntity.StateElement);
				resultViewData.StateElementName = sourceEntity.StateElement.Name;
			}
		}
	}
}
