/*
 * Fills an active-user view data from a DatabaseUser entity. When the entity is present, its
 * rights, administrator flag, name, e-mail, password-change flag and owner id are copied. When
 * there is no entity but a parent is given, the owner id comes from the parent.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
public class ActiveDatabaseUserViewDataService : EntityViewDataServiceBase<ActiveDatabaseUserViewData, DatabaseUser>
	{
		protected override void CopyFromEntity(RiaSession session, ActiveDatabaseUserViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Set before the null checks, so a view data built without any entity still carries
			// the DatabaseUser type name as its stereotype hierarchy.
			resultViewData.StereoTypeHierarchy = typeof(DatabaseUser).Name;
			if (sourceEntity != null)
				resultViewData.ExportImportRights = sourceEntity.ExportImportRights;
			if (sourceEntity != null)
			{
				resultViewData.IsAdministrator = sourceEntity.IsAdministrator;
				resultViewData.FullName = sourceEntity.FullName;
				resultViewData.EMail = sourceEntity.EMail;
				resultViewData.PasswordHasToBeChangedAtNextLogin = sourceEntity.PasswordHasToBeChangedAtNextLogin;
				if (sourceEntity.Owner != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
