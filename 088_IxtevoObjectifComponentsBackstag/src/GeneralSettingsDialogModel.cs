/*
 * Holds the editable state of a general settings dialog and moves it between a
 * GeneralSettingsDialogData object and bindable properties. CopyFromViewData loads every value
 * through the public setters, builds the child models and makes sure a working type named
 * "ICalHolidaysImport" exists. CopyToViewData writes the values and child data back. Most setters
 * revalidate the whole model before raising their change notification. One flag records whether
 * any LLM service setting changed since the last load, and HasAnyServicePropertyChanged reads it.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// View model bound to GeneralSettingsDialogData through the attribute. Scalar settings live in
    /// private fields behind notifying properties. The working type and region lists, plus three
    /// settings child models, are registered as children so the framework can find them through
    /// GetChildren and AddChild.
    /// </summary>
    [ViewModel(typeof(GeneralSettingsDialogData))]
    public class GeneralSettingsDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Static, so every dialog instance shares one list, and ServiceProviderList returns this
        /// same mutable object. Adding to it through the property changes the choices shown by
        /// every instance.
        /// </summary>
        private static List<string> _serviceProviderList = new List<string>()
                                                           {
                                                               "Microsoft Azure",
                                                           };

        /// <summary>
        /// Culture names offered as suggestions for DefaultLanguage. They are exposed as shared
        /// static data, and the setter does not restrict DefaultLanguage to these entries.
        /// </summary>
        private static List<string> _defaultLanguageSuggestions = new List<string>()
                                                                  {
                                                                      "de-DE",
                                                                      "en-US",
                                                                      "en-GB",
                                                                  };

        /// <summary>
        /// Choices exposed through LlmServiceList. The first entry is string.Empty, so a selector
        /// bound to this list can set LlmService to an empty string as well as to one of the two
        /// named services.
        /// </summary>
        private static List<string> _LlmServiceList = new List<string>()
                                                      {
                                                          string.Empty,
                                                          "Vertex AI",
                                                          "Open AI",
                                                      };

        /// <summary>
        /// Model names exposed through DefaultLlmOpenAiSuggestions. Nothing in this class restricts
        /// LlmServiceModelName to these values.
        /// </summary>
        private static List<string> _defaultLlmOpenAiSuggestions = new List<string>()
                                                               {
                                                                   "gpt-4o",
                                                                   "gpt-4",
                                                               };

        /// <summary>
        /// Owned child collections that back the read-only wrappers created in the constructor.
        /// Items enter through the Create… methods, AddChild or CopyFromViewDataCollection, and
        /// they are returned by GetChildren.
        /// </summary>
        private readonly ViewModelCollection<WorkingTypeViewModel> _allAvailableWorkingTypes = new ViewModelCollection<WorkingTypeViewModel>();

        private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions = new ViewModelCollection<GeographicalRegionViewModel>();

        /// <summary>
        /// Selection state for the dialog. None of the selection fields is copied to or from the
        /// view data, so each load starts with no working type and no region selected.
        /// </summary>
        private WorkingTypeViewModel _selectedWorkingType;

        private GeographicalRegionViewModel _selectedGeographicalRegion;

        private YearlyHolidaysViewModel _selectedYearlyHoliday;

        /// <summary>
        /// Starts as null, so the constructor's Validate call already records the empty-path error
        /// for FilePath.
        /// </summary>
        private string _filePath;

        private bool _isReadOnly;

        /// <summary>
        /// Speech service settings copied one-to-one to and from the view data. Their validators
        /// always clear the error, so any string, including null, is accepted.
        /// </summary>
        private string _serviceRegion;
        private string _subscriptionKey;
        private string _serviceProvider;
        private string _defaultLanguage;
        private bool _isFeatureActivated;
        private BackstageContentSettingsViewModel _backstageContentSettings;

        private bool _isTimeRecordingReportingEnabled;

        /// <summary>
        /// The URL and port are stored as strings, trimmed on assignment, and never parsed or
        /// range-checked here.
        /// </summary>
        private bool _isVoiceAssistantFeatureEnabled;
        private string _voiceAssistantServerUrl;
        private string _voiceAssistantServerPort;
        private bool _subscribeToNewsfeed;
        private GeneralSystemNotificationSettingsViewModel _systemNotificationSettings;

        /// <summary>
        /// Quality assessment connection settings. Like the voice assistant pair, the URL and port
        /// are trimmed strings with no format check.
        /// </summary>
        private string _qualityAssessmentServerUrl;
        private string _qualityAssessmentServerPort;
        private bool _isQualityAssessmentFeatureEnabled;

        private PasswordSettingsViewModel _passwordSettingsView;

        /// <summary>
        /// LLM connection settings. Every setter in this group sets
        /// _anyLlmServicePropertyHasChanged. All except the auth file name are round-tripped
        /// through the view data. _llmServiceAuthFileName exists only in this model.
        /// </summary>
        private string _llmService;
        private string _llmServiceProject;
        private string _llmServiceRegion;
        private string _llmServiceAuthFileContent;
        private string _llmServiceModelName;
        private string _llmServiceApiKey;
        private string _llmServiceAuthFileName;

        /// <summary>
        /// True once any LLM setter assigns a different value. CopyFromViewData resets it to false
        /// as its last step, so values loaded from the view data do not count as user changes.
        /// </summary>
        private bool _anyLlmServicePropertyHasChanged;

        /// <summary>
        /// AI assistant API settings. They are round-tripped through the view data but are not
        /// tracked by _anyLlmServicePropertyHasChanged.
        /// </summary>
        private bool _isAiAssistantApiEnabled;

        private string _aiAssistantApiEndpointUrl;
        private string _aiAssistantApiKey;
        private string _aiAssistantApiDeploymentModel;
        private string _aiAssistantApiVersion;

        /// <summary>
        /// The wrappers must exist before Validate runs and before any child is added. Validate
        /// here puts the initial errors in place, which with the shown validators means the empty
        /// FilePath error.
        /// </summary>
        public GeneralSettingsDialogModel()
        {
            this.AllAvailableWorkingTypes = new ReadOnlyObservableCollection<WorkingTypeViewModel>(this._allAvailableWorkingTypes);
            this.AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(this._allAvailableGeographicalRegions);
            this.Validate();
        }

        /// <summary>
        /// The only property whose validator can report an error. Setting null or "" records the
        /// localized empty-path message, and any non-empty string clears it. Validate runs before
        /// the notification so listeners see the refreshed error state.
        /// </summary>
        public string FilePath
        {
            get { return this._filePath; }
            set
            {
                if (this._filePath != value)
                {
                    this._filePath = value;
                    this.Validate();
                    this.FirePropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Read-only views over the private ViewModelCollections. Bindings see adds and removes as
        /// they happen but cannot change the lists directly.
        /// </summary>
        public ReadOnlyObservableCollection<WorkingTypeViewModel> AllAvailableWorkingTypes { get; private set; }
        public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

        /// <summary>
        /// Creates a working type, adds it to AllAvailableWorkingTypes and returns it so the caller
        /// can fill it in, as CopyFromViewData does for the "ICalHolidaysImport" entry.
        /// </summary>
        public WorkingTypeViewModel CreateItemInAllAvailableWorkingTypes(bool localInitialization)
        {
            WorkingTypeViewModel newItem;
            // true builds the item here and initializes it with this dialog's EntityId and this
            // model as parent. false delegates construction to ViewModelService.InitViewModel with
            // the argument 0.
            if (localInitialization)
            {
                newItem = new WorkingTypeViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<WorkingTypeViewModel>(this, 0);
            }

            // Uses the two-argument Add that also receives this model. This is a different
            // overload from the single-argument Add used in AddChild.
            this._allAvailableWorkingTypes.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the item from the backing collection. The selection is not cleared, so
        /// SelectedWorkingType can still point at a removed item.
        /// </summary>
        public void RemoveItemFromAllAvailableWorkingTypes(WorkingTypeViewModel item)
        {
            this._allAvailableWorkingTypes.Remove(item);
        }

        /// <summary>
        /// Same pattern as CreateItemInAllAvailableWorkingTypes, applied to regions. true
        /// initializes locally with EntityId, and false goes through ViewModelService.InitViewModel
        /// with 0.
        /// </summary>
        public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
        {
            GeographicalRegionViewModel newItem;
            if (localInitialization)
            {
                newItem = new GeographicalRegionViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this, 0);
            }

            this._allAvailableGeographicalRegions.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the item without touching SelectedGeographicalRegion or FilePath.
        /// </summary>
        public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
        {
            this._allAvailableGeographicalRegions.Remove(item);
        }

        /// <summary>
        /// Unlike most setters, this one does not call Validate. Its validator always clears the
        /// error anyway.
        /// </summary>
        public WorkingTypeViewModel SelectedWorkingType
        {
            get { return this._selectedWorkingType; }
            set
            {
                if (this._selectedWorkingType != value)
                {
                    this._selectedWorkingType = value;
                    this.FirePropertyChanged("SelectedWorkingType");
                }
            }
        }

        /// <summary>
        /// Changing the region also clears FilePath. The file path therefore always has to be
        /// chosen again after a different region is picked.
        /// </summary>
        public GeographicalRegionViewModel SelectedGeographicalRegion
        {
            get { return this._selectedGeographicalRegion; }
            set
            {
                if (this._selectedGeographicalRegion != value)
                {
                    this._selectedGeographicalRegion = value;
                    this.FirePropertyChanged("SelectedGeographicalRegion");
                    // Runs after the region notification. Through the FilePath setter it triggers
                    // Validate, and the empty string brings back the FilePath error. If FilePath
                    // is already empty, the FilePath setter does nothing.
                    this.FilePath = string.Empty;
                }
            }
        }

        /// <summary>
        /// Plain notifying property. It is not loaded, saved or revalidated by this class.
        /// </summary>
        public YearlyHolidaysViewModel SelectedYearlyHoliday
        {
            get { return this._selectedYearlyHoliday; }
            set
            {
                if (this._selectedYearlyHoliday != value)
                {
                    this._selectedYearlyHoliday = value;
                    this.FirePropertyChanged("SelectedYearlyHoliday");
                }
            }
        }

        /// <summary>
        /// Recomputes every field's error in a fixed sequence. Each validator only sets its own
        /// entry, so the order does not change the result. It is called from the constructor and
        /// from nearly every setter, which means CopyFromViewData revalidates once for each value
        /// that actually changes.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateAllAvailableWorkingTypes();
            this.ValidateSelectedWorkingType();
            this.ValidateFilePath();

            this.ValidateAllAvailableGeographicalRegions();
            this.ValidateSelectedGeographicalRegion();
            this.ValidateSelectedYearlyHoliday();

            this.ValidateIsReadOnly();

            this.ValidateServiceRegion();
            this.ValidateSubscriptionKey();
            this.ValidateServiceProvider();
            this.ValidateDefaultLanguage();
            this.ValidateIsFeatureActivated();
            this.ValidateBackstageContentSettings();

            this.ValidateIsTimeRecordingReportingEnabled();

            this.ValidateIsVoiceAssistantFeatureEnabled();
            this.ValidateVoiceAssistantServerUrl();
            this.ValidateVoiceAssistantServerPort();

            this.ValidateSubscribeToNewsfeed();
            this.ValidateSystemNotificationSettings();

            this.ValidateQualityAssessmentServerUrl();
            this.ValidateQualityAssessmentServerPort();
            this.ValidateIsQualityAssessmentFeatureEnabled();
            this.ValidatePasswordSettingsView();

            this.ValidateLlmService();
            this.ValidateLlmServiceProject();
            this.ValidateLlmServiceRegion();
            this.ValidateLlmServiceAuthFileContent();
            this.ValidateLlmServiceModelName();
            this.ValidateLlmServiceApiKey();
            this.ValidateLlmServiceAuthFileName();

            this.ValidateIsAiAssistantApiEnabled();
            this.ValidateAiAssistantApiEndpointUrl();
            this.ValidateAiAssistantApiKey();
            this.ValidateAiAssistantApiDeploymentModel();
            this.ValidateAiAssistantApiVersion();
        }

        /// <summary>
        /// Extends the base list with both collections and the three settings models. The settings
        /// fields are added directly, so they are in the list even while unassigned.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(this._allAvailableWorkingTypes.Cast<ViewModel>());
            children.AddRange(this._allAvailableGeographicalRegions.Cast<ViewModel>());
            children.Add(this._backstageContentSettings);
            children.Add(this._systemNotificationSettings);
            children.Add(this._passwordSettingsView);

            return children;
        }

        /// <summary>
        /// Routes a child to a field based on the property name it belongs to. The casts throw
        /// InvalidCastException if the name and the child's type do not match. Assigning the fields
        /// directly bypasses the setters, so no Validate call or change notification happens here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AllAvailableWorkingTypes")
            {
                this._allAvailableWorkingTypes.Add((WorkingTypeViewModel)childViewModel);
            }
            else if (propertyName == "AllAvailableGeographicalRegions")
            {
                this._allAvailableGeographicalRegions.Add((GeographicalRegionViewModel)childViewModel);
            }
            else if (propertyName == "BackstageContentSettings")
            {
                this._backstageContentSettings = (BackstageContentSettingsViewModel)childViewModel;
            }
            else if (propertyName == "SystemNotificationSettings")
            {
                this._systemNotificationSettings = (GeneralSystemNotificationSettingsViewModel)childViewModel;
            }
            else if (propertyName == "PasswordSettingsView")
            {
                this._passwordSettingsView = (PasswordSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs on every path, including the base fallback, so each child added here ends up
            // parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads all state from the view data. The scalars go through the public setters, so
        /// trimming, revalidation and the LLM change flag all apply during loading. The step order
        /// matters: the working type list must be filled before the "ICalHolidaysImport" lookup,
        /// and the flag reset must come last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GeneralSettingsDialogData)viewData;

            // The setters skip equal values, so reloading identical data fires no notifications
            // for those properties.
            this.ServiceRegion = data.ServiceRegion;
            this.SubscriptionKey = data.SubscriptionKey;
            this.ServiceProvider = data.ServiceProvider;
            this.DefaultLanguage = data.DefaultLanguage;
            this.IsFeatureActivated = data.IsFeatureActivated;
            this.IsTimeRecordingReportingEnabled = data.IsTimeRecordingReportingEnabled;

            this.IsVoiceAssistantFeatureEnabled = data.IsVoiceAssistantFeatureEnabled;
            this.VoiceAssistantServerUrl = data.VoiceAssistantServerUrl;
            this.VoiceAssistantServerPort = data.VoiceAssistantServerPort;

            this.SubscribeToNewsfeed = data.SubscribeToNewsfeed;

            this.QualityAssessmentServerUrl = data.QualityAssessmentServerUrl;
            this.QualityAssessmentServerPort = data.QualityAssessmentServerPort;
            this.IsQualityAssessmentFeatureEnabled = data.IsQualityAssessmentFeatureEnabled;
            // Each of these six assignments can set _anyLlmServicePropertyHasChanged. The reset at
            // the end of this method undoes that. LlmServiceAuthFileName is not loaded here.
            this.LlmService = data.LlmService;
            this.LlmServiceProject = data.LlmServiceProject;
            this.LlmServiceRegion = data.LlmServiceRegion;
            this.LlmServiceAuthFileContent = data.LlmServiceAuthFileContent;
            this.LlmServiceModelName = data.LlmServiceModelName;
            this.LlmServiceApiKey = data.LlmServiceApiKey;

            this.IsAiAssistantApiEnabled = data.IsAiAssistantApiEnabled;
            this.AiAssistantApiEndpointUrl = data.AiAssistantApiEndpointUrl;
            this.AiAssistantApiKey = data.AiAssistantApiKey;
            this.AiAssistantApiDeploymentModel = data.AiAssistantApiDeploymentModel;
            this.AiAssistantApiVersion = data.AiAssistantApiVersion;

            // Fills the collections from the view data before the lookup below, so an existing
            // "ICalHolidaysImport" entry is found instead of being duplicated.
            this._allAvailableWorkingTypes.CopyFromViewDataCollection(this, data.AllAvailableWorkingTypes);
            this._allAvailableGeographicalRegions.CopyFromViewDataCollection(this, data.AllAvailableGeographicalRegions);

            // A null data child leaves the property null. Otherwise ViewModelFactory.GetOrCreate
            // supplies the model, and the setter parents it to this dialog and revalidates.
            this.BackstageContentSettings = data.BackstageContentSettings != null ?
                ViewModelFactory.GetOrCreate<BackstageContentSettingsViewModel>(this, data.BackstageContentSettings) : null;

            this.SystemNotificationSettings = data.SystemNotificationSettings != null ?
                ViewModelFactory.GetOrCreate<GeneralSystemNotificationSettingsViewModel>(this, data.SystemNotificationSettings) : null;

            this.PasswordSettingsView = data.PasswordSettingsView != null ?
                ViewModelFactory.GetOrCreate<PasswordSettingsViewModel>(this, data.PasswordSettingsView) : null;

            // Clears the selections on every load. If the region was not already null, this also
            // empties FilePath through the region setter, which brings back its error.
            this.SelectedWorkingType = null;
            this.SelectedGeographicalRegion = null;

            // Looks for the working type by exact, case-sensitive name. FirstOrDefault returns
            // null when no entry matches, including when the list is empty.
            var workingType =
                this.AllAvailableWorkingTypes.FirstOrDefault(awt => awt.Name == "ICalHolidaysImport");

            // When the entry is missing, it is created locally and appended. The next
            // CopyToViewData then sends it along with the loaded working types. A second load
            // finds it by name, so repeated loads add it only once.
            if(workingType == null)
            {
                workingType = this.CreateItemInAllAvailableWorkingTypes(true);
                workingType.Name = "ICalHolidaysImport";
                // Fixed colour value stored on the created entry. The entry is also marked
                // NonWorking.
                workingType.Color = -6571175L;
                workingType.WorkingKind = WorkingKind.NonWorking;
            }

            // Must stay after every setter call above. Otherwise HasAnyServicePropertyChanged
            // would report true right after a load whenever the loaded LLM values differ from the
            // previous ones.
            this._anyLlmServicePropertyHasChanged = false;
        }

        /// <summary>
        /// Writes the current state into the given view data. The selections and
        /// LlmServiceAuthFileName are not written, and the cast throws InvalidCastException if
        /// viewData is not GeneralSettingsDialogData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GeneralSettingsDialogData)viewData;

            data.ServiceRegion = this.ServiceRegion;
            data.SubscriptionKey = this.SubscriptionKey;
            data.ServiceProvider = this.ServiceProvider;
            data.DefaultLanguage = this.DefaultLanguage;
            data.IsFeatureActivated = this.IsFeatureActivated;
            data.IsTimeRecordingReportingEnabled = this.IsTimeRecordingReportingEnabled;

            data.IsVoiceAssistantFeatureEnabled = this.IsVoiceAssistantFeatureEnabled;
            data.VoiceAssistantServerUrl = this.VoiceAssistantServerUrl;
            data.VoiceAssistantServerPort = this.VoiceAssistantServerPort;

            data.SubscribeToNewsfeed = this.SubscribeToNewsfeed;

            data.QualityAssessmentServerUrl = this.QualityAssessmentServerUrl;
            data.QualityAssessmentServerPort = this.QualityAssessmentServerPort;
            data.IsQualityAssessmentFeatureEnabled = this.IsQualityAssessmentFeatureEnabled;
            data.LlmService = this.LlmService;
            data.LlmServiceProject = this.LlmServiceProject;
            data.LlmServiceRegion = this.LlmServiceRegion;
            data.LlmServiceAuthFileContent = this.LlmServiceAuthFileContent;
            data.LlmServiceModelName = this.LlmServiceModelName;
            data.LlmServiceApiKey = this.LlmServiceApiKey;

            data.IsAiAssistantApiEnabled = this.IsAiAssistantApiEnabled;
            data.AiAssistantApiEndpointUrl = this.AiAssistantApiEndpointUrl;
            data.AiAssistantApiKey = this.AiAssistantApiKey;
            data.AiAssistantApiDeploymentModel = this.AiAssistantApiDeploymentModel;
            data.AiAssistantApiVersion = this.AiAssistantApiVersion;

            // Replaces the data's collections with ones built from the current child models,
            // including any entry CopyFromViewData created.
            data.AllAvailableWorkingTypes = this._allAvailableWorkingTypes.GetViewDataCollection<WorkingTypeViewData>();
            data.AllAvailableGeographicalRegions = this._allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>();
            // A null child model writes null back through the ?. operator, so an unassigned
            // settings section stays absent in the data.
            data.BackstageContentSettings = this.BackstageContentSettings?.GetViewData<BackstageContentSettingsViewData>();
            data.SystemNotificationSettings = this.SystemNotificationSettings?.GetViewData<GeneralSystemNotificationSettingsViewData>();
            data.PasswordSettingsView = this.PasswordSettingsView?.GetViewData<PasswordSettingsViewData>();
        }

        /// <summary>
        /// Yields nothing while EntityId is null, and otherwise yields exactly one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Always clears the entry, so any selection, including null, is accepted.
        /// </summary>
        private void ValidateSelectedWorkingType()
        {
            string error = null;
            this.SetValidationError("SelectedWorkingType", error);
        }

        /// <summary>
        /// Empty-check only. Whitespace, a missing file or an invalid path all pass. The message
        /// text comes from LocalizationService under the given key.
        /// </summary>
        private void ValidateFilePath()
        {
            string error = null;

            // Covers both null, the initial state, and "", the value set when a region changes.
            if (string.IsNullOrEmpty(this._filePath))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_FilePathIsEmpty");
            }

            this.SetValidationError("FilePath", error);
        }

        private void ValidateSelectedGeographicalRegion()
        {
            string error = null;
            this.SetValidationError("SelectedGeographicalRegion", error);
        }

        private void ValidateSelectedYearlyHoliday()
        {
            string error = null;
            this.SetValidationError("SelectedYearlyHoliday", error);
        }

        private void ValidateAllAvailableWorkingTypes()
        {
            string error = null;
            this.SetValidationError("AllAvailableWorkingTypes", error);
        }

        private void ValidateAllAvailableGeographicalRegions()
        {
            string error = null;
            this.SetValidationError("AllAvailableGeographicalRegions", error);
        }

        /// <summary>
        /// All is true on an empty region list, and missing settings models count as valid through
        /// ?? true. Working types and the system notification settings are not part of this check.
        /// </summary>
        public bool SelfAndChildrenAreValid => this.AllAvailableGeographicalRegions.All(ar => ar.SelfAndChildrenAreValid)
                                               && (this.BackstageContentSettings?.SelfAndChildrenAreValid ?? true)
                                               && (this.PasswordSettingsView?.SelfAndChildrenAreValid ?? true);

        /// <summary>
        /// Calls PropagateDialogValidation before returning base.IsValid, so every read of IsValid
        /// runs that step first.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                this.PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Forwards the new value to BackstageContentSettings when it is present. A settings model
        /// assigned later through its setter is not given the current IsReadOnly value here.
        /// </summary>
        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;

                    // With no backstage settings, only this model's own flag changes.
                    if (this.BackstageContentSettings != null)
                    {
                        this.BackstageContentSettings.IsReadOnly = value;
                    }

                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            this.SetValidationError("IsReadOnly", error);
        }

        /// <summary>
        /// The standard setter shape: compare, store, revalidate, then notify. The equality check
        /// keeps repeated assignments of the same value from revalidating or notifying.
        /// </summary>
        public string ServiceRegion
        {
            get { return this._serviceRegion; }
            set
            {
                if (this._serviceRegion != value)
                {
                    this._serviceRegion = value;
                    this.Validate();
                    this.FirePropertyChanged("ServiceRegion");
                }
            }
        }

        public string SubscriptionKey
        {
            get { return this._subscriptionKey; }
            set
            {
                if (this._subscriptionKey != value)
                {
                    this._subscriptionKey = value;
                    this.Validate();
                    this.FirePropertyChanged("SubscriptionKey");
                }
            }
        }

        public string ServiceProvider
        {
            get { return this._serviceProvider; }
            set
            {
                if (this._serviceProvider != value)
                {
                    this._serviceProvider = value;
                    this.Validate();
                    this.FirePropertyChanged("ServiceProvider");
                }
            }
        }
        /// <summary>
        /// Both return the shared static lists themselves, not copies.
        /// </summary>
        public List<string> ServiceProviderList =>
            _serviceProviderList;

        public List<string> DefaultLanguageSuggestions =>
            _defaultLanguageSuggestions;

        public string DefaultLanguage
        {
            get { return this._defaultLanguage; }
            set
            {
                if (this._defaultLanguage != value)
                {
                    this._defaultLanguage = value;
                    this.Validate();
                    this.FirePropertyChanged("DefaultLanguage");
                }
            }
        }

        public bool IsFeatureActivated
        {
            get { return this._isFeatureActivated; }
            set
            {
                if (this._isFeatureActivated != value)
                {
                    this._isFeatureActivated = value;
                    this.Validate();
                    this.FirePropertyChanged("IsFeatureActivated");
                }
            }
        }

        private void ValidateServiceRegion()
        {
            string error = null;
            this.SetValidationError("ServiceRegion", error);
        }

        private void ValidateSubscriptionKey()
        {
            string error = null;
            this.SetValidationError("SubscriptionKey", error);
        }

        private void ValidateServiceProvider()
        {
            string error = null;
            this.SetValidationError("ServiceProvider", error);
        }

        private void ValidateDefaultLanguage()
        {
            string error = null;
            this.SetValidationError("DefaultLanguage", error);
        }

        private void ValidateIsFeatureActivated()
        {
            string error = null;
            this.SetValidationError("IsFeatureActivated", error);
        }

        /// <summary>
        /// Re-parents any non-null model assigned here. Setting null just drops the reference and
        /// leaves the old child's parent unchanged.
        /// </summary>
        public BackstageContentSettingsViewModel BackstageContentSettings
        {
            get { return this._backstageContentSettings; }
            set
            {
                if (this._backstageContentSettings != value)
                {
                    this._backstageContentSettings = value;
                    // The null check lets CopyFromViewData clear the section when the data has
                    // none.
                    if (this._backstageContentSettings != null)
                    {
                        this._backstageContentSettings.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("BackstageContentSettings");
                }
            }
        }

        private void ValidateBackstageContentSettings()
        {
            string error = null;
            this.SetValidationError("BackstageContentSettings", error);
        }

        public bool IsTimeRecordingReportingEnabled
        {
            get { return this._isTimeRecordingReportingEnabled; }
            set
            {
                if (this._isTimeRecordingReportingEnabled != value)
                {
                    this._isTimeRecordingReportingEnabled = value;
                    this.Validate();
                    this.FirePropertyChanged("IsTimeRecordingReportingEnabled");
                }
            }
        }

        private void ValidateIsTimeRecordingReportingEnabled()
        {
            string error = null;
            this.SetValidationError("IsTimeRecordingReportingEnabled", error);
        }

        public bool IsVoiceAssistantFeatureEnabled
        {
            get { return this._isVoiceAssistantFeatureEnabled; }
            set
            {
                if (this._isVoiceAssistantFeatureEnabled != value)
                {
                    this._isVoiceAssistantFeatureEnabled = value;
                    this.Validate();
                    this.FirePropertyChanged("IsVoiceAssistantFeatureEnabled");
                }
            }
        }

        public string VoiceAssistantServerUrl
        {
            get { return this._voiceAssistantServerUrl; }
            set
            {
                if (this._voiceAssistantServerUrl != value)
                {
                    this._voiceAssistantServerUrl = value;
                    // ?. keeps null as null instead of throwing, so null and "" remain different
                    // stored values.
                    this._voiceAssistantServerUrl = this._voiceAssistantServerUrl?.Trim();
                    this.Validate();
                    this.FirePropertyChanged("VoiceAssistantServerUrl");
                }
            }
        }

        /// <summary>
        /// The port is kept as trimmed text. "8080 " becomes "8080", and non-numeric input is
        /// stored without any check.
        /// </summary>
        public string VoiceAssistantServerPort
        {
            get { return this._voiceAssistantServerPort; }
            set
            {
                if (this._voiceAssistantServerPort != value)
                {
                    this._voiceAssistantServerPort = value;
                    this._voiceAssistantServerPort = this._voiceAssistantServerPort?.Trim();
                    this.Validate();
                    this.FirePropertyChanged("VoiceAssistantServerPort");
                }
            }
        }

        private void ValidateIsVoiceAssistantFeatureEnabled()
        {
            string error = null;
            this.SetValidationError("IsVoiceAssistantFeatureEnabled", error);
        }

        private void ValidateVoiceAssistantServerUrl()
        {
            string error = null;

            this.SetValidationError("VoiceAssistantServerUrl", error);
        }

        private void ValidateVoiceAssistantServerPort()
        {
            string error = null;

            this.SetValidationError("VoiceAssistantServerPort", error);
        }

        public bool SubscribeToNewsfeed
        {
            get { return this._subscribeToNewsfeed; }
            set
            {
                if (this._subscribeToNewsfeed != value)
                {
                    this._subscribeToNewsfeed = value;
                    this.Validate();
                    this.FirePropertyChanged("SubscribeToNewsfeed");
                }
            }
        }

        private void ValidateSubscribeToNewsfeed()
        {
            var error = default(string);

            this.SetValidationError("SubscribeToNewsfeed", error);
        }

        /// <summary>
        /// Same parenting rule as BackstageContentSettings. This child does not receive IsReadOnly
        /// and is not part of SelfAndChildrenAreValid.
        /// </summary>
        public GeneralSystemNotificationSettingsViewModel SystemNotificationSettings
        {
            get { return this._systemNotificationSettings; }
            set
            {
                if (this._systemNotificationSettings != value)
                {
                    this._systemNotificationSettings = value;
                    if (this._systemNotificationSettings != null)
                    {
                        this._systemNotificationSettings.SetParentViewModel(this);
                    }

                    this.Validate();
                    this.FirePropertyChanged("SystemNotificationSettings");
                }
            }
        }

        private void ValidateSystemNotificationSettings()
        {
            string error = null;
            this.SetValidationError("SystemNotificationSettings", error);
        }

        /// <summary>
        /// Trimmed like the voice assistant port. The untrimmed value is compared first, so
        /// trailing spaces on an equal value still trigger a notification.
        /// </summary>
        public string QualityAssessmentServerPort
        {
            get { return this._qualityAssessmentServerPort; }
            set
            {
                if (this._qualityAssessmentServerPort != value)
                {
                    this._qualityAssessmentServerPort = value;
                    this._qualityAssessmentServerPort = this._qualityAssessmentServerPort?.Trim();
                    this.Validate();
                    this.FirePropertyChanged("QualityAssessmentServerPort");
                }
            }
        }

        public string QualityAssessmentServerUrl
        {
            get { return this._qualityAssessmentServerUrl; }
            set
            {
                if (this._qualityAssessmentServerUrl != value)
                {
                    this._qualityAssessmentServerUrl = value;
                    this._qualityAssessmentServerUrl = this._qualityAssessmentServerUrl?.Trim();
                    this.Validate();
                    this.FirePropertyChanged("QualityAssessmentServerUrl");
                }
            }
        }

        private void ValidateQualityAssessmentServerUrl()
        {
            string error = null;

            this.SetValidationError("QualityAssessmentServerUrl", error);
        }

        private void ValidateQualityAssessmentServerPort()
        {
            string error = null;

            this.SetValidationError("QualityAssessmentServerPort", error);
        }

        public bool IsQualityAssessmentFeatureEnabled
        {
            get { return this._isQualityAssessmentFeatureEnabled; }
            set
            {
                if (this._isQualityAssessmentFeatureEnabled != value)
                {
                    this._isQualityAssessmentFeatureEnabled = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQualityAssessmentFeatureEnabled");
                }
            }
        }

        private void ValidateIsQualityAssessmentFeatureEnabled()
        {
            string error = null;
            this.SetValidationError("IsQualityAssessmentFeatureEnabled", error);
        }

        public PasswordSettingsViewModel PasswordSettingsView
        {
            get { return this._passwordSettingsView; }
            set
            {
                if (this._passwordSettingsView != value)
                {
                    this._passwordSettingsView = value;
                    if (this._passwordSettingsView != null)
                    {
                        this._passwordSettingsView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("PasswordSettingsView");
                }
            }
        }

        private void ValidatePasswordSettingsView()
        {
            string error = null;
            this.SetValidationError("PasswordSettingsView", error);
        }

        /// <summary>
        /// Any different value, including switching to the empty list entry, marks the LLM settings
        /// as changed until the next CopyFromViewData.
        /// </summary>
        public string LlmService
        {
            get => this._llmService;
            set
            {
                if (this._llmService != value)
                {
                    this._llmService = value;
                    // The flag is only ever raised in setters. Assigning back the original value
                    // does not lower it.
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmService));
                }
            }
        }

        public string LlmServiceProject
        {
            get => this._llmServiceProject;
            set
            {
                if (this._llmServiceProject != value)
                {
                    this._llmServiceProject = value;
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmServiceProject));
                }
            }
        }

        public string LlmServiceRegion
        {
            get => this._llmServiceRegion;
            set
            {
                if (this._llmServiceRegion != value)
                {
                    this._llmServiceRegion = value;
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmServiceRegion));
                }
            }
        }

        public string LlmServiceAuthFileContent
        {
            get => this._llmServiceAuthFileContent;
            set
            {
                if (this._llmServiceAuthFileContent != value)
                {
                    this._llmServiceAuthFileContent = value;
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmServiceAuthFileContent));
                }
            }
        }

        public string LlmServiceModelName
        {
            get => this._llmServiceModelName;
            set
            {
                if (this._llmServiceModelName != value)
                {
                    this._llmServiceModelName = value;
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmServiceModelName));
                }
            }
        }

        public string LlmServiceApiKey
        {
            get => this._llmServiceApiKey;
            set
            {
                if (this._llmServiceApiKey != value)
                {
                    this._llmServiceApiKey = value;
                    this._anyLlmServicePropertyHasChanged = true;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.LlmServiceApiKey));
                }
            }
        }

        private void ValidateLlmService()
        {
            string error = null;
            this.SetValidationError("LlmService", error);
        }

        private void ValidateLlmServiceProject()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceProject), error);
        }

        private void ValidateLlmServiceRegion()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceRegion), error);
        }

        private void ValidateLlmServiceAuthFileContent()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceAuthFileContent), error);
        }

        private void ValidateLlmServiceModelName()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceModelName), error);
        }

        private void ValidateLlmServiceApiKey()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceApiKey), error);
        }

        public List<string> LlmServiceList => _LlmServiceList;

        public List<string> DefaultLlmOpenAiSuggestions => _defaultLlmOpenAiSuggestions;

        /// <summary>
        /// Not round-tripped through the view data and not revalidated on change. It does count as
        /// an LLM change, so a new auth file name alone makes HasAnyServicePropertyChanged return
        /// true.
        /// </summary>
        public string LlmServiceAuthFileName
        {
            get => this._llmServiceAuthFileName;

            set
            {
                if (this._llmServiceAuthFileName != value)
                {
                    this._llmServiceAuthFileName = value;
                    // The flag is set after the notification, so handlers of this notification
                    // that call HasAnyServicePropertyChanged can still see false.
                    this.FirePropertyChanged(nameof(this.LlmServiceAuthFileName));
                    this._anyLlmServicePropertyHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Reports whether any of the seven LLM setters stored a different value since the last
        /// CopyFromViewData. Before any load it is false unless a setter has already run.
        /// </summary>
        public bool HasAnyServicePropertyChanged()
        {
            return this._anyLlmServicePropertyHasChanged;

        }

        private void ValidateLlmServiceAuthFileName()
        {
            string error = null;
            this.SetValidationError(nameof(this.LlmServiceAuthFileName), error);
        }

        /// <summary>
        /// The AI assistant setters do not touch _anyLlmServicePropertyHasChanged, so changes here
        /// are not reported by HasAnyServicePropertyChanged.
        /// </summary>
        public bool IsAiAssistantApiEnabled
        {
            get { return this._isAiAssistantApiEnabled; }
            set
            {
                if (this._isAiAssistantApiEnabled != value)
                {
                    this._isAiAssistantApiEnabled = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.IsAiAssistantApiEnabled));
                }
            }
        }

        public string AiAssistantApiEndpointUrl
        {
            get { return this._aiAssistantApiEndpointUrl; }
            set
            {
                if (this._aiAssistantApiEndpointUrl != value)
                {
                    this._aiAssistantApiEndpointUrl = value;
                    // Trimmed like the other URL fields. The key, deployment model and version
                    // below are stored exactly as given.
                    this._aiAssistantApiEndpointUrl = this._aiAssistantApiEndpointUrl?.Trim();
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AiAssistantApiEndpointUrl));
                }
            }
        }

        /// <summary>
        /// Stored and round-tripped as plain text. Its validator always clears the error.
        /// </summary>
        public string AiAssistantApiKey
        {
            get => this._aiAssistantApiKey;

            set
            {
                if (this._aiAssistantApiKey != value)
                {
                    this._aiAssistantApiKey = value;
                    this.Validate();
                    this.FirePropertyChanged((nameof(this.AiAssistantApiKey)));
                }
            }
        }

        public string AiAssistantApiDeploymentModel
        {
            get => this._aiAssistantApiDeploymentModel;
            set
            {
                if (this._aiAssistantApiDeploymentModel != value)
                {
                    this._aiAssistantApiDeploymentModel = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AiAssistantApiDeploymentModel));
                }
            }
        }

        public string AiAssistantApiVersion
        {
            get => this._aiAssistantApiVersion;
            set
            {
                if (this._aiAssistantApiVersion != value)
                {
                    this._aiAssistantApiVersion = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.AiAssistantApiVersion));
                }
            }
        }

        /// <summary>
        /// This validator and the other AI assistant validators below always clear their entries,
        /// so these five properties never carry errors from this class.
        /// </summary>
        private void ValidateIsAiAssistantApiEnabled()
        {
            string error = null;
            this.SetValidationError(nameof(this.IsAiAssistantApiEnabled), error);
        }

        private void ValidateAiAssistantApiEndpointUrl()
        {
            string error = null;
            this.SetValidationError(nameof(this.AiAssistantApiEndpointUrl), error);
        }

        private void ValidateAiAssistantApiKey()
        {
            string error = null;
            this.SetValidationError(nameof(this.AiAssistantApiKey), error);
        }

        private void ValidateAiAssistantApiDeploymentModel()
        {
            string error = null;
            this.SetValidationError(nameof(this.AiAssistantApiDeploymentModel), error);
        }

        private void ValidateAiAssistantApiVersion()
        {
            string error = null;
            this.SetValidationError(nameof(this.AiAssistantApiVersion), error);
        }
    }
}
