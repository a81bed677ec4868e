/*
 * Converts ViewGroup entities to and from NavigationBarDialogViewGroupViewData, working through
 * overrides of EntityViewDataServiceBase. Reading fetches five kinds of child items and the nested
 * child groups, filters each by its list name, and turns them into view-data collections through
 * ViewDataServiceFactory; nested groups are handled by this same view-data type. Writing first
 * reconciles project-group links and the element position, then saves the group, then hands each
 * child list to SaveOwnedEntityList. New groups come from the CreateEntity overloads, which pick
 * the owner property from the parent's type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class NavigationBarDialogViewGroupViewDataService : EntityViewDataServiceBase<NavigationBarDialogViewGroupViewData, ViewGroup>
	{
		/// <summary>
		/// Each child list starts as an empty list and is replaced only when a source entity
		/// exists. A null source therefore produces empty collections and only an owner id.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, NavigationBarDialogViewGroupViewData resultViewData, object parentEntity, ViewGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<ViewGroupReferenceItem> enumerable = new List<ViewGroupReferenceItem>();
			if (sourceEntity != null)
			{
				enumerable = GetItems(session, sourceEntity.GetChildViewGroupReferenceItems(session), "ChildViewGroupReferenceItems", filter);
			}
			// Nothing is ever added to this list, so the ProjectGroups collection built at the end
			// of the method is always queried from an empty sequence here.
			IEnumerable<ProjectGroup> items = new List<ProjectGroup>();
			IEnumerable<ViewGroupCommandItem> enumerable2 = new List<ViewGroupCommandItem>();
			if (sourceEntity != null)
			{
				enumerable2 = GetItems(session, sourceEntity.GetChildViewGroupCommandItems(session), "ChildViewGroupCommandItems", filter);
			}
			IEnumerable<ViewGroupPatternItem> enumerable3 = new List<ViewGroupPatternItem>();
			if (sourceEntity != null)
			{
				enumerable3 = GetItems(session, sourceEntity.GetChildViewGroupPatternItems(session), "ChildViewGroupPatternItems", filter);
			}
			IEnumerable<ViewGroupLinkItem> enumerable4 = new List<ViewGroupLinkItem>();
			if (sourceEntity != null)
			{
				enumerable4 = GetItems(session, sourceEntity.GetChildViewGroupLinkItems(session), "ChildViewGroupLinkItems", filter);
			}
			IEnumerable<ViewGroupSeparatorItem> enumerable5 = new List<ViewGroupSeparatorItem>();
			if (sourceEntity != null)
			{
				enumerable5 = GetItems(session, sourceEntity.GetChildViewGroupSeparatorItems(session), "ChildViewGroupSeparatorItems", filter);
			}
			if (sourceEntity != null)
			{
				resultViewData.IsPrivate = IsPrivateViewGroup(sourceEntity);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are computed only for the top level (depth 1). At any other
				// depth null is passed to every collection query below.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				// Position data is copied only when the group has an ElementPosition; otherwise
				// ElementPositionId and Position keep their defaults.
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				IEnumerable<ViewGroup> enumerable6 = GetItems(session, sourceEntity.ChildViewGroups, "ChildViewGroups", filter);
				resultViewData.ChildViewGroupReferenceItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupReferenceItemViewData>(session, enumerable, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupCommandItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupCommandItemViewData>(session, enumerable2, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupPatternItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupPatternItemViewData>(session, enumerable3, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupLinkItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupLinkItemViewData>(session, enumerable4, depth, filter, grandChildCounts);
				resultViewData.ChildViewGroupSeparatorItems = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupSeparatorItemViewData>(session, enumerable5, depth, filter, grandChildCounts);
				// Nested groups are converted with this same view-data type, so the conversion
				// recurses through the group tree, with depth passed along.
				resultViewData.ChildViewGroups = ViewDataServiceFactory.QueryViewDataCollection<NavigationBarDialogViewGroupViewData>(session, enumerable6, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewGroupProjectGroupViewData>(session, items, depth, filter);
		}

		/// <summary>
		/// Walks up the Owner chain while the owner is itself a ViewGroup, then tests the top
		/// owner. For example, a group inside a group owned by a User is private, while a group
		/// inside a group owned by a Project is not.
		/// </summary>
		private bool IsPrivateViewGroup(ViewGroup viewGroup)
		{
			ViewGroup viewGroup2 = viewGroup.Owner as ViewGroup;
			if (viewGroup2 != null)
			{
				return IsPrivateViewGroup(viewGroup2);
			}
			return viewGroup.Owner is ProjectUser || viewGroup.Owner is User;
		}

		/// <summary>
		/// Builds the group through the parent-based overload, then gives it an empty name and the
		/// global stereotype for ViewGroup. Its organization comes from the session context, and
		/// the cast yields null when that context is not an Organization. The group is saved before
		/// its position is set to 0; CopyToEntity later throws if the group has no ElementPosition.
		/// </summary>
		protected override ViewGroup CreateEntity(RiaSession session, object parentEntity, NavigationBarDialogViewGroupViewData sourceViewData)
		{
			ViewGroup viewGroup = CreateEntity(session, parentEntity);
			viewGroup.Name = string.Empty;
			viewGroup.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroup));
			viewGroup.UserOrganization = (session.GetContextOrDefault() as Organization);
			session.SaveOrUpdate(viewGroup);
			viewGroup.SetPosition(0L);
			return viewGroup;
		}

		protected override void CopyToEntity(RiaSession session, ViewGroup targetEntity, NavigationBarDialogViewGroupViewData sourceViewData)
		{
			// Precondition: the target must already have an ElementPosition, or an
			// ArgumentException is thrown.
			if (targetEntity.ElementPosition == null)
			{
				throw new ArgumentException();
			}
			// A missing id is filled with the current position's id, so the position step below
			// does not treat it as a request to clear the position.
			if (sourceViewData.ElementPositionId == null)
			{
				sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.ElementPosition);
			}
			// Project-group links are touched only when the client marked them as changed.
			if (sourceViewData.ProjectGroupsChanged)
			{
				// When every listed group is checked, all existing links are deleted and none are
				// created. An empty Items list also counts as all checked, so it deletes all links
				// too.
				if (sourceViewData.ProjectGroups.Items.All((ViewGroupProjectGroupViewData cur) => cur.IsChecked))
				{
					foreach (ViewGroupProjectGroup item2 in targetEntity.ViewGroupProjectGroups)
					{
						session.Delete(item2);
					}
				}
				else
				{
					// Otherwise links are reconciled one group at a time, matching on the project
					// group's id while ignoring version. A checked group with no link gets a new
					// one, and an unchecked group with a link loses it. Existing links for groups
					// that are not in the list are left alone.
					foreach (ViewGroupProjectGroupViewData group in sourceViewData.ProjectGroups.Items)
					{
						ViewGroupProjectGroup viewGroupProjectGroup = targetEntity.ViewGroupProjectGroups.FirstOrDefault((ViewGroupProjectGroup cur) => EntityService.GetEntityId(session, cur.ProjectGroup).EqualsIgnoreVersion(group.EntityId));
						if (group.IsChecked)
						{
							if (viewGroupProjectGroup == null)
							{
								ViewGroupProjectGroup entity = new ViewGroupProjectGroup
								{
									ViewGroup = targetEntity,
									ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, group.EntityId)
								};
								session.SaveOrUpdate(entity);
							}
						}
						else if (viewGroupProjectGroup != null)
						{
							session.Delete(viewGroupProjectGroup);
						}
					}
				}
			}
			targetEntity.Name = sourceViewData.Name;
			// Three cases follow, based on the current position's id. A null id in the view data
			// clears the position. A different id switches to the queried position. The same id,
			// ignoring version, updates the position value in place.
			EntityId entityId = (targetEntity.ElementPosition == null) ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);
			if (sourceViewData.ElementPositionId == null)
			{
				targetEntity.ElementPosition = null;
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(entityId))
			{
				targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else
			{
				// The ids already match ignoring version here, so any remaining difference is
				// reported as a version conflict, and nothing further is saved.
				if (entityId != sourceViewData.ElementPositionId)
				{
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
				targetEntity.ElementPosition.Position = sourceViewData.Position;
				session.SaveOrUpdate(targetEntity.ElementPosition);
			}
			// The group is saved before its children are synchronized. Each child list is then
			// paired with its view-data collection and passed to SaveOwnedEntityList, with
			// targetEntity as the owner.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroupReferenceItem, ViewGroupReferenceItemViewData>(session, targetEntity, targetEntity.GetChildViewGroupReferenceItems(session), sourceViewData.ChildViewGroupReferenceItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroupCommandItem, ViewGroupCommandItemViewData>(session, targetEntity, targetEntity.GetChildViewGroupCommandItems(session), sourceViewData.ChildViewGroupCommandItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroupPatternItem, ViewGroupPatternItemViewData>(session, targetEntity, targetEntity.GetChildViewGroupPatternItems(session), sourceViewData.ChildViewGroupPatternItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroupLinkItem, ViewGroupLinkItemViewData>(session, targetEntity, targetEntity.GetChildViewGroupLinkItems(session), sourceViewData.ChildViewGroupLinkItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroupSeparatorItem, ViewGroupSeparatorItemViewData>(session, targetEntity, targetEntity.GetChildViewGroupSeparatorItems(session), sourceViewData.ChildViewGroupSeparatorItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ViewGroup, NavigationBarDialogViewGroupViewData>(session, targetEntity, targetEntity.ChildViewGroups, sourceViewData.ChildViewGroups);
		}

		/// <summary>
		/// Chooses how to attach the new group by testing the parent's type; the first matching
		/// case wins. If no case matches, the method returns null.
		/// </summary>
		protected override ViewGroup CreateEntity(RiaSession session, object parentEntity)
		{
			ViewGroup viewGroup = null;
			if (parentEntity is Project)
			{
				Project owner = (Project)parentEntity;
				viewGroup = new ViewGroup
				{
					Project = owner
				};
			}
			else if (parentEntity is ProjectUser)
			{
				ProjectUser owner2 = (ProjectUser)parentEntity;
				viewGroup = new ViewGroup
				{
					ProjectUser = owner2
				};
			}
			else if (parentEntity is User)
			{
				User owner3 = (User)parentEntity;
				viewGroup = new ViewGroup
				{
					User = owner3
				};
			}
			else if (parentEntity is Organization)
			{
				Organization owner4 = (Organization)parentEntity;
				viewGroup = new ViewGroup
				{
					Organization = owner4
				};
			}
			else if (parentEntity is Pattern)
			{
				Pattern owner5 = (Pattern)parentEntity;
				viewGroup = new ViewGroup
				{
					ParentAsPattern = owner5
				};
			}
			else if (parentEntity is ViewGroup)
			{
				ViewGroup parentViewGroup = (ViewGroup)parentEntity;
				viewGroup = new ViewGroup
				{
					ParentViewGroup = parentViewGroup
				};
			}
			else if (parentEntity is IElement)
			{
				// For a generic IElement, ownership is set by adding the group to the element's
				// owned elements rather than by assigning a typed owner property.
				IElement element = (IElement)parentEntity;
				viewGroup = new ViewGroup();
				element.AddItemToOwnedElements(viewGroup);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method runs again on the wrapped instance, so the
				// same type cases apply to it.
				viewGroup = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return viewGroup;
		}
	}
}
