/*
 * Maps a ChatUser, one participant of a chat, to and from ChatUserViewData. A ChatUser either
 * points to a DatabaseUser or, for project members, carries only its own stored name, initials and
 * photo. CopyFromEntity prefers the DatabaseUser's values, falls back to the stored ones, and adds
 * online status when the endpoint allows it. CopyToEntity applies the chat flags, unlinks, relinks
 * or edits the DatabaseUser, and saves the entity. AfterCopyToEntity then copies the
 * DatabaseUser's values back into the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ChatUserViewDataService : EntityViewDataServiceBase<ChatUserViewData, ChatUser>
	{

		#region Copy to view data

		protected override void CopyFromEntity(
			RiaSession session,
			ChatUserViewData resultViewData,
			object parentEntity,
			ChatUser sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// copy properties
			resultViewData.StereoTypeHierarchy = typeof(DatabaseUser).Name;

			// Project member ChatUser doesnt have DBuser so we need to take this stuff from the member itself.
			if (sourceEntity != null && sourceEntity.DatabaseUser == null)
			{
				resultViewData.DatabaseUserFullName = sourceEntity.DatabaseUserFullName;
				resultViewData.DatabaseUserInitials = sourceEntity.DatabaseUserInitials;
				resultViewData.DatabaseUserPhoto = sourceEntity.Photo;
			}
			// Connection state is looked up only when the endpoint enables
			// MessengerShowOnlineStatus; otherwise IsConnected keeps its default. The lookup key
			// is the DatabaseUser's Id as a string.
			if (sourceEntity != null && sourceEntity.DatabaseUser != null && CurrentEndpoint.MessengerShowOnlineStatus) 
			{
				resultViewData.IsConnected = SignalRService.GetIsUserConnected(sourceEntity.DatabaseUser.Id.ToString());
			}
			if (sourceEntity != null)
			{
				resultViewData.ChatClearedDate = sourceEntity.ChatClearedDate;
				resultViewData.HasChatDeleted = sourceEntity.HasChatDeleted;
				if (sourceEntity.DatabaseUser != null)
				{
					// DatabaseUserId is set only here. A ChatUser without a DatabaseUser yields a
					// null DatabaseUserId, which ChatViewDataService counts as another participant
					// when it names a private chat.
					resultViewData.DatabaseUserFullName = sourceEntity.DatabaseUser.FullName;
					resultViewData.DatabaseUserId = session.GetEntityId(sourceEntity.DatabaseUser);
					resultViewData.DatabaseUserInitials = sourceEntity.DatabaseUser.Initials;
					resultViewData.DatabaseUserPhoto = sourceEntity.DatabaseUser.Photo;
				}

				if (sourceEntity.Chat != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Chat);
				}
			}
			else if (parentEntity != null)
			{
				// When there is no source entity, the owner comes from the parent passed in.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		#endregion

		#region Copy to entity

		protected override void AfterCopyToEntity(
			RiaSession session,
			ChatUser targetEntity,
			ChatUserViewData sourceViewData)
		{
			// After save, initials are returned
			if (targetEntity.DatabaseUser != null)
			{
				// Refreshes the stored copies, so a later read through the fallback path shows the
				// same values as the DatabaseUser.
				targetEntity.DatabaseUserInitials = targetEntity.DatabaseUser.Initials;
				targetEntity.Photo = targetEntity.DatabaseUser.Photo;
				targetEntity.DatabaseUserFullName = targetEntity.DatabaseUser.FullName;
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			ChatUser targetEntity,
			ChatUserViewData sourceViewData)
		{
			// Setting values
			targetEntity.ChatClearedDate = sourceViewData.ChatClearedDate;
			// The cleared date and deleted flag are copied whichever user branch follows.
			targetEntity.HasChatDeleted = sourceViewData.HasChatDeleted;

			EntityId orgSessionUser = targetEntity.DatabaseUser == null? null : session.GetEntityId(targetEntity.DatabaseUser);
			// A null id unlinks the user; an id that differs even when versions are ignored loads
			// and links that user; a matching id either edits the user or raises a version
			// conflict.
			if (sourceViewData.DatabaseUserId == null)
			{
				targetEntity.DatabaseUser = null;
			}
			else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(orgSessionUser))
			{
				targetEntity.DatabaseUser = session.QueryEntity<DatabaseUser>(sourceViewData.DatabaseUserId);
			}
			else if (orgSessionUser == sourceViewData.DatabaseUserId)
			{
				// Same user: the edits go into the DatabaseUser itself, which is saved before the
				// ChatUser.
				targetEntity.DatabaseUser.FullName = sourceViewData.DatabaseUserFullName;
				targetEntity.DatabaseUser.Initials = sourceViewData.DatabaseUserInitials;
				targetEntity.DatabaseUser.Photo = sourceViewData.DatabaseUserPhoto;
				session.SaveOrUpdate(targetEntity.DatabaseUser);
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
		protected override ChatUser CreateEntity(RiaSession session, object parentEntity)
		{
			ChatUser gen = null;
			if (parentEntity is Chat parent)
			{
				gen = new ChatUser();
				// The new user is added through the parent's AddItemToChatUsers, whereas
				// ChatProjectGroupViewDataService sets the Chat property directly. A parent that
				// is neither a Chat nor a wrapper gives null.
				parent.AddItemToChatUsers(gen);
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
