using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;





namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
#region RequirementsBacklogPackageViewModel

    /// <Description>
    /// This viewModel contains the data of a persisted RequirementsBacklogPackage. Only RequirementsBacklogPackages of stereotype RequirementsBacklog can be stored in 
    ///this ViewModel, all other RequirementsBacklogPackages can be represented by RequirementsBacklogAggregationPackageViewModel. 
    /// 
    /// Predecessors: <P> <L Id="107255" Name="RequirementsBacklogView"/> </P> 
    /// </Description>
    [ViewModelAttribute(typeof(RequirementsBacklogPackageViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RequirementsBacklogPackageViewModel 
        : ValidatingViewModel
    {
        #region 0-ary functions
        /// <summary>
        /// Default constructor. Creates an instance of RequirementsBacklogPackageViewModel.
        /// </summary>
        public RequirementsBacklogPackageViewModel()
        {
            // the ReadOnly-Collections encapsulate the private collections to load- and edit-ability
            Requirements = new ReadOnlyObservableCollection<RequirementsBacklogRequirementViewModel>(_requirements);
            UseCases = new ReadOnlyObservableCollection<RequirementsBacklogUseCaseViewModel>(_useCases);
            RequirementReferences = new ReadOnlyObservableCollection<RequirementsBacklogRequirementReferenceViewModel>(_requirementReferences);
            UseCaseReferences = new ReadOnlyObservableCollection<RequirementsBacklogUseCaseReferenceViewModel>(_useCaseReferences);
            Activities = new ReadOnlyObservableCollection<RequirementsBacklogActivityViewModel>(_activities);
            AvailableFormsForCreate = new ReadOnlyObservableCollection<RequirementsBacklogAvailableFormViewModel>(_availableFormsForCreate);
            FormCommandsForCreate = new ReadOnlyObservableCollection<IViewModelCommand>(_formCommandsForCreate);

            // Runs in the constructor, so SubElements is never null. Its lists stay empty until
            // CopyFromViewData fills them.
            InitSubElements();

            // observe children
            ObserveChildren(_requirements);
            ObserveChildren(_useCases);
            ObserveChildren(_requirementReferences);
            ObserveChildren(_useCaseReferences);
            ObserveChildren(_activities);
        }

        /// <summary>
        /// The composite list of requirements, requirement references, use cases and use case references.
        /// </summary>
        public ObservableCompositeListExt SubElements
        {
            get
            {
                return _subElements;
            }
        }
        private ObservableCompositeListExt _subElements;

        /// <summary>
        /// The composite concatenates the untyped lists in this order: requirements, requirement
        /// references, use cases, use case references. This differs from the order used by
        /// GetTreeGridChildRows. Activities and additional rows are not part of it.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeListExt();
            _subElements.AddList(_requirementViewModels);
            _subElements.AddList(_requirementReferenceViewModels);
            _subElements.AddList(_useCaseViewModels);
            _subElements.AddList(_useCaseReferenceViewModels);

            FirePropertyChanged(nameof(SubElements));
        }
        #endregion

        #region protected functions
        /// <summary>
        /// Centralized validation of all properties. Additional constraints that hold for more than one property can also be checked here.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateRequirements();
            ValidateAdditionalValues();
            ValidateUseCases();
            ValidateIsSourceBacklog();
            ValidatePosition();
            ValidatePlannedWorkload();
            ValidateRequirementReferences();
            ValidateUseCaseReferences();
            ValidateActivities();
            ValidateSortExpressions();
            ValidateViewSettings();
            ValidateContainsRelatedItem();
            ValidateAccumulatedWorkload();
            ValidateVariationConfigurationFromHierarchyIds();
            ValidateVariationAssetFromHierarchyIds();
            ValidateHasNotValidConfiguration();
            ValidateTimeStamp();
            ValidateProjectId();
            ValidateProjectName();
            ValidateAvailableFormsForCreate();
            ValidateFormCommandsForCreate();
            ValidateCanNavigateToOtherViews();
        }

        /// <summary>
        /// Validate the Name for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// Validate the StereoTypeName for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// Validate the CurrentStateIcon for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
        }

        /// <summary>
        /// Validate the CurrentStateName for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        /// <summary>
        /// Validate the StereoTypeId for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Validate the CurrentStateId for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
        }

        /// <summary>
        /// Validate the Requirements for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateRequirements()
        {
            string errorMessage = null;
            SetValidationError("Requirements", errorMessage);
        }

        /// <summary>
        /// Validate the AdditionalValues for the RequirementsBacklogPackage.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string errorMessage = null;
            SetValidationError("AdditionalValues", errorMessage);
        }

        /// <summary>
        /// Should return a list of all child ViewModels.
        /// </summary>
        /// <returns>A list of all child ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            // Everything except the untyped SubElements lists is reported as a child. The lists
            // behind SubElements hold ViewModels built from the same data, so adding them here
            // would report the same rows twice.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(this._requirements);
            children.AddRange(this._useCases);
            children.AddRange(this._requirementReferences);
            children.AddRange(this._useCaseReferences);
            children.AddRange(this._activities);
            // _viewSettings is added even when it is null.
            children.Add(this._viewSettings);
            children.AddRange(this._availableFormsForCreate);
            children.AddRange(this._additionalChildRows);

            return children;
        }

        /// <summary>
        /// Routes a child to its collection by property name. The cast throws if the ViewModel type
        /// does not fit that property. The parent is set for every branch, including names passed
        /// on to the base.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(this.Requirements))
            {
                this._requirements.Add((RequirementsBacklogRequirementViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.UseCases))
            {
                this._useCases.Add((RequirementsBacklogUseCaseViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.RequirementReferences))
            {
                this._requirementReferences.Add((RequirementsBacklogRequirementReferenceViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.UseCaseReferences))
            {
                this._useCaseReferences.Add((RequirementsBacklogUseCaseReferenceViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.Activities))
            {
                this._activities.Add((RequirementsBacklogActivityViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.ViewSettings))
            {
                // ViewSettings is a single reference, so a second child for this property replaces
                // the first instead of being added.
                this._viewSettings = (RequirementsBacklogPackageSettingsViewModel)childViewModel;
            }
            else if (propertyName == nameof(this.AvailableFormsForCreate))
            {
                this._availableFormsForCreate.Add((RequirementsBacklogAvailableFormViewModel)childViewModel);
            }
            else if (propertyName == nameof(this.AdditionalChildRows))
            {
                this._additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The given ViewData is copied to the ViewModels properties. 
        /// </summary>
        /// <param name="viewData">Represents the ViewData from the data.</param>		        
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if a different ViewData type is passed. The ViewModel attribute ties
            // this class to RequirementsBacklogPackageViewData.
            RequirementsBacklogPackageViewData data = (RequirementsBacklogPackageViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStateName = data.CurrentStateName;
            this.StereoTypeId = data.StereoTypeId;
            this.CurrentStateId = data.CurrentStateId;
            this.IsSourceBacklog = data.IsSourceBacklog;
            this.Position = data.Position;
            this.PlannedWorkload = data.PlannedWorkload;
            this.AccumulatedWorkload = data.AccumulatedWorkload;
            this.VariationConfigurationFromHierarchyIds = data.VariationConfigurationFromHierarchyIds;
            this.VariationAssetFromHierarchyIds = data.VariationAssetFromHierarchyIds;
            this.TimeStamp = data.TimeStamp;
            this.ProjectId = data.ProjectId;
            this.ProjectName = data.ProjectName;
            this.CanNavigateToOtherViews = data.CanNavigateToOtherViews;

            this._requirements.CopyFromViewDataCollection(this, data.Requirements);
            this._useCases.CopyFromViewDataCollection(this, data.UseCases);
            this._requirementReferences.CopyFromViewDataCollection(this, data.RequirementReferences);
            this._useCaseReferences.CopyFromViewDataCollection(this, data.UseCaseReferences);
            this._activities.CopyFromViewDataCollection(this, data.Activities);
            // A missing settings ViewData leaves ViewSettings null. GetOrCreate may hand back an
            // instance that already exists for that ViewData.
            this.ViewSettings = data.ViewSettings != null ? ViewModelFactory.GetOrCreate<RequirementsBacklogPackageSettingsViewModel>(this, data.ViewSettings) : null;
            this._availableFormsForCreate.CopyFromViewDataCollection(this, data.AvailableFormsForCreate);
            this._additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);

            // AdditionalValues is assigned after the child collections. It replaces the whole
            // dictionary reference instead of merging into it.
            this.AdditionalValues = data.AdditionalValues;

            // These untyped lists are filled from the same ViewData as the typed collections
            // above. They feed SubElements, so each list is loaded twice: once typed and once as
            // plain ViewModels. When adding a new kind of sub element, both copies have to be kept
            // in step.
            this._requirementViewModels.CopyFromViewDataCollection(this, data.Requirements);
            this._requirementReferenceViewModels.CopyFromViewDataCollection(this, data.RequirementReferences);
            this._useCaseViewModels.CopyFromViewDataCollection(this, data.UseCases);
            this._useCaseReferenceViewModels.CopyFromViewDataCollection(this, data.UseCaseReferences);

            // SortExpressions is not part of the ViewData. It is only created when null, so sort
            // state that is already set survives later reloads.
            if (this.SortExpressions == null)
                this.SortExpressions = new Dictionary<string, string>();

            // Must run after _availableFormsForCreate has been copied, because the commands are
            // built from that collection.
            InitFormCommandsForCreate();
            // Raised explicitly at the end because ProjectHeaderCaption depends on both EntityId
            // and ProjectName. The ProjectName setter raises it only when the name actually
            // changes.
            FirePropertyChanged(nameof(ProjectHeaderCaption));
        }

        /// <summary>
        /// Rebuilds the create commands from scratch, so it clears first; otherwise each reload
        /// through CopyFromViewData would append a second set of commands for the same forms.
        /// </summary>
        private void InitFormCommandsForCreate()
        {
            _formCommandsForCreate.Clear();
            // Only the first matching extension is used, even if several are registered.
            GenericOpenFormForCreateElementDynamicCommandExtension extension = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions()
                .OfType<GenericOpenFormForCreateElementDynamicCommandExtension>()
                .FirstOrDefault();
            // With no extension the error is reported and the method returns, leaving
            // FormCommandsForCreate empty rather than throwing.
            if (extension == null)
            {
                ErrorProvider.Instance.AddError(new Exception("No command extension found to create elements via forms."));
                return;
            }

            foreach (RequirementsBacklogAvailableFormViewModel form in _availableFormsForCreate)
            {
                string commandCaption = GetFormCreateCommandCaption(form);

                // One command per available form, bound to this package's EntityId as the target
                // and the form's EntityId as the form to open. Results that are not
                // DynamicProceedToNextViewCmd are skipped, so the command list can be shorter than
                // AvailableFormsForCreate.
                DynamicProceedToNextViewCmd command = extension.GetDefaultCommand(this, EntityId, form.EntityId, commandCaption) as DynamicProceedToNextViewCmd;
                if (command != null)
                {
                    _formCommandsForCreate.Add(command);
                }
            }
        }

        /// <summary>
        /// Chooses the caption by exact match on the current culture's IETF tag.
        /// DeserializeLocalizations only yields the keys "de-DE" and "en-US", so a culture such as
        /// "de-AT" or "en-GB" finds nothing and falls back to the form's Name. The same happens
        /// when the localization text is missing, cannot be parsed or holds only whitespace for
        /// that language.
        /// </summary>
        private string GetFormCreateCommandCaption(RequirementsBacklogAvailableFormViewModel formViewModel)
        {
            string currentCultureTag = LocalizationService.GetCurrentCulture().IetfLanguageTag;

            Dictionary<string, string> deserializedLocalizations = DeserializeLocalizations(formViewModel.CreateCommandLocalizations);
            string localizedCaption;
            if (deserializedLocalizations.TryGetValue(currentCultureTag, out localizedCaption))
            {
                return localizedCaption;
            }

            return formViewModel.Name;
        }

        /// <summary>
        /// Turns the stored localization XML into a culture tag to caption map. The result is never
        /// null: empty input and input that fails to parse both give an empty map.
        /// </summary>
        private Dictionary<string, string> DeserializeLocalizations(string localizationsXml)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(localizationsXml))
            {
                return result;
            }

            UserDefinedCommandLocalizations localizations = null;
            // Parse errors are swallowed on purpose, so one broken localization entry cannot stop
            // the package from loading. The caller then falls back to the form name.
            try
            {
                localizations = UserDefinedCommandLocalizations.FromXml(localizationsXml);
            }
            catch
            {
                // ignore deserialization errors
            }

            if (localizations == null)
            {
                return result;
            }

            // Blank or whitespace-only captions are left out of the map, so they fall back to the
            // form name instead of showing an empty caption.
            if (!string.IsNullOrWhiteSpace(localizations.GermanLocalization))
            {
                result["de-DE"] = localizations.GermanLocalization;
            }
            if (!string.IsNullOrWhiteSpace(localizations.EnglishLocalization))
            {
                result["en-US"] = localizations.EnglishLocalization;
            }

            return result;
        }

        /// <summary>
        /// Transfers the data of this ViewModel into the ViewData.
        /// </summary>
        /// <param name="viewData">The data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name, the two ids, the child collections, ViewSettings and AdditionalValues are
            // written back. Display values such as StereoTypeName, CurrentStateIcon, the
            // workloads, Position, the project fields and TimeStamp are load-only here.
            RequirementsBacklogPackageViewData data = (RequirementsBacklogPackageViewData)viewData;
            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.CurrentStateId = this.CurrentStateId;
            data.Requirements = this._requirements.GetViewDataCollection<RequirementsBacklogRequirementViewData>();
            data.UseCases = this._useCases.GetViewDataCollection<RequirementsBacklogUseCaseViewData>();
            data.RequirementReferences = this._requirementReferences.GetViewDataCollection<RequirementsBacklogRequirementReferenceViewData>();
            data.UseCaseReferences = this._useCaseReferences.GetViewDataCollection<RequirementsBacklogUseCaseReferenceViewData>();
            data.Activities = this._activities.GetViewDataCollection<RequirementsBacklogActivityViewData>();
            data.ViewSettings = this.ViewSettings?.GetViewData<RequirementsBacklogPackageSettingsViewData>();
            data.AvailableFormsForCreate = this._availableFormsForCreate.GetViewDataCollection<RequirementsBacklogAvailableFormViewData>();
            data.AdditionalValues = this.AdditionalValues;
        }

        /// <summary>
        /// Returns all EntitySetIds for whose EntitySets the Entities identified by the EntityIds of this ViewModel and its descendants depend.
        /// This method will be called every time this ViewModel is initialized in order to map the corresponding events.
        /// </summary>
        /// <returns>The entity ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids that are null are skipped. Only the ids yielded here get their change events
            // mapped to this ViewModel, so a changed project or state is only noticed once its id
            // has been set.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.CurrentStateId != null)
            {
                yield return this.CurrentStateId;
            }
            if (this.ProjectId != null)
            {
                yield return this.ProjectId;
            }
        }

        #endregion 0-ary functions

        #region Attributes
        /// <Description>
        /// The name of the RequirementsBacklogPackage. This Attribute must be filled in. It is up to the applications logic to ensure that there are no other
        ///instances of RequirementsBacklogPackageViewModel with the same name (not checked, because only unterminated RequirementsBacklogPackages are loaded).
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name == value)
                    return;
                string oldValue = this._name;
                this._name = value;

                Validate();
                FirePropertyChanged("Name");
                // "Item[]" refreshes every binding that goes through the string indexer, since the
                // indexer exposes this property as well.
                FirePropertyChanged("Item[]");
            }
        }
        private string _name;

        /// <Description>
        /// The the stereotype of the RequirementsBacklogPackage.
        /// </Description>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if (this._stereoTypeName == value)
                    return;
                this._stereoTypeName = value;

                FirePropertyChanged("StereoTypeName");
                FirePropertyChanged("Item[]");
            }
        }
        private string _stereoTypeName;

        /// <Description>
        /// The an icon for the current state of the RequirementsBacklogPackage.
        /// </Description>
        public byte[] CurrentStateIcon
        {
            get
            {
                return this._currentStateIcon;
            }
            internal set
            {
                // Arrays are compared by reference, so a new array with the same bytes still
                // counts as a change and raises notifications.
                if (this._currentStateIcon == value)
                    return;
                this._currentStateIcon = value;

                FirePropertyChanged("CurrentStateIcon");
                FirePropertyChanged("Item[]");
            }
        }
        private byte[] _currentStateIcon;

        /// <Description>
        /// The the current state of the RequirementsBacklogPackage.
        /// </Description>
        public string CurrentStateName
        {
            get
            {
                return this._currentStateName;
            }
            internal set
            {
                if (this._currentStateName == value)
                    return;
                this._currentStateName = value;

                FirePropertyChanged("CurrentStateName");
                FirePropertyChanged("Item[]");
            }
        }
        private string _currentStateName;

        /// <Description>
        /// The id of the the stereotype of the RequirementsBacklogPackage (currently always RequirementsBacklog).
        /// </Description>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            set
            {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;

                Validate();
                // This setter has no early return, so the new reference is always stored. A change
                // notification for StereoTypeId is only raised when the id differs ignoring
                // version; a version-only change updates silently apart from "Item[]".
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _stereoTypeId;

        /// <Description>
        /// The the current state id of the RequirementsBacklogPackage.
        /// </Description>
        public EntityId CurrentStateId
        {
            get
            {
                return this._currentStateId;
            }
            set
            {
                EntityId oldValue = this._currentStateId;
                this._currentStateId = value;

                Validate();
                // Same pattern as StereoTypeId: the value is stored unconditionally and the
                // specific notification is suppressed when only the version differs.
                if ((oldValue == null && this._currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._currentStateId)))
                    FirePropertyChanged("CurrentStateId");
                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _currentStateId;
        #endregion Attributes

        #region 1-Many Associations
        /// <Description>
        /// Read-only view of the _requirements collection. Changes in _requirements are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogRequirementViewModel> Requirements { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogRequirementViewModel> _requirements = new ViewModelCollection<RequirementsBacklogRequirementViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogRequirementViewModel, and adds it to the _requirements collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogRequirementViewModel CreateItemInRequirements(bool localInitialization)
        {
            // With localInitialization the item is created and initialized locally under this
            // package's EntityId; otherwise the ViewModel service creates and initializes it.
            // Either way it is added with this package as its owner.
            RequirementsBacklogRequirementViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogRequirementViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogRequirementViewModel>(this, 0);
            }
            
            this._requirements.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogRequirementViewModel from the _requirements collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromRequirements(RequirementsBacklogRequirementViewModel item)
        {
          // Removes only from the typed collection; the untyped copy behind SubElements is only
          // refreshed on the next CopyFromViewData.
          this._requirements.Remove(item);
        }
        
        private readonly ViewModelCollection<ViewModel> _requirementViewModels = new ViewModelCollection<ViewModel>();
        private readonly ObservableCollection<IViewModelCommand> _formCommandsForCreate = new ObservableCollection<IViewModelCommand>();
        #endregion 1-Many Associations

        /// <Description>
        /// The additional values coming from any plugin into the RequirementsBacklogPackage.
        /// </Description>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return this._additionalValues;
            }
            private set
            {
                // Reference comparison: an equal but different dictionary still replaces the old
                // one and raises notifications.
                if (this._additionalValues == value)
                    return;
                var oldValue = this._additionalValues;
                this._additionalValues = value;

                Validate();
                FirePropertyChanged("AdditionalValues");
                FirePropertyChanged("Item[]");
            }
        }
        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// Property Binding to access all properties, including generic properties or properties defined by customers, in a uniform way.
        /// </summary>
        /// <param name="index">The name of the property that is to be changed</param>
        /// <returns>The value of the specified property </returns>
        public object this[string index]
        {
            get
            {
                // Keys present in AdditionalValues take precedence over the built-in property
                // names. An additional value named "Name" would therefore hide the Name property
                // from indexer bindings. Unknown keys return null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if(index == "Name")
                {
                    return Name;
                }
                else if(index == "StereoTypeName")
                {
                    return StereoTypeName;
                }
                else if(index == "CurrentStateIcon")
                {
                    return CurrentStateIcon;
                }
                else if(index == "CurrentStateName")
                {
                    return CurrentStateName;
                }
                else if(index == "StereoTypeId")
                {
                    return StereoTypeId;
                }
                else if(index == "CurrentStateId")
                {
                    return CurrentStateId;
                }
                else if(index == "IsSourceBacklog")
                {
                    return IsSourceBacklog;
                }
                else if(index == "Position")
                {
                    return Position;
                }
                else if(index == "PlannedWorkload")
                {
                    return PlannedWorkload;
                }
                else if(index == "AccumulatedWorkload")
                {
                    return AccumulatedWorkload;
                }
                else if(index == "VariationConfigurationFromHierarchyIds")
                {
                    return VariationConfigurationFromHierarchyIds;
                }
                else if(index == "VariationAssetFromHierarchyIds")
                {
                    return VariationAssetFromHierarchyIds;
                }
                else if(index == "TimeStamp")
                {
                    return TimeStamp;
                }
                else if(index == "ProjectId")
                {
                    return ProjectId;
                }
                else if(index == "ProjectName")
                {
                    return ProjectName;
                }
                else if(index == "CanNavigateToOtherViews")
                {
                    return CanNavigateToOtherViews;
                }

                return null;
            }
            set
            {
                // Casts are exact: a boxed int passed for Position or a workload throws
                // InvalidCastException, because these properties expect a boxed long. Null passed
                // for a bool or long property also throws.
                if(index == "Name")
                {
                    Name = (string)value;
                }
                else if(index == "StereoTypeId")
                {
                    StereoTypeId = (EntityId)value;;
                }
                else if(index == "CurrentStateId")
                {
                    CurrentStateId = (EntityId)value;;
                }
                else if(index == "IsSourceBacklog")
                {
                    IsSourceBacklog = (bool)value;;
                }
                else if(index == "Position")
                {
                    Position = (long)value;;
                }
                else if(index == "PlannedWorkload")
                {
                    PlannedWorkload = (long)value;;
                }
                else if(index == "AccumulatedWorkload")
                {
                    AccumulatedWorkload = (long)value;;
                }
                else if(index == "VariationConfigurationFromHierarchyIds")
                {
                    VariationConfigurationFromHierarchyIds = (List<EntityId>)value;;
                }
                else if(index == "VariationAssetFromHierarchyIds")
                {
                    VariationAssetFromHierarchyIds = (List<EntityId>)value;;
                }
                else if(index == "ProjectId")
                {
                    ProjectId = (EntityId)value;;
                }
                else if(index == "ProjectName")
                {
                    ProjectName = (string)value;;
                }
                else if(index == "CanNavigateToOtherViews")
                {
                    CanNavigateToOtherViews = (bool)value;;
                }
                else
                {
                    // Names not handled above, including display-only ones such as StereoTypeName,
                    // are stored in AdditionalValues. Because the getter checks AdditionalValues
                    // first, such an entry then shadows the real property. Only "Item[]" is raised
                    // for these writes, not a change for the named property.
                    if (_additionalValues == null)
                        _additionalValues = new Dictionary<string, object>();
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");                        
                }
            }
        }

        #region 1-Many Associations
        /// <Description>
        /// Read-only view of the _formCommandsForCreate collection. Changes in _formCommandsForCreate are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<IViewModelCommand> FormCommandsForCreate { get; private set; }

        /// <Description>
        /// The AdditionalChildRows of RequirementsBacklogPackage.
        /// </Description>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // A new read-only wrapper is created on every get, so callers never receive the
                // same instance twice. Bind once rather than comparing references.
                return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        #endregion 1-Many Associations

        #region 1-Many Associations

        /// <summary>
        /// Row order in the tree grid is requirements, use cases, requirement references, use case
        /// references, then additional rows. Activities are never shown as rows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(this._requirements.Cast<ViewModel>());
            childRows.AddRange(this._useCases.Cast<ViewModel>());
            childRows.AddRange(this._requirementReferences.Cast<ViewModel>());
            childRows.AddRange(this._useCaseReferences.Cast<ViewModel>());
            childRows.AddRange(this._additionalChildRows.Cast<ViewModel>());

            return childRows;
        }
        #endregion 1-Many Associations


        #region Association _packageToUseCase
        /// <Description>
        /// Read-only view of the _useCases collection. Changes in _useCases are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogUseCaseViewModel> UseCases { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogUseCaseViewModel> _useCases = new ViewModelCollection<RequirementsBacklogUseCaseViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogUseCaseViewModel, and adds it to the _useCases collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogUseCaseViewModel CreateItemInUseCases(bool localInitialization)
        {
            // Same creation pattern as CreateItemInRequirements.
            RequirementsBacklogUseCaseViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogUseCaseViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogUseCaseViewModel>(this, 0);
            }
            
            this._useCases.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogUseCaseViewModel from the _useCases collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromUseCases(RequirementsBacklogUseCaseViewModel item)
        {
          this._useCases.Remove(item);
        }
        private readonly ViewModelCollection<ViewModel> _useCaseViewModels = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Validate the UseCases for the RequirementsBacklogPackage.  
        /// The UseCases must be valid and never null.
        /// </summary>
        private void ValidateUseCases()
        {
            string errorMessage = null;
            SetValidationError("UseCases", errorMessage);
        }
        #endregion Association _packageToUseCase

        #region Attributes

        /// <Description>
        /// The source backlog for the RequirementsBacklogPackage
        /// </Description>
        public bool IsSourceBacklog
        {
            get
            {
                return this._isSourceBacklog;
            }
            set
            {
                if (this._isSourceBacklog == value)
                    return;
                bool oldValue = this._isSourceBacklog;
                this._isSourceBacklog = value;

                Validate();
                FirePropertyChanged("IsSourceBacklog");
                FirePropertyChanged("Item[]");
            }
        }
        private bool _isSourceBacklog;

        /// <Description>
        /// The position for the RequirementsBacklogPackage
        /// </Description>
        public long Position
        {
            get
            {
                return this._position;
            }
            set
            {
                if (this._position == value)
                    return;
                long oldValue = this._position;
                this._position = value;

                Validate();
                FirePropertyChanged("Position");
                FirePropertyChanged("Item[]");
            }
        }
        private long _position;

        /// <summary>
        /// Validate the IsSourceBacklog for the RequirementsBacklogPackage.  
        /// The IsSourceBacklog must be valid and never null.
        /// </summary>
        private void ValidateIsSourceBacklog()
        {
            string errorMessage = null;
            SetValidationError("IsSourceBacklog", errorMessage);
        }

        /// <summary>
        /// Validate the Position for the RequirementsBacklogPackage.  
        /// The Position must be valid and never null.
        /// </summary>
        private void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError("Position", errorMessage);
        }
        #endregion Attributes


        #region Attributes
        /// <Description>
        /// The planned workload for the RequirementsBacklogPackage
        /// </Description>
        public long PlannedWorkload
        {
            get
            {
                return this._plannedWorkload;
            }
            set
            {
                if (this._plannedWorkload == value)
                    return;
                long oldValue = this._plannedWorkload;
                this._plannedWorkload = value;

                Validate();
                FirePropertyChanged("PlannedWorkload");
                FirePropertyChanged("Item[]");
            }
        }
        private long _plannedWorkload;

        /// <summary>
        /// Validate the PlannedWorkload for the RequirementsBacklogPackage.  
        /// The PlannedWorkload must be valid and never null.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string errorMessage = null;
            SetValidationError("PlannedWorkload", errorMessage);
        }
        #endregion Attributes


        #region Association _requirementBacklogPackageOnRequirementBacklogRequirementReference
        /// <Description>
        /// Read-only view of the _requirementReferences collection. Changes in _requirementReferences are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogRequirementReferenceViewModel> RequirementReferences { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogRequirementReferenceViewModel> _requirementReferences = new ViewModelCollection<RequirementsBacklogRequirementReferenceViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogRequirementReferenceViewModel, and adds it to the _requirementReferences collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogRequirementReferenceViewModel CreateItemInRequirementReferences(bool localInitialization)
        {
            // Same creation pattern as CreateItemInRequirements.
            RequirementsBacklogRequirementReferenceViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogRequirementReferenceViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogRequirementReferenceViewModel>(this, 0);
            }
            
            this._requirementReferences.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogRequirementReferenceViewModel from the _requirementReferences collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromRequirementReferences(RequirementsBacklogRequirementReferenceViewModel item)
        {
          this._requirementReferences.Remove(item);
        }
        private readonly ViewModelCollection<ViewModel> _requirementReferenceViewModels = new ViewModelCollection<ViewModel>();
        #endregion Association _requirementBacklogPackageOnRequirementBacklogRequirementReference

        #region Association _requirementBacklogPackageOnRequirementBacklogUseCaseReference
        /// <Description>
        /// Read-only view of the _useCaseReferences collection. Changes in _useCaseReferences are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogUseCaseReferenceViewModel> UseCaseReferences { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogUseCaseReferenceViewModel> _useCaseReferences = new ViewModelCollection<RequirementsBacklogUseCaseReferenceViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogUseCaseReferenceViewModel, and adds it to the _useCaseReferences collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogUseCaseReferenceViewModel CreateItemInUseCaseReferences(bool localInitialization)
        {
            // Same creation pattern as CreateItemInRequirements.
            RequirementsBacklogUseCaseReferenceViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogUseCaseReferenceViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogUseCaseReferenceViewModel>(this, 0);
            }
            
            this._useCaseReferences.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogUseCaseReferenceViewModel from the _useCaseReferences collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromUseCaseReferences(RequirementsBacklogUseCaseReferenceViewModel item)
        {
          this._useCaseReferences.Remove(item);
        }
        private readonly ViewModelCollection<ViewModel> _useCaseReferenceViewModels = new ViewModelCollection<ViewModel>();
        #endregion Association _requirementBacklogPackageOnRequirementBacklogUseCaseReference

        #region Association _requirementBacklogPackageToActivity
        /// <Description>
        /// Read-only view of the _activities collection. Changes in _activities are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogActivityViewModel> Activities { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogActivityViewModel> _activities = new ViewModelCollection<RequirementsBacklogActivityViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogActivityViewModel, and adds it to the _activities collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogActivityViewModel CreateItemInActivities(bool localInitialization)
        {
            // Same creation pattern as CreateItemInRequirements.
            RequirementsBacklogActivityViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogActivityViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogActivityViewModel>(this, 0);
            }
            
            this._activities.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogActivityViewModel from the _activities collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromActivities(RequirementsBacklogActivityViewModel item)
        {
          this._activities.Remove(item);
        }

        /// <summary>
        /// Validate the RequirementReferences for the RequirementsBacklogPackage.  
        /// The RequirementReferences must be valid and never null.
        /// </summary>
        private void ValidateRequirementReferences()
        {
            string errorMessage = null;
            SetValidationError("RequirementReferences", errorMessage);
        }
        /// <summary>
        /// Validate the UseCaseReferences for the RequirementsBacklogPackage.  
        /// The UseCaseReferences must be valid and never null.
        /// </summary>
        private void ValidateUseCaseReferences()
        {
            string errorMessage = null;
            SetValidationError("UseCaseReferences", errorMessage);
        }

        /// <summary>
        /// Validate the Activities for the RequirementsBacklogPackage.  
        /// The Activities must be valid and never null.
        /// </summary>
        private void ValidateActivities()
        {
            string errorMessage = null;
            SetValidationError("Activities", errorMessage);
        }
        #endregion Association _requirementBacklogPackageToActivity

        #region Attributes
        /// <Description>
        /// The SortExpressions for the RequirementsBacklogPackage.
        ///This Attribute must be filled in. <p>
        /// This attribute is transient, the ViewModel cannot be changed in the UI.
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public Dictionary<string, string> SortExpressions { get; set; }

        /// <summary>
        /// Validate the SortExpressions for the RequirementsBacklogPackage.  
        /// The SortExpressions must be valid and never null.
        /// </summary>
        private void ValidateSortExpressions()
        {
            string errorMessage = null;
            SetValidationError("SortExpressions", errorMessage);
        }
        #endregion Attributes


        #region Association _requirementsBacklogPackageToRequirementsBacklogPackageSettings
        /// <Description>
        /// Holds a reference to the view settings for the RequirementsBacklogPackage. must not be null.
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogPackageSettingsViewModel ViewSettings
        {
            get
            {
                return _viewSettings;
            }
            set
            {
                // The parent link is set here because settings may be assigned from outside
                // AddChild. A null value clears the reference without any further call on the old
                // settings.
                if (_viewSettings != value)
                {
                    _viewSettings = value;
                    if (_viewSettings != null)
                    {
                        _viewSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ViewSettings");
                }
            }
        }
        private RequirementsBacklogPackageSettingsViewModel _viewSettings;

        /// <summary>
        /// Validate the ViewSettings for the RequirementsBacklogPackage.  
        /// The ViewSettings must be valid and never null.
        /// </summary>
        private void ValidateViewSettings()
        {
            string errorMessage = null;
            SetValidationError("ViewSettings", errorMessage);
        }
        #endregion Association _requirementsBacklogPackageToRequirementsBacklogPackageSettings
        public bool ContainsRelatedItem
        {
            get
            {
                return this.containsRelatedItem;
            }
            set
            {
                if (this.containsRelatedItem == value)
                {
                    return;
                }
                this.containsRelatedItem = value;

                Validate();
                FirePropertyChanged("ContainsRelatedItem");
            }
        }
        private bool containsRelatedItem;

        private void ValidateContainsRelatedItem()
        {
            string errorMessage = null;
            SetValidationError("ContainsRelatedItem", errorMessage);
        }
        /// <summary>
        /// Widths come from ViewSettings. A null ViewSettings is passed to the handler as it is.
        /// </summary>
        public Dictionary<string, double?> GetColumnWidths()
        {
            return BacklogGridSettingsHandler.GetColumnWidths(this.ViewSettings);
        }

        public void SetColumnWidth(double columnWidth, string columnKey)
        {
            // The parent ViewModel is passed along with ViewSettings, so the width is stored with
            // the help of this package's parent rather than the package alone.
            BacklogGridSettingsHandler.SetColumnWidth(this.ParentViewModel, this.ViewSettings, columnWidth, columnKey);
        }

        #region Attributes

        /// <Description>
        /// The accumulated workload for the RequirementsBacklogPackage
        /// </Description>
        public long AccumulatedWorkload
        {
            get
            {
                return this._accumulatedWorkload;
            }
            set
            {
                if (this._accumulatedWorkload == value)
                    return;
                long oldValue = this._accumulatedWorkload;
                this._accumulatedWorkload = value;

                Validate();
                FirePropertyChanged("AccumulatedWorkload");
                FirePropertyChanged("Item[]");
            }
        }
        private long _accumulatedWorkload;

        /// <summary>
        /// Validate the AccumulatedWorkload for the RequirementsBacklogPackage.  
        /// The AccumulatedWorkload must be valid and never null.
        /// </summary>
        private void ValidateAccumulatedWorkload()
        {
            string errorMessage = null;
            SetValidationError("AccumulatedWorkload", errorMessage);
        }
        #endregion Attributes

        #region Attributes

        /// <Description>
        /// The variation configuration from hierarchy ids for the RequirementsBacklogPackage
        /// </Description>
        public List<EntityId> VariationConfigurationFromHierarchyIds
        {
            get
            {
                return this._variationConfigurationFromHierarchyIds;
            }
            set
            {
                // The check is by reference. A list whose items were changed in place does not
                // raise notifications; only assigning a different list does.
                if (this._variationConfigurationFromHierarchyIds == value)
                    return;
                var oldValue = this._variationConfigurationFromHierarchyIds;
                this._variationConfigurationFromHierarchyIds = value;

                Validate();
                FirePropertyChanged("VariationConfigurationFromHierarchyIds");
                FirePropertyChanged("Item[]");
            }
        }
        private List<EntityId> _variationConfigurationFromHierarchyIds;

        /// <summary>
        /// Validate the VariationConfigurationFromHierarchyIds for the RequirementsBacklogPackage.  
        /// The VariationConfigurationFromHierarchyIds must be valid and never null.
        /// </summary>
        private void ValidateVariationConfigurationFromHierarchyIds()
        {
            string errorMessage = null;
            SetValidationError("VariationConfigurationFromHierarchyIds", errorMessage);
        }
        #endregion Attributes

        #region Attributes

        /// <Description>
        /// The variation asset from hierarchy ids for the RequirementsBacklogPackage
        /// </Description>
        public List<EntityId> VariationAssetFromHierarchyIds
        {
            get
            {
                return this._variationAssetFromHierarchyIds;
            }
            set
            {
                // The check is by reference. A list whose items were changed in place does not
                // raise notifications; only assigning a different list does.
                if (this._variationAssetFromHierarchyIds == value)
                    return;
                var oldValue = this._variationAssetFromHierarchyIds;
                this._variationAssetFromHierarchyIds = value;

                Validate();
                FirePropertyChanged("VariationAssetFromHierarchyIds");
                FirePropertyChanged("Item[]");
            }
        }
        private List<EntityId> _variationAssetFromHierarchyIds;

        /// <summary>
        /// Validate the VariationAssetFromHierarchyIds for the RequirementsBacklogPackage.  
        /// The VariationAssetFromHierarchyIds must be valid and never null.
        /// </summary>
        private void ValidateVariationAssetFromHierarchyIds()
        {
            string errorMessage = null;
            SetValidationError("VariationAssetFromHierarchyIds", errorMessage);
        }
        #endregion Attributes
        public bool HasNotValidConfiguration
        {
            get
            {
                return this.hasNotValidConfiguration;
            }
            set
            {
                if (this.hasNotValidConfiguration == value)
                {
                    return;
                }
                this.hasNotValidConfiguration = value;

                Validate();
                FirePropertyChanged("HasNotValidConfiguration");
            }
        }
        private bool hasNotValidConfiguration;

        private void ValidateHasNotValidConfiguration()
        {
            string errorMessage = null;
            SetValidationError("HasNotValidConfiguration", errorMessage);
        }
        #region Attributes

        /// <Description>
        /// The time stamp of the last change
        /// </Description>
        public DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            internal set
            {
                // No Validate here, unlike the public setters. TimeStamp is only set while loading
                // from ViewData.
                if (this._timeStamp == value)
                    return;
                DateTime oldValue = this._timeStamp;
                this._timeStamp = value;

                FirePropertyChanged("TimeStamp");
                FirePropertyChanged("Item[]");
            }
        }
        private DateTime _timeStamp;

        /// <summary>
        /// Validate the TimeStamp for the RequirementsBacklogPackage.  
        /// The TimeStamp must be valid and never null.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string errorMessage = null;
            SetValidationError("TimeStamp", errorMessage);
        }
        #endregion Attributes

        #region Attributes
        public EntityId ProjectId
        {
            get
            {
                return this._projectId;
            }
            set
            {
                EntityId oldValue = this._projectId;
                this._projectId = value;

                Validate();
                // Same pattern as StereoTypeId: the value is stored unconditionally and the
                // specific notification is suppressed when only the version differs.
                if ((oldValue == null && this._projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectId)))
                    FirePropertyChanged("ProjectId");
                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _projectId;

        /// <summary>
        /// Validate the ProjectId for the RequirementsBacklogPackage.  
        /// The ProjectId must be valid and never null.
        /// </summary>
        private void ValidateProjectId()
        {
            string errorMessage = null;
            SetValidationError("ProjectId", errorMessage);
        }
        #endregion Attributes

        #region Attributes
        public string ProjectName
        {
            get
            {
                return this._projectName;
            }
            set
            {
                if (this._projectName == value)
                    return;
                string oldValue = this._projectName;
                this._projectName = value;

                // Raised before the ProjectName change itself, because the header caption falls
                // back to ProjectName.
                FirePropertyChanged(nameof(ProjectHeaderCaption));
                Validate();
                FirePropertyChanged("ProjectName");
                FirePropertyChanged("Item[]");
            }
        }
        private string _projectName;

        /// <summary>
        /// Validate the ProjectName for the RequirementsBacklogPackage.  
        /// The ProjectName must be valid and never null.
        /// </summary>
        private void ValidateProjectName()
        {
            string errorMessage = null;
            SetValidationError("ProjectName", errorMessage);
        }
        #endregion Attributes

        public string ProjectHeaderCaption
        {
            get
            {
                // The caption is null while the package belongs to the current session context, so
                // the project name is only shown for packages from another context.
                return CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(EntityId) ? null : ProjectName;
            }
        }
        #region Association _requirementBacklogPackageonRequirementBacklogAvailableForm
        /// <Description>
        /// Read-only view of the _availableFormsForCreate collection. Changes in _availableFormsForCreate are immediately reflected here.
        /// </Description>
        public ReadOnlyObservableCollection<RequirementsBacklogAvailableFormViewModel> AvailableFormsForCreate { get; private set; }
        private readonly ViewModelCollection<RequirementsBacklogAvailableFormViewModel> _availableFormsForCreate = new ViewModelCollection<RequirementsBacklogAvailableFormViewModel>();

        /// <Description>
        /// Creates a new instance of RequirementsBacklogAvailableFormViewModel, and adds it to the _availableFormsForCreate collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public RequirementsBacklogAvailableFormViewModel CreateItemInAvailableFormsForCreate(bool localInitialization)
        {
            // Same creation pattern as CreateItemInRequirements. Commands for a newly added form
            // only appear after InitFormCommandsForCreate runs again during the next
            // CopyFromViewData.
            RequirementsBacklogAvailableFormViewModel item;
            
            if(localInitialization)
            {
                item = new RequirementsBacklogAvailableFormViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementsBacklogAvailableFormViewModel>(this, 0);
            }
            
            this._availableFormsForCreate.Add(this, item);
            return item;
        }

        /// <Description>
        /// Removes an instance of RequirementsBacklogAvailableFormViewModel from the _availableFormsForCreate collection. <p>
        /// 
        /// BusinessRules: <P> [NameBR] </P> 
        /// </Description>
        public void RemoveItemFromAvailableFormsForCreate(RequirementsBacklogAvailableFormViewModel item)
        {
          this._availableFormsForCreate.Remove(item);
        }

        /// <summary>
        /// Validate the AvailableFormsForCreate for the RequirementsBacklogPackage.  
        /// The AvailableFormsForCreate must be valid and never null.
        /// </summary>
        private void ValidateAvailableFormsForCreate()
        {
            string errorMessage = null;
            SetValidationError("AvailableFormsForCreate", errorMessage);
        }
        #endregion Association _requirementBacklogPackageonRequirementBacklogAvailableForm

        #region Attributes
        public bool CanNavigateToOtherViews
        {
            get
            {
                return this._canNavigateToOtherViews;
            }
            set
            {
                if (this._canNavigateToOtherViews == value)
                    return;
                bool oldValue = this._canNavigateToOtherViews;
                this._canNavigateToOtherViews = value;

                Validate();
                FirePropertyChanged("CanNavigateToOtherViews");
                FirePropertyChanged("Item[]");
            }
        }
        private bool _canNavigateToOtherViews;

        /// <summary>
        /// Validate the FormCommandsForCreate for the RequirementsBacklogPackage.  
        /// The FormCommandsForCreate must be valid and never null.
        /// </summary>
        private void ValidateFormCommandsForCreate()
        {
            string errorMessage = null;
            SetValidationError("FormCommandsForCreate", errorMessage);
        }

        /// <summary>
        /// Validate the CanNavigateToOtherViews for the RequirementsBacklogPackage.  
        /// The CanNavigateToOtherViews must be valid and never null.
        /// </summary>
        private void ValidateCanNavigateToOtherViews()
        {
            string errorMessage = null;
            SetValidationError("CanNavigateToOtherViews", errorMessage);
        }
        #endregion Attributes


    }
#endregion RequirementsBacklogPackageViewModel

}
