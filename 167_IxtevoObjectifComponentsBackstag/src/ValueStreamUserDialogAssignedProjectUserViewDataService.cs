/*
 * Maps ProjectUser entities to ValueStreamUserDialogAssignedProjectUserViewData and back. Reading
 * flattens the linked User and its DatabaseUser into ids and a full name, and adds the owner id.
 * Writing compares the view data's ids with those of the entity's current links. A changed user id
 * relinks the User, while an unchanged one lets the nested DatabaseUser be relinked or its full
 * name edited. Any mismatch that fits neither case raises a version-conflict exception. Creation
 * attaches a new ProjectUser to a Project or an owning element.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	
	public class ValueStreamUserDialogAssignedProjectUserViewDataService :
		EntityViewDataServiceBase<ValueStreamUserDialogAssignedProjectUserViewData, ProjectUser>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ValueStreamUserDialogAssignedProjectUserViewData resultViewData,
			object parentEntity,
			ProjectUser sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (null != sourceEntity)
			{
				if (1 == depth)
				{
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					var countOfGrandChildren = base.GetGrandChildCounts(session, sourceEntityId);
				}
				// The DatabaseUser fields are filled only when the User has one, but UserId is set
				// whenever a User exists.
				if (null != sourceEntity.User)
				{
					if (null != sourceEntity.User.DatabaseUser)
					{
						resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
						resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);;
					}
					resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);;
				}
				if (null != sourceEntity.Owner)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				
			}
			else if (null != parentEntity)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		protected override void CopyToEntity(
			RiaSession session,
			ProjectUser targetEntity,
			ValueStreamUserDialogAssignedProjectUserViewData sourceViewData)
		{
			// Null when the entity currently has no User.
			EntityId targetUserId = null == targetEntity.User ? null : EntityService.GetEntityId(session, targetEntity.User);
			// A null UserId unlinks the user. An id that differs ignoring version loads and links
			// that User, so the DatabaseUser name is not edited in the same call.
			if (null == sourceViewData.UserId)
			{
				targetEntity.User = null;
			}
			else if (!sourceViewData.UserId.EqualsIgnoreVersion(targetUserId))
			{
				targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.UserId);
			}
			else if (targetUserId == sourceViewData.UserId)
			{
				// Reached only when the ids match ignoring version and == also holds; if == fails,
				// the final else throws EntityVersionConflict.
				EntityId targetDatabaseUserId = null == targetEntity.User.DatabaseUser ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);
				// The same pattern one level down: null unlinks, a different id relinks, and a
				// matching id copies the full name and saves the DatabaseUser.
				if (null == sourceViewData.DatabaseUserId)
				{
					targetEntity.User.DatabaseUser = null;
				}
				else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(targetDatabaseUserId))
				{
					targetEntity.User.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
				}
				else if (targetDatabaseUserId == sourceViewData.DatabaseUserId)
				{
					targetEntity.User.DatabaseUser.FullName = sourceViewData.DatabaseUserFullName;
					session.SaveOrUpdate(targetEntity.User.DatabaseUser);
				}
				
				else
				{
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
				
				// The User is saved after its DatabaseUser changes, and the ProjectUser is saved
				// last.
				session.SaveOrUpdate(targetEntity.User);
			}
			
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ProjectUser CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			// A Project parent is set on the Project property, while an element parent adds the
			// item to its owned elements. Any other parent that is not a wrapper yields null, and
			// a null parent reaches GetType.
			ProjectUser rootEntity = null;
			if (parentEntity is Project)
			{
				var parentProject = (Project) parentEntity;
				rootEntity = new ProjectUser();
				rootEntity.Project = parentProject;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement) parentEntity;
				rootEntity = new ProjectUser();
				parentElement.AddItemToOwnedElements(rootEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and checked again.
				rootEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
				
			}
			return rootEntity;
		}
		

	}
}
