using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.Config.ApplicationSettings.ApplicationSettings</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ApplicationSettingsViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>  Culture name like &quot;&lsquo;de-DE&lsquo;&quot; or &quot;&lsquo;en-US&lsquo;&quot; </summary>
		[DataMember]
		public System.String CultureName { get; set; }

		/// <summary>  If set to true, the welcome screen of Objectif will not be shown on start up. </summary>
		[DataMember]
		public System.Boolean SuppressWelcomeScreen { get; set; }

		/// <summary>  If set to true, the software is running in demo mode. </summary>
		[DataMember]
		public System.Boolean IsDemo { get; set; }

		/// <summary> URL to a running instance of an Objectif WebService. The value of this setting should always end with &quot;/Objectif/WebServices&quot; </summary>
		[DataMember]
		public System.String WebServiceUrl { get; set; }

		/// <summary> Settings parameters for Speech to Text function settings. </summary>
		[DataMember]
		[ViewDataChildView]
		public SpeechToTextSettingsViewData SpeechToTextSettings { get; set; }

		/// <summary>
		/// Child view with the backstage content settings, sent along with the application
		/// settings. It is null unless it is filled before serialization, so readers should check
		/// it first.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public BackstageContentSettingsViewData BackstageContentSettings { get; set; }

		/// <summary>
		/// Child view with the time recording reporting settings. Like the other child views in
		/// this class it travels inside the same data contract and may be null.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public TimeRecordingReportingSettingsViewData TimeRecordingReportingSettings { get; set; }

		/// <summary> Each entry represents a geographical region with all the related languages as an island. </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailableGeographicalRegionViewData> AvailableGeographicalRegions { get; set; }

		/// <summary> If the flag is true then the voice assistant button and the related StateMachines in Backstage and Desktop will be shown. I case of false all voice assistant features are disabled. The flag does not depend on the availability of the cognitive service credentials, so theis StateMachines have to care about the availability of the cognitive service credentials themselves. </summary>
		[DataMember]
		public System.Boolean IsVoiceAssistantFeatureEnabled { get; set; }

		/// <summary> If the flag is true then the quality assessment button and the related StateMachines in Backstage and Desktop will be shown. I case of false all quality assessment features are disabled. The flag does not depend on the availability of the cognitive service credentials, so theis StateMachines have to care about the availability of the cognitive service credentials themselves. </summary>
		[DataMember]
		public System.Boolean IsQualityAssessmentFeatureEnabled { get; set; }

		/// <summary> Contains the parameters for all Cognitive Services including security and endpoint features. </summary>
		[DataMember]
		[ViewDataChildView]
		public CognitiveServicesSettingsViewData CognitiveServicesSettings { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
