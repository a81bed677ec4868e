/*
 * Maps a chat entity to and from its dialog view data. Reading copies the name and icon and builds
 * the project-group and user collections through the view-data factory. Writing copies name and
 * icon back, saves the chat and then syncs both owned lists. Grand-child counts are fetched only
 * when the chat is read at depth 1, and new chats are not attached to the parent.
 */
using CollaborationComponent = Ixtevo.Objectif.Components.CollaborationComponent;
using CoreComponent = Ixtevo.Objectif.Components.CoreComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ChatDialogDataService : EntityViewDataServiceBase<ChatDialogData, EntityComponent.Entities.Chat>
	{
		protected override void CopyFromEntity(RiaSession session, ChatDialogData resultViewData, object parentEntity, EntityComponent.Entities.Chat sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// Stays null below the top level, so nested reads give the factory no precomputed
				// counts; at depth 1 it holds the counts for this chat's entity id and is handed
				// to both child collections.
				GrandChildCounts chatProjectGroupsGrandChildCounts = null;
				if (depth == 1)
				{
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					chatProjectGroupsGrandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ChatIcon = sourceEntity.ChatIcon;
				// Each child list is narrowed by the filter under its own property name before
				// conversion.
				IEnumerable<EntityComponent.Entities.ChatProjectGroup> chatProjectGroups = GetItems(session, sourceEntity.ChatProjectGroups, "ChatProjectGroups", filter);
				IEnumerable<EntityComponent.Entities.ChatUser> chatUsers = GetItems(session, sourceEntity.ChatUsers, "ChatUsers", filter);
				resultViewData.ChatProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ChatProjectGroupViewData>(session, chatProjectGroups, depth, filter, chatProjectGroupsGrandChildCounts);
				resultViewData.ChatUsers = ViewDataServiceFactory.QueryViewDataCollection<ChatUserViewData>(session, chatUsers, depth, filter, chatProjectGroupsGrandChildCounts);
				// The owner id comes from the parent passed in, not from the chat itself.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, EntityComponent.Entities.Chat targetEntity, ChatDialogData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			targetEntity.ChatIcon = sourceViewData.ChatIcon;
			// The chat is saved before SaveOwnedEntityList reconciles its project groups and users
			// with the lists in the view data.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChatProjectGroups, sourceViewData.ChatProjectGroups);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChatUsers, sourceViewData.ChatUsers);
		}

		protected override EntityComponent.Entities.Chat CreateEntity(RiaSession session, object parentEntity)
		{
			EntityComponent.Entities.Chat targetEntity = new EntityComponent.Entities.Chat();
			return targetEntity;
		}

		/// <summary>
		/// Overrides the base flag to true for chat dialogs.
		/// </summary>
		protected override bool IgnoreVersionConflicts
		{
			get
			{
				return true;
			}
		}
	}
}
