/*
 * Holds general system notification settings as one flat serializable object. It covers a summary
 * interval, flags for how links, attachments and mails are produced, seven weekday flags and a
 * scope kind.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class GeneralSystemNotificationSettingsViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// A plain long with no unit in this type, so whoever fills it and whoever reads it must
        /// agree on the unit.
        /// </summary>
        [DataMember]
        public long GenerateSummaryInterval { get; set; }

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
        public bool SendSummaryOnlyWithExistingSystemNotification { get; set; }

        /// <summary>
        /// One flag per weekday from here through SendOnSundays; each day is independent, so any
        /// combination can be set, including none.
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

        /// <summary>
        /// Kept as a raw long rather than an enum, so no range check happens here.
        /// </summary>
        [DataMember]
        public long ScopeKind { get; set; }
        #endregion Properties
    }
}
