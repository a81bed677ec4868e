/*
 * Maps ProjectUser entities to ProjectUserEntryViewData and writes edits back. CopyFromEntity
 * fills flags, user, organization and database-user fields, then builds two child collections: the
 * user's direct functional scope assignments and every composition reachable from those scopes
 * through nested inclusions. CopyToEntity writes the flags back and reconciles the linked User and
 * DatabaseUser by comparing entity ids. A mismatch that the id comparisons cannot resolve raises a
 * version conflict. CreateEntity attaches a new ProjectUser to a Project or owning element,
 * unwrapping domain wrappers first.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUserEntryViewDataService : EntityViewDataServiceBase<ProjectUserEntryViewData, ProjectUser>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectUserEntryViewData resultViewData, object parentEntity, ProjectUser sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Empty lists let the two collection queries at the end still run when sourceEntity is
			// null, which gives empty child collections for a new entry.
			IEnumerable<ProjectGroupFunctionalScopeAssignment> projectGroupFunctionalScopeAssignments = new List<ProjectGroupFunctionalScopeAssignment>();
			IEnumerable<FunctionalScopeComposition> functionalScopeCompositions = new List<FunctionalScopeComposition>();

			if (sourceEntity != null)
			{
				resultViewData.CurrentUserCanEditAvailabilities = sourceEntity.IsActive && !sourceEntity.IsDisabled;
				resultViewData.IsCurrentUser = sourceEntity.User != null && sourceEntity.User.DatabaseUser == session.GetDatabaseUser();
				projectGroupFunctionalScopeAssignments = sourceEntity.GetFunctionalScopeAssignments();
				// If two assignments point to scope A, A appears once; if A includes B and B
				// includes C, compositions A→B and B→C are both collected, and the final Distinct
				// drops compositions reached from several assigned scopes.
				functionalScopeCompositions =
						projectGroupFunctionalScopeAssignments.
								Select(a => a.FunctionalScope).
								Distinct().
								SelectMany(GetFunctionalScopeCompositionsRecursive).
								Distinct();
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, sourceEntityId);
				}
				resultViewData.IsDisabled = sourceEntity.IsDisabled;
				resultViewData.IsProjectAdministrator = sourceEntity.IsProjectAdministrator;
				resultViewData.IsActive = sourceEntity.IsActive;

				if (sourceEntity.User != null)
				{
					if (sourceEntity.User.ParentOrganization != null)
					{
						resultViewData.ParentOrganizationId = EntityService.GetEntityId(session, sourceEntity.User.ParentOrganization);
						resultViewData.ParentOrganizationName = sourceEntity.User.ParentOrganization.Name;
					}

					if (sourceEntity.User.DatabaseUser != null)
					{
						resultViewData.DatabaseUserEMail = sourceEntity.User.DatabaseUser.EMail;
						resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
						resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
						resultViewData.DatabaseUserIsDisabled = sourceEntity.User.DatabaseUser.IsDisabled;
						resultViewData.DatabaseUserLogin = sourceEntity.User.DatabaseUser.Login;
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
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// Both collections pass on the same depth and filter given to this call.
			resultViewData.FunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectUserFunctionalScopeAssignmentViewData>(session, projectGroupFunctionalScopeAssignments, depth, filter);
			resultViewData.IncludedFunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>(session, functionalScopeCompositions, depth, filter);
		}

		/// <summary>
		/// Returns the scope's direct compositions plus, through recursion, the compositions of
		/// each scope it includes, with duplicates removed at every level.
		/// </summary>
		private IEnumerable<FunctionalScopeComposition> GetFunctionalScopeCompositionsRecursive(FunctionalScope functionalScope)
		{
			List<FunctionalScopeComposition> compositions = new List<FunctionalScopeComposition>(functionalScope.IncludedFunctionalScopes);
			// ToArray takes a snapshot of the included scopes before the recursive calls run.
			foreach (FunctionalScope includedFunctionalScope in functionalScope.IncludedFunctionalScopes.Select(scope => scope.IncludedFunctionalScope).ToArray())
			{
				compositions.AddRange(GetFunctionalScopeCompositionsRecursive(includedFunctionalScope));
			}

			return compositions.Distinct();
		}

		protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, ProjectUserEntryViewData sourceViewData)
		{
			targetEntity.IsDisabled = sourceViewData.IsDisabled;
			targetEntity.IsProjectAdministrator = sourceViewData.IsProjectAdministrator;
			targetEntity.IsActive = sourceViewData.IsActive;
			
			EntityId userId = targetEntity.User == null ? null : EntityService.GetEntityId(session, targetEntity.User);
			
			// Four outcomes: a null id clears the user; an id naming another entity, ignoring
			// version, loads that user; an id equal by == updates the existing user's database
			// user; otherwise the ids differ only by version and a conflict is raised.
			if (sourceViewData.UserId == null)
			{
				targetEntity.User = null;
			}
			else if (!sourceViewData.UserId.EqualsIgnoreVersion(userId))
			{
				targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.UserId);
			}
			else if (userId == sourceViewData.UserId)
			{
				// The database user is reconciled by the same four-way comparison, one level down.
				EntityId databaseUserId = targetEntity.User.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);
				if (sourceViewData.DatabaseUserId == null)
				{
					targetEntity.User.DatabaseUser = null;
				}
				else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(databaseUserId))
				{
					targetEntity.User.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
				}
				else if (databaseUserId == sourceViewData.DatabaseUserId)
				{
					// Email is the only database-user field written back; name, login and disabled
					// state are read-only here.
					targetEntity.User.DatabaseUser.EMail = sourceViewData.DatabaseUserEMail;
					session.SaveOrUpdate(targetEntity.User.DatabaseUser);
				}
				else
				{
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}

				// The user is saved after any database-user change, and before the project user
				// itself at the end.
				session.SaveOrUpdate(targetEntity.User);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectUser result = null;
			// A Project is set as the owning project, while an IElement takes the new entry into
			// its owned elements.
			if (parentEntity is Project)
			{
				Project project = (Project)parentEntity;
				result = new ProjectUser();
				result.Project = project;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;
				result = new ProjectUser();
				parentElement.AddItemToOwnedElements (result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapped instance is passed back in, so a wrapper around a Project or
				// IElement creates the entry the same way.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Null when the parent matches none of the three cases.
			return result;
		}
	}
}
