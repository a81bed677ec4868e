/*
 * Builds the data for a general settings dialog from stored entities rather than from the entity
 * passed in. CopyFromEntity uses the NHibernate session behind the RiaSession to load all working
 * types and geographical regions, then reads several named global setting groups and copies single
 * settings into the view data. Two helpers do those reads and fall back to false or an empty
 * string. Newsfeed, notification and password settings come from separate services, and
 * ViewDataServiceFactory finally turns the lists and sub-objects into nested view data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class GeneralSettingsDialogDataService : EntityViewDataServiceBase<GeneralSettingsDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, GeneralSettingsDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested single objects are converted one level shallower than the lists, clamped at
            // zero: depth 3 gives 2, and depth 0 or 1 gives 0.
            int depth2 = Math.Max(0, depth - 1);
            IEnumerable<WorkingType> allAvailableWorkingTypes = new List<WorkingType>();
            IEnumerable<GeographicalRegion> allAvailableGeosgraphicalRegions = new List<GeographicalRegion>();
            
            object backstageContentSettingsEntity = null;
            object systemNotificationSettingsEntity = null;
            object passwordSettingsEntity = null;

            // Every entity query below goes through this NHibernate session, so they all share its
            // first-level cache.
            ISession nHibernateSession = session.GetNHibernateSession();

            backstageContentSettingsEntity = session;
            
            // These criteria have no restrictions or ordering, so every WorkingType and
            // GeographicalRegion row is loaded.
            allAvailableWorkingTypes = nHibernateSession.CreateCriteria<WorkingType>().List<WorkingType>();
            allAvailableGeosgraphicalRegions = nHibernateSession.CreateCriteria<GeographicalRegion>().List<GeographicalRegion>();

            // Each group lookup loads every GlobalSettingGroup and picks, in memory, the first one
            // whose Name matches exactly. If none matches, the group is null and every setting
            // read from it gets its default.
            GlobalSettingGroup speechToTextSettingsGroup = nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "SpeechToTextSettingsGroup");

            // A missing group or setting yields an empty string here, not null.
            resultViewData.SubscriptionKey = GetStringSettingValue(speechToTextSettingsGroup, "SubscriptionKey");
            resultViewData.ServiceProvider = GetStringSettingValue(speechToTextSettingsGroup, "ServiceProvider");
            resultViewData.ServiceRegion = GetStringSettingValue(speechToTextSettingsGroup, "ServiceRegion");
            resultViewData.DefaultLanguage = GetStringSettingValue(speechToTextSettingsGroup, "DefaultLanguage");
            // A missing bool setting yields false, but a present value that bool.Parse rejects
            // aborts the whole copy.
            resultViewData.IsFeatureActivated = GetBoolSettingValue(speechToTextSettingsGroup, "IsFeatureActivated");

            GlobalSettingGroup voiceAssistantSettingsGroup = nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "VoiceAssistantSettingsGroup");
            // The voice assistant and quality assessment groups both use the setting names
            // IsServerEnabled, ServerUrl and ServerPort, so only the group name keeps them apart.
            // The port stays a string and is not parsed.
            resultViewData.IsVoiceAssistantFeatureEnabled = GetBoolSettingValue(voiceAssistantSettingsGroup, "IsServerEnabled");
            resultViewData.VoiceAssistantServerUrl = GetStringSettingValue(voiceAssistantSettingsGroup, "ServerUrl");
            resultViewData.VoiceAssistantServerPort = GetStringSettingValue(voiceAssistantSettingsGroup, "ServerPort");

            GlobalSettingGroup qualityAssessmentSettingsGroup = nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "QualityAssessmentSettingsGroup");
            resultViewData.IsQualityAssessmentFeatureEnabled = GetBoolSettingValue(qualityAssessmentSettingsGroup, "IsServerEnabled");
            resultViewData.QualityAssessmentServerUrl = GetStringSettingValue(qualityAssessmentSettingsGroup, "ServerUrl");
            resultViewData.QualityAssessmentServerPort = GetStringSettingValue(qualityAssessmentSettingsGroup, "ServerPort");
            // The LLM settings are read from the quality assessment group, not from a group of
            // their own.
            resultViewData.LlmService = GetStringSettingValue(qualityAssessmentSettingsGroup, "LlmService");
            resultViewData.LlmServiceProject = GetStringSettingValue(qualityAssessmentSettingsGroup, "LlmServiceProject");
            resultViewData.LlmServiceRegion = GetStringSettingValue(qualityAssessmentSettingsGroup, "LlmServiceRegion");
            resultViewData.LlmServiceModelName = GetStringSettingValue(qualityAssessmentSettingsGroup, "LlmServiceModelName");
            resultViewData.LlmServiceApiKey = GetStringSettingValue(qualityAssessmentSettingsGroup, "LlmServiceApiKey");

            GlobalSettingGroup configurableAiAssistantSettingsGroup = nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "ConfigurableAiAssistantSettingsGroup");
            resultViewData.IsAiAssistantApiEnabled = GetBoolSettingValue(configurableAiAssistantSettingsGroup, "IsAiAssistantApiEnabled");
            resultViewData.AiAssistantApiEndpointUrl = GetStringSettingValue(configurableAiAssistantSettingsGroup, "AiAssistantApiEndpointUrl");
            resultViewData.AiAssistantApiKey = GetStringSettingValue(configurableAiAssistantSettingsGroup, "AiAssistantApiKey");
            resultViewData.AiAssistantApiDeploymentModel = GetStringSettingValue(configurableAiAssistantSettingsGroup, "AiAssistantApiDeploymentModel");
            resultViewData.AiAssistantApiVersion = GetStringSettingValue(configurableAiAssistantSettingsGroup, "AiAssistantApiVersion");

            GlobalSettingGroup timeRecordingReportingSettingsGroup = nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "TimeRecordingReportingSettingsGroup");
            resultViewData.IsTimeRecordingReportingEnabled = GetBoolSettingValue(timeRecordingReportingSettingsGroup, "IsTimeRecordingReportingEnabled");
            
            // The newsfeed subscription state comes from NewsfeedService, not from a setting
            // group.
            resultViewData.SubscribeToNewsfeed = NewsfeedService.SystemSubscribedToNewsfeed(session);

            // The notification group is found the same way and is handed to the helper even when
            // it is null. Whatever comes back is converted below only if it is non-null.
            systemNotificationSettingsEntity = GeneralSystemNotificationSettingsHelper.GetGlobalSystemNoficationSettings(nHibernateSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>()
                .FirstOrDefault((GlobalSettingGroup g) => g.Name == "GeneralSystemNotificationSettingsGroup"));

            passwordSettingsEntity = PasswordSettingsService.GetGlobalPasswordSettings(session);

            // The lists are converted at the caller's full depth with the same filter, unlike the
            // single objects below, which use depth2.
            resultViewData.AllAvailableWorkingTypes = ViewDataServiceFactory.QueryViewDataCollection<WorkingTypeViewData>(session, allAvailableWorkingTypes, depth, filter);
            resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, allAvailableGeosgraphicalRegions, depth, filter);

            // Each nested view data is queried only when its source object exists. Otherwise the
            // property keeps whatever value resultViewData already held.
            if (backstageContentSettingsEntity != null)
            {
                resultViewData.BackstageContentSettings = ViewDataServiceFactory.QueryViewData<BackstageContentSettingsViewData>(session, backstageContentSettingsEntity, depth2, filter);
            }

            if (systemNotificationSettingsEntity != null)
            {
                resultViewData.SystemNotificationSettings = ViewDataServiceFactory.QueryViewData<GeneralSystemNotificationSettingsViewData>(session, systemNotificationSettingsEntity, depth2, filter);
            }

            if (passwordSettingsEntity != null)
            {
                resultViewData.PasswordSettingsView = ViewDataServiceFactory.QueryViewData<PasswordSettingsViewData>(session, passwordSettingsEntity, depth2, filter);
            }
        }

        /// <summary>
        /// Returns false when the group or a setting with this exact name is missing. If names
        /// repeat, the first matching setting wins.
        /// </summary>
        private static bool GetBoolSettingValue(GlobalSettingGroup settingsGroup, string settingName)
        {
            if (settingsGroup == null)
            {
                return false;
            }

            var targetSetting = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);

            // bool.Parse accepts "True" or "False" in any case, with surrounding whitespace. Text
            // such as "1" or "yes" throws FormatException, and a null Value throws
            // ArgumentNullException.
            return targetSetting != null ? bool.Parse(targetSetting.Value) : false;
        }

        /// <summary>
        /// Uses the same lookup as GetBoolSettingValue but returns the raw Value, or string.Empty
        /// when the group or setting is missing. A present setting whose Value is null returns
        /// null.
        /// </summary>
        private static string GetStringSettingValue(GlobalSettingGroup settingsGroup, string settingName)
        {
            if (settingsGroup == null)
            {
                return string.Empty;
            }

            var targetSetting = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);

            return targetSetting != null ? targetSetting.Value : string.Empty;
        }
    }
}
