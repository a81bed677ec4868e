namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent;
    using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;

    /// <summary>
    /// Class <c>CreateChatMessageViewDataService</c> is the service-class for the <see cref="CreateChatMessageViewData"/>.
    ///
    /// Generated class - do <b>not</b> modify by hand.
    /// </summary>
    public class CreateChatMessageViewDataService : EntityViewDataServiceBase<CreateChatMessageViewData, ChatMessage>
    {
        #region copy from entity

        /// <summary>
        /// Copies the source entity <c>sourceEntity</c> to the target view data <c>resultViewData</c>.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The domain object that is the parent of the domain object the view data represents. May be <c>null</c>.</param>
        /// <param name="sourceEntity">The entity read from which the data is copied.</param>
        /// <param name="entityType">The type of the entity. May be used for polymorphic types to determine the actual type.</param>
        /// <param name="depth">The depth of the copy operation.</param>
        /// <param name="filter">The filter (if any) to use</param>
        protected override void CopyFromEntity(RiaSession session, CreateChatMessageViewData resultViewData, Object parentEntity, ChatMessage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null message still gets an owner taken from the parent in the else branch, so a
            // blank view for a new message is tied to its chat.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only for the top-level copy; at any other depth
                // null is passed on to the notification status collection.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // non-null domain object required as this is the way the creator knows how to copy things back (e.g. if a Window is closed)
                resultViewData.Content = sourceEntity.Content;
                resultViewData.SendDate = sourceEntity.SendDate;
                resultViewData.SharedElementUuid = sourceEntity.SharedElementUuid;
                resultViewData.SharedElementStereoTypeName = sourceEntity.SharedElementStereoTypeName;
                resultViewData.SharedElementCurrentStateName = sourceEntity.SharedElementCurrentStateName;
                resultViewData.SharedElementTargetStateName = sourceEntity.SharedElementTargetStateName;
                resultViewData.SharedElementOwnerName = sourceEntity.SharedElementOwnerName;
                resultViewData.ReasonForSendingNotification = sourceEntity.ReasonForSendingNotification;

                 // The sender is optional here, so the sender name and id stay unset when no user
                 // is attached.
                 if (sourceEntity.SendByUser != null) // to-one
                {
                    resultViewData.SendByUserFullName = sourceEntity.SendByUser.FullName;
                    resultViewData.SendByUserId = EntityService.GetEntityId(session, sourceEntity.SendByUser);
                }
                 if (sourceEntity.SharedElement != null) // to-one
                {
                    resultViewData.SharedElementId = EntityService.GetEntityId(session, sourceEntity.SharedElement);
                    resultViewData.SharedElementName = sourceEntity.SharedElement.Name;
                }

                // The cast to Message selects that type's ReceivingUserMessageNotificationStatus
                // collection, which is then filtered by name before being turned into view data at
                // the same depth.
                IEnumerable<ReceivingUserMessageNotificationStatus> receivingUserMessageNotificationStatusRawList =
                    GetItems(session, sourceEntity.ReceivingUserMessageNotificationStatus, "ReceivingUserMessageNotificationStatus", filter);
                resultViewData.ReceivingUserMessageNotificationStatus = ViewDataServiceFactory.QueryViewDataCollection<ReceivingUserMessageNotificationStatusViewData>(session, receivingUserMessageNotificationStatusRawList, depth, filter, grandChildCounts);

                // A message without a chat keeps whatever owner the view data already had.
                if (sourceEntity.Chat != null)
                {
                    // Set owner, so "Refresh Selected Element" would update the whole chat
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Chat);
                }
            }
            else
            {
                //Optional automatic set the ViewData's owner from the parentEntity
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        #endregion

        #region copy to entity
        /// <summary>
        /// Runs after CopyToEntity, so the stored sender and element names follow the linked
        /// records and not the values sent from the screen.
        /// </summary>
        protected override void AfterCopyToEntity(RiaSession session, ChatMessage targetEntity, CreateChatMessageViewData sourceViewData)
        {
            if (targetEntity.SendByUser != null)
            {
                targetEntity.SendByUserFullName = targetEntity.SendByUser.FullName;
            }
            if (targetEntity.SharedElement != null)
            {
                targetEntity.SharedElementName = targetEntity.SharedElement.Name;
            }
        }

        /// <summary>
        /// The content and shared-element text fields are copied as sent; only the sender and
        /// shared element are resolved from stored records.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ChatMessage targetEntity, CreateChatMessageViewData sourceViewData)
        {
            //Copy "normal" properties
            targetEntity.Content = sourceViewData.Content;
            targetEntity.SendDate = sourceViewData.SendDate;
            targetEntity.SharedElementUuid = sourceViewData.SharedElementUuid;
            targetEntity.SharedElementStereoTypeName = sourceViewData.SharedElementStereoTypeName;
            targetEntity.SharedElementCurrentStateName = sourceViewData.SharedElementCurrentStateName;
            targetEntity.SharedElementTargetStateName = sourceViewData.SharedElementTargetStateName;
            targetEntity.SharedElementOwnerName = sourceViewData.SharedElementOwnerName;
            targetEntity.ReasonForSendingNotification = sourceViewData.ReasonForSendingNotification;

            //Copy to-one
            if (targetEntity.SendByUser == null)
            {
                // An existing sender is never replaced, so editing a message keeps its original
                // author and only a new message takes the current session's user.
                targetEntity.SendByUser = ServerExtensions.SessionExtension.GetDatabaseUser(session);
            }
            // The current link's id is captured before any change so it can be compared with the
            // one the screen holds.
            EntityId buffSharedElementId = targetEntity.SharedElement == null ? null : EntityService.GetEntityId(session, targetEntity.SharedElement);
            if (sourceViewData.SharedElementId == null)
            {
                targetEntity.SharedElement = null;
            }
            else if (!sourceViewData.SharedElementId.EqualsIgnoreVersion(buffSharedElementId))
            {
                targetEntity.SharedElement = EntityService.QueryEntity<IElement>(session, sourceViewData.SharedElementId);
            }
            else if (buffSharedElementId != sourceViewData.SharedElementId)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // The message is saved before its owned status list so the list items have a persisted
            // owner.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<ReceivingUserMessageNotificationStatus, ReceivingUserMessageNotificationStatusViewData>(session, targetEntity, targetEntity.ReceivingUserMessageNotificationStatus, sourceViewData.ReceivingUserMessageNotificationStatus);
        }
        #endregion

        #region create entity
        /// <summary>
        /// A message may only be created under a chat that is still active; any other parent is
        /// rejected as if another client had changed it.
        /// </summary>
        protected override ChatMessage CreateEntity(RiaSession session, Object parentEntity, CreateChatMessageViewData sourceViewData)
        {
            if (parentEntity is Chat)
            {
                // Chat users with no database user are left out of the count.
                ChatUser[] chatUsers = ((Chat)parentEntity).ChatUsers.Where(cu => cu.DatabaseUser != null).ToArray();
                bool isParentDisposed = ((Chat)parentEntity).ChatProjectGroups.Any(pg => pg.ProjectGroup != null);
                // A chat counts as active while it has at least two real users or any chat project
                // group that still points at a project group. For example, one remaining user and
                // no linked group means the chat is treated as closed.
                if (chatUsers.Length > 1 || isParentDisposed) // Chat has not disposed yet
                {
                    return base.CreateEntity(session, parentEntity, sourceViewData);
                }
                else // Chat has disposed
                {
                    throw new ModifiedByOtherClientException();
                }
            }
            throw new ModifiedByOtherClientException();
        }

        /// <summary>
        /// Wrapped parents are unwrapped and the method recurses on the inner instance; a parent of
        /// any other type yields null.
        /// </summary>
        protected override ChatMessage CreateEntity(RiaSession session, Object parentEntity)
        {
            ChatMessage resultChatMessage = null;
            if (parentEntity is Chat)
            {
                Chat p = (Chat)parentEntity;
                resultChatMessage = new ChatMessage();
                // The new message is attached to the chat's message list here, before any
                // properties are copied into it.
                p.AddItemToChatMessages(resultChatMessage);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultChatMessage = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultChatMessage;
        }
        #endregion
    }

    /// <summary>
    /// Class <c>StartVideoConferenceDialogDataService</c> is the service-class for the <see cref="StartVideoConferenceDialogData"/>.
    ///
    /// Generated class - do <b>not</b> modify by hand.
    /// </summary>
    public class StartVideoConferenceDialogDataService : EntityViewDataServiceBase<StartVideoConferenceDialogData, Object>
    {
        #region copy from entity

        /// <summary>
        /// Copies the source entity <c>sourceEntity</c> to the target view data <c>resultViewData</c>.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The domain object that is the parent of the domain object the view data represents. May be <c>null</c>.</param>
        /// <param name="sourceEntity">The entity read from which the data is copied.</param>
        /// <param name="entityType">The type of the entity. May be used for polymorphic types to determine the actual type.</param>
        /// <param name="depth">The depth of the copy operation.</param>
        /// <param name="filter">The filter (if any) to use</param>
        protected override void CopyFromEntity(RiaSession session, StartVideoConferenceDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
        #endregion
    }

    /// <summary>
    /// Class <c>ConferenceUserNotAvailableDialogDataService</c> is the service-class for the <see cref="ConferenceUserNotAvailableDialogData"/>.
    ///
    /// Generated class - do <b>not</b> modify by hand.
    /// </summary>
    public class ConferenceUserNotAvailableDialogDataService : EntityViewDataServiceBase<ConferenceUserNotAvailableDialogData, Object>
    {
        #region copy from entity

        /// <summary>
        /// Copies the source entity <c>sourceEntity</c> to the target view data <c>resultViewData</c>.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The domain object that is the parent of the domain object the view data represents. May be <c>null</c>.</param>
        /// <param name="sourceEntity">The entity read from which the data is copied.</param>
        /// <param name="entityType">The type of the entity. May be used for polymorphic types to determine the actual type.</param>
        /// <param name="depth">The depth of the copy operation.</param>
        /// <param name="filter">The filter (if any) to use</param>
        protected override void CopyFromEntity(RiaSession session, ConferenceUserNotAvailableDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
        #endregion
    }
}
