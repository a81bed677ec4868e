/*
 * Maps one ProjectUser into a SelectProjectUserViewData row. The row gets its stereotype's
 * hierarchy, id and name, the linked user's id, and the database user's id, login and full name;
 * the full name becomes the row's Name. Each nested reference is null-checked, so a missing
 * stereotype, user or database user leaves those fields unset instead of failing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SelectProjectUserViewDataService : EntityViewDataServiceBase<SelectProjectUserViewData, ProjectUser>
	{
		protected override void CopyFromEntity(RiaSession session, SelectProjectUserViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				// The hierarchy is computed by an extension method on the stereotype, which needs
				// the session.
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.User != null)
				{
					// Login and full name come only from the database user, so a user without one
					// still gets a UserId but no Name.
					if (sourceEntity.User.DatabaseUser != null)
					{
						resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
						resultViewData.DatabaseUserLogin = sourceEntity.User.DatabaseUser.Login;
						resultViewData.Name = sourceEntity.User.DatabaseUser.FullName;
					}
					resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no project user, the parent entity's id is recorded as the owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
