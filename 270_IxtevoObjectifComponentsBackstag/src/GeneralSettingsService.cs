/*
 * Saves the backstage "General" settings dialog. The one known command id leads to
 * UpdateGeneralSettings, which reads the first input view data as a GeneralSettingsDialogData and
 * passes it to one private updater per section. Working types and geographical regions, with their
 * yearly holidays, are compared against every row loaded through NHibernate criteria, and stored
 * rows missing from the dialog are deleted. Every other section finds or creates a
 * GlobalSettingGroup by name, saves it through the RiaSession and writes string values into it
 * with SettingsServices.SaveOrUpdateGlobalSetting. The updaters share only the session passed in,
 * and the command returns no view data.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using NHibernate.Criterion;

    /// <summary>
    /// The model service supporting all operations needed for the "General" section of the backstage
    /// </summary>
    public class GeneralSettingsService : IModelService
    {
        /// <summary>
        /// The interface implementation
        /// </summary>
        /// <param name="operationId">The id of the command to be executed.</param>
        /// <param name="session">The session instance.</param>
        /// <param name="contextEntity">The entity of the current context.</param>
        /// <param name="inputViewDatas">The imported ViewData (filled in by the client).</param>
        /// <param name="filter">The filter information.</param>
        /// <returns>
        /// The object to be exported.
        /// </returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // result stays null unless the one recognised operation id matched, and
            // UpdateGeneralSettings also returns null, so callers get null either way.
            ViewData result = null;
            // The comparison is ordinal and case-sensitive, so "updateGeneralSettings" does not
            // match and ends in the exception below.
            if (operationId == "UpdateGeneralSettings")
            {
                result = this.UpdateGeneralSettings(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any other id raises a plain Exception whose message carries the id, for example
                // "Unknown operation id: Delete". A null id is printed as empty text by
                // string.Format.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Implementation for command "UpdateGeneralSettings"
        /// </summary>
        /// <param name="session">The session instance.</param>
        /// <param name="contextEntity">object or null is passed as the context entity, currently not used</param>
        /// <param name="inputViewDatas">Input view data containing the view dat with all the attributes to be set and their values, if an association is changed as well a view member containing all the viewdata of the object that was changed</param>
        /// <param name="filter">The filter information, not used here.</param>
        /// <returns>No returned view data.</returns>
        public ViewData UpdateGeneralSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first element is read. If the sequence is empty, or its first element is
            // not a GeneralSettingsDialogData, the "as" cast yields null.
            var viewData = inputViewDatas.FirstOrDefault() as GeneralSettingsDialogData;
            if (viewData == null)
            {
                // A request without usable dialog data writes nothing and raises no error.
                return null;
            }

            // The sections run in a fixed order on the same session, and each reads only its own
            // part of viewData. Every section without a null guard always writes its values, even
            // when the dialog left them unchanged: working types, regions, speech to text, voice
            // assistant, quality assessment, AI assistant, time recording and newsfeed.
            this.UpdateWorkingDays(session, viewData);

            this.UpdateGeographicalRegion(session, viewData);

            this.UpdateSpeechToTextSettings(session, viewData);

            this.UpdateVoiceAssistantSettings(session, viewData);

            this.UpdateQualityAssessmentSettings(session, viewData);

            this.UpdateConfigurableAiAssistantSettings(session, viewData);

            this.UpdateTimeRecordingReportingSettings(session, viewData);

            this.UpdateBackstageContentSettings(session, viewData);

            this.UpdateNewsfeedSettings(session, viewData);

            this.UpdateNotificationSettings(session, viewData);

            this.UpdateLoginSettings(session, viewData);

            return null;
        }

        /// <summary>
        /// Writes the system notification section into the group named
        /// GeneralSystemNotificationSettingsGroup, and creates that group when it does not exist
        /// yet.
        /// </summary>
        private void UpdateNotificationSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            // When the SystemNotificationSettings part is missing, the stored notification values
            // are left as they are instead of being cleared.
            if (generalSettingsDialogData.SystemNotificationSettings == null)
            {
                return;
            }

            // Every GlobalSettingGroup row is loaded and then filtered by name in memory. If
            // several groups share the name, the first one returned is used.
            GlobalSettingGroup notificationSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "GeneralSystemNotificationSettingsGroup");
            if (notificationSettingsGroup == null)
            {
                notificationSettingsGroup = new GlobalSettingGroup { Name = "GeneralSystemNotificationSettingsGroup" };
            }

            // The group, found or new, goes to the session before any setting is written against
            // it, so a new group is registered as well.
            session.SaveOrUpdate(notificationSettingsGroup);

            GeneralSystemNotificationSettingsViewData notificationSettings = generalSettingsDialogData.SystemNotificationSettings;

            // Each value is converted with ToString and stored under a key equal to its property
            // name. The seven day-of-week flags and ScopeKind go into the same group as the
            // summary options.
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "GenerateSummaryInterval", notificationSettings.GenerateSummaryInterval.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "GenerateLinkAttachmentsForSharedElements", notificationSettings.GenerateLinkAttachmentsForSharedElements.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "GenerateHyperlinksForSharedElements", notificationSettings.GenerateHyperlinksForSharedElements.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "GenerateReplyLinksToEditors", notificationSettings.GenerateReplyLinksToEditors.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendNotificationsImmediatelyByMail", notificationSettings.SendNotificationsImmediatelyByMail.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "GenerateOnlyUnreadNotificationsIntoSummary", notificationSettings.GenerateOnlyUnreadNotificationsIntoSummary.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendSummaryOnlyWithExistingSystemNotification", notificationSettings.SendSummaryOnlyWithExistingSystemNotification.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnMondays", notificationSettings.SendOnMondays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnTuesdays", notificationSettings.SendOnTuesdays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnWednesdays", notificationSettings.SendOnWednesdays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnThursdays", notificationSettings.SendOnThursdays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnFridays", notificationSettings.SendOnFridays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnSaturdays", notificationSettings.SendOnSaturdays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "SendOnSundays", notificationSettings.SendOnSundays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(notificationSettingsGroup, "ScopeKind", notificationSettings.ScopeKind.ToString(), session);
        }

        /// <summary>
        /// Writes the password and login policy section into the group named PasswordSettingsGroup.
        /// </summary>
        private void UpdateLoginSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            // When the dialog sent no password settings, the stored policy values stay unchanged.
            if (generalSettingsDialogData.PasswordSettingsView == null)
            {
                return;
            }

            // This section looks up its group through SettingsServices.GetGlobalSettingGroup
            // instead of loading every group. A null result leads to a new group.
            GlobalSettingGroup loginSettingsGroup = SettingsServices.GetGlobalSettingGroup(session, "PasswordSettingsGroup");
            if (loginSettingsGroup == null)
            {
                loginSettingsGroup = new GlobalSettingGroup { Name = "PasswordSettingsGroup" };
            }

            session.SaveOrUpdate(loginSettingsGroup);

            PasswordSettingsViewData loginSettings = generalSettingsDialogData.PasswordSettingsView;

            // Each enabling flag and the number it governs are stored as separate keys, for
            // example PasswordHasMaximalAge and MaximalPasswordAgeInDays. Both keys are written
            // whatever the flag's value is.
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasMaximalAge", loginSettings.PasswordHasMaximalAge.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "MaximalPasswordAgeInDays", loginSettings.MaximalPasswordAgeInDays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasMinimalAge", loginSettings.PasswordHasMinimalAge.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "MinimalPasswordAgeInDays", loginSettings.MinimalPasswordAgeInDays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordMinimalLength", loginSettings.PasswordMinimalLength.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasToContainANumber", loginSettings.PasswordHasToContainANumber.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasToContainASpecialCharacter", loginSettings.PasswordHasToContainASpecialCharacter.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasToContainASmallAndACapitalLetter", loginSettings.PasswordHasToContainASmallAndACapitalLetter.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "LockAccountAfterSpecifiedNumberOfFailedLogins", loginSettings.LockAccountAfterSpecifiedNumberOfFailedLogins.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "AllowedNumberOfFailedLoginsBeforeLockingAccount", loginSettings.AllowedNumberOfFailedLoginsBeforeLockingAccount.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "PasswordHasToBeDifferentToPasswordHistory", loginSettings.PasswordHasToBeDifferentToPasswordHistory.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "ValidationPeriodOfStoredPasswordHistoryInDays", loginSettings.ValidationPeriodOfStoredPasswordHistoryInDays.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(loginSettingsGroup, "IsTwoFactorAuthenticationObligatory", loginSettings.IsTwoFactorAuthenticationObligatory.ToString(), session);
        }

        /// <summary>
        /// Stores the single SubscribeToNewsfeed value as text in NewsfeedSettingsGroup and creates
        /// the group on first use. There is no null guard, so this runs on every update.
        /// </summary>
        private void UpdateNewsfeedSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup newsfeedSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "NewsfeedSettingsGroup");
            if (newsfeedSettingsGroup == null)
            {
                newsfeedSettingsGroup = new GlobalSettingGroup { Name = "NewsfeedSettingsGroup" };
            }

            session.SaveOrUpdate(newsfeedSettingsGroup);
            SettingsServices.SaveOrUpdateGlobalSetting(newsfeedSettingsGroup, "SubscribeToNewsfeed", generalSettingsDialogData.SubscribeToNewsfeed.ToString(), session);
        }

        /// <summary>
        /// Stores IsTimeRecordingReportingEnabled as text in TimeRecordingReportingSettingsGroup.
        /// The group is found by name among all loaded groups, or created.
        /// </summary>
        private void UpdateTimeRecordingReportingSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup timeRecordingReportingSettings = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "TimeRecordingReportingSettingsGroup");
            if (timeRecordingReportingSettings == null)
            {
                timeRecordingReportingSettings = new GlobalSettingGroup { Name = "TimeRecordingReportingSettingsGroup" };
            }

            session.SaveOrUpdate(timeRecordingReportingSettings);
            SettingsServices.SaveOrUpdateGlobalSetting(timeRecordingReportingSettings, "IsTimeRecordingReportingEnabled", generalSettingsDialogData.IsTimeRecordingReportingEnabled.ToString(), session);
        }

        /// <summary>
        /// Writes the speech-to-text section into SpeechToTextSettingsGroup, found by name among
        /// all loaded groups or created.
        /// </summary>
        private void UpdateSpeechToTextSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup speechToTextSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "SpeechToTextSettingsGroup");
            if (speechToTextSettingsGroup == null)
            {
                speechToTextSettingsGroup = new GlobalSettingGroup { Name = "SpeechToTextSettingsGroup" };
            }

            session.SaveOrUpdate(speechToTextSettingsGroup);

            // The four text values are passed on as given, with no trimming or conversion. Only
            // IsFeatureActivated goes through ToString.
            SettingsServices.SaveOrUpdateGlobalSetting(speechToTextSettingsGroup, "SubscriptionKey", generalSettingsDialogData.SubscriptionKey, session);
            SettingsServices.SaveOrUpdateGlobalSetting(speechToTextSettingsGroup, "ServiceProvider", generalSettingsDialogData.ServiceProvider, session);
            SettingsServices.SaveOrUpdateGlobalSetting(speechToTextSettingsGroup, "ServiceRegion", generalSettingsDialogData.ServiceRegion, session);
            SettingsServices.SaveOrUpdateGlobalSetting(speechToTextSettingsGroup, "DefaultLanguage", generalSettingsDialogData.DefaultLanguage, session);
            SettingsServices.SaveOrUpdateGlobalSetting(speechToTextSettingsGroup, "IsFeatureActivated", generalSettingsDialogData.IsFeatureActivated.ToString(), session);
        }

        /// <summary>
        /// Writes the voice assistant section into VoiceAssistantSettingsGroup, found by name among
        /// all loaded groups or created.
        /// </summary>
        private void UpdateVoiceAssistantSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup voiceAssistantSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "VoiceAssistantSettingsGroup");
            if (voiceAssistantSettingsGroup == null)
            {
                voiceAssistantSettingsGroup = new GlobalSettingGroup { Name = "VoiceAssistantSettingsGroup" };
            }

            session.SaveOrUpdate(voiceAssistantSettingsGroup);

            // The key names IsServerEnabled, ServerUrl and ServerPort are also used by the quality
            // assessment section, and the two sets stay apart only through the group each is
            // written to. Unlike the quality assessment URL, this URL is stored untrimmed.
            SettingsServices.SaveOrUpdateGlobalSetting(voiceAssistantSettingsGroup, "IsServerEnabled", generalSettingsDialogData.IsVoiceAssistantFeatureEnabled.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(voiceAssistantSettingsGroup, "ServerUrl", generalSettingsDialogData.VoiceAssistantServerUrl, session);
            SettingsServices.SaveOrUpdateGlobalSetting(voiceAssistantSettingsGroup, "ServerPort", generalSettingsDialogData.VoiceAssistantServerPort, session);
        }

        /// <summary>
        /// Writes the quality assessment section, including the chosen LLM service and the settings
        /// that belong only to that service.
        /// </summary>
        private void UpdateQualityAssessmentSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup qualityAssessmentSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "QualityAssessmentSettingsGroup");
            if (qualityAssessmentSettingsGroup == null)
            {
                qualityAssessmentSettingsGroup = new GlobalSettingGroup { Name = "QualityAssessmentSettingsGroup" };
            }

            session.SaveOrUpdate(qualityAssessmentSettingsGroup);

            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "IsServerEnabled", generalSettingsDialogData.IsQualityAssessmentFeatureEnabled.ToString(), session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "ServerUrl", string.IsNullOrEmpty(generalSettingsDialogData.QualityAssessmentServerUrl) ? string.Empty : generalSettingsDialogData.QualityAssessmentServerUrl.Trim(new[] { '/' }), session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "ServerPort", generalSettingsDialogData.QualityAssessmentServerPort, session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmService", generalSettingsDialogData.LlmService, session);

            // Project and region are kept only when LlmService equals the literal tested here. For
            // any other value, null included, both keys are overwritten with empty strings, so
            // switching the service discards them.
            if (generalSettingsDialogData.LlmService == "Vertex AI")
            {
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceProject", generalSettingsDialogData.LlmServiceProject, session);
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceRegion", generalSettingsDialogData.LlmServiceRegion, session);
            }
            else
            {
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceProject", string.Empty, session);
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceRegion", string.Empty, session);
            }

            // Model name and API key follow the same rule with the second literal. The two tests
            // exclude each other, so at most one pair keeps its values: the first service empties
            // model name and key, the second empties project and region, and any other value
            // empties all four.
            if (generalSettingsDialogData.LlmService == "Open AI")
            {
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceModelName", generalSettingsDialogData.LlmServiceModelName, session);
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceApiKey", generalSettingsDialogData.LlmServiceApiKey, session);
            }
            else
            {
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceModelName", string.Empty, session);
                SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "LlmServiceApiKey", string.Empty, session);
            }
        }

        /// <summary>
        /// Writes the configurable AI assistant section into ConfigurableAiAssistantSettingsGroup,
        /// found by name among all loaded groups or created.
        /// </summary>
        private void UpdateConfigurableAiAssistantSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            GlobalSettingGroup qualityAssessmentSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "ConfigurableAiAssistantSettingsGroup");
            if (qualityAssessmentSettingsGroup == null)
            {
                qualityAssessmentSettingsGroup = new GlobalSettingGroup { Name = "ConfigurableAiAssistantSettingsGroup" };
            }

            session.SaveOrUpdate(qualityAssessmentSettingsGroup);

            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "IsAiAssistantApiEnabled", generalSettingsDialogData.IsAiAssistantApiEnabled.ToString(), session);
            // The endpoint URL is handled like the quality assessment URL: null or empty becomes
            // empty, and otherwise slashes are removed from both ends. Key, deployment model and
            // version are stored as given.
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "AiAssistantApiEndpointUrl", string.IsNullOrEmpty(generalSettingsDialogData.AiAssistantApiEndpointUrl) ? string.Empty : generalSettingsDialogData.AiAssistantApiEndpointUrl.Trim(new[] { '/' }), session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "AiAssistantApiKey", generalSettingsDialogData.AiAssistantApiKey, session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "AiAssistantApiDeploymentModel", generalSettingsDialogData.AiAssistantApiDeploymentModel, session);
            SettingsServices.SaveOrUpdateGlobalSetting(qualityAssessmentSettingsGroup, "AiAssistantApiVersion", generalSettingsDialogData.AiAssistantApiVersion, session);
        }

        /// <summary>
        /// Passes the backstage content part to
        /// BackstageSettingsService.UpdateBackstageContentGeneralSettings, and does nothing when
        /// that part is absent.
        /// </summary>
        private void UpdateBackstageContentSettings(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            if (generalSettingsDialogData.BackstageContentSettings == null)
            {
                return;
            }

            BackstageSettingsService.UpdateBackstageContentGeneralSettings(session, generalSettingsDialogData.BackstageContentSettings);
        }

        /// <summary>
        /// Brings all WorkingType rows in line with the dialog's list. Dialog entries update or
        /// create types, and every stored type not matched by a saved entry is deleted.
        /// </summary>
        private void UpdateWorkingDays(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            // Every WorkingType is loaded first. This list serves as the lookup for edited entries
            // and as the set checked for deletion at the end.
            IList<WorkingType> workingTypes = session.GetNHibernateSession().CreateCriteria<WorkingType>().List<WorkingType>();
            IList<WorkingType> savedWorkingTypes = new List<WorkingType>();

            foreach (WorkingTypeViewData workingTypeViewData in generalSettingsDialogData.AllAvailableWorkingTypes.Items)
            {
                // Entries whose name is blank or whitespace are ignored, so an existing type whose
                // entry has a blank name is deleted further down.
                if (!string.IsNullOrWhiteSpace(workingTypeViewData.Name))
                {
                    WorkingType workingType = null;
                    // A null Id marks a new entry. Otherwise the numeric id is parsed from
                    // EntityId.Id, and text that is not a valid long makes long.Parse throw, which
                    // stops the whole update.
                    if (workingTypeViewData.Id == null)
                    {
                        workingType = new WorkingType();
                    }
                    else
                    {
                        long workingTypeId = long.Parse(workingTypeViewData.EntityId.Id);
                        workingType = workingTypes.FirstOrDefault(wt => wt.Id == workingTypeId);
                    }

                    // An id that matches no loaded row gives null, and the entry is skipped
                    // without error.
                    if (workingType != null)
                    {
                        workingType.Name = workingTypeViewData.Name;
                        workingType.Color = workingTypeViewData.Color;
                        workingType.Description = workingTypeViewData.Description;
                        workingType.WorkingKind = workingTypeViewData.WorkingKind;
                        // The entity is saved and remembered, so the pass below can tell kept rows
                        // from removed ones by id.
                        session.SaveOrUpdate(workingType);
                        savedWorkingTypes.Add(workingType);
                    }
                }
            }

            // Example: stored ids are 1, 2 and 3, and the dialog has entries with ids 1 and 3 plus
            // one new entry. Types 1 and 3 are updated, the new one is saved, and only type 2
            // fails the All check and is deleted. Types created in this call are not in
            // workingTypes, so they are never checked for deletion here.
            foreach (WorkingType workingType in workingTypes)
            {
                long workingTypeId = workingType.Id;
                bool isWorkingTypeDeleted = savedWorkingTypes.All(wt => wt.Id != workingTypeId);
                if (isWorkingTypeDeleted)
                {
                    session.Delete(workingType);
                }
            }
        }

        /// <summary>
        /// Brings geographical regions and their yearly holidays in line with the dialog. It
        /// follows the same create, update and delete pattern as the working types.
        /// </summary>
        private void UpdateGeographicalRegion(RiaSession session, GeneralSettingsDialogData generalSettingsDialogData)
        {
            IList<GeographicalRegion> geographicalRegions = session.GetNHibernateSession().CreateCriteria<GeographicalRegion>().List<GeographicalRegion>();
            IList<GeographicalRegion> savedGeographicalRegions = new List<GeographicalRegion>();
            // The yearly holidays of all regions are loaded once, so entries with an id are
            // resolved without one query per entry.
            IList<YearlyHolidays> yearlyHolidayss = session.GetNHibernateSession().CreateCriteria<YearlyHolidays>().List<YearlyHolidays>();

            foreach (GeographicalRegionViewData geographicalRegionViewData in generalSettingsDialogData.AllAvailableGeographicalRegions.Items)
            {
                // Regions with a blank name are skipped, so a stored region sent with a blank name
                // is deleted in the pass below.
                if (!string.IsNullOrWhiteSpace(geographicalRegionViewData.Name))
                {
                    GeographicalRegion geographicalRegion = null;
                    if (geographicalRegionViewData.Id == null)
                    {
                        geographicalRegion = new GeographicalRegion();
                    }
                    else
                    {
                        long geographicalRegionId = long.Parse(geographicalRegionViewData.EntityId.Id);
                        geographicalRegion = geographicalRegions.FirstOrDefault(wt => wt.Id == geographicalRegionId);
                    }

                    if (geographicalRegion != null)
                    {
                        geographicalRegion.Name = geographicalRegionViewData.Name;
                        geographicalRegion.Culture = geographicalRegionViewData.Culture;
                        geographicalRegion.DefaultWebserviceAccessUrl = geographicalRegionViewData.DefaultWebserviceAccessUrl;

                        foreach (YearlyHolidaysViewData yearlyHolidaysViewData in geographicalRegionViewData.YearlyHolidays.Items)
                        {
                            if (!string.IsNullOrWhiteSpace(geographicalRegionViewData.Name))
                            {
                                long yearlyHolidaysId = 0;
                                YearlyHolidays yearlyHolidays = null;
                                // A null Id creates a new YearlyHolidays. Otherwise the id is
                                // parsed and looked up among all loaded holidays, and an unknown
                                // id is skipped.
                                if (yearlyHolidaysViewData.Id == null)
                                {
                                    yearlyHolidays = new YearlyHolidays();
                                }
                                else
                                {
                                    yearlyHolidaysId = long.Parse(yearlyHolidaysViewData.EntityId.Id);
                                    yearlyHolidays = yearlyHolidayss.FirstOrDefault(wt => wt.Id == yearlyHolidaysId);
                                }

                                if (yearlyHolidays != null)
                                {
                                    // A non-zero Id means a stored holiday: only HolidaysAsICal is
                                    // copied onto the region's own item with that id, so the
                                    // dialog never changes the Year of an existing entry. With Id
                                    // 0 the entry gets both Year and the calendar text and is
                                    // attached through AddItemToYearlyHolidays.
                                    if (yearlyHolidays.Id != 0)
                                    {
                                        geographicalRegion.YearlyHolidays.FirstOrDefault(yh => yh.Id == yearlyHolidays.Id).HolidaysAsICal = yearlyHolidaysViewData.HolidaysAsICal;
                                    }
                                    else
                                    {
                                        yearlyHolidays.Year = yearlyHolidaysViewData.Year;
                                        yearlyHolidays.HolidaysAsICal = yearlyHolidaysViewData.HolidaysAsICal;
                                        geographicalRegion.AddItemToYearlyHolidays(yearlyHolidays);
                                    }
                                }
                            }
                        }

                        // The region is saved after its holidays are attached, and it is recorded
                        // for the deletion pass.
                        session.SaveOrUpdate(geographicalRegion);
                        savedGeographicalRegions.Add(geographicalRegion);
                    }
                }
            }

            // Regions loaded at the start but not saved above are deleted. For regions that are
            // kept, each of their holidays is checked against the holiday ids in the dialog
            // instead.
            foreach (GeographicalRegion geographicalRegion in geographicalRegions)
            {
                long geographicalRegionId = geographicalRegion.Id;
                bool isGeographicalRegionDeleted = savedGeographicalRegions.All(gr => gr.Id != geographicalRegionId);
                if (isGeographicalRegionDeleted)
                {
                    session.Delete(geographicalRegion);
                }
                else
                {
                    foreach (YearlyHolidays yearlyHolidayss2 in geographicalRegion.YearlyHolidays)
                    {
                        long yearlyHolidayId = yearlyHolidayss2.Id;
                        // The search covers the holiday entries of every region in the dialog, not
                        // only this one, and skips entries without an EntityId. Example: region A
                        // holds holidays 5 and 6, and the dialog lists id 5 under some region and
                        // 6 nowhere, so only holiday 6 is deleted.
                        bool isYearlyHolidaysDeleted = !generalSettingsDialogData.AllAvailableGeographicalRegions.Items.Any(gr => gr.YearlyHolidays.Items.Any(yh => yh.EntityId != null && long.Parse(yh.EntityId.Id) == yearlyHolidayId));
                        if (isYearlyHolidaysDeleted)
                        {
                            session.Delete(yearlyHolidayss2);
                        }
                    }
                }
            }
        }
    }
}
