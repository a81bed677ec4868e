/*
 * Converts between a User entity and the user dialog's view data, in both directions.
 * CopyFromEntity fills the view data from the user, its DatabaseUser, active project memberships,
 * hourly rates, password history and the full list of geographical regions. Without a source
 * entity it sets only the owner and initial element state, taken from the parent. CopyToEntity
 * writes rights, region and DatabaseUser fields back, picking by id whether to clear, relink or
 * update the DatabaseUser. AfterCopyToEntity saves the owned hourly rates and schedules a
 * revision. CreateEntity builds a new User under an organization or element parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using System.Linq;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class UserDialogDataService : EntityViewDataServiceBase<UserDialogData, User>
	{
		protected override void CopyFromEntity(RiaSession session, UserDialogData resultViewData, object parentEntity, User sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			IEnumerable<ResourcePoolUser> sourceResourcePoolUsers = new List<ResourcePoolUser>();

			if (sourceEntity != null)
			{
				// Only resource pool links that pass the filter for the "ResourcePoolUsers"
				// property are kept.
				sourceResourcePoolUsers = GetItems(session, sourceEntity.ResourcePoolUsers, "ResourcePoolUsers", filter);
			}

			// Must stay a List, because the project loop below casts it back to List to add items;
			// for a new user it stays empty.
			IEnumerable<Project> sourceProjects = new List<Project>();

			// Every region is loaded, with no filter, so the dialog can offer the whole set as
			// choices.
			IEnumerable<GeographicalRegion> sourceAllAvailableGeographicalRegions = session
				.GetNHibernateSession()
				.CreateCriteria(typeof(GeographicalRegion))
				.List<GeographicalRegion>();

			// Replaced by the out argument of the password settings call further down.
			IEnumerable<PasswordHistory> sourcePasswordHistories = new List<PasswordHistory>();

			IEnumerable<KeyValuePair<object, Type>> sourceHourlyRates = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				sourceHourlyRates = ViewDataServiceFactory.LoadExtendingEntities<UserDialogData>(session, "HourlyRates", sourceEntity, filter);
			}

			// The session's own database user is checked before anything else, so a disabled
			// caller gets an exception even when no entity is loaded.
			DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);
			if (databaseUser.IsDisabled)
			{
				throw new Exception("DatabaseUser is disabled.");
			}

			if (sourceEntity != null)
			{
				// True when the signed-in database user is the one linked to the edited user, for
				// example when a user opens their own record.
				resultViewData.IsCurrentUserEdit = databaseUser == sourceEntity.DatabaseUser;
				// The password is always blanked so that no stored value reaches the view.
				resultViewData.Password = string.Empty;
				// A null password hash is read as Windows authentication mode.
				resultViewData.IsWindowsAuthenticationMode = (sourceEntity.DatabaseUser.PasswordHash == null);

				// A project is listed only if its ProjectUser link is both active and not
				// disabled.
				foreach (ProjectUser projectUser in sourceEntity.ProjectUsers)
				{
					if (projectUser.IsActive)
					{
						if (!projectUser.IsDisabled)
						{
							((List<Project>)sourceProjects).Add(projectUser.Project);
						}
					}
				}
			}

			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Example: if the override flag is false, the view shows the DatabaseUser's
				// rights. InheritedRights keeps that default, so CopyToEntity can write it back
				// when the override is turned off.
				var defaultExportImportRights = sourceEntity.DatabaseUser.ExportImportRights;
				resultViewData.OverrideExportImportRights = sourceEntity.OverrideExportImportRights;
				resultViewData.ExportImportRights = sourceEntity.OverrideExportImportRights ? sourceEntity.ExportImportRights : defaultExportImportRights;
				resultViewData.InheritedRights = defaultExportImportRights;
			}
			// For a new user the DatabaseUser argument is null; the call also returns the password
			// histories through the out parameter.
			PasswordSettingsService.InitPasswordSettingsViewWithPasswordHistoryView(resultViewData, session, sourceEntity?.DatabaseUser, out sourcePasswordHistories);

			// Only if entity is known
			// May be null in case of copy in database
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are computed only at depth 1; at other depths null goes to the
				// collection queries.
				if (depth == 1)
				{
					EntityId resultId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, resultId);
				}
				resultViewData.Rights = sourceEntity.Rights;
				resultViewData.IsAdministrator = sourceEntity.IsAdministrator;
				resultViewData.DefaultRootPath = sourceEntity.DefaultRootPath;
				if (sourceEntity.GeographicalRegion != null)
				{
					resultViewData.GeographicalRegionId = EntityService.GetEntityId(session, sourceEntity.GeographicalRegion);
				}

				if (sourceEntity.ParentOrganization != null)
				{
					resultViewData.ParentOrganizationCurrencyUnit = sourceEntity.ParentOrganization.CurrencyUnit;
					resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.ParentOrganization);
				}

				if (sourceEntity.DatabaseUser != null)
				{
					resultViewData.DatabaseUserEMail = sourceEntity.DatabaseUser.EMail;
					resultViewData.DatabaseUserFullName = sourceEntity.DatabaseUser.FullName;
					resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
					resultViewData.DatabaseUserInitials = sourceEntity.DatabaseUser.Initials;
					resultViewData.DatabaseUserIsDisabled = sourceEntity.DatabaseUser.IsDisabled;
					resultViewData.DatabaseUserLogin = sourceEntity.DatabaseUser.Login;
					resultViewData.DatabaseUserMobile = sourceEntity.DatabaseUser.Mobile;
					resultViewData.DatabaseUserPhone = sourceEntity.DatabaseUser.Phone;
					resultViewData.DatabaseUserPhoto = sourceEntity.DatabaseUser.Photo;
				}

				// Collections are queried at the same depth and with the same filter as this
				// dialog.
				resultViewData.ResourcePoolUsers = ViewDataServiceFactory.QueryViewDataCollection<ResourcePoolUserViewData>(session, sourceResourcePoolUsers, depth, filter, grandChildCounts);

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

				// Hourly rates go through as generic ViewData, because they come from extending
				// entities as object/type pairs.
				resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, sourceHourlyRates, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			// else (no entity id) to copy in database
			// server doesn't know entity yet !!!
			else
			{
				// With no entity yet, the owner comes from the parent, if there is one.
				if (parentEntity != null) // Child of new document ???
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
			// The remaining collections are built for both new and existing users; for a new user
			// the projects and password histories may be empty.
			resultViewData.ProjectAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectAssignmentData>(session, sourceProjects, depth, filter);

			resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, sourceAllAvailableGeographicalRegions, depth, filter);

			resultViewData.PasswordHistories = ViewDataServiceFactory.QueryViewDataCollection<PasswordHistoryViewData>(session, sourcePasswordHistories, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, User targetEntity, UserDialogData sourceViewData)
		{
			// Tab layout is saved as a view setting keyed by the view data type, not on the user.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			// Mirrors the read side: when the override is off, the inherited rights are stored, so
			// the entity value matches the default.
			targetEntity.ExportImportRights = sourceViewData.OverrideExportImportRights ? sourceViewData.ExportImportRights : sourceViewData.InheritedRights;
			targetEntity.OverrideExportImportRights = sourceViewData.OverrideExportImportRights;

			// The retention period is cast to int, which drops any fractional days; this is
			// skipped when no DatabaseUser is linked.
			targetEntity.DatabaseUser?.DeleteOldPasswordHistories(session, (int)sourceViewData.ValidationPeriodOfStoredPasswordHistoryInDays);

			targetEntity.Rights = sourceViewData.Rights;
			targetEntity.IsAdministrator = sourceViewData.IsAdministrator;
			targetEntity.DefaultRootPath = sourceViewData.DefaultRootPath;
			targetEntity.GeographicalRegion = EntityService.QueryEntity<GeographicalRegion>(session, sourceViewData.GeographicalRegionId);

			// The current link's id is taken before any reassignment, so the branches below
			// compare against the stored state.
			EntityId databaseUserId = targetEntity.DatabaseUser == null
				? null
				: EntityService.GetEntityId(session, targetEntity.DatabaseUser);

			// A null id in the view data unlinks the DatabaseUser.
			if (sourceViewData.DatabaseUserId == null)
			{
				targetEntity.DatabaseUser = null;
			}
			else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(databaseUserId))
			{
				// A different id, ignoring version, means another database user was chosen, so it
				// is linked without copying the edited fields.
				targetEntity.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
			}
			else if (databaseUserId == sourceViewData.DatabaseUserId)
			{
				// Reached only when the ids match apart from version and also compare equal with
				// ==. The edited contact and login fields are then copied and saved.
				targetEntity.DatabaseUser.EMail = sourceViewData.DatabaseUserEMail;
				targetEntity.DatabaseUser.FullName = sourceViewData.DatabaseUserFullName;
				targetEntity.DatabaseUser.Initials = sourceViewData.DatabaseUserInitials;
				targetEntity.DatabaseUser.IsDisabled = sourceViewData.DatabaseUserIsDisabled;
				targetEntity.DatabaseUser.Login = sourceViewData.DatabaseUserLogin;
				targetEntity.DatabaseUser.Mobile = sourceViewData.DatabaseUserMobile;
				targetEntity.DatabaseUser.Phone = sourceViewData.DatabaseUserPhone;
				targetEntity.DatabaseUser.Photo = sourceViewData.DatabaseUserPhoto;
				session.SaveOrUpdate(targetEntity.DatabaseUser);
			}
			else
			{
				// Same id but not equal under == is treated as a concurrent change and raised as a
				// version conflict.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Element state is applied only when the view data carries it.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override void AfterCopyToEntity(RiaSession session, User targetEntity, UserDialogData sourceViewData)
		{
			// Only HourlyRateViewData items are kept; any other ViewData in the collection is
			// dropped before saving.
			var viewDatas = new ViewDataCollection<HourlyRateViewData>(sourceViewData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
			// Syncs the user's owned hourly rate list with the filtered view data.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.HourlyRates, viewDatas);
			if (targetEntity.DatabaseUser != null)
			{
				// The revision is created when the transaction commits, not now.
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity.DatabaseUser, true, true);
			}
		}

		protected override User CreateEntity(RiaSession session, object parentEntity)
		{
			User result = null;
			// An organization parent sets the back reference directly.
			if (typeof(Organization).IsInstanceOfType(parentEntity))
			{
				Organization parentOrganization = (Organization)parentEntity;
				result = new User();
				result.ParentOrganization = parentOrganization;
			}
			else if (typeof(IElement).IsInstanceOfType(parentEntity))
			{
				IElement parent = (IElement)parentEntity;
				result = new User();
				// An element parent takes ownership of the new user instead; ParentOrganization
				// stays unset.
				parent.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and the call is retried on the wrapped instance; parents
				// of any other type yield null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
