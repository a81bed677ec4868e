/*
 * Maps AccessToken entities to and from AccessTokenViewData. Reading copies the expiry and name,
 * turns the linked element hierarchy access into its kind and id, and records the token's database
 * user as owner. With no entity, only the parent is recorded as owner. Writing copies the scalars
 * back, then clears, swaps or edits the hierarchy access depending on how the incoming id compares
 * with the current one, and saves through the session. New tokens are created only under a
 * DatabaseUser, reached directly or through a domain entity wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class AccessTokenViewDataService : EntityViewDataServiceBase<AccessTokenViewData, AccessToken>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			AccessTokenViewData resultViewData,
			object parentEntity,
			AccessToken sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ExpirationDateTime = sourceEntity.ExpirationDateTime;
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.ElementHierarchyAccess != null)
				{
					resultViewData.ElementHierarchyAccessElementHierarchyAccessKind = sourceEntity.ElementHierarchyAccess.ElementHierarchyAccessKind;
					resultViewData.ElementHierarchyAccessId = EntityService.GetEntityId(session, sourceEntity.ElementHierarchyAccess);
				}
				if (sourceEntity.DatabaseUser != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			AccessToken targetEntity,
			AccessTokenViewData sourceViewData)
		{
			targetEntity.ExpirationDateTime = sourceViewData.ExpirationDateTime;
			targetEntity.Name = sourceViewData.Name;
			// The current id is captured before any assignment so the incoming id can be compared
			// against what the token held until now.
			EntityId oldElementHierarchyAccessId = (targetEntity.ElementHierarchyAccess == null) ?
				null :
				EntityService.GetEntityId(session, targetEntity.ElementHierarchyAccess);
			if (sourceViewData.ElementHierarchyAccessId == null)
			{
				targetEntity.ElementHierarchyAccess = null;
			}
			else if (!sourceViewData.ElementHierarchyAccessId.EqualsIgnoreVersion(oldElementHierarchyAccessId))
			{
				targetEntity.ElementHierarchyAccess = EntityService.QueryEntity<ElementHierarchyAccess>(session, sourceViewData.ElementHierarchyAccessId);
			}
			else if (oldElementHierarchyAccessId == sourceViewData.ElementHierarchyAccessId)
			{
				targetEntity.ElementHierarchyAccess.ElementHierarchyAccessKind = sourceViewData.ElementHierarchyAccessElementHierarchyAccessKind;
				session.SaveOrUpdate(targetEntity.ElementHierarchyAccess);
			}
			else
			{
				// Reached when the ids match once version is ignored but the == comparison fails,
				// which is reported as a version conflict.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Wrappers are unwrapped recursively, and any other parent yields null; a null parent
		/// fails both tests and throws at GetType.
		/// </summary>
		protected override AccessToken CreateEntity(RiaSession session, object parentEntity)
		{
			AccessToken returnValue = null;
			if (parentEntity is DatabaseUser)
			{
				DatabaseUser parentDbUser = (DatabaseUser)parentEntity;
				returnValue = new AccessToken();
				// Adding the token to the user's collection links it to its owner before it is
				// saved.
				parentDbUser.AddItemToPersonalAccessTokens(returnValue);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				returnValue = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return returnValue;
		}
	}
}
