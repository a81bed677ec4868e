/*
 * Reads, creates and updates a Profile through ProfileDialogData. CopyFromEntity loads the current
 * user's tab settings and either copies an existing profile's name, flags and element data or
 * initialises element data for a new one. CreateEntity rejects a name already used in the current
 * project or organization context, builds the profile under its parent, saves it and, when
 * private, links it to the current user. CopyToEntity removes all user and group profile
 * relationships on certain private/global changes and re-links the current user when a profile
 * becomes private.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	public class ProfileDialogDataService : EntityViewDataServiceBase<ProfileDialogData, Profile>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileDialogData resultViewData, object parentEntity, Profile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			Math.Max(0, depth - 1);

			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Tab settings are read per database user and keyed by the runtime view data type, so
			// they load for both new and existing profiles.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.IsPrivate = sourceEntity.IsPrivate;
				resultViewData.IsGlobal = sourceEntity.IsGlobal;
				// Element data is read from the same profile entity, with the same depth and
				// filter.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// There is no entity yet, so element data is initialised against the parent
				// instead of queried.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, Profile targetEntity, ProfileDialogData sourceViewData)
		{
			// True when a profile that is not private is being made private, e.g. stored IsPrivate
			// false and dialog IsPrivate true.
			bool NO2GLOFCHANGPRIVATE = (!targetEntity.IsPrivate && sourceViewData.IsPrivate);
			// True when a profile that is not global is being made global.
			bool NO2GLOFCHANGGLOBAL = (!targetEntity.IsGlobal && sourceViewData.IsGlobal);
			// True when a profile that was global or private ends up neither.
			bool NO2LOC = (targetEntity.IsGlobal || targetEntity.IsPrivate) && !(sourceViewData.IsGlobal || sourceViewData.IsPrivate);
			// Unchanged flags never trigger this; for example, stored private with dialog private
			// leaves relationships intact, and so does stored private and global with dialog
			// private only.
			if (NO2GLOFCHANGPRIVATE || NO2GLOFCHANGGLOBAL || NO2LOC)
			{
				foreach (ProjectGroupProfileRshp projectGroupProfileRshp in targetEntity.ProjectGroupProfileRshps)
				{
					session.Delete(projectGroupProfileRshp);
				}
				foreach (ProjectUserProfileRshp projectUserProfileRshp in targetEntity.ProjectUserProfileRshps)
				{
					session.Delete(projectUserProfileRshp);
				}
				foreach (UserProfileRshp userProfileRshp in targetEntity.UserProfileRshps)
				{
					session.Delete(userProfileRshp);
				}
				//之后再正确的创建独占关系
				if (NO2GLOFCHANGPRIVATE)
				{
					IElement currentOrg = session.GetContextOrDefault();
					Project currentProject = currentOrg as Project;
					Organization currentOrganization = currentOrg as Organization;
					if (currentProject != null)
					{
						InsertProjectUserProfileRshp(session, currentProject, targetEntity);
					}
					else if (currentOrganization != null)
					{
						InsertUserProfileRshp(session, currentOrganization, targetEntity);
					}
				}
			}

			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			// The stored flags must be compared above before they are overwritten here; assigning
			// them earlier would make all three conditions false.
			targetEntity.Name = sourceViewData.Name;
			targetEntity.IsPrivate = sourceViewData.IsPrivate;
			targetEntity.IsGlobal = sourceViewData.IsGlobal;

			// Element changes are applied only when the dialog sent element data.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override Profile CreateEntity(RiaSession session, object parentEntity, ProfileDialogData sourceViewData)
		{
			// The context sets both the scope of the duplicate-name check and the Project or
			// Organization given to the new profile; a context that is neither leaves both null
			// and skips the check.
			IElement currentOrg = session.GetContextOrDefault();
			Project project = currentOrg as Project;
			Organization organization = currentOrg as Organization;
			Profile profile = null;
			if (project != null)
			{
				profile = project.TryGetProfileByName(sourceViewData.Name);
			}
			else if (organization != null)
			{
				profile = organization.TryGetProfileByName(sourceViewData.Name);
			}
			if (profile != null)
			{
				// The pipe-separated text carries a message key followed by the duplicated name.
				throw new Exception($"_MESSAGE_|ProfileDialogDataService_Exceptions_ProfileNameAlreadyExists|{sourceViewData.Name}");
			}

			// Delegates to the parent-based overload, which places the profile under a package or
			// element.
			Profile newProfile = CreateEntity(session, parentEntity);
			newProfile.Name = sourceViewData.Name;
			// Both values come from casts of the same context object, so at most one of them is
			// non-null.
			newProfile.Project = project;
			newProfile.Organization = organization;
			newProfile.IsPrivate = sourceViewData.IsPrivate;
			newProfile.IsGlobal = sourceViewData.IsGlobal;

			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, newProfile, sourceViewData.Element);
			}

			// The profile is saved before the relationship that references it is inserted.
			session.SaveOrUpdate(newProfile);

			if (sourceViewData.IsPrivate)
			{
				if (project != null)
				{
					InsertProjectUserProfileRshp(session, project, newProfile);
				}
				else if (organization != null)
				{
					InsertUserProfileRshp(session, organization, newProfile);
				}
			}

			return newProfile;
		}

		/// <summary>
		/// Links the profile to the current user's ProjectUser in the project, set as both parent
		/// and member, with an empty name and the project's stereotype for ProjectUserProfileRshp.
		/// Throws ArgumentException with a message key when the user has no ProjectUser there.
		/// </summary>
		private void InsertProjectUserProfileRshp(RiaSession session, Project currentProject, Profile profile)
		{
			ProjectUser currentProjectUser = session.GetDatabaseUser().GetProjectUser(currentProject);
			if (currentProjectUser == null)
			{
				throw new ArgumentException("_MESSAGE_|ProfileDialogDataService_Exceptions_UserNotFound");
			}
			ProjectUserProfileRshp projectUserProfile = new ProjectUserProfileRshp();
			projectUserProfile.TargetProfile = profile;
			projectUserProfile.Name = string.Empty;
			projectUserProfile.StereoType = currentProject.GetStereoTypeByType(session, typeof(ProjectUserProfileRshp));

			projectUserProfile.ParentProjectUser = currentProjectUser;
			projectUserProfile.ProjectUser = currentProjectUser;

			session.SaveOrUpdate(projectUserProfile);
		}
		/// <summary>
		/// Organization counterpart that links the profile to the current user's User, with the
		/// stereotype looked up globally by type rather than from a project.
		/// </summary>
		private void InsertUserProfileRshp(RiaSession session, Organization currentOrganization, Profile profile)
		{
			User currentUser = session.GetDatabaseUser().GetUser(currentOrganization);
			if (currentUser == null)
			{
				throw new ArgumentException("_MESSAGE_|ProfileDialogDataService_Exceptions_UserNotFound");
			}
			UserProfileRshp userProfileRshp = new UserProfileRshp();
			userProfileRshp.TargetProfile = profile;
			userProfileRshp.Name = string.Empty;
			userProfileRshp.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectUserProfileRshp));

			userProfileRshp.ParentUser = currentUser;
			userProfileRshp.User = currentUser;

			session.SaveOrUpdate(userProfileRshp);
		}

		/// <summary>
		/// Creates an unsaved Profile under a package (as its Package) or an element (added to its
		/// owned elements); a domain-entity wrapper is unwrapped and handled recursively. Any other
		/// parent returns null, and a null parent reaches parentEntity.GetType() and throws
		/// NullReferenceException.
		/// </summary>
		protected override Profile CreateEntity(RiaSession session, object parentEntity)
		{
			Profile profile = null;

			// IPackage is tested before IElement, so an object implementing both becomes the
			// profile's Package.
			if (parentEntity is IPackage)
			{
				var parentElement = (IPackage)parentEntity;
				profile = new Profile();
				profile.Package = parentElement;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				profile = new Profile();
				parentElement.AddItemToOwnedElements(profile);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				profile = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return (profile);
		}
	}
}
