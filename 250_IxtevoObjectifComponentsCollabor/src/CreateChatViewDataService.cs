/*
 * Maps a Chat to and from CreateChatViewData, the form used to create a chat together with its
 * project groups, users and messages. CopyFromEntity fills the name and builds the three child
 * collections, with messages as CreateChatMessageViewData. CopyToEntity writes the name, saves the
 * chat, and then hands each child collection to SaveOwnedEntityList with the chat as parent.
 * CreateEntity always returns a new Chat, whatever the parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class CreateChatViewDataService : EntityViewDataServiceBase<CreateChatViewData, Chat>
	{
		#region Copy to view data

		protected override void CopyFromEntity(
			RiaSession session,
			CreateChatViewData resultViewData,
			object parentEntity,
			Chat sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Counts are fetched only at depth 1 and passed down as null at deeper levels.
				if (depth == 1)
				{
					EntityId entityId = session.GetEntityId(sourceEntity);

					// set child counts
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;

				// Get child entities loaded
				var chatProjectGroups = GetItems<ChatProjectGroup>(session, sourceEntity.ChatProjectGroups, "ChatProjectGroups", filter);
				var chatUsers = GetItems<ChatUser>(session, sourceEntity.ChatUsers, "ChatUsers", filter);
				// Unlike ChatViewDataService, the messages loaded here are passed on to the
				// message view data.
				var chatMessages = GetItems<ChatMessage>(session, sourceEntity.ChatMessages, "ChatMessages", filter);

				// copy owned entities collections to view data
				resultViewData.ChatProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ChatProjectGroupViewData>(session, chatProjectGroups, depth, filter, grandChildCounts);
				resultViewData.ChatUsers = ViewDataServiceFactory.QueryViewDataCollection<ChatUserViewData>(session, chatUsers, depth, filter, grandChildCounts);
				resultViewData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<CreateChatMessageViewData>(session, chatMessages, depth, filter, grandChildCounts);

				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
			}
		}

		#endregion

		#region Copy to entity

		protected override void CopyToEntity(
			RiaSession session,
			Chat targetEntity,
			CreateChatViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			// The chat is saved before its owned lists are processed, so each SaveOwnedEntityList
			// call gets a parent that has already gone to SaveOrUpdate.
			session.SaveOrUpdate(targetEntity);

			// Each call pairs an entity collection with the matching view data list; the message
			// list is paired with CreateChatMessageViewData.
			ViewDataServiceFactory.SaveOwnedEntityList<ChatProjectGroup, ChatProjectGroupViewData>(session, targetEntity, targetEntity.ChatProjectGroups, sourceViewData.ChatProjectGroups);
			ViewDataServiceFactory.SaveOwnedEntityList<ChatUser, ChatUserViewData>(session, targetEntity, targetEntity.ChatUsers, sourceViewData.ChatUsers);
			ViewDataServiceFactory.SaveOwnedEntityList<ChatMessage, CreateChatMessageViewData>(session, targetEntity, targetEntity.ChatMessages, sourceViewData.ChatMessages);
		}

		protected override Chat CreateEntity(RiaSession session, object parentEntity)
		{
			return new Chat();
		}
		#endregion

	}
}
