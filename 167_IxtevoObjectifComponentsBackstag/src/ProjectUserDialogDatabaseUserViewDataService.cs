/*
 * Maps a DatabaseUser to the account fields shown in a project user dialog and writes them back.
 * Reading first refuses to run when the session's own database user is disabled. It then blanks
 * the password, derives the authentication mode, and copies the login, name, disabled flag, photo
 * and contact data, and the owner. Writing copies the same fields except the password and mode,
 * then saves. New users are attached to an IElement parent, reached directly or through a domain
 * entity wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUserDialogDatabaseUserViewDataService
		: EntityViewDataServiceBase<ProjectUserDialogDatabaseUserViewData, DatabaseUser>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ProjectUserDialogDatabaseUserViewData resultViewData,
			object parentEntity,
			DatabaseUser sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// The check applies to the calling session's own database user, not to sourceEntity,
			// and it runs even when sourceEntity is null.
			if (session.GetDatabaseUser().IsDisabled)
			{
				throw new Exception("DatabaseUser is disabled.");
			}
			if (sourceEntity != null)
			{
				// The password is never sent out; for an existing user it is always set to an
				// empty string.
				resultViewData.Password = string.Empty;
				// A missing password hash is read as Windows authentication; for example, a user
				// that has a hash gets false.
				resultViewData.IsWindowsAuthenticationMode = sourceEntity.PasswordHash == null;
			}
			if (sourceEntity != null)
			{
				resultViewData.Login = sourceEntity.Login;
				resultViewData.FullName = sourceEntity.FullName;
				resultViewData.IsDisabled = sourceEntity.IsDisabled;
				resultViewData.Photo = sourceEntity.Photo;
				resultViewData.EMail = sourceEntity.EMail;
				resultViewData.Initials = sourceEntity.Initials;
				resultViewData.Phone = sourceEntity.Phone;
				resultViewData.Mobile = sourceEntity.Mobile;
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

		protected override void CopyToEntity(
			RiaSession session,
			DatabaseUser targetEntity,
			ProjectUserDialogDatabaseUserViewData sourceViewData) 
		{
			// The password and authentication mode are not written back; only these profile fields
			// and the disabled flag are.
			targetEntity.Login = sourceViewData.Login;
			targetEntity.FullName = sourceViewData.FullName;
			targetEntity.IsDisabled = sourceViewData.IsDisabled;
			targetEntity.Photo = sourceViewData.Photo;
			targetEntity.EMail = sourceViewData.EMail;
			targetEntity.Initials = sourceViewData.Initials;
			targetEntity.Phone = sourceViewData.Phone;
			targetEntity.Mobile = sourceViewData.Mobile;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Returns null for any other parent; a null parent throws at GetType.
		/// </summary>
		protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
		{
			DatabaseUser returnValue = null;
			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				returnValue = new DatabaseUser();
				parent.AddItemToOwnedElements(returnValue);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				returnValue = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return returnValue;
		}
	}
}
