/*
 * Converts OrganizationSettings entities to and from view data for one database user and one
 * organization, picking which stored layout to read or write from the session's client kind.
 * CopyFromEntity reads the settings, their nested ProfileSettings and the owner id. On save,
 * GetOrCreateEntity finds the user's existing settings for the organization named in the view data
 * or builds new ones through CreateEntity, and CopyToEntity writes the values back and saves the
 * entity and its owned ProfileSettings list.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using System;
using System.Linq;
using System.Collections.Generic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class OrganizationSettingsViewDataService : EntityViewDataServiceBase<OrganizationSettingsViewData, OrganizationSettings>
	{
		/// <summary>
		/// Always true for this service, overriding the base class value for version-conflict
		/// handling.
		/// </summary>
		protected override bool IgnoreVersionConflicts
		{
			get
			{
				return true;
			}
		}

		protected override void CopyFromEntity(RiaSession session, OrganizationSettingsViewData resultViewData, object parentEntity, OrganizationSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int num = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				// Web clients get the web layout as default and the tablet layout as previous,
				// tablet clients the reverse; any other client kind gets the general layout and
				// DefaultPreviousLayout stays unset.
				if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == ClientKind.WebClient)
				{
					resultViewData.DefaultLayout = sourceEntity.DefaultWebLayout;
					resultViewData.DefaultPreviousLayout = sourceEntity.DefaultTabletLayout;
				}
				else if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == ClientKind.TabletClient)
				{
					resultViewData.DefaultLayout = sourceEntity.DefaultTabletLayout;
					resultViewData.DefaultPreviousLayout = sourceEntity.DefaultWebLayout;
				}
				else
				{
					resultViewData.DefaultLayout = sourceEntity.DefaultLayout;
				}
				resultViewData.LastAccessDate = sourceEntity.LastAccessDate;
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only for a top-level read at depth 1; at any
				// other depth null is passed to the collection query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.IsNavigationPinned = sourceEntity.IsNavigationPinned;
				IEnumerable<ProfileSettings> enumerable = GetItems<ProfileSettings>(session, sourceEntity.ProfileSettings, "ProfileSettings", filter);
				resultViewData.ProfileSettings = ViewDataServiceFactory.QueryViewDataCollection<ProfileSettingsViewData>(session, enumerable, depth, filter, grandChildCounts);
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

		/// <summary>
		/// Reuses the settings this user already has for the organization in
		/// sourceViewData.OrganizationId, so saving again for that organization updates the same
		/// entity; otherwise builds one with an empty name and the global OrganizationSettings
		/// stereotype.
		/// </summary>
		protected override OrganizationSettings GetOrCreateEntity(RiaSession session, object parentEntity, OrganizationSettingsViewData sourceViewData)
		{
			DatabaseUser databaseUser = parentEntity as DatabaseUser;
			if (databaseUser != null)
			{
				Organization organization = EntityService.QueryEntity<Organization>(session, sourceViewData.OrganizationId);
				if (organization != null)
				{
					string targetOrgUuid = organization.Uuid.ToString();
					// Matching compares the Guid's string form with the stored OrganizationUuid
					// string; if several match, the first one GetOrganizationSettings yields is
					// used.
					OrganizationSettings organizationSettings = databaseUser.GetOrganizationSettings(session).FirstOrDefault((OrganizationSettings cur) => cur.OrganizationUuid == targetOrgUuid);
					if (organizationSettings != null)
					{
						return organizationSettings;
					}
				}
			}
			// Reached when the parent is not a DatabaseUser, the organization id resolves to
			// nothing, or the user has no settings for that organization.
			OrganizationSettings organizationSettings2 = CreateEntity(session, parentEntity);
			organizationSettings2.Name = string.Empty;
			organizationSettings2.StereoType = session.GetGlobalStereoTypeByType(typeof(OrganizationSettings));
			return organizationSettings2;
		}

		protected override void CopyToEntity(RiaSession session, OrganizationSettings targetEntity, OrganizationSettingsViewData sourceViewData)
		{
			Organization organization = EntityService.QueryEntity<Organization>(session, sourceViewData.OrganizationId);
			if (organization != null)
			{
				// An organization id that resolves to nothing leaves the stored OrganizationUuid
				// as it was.
				targetEntity.OrganizationUuid = organization.Uuid.ToString();
			}
			if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == ClientKind.WebClient)
			{
				targetEntity.DefaultWebLayout = sourceViewData.DefaultLayout;
			}
			else if (((ObjectifSessionInfo)session.SessionInfo).ClientKind == ClientKind.TabletClient)
			{
				targetEntity.DefaultTabletLayout = sourceViewData.DefaultLayout;
			}
			else
			{
				targetEntity.DefaultLayout = sourceViewData.DefaultLayout;
			}
			// A null LastAccessDate in the view data keeps the stored date instead of clearing it.
			if (sourceViewData.LastAccessDate.HasValue)
			{
				targetEntity.LastAccessDate = sourceViewData.LastAccessDate;
			}
			targetEntity.IsNavigationPinned = sourceViewData.IsNavigationPinned;
			// The settings entity is saved first, then its owned ProfileSettings list is
			// synchronized with the view data's list.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<ProfileSettings, ProfileSettingsViewData>(session, targetEntity, targetEntity.ProfileSettings, sourceViewData.ProfileSettings);
		}

		/// <summary>
		/// A DatabaseUser parent becomes the owner and an IElement becomes the instance parent; a
		/// domain entity wrapper is unwrapped with GetInstance and passed through this method
		/// again. Any other parent type yields null.
		/// </summary>
		protected override OrganizationSettings CreateEntity(RiaSession session, object parentEntity)
		{
			OrganizationSettings organizationSettings = null;
			if (parentEntity is DatabaseUser)
			{
				DatabaseUser user = (DatabaseUser)parentEntity;
				organizationSettings = new OrganizationSettings(session);
				organizationSettings.DatabaseUser = user;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				organizationSettings = new OrganizationSettings(session);
				organizationSettings.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				organizationSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return organizationSettings;
		}
	}
}
