/*
 * Serves the project users view of a Project: it loads the Project's users and groups into nested
 * view collections and sets whether the session's database user may edit them. CopyToEntity only
 * saves the Project and takes no values from the view. CreateEntity builds a new Project under an
 * Organization or an owned-element parent, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectUsersViewDataService : EntityViewDataServiceBase<ProjectUsersViewData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectUsersViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			// Both lists start empty, so the two collection queries at the end still run and yield
			// empty collections when no Project is given.
			IEnumerable<ProjectGroup> sourceProjectGroups = new List<ProjectGroup>();

			IEnumerable<ProjectUser> sourceProjectUsers = new List<ProjectUser>();

			if (sourceEntity != null)
			{
				var databaseUser = SessionExtension.GetDatabaseUser(session);
				// Administrative mode depends on the database user of the current session, not on
				// the Project's own user list.
				resultViewData.IsAdministrativeMode = databaseUser.CanEditProjectUsers(sourceEntity);

				sourceProjectUsers = sourceEntity.ProjectUsers;
				sourceProjectGroups = sourceEntity.ProjectGroups;
			}

			// Only if entity is known
			// May be null in case of copy in database
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId resultId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, resultId);
				}

				// A Project without an Owner leaves OwnerEntityId unset; the parent entity is used
				// only when the Project itself is missing.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			// else (no entity id) to copy in database
			// server doesn't know entity yet !!!
			else
			{
				if (parentEntity != null) // Child of new document ???
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			// The full depth is passed to both collections rather than a reduced child depth.
			resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupEntryViewData>(session, sourceProjectGroups, depth, filter);
			resultViewData.ProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<ProjectUserEntryViewData>(session, sourceProjectUsers, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectUsersViewData sourceViewData)
		{
			// No field of the view is copied onto the Project; it is only saved.
			session.SaveOrUpdate(targetEntity);
		}


		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null, and null is returned, when the parent is none of the three handled
			// kinds.
			Project result = null;
			if (typeof(Organization).IsInstanceOfType(parentEntity))
			{
				Organization parentOrganization = (Organization)parentEntity;
				result = new Project();
				result.ParentOrganization = parentOrganization;
			}
			else if (typeof(IElement).IsInstanceOfType(parentEntity))
			{
				IElement parent = (IElement)parentEntity;
				result = new Project();
				// The new Project is attached through the parent's owned elements instead of a
				// ParentOrganization link.
				parent.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped with GetInstance and the method runs again on the inner
				// entity, so the Organization or IElement branch decides the result.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
