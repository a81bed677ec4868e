/*
 * Defines the serializable view data for the messenger: notifications, messages with per-recipient
 * status, chat users, project groups, chats, and a root that holds all chats. Containment runs
 * from MessengerViewData to ChatViewData, which holds users, project groups and messages, and each
 * message holds its status entries; these nested collections are marked as child view collections.
 * SendMessageData stands apart as a plain class with public string fields and no data contract
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    /// <summary>
    /// A notification with a title and content, optionally pointing at a shared element by both its
    /// name and its EntityId.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class NotificationMessageViewData : ViewData
    {
        [DataMember]
        public String Content { get; set; }
        
        [DataMember]
        public String Title { get; set; }
        
        [DataMember]
        public String SharedElementName { get; set; }
        
        [DataMember]
        public EntityId SharedElementId { get; set; }
    }

    /// <summary>
    /// One entry per receiving user of a message. The three flags are independent booleans, so this
    /// type does not enforce any order between received, read and externally notified.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ReceivingUserMessageNotificationStatusViewData : ViewData
    {
        [DataMember]
        public Boolean WasReceived { get; set; }
        [DataMember]
        public Boolean WasRead { get; set; }
        [DataMember]
        public Boolean WasNotifiedExternally { get; set; }
        [DataMember]
        public String ReceivedByUserFullName { get; set; }
        [DataMember]
        public EntityId ReceivedByUserId { get; set; }
    }

    /// <summary>
    /// A single message in a chat. The sender is kept both as a display name and as an EntityId,
    /// and the shared element fields are kept separate from Content.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatMessageViewData : ViewData
    {
        [DataMember]
        public String SendByUserFullName { get; set; }
        [DataMember]
        public String Content { get; set; }
        [DataMember]
        public DateTime SendDate { get; set; }
        [DataMember]
        public String SharedElementName { get; set; }
        [DataMember]
        public EntityId SendByUserId { get; set; }
        [DataMember]
        public EntityId SharedElementId { get; set; }
        /// <summary>
        /// Holds one status entry per receiving user, nested as a child view collection inside the
        /// message.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReceivingUserMessageNotificationStatusViewData> ReceivingUserMessageNotificationStatus { get; set; }
        /// <summary>
        /// The two system flags are separate booleans, and nothing in this type stops both from
        /// being set together.
        /// </summary>
        [DataMember]
        public Boolean IsSystemMessage { get; set; }
        [DataMember]
        public Boolean IsSystemNotificationMessage { get; set; }
    }

    /// <summary>
    /// A chat participant, with a photo as raw bytes and initials alongside the full name and
    /// EntityId.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatUserViewData : ViewData
    {
        [DataMember] public String DatabaseUserFullName { get; set; }
        [DataMember] public byte[] DatabaseUserPhoto { get; set; }
        [DataMember] public String DatabaseUserInitials { get; set; }
        [DataMember] public EntityId DatabaseUserId { get; set; }
        [DataMember] public String StereoTypeHierarchy { get; set; }
        /// <summary>
        /// Nullable, so a user with no cleared date can be told apart from one who has a date.
        /// </summary>
        [DataMember] public DateTime? ChatClearedDate { get; set; }
        [DataMember] public Boolean HasChatDeleted { get; set; }
        [DataMember] public Boolean IsConnected { get; set; }
    }

    /// <summary>
    /// A project group in a chat. Members appear twice: as a plain list of user ids in
    /// DatabaseUserIds and as member view data in ChatProjectGroupMembers. Nothing in this type
    /// keeps the two in step.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatProjectGroupViewData : ViewData
    {
        [DataMember]
        public String ProjectGroupName { get; set; }
        
        [DataMember]
        public EntityId ProjectGroupId { get; set; }
        
        [DataMember]
        public String StereoTypeHierarchy { get; set; }
        
        /// <summary>
        /// A plain List of ids rather than a ViewDataCollection, and it carries no child view
        /// attribute.
        /// </summary>
        [DataMember]
        public List<EntityId> DatabaseUserIds { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatProjectGroupMemberViewData> ChatProjectGroupMembers { get; set; }
    }

    /// <summary>
    /// One chat in the messenger, holding its users, project groups and messages together with
    /// flags for group, system and older-message state.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatViewData : ViewData
    {
        [DataMember] public String Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatProjectGroupViewData> ChatProjectGroups { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatUserViewData> ChatUsers { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatMessageViewData> ChatMessages { get; set; }

        [DataMember] public Boolean IsGroupChat { get; set; }
        [DataMember] public byte[] ChatIcon { get; set; }

        /// <summary>
        /// A single message held as its own child view next to the ChatMessages collection and
        /// serialized independently of it.
        /// </summary>
        [DataMember, ViewDataChildView]
        public ChatMessageViewData OldestLoadedMessage { get; set; }
        
        [DataMember]
        public Boolean HasStillOlderChatMessages { get; set; }
        
        [DataMember]
        public Boolean IsSystemChat { get; set; }
        [DataMember]
        public Boolean IsSetOldestUnreadMessageNotAllowed{ get; set; }
    }
    
    /// <summary>
    /// The root of the messenger view: all chats plus connection and display settings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class MessengerViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatViewData> Chats { get; set; }

        [DataMember] public String SignalRAddress { get; set; }

        /// <summary>
        /// A count of seconds held as a long, so it is not limited to the int range.
        /// </summary>
        [DataMember] public long AutomaticRefreshTimeInSeconds { get; set; }
        [DataMember] public Boolean IsWebRTCEnabled { get; set; }
        [DataMember] public Boolean ShowOnlineStatus { get; set; }
        /// <summary>
        /// Identifies the selected chat by EntityId, unlike the string ChatId used in
        /// SendMessageData.
        /// </summary>
        [DataMember] public EntityId SelectedChatId {get; set; }

    }
    
    /// <summary>
    /// A plain class with public fields and no data contract attributes, unlike the other types
    /// here. Every id is a string rather than an EntityId.
    /// </summary>
    public class SendMessageData
    {
        public String  Content;
        public String ReceiverId;
        public String AuthorId;
        public String AuthorName;
        public String ChatId;
        public String SharedElementId;
        public String SharedElementName;
        public String ConnectionId;
        public String ChatMessageId;
        public Boolean IsSystemMessage;
    }

}
