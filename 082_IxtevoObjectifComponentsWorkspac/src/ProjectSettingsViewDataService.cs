/*
 * Converts ProjectSettings entities to and from view data for one database user and one project,
 * with the layout field chosen by the session's client kind. The entity stores the last used
 * profile and the project as Guid strings, while the view data carries entity ids, so each
 * direction translates between them: GetProfile turns a stored string back into a Profile, and
 * CopyToEntity turns looked-up entities into their Uuid strings. On save, GetOrCreateEntity first
 * looks for the user's existing settings for the project and only otherwise creates new ones
 * through CreateEntity; CopyToEntity then writes values and saves the entity before its owned
 * ProfileSettings list.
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
	public class ProjectSettingsViewDataService : EntityViewDataServiceBase<ProjectSettingsViewData, ProjectSettings>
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

		/// <summary>
		/// Parses the stored string as a Guid and queries the Profile whose Uuid equals it through
		/// an NHibernate criteria; a null or unparsable string such as "abc" returns null without
		/// querying, and UniqueResult returns null when no profile matches.
		/// </summary>
		private Profile GetProfile(RiaSession session, string profileUuid)
		{
			Guid result = Guid.Empty;
			if (Guid.TryParse(profileUuid, out result))
			{
				return session.GetNHibernateSession().CreateCriteria(typeof(Profile)).Add(Restrictions.Eq("Uuid", result)).UniqueResult<Profile>();
			}
			return null;
		}

		protected override void CopyFromEntity(RiaSession session, ProjectSettingsViewData resultViewData, object parentEntity, ProjectSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int num = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				// When the stored profile string resolves to no Profile, LastProfileId is left
				// unset.
				Profile profile = GetProfile(session, sourceEntity.LastProfileUuid);
				if (profile != null)
				{
					resultViewData.LastProfileId = EntityService.GetEntityId(session, profile);
				}
				// The active client kind decides the mapping: web reads the web layout as default
				// with the tablet one as previous, tablet swaps the two, and other kinds read only
				// the general layout.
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
				resultViewData.CustomColor = sourceEntity.CustomColor;
				resultViewData.LastAccessDate = sourceEntity.LastAccessDate;
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only a depth-1 read fetches grandchild counts for this entity; deeper reads pass
				// null to the ProfileSettings collection query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.IsNavigationPinned = sourceEntity.IsNavigationPinned;
				resultViewData.ShowNavigationBarWhenOpeningProject = sourceEntity.ShowNavigationBarWhenOpeningProject;
				resultViewData.DontLoadLayoutSettingsWhenOpeningProject = sourceEntity.DontLoadLayoutSettingsWhenOpeningProject;
				// ProfileSettings are filtered through GetItems under the "ProfileSettings" name
				// before conversion at the same depth.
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
		/// Looks up the user's existing settings for sourceViewData.ProjectId so repeated saves for
		/// one project update that entity; otherwise creates settings with an empty name and the
		/// global ProjectSettings stereotype.
		/// </summary>
		protected override ProjectSettings GetOrCreateEntity(RiaSession session, object parentEntity, ProjectSettingsViewData sourceViewData)
		{
			DatabaseUser databaseUser = parentEntity as DatabaseUser;
			if (databaseUser != null)
			{
				Project project = EntityService.QueryEntity<Project>(session, sourceViewData.ProjectId);
				if (project != null)
				{
					string targetProjectUuid = project.Uuid.ToString();
					// Comparison is between strings, the project's Uuid formatted with ToString
					// against the stored ProjectUuid; the first match from GetProjectSettings is
					// taken.
					ProjectSettings projectSettings = databaseUser.GetProjectSettings(session).FirstOrDefault((ProjectSettings cur) => cur.ProjectUuid == targetProjectUuid);
					if (projectSettings != null)
					{
						return projectSettings;
					}
				}
			}
			// Reached when the parent is not a DatabaseUser, the project id resolves to nothing,
			// or no stored settings match the project.
			ProjectSettings projectSettings2 = CreateEntity(session, parentEntity);
			projectSettings2.Name = string.Empty;
			projectSettings2.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectSettings));
			return projectSettings2;
		}

		protected override void CopyToEntity(RiaSession session, ProjectSettings targetEntity, ProjectSettingsViewData sourceViewData)
		{
			// An unresolved LastProfileId or ProjectId keeps the previously stored Uuid string
			// rather than clearing it.
			Profile profile = EntityService.QueryEntity<Profile>(session, sourceViewData.LastProfileId);
			if (profile != null)
			{
				targetEntity.LastProfileUuid = profile.Uuid.ToString();
			}
			Project project = EntityService.QueryEntity<Project>(session, sourceViewData.ProjectId);
			if (project != null)
			{
				targetEntity.ProjectUuid = project.Uuid.ToString();
			}
			// Only the layout field belonging to the current client kind is overwritten, so the
			// other clients' layouts stay as stored.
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
			// A null LastAccessDate in the view data keeps the stored date.
			if (sourceViewData.LastAccessDate.HasValue)
			{
				targetEntity.LastAccessDate = sourceViewData.LastAccessDate;
			}
			targetEntity.IsNavigationPinned = sourceViewData.IsNavigationPinned;
			targetEntity.ShowNavigationBarWhenOpeningProject = sourceViewData.ShowNavigationBarWhenOpeningProject;
			targetEntity.DontLoadLayoutSettingsWhenOpeningProject = sourceViewData.DontLoadLayoutSettingsWhenOpeningProject;
			// The settings entity is saved before its owned ProfileSettings list is synchronized
			// with the view data's list.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<ProfileSettings, ProfileSettingsViewData>(session, targetEntity, targetEntity.ProfileSettings, sourceViewData.ProfileSettings);
		}

		/// <summary>
		/// DatabaseUser parents become the owner and IElement parents the instance parent; wrappers
		/// are unwrapped with GetInstance and resolved by a recursive call. Any other parent type
		/// yields null.
		/// </summary>
		protected override ProjectSettings CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectSettings projectSettings = null;
			if (parentEntity is DatabaseUser)
			{
				DatabaseUser user = (DatabaseUser)parentEntity;
				projectSettings = new ProjectSettings(session);
				projectSettings.DatabaseUser = user;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				projectSettings = new ProjectSettings(session);
				projectSettings.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				projectSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return projectSettings;
		}
	}
}
