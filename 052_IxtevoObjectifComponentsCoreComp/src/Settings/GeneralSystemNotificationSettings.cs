/*
 * Plain settings bag for system notifications: summary generation options, mail sending choices
 * and one flag per weekday, all public read-write properties with no checks.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    public class GeneralSystemNotificationSettings
    {
        public long GenerateSummaryInterval { get; set; }

        public bool GenerateLinkAttachmentsForSharedElements { get; set; }

        public bool GenerateHyperlinksForSharedElements { get; set; }

        public bool GenerateReplyLinksToEditors { get; set; }

        public bool SendNotificationsImmediatelyByMail { get; set; }

        public bool GenerateOnlyUnreadNotificationsIntoSummary { get; set; }

        public bool SendSummaryOnlyWithExistingSystemNotification { get; set; }

        /// <summary>
        /// Seven independent day flags, so any set of days, including none, can be stored.
        /// </summary>
        public bool SendOnMondays { get; set; }

        public bool SendOnTuesdays { get; set; }

        public bool SendOnWednesdays { get; set; }

        public bool SendOnThursdays { get; set; }

        public bool SendOnFridays { get; set; }

        public bool SendOnSaturdays { get; set; }

        public bool SendOnSundays { get; set; }

        /// <summary>
        /// A long, not an enum, so the type itself puts no limit on its values.
        /// </summary>
        public long ScopeKind { get; set; }
    }
}
