/*
 * Builds the read-only view of a chat message; there is no write path here. Sender and
 * shared-element names come from the linked entities when those exist and otherwise fall back to
 * names stored on the message. Two flags mark messages in system chats and messages with no sender
 * at all. Notification statuses of receiving users are loaded as a child collection, with
 * grand-child counts fetched only at depth 1.
 */
using CollaborationComponent = Ixtevo.Objectif.Components.CollaborationComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ChatMessageViewDataService : EntityViewDataServiceBase<ChatMessageViewData, EntityComponent.Entities.ChatMessage>
	{
		protected override void CopyFromEntity(RiaSession session, ChatMessageViewData resultViewData, object parentEntity, EntityComponent.Entities.ChatMessage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The stored sender name is a fallback for messages whose user link is null; if
				// SendByUser is an IElement, the linked user's FullName later replaces it.
				if (sourceEntity.SendByUser == null)
				{
					resultViewData.SendByUserFullName = sourceEntity.SendByUserFullName;
				}

				if (sourceEntity.SharedElement == null)
				{
					// The stored element name is skipped for messages in a system chat; a null
					// chat counts as non-system.
					if (sourceEntity.Chat == null || !sourceEntity.Chat.IsSystemChat)
					{
						resultViewData.SharedElementName = sourceEntity.SharedElementName;
					}
				}

				if (sourceEntity.Chat != null)
				{
					var chatMessageViewData = resultViewData as ChatMessageViewData;
					chatMessageViewData.IsSystemNotificationMessage = sourceEntity.Chat.IsSystemChat;
				}

				// Must run after IsSystemNotificationMessage is set. Example: no sender, stored
				// name "  " and a chat that is not a system chat gives true; the same message in a
				// system chat gives false.
				var chatMessageViewData1 = resultViewData as ChatMessageViewData;
				chatMessageViewData1.IsSystemMessage = sourceEntity.SendByUser == null && String.IsNullOrWhiteSpace(sourceEntity.SendByUserFullName) && !chatMessageViewData1.IsSystemNotificationMessage;
			}
			if (sourceEntity != null)
			{
				GrandChildCounts receivingUserMessageNotificationStatusGrandChildCounts = null;
				if (depth == 1)
				{
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					receivingUserMessageNotificationStatusGrandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.SendDate = sourceEntity.SendDate;
				var sendByUserOwner = sourceEntity.SendByUser as EntityComponent.Entities.IElement;
				if (sendByUserOwner != null)
				{
					resultViewData.SendByUserFullName = sourceEntity.SendByUser.FullName;
					resultViewData.SendByUserId = EntityService.GetEntityId(session, sourceEntity.SendByUser);
				}
				if (sourceEntity.SharedElement != null)
				{
					resultViewData.SharedElementId = EntityService.GetEntityId(session, sourceEntity.SharedElement);
					resultViewData.SharedElementName = sourceEntity.SharedElement.Name;
				}
				IEnumerable<EntityComponent.Entities.ReceivingUserMessageNotificationStatus> receivingUserMessageNotificationStatus = GetItems(session, sourceEntity.ReceivingUserMessageNotificationStatus, "ReceivingUserMessageNotificationStatus", filter);
				resultViewData.ReceivingUserMessageNotificationStatus = ViewDataServiceFactory.QueryViewDataCollection<ReceivingUserMessageNotificationStatusViewData>(session, receivingUserMessageNotificationStatus, depth, filter, receivingUserMessageNotificationStatusGrandChildCounts);
				// The owning chat gives the owner id; the parent is used only when there is no
				// source entity.
				if (sourceEntity.Chat != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Chat);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
