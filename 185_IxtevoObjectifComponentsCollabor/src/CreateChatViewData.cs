/*
 * Defines the data used to create a chat: the same name, project group and user collections as a
 * chat, but with messages of type CreateChatMessageViewData. That message type repeats the fields
 * of ChatMessageViewData except the two system flags. It adds details of a shared element and a
 * reason for a system notification, typed by an enum from the entity component.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class CreateChatViewData : ViewData
    {
        [DataMember] public String Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatProjectGroupViewData> ChatProjectGroups { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatUserViewData> ChatUsers { get; set; }

        /// <summary>
        /// Typed as CreateChatMessageViewData rather than ChatMessageViewData, so these messages
        /// carry the extra shared element details.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CreateChatMessageViewData> ChatMessages { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class CreateChatMessageViewData : ViewData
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

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReceivingUserMessageNotificationStatusViewData> ReceivingUserMessageNotificationStatus { get; set; }
        /// <summary>
        /// A nullable Guid, so a message without a shared element can leave it null next to the
        /// EntityId.
        /// </summary>
        [DataMember]
        public Guid? SharedElementUuid { get; set; }
        [DataMember]
        public String SharedElementStereoTypeName { get; set; }
        [DataMember]
        public String SharedElementCurrentStateName { get; set; }
        [DataMember]
        public String SharedElementTargetStateName { get; set; }
        [DataMember]
        public String SharedElementOwnerName { get; set; }
        /// <summary>
        /// Typed by the ReasonForSendingSystemNotification enum; if left unset, it holds the enum's
        /// zero value.
        /// </summary>
        [DataMember]
        public ReasonForSendingSystemNotification ReasonForSendingNotification{ get; set; }
    }
}
