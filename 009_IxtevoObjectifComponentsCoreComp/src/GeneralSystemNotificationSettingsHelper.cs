/*
 * Turns a stored group of named global settings into a GeneralSystemNotificationSettings object
 * for the mail notification service. GetGlobalSystemNoficationSettings is the entry point: a null
 * group gets a fresh default object from InitNewSystemNoficationSettings. Otherwise
 * GetExistingGlobalSystemNotificationSettings starts from the same defaults and overwrites each
 * property for which a setting with the exact name exists and whose text parses. The helper keeps
 * no state, and each call builds a new object. Values that are missing or fail to parse never
 * raise an error; they just leave the default in place.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// All members are static and the class holds no fields, so callers use the static methods
    /// directly without creating an instance.
    /// </summary>
    public class GeneralSystemNotificationSettingsHelper
    {
        /// <summary>
        /// Returns the general product specific notification settings.
        /// In case there is no product-dependent notification setting set, then product-independent notification setttings are populated, such that ALL additional notification settings shall default to TRUE: only actually sent notifications should be configurable, not which of them actually shall not be sent... .
        /// Important: General system notification setting are taken from <C>Ixtevo.Objectif.Components.EntityComponent.Entities.GlobalSettingGroup</C>.
        /// </summary>
        /// <param name="settingsGroup">
        /// Ixtevo.Objectif.Components.EntityComponent.Entities.GlobalSettingGroup entity from the database
        /// </param>
        /// <returns>
        /// General system notification settings
        /// </returns>
        public static GeneralSystemNotificationSettings GetGlobalSystemNoficationSettings(GlobalSettingGroup settingsGroup)
        {
            // A null group means nothing is stored, so every toggle that
            // InitNewSystemNoficationSettings sets starts as true. The result matches what the
            // existing-group path returns for a group that has no matching settings.
            if (settingsGroup == null)
            {
                //Initialise notification settings with default values:
                return InitNewSystemNoficationSettings();
            }
            else
            {
                return GetExistingGlobalSystemNotificationSettings(settingsGroup);
            }
        }

        /// <summary>
        /// Returns the general notification settings from the given existing global setting group in the database.
        /// Of course, only existing settings from the database will get values.
        /// </summary>
        /// <param name="settingsGroup">
        /// The settings group from the database from which the settings are read
        /// </param>
        /// <returns>
        /// General system notification settings
        /// </returns>
        public static GeneralSystemNotificationSettings GetExistingGlobalSystemNotificationSettings(GlobalSettingGroup settingsGroup)
        {
            // These defaults mirror InitNewSystemNoficationSettings property for property, so a
            // group with no usable entries gives the same result as a null group, and a change to
            // one list needs the same change in the other. GenerateSummaryInterval,
            // GenerateReplyLinksToEditors, GenerateOnlyUnreadNotificationsIntoSummary and
            // ScopeKind are not set here, so they keep whatever the settings type gives them
            // unless a stored value parses.
            GeneralSystemNotificationSettings generalSettings = new GeneralSystemNotificationSettings
            {
                GenerateLinkAttachmentsForSharedElements = true,
                GenerateHyperlinksForSharedElements = true,
                SendNotificationsImmediatelyByMail = true,
                SendSummaryOnlyWithExistingSystemNotification = true,
                SendOnMondays = true,
                SendOnTuesdays = true,
                SendOnWednesdays = true,
                SendOnThursdays = true,
                SendOnFridays = true,
                SendOnSaturdays = true,
                SendOnSundays = true,
            };

            // Guards direct callers of this public method: with a null group or a null
            // GlobalSettings collection no lookup runs, and the all-true defaults are returned
            // unchanged.
            if (settingsGroup != null && settingsGroup.GlobalSettings != null)
            {
                // Each lookup uses FirstOrDefault with an exact, case-sensitive name match. If the
                // group holds duplicates, only the first in collection order counts, and a
                // differently cased name such as generatesummaryinterval is not found.
                GlobalSetting generateSummaryInterval = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "GenerateSummaryInterval");
                // long.TryParse leaves the interval unset on a null, empty or non-numeric value.
                // For example, a stored "15" sets 15, while "15min" or "1.5" is ignored and the
                // default stays.
                if (generateSummaryInterval != null && long.TryParse(generateSummaryInterval.Value, out long longvalGenerateSummaryInterval))
                {
                    generalSettings.GenerateSummaryInterval = longvalGenerateSummaryInterval;
                }

                GlobalSetting generateLinkOnlyForSharedElements = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "GenerateLinkAttachmentsForSharedElements");
                // bool.TryParse accepts only true or false, in any letter case and with
                // surrounding whitespace. So " TRUE " yields true, while "1", "yes" or an empty
                // value is ignored and the true default stays.
                if (generateLinkOnlyForSharedElements != null && bool.TryParse(generateLinkOnlyForSharedElements.Value, out bool boolvalGenerateLinkOnlyForSharedElements))
                {
                    generalSettings.GenerateLinkAttachmentsForSharedElements = boolvalGenerateLinkOnlyForSharedElements;
                }

                GlobalSetting generateHyperlinkOnlyForSharedElements = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "GenerateHyperlinksForSharedElements");
                if (generateHyperlinkOnlyForSharedElements != null && bool.TryParse(generateHyperlinkOnlyForSharedElements.Value, out bool boolvalGenerateHyperlinkOnlyForSharedElements))
                {
                    generalSettings.GenerateHyperlinksForSharedElements = boolvalGenerateHyperlinkOnlyForSharedElements;
                }

                GlobalSetting generateReplyLinksToEditors = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "GenerateReplyLinksToEditors");
                // This key has no preset default in the initialiser above, so when it is missing
                // or unparsable the property keeps the settings type's own initial value rather
                // than true.
                if (generateReplyLinksToEditors != null && bool.TryParse(generateReplyLinksToEditors.Value, out bool boolvalGenerateReplyLinksToEditors))
                {
                    generalSettings.GenerateReplyLinksToEditors = boolvalGenerateReplyLinksToEditors;
                }

                GlobalSetting sendImmediateMails = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendNotificationsImmediatelyByMail");
                if (sendImmediateMails != null && bool.TryParse(sendImmediateMails.Value, out bool sendImmediateMailsvalSendImmediateMails))
                {
                    generalSettings.SendNotificationsImmediatelyByMail = sendImmediateMailsvalSendImmediateMails;
                }

                GlobalSetting generateOnlyUnreadNotificationsIntoSummary = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "GenerateOnlyUnreadNotificationsIntoSummary");
                // Like GenerateReplyLinksToEditors, this flag has no true preset, so an absent
                // entry leaves the type's own initial value.
                if (generateOnlyUnreadNotificationsIntoSummary != null && bool.TryParse(generateOnlyUnreadNotificationsIntoSummary.Value, out bool generateOnlyUnreadNotificationsIntoSummaryval))
                {
                    generalSettings.GenerateOnlyUnreadNotificationsIntoSummary = generateOnlyUnreadNotificationsIntoSummaryval;
                }

                GlobalSetting sendSummaryOnlyWithExistingSystemNotification = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendSummaryOnlyWithExistingSystemNotification");
                if (sendSummaryOnlyWithExistingSystemNotification != null && bool.TryParse(sendSummaryOnlyWithExistingSystemNotification.Value, out bool sendSummaryOnlyWithExistingSystemNotificationval))
                {
                    generalSettings.SendSummaryOnlyWithExistingSystemNotification = sendSummaryOnlyWithExistingSystemNotificationval;
                }

                // The seven weekday flags are read independently. Storing "false" for
                // SendOnSaturdays and SendOnSundays while leaving the other five absent gives
                // Monday through Friday only, since the absent days keep their true default.
                GlobalSetting sendOnMondays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnMondays");
                if (sendOnMondays != null && bool.TryParse(sendOnMondays.Value, out bool sendOnMondaysval))
                {
                    generalSettings.SendOnMondays = sendOnMondaysval;
                }

                GlobalSetting sendOnTuesdays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnTuesdays");
                if (sendOnTuesdays != null && bool.TryParse(sendOnTuesdays.Value, out bool sendOnTuesdaysval))
                {
                    generalSettings.SendOnTuesdays = sendOnTuesdaysval;
                }

                GlobalSetting sendOnWednesdays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnWednesdays");
                if (sendOnWednesdays != null && bool.TryParse(sendOnWednesdays.Value, out bool sendOnWednesdaysval))
                {
                    generalSettings.SendOnWednesdays = sendOnWednesdaysval;
                }

                GlobalSetting sendOnThursdays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnThursdays");
                if (sendOnThursdays != null && bool.TryParse(sendOnThursdays.Value, out bool sendOnThursdaysval))
                {
                    generalSettings.SendOnThursdays = sendOnThursdaysval;
                }

                GlobalSetting sendOnFridays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnFridays");
                if (sendOnFridays != null && bool.TryParse(sendOnFridays.Value, out bool sendOnFridaysval))
                {
                    generalSettings.SendOnFridays = sendOnFridaysval;
                }

                GlobalSetting sendOnSaturdays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnSaturdays");
                if (sendOnSaturdays != null && bool.TryParse(sendOnSaturdays.Value, out bool sendOnSaturdaysval))
                {
                    generalSettings.SendOnSaturdays = sendOnSaturdaysval;
                }

                GlobalSetting sendOnSundays = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "SendOnSundays");
                if (sendOnSundays != null && bool.TryParse(sendOnSundays.Value, out bool sendOnSundaysval))
                {
                    generalSettings.SendOnSundays = sendOnSundaysval;
                }

                GlobalSetting scopeKind = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == "ScopeKind");
                // ScopeKind is parsed the same way as the summary interval and stored as the raw
                // number, without being checked against any set of known kinds.
                if (scopeKind != null && long.TryParse(scopeKind.Value, out long longvalScopeKind))
                {
                    generalSettings.ScopeKind = longvalScopeKind;
                }
            }

            // The returned object is always newly created and never null, whatever the input.
            return generalSettings;
        }

        ///<summary>
        /// Returns newly initialised notification settings with default values.
        /// </summary>
        /// <returns>
        /// Returns general system notification setting
        /// </returns>
        private static GeneralSystemNotificationSettings InitNewSystemNoficationSettings()
        {
            // Supplies the defaults for the null-group case. Keep its list in step with the
            // initialiser in GetExistingGlobalSystemNotificationSettings so that both paths agree.
            return new GeneralSystemNotificationSettings
            {
                GenerateLinkAttachmentsForSharedElements = true,
                GenerateHyperlinksForSharedElements      = true,
                SendNotificationsImmediatelyByMail       = true,
                SendSummaryOnlyWithExistingSystemNotification = true,
                SendOnMondays    = true,
                SendOnTuesdays   = true,
                SendOnWednesdays = true,
                SendOnThursdays  = true,
                SendOnFridays    = true,
                SendOnSaturdays  = true,
                SendOnSundays    = true,
            };
        }
    }
}
