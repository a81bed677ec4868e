/*
 * Holds a notification settings dialog: how often and on which weekdays a summary is generated,
 * and when the last one was made. It also covers how shared elements and replies appear in mails,
 * newsfeed subscription and visibility, and the dashboard items attached as a child view
 * collection.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class NotificationSettingsDialogData : ViewData
    {
        /// <summary>
        /// The interval is a long with no unit stated here, so the receiver decides how to read it.
        /// </summary>
        [DataMember]
        public long GenerateSummaryInterval { get; set; }

        /// <summary>
        /// Nullable, so the dialog can be sent without any time for the last summary.
        /// </summary>
        [DataMember]
        public DateTime? LastGeneratedSummary { get; set; }

        [DataMember]
        public bool GenerateLinkAttachmentsForSharedElements { get; set; }

        [DataMember]
        public bool GenerateHyperlinksForSharedElements { get; set; }

        [DataMember]
        public bool GenerateReplyLinksToEditors { get; set; }

        [DataMember]
        public bool SendNotificationsImmediatelyByMail { get; set; }

        [DataMember]
        public bool GenerateOnlyUnreadNotificationsIntoSummary { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectedDashBoardItemViewData> DashBoardItems { get; set; }

        [DataMember]
        public bool SendSummaryOnlyWithExistingSystemNotification { get; set; }

        [DataMember]
        public bool SubscribeToNewsfeed { get; set; }

        [DataMember]
        public bool SystemSubscribedToNewsfeed { get; set; }

        /// <summary>
        /// The seven weekday flags are independent bools; all false is a valid state here, and
        /// nothing in this type requires at least one day.
        /// </summary>
        [DataMember]
        public bool SendOnMondays { get; set; }

        [DataMember]
        public bool SendOnTuesdays { get; set; }

        [DataMember]
        public bool SendOnWednesdays { get; set; }

        [DataMember]
        public bool SendOnThursdays { get; set; }

        [DataMember]
        public bool SendOnFridays { get; set; }

        [DataMember]
        public bool SendOnSaturdays { get; set; }

        [DataMember]
        public bool SendOnSundays { get; set; }

        [DataMember]
        public bool IsNewsfeedVisible { get; set; }

        [DataMember]
        public bool ShowLatestUnseenEntryOnStartUp { get; set; }

        /// <summary>
        /// Sent alongside the user's own values; nothing in this type applies or enforces it.
        /// </summary>
        [DataMember]
        public bool HasMandatoryGlobalNotificationSettings { get; set; }
    }
}
