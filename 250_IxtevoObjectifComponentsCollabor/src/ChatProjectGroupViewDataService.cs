/*
 * Maps a ChatProjectGroup, the link between a chat and a project group, to and from
 * ChatProjectGroupViewData. CopyFromEntity fills the group id and name, the owning chat and the
 * member user ids, and builds member view data from the chat's recipients. CopyToEntity unlinks,
 * relinks or renames the project group and saves the entity. AfterCopyToEntity then copies the
 * group's current name into the entity's own ProjectGroupName. CreateEntity builds a new link
 * under a Chat parent, unwrapping IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ChatProjectGroupViewDataService : EntityViewDataServiceBase<ChatProjectGroupViewData, ChatProjectGroup>
	{

		#region Copy to view data

		protected override void CopyFromEntity(
			RiaSession session,
			ChatProjectGroupViewData resultViewData,
			object parentEntity,
			ChatProjectGroup sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// Stays empty when there is no source entity, so the member collection built at the
			// end is then empty too.
			IEnumerable<DatabaseUser> databaseUsers = new List<DatabaseUser>();
			// copy properties
			resultViewData.StereoTypeHierarchy = typeof(ProjectGroup).Name;

			if (sourceEntity != null)
			{
				databaseUsers = MessengerService.GetRecipients(sourceEntity);
				// Without a linked project group only the name stored on the entity is available,
				// and DatabaseUserIds is left unset.
				if (sourceEntity.ProjectGroup == null)
				{
					resultViewData.ProjectGroupName = sourceEntity.ProjectGroupName;
				}
				else
				{
					resultViewData.DatabaseUserIds = new List<EntityId>();
					// Members with no MemberProjectUser or no DatabaseUser are skipped, so
					// DatabaseUserIds can be shorter than ChildProjectGroupMembers.
					foreach (var pgMember in sourceEntity.ProjectGroup.ChildProjectGroupMembers)
					{
						var databaseUser = pgMember.MemberProjectUser?.User.DatabaseUser;
						if (databaseUser == null)
						{
							continue;
						}
						resultViewData.DatabaseUserIds.Add(session.GetEntityId(databaseUser));
					}
				}
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var entityId = session.GetEntityId(sourceEntity);

					// set child counts
					GetGrandChildCounts(session, entityId);
				}
				// For a linked group the live group's Name is used; the stored ProjectGroupName
				// was copied above only in the unlinked case.
				if (sourceEntity.ProjectGroup != null)
				{
					resultViewData.ProjectGroupId = session.GetEntityId(sourceEntity.ProjectGroup);
					resultViewData.ProjectGroupName = sourceEntity.ProjectGroup.Name;
				}
				// The owner is the chat; when there is no source entity, the parent's id is used
				// instead.
				if (sourceEntity.Chat != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Chat);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

			// copy owned entities
			resultViewData.ChatProjectGroupMembers = ViewDataServiceFactory.QueryViewDataCollection<ChatProjectGroupMemberViewData>(session, databaseUsers, depth, filter);
		}


		#endregion

		#region Copy to entity

		protected override void AfterCopyToEntity(
			RiaSession session,
			ChatProjectGroup targetEntity,
			ChatProjectGroupViewData sourceViewData)
		{
			// After save, new ProjectGroupName is returned
			if (targetEntity.ProjectGroup != null)
			{
				// Keeps the stored name in step with the linked group after CopyToEntity has
				// renamed or replaced it.
				targetEntity.ProjectGroupName = targetEntity.ProjectGroup.Name;
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			ChatProjectGroup targetEntity,
			ChatProjectGroupViewData sourceViewData)
		{
			// Setting values accoring to source entity

			EntityId orgSessionUser = targetEntity.ProjectGroup == null ? null : session.GetEntityId(targetEntity.ProjectGroup);
			// orgSessionUser holds the id of the currently linked group, or null. A null id in the
			// view data unlinks the group; an id that differs even when versions are ignored loads
			// and links that group; a matching id either renames the group or raises a version
			// conflict.
			if (sourceViewData.ProjectGroupId == null)
			{
				targetEntity.ProjectGroup = null;
			}
			else if (!sourceViewData.ProjectGroupId.EqualsIgnoreVersion(orgSessionUser))
			{
				targetEntity.ProjectGroup = session.QueryEntity<ProjectGroup>(sourceViewData.ProjectGroupId);
			}
			else if (orgSessionUser == sourceViewData.ProjectGroupId)
			{
				// Same group: the view data name is written into the ProjectGroup itself, and that
				// group is saved before the link entity.
				targetEntity.ProjectGroup.Name = sourceViewData.ProjectGroupName;
				session.SaveOrUpdate(targetEntity.ProjectGroup);
			}
			else
			{
				// Reached when the ids match ignoring version but the == check fails.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Save entity
			session.SaveOrUpdate(targetEntity);
		}

		#region Create entity
		protected override ChatProjectGroup CreateEntity(RiaSession session, object parentEntity)
		{
			ChatProjectGroup gen = null;
			// Returns null when the parent is neither a Chat nor a wrapper. A wrapper is unwrapped
			// by calling this method again with its wrapped instance.
			if (parentEntity is Chat parent)
			{
				gen = new ChatProjectGroup();
				gen.Chat = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				gen = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return gen;
		}
		#endregion
		#endregion

	}
}
