/*
 * Builds the application settings view data for the current session. It copies culture and
 * welcome-screen flag from the ApplicationSettings entity, and reads demo mode and the web service
 * URL from the app configuration. Feature flags come from global setting groups loaded through
 * NHibernate, and it adds the region list and the user's cognitive services settings, creating and
 * saving that record when the user has none. Nested view data are produced through
 * ViewDataServiceFactory, mostly one level shallower. AfterCopyFromEntity then replaces the
 * backstage settings with user-level values, falling back to general ones. On the write path,
 * GetOrCreateEntity reuses or creates the entity, and CopyToEntity writes back only culture and
 * welcome-screen flag.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
public class ApplicationSettingsViewDataService : EntityViewDataServiceBase<ApplicationSettingsViewData, ApplicationSettings>
	{
		protected override bool IgnoreVersionConflicts => true;

		protected override void CopyFromEntity(RiaSession session, ApplicationSettingsViewData resultViewData, object parentEntity, ApplicationSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth passed to nested queries: one less than the current depth, floored at zero, so
			// depth 3 gives 2 and depth 0 stays 0.
			int nextDepth = Math.Max(0, depth - 1);
			object speechToTextSettings = null;
			object backStageContentSettings = null;
			object timeRecordingReportingSettings = null;
			IEnumerable<GeographicalRegion> geographicalRegions = new List<GeographicalRegion>();
			CognitiveServicesSettings cognitiveServicesSettings = null;
			resultViewData.IsDemo = IsDemoMode();
			resultViewData.WebServiceUrl = GetWebServiceUrl();
			// A fresh, empty SpeechToTextSettingsViewData serves as source object, so the non-null
			// check further down always lets the nested speech-to-text query run.
			speechToTextSettings = new SpeechToTextSettingsViewData();
			// Loads every GlobalSettingGroup and picks the first named VoiceAssistantSettingsGroup
			// in memory; if it is missing, IsVoiceAssistantFeatureEnabled is left as it was.
			GlobalSettingGroup voiceAssistantSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "VoiceAssistantSettingsGroup");
			if (voiceAssistantSettingsGroup != null)
			{
				bool isVoiceMgrServerEnabled = SettingsServices.GetBoolSettingValue(voiceAssistantSettingsGroup, "IsServerEnabled");
				if (isVoiceMgrServerEnabled)
				{
					GlobalSettingGroup speechToTextSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "SpeechToTextSettingsGroup");
					if (speechToTextSettingsGroup != null)
					{
						bool isSttFeatureActive = SettingsServices.GetBoolSettingValue(speechToTextSettingsGroup, "IsFeatureActivated");
						// Reached only when the server flag is true, so the value equals the
						// speech-to-text feature flag; both groups must exist for the flag to be
						// set at all.
						resultViewData.IsVoiceAssistantFeatureEnabled = isSttFeatureActive && isVoiceMgrServerEnabled;
					}
				}
			}
			// Quality assessment is on only when its server is enabled and both ServerUrl and
			// ServerPort are non-empty; an enabled server with an empty port yields false, and a
			// missing group or a disabled server leaves the flag untouched.
			GlobalSettingGroup qualityAssessmentSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "QualityAssessmentSettingsGroup");
			if (qualityAssessmentSettingsGroup != null)
			{
				bool isServerEnabled = SettingsServices.GetBoolSettingValue(qualityAssessmentSettingsGroup, "IsServerEnabled");
				if(isServerEnabled)
				{
					string serverUrl = SettingsServices.GetStringSettingValue(qualityAssessmentSettingsGroup, "ServerUrl");
					string serverPort = SettingsServices.GetStringSettingValue(qualityAssessmentSettingsGroup, "ServerPort");
					resultViewData.IsQualityAssessmentFeatureEnabled = isServerEnabled && !string.IsNullOrEmpty(serverUrl) && !string.IsNullOrEmpty(serverPort);
				}
			}
			var databaseUser = session.GetDatabaseUser();
			if (databaseUser != null)
			{
				// The user's first cognitive services settings record is used; a user without one
				// gets a new record with an empty name, linked to the user and given the global
				// stereotype for that type.
				cognitiveServicesSettings = databaseUser.GetCognitiveServicesSettings(session).FirstOrDefault();
				if (cognitiveServicesSettings == null)
				{
					cognitiveServicesSettings = new CognitiveServicesSettings(session);
					cognitiveServicesSettings.DatabaseUser = databaseUser;
					cognitiveServicesSettings.Name = string.Empty;
					cognitiveServicesSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(CognitiveServicesSettings));
					// Exceptions from saving are discarded, so the view data is still built and
					// the in-memory record is still passed to the nested query below.
					try
					{
						session.SaveOrUpdate(cognitiveServicesSettings);
					}
					catch (Exception)
					{
					}
				}
			}
			// Every geographical region is listed regardless of the source entity, and the list is
			// later mapped at the current depth rather than nextDepth.
			geographicalRegions = session.GetNHibernateSession().CreateCriteria<GeographicalRegion>().List<GeographicalRegion>();

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// Only these two fields come from the entity itself; the owner id points at the
				// settings' DatabaseUser, or at the parent entity when no source entity is given.
				resultViewData.CultureName = sourceEntity.CultureName;
				resultViewData.SuppressWelcomeScreen = sourceEntity.SuppressWelcomeScreen;
				if (sourceEntity.DatabaseUser != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			if (speechToTextSettings != null)
				resultViewData.SpeechToTextSettings = ViewDataServiceFactory.QueryViewData<SpeechToTextSettingsViewData>(session, speechToTextSettings, nextDepth, filter);
			if (backStageContentSettings != null)
				resultViewData.BackstageContentSettings = ViewDataServiceFactory.QueryViewData<BackstageContentSettingsViewData>(session, backStageContentSettings, nextDepth, filter);
			if (timeRecordingReportingSettings != null)
				resultViewData.TimeRecordingReportingSettings = ViewDataServiceFactory.QueryViewData<TimeRecordingReportingSettingsViewData>(session, timeRecordingReportingSettings, nextDepth, filter);
			resultViewData.AvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<AvailableGeographicalRegionViewData>(session, geographicalRegions, depth, filter);

			
			if (cognitiveServicesSettings != null)
			{
				// Runs only when a user was found on the session; without one,
				// CognitiveServicesSettings stays unset.
				resultViewData.CognitiveServicesSettings = ViewDataServiceFactory.QueryViewData<CognitiveServicesSettingsViewData>(session, cognitiveServicesSettings, nextDepth, filter);
			}

		}

		/// <summary>
		/// Assigns BackstageContentSettings after the base implementation returns, overwriting
		/// whatever value the view data held at that point.
		/// </summary>
		protected override void AfterCopyFromEntity(RiaSession session, ApplicationSettingsViewData resultViewData, object parentEntity, ApplicationSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			base.AfterCopyFromEntity(session, resultViewData, parentEntity, sourceEntity, entityType, depth, filter);
			resultViewData.BackstageContentSettings = GetBackstageContentSettings(session);
		}

		/// <summary>
		/// Builds the backstage settings for the session's user from the user-level values, with a
		/// fallback described below.
		/// </summary>
		private BackstageContentSettingsViewData GetBackstageContentSettings(RiaSession session)
		{
			BackstageContentKind backstageContentKind;
			RiaFramework.RiaViewData.EntityId contentDashBoardId;
			string contentDashBoardName;
			OpenContextKind openContextKind;
			RiaFramework.RiaViewData.EntityId openContextIdAfterLogin;
			string openContextIdAfterLoginName;

			BackstageSettingsService.GetBackstageContentUserSettings(session, session.GetDatabaseUser(), out backstageContentKind, out contentDashBoardId, out contentDashBoardName, out openContextKind, out openContextIdAfterLogin, out openContextIdAfterLoginName);
			// When the user's kind is NotDefined, kind, dashboard id and dashboard name are
			// replaced by the general settings, while the open-context values remain those from
			// the user lookup.
			if (backstageContentKind == BackstageContentKind.NotDefined)
				BackstageSettingsService.GetBackstageContentGeneralSettings(session, out backstageContentKind, out contentDashBoardId, out contentDashBoardName);

			return new BackstageContentSettingsViewData()
			{
				BackstageContentKind = backstageContentKind,
				ContentDashBoardId = contentDashBoardId,
				ContentDashBoardName = contentDashBoardName,
				OpenContextKind = openContextKind,
				OpenContextIdAfterLogin = openContextIdAfterLogin,
				OpenContextIdAfterLoginName = openContextIdAfterLoginName
			};
		}

		/// <summary>
		/// A DatabaseUser parent that already has ApplicationSettings gets its first record back;
		/// any other case creates a new entity through CreateEntity.
		/// </summary>
		protected override ApplicationSettings GetOrCreateEntity(RiaSession session, object parentEntity, ApplicationSettingsViewData sourceViewData)
		{
			DatabaseUser databaseUser = parentEntity as DatabaseUser;
			if (databaseUser != null)
			{
				ApplicationSettings applicationSettings = databaseUser.GetApplicationSettings(session).FirstOrDefault();
				if (applicationSettings != null)
					return applicationSettings;
			}
			ApplicationSettings entity = CreateEntity(session, parentEntity);
			// A new entity gets an empty name and the global stereotype for ApplicationSettings;
			// CreateEntity decides how it is linked to the parent.
			entity.Name = string.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ApplicationSettings));
			return entity;
		}

		/// <summary>
		/// Only culture name and welcome-screen flag are written back; computed fields such as demo
		/// mode, URL or feature flags are not persisted. The entity is saved right away.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ApplicationSettings targetEntity, ApplicationSettingsViewData sourceViewData)
		{
			targetEntity.CultureName = sourceViewData.CultureName;
			targetEntity.SuppressWelcomeScreen = sourceViewData.SuppressWelcomeScreen;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A DatabaseUser parent is set as owner directly, and an IElement becomes the instance
		/// parent. A domain entity wrapper is unwrapped and handled recursively, and any other
		/// parent type gives null.
		/// </summary>
		protected override ApplicationSettings CreateEntity(RiaSession session, object parentEntity)
		{
			ApplicationSettings entity = null;
			if (parentEntity is DatabaseUser)
			{
				DatabaseUser databaseUser = (DatabaseUser)parentEntity;
				entity = new ApplicationSettings(session);
				entity.DatabaseUser = databaseUser;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new ApplicationSettings(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		internal static bool IsDemoMode()
		{
			try
			{
				var settings = new AppSettingsReader();
				string serviceMode = (string)settings.GetValue("ServiceMode", typeof(string));
				// True only when ServiceMode equals Demo ignoring case, so "demo" counts; an empty
				// value, or any exception while reading, gives false.
				return !string.IsNullOrEmpty(serviceMode) && serviceMode.Equals("Demo", StringComparison.InvariantCultureIgnoreCase);
			}
			catch //key not in app.Config
			{
				return false;
			}
		}

		// Url for webservice that is accessable from anywhere.
		private string GetWebServiceUrl()
		{
			try
			{
				var settings = new AppSettingsReader();
				string webServiceUrl = (string)settings.GetValue("WebServiceUrl", typeof(string));
                    if (string.IsNullOrEmpty(webServiceUrl) && AwsEc2InstanceMetaDataService.TryGetPublicIp(out var publicIp))
                        webServiceUrl = $"http://{publicIp}/";
                return webServiceUrl;
			}
			catch // key not in app.Config
			{
			}
			return string.Empty;
		}


	}
}
