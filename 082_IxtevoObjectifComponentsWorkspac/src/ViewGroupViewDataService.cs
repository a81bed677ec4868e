/*
 * Fills a ViewGroupViewData from a ViewGroup entity. It gathers the five kinds of child items and
 * the child view groups through GetItems, and narrows the child view groups to those the session
 * user may see. It then converts every collection through ViewDataServiceFactory, passing depth,
 * filter and grand-child counts down. Child view groups are fetched only when depth is above zero
 * or no precomputed count exists; otherwise just the count is handed over for lazy loading. When
 * the entity is null, only the owner id is copied, taken from the parent entity.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;



namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class ViewGroupViewDataService : EntityViewDataServiceBase<ViewGroupViewData,ViewGroup>
	{


		/// <summary>
		/// With depth 0 the child view groups are normally left for lazy loading, and with depth 1
		/// grand-child counts are looked up once and shared by all child conversions.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ViewGroupViewData resultViewData, object parentEntity, ViewGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			// Each collection starts as an empty list, so a null source still yields empty,
			// non-null collections for the steps below.
			IEnumerable<ViewGroupReferenceItem> childViewGroupReferenceItemsEntities = new List<ViewGroupReferenceItem>();
			if (sourceEntity != null)
			{
				childViewGroupReferenceItemsEntities = GetItems<ViewGroupReferenceItem>(session, sourceEntity.GetChildViewGroupReferenceItems(session), "ChildViewGroupReferenceItems", filter);
				
			}

			IEnumerable<ViewGroupCommandItem> childViewGroupCommandItemsEntities = new List<ViewGroupCommandItem>();
			if (sourceEntity != null)
			{
				childViewGroupCommandItemsEntities = GetItems<ViewGroupCommandItem>(session, sourceEntity.GetChildViewGroupCommandItems(session), "ChildViewGroupCommandItems", filter);
				
			}

			IEnumerable<ViewGroupPatternItem> childViewGroupPatternItemsEntities = new List<ViewGroupPatternItem>();
			if (sourceEntity != null)
			{
				childViewGroupPatternItemsEntities = GetItems<ViewGroupPatternItem>(session, sourceEntity.GetChildViewGroupPatternItems(session), "ChildViewGroupPatternItems", filter);
				
			}

			IEnumerable<ViewGroupLinkItem> childViewGroupLinkItemsEntities = new List<ViewGroupLinkItem>();
			if (sourceEntity != null)
			{
				childViewGroupLinkItemsEntities = GetItems<ViewGroupLinkItem>(session, sourceEntity.GetChildViewGroupLinkItems(session), "ChildViewGroupLinkItems", filter);
				
			}

			IEnumerable<ViewGroupSeparatorItem> childViewGroupSeparatorItemsEntities = new List<ViewGroupSeparatorItem>();
			if (sourceEntity != null)
			{
				childViewGroupSeparatorItemsEntities = GetItems<ViewGroupSeparatorItem>(session, sourceEntity.GetChildViewGroupSeparatorItems(session), "ChildViewGroupSeparatorItems", filter);
				
			}

			IEnumerable<ViewGroup> childViewGroupsEntities = new List<ViewGroup>();
			long? childViewGroupsCount = null;

			// Fetch entities when deeper levels are requested or no count is known. Example: depth
			// 0 and a known count of 7 skips the fetch and records 7 instead.
			if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("ChildViewGroups").HasValue))
			{
				childViewGroupsEntities = GetItems(session, sourceEntity.ChildViewGroups, "ChildViewGroups", filter);
				
			} else if (sourceEntity != null)
			{
				childViewGroupsCount = childCounts.GetChildCount("ChildViewGroups");
			}

			// Filter the fetched child view groups according to the project and user.
			if (sourceEntity != null && childViewGroupsEntities.Any())
			{
				// The filtering depends on the context the view group belongs to; other context
				// types leave the fetched list unchanged.
				var context = sourceEntity.GetElementContext(session);

				var project = context as Project;
				if (project != null)
				{
					var databaseUser = session.GetDatabaseUser();
					var projectUser = databaseUser.GetProjectUser(project);
					childViewGroupsEntities = InitViewGroups(session, databaseUser, project, projectUser, childViewGroupsEntities);
				}

				// In organization context, exclude viewgroups that have been hidden from the organization user.
				else if (context is Organization)
				{
					var user = session.GetSessionUserOrDefault();

					if (user != null)
					{
						// The session user's relationships flagged IsHidden name the view groups
						// to drop.
						var hiddenViewGroups = user.ViewGroupUserRelationships.Where(r => r.IsHidden).Select(r => r.ViewGroup);
						// Where is deferred, so this filter runs when the sequence is later
						// enumerated.
						childViewGroupsEntities = childViewGroupsEntities.Where(vg => !hiddenViewGroups.Contains(vg));
					}
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are fetched only at depth 1 and otherwise stay null when
				// passed to the factory.
				if (depth == 1)
				{
					var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, parentEntityId);
				}

				resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;

                // this is here, because recommended to use the element position table for long living references
                if (sourceEntity.ElementPosition != null)
                {
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position         = sourceEntity.ElementPosition.Position;
                
                }

				resultViewData.ChildViewGroupReferenceItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupReferenceItemViewData>(session, childViewGroupReferenceItemsEntities, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupCommandItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupCommandItemViewData>(session, childViewGroupCommandItemsEntities, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupPatternItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupPatternItemViewData>(session, childViewGroupPatternItemsEntities, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupLinkItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupLinkItemViewData>(session, childViewGroupLinkItemsEntities, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupSeparatorItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupSeparatorItemViewData>(session, childViewGroupSeparatorItemsEntities, depth, filter, grandChildCounts);

				// At depth 0 the factory receives the count and the possibly empty entity list
				// rather than a depth and filter.
				if (depth == 0)
				{
					resultViewData.ChildViewGroups = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewGroupViewData>(session, childViewGroupsCount, childViewGroupsEntities);
				} else 
				{
					resultViewData.ChildViewGroups = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewGroupViewData>(session, childViewGroupsEntities, depth, filter, grandChildCounts);
				}

				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId =  EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else // sourceEntity == null
			{
				// Without a source entity the owner comes from the parent entity, if one is given.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Builds the visible subset of project view groups from the user's group memberships, then
		/// removes those the project user has hidden.
		/// </summary>
		private IEnumerable<ViewGroup> InitViewGroups(RiaSession session, DatabaseUser databaseUser, Project project, ProjectUser projectUser, IEnumerable<ViewGroup> viewGroups)
		{
			IList<ViewGroup> initedProjectVngs = new List<ViewGroup>();

			// A user with no project-user record or no group memberships sees every view group if
			// the project is an admin project or the user is admin in this context.
			if ((projectUser == null || projectUser.MemberOfGroup.Count == 0)
				&& (project.ProjectKind == ProjectKind.ADMIN_PROJECT || databaseUser.IsAdminInContext(project, projectUser)))
			{
				foreach (var vg in viewGroups)
				{
					initedProjectVngs.Add(vg);
				}
			}
			else if (projectUser != null)
			{
				// Otherwise, with a project user, view groups are checked one by one.
				foreach (var vg in viewGroups)
				{
					// A view group tied to no project groups is visible to all; one tied to groups
					// A and B is kept only if IsMemberOfGroupRecursive is true for A or B.
					if (vg.ViewGroupProjectGroups.Count > 0
						&& !vg.ViewGroupProjectGroups.Any(viewGroupProjectGroupRship => projectUser.IsMemberOfGroupRecursive(viewGroupProjectGroupRship.ProjectGroup)))
					{
						continue;
					}

					initedProjectVngs.Add(vg);
				}
			}

			// With no project user and no admin rights, the list is still empty here, so nothing
			// is returned.
			if (projectUser == null)
			{
				return initedProjectVngs;
			}

			// Drops any view group for which the project user has a relationship marked IsHidden.
			return initedProjectVngs.Where(viewGroup => !projectUser.ViewGroupUserRelationships.Any(cur => cur.ViewGroup == viewGroup && cur.IsHidden));
		}
	}
}
