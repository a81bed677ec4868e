/*
 * Maps a DatabaseUser into a password-reset-request view and back, and creates new users under a
 * parent. Reading only fills the owner id: from the user's Owner when a user exists, otherwise
 * from the parent entity. Saving persists the entity unchanged, since no view fields are copied
 * onto it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class DatabaseUserPasswordResetRequestViewDataService : EntityViewDataServiceBase<DatabaseUserPasswordResetRequestViewData, DatabaseUser>
	{
		#region CopyFrom/CopyTo

		protected override void CopyFromEntity(RiaSession session, DatabaseUserPasswordResetRequestViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity, the view describes a user still to be created, so the
				// parent becomes its owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, DatabaseUserPasswordResetRequestViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
		{
			DatabaseUser newEntity = null;
			if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				newEntity = new DatabaseUser();
				element.AddItemToOwnedElements(newEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapper parents are unwrapped and the call recurses on the inner instance, so
				// the IElement branch above does the creation.
				newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		#endregion

		#region Action methods

		#endregion
	}
}
