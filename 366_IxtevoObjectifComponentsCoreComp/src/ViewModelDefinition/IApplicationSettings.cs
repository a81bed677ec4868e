/*
 * Describes application settings: culture, welcome-screen and demo flags, the web service URL,
 * speech-to-text and backstage content settings, geographical regions and feature switches.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	using System.Collections.Generic;

	public interface IApplicationSettings
	{
		string CultureName { get; }

		bool SuppressWelcomeScreen { get; set; }
		
		bool IsDemo { get; set; }

		string WebServiceUrl { get; set; }

		ISpeechToTextSettings SpeechToTextSettings { get; }

		IBackstageContentSettings BackstageContentSettings { get; }

		IEnumerable<IGeographicalRegion> GeographicalRegions { get; }
		
		bool IsVoiceAssistantFeatureEnabled { get; }

		bool IsQualityAssessmentFeatureEnabled { get; }
	}
}
