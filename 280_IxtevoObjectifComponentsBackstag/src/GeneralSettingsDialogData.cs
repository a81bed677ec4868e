/*
 * Dialog data for the general system settings. It holds selectable working types and geographical
 * regions, region and provider strings, feature switches with server addresses and ports, and
 * child views for backstage content, notifications and password settings. It also carries
 * connection settings for an LLM service and an AI assistant API. Every property is a DataMember,
 * and no value is checked here.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class GeneralSettingsDialogData : ViewData
    {
        /// <summary>
        /// Both AllAvailable lists are child-view collections. Each GeographicalRegionViewData item
        /// nests its own YearlyHolidays collection, so the region list brings its holiday data with
        /// it.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WorkingTypeViewData> AllAvailableWorkingTypes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }

        [DataMember]
        public string ServiceRegion { get; set; }

        [DataMember]
        public string SubscriptionKey { get; set; }

        [DataMember]
        public string ServiceProvider { get; set; }

        [DataMember]
        public string DefaultLanguage { get; set; }

        [DataMember]
        public bool IsFeatureActivated { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BackstageContentSettingsViewData BackstageContentSettings { get; set; }

        [DataMember]
        public bool IsTimeRecordingReportingEnabled { get; set; }

        [DataMember]
        public bool IsVoiceAssistantFeatureEnabled { get; set; }

        /// <summary>
        /// Ports are held as strings, not numbers, here and in QualityAssessmentServerPort. Any
        /// parsing or range check of them therefore happens outside this class.
        /// </summary>
        [DataMember]
        public string VoiceAssistantServerUrl { get; set; }

        [DataMember]
        public string VoiceAssistantServerPort { get; set; }

        [DataMember]
        public bool SubscribeToNewsfeed { get; set; }

        [DataMember]
        [ViewDataChildView]
        public GeneralSystemNotificationSettingsViewData SystemNotificationSettings { get; set; }

        [DataMember]
        public string QualityAssessmentServerUrl { get; set; }

        [DataMember]
        public string QualityAssessmentServerPort { get; set; }

        [DataMember]
        public bool IsQualityAssessmentFeatureEnabled { get; set; }

        /// <summary>
        /// Unlike DatabaseUserDialogData, this class receives the password rules as one
        /// PasswordSettingsViewData child rather than as flat properties.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PasswordSettingsViewData PasswordSettingsView { get; set; }

        /// <summary>
        /// The six Llm* members are plain strings with no format constraint applied in this class.
        /// </summary>
        [DataMember]
        public string LlmService { get; set; }

        [DataMember]
        public string LlmServiceProject { get; set; }

        [DataMember]
        public string LlmServiceRegion { get; set; }

        [DataMember]
        public string LlmServiceAuthFileContent { get; set; }

        [DataMember]
        public string LlmServiceModelName { get; set; }

        [DataMember]
        public string LlmServiceApiKey { get; set; }

        // AI Assistance
        [DataMember]
        public bool IsAiAssistantApiEnabled { get; set; }

        /// <summary>
        /// The endpoint, key, deployment model and version are independent strings. Nothing here
        /// ties them to IsAiAssistantApiEnabled, so they may be filled while the flag is false.
        /// </summary>
        [DataMember]
        public string AiAssistantApiEndpointUrl { get; set; }

        [DataMember]
        public string AiAssistantApiKey { get; set; }

        [DataMember]
        public string AiAssistantApiDeploymentModel { get; set; }

        [DataMember]
        public string AiAssistantApiVersion { get; set; }
    }
}
