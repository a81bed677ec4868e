/*
 * Turns a Chat into ChatViewData with its name, icon and flags, plus view data collections for its
 * project groups, users and messages. Each collection is built by the factory with the same depth
 * and filter and, at depth 1, the grand child counts. AfterCopyFromEntity then gives an unnamed
 * chat the full name of a participant other than the current user, so clients can sort by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ChatViewDataService : EntityViewDataServiceBase<ChatViewData, Chat>
	{

		#region Copy to view data

		protected override void CopyFromEntity(
			RiaSession session,
			ChatViewData resultViewData,
			object parentEntity,
			Chat sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{

			IEnumerable<ChatMessage> chatMessages = new List<ChatMessage>();
			if (sourceEntity != null)
			{
				chatMessages = GetItems<ChatMessage>(session, sourceEntity.ChatMessages, "ChatMessages", filter);
			}

			chatMessages = new List<ChatMessage>();

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at the top level (depth 1); at deeper levels
				// they stay null and are passed on as null.
				if (depth == 1)
				{
					EntityId entityId = session.GetEntityId(sourceEntity);

					// set child counts
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ChatIcon = sourceEntity.ChatIcon;
				resultViewData.IsGroupChat = sourceEntity.IsGroupChat;
				resultViewData.IsSystemChat = sourceEntity.IsSystemChat;

				// Get child entities loaded
				var chatProjectGroups = GetItems<ChatProjectGroup>(session, sourceEntity.ChatProjectGroups, "ChatProjectGroups", filter);
				// Each child collection is handed to GetItems with its property name and the
				// filter before being turned into view data.
				var chatUsers = GetItems<ChatUser>(session, sourceEntity.ChatUsers, "ChatUsers", filter);

				// copy owned entities collections to view data
				resultViewData.ChatProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ChatProjectGroupViewData>(session, chatProjectGroups, depth, filter, grandChildCounts);
				resultViewData.ChatUsers = ViewDataServiceFactory.QueryViewDataCollection<ChatUserViewData>(session, chatUsers, depth, filter, grandChildCounts);
				resultViewData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, chatMessages, depth, filter, grandChildCounts);

				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
			}
		}

		protected override void AfterCopyFromEntity(
			RiaSession session,
			ChatViewData resultViewData,
			object parentEntity,
			Chat sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			DatabaseUser currentUser = session.GetDatabaseUser();

			// Setting Name property on private chat based on chat user for client side sorting
			if (sourceEntity != null && string.IsNullOrEmpty(resultViewData.Name))
			{
				// Picks the first participant that has no database user, or a database user other
				// than the current one. For a private chat between the current user (Id 5) and
				// user 7, the entry for user 7 is chosen and the chat takes that user's full name.
				// With no such participant, Name stays empty. The lookup relies on the ChatUsers
				// collection that CopyFromEntity fills.
				ChatUserViewData cu = resultViewData.ChatUsers.Items.FirstOrDefault(chatUser => chatUser.DatabaseUserId == null || chatUser.DatabaseUserId.Id != currentUser.Id.ToString());
				if (cu != null)
				{
					resultViewData.Name = cu.DatabaseUserFullName;
				}
			}
		}
		#endregion

	}
}
