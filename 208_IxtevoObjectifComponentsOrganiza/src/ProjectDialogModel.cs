/*
 * Backs the project settings dialog: CopyFromViewData fills bindable properties and child
 * view-model collections from a ProjectDialogData, the dialog edits them, and CopyToViewData
 * writes the editable part back. Most setters store the new value, rerun Validate and then raise a
 * change notification, and Validate sets one validation entry per property. Budgets, cost
 * categories and hourly rates are checked on their own: collection-change handlers and
 * item-property observers rerun BudgetService, CostCategoryService or HourlyRateService and keep a
 * separate error entry and an AreValid flag. Each collection is private behind a read-only
 * wrapper, so items enter through the CreateItemIn/RemoveItemFrom pairs or AddChild. Cost-category
 * and hourly-rate handlers are attached only inside CopyFromViewData, so that load has to happen
 * before edits to those lists are tracked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with ProjectDialogData, the type that both
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ProjectDialogData))]
    public class ProjectDialogModel : ValidatingViewModel, IViewModelWithHourlyRateDefinition
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _hourlyRatesAreValid;
        private bool _costCategoriesAreValid;
        private bool _budgetsAreValid;
        private double _budgetSum;
        /// <summary>
        /// Public list of composite property names, filled by InitSubReferences with the single
        /// entry "SubReferences".
        /// </summary>
        public List<string> SubReferencesListNames;
        private ViewModel _selectedProjectReference;
        private ObservableCompositeList _subReferences;
        private ElementVariationConfigurationViewModel _elementVariationConfiguration;
        private ProjectDialogResourceRequestViewModel _selectedResourceRequest;
        private EntityId _geographicalRegionId;
        private string _shortName;
        private string _note;
        private string _tabPositionSettings;
        private SchedulingDirection _schedulingDirection;
        private ActivityCalculationMode _defaultActivityCalculationMode;
        private ActivitySchedulingKind _defaultActivitySchedulingKind;
        private ElementStateViewModel _element;
        private bool _isTutorial;
        private bool _isTemplate;
        private bool _isReadOnly;
        /// <summary>
        /// Snapshot of the tutorial flag as it was loaded, set only in CopyFromViewData, so later
        /// edits to IsTutorial leave it unchanged.
        /// </summary>
        private bool _isTutorialOriginalValue;
        private bool _isOrganisationParent;
        private bool _isPublic;
        private DateTime _defaultWorkingDayStartTime;
        private DateTime _defaultWorkingDayEndTime;
        private long _defaultWorkingTimePerDay;
        private string _currencyUnit;
        private CostCategoryViewModel _selectedCostCategory;
        private HourlyRateViewModel _selectedHourlyRate;
        private ProjectBudgetViewModel _selectedBudget;
        private ProjectStatusKind _projectStatus;
        private string _sourceTemplateName;
        private string _sourceTemplateRevisionDescription;
        private DateTime? _sourceTemplateRevisionDateTime;
        private long? _customColor;
        private ParentActivityProgressCalculationKind _parentActivityProgressCalculation;
        private bool _checkInOfficeDocumentsOnDocumentClose;
        private string _defaultFontName;
        private double? _defaultFontSize;
        private IcsFileSettingsViewModel _icsFileSettingsView;
        private bool _deleteProtectionDisabled;
        private bool? _gridPagingIsEnabled;
        private long? _gridPagingDefaultSize;
        /// <summary>
        /// Last non-null page size seen by GridPagingDefaultSize. It starts at 0, meaning nothing
        /// remembered, so the first time paging is enabled the size falls back to 50.
        /// </summary>
        private long _lastGridPagingDefaultSize;
        private TreeViewSortCriteria _subReferencesSortCriteria = TreeViewSortCriteria.Name;
        private readonly ViewModelCollection<ProjectDialogResourceRequestViewModel> _resourceRequests = new ViewModelCollection<ProjectDialogResourceRequestViewModel>();
        private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions = new ViewModelCollection<GeographicalRegionViewModel>();
        private readonly ViewModelCollection<RemoteProjectViewModel> _remoteProjectReferences = new ViewModelCollection<RemoteProjectViewModel>();
        private readonly ViewModelCollection<ProjectReferenceViewModel> _projectReferences = new ViewModelCollection<ProjectReferenceViewModel>();
        private readonly ViewModelCollection<CostCategoryViewModel> _costCategories = new ViewModelCollection<CostCategoryViewModel>();
        /// <summary>
        /// Typed as plain ViewModel, so the list can hold any view model. The CurrencyUnit setter
        /// and the loop in CopyFromViewData cast every entry to HourlyRateViewModel, and any other
        /// type there throws InvalidCastException.
        /// </summary>
        private ViewModelCollection<ViewModel> _hourlyRates = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ProjectBudgetViewModel> _budgets = new ViewModelCollection<ProjectBudgetViewModel>();
        /// <summary>
        /// Placeholder region entry created in CopyFromViewData. Holding the reference lets the
        /// next load remove it before copying and lets CopyToViewData filter it out.
        /// </summary>
        private GeographicalRegionViewModel _emptyGeographicalRegion;

        /// <summary>
        /// Wraps each private collection, hooks up budget tracking and registers the child
        /// collections. Handlers for cost categories and hourly rates are attached later in
        /// CopyFromViewData.
        /// </summary>
        public ProjectDialogModel()
        {
            // ReadOnlyObservableCollection wraps the live list instead of copying it, so items
            // added to the private list appear in the public property and raise notifications,
            // while outside code cannot add or remove through it.
            ResourceRequests = new ReadOnlyObservableCollection<ProjectDialogResourceRequestViewModel>(_resourceRequests);
            AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);
            RemoteProjectReferences = new ReadOnlyObservableCollection<RemoteProjectViewModel>(_remoteProjectReferences);
            ProjectReferences = new ReadOnlyObservableCollection<ProjectReferenceViewModel>(_projectReferences);
            CostCategories = new ReadOnlyObservableCollection<CostCategoryViewModel>(_costCategories);
            Budgets = new ReadOnlyObservableCollection<ProjectBudgetViewModel>(_budgets);
            HourlyRates = new ReadOnlyObservableCollection<ViewModel>(_hourlyRates);
            // Both flags start true so an unloaded dialog does not report these lists as invalid.
            // BudgetsAreValid has no such start value and stays false until HandleBudgetChange
            // first runs.
            HourlyRatesAreValid = true;
            CostCategoriesAreValid = true;
            
            // Builds the composite over the project and remote reference lists; the field
            // initializers have already created both lists by the time the constructor body runs.
            InitSubReferences();

            // Budget handlers go on here and not in CopyFromViewData, so budgets copied in during
            // a load already pass through BudgetsCollectionChanged.
            _budgets.CollectionChanged += BudgetsCollectionChanged;
            // Date edits on any budget rerun the full overlap and range check with a Budgets
            // notification. Amount edits only recompute the total; for example amounts 1000 and
            // 2500 give BudgetSum 3500. Adding or removing a budget does not recompute the sum.
            _budgets.Observe(this, (sender, e) => HandleBudgetChange(), "ValidFrom", "ValidTo");
            _budgets.Observe(this, (sender, e) => BudgetSum = _budgets.Sum(c => c.Budget), "Budget");

            ObserveChildren(_resourceRequests);
            ObserveChildren(_remoteProjectReferences);
            ObserveChildren(_projectReferences);
            ObserveChildren(_costCategories);
            ObserveChildren(_budgets);
            ObserveChildren(_hourlyRates);
        }

        /// <summary>
        /// Runs when an hourly rate's ValidFromDate or ValidToDate changes (observer set up in
        /// CopyFromViewData) and hands the whole list to HourlyRateService for checking.
        /// </summary>
        private void HandleHourlyRatesChange()
        {
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);
        }

        /// <summary>
        /// Forwards add, remove and other list changes on the hourly rates to HourlyRateService,
        /// along with the project's current CurrencyUnit.
        /// </summary>
        private void HourlyRatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HourlyRateService.HourlyRatesCollectionChanged(this, _hourlyRates, e, CurrencyUnit);
        }

        /// <summary>
        /// On an add, the last of the new items becomes the selection, so a freshly created
        /// category is selected in the dialog. A Move only reorders the list and skips validation.
        /// Other actions revalidate with false, so no sort happens while the collection is raising
        /// this event.
        /// </summary>
        private void CostCategoriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ( e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                if (e.NewItems[e.NewItems.Count - 1] is CostCategoryViewModel costCategory)
                {
                    SelectedCostCategory = costCategory;
                }
            }

            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                HandleCostCategoriesChange(false);
            }
        }
        
        /// <summary>
        /// Mirrors the cost-category handler: a newly added budget gets the project currency and
        /// becomes the selection. Every action except Move revalidates, passing false so no Budgets
        /// notification is raised from inside the collection event.
        /// </summary>
        private void BudgetsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ( e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                if (e.NewItems[e.NewItems.Count - 1] is ProjectBudgetViewModel budget)
                {
                    budget.ProjectCurrencyUnit = ProjectCurrencyUnit;
                    SelectedBudget = budget;
                }
            }

            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                HandleBudgetChange(false);
            }
        }

        /// <summary>
        /// Not set anywhere in this class except the constructor. ValidateHourlyRatesAreValid turns
        /// a false value into a localized error on the next Validate run. The setter only notifies
        /// when the value actually changes.
        /// </summary>
        public bool HourlyRatesAreValid
        {
            get => _hourlyRatesAreValid;

            set
            {
                if (_hourlyRatesAreValid != value)
                {
                    _hourlyRatesAreValid = value;

                    FirePropertyChanged("HourlyRatesAreValid");
                }
            }
        }
        
        /// <summary>
        /// Sorts the categories by name when called with true, then checks all categories through
        /// CostCategoryService and records the result both in CostCategoriesAreValid and as a
        /// validation error.
        /// </summary>
        private void HandleCostCategoriesChange(bool firePropertyChanged = true)
        {
            if (firePropertyChanged)
            {
                // Sorting happens only on the true path, which is the Name observer and the load,
                // never from inside CollectionChanged. A null item compares by a null name.
                _costCategories.Sort((x, y) => new NaturalSortComparer().Compare(x?.Name, y?.Name));
            }
            
            CostCategoriesAreValid = CostCategoryService.CostCategoriesAndSelfAreValid(CostCategories);

            string message = null;
            if ( !CostCategoriesAreValid)
            {
                message = "CostCategories invalid";
            }

            // The error is stored under the method's own name rather than a property name.
            // Validate never touches that key, so a cost-category error survives later property
            // edits and is only cleared here when the categories pass again.
            SetValidationError(nameof(HandleCostCategoriesChange), message);
        }
        
        public bool CostCategoriesAreValid
        {
            get => _costCategoriesAreValid;

            set
            {
                if (_costCategoriesAreValid != value)
                {
                    _costCategoriesAreValid = value;

                    FirePropertyChanged("CostCategoriesAreValid");
                }
            }
        }

        /// <summary>
        /// Checks every budget's date range, looks for overlapping intervals and scans for items
        /// whose IsValid is false. The combined result goes into BudgetsAreValid and a validation
        /// error stored under this method's name.
        /// </summary>
        private void HandleBudgetChange(bool firePropertyChanged = true)
        {
            if (firePropertyChanged)
            {
                FirePropertyChanged(nameof(Budgets));
            }
            
            // Each budget is checked against an unbounded window from DateTime.MinValue to
            // DateTime.MaxValue, so no outer project range constrains the budgets here.
            BudgetService.ValidateTimeRanges(_budgets, DateTime.MinValue, DateTime.MaxValue);
            var overlapping = BudgetService.AreBudgetIntervalsOverlapping(_budgets);
            var hasInvalid = _budgets.Any(b => !b.IsValid);
            
            BudgetsAreValid = !overlapping && !hasInvalid;
            string message = null;
            if ( !BudgetsAreValid)
            {
                // Overlap takes priority in the message: if intervals overlap and a budget is also
                // invalid, only the overlap reason is shown. The final text is the localized
                // prefix, a space, the reason and a period.
                var reason = overlapping
                    ? LocalizationService.Localize("BudgetEditor_Overlap_Error")
                    : LocalizationService.Localize("Budget_Date_Validation_Error");

                message = $"{LocalizationService.Localize("BudgetEditor_InValid_Error")} {reason}.";
            }

            SetValidationError(nameof(HandleBudgetChange), message);
        }

        /// <summary>
        /// Starts false, because the constructor never sets it, and changes only through
        /// HandleBudgetChange.
        /// </summary>
        public bool BudgetsAreValid
        {
            get => _budgetsAreValid;

            set
            {
                if (_budgetsAreValid != value)
                {
                    _budgetsAreValid = value;

                    FirePropertyChanged("BudgetsAreValid");
                }
            }
        }

        /// <summary>
        /// Compared with exact double equality. It is set only by the Budget-property observer in
        /// the constructor.
        /// </summary>
        public double BudgetSum
        {
            get => _budgetSum;
            set
            {
                if (_budgetSum != value)
                {
                    _budgetSum = value;

                    FirePropertyChanged("BudgetSum");
                }
            }
        }

        public ViewModel SelectedProjectReference
        {
            get => _selectedProjectReference;
            set
            {
                if (_selectedProjectReference != value)
                {
                    _selectedProjectReference = value;

                    FirePropertyChanged("SelectedGoal", false);
                }
            }
        }

        /// <summary>
        /// Validate runs before the notification, so a listener reacting to Name already sees the
        /// updated error. A null or empty name yields the localized empty-name error from
        /// ValidateName.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Loaded in CopyFromViewData but never written back in CopyToViewData. The internal setter
        /// skips Validate.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Looks up the cached stereotype hierarchy, a '|'-separated string, and returns the label
        /// to localize: the first part that is "Program" or "Portfolio", otherwise the last part.
        /// It returns null when no stereotype is set.
        /// </summary>
        public string StereoTypeHierarchyToLocalize
        {
            get
            {
                if (_stereoTypeId == null)
                    return null;

                string hierarchy;

                // A revision id is looked up through its OriginalId, so every revision of a
                // stereotype shares one cached hierarchy.
                if (_stereoTypeId is RevisionEntityId revisionId)
                {
                    hierarchy = ApplicationService.WorkspaceMenu
                        .GetStereoTypeHierarchyFromCache(revisionId.OriginalId);
                }
                else
                {
                    hierarchy = ApplicationService.WorkspaceMenu
                        .GetStereoTypeHierarchyFromCache(_stereoTypeId.Id);
                }

                // An empty or missing cache entry is treated as the plain hierarchy "Project".
                if (string.IsNullOrEmpty(hierarchy))
                    hierarchy = "Project";

                // Example: "Project|Program|Custom" returns "Program" because a special name wins
                // wherever it appears, while "Project|Custom" returns the last part, "Custom".
                var speciallyTreatedStereoTypes = new[] { "Program", "Portfolio" };
                var parts = hierarchy.Split('|');

                return parts.FirstOrDefault(s => speciallyTreatedStereoTypes.Contains(s))
                       ?? parts.Last();
            }
        }
        
        /// <summary>
        /// Unlike most setters, this one always assigns and revalidates, even when the same value
        /// is set again. The hierarchy label is refreshed on every assignment.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                FirePropertyChanged("StereoTypeHierarchyToLocalize");
                Validate();

                // StereoTypeId is announced when a value appears where there was none, or when the
                // new id differs from the old one while ignoring version, so a new revision of the
                // same stereotype raises no StereoTypeId notification.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Single bindable list for the tree, showing project references followed by remote project
        /// references.
        /// </summary>
        public ObservableCompositeList SubReferences
        {
            get { return _subReferences; }
        }
        
    
        
        /// <summary>
        /// Called once from the constructor. Both source lists are registered with the composite,
        /// so later changes to either list show through it.
        /// </summary>
        private void InitSubReferences()
        {
            _subReferences = new ObservableCompositeList();
            _subReferences.AddList(_projectReferences);
            _subReferences.AddList(_remoteProjectReferences);
            SubReferencesListNames = new List<string>() { nameof(SubReferences) };
        }

       

        /// <summary>
        /// Starts at Name. The setter notifies but does not run Validate.
        /// </summary>
        public TreeViewSortCriteria SubReferencesSortCriteria
        {
            get => _subReferencesSortCriteria;
            set
            {
                if (_subReferencesSortCriteria != value)
                {
                    _subReferencesSortCriteria = value;

                    FirePropertyChanged("SubReferencesSortCriteria");
                }
            }
        }

        /// <summary>
        /// Reruns every per-property check in a fixed order. Only ValidateName and
        /// ValidateHourlyRatesAreValid can produce a message; the others pass null. The budget and
        /// cost-category errors live under separate keys and are not touched here.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateElementVariationConfiguration();
            ValidateResourceRequests();
            ValidateSelectedResourceRequest();
            ValidateGeographicalRegionId();
            ValidateAllAvailableGeographicalRegions();
            ValidateShortName();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidateSchedulingDirection();
            ValidateDefaultActivityCalculationMode();
            ValidateDefaultActivitySchedulingKind();
            ValidateElement();
            ValidateIsTutorial();
            ValidateIsTemplate();
            ValidateIsReadOnly();
            ValidateIsTutorialOriginalValue();
            ValidateIsPublic();
            ValidateRemoteProjectReferences();
            ValidateProjectReferences();
            ValidateSelectedProjectReference();
            ValidateSubReferencesSortCriteria();
            ValidateIsOrganisationParent();
            ValidateDefaultWorkingDayStartTime();
            ValidateDefaultWorkingDayEndTime();
            ValidateDefaultWorkingTimePerDay();
            ValidateCurrencyUnit();
            ValidateCostCategories();
            ValidateHourlyRates();
            ValidateSelectedCostCategory();
            ValidateHourlyRatesAreValid();
            ValidateCostCategoriesAreValid();
            ValidateSelectedHourlyRate();
            ValidateProjectStatus();
            ValidateOldProjectStatus();
            ValidateBudgets();
            ValidateBudgetsAreValid();
            ValidateBudgetSum();
            ValidateSelectedBudget();
            ValidateSourceTemplateName();
            ValidateSourceTemplateRevisionDescription();
            ValidateSourceTemplateRevisionDateTime();
            ValidateCustomColor();
            ValidateParentActivityProgressCalculation();
            ValidateCheckInOfficeDocumentsOnDocumentClose();
            ValidateDefaultFontName();
            ValidateDefaultFontSize();
            ValidateDefaultFontSizeAsString();
            ValidateIcsFileSettingsView();
            ValidateDeleteProtectionDisabled();
            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingKind();
        }

        /// <summary>
        /// Null and empty both fail, but a whitespace-only name passes this check.
        /// </summary>
        private void ValidateName()
        {
            string message = null;
            if ( string.IsNullOrEmpty(_name))
            {
                message = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }
            SetValidationError("Name", message);
        }

        /// <summary>
        /// Like most Validate methods in this class, it passes a null message, so this property's
        /// validation entry is always empty.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            var message = (string)null;
            SetValidationError("StereoTypeName", message);
        }

        private void ValidateStereoTypeId()
        {
            var message = (string)null;
            SetValidationError("StereoTypeId", message);
        }

        /// <summary>
        /// Loads the dialog state from the data object. The order matters: scalar values first,
        /// then children, then change tracking is wired, defaults are selected, and dirty flags are
        /// cleared last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The hard cast throws InvalidCastException if anything other than ProjectDialogData
            // is passed.
            var data = (ProjectDialogData) viewData;
            // Each of these setters runs Validate when the value changes, so loading reruns the
            // full validation many times. The closing IsDirty reset discards any dirty state the
            // setters cause.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            GeographicalRegionId = data.GeographicalRegionId;
            ShortName = data.ShortName;
            Note = data.Note;
            TabPositionSettings = data.TabPositionSettings;
            SchedulingDirection = data.SchedulingDirection;
            DefaultActivityCalculationMode = data.DefaultActivityCalculationMode;
            DefaultActivitySchedulingKind = data.DefaultActivitySchedulingKind;
            IsTutorial = data.IsTutorial;
            IsTemplate = data.IsTemplate;
            IsPublic = data.IsPublic;
            DefaultWorkingDayStartTime = data.DefaultWorkingDayStartTime;
            DefaultWorkingDayEndTime = data.DefaultWorkingDayEndTime;
            DefaultWorkingTimePerDay = data.DefaultWorkingTimePerDay;
            CurrencyUnit = data.CurrencyUnit;
            ProjectStatus = data.ProjectStatus;
            SourceTemplateName = data.SourceTemplateName;
            SourceTemplateRevisionDescription = data.SourceTemplateRevisionDescription;
            SourceTemplateRevisionDateTime = data.SourceTemplateRevisionDateTime;
            CustomColor = data.CustomColor;
            ParentActivityProgressCalculation = data.ParentActivityProgressCalculation;
            CheckInOfficeDocumentsOnDocumentClose = data.CheckInOfficeDocumentsOnDocumentClose;
            DefaultFontName = data.DefaultFontName;
            DefaultFontSize = data.DefaultFontSize;
            DeleteProtectionDisabled = data.DeleteProtectionDisabled;
            GridPagingIsEnabled = data.GridPagingIsEnabled;
            GridPagingDefaultSize = data.GridPagingDefaultSize;
            // Nested models come from ViewModelFactory.GetOrCreate with this model as owner. A
            // null in the data clears the property so no earlier child stays attached.
            if (data.ElementVariationConfiguration != null) ElementVariationConfiguration = ViewModelFactory.GetOrCreate<ElementVariationConfigurationViewModel>(this, data.ElementVariationConfiguration);
            else ElementVariationConfiguration = null;
            _resourceRequests.CopyFromViewDataCollection(this, data.ResourceRequests);
            // The placeholder from the previous load is removed before the copy, so the copy only
            // deals with regions that come from the data.
            if (_emptyGeographicalRegion != null)
                _allAvailableGeographicalRegions.Remove(_emptyGeographicalRegion);
            _allAvailableGeographicalRegions.CopyFromViewDataCollection(this, data.AllAvailableGeographicalRegions);
            if (data.Element != null) Element = ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element);
            else Element = null;
            _remoteProjectReferences.CopyFromViewDataCollection(this, data.RemoteProjectReferences);
            _projectReferences.CopyFromViewDataCollection(this, data.ProjectReferences);
            _costCategories.CopyFromViewDataCollection(this, data.CostCategories);
            _budgets.CopyFromViewDataCollection(this, data.Budgets);
            if (data.IcsFileSettingsView != null) IcsFileSettingsView = ViewModelFactory.GetOrCreate<IcsFileSettingsViewModel>(this, data.IcsFileSettingsView);
            else IcsFileSettingsView = null;
            
            // The rates are copied before the handlers are attached, so the copy itself triggers
            // none of them. The service is then called once explicitly to check the loaded list.
            _hourlyRates.CopyFromViewDataCollection(this, data.HourlyRates);
            _hourlyRates.CollectionChanged += HourlyRatesCollectionChanged;
            _hourlyRates.Observe(this, (sender, e) => HandleHourlyRatesChange(), "ValidFromDate", "ValidToDate");
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);
            
            // Same pattern as the hourly rates. The closing call uses the default true, so the
            // loaded categories are sorted by name and checked once.
            _costCategories.CollectionChanged += CostCategoriesCollectionChanged;
            _costCategories.Observe(this, (sender, e) => HandleCostCategoriesChange(), nameof(CostCategoryViewModel.Name));
            HandleCostCategoriesChange();
            
            // True whenever the workspace reports an active organization, and false otherwise.
            var activeOrganization = WorkspaceService.GetActiveOrganization();
            IsOrganisationParent = activeOrganization != null;

            // Taken from the data rather than from IsTutorial, although both hold the same value
            // right after loading.
            IsTutorialOriginalValue = data.IsTutorial;

            // The "uninitialized" region entry is appended after the regions are copied from the
            // data, so it is always the last item in the list. It replaces the entry added by the
            // previous call.
            var emptyGeographicalRegion = CreateItemInAllAvailableGeographicalRegions(true);
            emptyGeographicalRegion.Name = LocalizationService.Localize("GeographicalRegion_Uninitialized");
            // The placeholder is appended after the copied regions, so it sits at the end of the
            // list.
            _emptyGeographicalRegion = emptyGeographicalRegion;

            // Because the categories were just sorted, this selects the category whose name comes
            // first.
            if ( _costCategories.Count > 0 )
            {
                SelectedCostCategory = _costCategories[0];
            }

            //select the first hourly rate that is valid for today
            var now = DateTime.Now.Date;
            // Only the date part of now is compared, and a missing bound counts as open. For
            // example, a rate with no ValidFromDate and a ValidToDate of yesterday is skipped,
            // while one with both bounds empty matches. If none match, the first rate is used;
            // with no rates, the selection is left as it is.
            var selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault(h =>
                h.ValidFromDate.GetValueOrDefault(DateTime.MinValue) <= now
                && h.ValidToDate.GetValueOrDefault(DateTime.MaxValue) >= now);
            if (selectedHourlyRate == null)
            {
                selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault();
            }
            
            if (selectedHourlyRate != null)
            {
                SelectedHourlyRate = selectedHourlyRate;
            }
            
            
            // Stamping the currency marks the items as changed, so each one's dirty flag is reset
            // straight afterwards.
            foreach (HourlyRateViewModel hourlyRate in _hourlyRates)
            {
                hourlyRate.ProjectCurrencyUnit = CurrencyUnit;
                hourlyRate.IsDirty = false;
            }

            foreach (var projectBudgetViewModel in _budgets)
            {
                projectBudgetViewModel.ProjectCurrencyUnit = CurrencyUnit;
                projectBudgetViewModel.IsDirty = false;
            }

            // Records the status as loaded, so later code can compare it against edits. The setter
            // is public, so it can be changed from outside as well.
            OldProjectStatus = ProjectStatus;
            
            // Cleared last so the many setter calls above do not leave the dialog looking edited
            // before the user has changed anything.
            IsDirty = false;
        }

        /// <summary>
        /// Writes the editable state back into the data object. StereoTypeName, the source-template
        /// fields, IsTemplate, IsReadOnly and the selections are loaded but not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectDialogData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.GeographicalRegionId = GeographicalRegionId;
            data.ShortName = ShortName;
            data.Note = Note;
            data.SchedulingDirection = SchedulingDirection;
            data.DefaultActivityCalculationMode = DefaultActivityCalculationMode;
            data.DefaultActivitySchedulingKind = DefaultActivitySchedulingKind;
            data.IsPublic = IsPublic;
            data.DefaultWorkingDayStartTime = DefaultWorkingDayStartTime;
            data.DefaultWorkingDayEndTime = DefaultWorkingDayEndTime;
            data.DefaultWorkingTimePerDay = DefaultWorkingTimePerDay;
            data.CurrencyUnit = CurrencyUnit;
            data.ProjectStatus = ProjectStatus;
            data.CustomColor = CustomColor;
            data.ParentActivityProgressCalculation = ParentActivityProgressCalculation;
            data.CheckInOfficeDocumentsOnDocumentClose = CheckInOfficeDocumentsOnDocumentClose;
            data.DefaultFontName = DefaultFontName;
            data.DefaultFontSize = DefaultFontSize;
            data.DeleteProtectionDisabled = DeleteProtectionDisabled;
            data.GridPagingIsEnabled = GridPagingIsEnabled;
            data.GridPagingDefaultSize = GridPagingDefaultSize;
            data.ElementVariationConfiguration = ElementVariationConfiguration == null ? null : ElementVariationConfiguration.GetViewData<ElementVariationConfigurationViewData>();
            data.ResourceRequests = _resourceRequests.GetViewDataCollection<ProjectDialogResourceRequestViewData>();
            // The local "uninitialized" region entry is left out of the region list written back.
            data.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>(vm => vm != _emptyGeographicalRegion);
            data.Element = Element == null ? null : Element.GetViewData<ElementStateViewData>();
            data.RemoteProjectReferences = _remoteProjectReferences.GetViewDataCollection<RemoteProjectViewData>();
            data.ProjectReferences = _projectReferences.GetViewDataCollection<ProjectReferenceViewData>();
            data.CostCategories = _costCategories.GetViewDataCollection<CostCategoryViewData>();
            data.Budgets = _budgets.GetViewDataCollection<ProjectBudgetViewData>();
            data.IcsFileSettingsView = IcsFileSettingsView == null ? null : IcsFileSettingsView.GetViewData<IcsFileSettingsViewData>();
            data.TabPositionSettings = TabPositionSettings;
            // A template is never saved as a tutorial. For example, IsTemplate true with
            // IsTutorial true writes false, and IsTemplate false with IsTutorial true writes true.
            data.IsTutorial = !IsTemplate && IsTutorial;
            // Hourly rates are collected as base ViewData because the list is untyped.
            data.HourlyRates = _hourlyRates.GetViewDataCollection<ViewData>();
        }

        /// <summary>
        /// Yields up to three ids, in the order own entity, stereotype, region, and skips any that
        /// are null, so the result can be empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (GeographicalRegionId != null) yield return GeographicalRegionId;
        }

        /// <summary>
        /// The parent link is set before Validate and the notification. Assigning null simply
        /// clears the child.
        /// </summary>
        public ElementVariationConfigurationViewModel ElementVariationConfiguration
        {
            get { return _elementVariationConfiguration; }
            set 
            { 
                if ( _elementVariationConfiguration != value)
                {
                    _elementVariationConfiguration = value;
                    if ( _elementVariationConfiguration != null) _elementVariationConfiguration.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ElementVariationConfiguration");
                }
            }
        }

        private void ValidateElementVariationConfiguration()
        {
            string message = null;
            SetValidationError("ElementVariationConfiguration", message);
        }

        /// <summary>
        /// The single-child fields are added even when they are null, so the list can contain null
        /// entries if ElementVariationConfiguration, Element or IcsFileSettingsView is unset.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_elementVariationConfiguration);
            result.AddRange(_resourceRequests.Cast<ViewModel>());
            result.AddRange(_allAvailableGeographicalRegions.Cast<ViewModel>());
            result.Add(_element);
            result.AddRange(_remoteProjectReferences.Cast<ViewModel>());
            result.AddRange(_projectReferences.Cast<ViewModel>());
            result.AddRange(_costCategories.Cast<ViewModel>());
            result.AddRange(_budgets.Cast<ViewModel>());
            result.Add(_icsFileSettingsView);
            result.AddRange(_hourlyRates.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child to its field or list by the property name. The casts throw on a
        /// mismatched type, and names this class does not know go to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementVariationConfiguration")
            {
                // Assigning the field directly bypasses the property setter, so no Validate run
                // and no notification happen here.
                _elementVariationConfiguration = (ElementVariationConfigurationViewModel)childViewModel;
            }
            else if (propertyName == "ResourceRequests")
            {
                _resourceRequests.Add((ProjectDialogResourceRequestViewModel)childViewModel);
            }
            else if (propertyName == "AllAvailableGeographicalRegions")
            {
                _allAvailableGeographicalRegions.Add((GeographicalRegionViewModel)childViewModel);
            }
            else if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "RemoteProjectReferences")
            {
                _remoteProjectReferences.Add((RemoteProjectViewModel)childViewModel);
            }
            else if (propertyName == "ProjectReferences")
            {
                _projectReferences.Add((ProjectReferenceViewModel)childViewModel);
            }
            else if (propertyName == "CostCategories")
            {
                _costCategories.Add((CostCategoryViewModel)childViewModel);
            }
            else if (propertyName == "Budgets")
            {
                _budgets.Add((ProjectBudgetViewModel)childViewModel);
            }
            else if (propertyName == "IcsFileSettingsView")
            {
                _icsFileSettingsView = (IcsFileSettingsViewModel)childViewModel;
            }
            else if (propertyName == "HourlyRates")
            {
                // Hourly rates are added without a cast, so this path accepts any ViewModel.
                _hourlyRates.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the names passed to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Goes through AddChild, so the rate is appended and parented. Once CopyFromViewData has
        /// attached the handler, the add also reaches HourlyRatesCollectionChanged.
        /// </summary>
        public void AddHourlyRate(ViewModel childViewModel)
        {
            AddChild(childViewModel, "HourlyRates");
        }

        /// <summary>
        /// Unlike the other lists, removal is delegated to HourlyRateService rather than removed
        /// from the list here.
        /// </summary>
        public void RemoveHourlyRate(ViewModel childViewModel)
        {
            HourlyRateService.RemoveHourlyRate(this, _hourlyRates, childViewModel);
        }

        public ReadOnlyObservableCollection<ProjectDialogResourceRequestViewModel> ResourceRequests { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and initialised with this model's
        /// EntityId; otherwise ViewModelService creates it. Either way it is added through
        /// Add(this, result) and returned.
        /// </summary>
        public ProjectDialogResourceRequestViewModel CreateItemInResourceRequests(bool localInitialization)
        {
            ProjectDialogResourceRequestViewModel result;
            if (localInitialization)
            {
                result = new ProjectDialogResourceRequestViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ProjectDialogResourceRequestViewModel>(this);
            }
            _resourceRequests.Add(this, result);
            return result;
        }

        /// <summary>
        /// Plain removal from the private list.
        /// </summary>
        public void RemoveItemFromResourceRequests(ProjectDialogResourceRequestViewModel item)
        {
            _resourceRequests.Remove(item);
        }

        /// <summary>
        /// Passes false as the second argument to FirePropertyChanged and runs no Validate, like
        /// the other selection properties.
        /// </summary>
        public ProjectDialogResourceRequestViewModel SelectedResourceRequest
        {
            get { return _selectedResourceRequest; }
            set 
            { 
                if ( _selectedResourceRequest != value)
                {
                    _selectedResourceRequest = value;
                    FirePropertyChanged("SelectedResourceRequest", false);
                }
            }
        }

        private void ValidateSelectedResourceRequest()
        {
            string message = null;
            SetValidationError("SelectedResourceRequest", message);
        }

        /// <summary>
        /// Reads base.IsValid directly, so the PropagateDialogValidation step in the override does
        /// not run here. An empty request list adds no conditions.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!base.IsValid)
                {
                    return false;
                }

                return ResourceRequests.All(user => user.SelfAndChildrenAreValid);
            }
        }

        /// <summary>
        /// Runs PropagateDialogValidation on every read, before returning the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Uses the same pattern as StereoTypeId: it always assigns and revalidates, and notifies
        /// only when the id changes while ignoring version.
        /// </summary>
        public EntityId GeographicalRegionId
        {
            get => _geographicalRegionId;
            set
            {
                var oldValue = _geographicalRegionId;
                _geographicalRegionId = value;
                Validate();

                if (oldValue == null && _geographicalRegionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_geographicalRegionId))
                {
                    FirePropertyChanged("GeographicalRegionId");
                }
            }
        }

        public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions  { get; private set; }

        /// <summary>
        /// Same two creation paths as the other lists. CopyFromViewData calls it with true to
        /// append the placeholder region.
        /// </summary>
        public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
        {
            GeographicalRegionViewModel result;
            if (localInitialization)
            {
                result = new GeographicalRegionViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this);
            }
            _allAvailableGeographicalRegions.Add(this, result);
            return result;
        }

        /// <summary>
        /// The unused oldValue follows the pattern shared by the scalar setters: compare, assign,
        /// Validate, then notify.
        /// </summary>
        public string ShortName
        {
            get => _shortName;
            set
            {
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;
                    Validate();

                    FirePropertyChanged("ShortName");
                }
            }
        }

        /// <summary>
        /// Removing the placeholder this way leaves _emptyGeographicalRegion still pointing at it,
        /// so the filter in CopyToViewData keeps working.
        /// </summary>
        public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
        {
            _allAvailableGeographicalRegions.Remove(item);
        }

        public string Note
        {
            get => _note;
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    Validate();

                    FirePropertyChanged("Note");
                }
            }
        }

        private void ValidateGeographicalRegionId()
        {
            string message = null;
            SetValidationError("GeographicalRegionId", message);
        }

        private void ValidateShortName()
        {
            string message = null;
            SetValidationError("ShortName", message);
        }

        private void ValidateNote()
        {
            string message = null;
            SetValidationError("Note", message);
        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();

                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string message = null;
            SetValidationError("TabPositionSettings", message);
        }

        private void ValidateResourceRequests()
        {
            string message = null;
            SetValidationError("ResourceRequests", message);
        }

        private void ValidateAllAvailableGeographicalRegions()
        {
            string message = null;
            SetValidationError("AllAvailableGeographicalRegions", message);
        }

        /// <summary>
        /// Saved as-is in CopyToViewData. The per-property check always passes.
        /// </summary>
        public SchedulingDirection SchedulingDirection
        {
            get => _schedulingDirection;
            set
            {
                if (_schedulingDirection != value)
                {
                    var oldValue = _schedulingDirection;
                    _schedulingDirection = value;
                    Validate();

                    FirePropertyChanged("SchedulingDirection");
                }
            }
        }

        private void ValidateSchedulingDirection()
        {
            string message = null;
            SetValidationError("SchedulingDirection", message);
        }

        public ActivityCalculationMode DefaultActivityCalculationMode
        {
            get => _defaultActivityCalculationMode;
            set
            {
                if (_defaultActivityCalculationMode != value)
                {
                    var oldValue = _defaultActivityCalculationMode;
                    _defaultActivityCalculationMode = value;
                    Validate();

                    FirePropertyChanged("DefaultActivityCalculationMode");
                }
            }
        }

        public ActivitySchedulingKind DefaultActivitySchedulingKind
        {
            get => _defaultActivitySchedulingKind;
            set
            {
                if (_defaultActivitySchedulingKind != value)
                {
                    var oldValue = _defaultActivitySchedulingKind;
                    _defaultActivitySchedulingKind = value;
                    Validate();

                    FirePropertyChanged("DefaultActivitySchedulingKind");
                }
            }
        }

        private void ValidateDefaultActivityCalculationMode()
        {
            string message = null;
            SetValidationError("DefaultActivityCalculationMode", message);
        }

        private void ValidateElement()
        {
            string message = null;
            SetValidationError("Element", message);
        }

        private void ValidateDefaultActivitySchedulingKind()
        {
            string message = null;
            SetValidationError("DefaultActivitySchedulingKind", message);
        }

        public ElementStateViewModel Element
        {
            get { return _element; }
            set 
            { 
                if ( _element != value)
                {
                    _element = value;
                    if ( _element != null) _element.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        public bool IsTutorial
        {
            get => _isTutorial;
            set
            {
                if (_isTutorial != value)
                {
                    var oldValue = _isTutorial;
                    _isTutorial = value;
                    Validate();

                    FirePropertyChanged("IsTutorial");
                }
            }
        }

        /// <summary>
        /// Read in CopyToViewData, where a true value forces the saved tutorial flag to false.
        /// IsTemplate itself is never written back.
        /// </summary>
        public bool IsTemplate
        {
            get => _isTemplate;
            set
            {
                if (_isTemplate != value)
                {
                    var oldValue = _isTemplate;
                    _isTemplate = value;
                    Validate();

                    FirePropertyChanged("IsTemplate");
                }
            }
        }

        private void ValidateIsTutorial()
        {
            string message = null;
            SetValidationError("IsTutorial", message);
        }

        private void ValidateIsTemplate()
        {
            string message = null;
            SetValidationError("IsTemplate", message);
        }

        /// <summary>
        /// Neither loaded nor saved by the copy methods and never revalidated, so only outside code
        /// changes it.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set 
            { 
                if ( _isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError("IsReadOnly", message);
        }

        /// <summary>
        /// The private setter limits changes to this class, and only CopyFromViewData uses it.
        /// </summary>
        public bool IsTutorialOriginalValue
        {
            get => _isTutorialOriginalValue;
            private set {
                if (_isTutorialOriginalValue != value)
                {
                    _isTutorialOriginalValue = value;
            
                    FirePropertyChanged("IsTutorialOriginalValue");
                }
            }
        }

        /// <summary>
        /// Private setter; it is derived from the active organization during loading.
        /// </summary>
        public bool IsOrganisationParent
        {
            get => _isOrganisationParent;
            private set
            {
                if (_isOrganisationParent != value)
                {
                    _isOrganisationParent = value;
                    
                    FirePropertyChanged("IsOrganisationParent");
                }
            }
        }

        public bool IsPublic
        {
            get => _isPublic;
            set
            {
                if (_isPublic != value)
                {
                    var oldValue = _isPublic;
                    _isPublic = value;
                    Validate();

                    FirePropertyChanged("IsPublic");
                }
            }
        }

        public ReadOnlyObservableCollection<RemoteProjectViewModel> RemoteProjectReferences { get; private set; }

        /// <summary>
        /// Items created here also appear in SubReferences, through the composite list built in
        /// InitSubReferences.
        /// </summary>
        public RemoteProjectViewModel CreateItemInRemoteProjectReferences(bool localInitialization)
        {
            RemoteProjectViewModel result;
            if (localInitialization)
            {
                result = new RemoteProjectViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<RemoteProjectViewModel>(this);
            }
            _remoteProjectReferences.Add(this, result);
            return result;
        }

        public void RemoveItemFromRemoteProjectReferences(RemoteProjectViewModel item)
        {
            _remoteProjectReferences.Remove(item);
        }

        public ReadOnlyObservableCollection<ProjectReferenceViewModel> ProjectReferences { get; private set; }

        /// <summary>
        /// Same as the remote list; the items appear first in SubReferences.
        /// </summary>
        public ProjectReferenceViewModel CreateItemInProjectReferences(bool localInitialization)
        {
            ProjectReferenceViewModel result;
            if (localInitialization)
            {
                result = new ProjectReferenceViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ProjectReferenceViewModel>(this);
            }
            _projectReferences.Add(this, result);
            return result;
        }

        public void RemoveItemFromProjectReferences(ProjectReferenceViewModel item)
        {
            _projectReferences.Remove(item);
        }

        private void ValidateIsTutorialOriginalValue()
        {
            string message = null;
            SetValidationError("IsTutorialOriginalValue", message);
        }

        private void ValidateIsPublic()
        {
            string message = null;
            SetValidationError("IsPublic", message);
        }

        private void ValidateRemoteProjectReferences()
        {
            string message = null;
            SetValidationError("RemoteProjectReferences", message);
        }

        private void ValidateProjectReferences()
        {
            string message = null;
            SetValidationError("ProjectReferences", message);
        }

        private void ValidateSelectedProjectReference()
        {
            string message = null;
            SetValidationError("SelectedProjectReference", message);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError("SubElementsSortCriteria", message);
        }

        private void ValidateSubReferencesSortCriteria()
        {
            string message = null;
            SetValidationError("SubReferencesSortCriteria", message);
        }

        /// <summary>
        /// DateTime equality compares ticks, so even a one-tick change counts as a change and
        /// triggers Validate and a notification.
        /// </summary>
        public DateTime DefaultWorkingDayStartTime
        {
            get => _defaultWorkingDayStartTime;
            set
            {
                if (_defaultWorkingDayStartTime != value)
                {
                    var oldValue = _defaultWorkingDayStartTime;
                    _defaultWorkingDayStartTime = value;
                    Validate();

                    FirePropertyChanged("DefaultWorkingDayStartTime");
                }
            }
        }
        
        
        public DateTime DefaultWorkingDayEndTime
        {
            get => _defaultWorkingDayEndTime;
            set
            {
                if (_defaultWorkingDayEndTime != value)
                {
                    var oldValue = _defaultWorkingDayEndTime;
                    _defaultWorkingDayEndTime = value;
                    Validate();

                    FirePropertyChanged("DefaultWorkingDayEndTime");
                }
            }
        }

        public long DefaultWorkingTimePerDay
        {
            get => _defaultWorkingTimePerDay;
            set
            {
                if (_defaultWorkingTimePerDay != value)
                {
                    var oldValue = _defaultWorkingTimePerDay;
                    _defaultWorkingTimePerDay = value;
                    Validate();

                    FirePropertyChanged("DefaultWorkingTimePerDay");
                }
            }
        }

        private void ValidateIsOrganisationParent()
        {
            string message = null;
            SetValidationError("IsOrganisationParent", message);
        }

        private void ValidateDefaultWorkingDayStartTime()
        {
            string message = null;
            SetValidationError("DefaultWorkingDayStartTime", message);
        }

        private void ValidateDefaultWorkingDayEndTime()
        {
            string message = null;
            SetValidationError("DefaultWorkingDayEndTime", message);
        }

        private void ValidateDefaultWorkingTimePerDay()
        {
            string message = null;
            SetValidationError("DefaultWorkingTimePerDay", message);
        }

        /// <summary>
        /// Pushes the new currency to every hourly rate and budget before notifying, so items
        /// already show the new unit when listeners react.
        /// </summary>
        public string CurrencyUnit
        {
            get => _currencyUnit;
            set
            {
                if (_currencyUnit != value)
                {
                    var oldValue = _currencyUnit;
                    _currencyUnit = value;
                    
                    // Casts each entry, so a rate list holding any other ViewModel type makes this
                    // setter throw.
                    foreach (var hourlyRate in _hourlyRates)
                    {
                        ((HourlyRateViewModel)hourlyRate).ProjectCurrencyUnit = CurrencyUnit;
                    }

                    foreach (var projectBudgetViewModel in _budgets)
                    {
                        projectBudgetViewModel.ProjectCurrencyUnit = CurrencyUnit;
                    }
                    
                    // ProjectCurrencyUnit has no setter of its own, so its change is announced
                    // from here.
                    FirePropertyChanged("ProjectCurrencyUnit");
                    
                    Validate();

                    FirePropertyChanged("CurrencyUnit");
                }
            }
        }

        /// <summary>
        /// Read-only alias of CurrencyUnit, updated only through that setter.
        /// </summary>
        public string ProjectCurrencyUnit => _currencyUnit;

        public ReadOnlyObservableCollection<CostCategoryViewModel> CostCategories { get; private set; }

        /// <summary>
        /// Once CopyFromViewData has attached the handler, adding a category here also selects it
        /// and reruns the category check.
        /// </summary>
        public CostCategoryViewModel CreateItemInCostCategories(bool localInitialization)
        {
            CostCategoryViewModel result;
            if (localInitialization)
            {
                result = new CostCategoryViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<CostCategoryViewModel>(this);
            }
            _costCategories.Add(this, result);
            return result;
        }

        public void RemoveItemFromCostCategories(CostCategoryViewModel item)
        {
            _costCategories.Remove(item);
        }
        
        /// <summary>
        /// Read-only wrapper over the untyped rate list created in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> HourlyRates { get; private set; }
        
        private void ValidateCurrencyUnit()
        {
            string message = null;
            SetValidationError("CurrencyUnit", message);
        }

        private void ValidateCostCategories()
        {
            string message = null;
            SetValidationError("CostCategories", message);
        }
        
        private void ValidateHourlyRates()
        {
            string message = null;
            SetValidationError("HourlyRates", message);
        }

        public CostCategoryViewModel SelectedCostCategory
        {
            get { return _selectedCostCategory; }
            set 
            { 
                if ( _selectedCostCategory != value)
                {
                    _selectedCostCategory = value;
                    FirePropertyChanged("SelectedCostCategory");
                }
            }
        }

        public HourlyRateViewModel SelectedHourlyRate
        {
            get { return _selectedHourlyRate; }
            set 
            { 
                if ( _selectedHourlyRate != value)
                {
                    _selectedHourlyRate = value;
                    FirePropertyChanged("SelectedHourlyRate");
                }
            }
        }

        public ProjectBudgetViewModel SelectedBudget
        {
            get { return _selectedBudget; }
            set 
            { 
                if ( _selectedBudget != value)
                {
                    _selectedBudget = value;
                    FirePropertyChanged("SelectedBudget");
                }
            }
        }
        
        private void ValidateSelectedCostCategory()
        {
            string message = null;
            SetValidationError("SelectedCostCategory", message);
        }
        
        /// <summary>
        /// Always true for this dialog.
        /// </summary>
        public bool IsProjectScope => true;
        
        /// <summary>
        /// The only check in Validate besides the name that can produce an error; it localizes
        /// through LocalizationManager instead of LocalizationService.
        /// </summary>
        private void ValidateHourlyRatesAreValid()
        {
            string message = null;
            if ( !HourlyRatesAreValid)
            {
                message = LocalizationManager.Instance.LocalizeString("Hourly_Rates_Invalid_Message", true);
            }
            SetValidationError("HourlyRatesAreValid", message);
        }

        private void ValidateCostCategoriesAreValid()
        {
            string message = null;
            SetValidationError("CostCategoriesAreValid", message);
        }
        private void ValidateSelectedHourlyRate()
        {
            string message = null;
            SetValidationError("SelectedHourlyRate", message);
        }

        /// <summary>
        /// Returns four statuses in this fixed order. Each entry is read from the array returned by
        /// Enum.GetValues at the position given by that member's integer value.
        /// </summary>
        public object[] GetSortedProjectStatuses()
        {
            var statusValues = Enum.GetValues(typeof(ProjectStatusKind));
            
            return new[]
            {
                statusValues.GetValue((int)ProjectStatusKind.Preplanning), 
                statusValues.GetValue((int)ProjectStatusKind.Approved), 
                statusValues.GetValue((int)ProjectStatusKind.Planned), 
                statusValues.GetValue((int)ProjectStatusKind.Open)
            };
        }

        /// <summary>
        /// Set at the end of CopyFromViewData and not written back in CopyToViewData.
        /// </summary>
        public ProjectStatusKind OldProjectStatus { get; set; }

        public ProjectStatusKind ProjectStatus
        {
            get
            {
                return _projectStatus;
            }
            set
            {
                if (_projectStatus != value)
                {
                    var oldValue = _projectStatus;
                    _projectStatus = value;
                    Validate();
                    FirePropertyChanged("ProjectStatus");
                }
            }
        }
        
        private void ValidateProjectStatus()
        {
            string message = null;
            SetValidationError("ProjectStatus", message);
        }
        
        private void ValidateOldProjectStatus()
        {
            string message = null;
            SetValidationError("OldProjectStatus", message);
        }

        public ReadOnlyObservableCollection<ProjectBudgetViewModel> Budgets { get; private set; }

        /// <summary>
        /// Adding a budget here runs BudgetsCollectionChanged, which stamps the project currency,
        /// selects the budget and reruns the budget checks.
        /// </summary>
        public ProjectBudgetViewModel CreateItemInBudgets(bool localInitialization)
        {
            ProjectBudgetViewModel result;
            if (localInitialization)
            {
                result = new ProjectBudgetViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ProjectBudgetViewModel>(this);
            }
            _budgets.Add(this, result);
            return result;
        }

        /// <summary>
        /// The removal also reruns the budget checks through the collection handler. BudgetSum is
        /// not recomputed here.
        /// </summary>
        public void RemoveItemFromBudgets(ProjectBudgetViewModel item)
        {
            _budgets.Remove(item);
        }

        private void ValidateBudgets()
        {
            string message = null;
            SetValidationError("Budgets", message);
        }

        private void ValidateBudgetsAreValid()
        {
            string message = null;
            SetValidationError("BudgetsAreValid", message);
        }

        private void ValidateBudgetSum()
        {
            string message = null;
            SetValidationError("BudgetSum", message);
        }

        private void ValidateSelectedBudget()
        {
            string message = null;
            SetValidationError("SelectedBudget", message);
        }
        
        /// <summary>
        /// Loaded for display only; it is not written back in CopyToViewData.
        /// </summary>
        public string SourceTemplateName
        {
            get => _sourceTemplateName;
            set
            {
                if (_sourceTemplateName != value)
                {
                    var oldValue = _sourceTemplateName;
                    _sourceTemplateName = value;
                    Validate();

                    FirePropertyChanged("SourceTemplateName");
                }
            }
        }
        
        public string SourceTemplateRevisionDescription
        {
            get => _sourceTemplateRevisionDescription;
            set
            {
                if (_sourceTemplateRevisionDescription != value)
                {
                    var oldValue = _sourceTemplateRevisionDescription;
                    _sourceTemplateRevisionDescription = value;
                    Validate();

                    FirePropertyChanged("SourceTemplateRevisionDescription");
                }
            }
        }
        
        public DateTime? SourceTemplateRevisionDateTime
        {
            get => _sourceTemplateRevisionDateTime;
            set
            {
                if (_sourceTemplateRevisionDateTime != value)
                {
                    var oldValue = _sourceTemplateRevisionDateTime;
                    _sourceTemplateRevisionDateTime = value;
                    Validate();

                    FirePropertyChanged("SourceTemplateRevisionDateTime");
                }
            }
        }
        
        private void ValidateSourceTemplateName()
        {
            string message = null;
            SetValidationError("SourceTemplateName", message);
        }
        
        private void ValidateSourceTemplateRevisionDescription()
        {
            string message = null;
            SetValidationError("SourceTemplateRevisionDescription", message);
        }
        
        private void ValidateSourceTemplateRevisionDateTime()
        {
            string message = null;
            SetValidationError("SourceTemplateRevisionDateTime", message);
        }

        /// <summary>
        /// Nullable, so null means no custom color. Comparison uses lifted equality, so changing
        /// null to a value counts as a change.
        /// </summary>
        public long? CustomColor
        {
            get => _customColor;
            set
            {
                if (_customColor != value)
                {
                    var oldValue = _customColor;
                    _customColor = value;
                    Validate();

                    FirePropertyChanged("CustomColor");
                }
            }
        }
        
        private void ValidateCustomColor()
        {
            string message = null;
            SetValidationError("CustomColor", message);
        }

        public ParentActivityProgressCalculationKind ParentActivityProgressCalculation
        {
            get => _parentActivityProgressCalculation;
            set
            {
                if (_parentActivityProgressCalculation != value)
                {
                    var oldValue = _parentActivityProgressCalculation;
                    _parentActivityProgressCalculation = value;
                    Validate();

                    FirePropertyChanged("ParentActivityProgressCalculation");
                }
            }
        }
        private void ValidateParentActivityProgressCalculation()
        {
            string message = null;
            SetValidationError("ParentActivityProgressCalculation", message);
        }
        
        public bool CheckInOfficeDocumentsOnDocumentClose
        {
            get => _checkInOfficeDocumentsOnDocumentClose;
            set
            {
                if (_checkInOfficeDocumentsOnDocumentClose != value)
                {
                    var oldValue = _checkInOfficeDocumentsOnDocumentClose;
                    _checkInOfficeDocumentsOnDocumentClose = value;
                    Validate();

                    FirePropertyChanged("CheckInOfficeDocumentsOnDocumentClose");
                }
            }
        }
        
        private void ValidateCheckInOfficeDocumentsOnDocumentClose()
        {
            string message = null;
            SetValidationError("CheckInOfficeDocumentsOnDocumentClose", message);
        }
        
        public string DefaultFontName
        {
            get => _defaultFontName;
            set
            {
                if (_defaultFontName != value)
                {
                    var oldValue = _defaultFontName;
                    _defaultFontName = value;
                    Validate();

                    FirePropertyChanged("DefaultFontName");
                }
            }
        }
        
        /// <summary>
        /// Also announces DefaultFontSizeAsString, so a text box bound to the string form refreshes
        /// when the number changes.
        /// </summary>
        public double? DefaultFontSize
        {
            get => _defaultFontSize;
            set
            {
                if (_defaultFontSize != value)
                {
                    var oldValue = _defaultFontSize;
                    _defaultFontSize = value;
                    FirePropertyChanged("DefaultFontSizeAsString");
                    Validate();

                    FirePropertyChanged("DefaultFontSize");
                }
            }
        }

        /// <summary>
        /// Converts between text and number. The getter returns an empty string for null. The
        /// setter parses with the current culture: "11.5" gives 11.5, while blank or unparsable
        /// text stores null rather than keeping the old size.
        /// </summary>
        public string DefaultFontSizeAsString
        {
            get => DefaultFontSize != null ? DefaultFontSize.ToString() : string.Empty;
            set
            {
                double size;
                if (!string.IsNullOrWhiteSpace(value) && double.TryParse(value, out size))
                {
                    DefaultFontSize = size;
                }
                else
                {
                    DefaultFontSize = null;
                }
            }
        }
        
        private void ValidateDefaultFontName()
        {
            string message = null;
            SetValidationError("DefaultFontName", message);
        }
        
        private void ValidateDefaultFontSize()
        {
            string message = null;
            SetValidationError("DefaultFontSize", message);
        }
        
        private void ValidateDefaultFontSizeAsString()
        {
            string message = null;
            SetValidationError("DefaultFontSizeAsString", message);
        }

        /// <summary>
        /// Returns "EUR" only when the culture name is exactly "DE"; any other value, or missing
        /// settings, gives "USD".
        /// </summary>
        public string GetDefaultCurrencyUnit()
        {
            return ApplicationService.Application.ApplicationSettings?.CultureName == "DE" ? "EUR" : "USD";
        }

        /// <summary>
        /// Fixed context name reported by this dialog.
        /// </summary>
        public string ViewContext => "ProjectDialog";
        
        public IcsFileSettingsViewModel IcsFileSettingsView
        {
            get { return _icsFileSettingsView; }
            set 
            { 
                if ( _icsFileSettingsView != value)
                {
                    _icsFileSettingsView = value;
                    if ( _icsFileSettingsView != null) _icsFileSettingsView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("IcsFileSettingsView");
                }
            }
        }

        private void ValidateIcsFileSettingsView()
        {
            string message = null;
            SetValidationError("IcsFileSettingsView", message);
        }
        
        /// <summary>
        /// Queried from WorkspaceService on every read.
        /// </summary>
        public bool IsUserAdminInContext => WorkspaceService.CurrentUserIsAdminInContext();

        public bool DeleteProtectionDisabled
        {
            get => _deleteProtectionDisabled;
            set
            {
                if (_deleteProtectionDisabled != value)
                {
                    var oldValue = _deleteProtectionDisabled;
                    _deleteProtectionDisabled = value;
                    Validate();

                    FirePropertyChanged("DeleteProtectionDisabled");
                }
            }
        }

        private void ValidateDeleteProtectionDisabled()
        {
            string message = null;
            SetValidationError("DeleteProtectionDisabled", message);
        }
        
        /// <summary>
        /// The GridPagingKind notification comes first, then the page size is adjusted, then
        /// Validate runs and GridPagingIsEnabled is announced.
        /// </summary>
        public bool? GridPagingIsEnabled
        {
            get => _gridPagingIsEnabled;
            set
            {
                if (_gridPagingIsEnabled != value)
                {
                    var oldValue = _gridPagingIsEnabled;

                    _gridPagingIsEnabled = value;
                    FirePropertyChanged(nameof(GridPagingKind));
                    
                    // Enabling restores the remembered size, or 50 if none is stored. Disabling or
                    // resetting to null clears the size but keeps the remembered value, so for
                    // example 100, then disable, then enable gives 100 again.
                    if (_gridPagingIsEnabled == true)
                    {
                        GridPagingDefaultSize = _lastGridPagingDefaultSize > 0 ? _lastGridPagingDefaultSize : 50;
                    }
                    else
                    {
                        GridPagingDefaultSize = null;
                    }
                    
                    Validate();

                    FirePropertyChanged(nameof(GridPagingIsEnabled));
                }
            }
        }
        
        /// <summary>
        /// Every non-null value is remembered in _lastGridPagingDefaultSize, so a null only clears
        /// the current size.
        /// </summary>
        public long? GridPagingDefaultSize
        {
            get => _gridPagingDefaultSize;
            set
            {
                if (_gridPagingDefaultSize != value)
                {
                    var oldValue = _gridPagingDefaultSize;
                    _gridPagingDefaultSize = value;

                    if (_gridPagingDefaultSize != null)
                    {
                        _lastGridPagingDefaultSize = _gridPagingDefaultSize.Value;
                    }
                    
                    Validate();

                    FirePropertyChanged(nameof(GridPagingDefaultSize));
                }
            }
        }
        
        private void ValidateGridPagingIsEnabled()
        {
            string message = null;
            SetValidationError(nameof(GridPagingIsEnabled), message);
        }
        
        private void ValidateGridPagingDefaultSize()
        {
            string message = null;
            SetValidationError(nameof(GridPagingDefaultSize), message);
        }

        /// <summary>
        /// null means Default, true means Enabled, and false means Disabled. The setter maps back
        /// the same way and ignores any other value.
        /// </summary>
        public GridPagingKind GridPagingKind
        {
            get
            {
                if ( !GridPagingIsEnabled.HasValue)
                    return GridPagingKind.Default;
                
                if ( GridPagingIsEnabled.Value)
                    return GridPagingKind.Enabled;
                
                return GridPagingKind.Disabled;
            }
            // Setting the kind goes through GridPagingIsEnabled, so the page-size defaults and
            // notifications in that setter apply here too.
            set
            {
                switch (value)
                {
                    case GridPagingKind.Default:
                        GridPagingIsEnabled = null;
                        break;
                    case GridPagingKind.Enabled:
                        GridPagingIsEnabled = true;
                        break;
                    case GridPagingKind.Disabled:
                        GridPagingIsEnabled = false;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Always passes a null message, like the other property checks.
        /// </summary>
        private void ValidateGridPagingKind()
        {
            string message = null;
            SetValidationError(nameof(GridPagingKind), message);
        }
    }
}
