/*
 * Editable application settings made of scalar flags and strings, four nested settings view models
 * and a collection of available geographical regions, loaded from and partly written back to an
 * ApplicationSettingsViewData. Each public setter stores a value only when it differs, then
 * re-runs the full Validate pass and then raises a property-changed notification. Nested settings
 * come from ViewModelFactory.GetOrCreate and are parented to this instance, either in their
 * setters or in AddChild. GetChildren reports them together with the region items. Each
 * per-property validator records a null error, so no value is rejected here.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

	[ViewModelAttribute(typeof(ApplicationSettingsViewData))]
	public class ApplicationSettingsViewModel : ValidatingViewModel, IApplicationSettings
	{
		private string _cultureName;
		public string CultureName
		{
			get
			{
				return _cultureName;
			}
			set
			{
				if (this._cultureName != value)
				{
					var old = this._cultureName;
					this._cultureName = value;
					// Validate runs before the notification, so the error state of every property
					// is already refreshed when listeners react to the change.
					Validate();
					FirePropertyChanged("CultureName");
				}
			}
		}

		/// <summary>
		/// Re-validates every property, not only the one that changed. Each call records its result
		/// under that property's name through SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateCultureName();
			ValidateSuppressWelcomeScreen();
			ValidateIsDemo();
			ValidateWebServiceUrl();
			ValidateSpeechToTextSettings();
			ValidateBackstageContentSettings();
			ValidateTimeRecordingReportingSettings();
			ValidateAvailableGeographicalRegions();
			ValidateIsVoiceAssistantFeatureEnabled();
			ValidateIsQualityAssessmentFeatureEnabled();
			ValidateCognitiveServicesSettings();
		}

		private void ValidateCultureName()
		{
			// A null error is recorded, so this property never reports a validation failure.
			string error = null; 
			this.SetValidationError("CultureName", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException for other view data types. Scalars are assigned first,
			// then the nested settings. Every assignment goes through its setter, so each changed
			// value triggers a full Validate and its own notification.
			var typedViewData = (ApplicationSettingsViewData)viewData;
			CultureName = typedViewData.CultureName;
			SuppressWelcomeScreen = typedViewData.SuppressWelcomeScreen;
			IsDemo = typedViewData.IsDemo;
			WebServiceUrl = typedViewData.WebServiceUrl;
			IsVoiceAssistantFeatureEnabled = typedViewData.IsVoiceAssistantFeatureEnabled;
			IsQualityAssessmentFeatureEnabled = typedViewData.IsQualityAssessmentFeatureEnabled;
			// A null nested view data gives a null property. Otherwise GetOrCreate supplies a view
			// model for it, which the setter then parents to this instance.
			SpeechToTextSettings = typedViewData.SpeechToTextSettings != null ? ViewModelFactory.GetOrCreate<SpeechToTextSettingsViewModel>(this, typedViewData.SpeechToTextSettings) : null;
			BackstageContentSettings = typedViewData.BackstageContentSettings != null ? ViewModelFactory.GetOrCreate<BackstageContentSettingsViewModel>(this, typedViewData.BackstageContentSettings) : null;
			TimeRecordingReportingSettings = typedViewData.TimeRecordingReportingSettings != null ? ViewModelFactory.GetOrCreate<TimeRecordingReportingSettingsViewModel>(this, typedViewData.TimeRecordingReportingSettings) : null;
			// Called on the existing readonly backing collection rather than replacing it, so the
			// read-only wrapper built in the constructor stays bound to it.
			this._availableGeographicalRegions.CopyFromViewDataCollection(
				this, 
				typedViewData.AvailableGeographicalRegions);
			CognitiveServicesSettings = typedViewData.CognitiveServicesSettings != null ? ViewModelFactory.GetOrCreate<CognitiveServicesSettingsViewModel>(this, typedViewData.CognitiveServicesSettings) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back CultureName, SuppressWelcomeScreen and the four nested settings. A null
			// nested view model gives null in the view data; otherwise its own GetViewData result
			// is stored.
			var typedViewData = (ApplicationSettingsViewData)viewData;
			typedViewData.CultureName = CultureName;
			typedViewData.SuppressWelcomeScreen = SuppressWelcomeScreen;
			typedViewData.SpeechToTextSettings = this.SpeechToTextSettings != null ? this.SpeechToTextSettings.GetViewData<SpeechToTextSettingsViewData>() : null;
			typedViewData.BackstageContentSettings = this.BackstageContentSettings != null ? this.BackstageContentSettings.GetViewData<BackstageContentSettingsViewData>() : null;
			typedViewData.TimeRecordingReportingSettings = this.TimeRecordingReportingSettings != null ? this.TimeRecordingReportingSettings.GetViewData<TimeRecordingReportingSettingsViewData>() : null;
			typedViewData.CognitiveServicesSettings = this.CognitiveServicesSettings != null ? this.CognitiveServicesSettings.GetViewData<CognitiveServicesSettingsViewData>() : null;
		}

		/// <summary>
		/// Provides all RiaEntities that are used in the ViewModel and that should be observed.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own EntityId is observed; nested settings and regions are not
			// listed here.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// Backing list for the regions. CopyFromViewData, AddChild and the create and remove
		/// methods change it, while the public property only wraps it.
		/// </summary>
		private readonly ViewModelCollection<AvailableGeographicalRegionViewModel> _availableGeographicalRegions = 
			new ViewModelCollection<AvailableGeographicalRegionViewModel>();

		public ApplicationSettingsViewModel()
			: base()
		{
			// The field initializer has already run when this body executes, so the wrapper sits
			// over the live collection and reflects later adds and removes.
			AvailableGeographicalRegions = new ReadOnlyObservableCollection<AvailableGeographicalRegionViewModel>(
				_availableGeographicalRegions);
		}

		private bool _suppressWelcomeScreen;
		public bool SuppressWelcomeScreen
		{
			get
			{
				return _suppressWelcomeScreen;
			}
			set
			{
				if (this._suppressWelcomeScreen != value)
				{
					var old = this._suppressWelcomeScreen;
					this._suppressWelcomeScreen = value;
					Validate();
					FirePropertyChanged("SuppressWelcomeScreen");
				}
			}
		}

		private void ValidateSuppressWelcomeScreen()
		{
			string error = null;
			this.SetValidationError("SuppressWelcomeScreen", error);
		}

		private bool _isDemo;
		public bool IsDemo
		{
			get
			{
				return _isDemo;
			}
			set
			{
				if (this._isDemo != value)
				{
					var old = this._isDemo;
					this._isDemo = value;
					Validate();
					FirePropertyChanged("IsDemo");
				}
			}
		}

		private void ValidateIsDemo()
		{
			string error = null;
			this.SetValidationError("IsDemo", error);
		}

		private string _webServiceUrl;
		public string WebServiceUrl
		{
			get
			{
				return _webServiceUrl;
			}
			set
			{
				if (this._webServiceUrl != value)
				{
					var old = this._webServiceUrl;
					this._webServiceUrl = value;
					Validate();
					FirePropertyChanged("WebServiceUrl");
				}
			}
		}

		private void ValidateWebServiceUrl()
		{
			string error = null;
			this.SetValidationError("WebServiceUrl", error);
		}

		private SpeechToTextSettingsViewModel _speechToTextSettings;
		public SpeechToTextSettingsViewModel SpeechToTextSettings
		{
			get
			{
				return _speechToTextSettings;
			}
			set
			{
				// Reference comparison, so assigning the same instance again does nothing.
				// Assigning null clears the property and leaves the previous child's parent link
				// as it was.
				if (this._speechToTextSettings != value)
				{
					_speechToTextSettings = value;
					if (_speechToTextSettings != null) 
					{
						// The parent link is set before Validate and the notification, so
						// listeners already see an attached child.
						_speechToTextSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SpeechToTextSettings");
				}
			}
		}

		/// <summary>
		/// Explicit getter-only implementations let interface callers read the nested settings,
		/// while only the class properties can assign them.
		/// </summary>
		ISpeechToTextSettings IApplicationSettings.SpeechToTextSettings
		{
			get
			{
				return SpeechToTextSettings;
			}
		}

		IBackstageContentSettings IApplicationSettings.BackstageContentSettings
		{
			get
			{
				return BackstageContentSettings;
			}
		}

		private void ValidateSpeechToTextSettings()
		{
			string error = null; 
			this.SetValidationError("SpeechToTextSettings", error);
		}

		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			// Single child fields are added even when null, so the returned list can contain null
			// entries. Region items follow in collection order.
			var result = base.GetChildren();
			result.Add(_speechToTextSettings);
			result.Add(_backstageContentSettings);
			result.Add(_timeRecordingReportingSettings);
			result.AddRange(_availableGeographicalRegions.Cast<ViewModel>());
			result.Add(_cognitiveServicesSettings);
			return result;
		}

		/// <summary>
		/// Attaches a child by property name. The fields are written directly, bypassing the
		/// setters, so no Validate or notification happens here. Names not listed fall through to
		/// the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SpeechToTextSettings")
			{
				_speechToTextSettings = (SpeechToTextSettingsViewModel)childViewModel;
			}
			else if (propertyName == "BackstageContentSettings")
			{
				_backstageContentSettings = (BackstageContentSettingsViewModel)childViewModel;
			}
			else if (propertyName == "TimeRecordingReportingSettings")
			{
				_timeRecordingReportingSettings = (TimeRecordingReportingSettingsViewModel)childViewModel;
			}
			else if (propertyName == "AvailableGeographicalRegions")
			{
				// Uses the single-argument Add, unlike CreateItemInAvailableGeographicalRegions,
				// which also passes this.
				_availableGeographicalRegions.Add((AvailableGeographicalRegionViewModel)childViewModel);
			}
			else if (propertyName == "CognitiveServicesSettings")
			{
				_cognitiveServicesSettings = (CognitiveServicesSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, including names handled by the base class.
			childViewModel.SetParentViewModel(this);
		}

		private BackstageContentSettingsViewModel _backstageContentSettings;
		public BackstageContentSettingsViewModel BackstageContentSettings
		{
			get
			{
				return _backstageContentSettings;
			}
			set
			{
				if (this._backstageContentSettings != value)
				{
					_backstageContentSettings = value;
					if (_backstageContentSettings != null) 
					{
						_backstageContentSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("BackstageContentSettings");
				}
			}
		}

		private void ValidateBackstageContentSettings()
		{
			string error = null; 
			this.SetValidationError("BackstageContentSettings", error);
		}

		private TimeRecordingReportingSettingsViewModel _timeRecordingReportingSettings;
		public TimeRecordingReportingSettingsViewModel TimeRecordingReportingSettings
		{
			get
			{
				return _timeRecordingReportingSettings;
			}
			set
			{
				if (this._timeRecordingReportingSettings != value)
				{
					_timeRecordingReportingSettings = value;
					if (_timeRecordingReportingSettings != null) 
					{
						_timeRecordingReportingSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("TimeRecordingReportingSettings");
				}
			}
		}

		private void ValidateTimeRecordingReportingSettings()
		{
			string error = null;
			this.SetValidationError("TimeRecordingReportingSettings", error);
		}

		public ReadOnlyObservableCollection<AvailableGeographicalRegionViewModel> AvailableGeographicalRegions { get; private set; }

		/// <summary>
		/// Returns the backing collection itself rather than the read-only wrapper, with its items
		/// typed as IGeographicalRegion.
		/// </summary>
		public IEnumerable<IGeographicalRegion> GeographicalRegions
		{
			get
			{
				return _availableGeographicalRegions;
			}
		}
		
		/// <summary>
		/// When localInitialization is false, the item is initialised through ViewModelService with
		/// this as parent, 0 and a default ConversationData. When it is true, the item is
		/// constructed locally and InitNew gets this model's EntityId and this as parent. Either
		/// way it is appended to the backing collection and returned, so it appears in
		/// AvailableGeographicalRegions at once.
		/// </summary>
		public AvailableGeographicalRegionViewModel CreateItemInAvailableGeographicalRegions(bool localInitialization)
		{
			AvailableGeographicalRegionViewModel newViewModel;
			if (!localInitialization)
			{
				newViewModel = ViewModelService.InitViewModel<AvailableGeographicalRegionViewModel>(
					this, 
					0,
					default(RiaFramework.RiaViewData.RiaConversation.ConversationData));
			}
			else
			{
				newViewModel = new AvailableGeographicalRegionViewModel();
				newViewModel.InitNew(this.EntityId, this);
			}

			this._availableGeographicalRegions.Add(this, newViewModel);
			return newViewModel;
		}

		private void ValidateAvailableGeographicalRegions()
		{
			string error = null;
			this.SetValidationError("AvailableGeographicalRegions", error);
		}

		/// <summary>
		/// Removes from the backing list, and the read-only wrapper reflects the removal.
		/// </summary>
		public void RemoveItemFromAvailableGeographicalRegions(AvailableGeographicalRegionViewModel item)
		{
			this._availableGeographicalRegions.Remove(item);
		}

		private bool _isVoiceAssistantFeatureEnabled;
		public bool IsVoiceAssistantFeatureEnabled
		{
			get
			{
				return _isVoiceAssistantFeatureEnabled;
			}
			set
			{
				if (this._isVoiceAssistantFeatureEnabled != value)
				{
					var old = this._isVoiceAssistantFeatureEnabled;
					this._isVoiceAssistantFeatureEnabled = value;
					Validate();
					FirePropertyChanged("IsVoiceAssistantFeatureEnabled");
				}
			}
		}

		private void ValidateIsVoiceAssistantFeatureEnabled()
		{
			string error = null;
			this.SetValidationError("IsVoiceAssistantFeatureEnabled", error);
		}

		private bool _isQualityAssessmentFeatureEnabled;
		public bool IsQualityAssessmentFeatureEnabled
		{
			get
			{
				return _isQualityAssessmentFeatureEnabled;
			}
			set
			{
				if (this._isQualityAssessmentFeatureEnabled != value)
				{
					var old = this._isQualityAssessmentFeatureEnabled;
					this._isQualityAssessmentFeatureEnabled = value;
					Validate();
					FirePropertyChanged("IsQualityAssessmentFeatureEnabled");
				}
			}
		}

		private void ValidateIsQualityAssessmentFeatureEnabled()
		{
			string error = null;
			this.SetValidationError("IsQualityAssessmentFeatureEnabled", error);
		}

		private CognitiveServicesSettingsViewModel _cognitiveServicesSettings;
		public CognitiveServicesSettingsViewModel CognitiveServicesSettings
		{
			get
			{
				return _cognitiveServicesSettings;
			}
			set
			{
				if (this._cognitiveServicesSettings != value)
				{
					_cognitiveServicesSettings = value;
					if (_cognitiveServicesSettings != null) 
					{
						_cognitiveServicesSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("CognitiveServicesSettings");
				}
			}
		}

		private void ValidateCognitiveServicesSettings()
		{
			string error = null; 
			this.SetValidationError("CognitiveServicesSettings", error);
		}
	}
}
