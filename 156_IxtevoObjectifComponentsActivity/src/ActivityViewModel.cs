/*
 * Holds one activity of a project plan as a bindable view model. CopyFromViewData fills its scalar
 * properties and child collections from an ActivityViewData, and CopyToViewData writes the
 * editable subset back. Most setters follow one pattern: compare, store, rerun Validate, raise the
 * property's own change and "Item[]" so string-indexer bindings refresh, and, outside a refresh,
 * record in ActivityCalculationKind which input changed last. Gantt bar labels are computed on
 * read from label settings found on the enclosing gantt view model, and
 * NotifyPropertyChangedLabels tells bindings to reread them. Child activities, resources and
 * predecessor and successor flows live in private collections shown through read-only wrappers,
 * and the stereotype list and inline creation row are rebuilt after each load from project
 * settings reached through ProjectPlanViewModelUtil.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    
    
    /// <summary>
    /// Implements IActivityView on top of ValidatingViewModel, and the first attribute ties it to
    /// ActivityViewData. Label, bounds, milestone and eligibility properties have no fields and are
    /// computed on each read from current values, so bindings see new results only when the
    /// matching FirePropertyChanged calls in the setters and load steps are made.
    /// </summary>
    [ViewModelAttribute(typeof(ActivityViewData))]
    [IsRefreshContextDataAttribute()]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ActivityViewModel : ValidatingViewModel, IActivityView {
        
        /// <summary>
        /// View state only: neither CopyFromViewData nor CopyToViewData touches it, so the expanded
        /// flag survives reloads of the same instance and is not sent back with the view data.
        /// </summary>
        private bool _isExpanded;
        
        private string _name;
        
        private long _position;

        private System.DateTime _startDate;

        private System.DateTime _endDate;

        private TimeUnit _durationUnit;

        private long _durationInTicks;

        private ActivityRestrictionKind _restriction;

        private WorkloadUnit _workloadUnit;

        private System.Nullable<System.DateTime> _restrictionDate;

        private long _workloadInResourceTicks;

        private bool _isStarted;

        private bool _isFinished;

        private ActivityCalculationMode _calculationMode;

        private bool _isEditable;

        /// <summary>
        /// Starts null and is replaced by reference from the view data on each load; the string
        /// indexer and NotifyPropertyChanged read it, and CopyToViewData hands the same dictionary
        /// object back rather than a copy.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;

        private long _percentageDone;

        private double _internalPersonalPlannedCosts;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        private byte[] _currentStateIcon;

        private string _currentStateName;

        private EntityId _currentStateId;

        private string _assignedResources;

        /// <summary>
        /// These ViewModelCollection fields hold the mutable child lists; the public properties
        /// wrap them read-only, so outside code changes them through the Create and Remove methods,
        /// AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<PredecessorViewModel> _inputControlFlows = new ViewModelCollection<PredecessorViewModel>();

        private readonly ViewModelCollection<SuccessorViewModel> _outputControlFlows = new ViewModelCollection<SuccessorViewModel>();

        private readonly ViewModelCollection<ActivityViewModel> _childActivities = new ViewModelCollection<ActivityViewModel>();

        private readonly ViewModelCollection<ActivityResourceViewModel> _activityResources = new ViewModelCollection<ActivityResourceViewModel>();

        /// <summary>
        /// Rows of any ViewModel type that appear under this activity in tree and grid views after
        /// the child activities; CopyToViewData does not send them back.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        private System.Guid _uuid;

        private bool _restrictionNotPossible;

        private bool _hasViolatedStart;

        private bool _hasViolatedEnd;

        /// <summary>
        /// Returns the same instance typed as the framework base class, for callers that hold this
        /// object only through an interface.
        /// </summary>
        public ViewModel AsViewModel {
            get {
                return this;
            }
        }

        /// <summary>
        /// Builds the read-only wrappers before any data arrives, then hooks change notifications.
        /// A ReadOnlyObservableCollection is a live view over the wrapped collection, so later adds
        /// and removes show through these wrappers without re-creating them.
        /// </summary>
        public ActivityViewModel() {
            this.ChildActivities = new ReadOnlyObservableCollection<ActivityViewModel>(this._childActivities);
            this.ActivityResources = new ReadOnlyObservableCollection<ActivityResourceViewModel>(this._activityResources);
            this.InputControlFlows = new ReadOnlyObservableCollection<PredecessorViewModel>(this._inputControlFlows);
            this.OutputControlFlows = new ReadOnlyObservableCollection<SuccessorViewModel>(this._outputControlFlows);
            // _availableStereoTypes is declared near the end of the class, but C# runs all field
            // initializers before the constructor body, so this wrapper is built over an existing
            // collection.
            this.AvailableStereoTypes = new ReadOnlyObservableCollection<SimpleStereoTypeViewModel>(this._availableStereoTypes);
            this._inputControlFlows.CollectionChanged += OnInputControlFlowsCollectionChanged;
            // The child list gets two hooks: this one uses the two-argument handler so
            // SubElementsCollectionChanged is forwarded with the original event arguments, while
            // the Observe call below passes the parameterless handler.
            this._childActivities.CollectionChanged += ChildActivitiesCollectionChanged;
            // Registers the parameterless handler with the child collection for the StartDate and
            // EndDate properties, since IsCalculatedDurationOutOfBounds compares those child dates
            // with this activity's own range.
            this._childActivities.Observe(this, ChildActivitiesCollectionChanged, "StartDate", "EndDate");
            // Resources and both control flow lists go to the base class's ObserveChildren; the
            // child activity list is wired separately above.
            this.ObserveChildren(_activityResources);
            this.ObserveChildren(_inputControlFlows);
            this.ObserveChildren(_outputControlFlows);
        }
        
        /// <summary>
        /// Raises the two derived properties that depend on the child list:
        /// IsCalculatedDurationOutOfBounds reads child dates and IsLeafOrNotAutomaticScheduled
        /// reads the child count, and neither has a field whose setter could raise its own change.
        /// </summary>
        private void ChildActivitiesCollectionChanged()
        {
            FirePropertyChanged("IsCalculatedDurationOutOfBounds");
            FirePropertyChanged("IsLeafOrNotAutomaticScheduled");
        }
        
        /// <summary>
        /// IsExpanded is not part of the ActivityViewData. 
        /// It is used by nested gantt charts so they match the expanded state of their parent gantt chart. 
        /// </summary>
        public bool IsExpanded {
            get {
                return this._isExpanded;
            }
            set {
                // Although IsExpanded is not in the view data, a change still reruns the full
                // Validate pass like the data-backed properties, but raises no "Item[]" because
                // the indexer has no IsExpanded case.
                if ((this._isExpanded != value)) {
					var __previousValue = this._isExpanded;
					this._isExpanded = value;
                    this.Validate();
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        
        /// <summary>
		/// Fires only when the collection has really changed.
		/// </summary>
        public event System.EventHandler<System.EventArgs> InputControlCollectionChanged;
        
        /// <summary>
		/// Fires only when the collection has really changed.
		/// </summary>
        public event System.EventHandler<System.EventArgs> SubElementsCollectionChanged;

        /// <summary>
        /// Refreshes the derived flags first, then forwards the original
        /// NotifyCollectionChangedEventArgs as the event's EventArgs, so listeners can cast it back
        /// to see which items were added or removed.
        /// </summary>
        private void ChildActivitiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ChildActivitiesCollectionChanged();
            if (SubElementsCollectionChanged != null)
                SubElementsCollectionChanged(this, e);
        }

        /// <summary>
        /// Only forwards; unlike the child activity handler it refreshes no derived property, since
        /// none of them reads the input control flows.
        /// </summary>
        private void OnInputControlFlowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InputControlCollectionChanged != null)
                InputControlCollectionChanged(this, e);
        }
        
        /// <summary>
        /// Gets or sets the design-time name for the ActivityViewModel.
        /// </summary>
        /// <value>
        /// The name value is used to identify the ActivityViewModel within the current scope.
        /// </value>
        public string Name {
            get {
                return this._name;
            }
            set {
                // Name is one of the label kinds, so the label names are raised first; "Item[]"
                // follows the named event so bindings that read Name through the string indexer
                // also refresh.
                if ((this._name != value)) {
					var __previousValue = this._name;
					this._name = value;
                    this.NotifyPropertyChangedLabels();
                    this.Validate();
                    this.FirePropertyChanged("Name");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Position for the ActivityViewModel.
        /// </summary>
        /// <value>
        /// The number value that defines the position of the current ActivityViewModel inside of its parent context
        /// </value>
        public long Position {
            get {
                return this._position;
            }
            set {
                // Position is the key CopyFromViewData uses to order a parent's child activities;
                // changing it here does not reorder any list, reordering happens only in the
                // parent's CopyFromViewData.
                if ((this._position != value)) {
					var __previousValue = this._position;
					this._position = value;
                    this.Validate();
                    this.FirePropertyChanged("Position");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the StartDate.
        /// </summary>
        public System.DateTime StartDate {
            get {
                return this._startDate;
            }
            set {
                // The bounds flag is raised first because IsCalculatedDurationOutOfBounds compares
                // this value with the child or calculated dates and has no field of its own to
                // notify from; the label names follow because both date label kinds read
                // StartDate.
                if ((this._startDate != value)) {
					var __previousValue = this._startDate;
					this._startDate = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    this.NotifyPropertyChangedLabels();
                    if (!this.IsRefreshing) {
                        // Outside a refresh, records the start date as the last input, replacing
                        // any earlier kind. Example: editing the duration sets Duration, then
                        // editing StartDate sets StartDate; changes made while IsRefreshing is
                        // true leave the kind as it was.
                        ActivityCalculationKind = ActivityCalculationKind.StartDate;
                    }
                    this.Validate();
                    this.FirePropertyChanged("StartDate");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the EndDate.
        /// </summary>
        public System.DateTime EndDate {
            get {
                return this._endDate;
            }
            set {
                if ((this._endDate != value)) {
					var __previousValue = this._endDate;
					this._endDate = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    this.NotifyPropertyChangedLabels();
                    // StartDate outranks EndDate: once a start edit has set the kind to StartDate,
                    // a following end date change keeps it. With kind Duration, editing EndDate
                    // switches it to EndDate; with kind StartDate it stays until something else
                    // replaces it, such as the None written at the end of CopyFromViewData.
                    if (!this.IsRefreshing && ActivityCalculationKind != ActivityCalculationKind.StartDate) {
                        ActivityCalculationKind = ActivityCalculationKind.EndDate;
                    }
                    this.Validate();
                    this.FirePropertyChanged("EndDate");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DurationUnit.
        /// </summary>
        public TimeUnit DurationUnit {
            get {
                return this._durationUnit;
            }
            set {
                if ((this._durationUnit != value)) {
					var __previousValue = this._durationUnit;
					this._durationUnit = value;
                    this.Validate();
                    this.FirePropertyChanged("DurationUnit");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DurationInTicks.
        /// </summary>
        public long DurationInTicks {
            get {
                return this._durationInTicks;
            }
            set {
                // A duration edit outside a refresh sets the kind to Duration unconditionally,
                // replacing StartDate or EndDate as well.
                if ((this._durationInTicks != value)) {
					var __previousValue = this._durationInTicks;
					this._durationInTicks = value;
                    if (!this.IsRefreshing) {
                        ActivityCalculationKind = ActivityCalculationKind.Duration;
                    }
                    this.Validate();
                    this.FirePropertyChanged("DurationInTicks");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets a read-only version of current "input" control flows
        /// </summary>
        public ReadOnlyObservableCollection<PredecessorViewModel> InputControlFlows {get; private set;}
        
        /// <summary>
        /// With localInitialization true the predecessor is built and initialised here against this
        /// activity's EntityId; otherwise ViewModelService creates it. Either way it is added with
        /// this activity as owner, which raises InputControlCollectionChanged through the
        /// constructor's handler, and the new item is returned for the caller to fill in.
        /// </summary>
        public PredecessorViewModel CreateItemInInputControlFlows(bool localInitialization) {
            PredecessorViewModel item;
            if (localInitialization) {
                item = new PredecessorViewModel();
                item.InitNew(this.EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<PredecessorViewModel>(this);
            }
            this._inputControlFlows.Add(this, item);
            return item;
        }
        
        /// <summary>
        /// Removal changes the backing collection, whose CollectionChanged event reaches
        /// OnInputControlFlowsCollectionChanged, so InputControlCollectionChanged fires here too.
        /// </summary>
        public void RemoveItemFromInputControlFlows(PredecessorViewModel item) {
            this._inputControlFlows.Remove(item);
        }

        /// <summary>
        /// Gets a read-only version of current "output" control flows
        /// </summary>
        public ReadOnlyObservableCollection<SuccessorViewModel> OutputControlFlows {get; private set;}
        
        /// <summary>
        /// Same create path as for predecessors; successors have no forwarding event of their own,
        /// so listeners use the CollectionChanged of the read-only OutputControlFlows wrapper.
        /// </summary>
        public SuccessorViewModel CreateItemInOutputControlFlows(bool localInitialization) {
            SuccessorViewModel item;
            if (localInitialization) {
                item = new SuccessorViewModel();
                item.InitNew(this.EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<SuccessorViewModel>(this);
            }
            this._outputControlFlows.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromOutputControlFlows(SuccessorViewModel item) {
            this._outputControlFlows.Remove(item);
        }
        
        public ReadOnlyObservableCollection<ActivityViewModel> ChildActivities {get; private set;}
        
        /// <summary>
        /// Runs every per-property validator in turn; each validator in this class passes a null
        /// error string to SetValidationError for its property name. Because most setters call
        /// this, a single change refreshes the entries of all properties, so a real check added to
        /// one validator also takes effect after any other property changes.
        /// </summary>
        protected override void Validate() {
            this.ValidateName();
            this.ValidatePosition();
            this.ValidateStartDate();
            this.ValidateEndDate();
            this.ValidateDurationUnit();
            this.ValidateDurationInTicks();
            this.ValidateInputControlFlows();
            this.ValidateOutputControlFlows();
            this.ValidateChildActivities();
            this.ValidateRestriction();
            this.ValidateWorkloadUnit();
            this.ValidateRestrictionDate();
            this.ValidateWorkloadInResourceTicks();
            this.ValidateIsStarted();
            this.ValidateIsFinished();
            this.ValidateCalculationMode();
            this.ValidateActivityResources();
            this.ValidateIsEditable();
            this.ValidateAdditionalValues();
            this.ValidatePercentageDone();
            this.ValidateInternalPersonalPlannedCosts();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateIsExpanded();
            this.ValidateStereoTypeHierarchy();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStateName();
            this.ValidateCurrentStateId();
            this.ValidateAssignedResources();
            this.ValidateUuid();
            this.ValidateRestrictionNotPossible();
            this.ValidateHasViolatedStart();
            this.ValidateHasViolatedEnd();
            this.ValidateFixedPlannedWorkloadInTicks();
            this.ValidateSchedulingKind();
            this.ValidateWorkloadFromRequirements();
            this.ValidateCalculatedStartDate();
            this.ValidateCalculatedEndDate();
            this.ValidateIdentifier();
            this.ValidateActivityKind();
            this.ValidateIsProgramActivity();
            this.ValidateCustomColor();
            this.ValidateActivityCalculationKind();
            this.ValidateStereoTypeCustomColor();
            this.ValidateIsCriticalPath();
            this.ValidateFreeBuffer();
            this.ValidateTimeStamp();
            this.ValidateInternalPersonalActualCosts();
            this.ValidateInternalPersonalPlannedCumulatedCosts();
            this.ValidateExternalPersonalPlannedCumulatedCosts();
            this.ValidateExternalPersonalActualCosts();
            this.ValidateExternalPersonalPlannedCosts();
            this.ValidateAdditionalPlannedCosts();
            this.ValidateAdditionalPlannedCumulatedCosts();
            this.ValidateAdditionalActualCosts();
            this.ValidateAdditionalActualCumulatedCosts();
            this.ValidateInternalPersonalActualCumulatedCosts();
            this.ValidateExternalPersonalActualCumulatedCosts();
            this.ValidateCumulatedBudget();
            this.ValidateDistributedBudget();
            this.ValidateFreeBudget();
            this.ValidateRemainingInternalPersonalPlannedCosts();
            this.ValidateRemainingExternalPersonalPlannedCosts();
            this.ValidateRemainingAdditionalPlannedCosts();
            this.ValidateRemainingInternalPersonalCosts();
            this.ValidateRemainingExternalPersonalCosts();
            this.ValidateRemainingAdditionalPlannedCumulatedCosts();
            this.ValidateIActivityViewStartDate();
            this.ValidateIActivityViewEndDate();
            this.ValidateAdditionalPlannedRemainingCosts();
            this.ValidateTopMostCustomizedViewTypeUuid();
            this.ValidateCreateActivityViewModel();
            this.ValidateCanHaveInlineActivityButton();
            this.ValidateAvailableStereoTypes();
        }
        
        /// <summary>
        /// Same shape as the other validators: a null errors string recorded under the property
        /// name. A check belongs here by assigning a message to errors before the call.
        /// </summary>
        private void ValidateName() {
            string errors = null;
            SetValidationError("Name", errors);
        }
        
        private void ValidatePosition() {
            string errors = null;
            SetValidationError("Position", errors);
        }
        
        private void ValidateDurationUnit() {
            string errors = null;
            SetValidationError("DurationUnit", errors);
        }
        
        private void ValidateDurationInTicks() {
            string errors = null;
            SetValidationError("DurationInTicks", errors);
        }

        /// <summary>
        /// Collects every owned child for the base class: base children first, then activities,
        /// resources, input flows, output flows and additional rows, so framework walks over
        /// children reach resources and control flows as well as tree rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(this._childActivities.Cast<ViewModel>());
            children.AddRange(this._activityResources.Cast<ViewModel>());
            children.AddRange(this._inputControlFlows.Cast<ViewModel>());
            children.AddRange(this._outputControlFlows.Cast<ViewModel>());
            children.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Unlike GetChildren, leaves out resources and both control flow lists, returning only
        /// what the tree shows: base children, child activities, then additional rows.
        /// </summary>
        public List<ViewModel> GetTreeChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(this._childActivities.Cast<ViewModel>());
            children.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child created by the framework into the list named by propertyName; each cast
        /// throws InvalidCastException if the child's type does not fit that list, and names not
        /// handled here go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "ChildActivities")) {
                this._childActivities.Add(((ActivityViewModel)(childViewModel)));
            }
            else if ((propertyName == "ActivityResources")) {
                this._activityResources.Add(((ActivityResourceViewModel)(childViewModel)));
            }
            else if ((propertyName == "InputControlFlows")) {
                this._inputControlFlows.Add(((PredecessorViewModel)(childViewModel)));
            }
            else if ((propertyName == "OutputControlFlows")) {
                this._outputControlFlows.Add(((SuccessorViewModel)(childViewModel)));
            }
            else if ((propertyName == "AdditionalChildRows")) {
                this._additionalChildRows.Add(childViewModel);
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, including the base-class one, so each added child points
            // back at this activity as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads all state from an ActivityViewData. Scalars come first, child collections next,
        /// then values derived from them, because later steps read what earlier ones stored:
        /// IsEditable reads IsProgramActivity, IsMilestone reads StereoTypeHierarchy, and the
        /// stereotype list reads the stereotype fields and the child count.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            // The cast throws InvalidCastException if another ViewData type arrives; the
            // ViewModelAttribute on the class names ActivityViewData as the matching type.
            var viewData2 = ((ActivityViewData)(viewData));
            this.Position = viewData2.Position;
            this.StartDate = viewData2.StartDate;
            this.EndDate = viewData2.EndDate;
            this.DurationUnit = viewData2.DurationUnit;
            this.DurationInTicks = viewData2.DurationInTicks;
            this.Restriction = viewData2.Restriction;
            this.WorkloadUnit = viewData2.WorkloadUnit;
            this.RestrictionDate = viewData2.RestrictionDate;
            this.WorkloadInResourceTicks = viewData2.WorkloadInResourceTicks;
            this.IsStarted = viewData2.IsStarted;
            this.IsFinished = viewData2.IsFinished;
            this.CalculationMode = viewData2.CalculationMode;
            this.Name = viewData2.Name;
            this.PercentageDone = viewData2.PercentageDone;
            this.InternalPersonalPlannedCosts = viewData2.InternalPersonalPlannedCosts;
            this.StereoTypeName = viewData2.StereoTypeName;
            this.StereoTypeId = viewData2.StereoTypeId;
            this.StereoTypeHierarchy = viewData2.StereoTypeHierarchy;
            this.CurrentStateIcon = viewData2.CurrentStateIcon;
            this.CurrentStateName = viewData2.CurrentStateName;
            this.CurrentStateId = viewData2.CurrentStateId;
            this.AssignedResources = viewData2.AssignedResources;
            this.Uuid = viewData2.Uuid;
            this.RestrictionNotPossible = viewData2.RestrictionNotPossible;
            this.HasViolatedStart = viewData2.HasViolatedStart;
            this.HasViolatedEnd = viewData2.HasViolatedEnd;
            this.FixedPlannedWorkloadInTicks = viewData2.FixedPlannedWorkloadInTicks;
            this.SchedulingKind = viewData2.SchedulingKind;
            this.WorkloadFromRequirements = viewData2.WorkloadFromRequirements;
            this.CalculatedStartDate = viewData2.CalculatedStartDate;
            this.CalculatedEndDate = viewData2.CalculatedEndDate;
            this.Identifier = viewData2.Identifier;
            this.ActivityKind = viewData2.ActivityKind;
            this.IsProgramActivity = viewData2.IsProgramActivity;
            this.CustomColor = viewData2.CustomColor;
            // The loaded kind is stored here but replaced by None further down, so after a load
            // the view model starts with no recorded input.
            this.ActivityCalculationKind = viewData2.ActivityCalculationKind;
            this.StereoTypeCustomColor = viewData2.StereoTypeCustomColor;
            this.IsCriticalPath = viewData2.IsCriticalPath;
            this.FreeBuffer = viewData2.FreeBuffer;
            this.TimeStamp = viewData2.TimeStamp;
            this.InternalPersonalActualCosts = viewData2.InternalPersonalActualCosts;
            this.InternalPersonalPlannedCumulatedCosts = viewData2.InternalPersonalPlannedCumulatedCosts;
            this.ExternalPersonalPlannedCumulatedCosts = viewData2.ExternalPersonalPlannedCumulatedCosts;
            this.ExternalPersonalActualCosts = viewData2.ExternalPersonalActualCosts;
            this.ExternalPersonalPlannedCosts = viewData2.ExternalPersonalPlannedCosts;
            this.AdditionalPlannedCosts = viewData2.AdditionalPlannedCosts;
            this.AdditionalPlannedCumulatedCosts = viewData2.AdditionalPlannedCumulatedCosts;
            this.AdditionalActualCosts = viewData2.AdditionalActualCosts;
            this.AdditionalActualCumulatedCosts = viewData2.AdditionalActualCumulatedCosts;
            this.InternalPersonalActualCumulatedCosts = viewData2.InternalPersonalActualCumulatedCosts;
            this.ExternalPersonalActualCumulatedCosts = viewData2.ExternalPersonalActualCumulatedCosts;
            this.CumulatedBudget = viewData2.CumulatedBudget;
            this.DistributedBudget = viewData2.DistributedBudget;
            this.FreeBudget = viewData2.FreeBudget;
            this.RemainingInternalPersonalPlannedCosts = viewData2.RemainingInternalPersonalPlannedCosts;
            this.RemainingExternalPersonalPlannedCosts = viewData2.RemainingExternalPersonalPlannedCosts;
            this.RemainingAdditionalPlannedCosts = viewData2.RemainingAdditionalPlannedCosts;
            this.RemainingInternalPersonalCosts = viewData2.RemainingInternalPersonalCosts;
            this.RemainingExternalPersonalCosts = viewData2.RemainingExternalPersonalCosts;
            this.RemainingAdditionalPlannedCumulatedCosts = viewData2.RemainingAdditionalPlannedCumulatedCosts;
            this.AdditionalPlannedRemainingCosts = viewData2.AdditionalPlannedRemainingCosts;
            this.TopMostCustomizedViewTypeUuid = viewData2.TopMostCustomizedViewTypeUuid;
            // Each list is loaded with this activity as owner; changes to the child activity list
            // also run the constructor's handlers, refreshing the bounds and leaf flags.
            this._childActivities.CopyFromViewDataCollection(this, viewData2.ChildActivities);
            this._activityResources.CopyFromViewDataCollection(this, viewData2.ActivityResources);
            this._inputControlFlows.CopyFromViewDataCollection(this, viewData2.InputControlFlows);
            this._outputControlFlows.CopyFromViewDataCollection(this, viewData2.OutputControlFlows);
            this._additionalChildRows.CopyFromViewDataCollection(this, viewData2.AdditionalChildRows);
            this.AdditionalValues = viewData2.AdditionalValues;
            // Editing needs all three: an id of kind Entity, an activity outside any program, and
            // write access reported by the base class. IsProgramActivity was assigned earlier in
            // this method, so the freshly loaded value is used.
            IsEditable = (viewData2.EntityIdKind == EntityIdKind.Entity) && !IsProgramActivity && HasWriteAccessKind;
            // For any scheduling kind other than automatic or manual, restriction and calculation
            // mode are forced to AsSoonAsPossible and UseProjectDefault whatever the view data
            // held; a Referenced activity, for example, loads with those two values.
            if (SchedulingKind != ActivitySchedulingKind.AutomaticScheduling && SchedulingKind != ActivitySchedulingKind.ManualScheduling)
            {
                this.Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                this.CalculationMode = ActivityCalculationMode.UseProjectDefault;
            }
            // Raised again now that every label input, including SchedulingKind, the workload
            // values and the stereotype hierarchy, holds its loaded value.
            NotifyPropertyChangedLabels();
            // Clears whatever kind the setters above recorded, including one set by the forced
            // Restriction and CalculationMode assignments, so a freshly loaded activity reports no
            // pending input.
            ActivityCalculationKind = ActivityCalculationKind.None;
            // Orders the child activities by Position after the collection load, so the tree
            // follows Position rather than the order in which the view data listed them.
            this._childActivities.Sort(child => child.Position);
            // Set to true on each load; the setter returns early on an equal value, so this raises
            // nothing when the flag was already true.
            CanHaveInlineActivityButton = true;
            // CanInitCreateActivityViewModel has no field; raising it lets bindings re-evaluate it
            // against the freshly loaded id, kind and stereotype.
            base.FirePropertyChanged("CanInitCreateActivityViewModel");
            // Rebuilds the stereotype choices now that the stereotype id, name, hierarchy and
            // child activities are loaded.
            this.InitAvailableStereoTypes();

            // Milestones lose any inline creation row set earlier; the setter has no equality
            // check, so both of its events fire even when the value was already null.
            if (IsMilestone)
            {
                CreateActivityViewModel = null;
            }
        }
        
        /// <summary>
        /// Writes back only the fields listed: costs and budgets, calculated dates, identifier,
        /// stereotype hierarchy, assigned resources, violation flags and child activities are not
        /// copied, while resource and control flow lists are rebuilt as view data from their view
        /// models.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var viewData2 = ((ActivityViewData)(viewData));
            viewData2.Position = this.Position;
            viewData2.StartDate = this.StartDate;
            viewData2.EndDate = this.EndDate;
            viewData2.DurationUnit = this.DurationUnit;
            viewData2.DurationInTicks = this.DurationInTicks;
            viewData2.Restriction = this.Restriction;
            viewData2.WorkloadUnit = this.WorkloadUnit;
            viewData2.RestrictionDate = this.RestrictionDate;
            viewData2.WorkloadInResourceTicks = this.WorkloadInResourceTicks;
            viewData2.IsStarted = this.IsStarted;
            viewData2.IsFinished = this.IsFinished;
            viewData2.CalculationMode = this.CalculationMode;
            viewData2.Name = this.Name;
            viewData2.PercentageDone = this.PercentageDone;
            viewData2.StereoTypeName = this.StereoTypeName;
            viewData2.StereoTypeId = this.StereoTypeId;
            viewData2.CurrentStateIcon = this.CurrentStateIcon;
            viewData2.CurrentStateName = this.CurrentStateName;
            viewData2.CurrentStateId = this.CurrentStateId;
            viewData2.Uuid = this.Uuid;
            viewData2.RestrictionNotPossible = this.RestrictionNotPossible;
            viewData2.FixedPlannedWorkloadInTicks = this.FixedPlannedWorkloadInTicks;
            viewData2.SchedulingKind = this.SchedulingKind;
            viewData2.WorkloadFromRequirements = this.WorkloadFromRequirements;
            viewData2.ActivityKind = this.ActivityKind;
            viewData2.IsCriticalPath = this.IsCriticalPath;
            viewData2.FreeBuffer = this.FreeBuffer;
            viewData2.ActivityResources = this._activityResources.GetViewDataCollection<ActivityResourceViewData>();
            viewData2.InputControlFlows = this._inputControlFlows.GetViewDataCollection<PredecessorViewData>();
            viewData2.OutputControlFlows = this._outputControlFlows.GetViewDataCollection<SuccessorViewData>();
            // The same dictionary instance goes back, so later indexer writes on this view model
            // also change the dictionary held by that view data.
            viewData2.AdditionalValues = this.AdditionalValues;
            viewData2.ActivityCalculationKind = this.ActivityCalculationKind;
            viewData2.TopMostCustomizedViewTypeUuid = this.TopMostCustomizedViewTypeUuid;
            if (SchedulingKind != ActivitySchedulingKind.AutomaticScheduling && SchedulingKind != ActivitySchedulingKind.ManualScheduling)
            {
                this.Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                this.CalculationMode = ActivityCalculationMode.UseProjectDefault;
            }
        }
        
        /// <summary>
        /// Yields up to three ids for the framework to watch: the activity itself, its stereotype
        /// and its current state, each skipped when null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
            if ((this.CurrentStateId != null)) {
                yield return this.CurrentStateId;
            }
        }
        
        /// <summary>
        /// Gets or sets the Restriction.
        /// </summary>
        public ActivityRestrictionKind Restriction {
            get {
                return this._restriction;
            }
            set {
                // Outside a refresh, a restriction change becomes the recorded calculation kind,
                // replacing any earlier kind.
                if ((this._restriction != value)) {
					var __previousValue = this._restriction;
					this._restriction = value;
                    if (!this.IsRefreshing) {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    this.Validate();
                    this.FirePropertyChanged("Restriction");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the WorkloadUnit.
        /// </summary>
        public WorkloadUnit WorkloadUnit {
            get {
                return this._workloadUnit;
            }
            set {
                if ((this._workloadUnit != value)) {
					var __previousValue = this._workloadUnit;
					this._workloadUnit = value;
                    this.Validate();
                    this.FirePropertyChanged("WorkloadUnit");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the RestrictionDate.
        /// </summary>
        public System.Nullable<System.DateTime> RestrictionDate {
            get {
                return this._restrictionDate;
            }
            set {
                // Nullable comparison uses lifted operators: null to null counts as unchanged,
                // while null to a date or one date to another counts as a change.
                if ((this._restrictionDate != value)) {
					var __previousValue = this._restrictionDate;
					this._restrictionDate = value;
                    if (!this.IsRefreshing) {
                        ActivityCalculationKind = ActivityCalculationKind.RestrictionDate;
                    }
                    this.Validate();
                    this.FirePropertyChanged("RestrictionDate");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the WorkloadInResourceTicks.
        /// </summary>
        public long WorkloadInResourceTicks {
            get {
                return this._workloadInResourceTicks;
            }
            set {
                // Marks Workload as the last input, the same kind FixedPlannedWorkloadInTicks
                // records, so the kind alone does not tell which of the two workload values was
                // edited.
                if ((this._workloadInResourceTicks != value)) {
					var __previousValue = this._workloadInResourceTicks;
					this._workloadInResourceTicks = value;
                    if (!this.IsRefreshing) {
                        ActivityCalculationKind = ActivityCalculationKind.Workload;
                    }
                    this.Validate();
                    this.FirePropertyChanged("WorkloadInResourceTicks");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsStarted.
        /// </summary>
        public bool IsStarted {
            get {
                return this._isStarted;
            }
            set {
                if ((this._isStarted != value)) {
					var __previousValue = this._isStarted;
					this._isStarted = value;
                    this.Validate();
                    this.FirePropertyChanged("IsStarted");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsFinished.
        /// </summary>
        public bool IsFinished {
            get {
                return this._isFinished;
            }
            set {
                if ((this._isFinished != value)) {
					var __previousValue = this._isFinished;
					this._isFinished = value;
                    this.Validate();
                    this.FirePropertyChanged("IsFinished");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the CalculationMode.
        /// </summary>
        public ActivityCalculationMode CalculationMode {
            get {
                return this._calculationMode;
            }
            set {
                if ((this._calculationMode != value)) {
					var __previousValue = this._calculationMode;
					this._calculationMode = value;
					// The weakest trigger: the mode change is recorded only when no other kind is
					// pending. After a StartDate edit the kind stays StartDate; with None it
					// becomes CalculationMode.
					if (!IsRefreshing && (ActivityCalculationKind == ActivityCalculationKind.None))
					{
						ActivityCalculationKind = ActivityCalculationKind.CalculationMode;
					}
                    this.Validate();
                    this.FirePropertyChanged("CalculationMode");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        public ReadOnlyObservableCollection<ActivityResourceViewModel> ActivityResources {get; private set;}
        
        private void ValidateRestriction() {
            string errors = null;
            SetValidationError("Restriction", errors);
        }
        
        /// <summary>
        /// Same create path as the control flow methods: local construction with InitNew, or
        /// creation through ViewModelService, then an add with this activity as owner.
        /// </summary>
        public ActivityResourceViewModel CreateItemInActivityResources(bool localInitialization) {
            ActivityResourceViewModel item;
            if (localInitialization) {
                item = new ActivityResourceViewModel();
                item.InitNew(this.EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<ActivityResourceViewModel>(this);
            }
            this._activityResources.Add(this, item);
            return item;
        }
        
        private void ValidateWorkloadUnit() {
            string errors = null;
            SetValidationError("WorkloadUnit", errors);
        }
        
        public void RemoveItemFromActivityResources(ActivityResourceViewModel item) {
            this._activityResources.Remove(item);
        }
        
        private void ValidateWorkloadInResourceTicks() {
            string errors = null;
            SetValidationError("WorkloadInResourceTicks", errors);
        }
        
        private void ValidateIsStarted() {
            string errors = null;
            SetValidationError("IsStarted", errors);
        }
        
        private void ValidateIsFinished() {
            string errors = null;
            SetValidationError("IsFinished", errors);
        }

        private void ValidateCalculationMode() {
            string errors = null;
            SetValidationError("CalculationMode", errors);
        }

       
        /// <summary>
        /// Gets or sets the IsEditable.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return this._isEditable;
            }
            set
            {
                // Unlike most setters this one skips Validate and "Item[]"; the indexer has no
                // IsEditable case, and CopyFromViewData recomputes the value on each load.
                if ((this._isEditable != value))
                {
                    var __previousValue = this._isEditable;
                    this._isEditable = value;
                    this.FirePropertyChanged("IsEditable");
                }
            }
        }
        
        private void ValidateIsEditable() {
            string errors = null;
            SetValidationError("IsEditable", errors);
        }
        
        /// <summary>
        /// This property holds a Dictionary&lt;string, object> with a dynamically added value. 
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            // Only this class replaces the dictionary; outside code can change its contents
            // through the indexer but cannot swap the instance.
            private set {
                if ((this._additionalValues != value)) {
					var __previousValue = this._additionalValues;
					this._additionalValues = value;
                    this.Validate();
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// String-keyed access for bindings and generic code: dynamic values are checked first,
        /// then the named properties; names matching neither return null.
        /// </summary>
        public object this[string index] {
            get {
                // Checking the dictionary first means a dynamic key equal to a property name, such
                // as "Name", hides that property on read, while the setter still routes "Name" to
                // the property.
                if ((this._additionalValues != null)
                            && this._additionalValues.ContainsKey(index)) {
                    return this._additionalValues[index];
                }
                if ((index == "Position")) {
                    return this.Position;
                }
                if ((index == "StartDate")) {
                    return this.StartDate;
                }
                if ((index == "EndDate")) {
                    return this.EndDate;
                }
                if ((index == "DurationUnit")) {
                    return this.DurationUnit;
                }
                if ((index == "DurationInTicks")) {
                    return this.DurationInTicks;
                }
                if ((index == "Restriction")) {
                    return this.Restriction;
                }
                if ((index == "WorkloadUnit")) {
                    return this.WorkloadUnit;
                }
                if ((index == "RestrictionDate")) {
                    return this.RestrictionDate;
                }
                if ((index == "WorkloadInResourceTicks")) {
                    return this.WorkloadInResourceTicks;
                }
                if ((index == "IsStarted")) {
                    return this.IsStarted;
                }
                if ((index == "IsFinished")) {
                    return this.IsFinished;
                }
                if ((index == "CalculationMode")) {
                    return this.CalculationMode;
                }
                if ((index == "Name")) {
                    return this.Name;
                }
                if ((index == "PercentageDone")) {
                    return this.PercentageDone;
                }
                if ((index == "InternalPersonalPlannedCosts")) {
                    return this.InternalPersonalPlannedCosts;
                }
                if ((index == "StereoTypeName")) {
                    return this.StereoTypeName;
                }
                if ((index == "StereoTypeId")) {
                    return this.StereoTypeId;
                }
                if ((index == "StereoTypeHierarchy")) {
                    return this.StereoTypeHierarchy;
                }
                if ((index == "CurrentStateIcon")) {
                    return this.CurrentStateIcon;
                }
                if ((index == "CurrentStateName")) {
                    return this.CurrentStateName;
                }
                if ((index == "CurrentStateId")) {
                    return this.CurrentStateId;
                }
                if ((index == "AssignedResources")) {
                    return this.AssignedResources;
                }
                if ((index == "Uuid")) {
                    return this.Uuid;
                }
                if ((index == "RestrictionNotPossible")) {
                    return this.RestrictionNotPossible;
                }
                if ((index == "HasViolatedStart")) {
                    return this.HasViolatedStart;
                }
                if ((index == "HasViolatedEnd")) {
                    return this.HasViolatedEnd;
                }
                if ((index == "FixedPlannedWorkloadInTicks")) {
                    return this.FixedPlannedWorkloadInTicks;
                }
                if ((index == "SchedulingKind")) {
                    return this.SchedulingKind;
                }
                if ((index == "WorkloadFromRequirements")) {
                    return this.WorkloadFromRequirements;
                }
                if ((index == "CalculatedStartDate")) {
                    return this.CalculatedStartDate;
                }
                if ((index == "CalculatedEndDate")) {
                    return this.CalculatedEndDate;
                }
                if ((index == "Identifier")) {
                    return this.Identifier;
                }
                if ((index == "ActivityKind")) {
                    return this.ActivityKind;
                }
                if ((index == "IsProgramActivity")) {
                    return this.IsProgramActivity;
                }
                if ((index == "CustomColor")) {
                    return this.CustomColor;
                }
                if ((index == "ActivityCalculationKind")) {
                    return this.ActivityCalculationKind;
                }
                if ((index == "StereoTypeCustomColor")) {
                    return this.StereoTypeCustomColor;
                }
                if ((index == "IsCriticalPath")) {
                    return this.IsCriticalPath;
                }
                if ((index == "FreeBuffer")) {
                    return this.FreeBuffer;
                }
                if ((index == "TimeStamp")) {
                    return this.TimeStamp;
                }
                if ((index == "InternalPersonalActualCosts")) {
                    return this.InternalPersonalActualCosts;
                }
                if ((index == "InternalPersonalPlannedCumulatedCosts")) {
                    return this.InternalPersonalPlannedCumulatedCosts;
                }
                if ((index == "ExternalPersonalPlannedCumulatedCosts")) {
                    return this.ExternalPersonalPlannedCumulatedCosts;
                }
                if ((index == "ExternalPersonalActualCosts")) {
                    return this.ExternalPersonalActualCosts;
                }
                if ((index == "ExternalPersonalPlannedCosts")) {
                    return this.ExternalPersonalPlannedCosts;
                }
                if ((index == "AdditionalPlannedCosts")) {
                    return this.AdditionalPlannedCosts;
                }
                if ((index == "AdditionalPlannedCumulatedCosts")) {
                    return this.AdditionalPlannedCumulatedCosts;
                }
                if ((index == "AdditionalActualCosts")) {
                    return this.AdditionalActualCosts;
                }
                if ((index == "AdditionalActualCumulatedCosts")) {
                    return this.AdditionalActualCumulatedCosts;
                }
                if ((index == "InternalPersonalActualCumulatedCosts")) {
                    return this.InternalPersonalActualCumulatedCosts;
                }
                if ((index == "ExternalPersonalActualCumulatedCosts")) {
                    return this.ExternalPersonalActualCumulatedCosts;
                }
                if ((index == "CumulatedBudget")) {
                    return this.CumulatedBudget;
                }
                if ((index == "DistributedBudget")) {
                    return this.DistributedBudget;
                }
                if ((index == "FreeBudget")) {
                    return this.FreeBudget;
                }
                if ((index == "RemainingInternalPersonalPlannedCosts")) {
                    return this.RemainingInternalPersonalPlannedCosts;
                }
                if ((index == "RemainingExternalPersonalPlannedCosts")) {
                    return this.RemainingExternalPersonalPlannedCosts;
                }
                if ((index == "RemainingAdditionalPlannedCosts")) {
                    return this.RemainingAdditionalPlannedCosts;
                }
                if ((index == "RemainingInternalPersonalCosts")) {
                    return this.RemainingInternalPersonalCosts;
                }
                if ((index == "RemainingExternalPersonalCosts")) {
                    return this.RemainingExternalPersonalCosts;
                }
                if ((index == "RemainingAdditionalPlannedCumulatedCosts")) {
                    return this.RemainingAdditionalPlannedCumulatedCosts;
                }
                if ((index == "AdditionalPlannedRemainingCosts")) {
                    return this.AdditionalPlannedRemainingCosts;
                }
                if ((index == "TopMostCustomizedViewTypeUuid")) {
                    return this.TopMostCustomizedViewTypeUuid;
                }
                // Names that match no dynamic key and no property end here, so an unknown column
                // reads as null.
                return null;
            }
            // Only a subset of names is settable as properties. Identifier, CustomColor,
            // TimeStamp, CumulatedBudget and the planned, actual and cumulated cost values other
            // than the Remaining ones have no case here, so they fall through to the dictionary,
            // where a later read finds them before the property.
            set {
                if ((index == "Position")) {
                    // These casts unbox, so the boxed type must match exactly: an int passed for
                    // Position throws InvalidCastException while a long works, and null throws for
                    // non-nullable value types such as long, bool and DateTime.
                    this.Position = ((long)(value));
                    return;
                }
                if ((index == "StartDate")) {
                    this.StartDate = ((System.DateTime)(value));
                    return;
                }
                if ((index == "EndDate")) {
                    this.EndDate = ((System.DateTime)(value));
                    return;
                }
                if ((index == "DurationUnit")) {
                    this.DurationUnit = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)(value));
                    return;
                }
                if ((index == "DurationInTicks")) {
                    this.DurationInTicks = ((long)(value));
                    return;
                }
                if ((index == "Restriction")) {
                    this.Restriction = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind)(value));
                    return;
                }
                if ((index == "WorkloadUnit")) {
                    this.WorkloadUnit = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit)(value));
                    return;
                }
                if ((index == "RestrictionDate")) {
                    this.RestrictionDate = ((System.Nullable<System.DateTime>)(value));
                    return;
                }
                if ((index == "WorkloadInResourceTicks")) {
                    this.WorkloadInResourceTicks = ((long)(value));
                    return;
                }
                if ((index == "IsStarted")) {
                    this.IsStarted = ((bool)(value));
                    return;
                }
                if ((index == "IsFinished")) {
                    this.IsFinished = ((bool)(value));
                    return;
                }
                if ((index == "CalculationMode")) {
                    this.CalculationMode = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode)(value));
                    return;
                }
                if ((index == "Name")) {
                    this.Name = ((string)(value));
                    return;
                }
                if ((index == "PercentageDone")) {
                    this.PercentageDone = ((long)(value));
                    return;
                }
                if ((index == "StereoTypeName")) {
                    this.StereoTypeName = ((string)(value));
                    return;
                }
                if ((index == "StereoTypeId")) {
                    this.StereoTypeId = ((Ixtevo.RiaFramework.RiaViewData.EntityId)(value));
                    return;
                }
                if ((index == "StereoTypeHierarchy")) {
                    this.StereoTypeHierarchy = ((string)(value));
                    return;
                }
                if ((index == "CurrentStateIcon")) {
                    this.CurrentStateIcon = ((byte[])(value));
                    return;
                }
                if ((index == "CurrentStateName")) {
                    this.CurrentStateName = ((string)(value));
                    return;
                }
                if ((index == "CurrentStateId")) {
                    this.CurrentStateId = ((Ixtevo.RiaFramework.RiaViewData.EntityId)(value));
                    return;
                }
                if ((index == "AssignedResources")) {
                    this.AssignedResources = ((string)(value));
                    return;
                }
                if ((index == "Uuid")) {
                    this.Uuid = ((System.Guid)(value));
                    return;
                }
                if ((index == "RestrictionNotPossible")) {
                    this.RestrictionNotPossible = ((bool)(value));
                    return;
                }
                if ((index == "HasViolatedStart")) {
                    this.HasViolatedStart = ((bool)(value));
                    return;
                }
                if ((index == "HasViolatedEnd")) {
                    this.HasViolatedEnd = ((bool)(value));
                    return;
                }
                if ((index == "FixedPlannedWorkloadInTicks")) {
                    this.FixedPlannedWorkloadInTicks = ((long)(value));
                    return;
                }
                if ((index == "SchedulingKind")) {
                    this.SchedulingKind = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind)(value));
                    return;
                }
                if ((index == "WorkloadFromRequirements")) {
                    this.WorkloadFromRequirements = ((long)(value));
                    return;
                }
                if ((index == "CalculatedStartDate")) {
                    this.CalculatedStartDate = ((System.DateTime)(value));
                    return;
                }
                if ((index == "CalculatedEndDate")) {
                    this.CalculatedEndDate = ((System.DateTime)(value));
                    return;
                }
                if ((index == "ActivityKind")) {
                    this.ActivityKind = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind)(value));
                    return;
                }
                if ((index == "IsProgramActivity")) {
                    this.IsProgramActivity = ((bool)(value));
                    return;
                }
                if ((index == "ActivityCalculationKind")) {
                    this.ActivityCalculationKind = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants.ActivityCalculationKind)(value));
                    return;
                }
                if ((index == "StereoTypeCustomColor")) {
                    this.StereoTypeCustomColor = ((System.Nullable<long>)(value));
                    return;
                }
                if ((index == "IsCriticalPath")) {
                    this.IsCriticalPath = ((bool)(value));
                    return;
                }
                if ((index == "FreeBuffer")) {
                    this.FreeBuffer = ((long)(value));
                    return;
                }
                if ((index == "DistributedBudget")) {
                    this.DistributedBudget = ((double)(value));
                    return;
                }
                if ((index == "FreeBudget")) {
                    this.FreeBudget = ((double)(value));
                    return;
                }
                if ((index == "RemainingInternalPersonalPlannedCosts")) {
                    this.RemainingInternalPersonalPlannedCosts = ((double)(value));
                    return;
                }
                if ((index == "RemainingExternalPersonalPlannedCosts")) {
                    this.RemainingExternalPersonalPlannedCosts = ((double)(value));
                    return;
                }
                if ((index == "RemainingAdditionalPlannedCosts")) {
                    this.RemainingAdditionalPlannedCosts = ((double)(value));
                    return;
                }
                if ((index == "RemainingInternalPersonalCosts")) {
                    this.RemainingInternalPersonalCosts = ((double)(value));
                    return;
                }
                if ((index == "RemainingExternalPersonalCosts")) {
                    this.RemainingExternalPersonalCosts = ((double)(value));
                    return;
                }
                if ((index == "RemainingAdditionalPlannedCumulatedCosts")) {
                    this.RemainingAdditionalPlannedCumulatedCosts = ((double)(value));
                    return;
                }
                if ((index == "AdditionalPlannedRemainingCosts")) {
                    this.AdditionalPlannedRemainingCosts = ((double)(value));
                    return;
                }
                if ((index == "TopMostCustomizedViewTypeUuid")) {
                    this.TopMostCustomizedViewTypeUuid = ((System.Guid)(value));
                    return;
                }
                // Stores any other name as a dynamic value and raises only "Item[]", so indexer
                // bindings refresh while no named property event fires.
                this._additionalValues[index] = value;
                this.FirePropertyChanged("Item[]");
            }
        }
        
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
          get
          {
            // Each read returns a new wrapper object over the same live collection, so the
            // contents match between reads but the wrapper instances differ.
            return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
          }
        }
        
        private void ValidateAdditionalValues() {
            string errors = null;
            SetValidationError("AdditionalValues", errors);
        }
        
        /// <summary>
        /// Gets or sets the PercentageDone.
        /// </summary>
        public long PercentageDone {
            get {
                return this._percentageDone;
            }
            set {
                // Raises the label names first because PercentageDone is one of the label kinds.
                if ((this._percentageDone != value)) {
					var __previousValue = this._percentageDone;
					this._percentageDone = value;
                    this.NotifyPropertyChangedLabels();
                    this.Validate();
                    this.FirePropertyChanged("PercentageDone");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the InternalPersonalPlannedCosts.
        /// </summary>
        public double InternalPersonalPlannedCosts {
            get {
                return this._internalPersonalPlannedCosts;
            }
            // Cost setters are internal, skip Validate and have no indexer case, so their values
            // arrive through CopyFromViewData. The != test on a double treats NaN as different
            // from itself, so assigning NaN raises both events on every call.
            internal set {
                if ((this._internalPersonalPlannedCosts != value)) {
					var __previousValue = this._internalPersonalPlannedCosts;
					this._internalPersonalPlannedCosts = value;
                    this.FirePropertyChanged("InternalPersonalPlannedCosts");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private void ValidatePercentageDone() {
            string errors = null;
            SetValidationError("PercentageDone", errors);
        }
        
        private void ValidateCosts() {
            string errors = null;
            SetValidationError("Costs", errors);
        }
        
        /// <summary>
        /// Gets or sets the StereoTypeName.
        /// </summary>
        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            set {
                if ((this._stereoTypeName != value)) {
					var __previousValue = this._stereoTypeName;
					this._stereoTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeName");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the StereoTypeId.
        /// </summary>
        public EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            // There is no early exit: every assignment stores the id, reruns Validate and raises
            // "Item[]", while StereoTypeId itself is raised only when the id really changes.
            set {
				var __old = _stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                // Raised when the id goes from null to set, or when the old id differs by
                // EqualsIgnoreVersion; null to null stays silent, and so does a newer version of
                // the same id.
                if (((__old == null) 
                            && (this._stereoTypeId != null)) 
                            || ((__old != null) 
                            && !__old.EqualsIgnoreVersion(this._stereoTypeId))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        
        private void ValidateStereoTypeName() {
            string errors = null;
            SetValidationError("StereoTypeName", errors);
        }
        
        private void ValidateStereoTypeId() {
            string errors = null;
            SetValidationError("StereoTypeId", errors);
        }
        
        /// <summary>
        /// Gets the TreeGridChildRows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            // Unlike GetTreeChildren, starts from an empty list rather than the base children, so
            // only child activities and additional rows are returned, in that order.
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(this._childActivities);
            childRows.AddRange(this._additionalChildRows);
            return childRows;
        }
        
        private void ValidateIsExpanded() {
            string errors = null;
            SetValidationError("IsExpanded", errors);
        }

        private void ValidateStartDate() {
            string errors = null;
            SetValidationError("StartDate", errors);
        }
        
        private void ValidateEndDate() {
            string errors = null;
            SetValidationError("EndDate", errors);
        }
        
        private void ValidateRestrictionDate() {
            string errors = null;
            SetValidationError("RestrictionDate", errors);
        }
        
        /// <summary>
        /// Gets or sets the StereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            set {
                if ((this._stereoTypeHierarchy != value)) {
					var __previousValue = this._stereoTypeHierarchy;
					this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private void ValidateStereoTypeHierarchy() {
            string errors = null;
            SetValidationError("StereoTypeHierarchy", errors);
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateIcon.
        /// </summary>
        public byte[] CurrentStateIcon {
            get {
                return this._currentStateIcon;
            }
            set {
                // Arrays compare by reference, so a new array with the same bytes still counts as
                // a change and raises both events.
                if ((this._currentStateIcon != value)) {
					var __previousValue = this._currentStateIcon;
					this._currentStateIcon = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateIcon");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateName.
        /// </summary>
        public string CurrentStateName {
            get {
                return this._currentStateName;
            }
            set {
                if ((this._currentStateName != value)) {
					var __previousValue = this._currentStateName;
					this._currentStateName = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateName");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateId.
        /// </summary>
        public EntityId CurrentStateId {
            get {
                return this._currentStateId;
            }
            // Same pattern as StereoTypeId: every assignment is stored, validated and raises
            // "Item[]", while CurrentStateId is raised only on an id change that ignores version.
            set {
				var __old = _currentStateId;
                this._currentStateId = value;
                this.Validate();
                if (((__old == null) 
                            && (this._currentStateId != null)) 
                            || ((__old != null) 
                            && !__old.EqualsIgnoreVersion(this._currentStateId))) {
                    this.FirePropertyChanged("CurrentStateId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        
        private void ValidateCurrentStateIcon() {
            string errors = null;
            SetValidationError("CurrentStateIcon", errors);
        }
        
        private void ValidateCurrentStateName() {
            string errors = null;
            SetValidationError("CurrentStateName", errors);
        }
        
        private void ValidateCurrentStateId() {
            string errors = null;
            SetValidationError("CurrentStateId", errors);
        }
        
        /// <summary>
        /// Gets or sets the AssignedResources.
        /// </summary>
        public string AssignedResources {
            get {
                return this._assignedResources;
            }
            set {
                // Holds the JSON text that GetAssignedResourcesNames parses on each read of a
                // label showing assigned resources.
                if ((this._assignedResources != value)) {
					var __previousValue = this._assignedResources;
					this._assignedResources = value;
                    this.Validate();
                    this.FirePropertyChanged("AssignedResources");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateAssignedResources() {
            string errors = null;
            SetValidationError("AssignedResources", errors);
        }
        
        private void ValidateInputControlFlows() {
            string errors = null;
            SetValidationError("InputControlFlows", errors);
        }
        
        private void ValidateOutputControlFlows() {
            string errors = null;
            SetValidationError("OutputControlFlows", errors);
        }
        
        private void ValidateChildActivities() {
            string errors = null;
            SetValidationError("ChildActivities", errors);
        }
        
        private void ValidateActivityResources() {
            string errors = null;
            SetValidationError("ActivityResources", errors);
        }
        
        /// <summary>
        /// Gets or sets the Uuid.
        /// </summary>
        public Guid Uuid {
            get {
                return this._uuid;
            }
            set {
                if ((this._uuid != value)) {
					var __previousValue = this._uuid;
					this._uuid = value;
                    this.Validate();
                    this.FirePropertyChanged("Uuid");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private void ValidateUuid() {
            string errors = null;
            SetValidationError("Uuid", errors);
        }

        /// <summary>
        /// Derived on each read from StereoTypeHierarchy through ActivityViewModelService;
        /// CopyFromViewData, GanttLabelTaskKind, CanInitCreateActivityViewModel and the create-row
        /// reset all depend on it.
        /// </summary>
        public bool IsMilestone
        {
            get
            {
                return ActivityViewModelService.IsMilestone(this.StereoTypeHierarchy);
            }
        }

        /// <summary>
        /// Constant true, exposed through IActivityView.
        /// </summary>
        public bool IsDurationVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Lets outside code raise a change by name. A name containing a bracket is treated as an
        /// indexer name: when the key inside the brackets is a dynamic value the generic "Item[]"
        /// is raised instead, otherwise the name is raised as given.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (propertyName.Contains("["))
            {
                // Splitting on '[' and ']' puts the text between them at index 1: "Item[Budget]"
                // gives "Item", "Budget" and an empty trailing part, so "Budget" is looked up;
                // "Item[Budget" without a closing bracket also yields "Budget".
                if (AdditionalValues.ContainsKey(propertyName.Split('[', ']')[1]))
                {
                    FirePropertyChanged("Item[]");
                    return;
                }
                FirePropertyChanged(propertyName);
                return;
            }
            FirePropertyChanged(propertyName);
        }

        public bool RestrictionNotPossible
        {
            get
            {
                return this._restrictionNotPossible;
            }
            set
            {
                if ((this._restrictionNotPossible != value))
                {
                    var __previousValue = this._restrictionNotPossible;
                    this._restrictionNotPossible = value;
                    this.Validate();
                    this.FirePropertyChanged("RestrictionNotPossible");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        public bool HasViolatedStart
        {
            get
            {
                return this._hasViolatedStart;
            }
            set
            {
                // Raises IsCalculatedDurationOutOfBounds as well, so the bounds indicator is
                // re-read whenever a violation flag changes.
                if ((this._hasViolatedStart != value))
                {
                    var __previousValue = this._hasViolatedStart;
                    this._hasViolatedStart = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    this.Validate();
                    this.FirePropertyChanged("HasViolatedStart");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        public bool HasViolatedEnd
        {
            get
            {
                return this._hasViolatedEnd;
            }
            set
            {
                if ((this._hasViolatedEnd != value))
                {
                    var __previousValue = this._hasViolatedEnd;
                    this._hasViolatedEnd = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    this.Validate();
                    this.FirePropertyChanged("HasViolatedEnd");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRestrictionNotPossible()
        {
            string errors = null;
            SetValidationError("RestrictionNotPossible", errors);
        }

        private void ValidateHasViolatedStart()
        {
            string errors = null;
            SetValidationError("HasViolatedStart", errors);
        }

        private void ValidateHasViolatedEnd()
        {
            string errors = null;
            SetValidationError("HasViolatedEnd", errors);
        }

        /// <summary>
        /// Labels use this instead of WorkloadInResourceTicks whenever scheduling is not automatic;
        /// see the Workload cases in GetValueForActivityLabel.
        /// </summary>
        private long _fixedPlannedWorkloadInTicks;
        /// <summary>
        /// Represents the workload of the activity in ticks if the activity scheduling kind is not automatic.
        /// </summary>
        public long FixedPlannedWorkloadInTicks
        {

            get
            {
                return _fixedPlannedWorkloadInTicks;
            }
            set
            {
                if (_fixedPlannedWorkloadInTicks != value)
                {
                    var previousValue = _fixedPlannedWorkloadInTicks;
                    _fixedPlannedWorkloadInTicks = value;
                    NotifyPropertyChangedLabels();
                    if (!IsRefreshing)
                    {
                        // Shares the Workload kind with WorkloadInResourceTicks, so the recorded
                        // input is the same for either workload edit.
                        ActivityCalculationKind = ActivityCalculationKind.Workload;
                    }
                    Validate();
                    FirePropertyChanged("FixedPlannedWorkloadInTicks");    
                    FirePropertyChanged("Item[]");
				}
            }
        }

        private ActivitySchedulingKind _schedulingKind;
        /// <summary>
        /// Defines if the activity is automatic or fixed scheduled.
        /// </summary>
        public ActivitySchedulingKind SchedulingKind
        {

            get
            {
                return _schedulingKind;
            }
            set
            {
                if (_schedulingKind != value)
                {
                    var previousValue = _schedulingKind;
                    _schedulingKind = value;
                    // IsLeafOrNotAutomaticScheduled and GanttLabelTaskKind both branch on
                    // SchedulingKind, so the derived flag is raised here and the label names right
                    // after.
                    FirePropertyChanged("IsLeafOrNotAutomaticScheduled");
                    NotifyPropertyChangedLabels();
                    if (!IsRefreshing)
                    {
                        // Writes the field directly instead of the ActivityCalculationKind
                        // property, so Duration is recorded without that property's Validate call
                        // or its own change event; it replaces any earlier kind, e.g. StartDate
                        // becomes Duration.
                        _activityCalculationKind = ActivityCalculationKind.Duration;
                    }
                    Validate();
                    FirePropertyChanged("SchedulingKind");    
                    FirePropertyChanged("Item[]");
				}
            }
        }

        private void ValidateFixedPlannedWorkloadInTicks()
        {
            string errors = null;
            SetValidationError("FixedPlannedWorkloadInTicks", errors);
        }

        private void ValidateSchedulingKind()
        {
            string errors = null;
            SetValidationError("SchedulingKind", errors);
        }

        /// <summary>
        /// Tells whether the children reach outside this activity's own range; with no children it
        /// is false.
        /// </summary>
        public bool IsCalculatedDurationOutOfBounds
        {
            get
            {
                if (ChildActivities.Count == 0)
                    return false;
                // Before lazy children are loaded, the calculated dates are compared instead: true
                // when CalculatedStartDate is earlier than StartDate or CalculatedEndDate is later
                // than EndDate.
                if (!AreLazyChildrenLoaded)
                    return CalculatedStartDate < StartDate || CalculatedEndDate > EndDate;
                // The count check above keeps Min and Max away from an empty sequence. Example:
                // this activity runs day 3 to day 10, children start on day 2 and day 5 and end on
                // day 8 and day 9; the earliest start, day 2, is before day 3, so the result is
                // true.
                DateTime minStartDate = ChildActivities.Min(child => child.StartDate);
                DateTime maxEndDate = ChildActivities.Max(child => child.EndDate);
                
                return minStartDate < StartDate || maxEndDate > EndDate;
            }
        }

        /// <summary>
        /// True for a leaf and for any parent not scheduled automatically; only an automatically
        /// scheduled activity with children gives false.
        /// </summary>
        public bool IsLeafOrNotAutomaticScheduled
        {
            get
            {
                return ChildActivities.Count == 0 || SchedulingKind != ActivitySchedulingKind.AutomaticScheduling;
            }
        }

        private long _workloadFromRequirements;
        public long WorkloadFromRequirements
        {

            get
            {
                return _workloadFromRequirements;
            }
            set
            {
                // Unlike the other workload setters this one records no calculation kind, but it
                // still raises the label names since requirement workload is a label kind.
                if (_workloadFromRequirements != value)
                {
                    var previousValue = _workloadFromRequirements;
                    _workloadFromRequirements = value;
                    NotifyPropertyChangedLabels();
                    Validate();
                    FirePropertyChanged("WorkloadFromRequirements");    
                    FirePropertyChanged("Item[]");
				}
            }
        }

        private void ValidateWorkloadFromRequirements()
        {
            string errors = null;
            SetValidationError("WorkloadFromRequirements", errors);
        }

        private void ValidateCalculatedStartDate()
        {
            string errors = null;
            SetValidationError("CalculatedStartDate", errors);
        }

        private void ValidateCalculatedEndDate()
        {
            string errors = null;
            SetValidationError("CalculatedEndDate", errors);
        }

        private DateTime _calculatedStartDate;
        public DateTime CalculatedStartDate
        {

            get
            {
                return _calculatedStartDate;
            }
            set
            {
                // Calculated dates raise only the bounds flag besides their own events; they
                // record no calculation kind and raise no label names.
                if (_calculatedStartDate != value)
                {
                    var previousValue = _calculatedStartDate;
                    _calculatedStartDate = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    Validate();
                    FirePropertyChanged("CalculatedStartDate");    
                    FirePropertyChanged("Item[]");
				}
            }
        }
        
        private DateTime _calculatedEndDate;
        public DateTime CalculatedEndDate
        {
            get
            {
                return _calculatedEndDate;
            }
            set
            {
                if (_calculatedEndDate != value)
                {
                    var previousValue = _calculatedEndDate;
                    _calculatedEndDate = value;
                    FirePropertyChanged("IsCalculatedDurationOutOfBounds");
                    Validate();
                    FirePropertyChanged("CalculatedEndDate");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _identifier;

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            // Internal setter with no Validate and no indexer case; Identifier arrives from the
            // view data and is not written back.
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged("Identifier");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateIdentifier()
        {
            string errors = null;
            SetValidationError("Identifier", errors);
        }

        /// <summary>
        /// Maps one configured label kind to the value shown. Workload kinds pick
        /// WorkloadInResourceTicks for automatic scheduling and FixedPlannedWorkloadInTicks
        /// otherwise, and the date kinds with and without time return the same DateTime, leaving
        /// the formatting to the view.
        /// </summary>
        private object GetValueForActivityLabel(GanttActivityLabelPropertyKind property)
        {
            switch (property)
            {
                case GanttActivityLabelPropertyKind.None:
                    return null;
                case GanttActivityLabelPropertyKind.RequirementWorkloadAndFixedWorkload:
                    // Pairs the requirement workload with the effective workload: with automatic
                    // scheduling, WorkloadFromRequirements 40 and WorkloadInResourceTicks 32 give
                    // (40, 32); otherwise the second item is FixedPlannedWorkloadInTicks.
                    return new Tuple<long, long>(((WorkloadFromRequirements)), SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? WorkloadInResourceTicks : FixedPlannedWorkloadInTicks);
                case GanttActivityLabelPropertyKind.StartDate:
                case GanttActivityLabelPropertyKind.StartDateWithoutTime:
                    return StartDate;
                case GanttActivityLabelPropertyKind.EndDate:
                case GanttActivityLabelPropertyKind.EndDateWithoutTime:
                    return EndDate;
                case GanttActivityLabelPropertyKind.Name:
                    return Name;
                case GanttActivityLabelPropertyKind.Identifier:
                    return Identifier;
                case GanttActivityLabelPropertyKind.PercentageDone:
                    return PercentageDone;
                case GanttActivityLabelPropertyKind.WorkloadFormRequirements:
                    return WorkloadFromRequirements;
                case GanttActivityLabelPropertyKind.Workload:
                    return SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? WorkloadInResourceTicks : FixedPlannedWorkloadInTicks;
                case GanttActivityLabelPropertyKind.Duration:
                    return DurationInTicks;
                case GanttActivityLabelPropertyKind.WorkloadAndDuration:
                    // Pairs the effective workload with the duration: a fixed activity with
                    // FixedPlannedWorkloadInTicks 50 and DurationInTicks 20 gives (50, 20).
                    return new Tuple<long, long>(SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? WorkloadInResourceTicks : FixedPlannedWorkloadInTicks, DurationInTicks);
                case GanttActivityLabelPropertyKind.AssignedResources:
                    return GetAssignedResourcesNames();
                // Kinds not listed above yield null, which shows no label.
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Reads the resource names from the AssignedResources JSON text using Newtonsoft.Json;
        /// blank text, the JSON literal null, or text that fails to deserialise all give null.
        /// </summary>
        private string GetAssignedResourcesNames()
        {
            if (string.IsNullOrWhiteSpace(AssignedResources))
            {
                return null;
            }

            try
            {
                var loads = Newtonsoft.Json.JsonConvert.DeserializeObject<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types.AssignedResourcesProperty>(AssignedResources);
                if (loads != null)
                {
                    return loads.Names;
                }
            }
            catch
            {
                //ignore exceptions here since we want just show all as empty if something went wrong.
            }
            return null;
        }

        /// <summary>
        /// The label properties are computed on read and have no fields, so bindings refresh only
        /// when these names are raised. GanttLabelTaskKind is raised first because TaskLeftLabel,
        /// TaskCenterLabel and TaskRightLabel switch on it.
        /// </summary>
        private void NotifyPropertyChangedLabels()
        {
            FirePropertyChanged("GanttLabelTaskKind");
            FirePropertyChanged("FixedSummaryTaskLeftLabel");
            FirePropertyChanged("FixedSummaryTaskCenterLabel");
            FirePropertyChanged("FixedSummaryTaskRightLabel");
            FirePropertyChanged("SummaryTaskLeftLabel");
            FirePropertyChanged("SummaryTaskCenterLabel");
            FirePropertyChanged("SummaryTaskRightLabel");
            FirePropertyChanged("FixedTaskLeftLabel");
            FirePropertyChanged("FixedTaskCenterLabel");
            FirePropertyChanged("FixedTaskRightLabel");
            FirePropertyChanged("StandardTaskLeftLabel");
            FirePropertyChanged("StandardTaskCenterLabel");
            FirePropertyChanged("StandardTaskRightLabel");
            FirePropertyChanged("ReferencedTaskLeftLabel");
            FirePropertyChanged("ReferencedTaskCenterLabel");
            FirePropertyChanged("ReferencedTaskRightLabel");
            FirePropertyChanged("MilestoneTaskLeftLabel");
            FirePropertyChanged("MilestoneTaskRightLabel");
            FirePropertyChanged("ReferencedMilestoneTaskLeftLabel");
            FirePropertyChanged("ReferencedMilestoneTaskRightLabel");
            FirePropertyChanged("TaskLeftLabel");
            FirePropertyChanged("TaskCenterLabel");
            FirePropertyChanged("TaskRightLabel");
        }

        /// <summary>
        /// Looks up label settings on the gantt view model found for this activity, trying four
        /// view model types in turn; a null result or any other type gives a new default
        /// GanttActivityLabelSettings.
        /// </summary>
        public GanttActivityLabelSettings GetActivityLabelSettings()
        {
            var ganttViewModel = GanttViewModel;
            if (ganttViewModel is ProjectPlanViewModel)
            {
                return ((ProjectPlanViewModel)ganttViewModel).ActivityLabelSettings;
            }
            if (ganttViewModel is ProjectPlanWithWorkloadChartViewModel)
            {
                return ((ProjectPlanWithWorkloadChartViewModel)ganttViewModel).ActivityLabelSettings;
            }

            if (ganttViewModel is ActivityProjectPlanViewModel)
            {
                return ((ActivityProjectPlanViewModel)ganttViewModel).ActivityLabelSettings;
            }
            
            if (ganttViewModel is OrganizationPlanViewModel)
            {
                return ((OrganizationPlanViewModel)ganttViewModel).ActivityLabelSettings;
            }
            return new GanttActivityLabelSettings();
        }

        /// <summary>
        /// Resolved through ProjectPlanViewModelUtil on every read rather than stored, so each
        /// label read repeats the lookup.
        /// </summary>
        public ViewModel GanttViewModel
        {
            get
            {
                return ProjectPlanViewModelUtil.GetGanttViewModel(this);
            }
        }

        /// <summary>
        /// Each of these label properties fetches the settings again and maps one configured slot
        /// to a value; TaskLeftLabel, TaskCenterLabel and TaskRightLabel choose among them by
        /// GanttLabelTaskKind.
        /// </summary>
        public object FixedSummaryTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskLeftLabel);
            }
        }

        public object FixedSummaryTaskCenterLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskCenterLabel);
            }
        }

        public object FixedSummaryTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskRightLabel);
            }
        }

        public object SummaryTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskLeftLabel);
            }
        }

        public object SummaryTaskCenterLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskCenterLabel);
            }
        }

        public object SummaryTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskRightLabel);
            }
        }

        public object FixedTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskLeftLabel);
            }
        }

        public object FixedTaskCenterLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskCenterLabel);
            }
        }

        public object FixedTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskRightLabel);
            }
        }

        public object StandardTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskLeftLabel);
            }
        }

        public object StandardTaskCenterLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskCenterLabel);
            }
        }

        public object StandardTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskRightLabel);
            }
        }

        public object ReferencedTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskLeftLabel);
            }
        }

        public object ReferencedTaskCenterLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskCenterLabel);
            }
        }

        public object ReferencedTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskRightLabel);
            }
        }

        /// <summary>
        /// Milestone variants have left and right slots only; TaskCenterLabel returns null for both
        /// milestone kinds.
        /// </summary>
        public object MilestoneTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().MilestoneTaskLeftLabel);
            }
        }

        public object MilestoneTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().MilestoneTaskRightLabel);
            }
        }

        public object ReferencedMilestoneTaskLeftLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().ReferencedMilestoneTaskLeftLabel);
            }
        }

        public object ReferencedMilestoneTaskRightLabel
        {
            get
            {
                return GetValueForActivityLabel(GetActivityLabelSettings().ReferencedMilestoneTaskRightLabel);
            }
        }

        private ActivityKind _activityKind;

        public ActivityKind ActivityKind
        {
            get { return _activityKind; }
            set 
            {
                // ActivityKind gates stereotype editing and the inline creation row, both of which
                // accept only ActivityKind.Activity.
                if (_activityKind != value)
                {
                    var previousValue = _activityKind;
                    _activityKind = value;
                    Validate();
                    FirePropertyChanged("ActivityKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private bool _isProgramActivity;

        /// <summary>
        /// In case the Activity is part of a Program.
        /// </summary>
        public bool IsProgramActivity
        {
            get { return _isProgramActivity; }
            set
            {
                // Read by the IsEditable computation in CopyFromViewData, so a program activity
                // loads as not editable.
                if (_isProgramActivity != value)
                {
                    var previousValue = _isProgramActivity;
                    _isProgramActivity = value;
                    Validate();
                    FirePropertyChanged("IsProgramActivity");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateActivityKind()
        {
            string errors = null;
            SetValidationError("ActivityKind", errors);
        }
        
        private void ValidateIsProgramActivity()
        {
            string errors = null;
            SetValidationError("IsProgramActivity", errors);
        }

        private System.Nullable<long> _customColor;

        public System.Nullable<long> CustomColor
        {
            get
            {
                return _customColor;
            }
            internal set
            {
                // Lifted equality on long?: null against null counts as equal and raises nothing,
                // while null against a value or two different values raises CustomColor and
                // "Item[]".
                if (!(_customColor == value))
                {
                    var previousValue = _customColor;
                    _customColor = value;
                    FirePropertyChanged("CustomColor");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateCustomColor()
        {
            string errors = null;
            SetValidationError("CustomColor", errors);
        }

        /// <summary>
        /// Records which input changed last. The setters of StartDate, EndDate, DurationInTicks,
        /// Restriction, RestrictionDate, both workload values and CalculationMode write it through
        /// the property, SchedulingKind writes this field directly, CopyFromViewData resets it to
        /// None, and CopyToViewData sends it back.
        /// </summary>
        private Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants.ActivityCalculationKind _activityCalculationKind;

        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants.ActivityCalculationKind ActivityCalculationKind
        {
            get
            {
                return _activityCalculationKind;
            }
            set
            {
                // Setting the same kind again raises nothing; the public setter lets the indexer
                // and outside code assign it as well.
                if (_activityCalculationKind != value)
                {
                    var previousValue = _activityCalculationKind;
                    _activityCalculationKind = value;
                    Validate();
                    FirePropertyChanged("ActivityCalculationKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateActivityCalculationKind()
        {
            string errors = null;
            SetValidationError("ActivityCalculationKind", errors);
        }

        private System.Nullable<long> _stereoTypeCustomColor;

        public System.Nullable<long> StereoTypeCustomColor
        {
            get
            {
                return _stereoTypeCustomColor;
            }
            set
            {
                // Same lifted comparison as CustomColor, but this setter is public, reruns
                // Validate and has an indexer case.
                if (!(_stereoTypeCustomColor == value))
                {
                    var previousValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged("StereoTypeCustomColor");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string errors = null;
            SetValidationError("StereoTypeCustomColor", errors);
        }

        /// <summary>
        /// Created on first read of SubElements and reused afterwards.
        /// </summary>
        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }
                // The composite is built once and given the read-only ChildActivities wrapper
                // itself rather than a snapshot of its items.
                _subElements = new ObservableCompositeList();
                _subElements.AddList(ChildActivities);
                return _subElements;
            }
        }

        private bool _isCriticalPath;

        public bool IsCriticalPath
        {
            get { return _isCriticalPath; }
            set
            {
                // IsCriticalPath and FreeBuffer are sent back by CopyToViewData, unlike most other
                // calculated values.
                if (_isCriticalPath != value)
                {
                    var previousValue = _isCriticalPath;
                    _isCriticalPath = value;
                    Validate();
                    FirePropertyChanged("IsCriticalPath");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private long _freeBuffer;

        public long FreeBuffer
        {
            get { return _freeBuffer; }
            set
            {
                if (_freeBuffer != value)
                {
                    var previousValue = _freeBuffer;
                    _freeBuffer = value;
                    Validate();
                    FirePropertyChanged("FreeBuffer");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateIsCriticalPath()
        {
            string errors = null;
            SetValidationError("IsCriticalPath", errors);
        }

        private void ValidateFreeBuffer()
        {
            string errors = null;
            SetValidationError("FreeBuffer", errors);
        }

        private DateTime _timeStamp;
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            internal set
            {
                // TimeStamp is loaded by CopyFromViewData but not written back by CopyToViewData.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTimeStamp()
        {
            string errors = null;
            SetValidationError("TimeStamp", errors);
        }

        private double _internalPersonalActualCosts;

        public double InternalPersonalActualCosts
        {
            get
            {
                return _internalPersonalActualCosts;
            }
            internal set
            {
                // Same internal-setter pattern as InternalPersonalPlannedCosts: no Validate, no
                // indexer write path, and not written back by CopyToViewData.
                if (_internalPersonalActualCosts != value)
                {
                    _internalPersonalActualCosts = value;
                    FirePropertyChanged("InternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _internalPersonalPlannedCumulatedCosts;

        public double InternalPersonalPlannedCumulatedCosts
        {
            get
            {
                return _internalPersonalPlannedCumulatedCosts;
            }
            internal set
            {
                if (_internalPersonalPlannedCumulatedCosts != value)
                {
                    _internalPersonalPlannedCumulatedCosts = value;
                    FirePropertyChanged("InternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _externalPersonalPlannedCumulatedCosts;

        public double ExternalPersonalPlannedCumulatedCosts
        {
            get
            {
                return _externalPersonalPlannedCumulatedCosts;
            }
            internal set
            {
                if (_externalPersonalPlannedCumulatedCosts != value)
                {
                    _externalPersonalPlannedCumulatedCosts = value;
                    FirePropertyChanged("ExternalPersonalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _externalPersonalActualCosts;

        public double ExternalPersonalActualCosts
        {
            get
            {
                return _externalPersonalActualCosts;
            }
            internal set
            {
                if (_externalPersonalActualCosts != value)
                {
                    _externalPersonalActualCosts = value;
                    FirePropertyChanged("ExternalPersonalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _externalPersonalPlannedCosts;

        public double ExternalPersonalPlannedCosts
        {
            get
            {
                return _externalPersonalPlannedCosts;
            }
            internal set
            {
                if (_externalPersonalPlannedCosts != value)
                {
                    _externalPersonalPlannedCosts = value;
                    FirePropertyChanged("ExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _additionalPlannedCosts;

        public double AdditionalPlannedCosts
        {
            get
            {
                return _additionalPlannedCosts;
            }
            internal set
            {
                if (_additionalPlannedCosts != value)
                {
                    _additionalPlannedCosts = value;
                    FirePropertyChanged("AdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _additionalPlannedCumulatedCosts;

        public double AdditionalPlannedCumulatedCosts
        {
            get
            {
                return _additionalPlannedCumulatedCosts;
            }
            internal set
            {
                if (_additionalPlannedCumulatedCosts != value)
                {
                    _additionalPlannedCumulatedCosts = value;
                    FirePropertyChanged("AdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _additionalActualCosts;

        public double AdditionalActualCosts
        {
            get
            {
                return _additionalActualCosts;
            }
            internal set
            {
                if (_additionalActualCosts != value)
                {
                    _additionalActualCosts = value;
                    FirePropertyChanged("AdditionalActualCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _additionalActualCumulatedCosts;

        public double AdditionalActualCumulatedCosts
        {
            get
            {
                return _additionalActualCumulatedCosts;
            }
            internal set
            {
                if (_additionalActualCumulatedCosts != value)
                {
                    _additionalActualCumulatedCosts = value;
                    FirePropertyChanged("AdditionalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _internalPersonalActualCumulatedCosts;

        public double InternalPersonalActualCumulatedCosts
        {
            get
            {
                return _internalPersonalActualCumulatedCosts;
            }
            internal set
            {
                if (_internalPersonalActualCumulatedCosts != value)
                {
                    _internalPersonalActualCumulatedCosts = value;
                    FirePropertyChanged("InternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _externalPersonalActualCumulatedCosts;

        public double ExternalPersonalActualCumulatedCosts
        {
            get
            {
                return _externalPersonalActualCumulatedCosts;
            }
            internal set
            {
                if (_externalPersonalActualCumulatedCosts != value)
                {
                    _externalPersonalActualCumulatedCosts = value;
                    FirePropertyChanged("ExternalPersonalActualCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateInternalPersonalPlannedCosts()
        {
            string errors = null;
            SetValidationError("InternalPersonalPlannedCosts", errors);
        }

        private void ValidateInternalPersonalActualCosts()
        {
            string errors = null;
            SetValidationError("InternalPersonalActualCosts", errors);
        }

        private void ValidateInternalPersonalPlannedCumulatedCosts()
        {
            string errors = null;
            SetValidationError("InternalPersonalPlannedCumulatedCosts", errors);
        }

        private void ValidateExternalPersonalPlannedCumulatedCosts()
        {
            string errors = null;
            SetValidationError("ExternalPersonalPlannedCumulatedCosts", errors);
        }

        private void ValidateExternalPersonalActualCosts()
        {
            string errors = null;
            SetValidationError("ExternalPersonalActualCosts", errors);
        }

        private void ValidateExternalPersonalPlannedCosts()
        {
            string errors = null;
            SetValidationError("ExternalPersonalPlannedCosts", errors);
        }

        private void ValidateAdditionalPlannedCosts()
        {
            string errors = null;
            SetValidationError("AdditionalPlannedCosts", errors);
        }

        private void ValidateAdditionalPlannedCumulatedCosts()
        {
            string errors = null;
            SetValidationError("AdditionalPlannedCumulatedCosts", errors);
        }

        private void ValidateAdditionalActualCosts()
        {
            string errors = null;
            SetValidationError("AdditionalActualCosts", errors);
        }

        private void ValidateAdditionalActualCumulatedCosts()
        {
            string errors = null;
            SetValidationError("AdditionalActualCumulatedCosts", errors);
        }

        private void ValidateInternalPersonalActualCumulatedCosts()
        {
            string errors = null;
            SetValidationError("InternalPersonalActualCumulatedCosts", errors);
        }

        private void ValidateExternalPersonalActualCumulatedCosts()
        {
            string errors = null;
            SetValidationError("ExternalPersonalActualCumulatedCosts", errors);
        }

        private double _cumulatedBudget;

        public double CumulatedBudget
        {
            get
            {
                return _cumulatedBudget;
            }
            internal set
            {
                // CumulatedBudget is load-only; DistributedBudget and FreeBudget below have public
                // setters that rerun Validate and have indexer cases.
                if (_cumulatedBudget != value)
                {
                    _cumulatedBudget = value;
                    FirePropertyChanged("CumulatedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _distributedBudget;

        public double DistributedBudget
        {
            get { return _distributedBudget; }
            set
            {
                if (_distributedBudget != value)
                {
                    var previousValue = _distributedBudget;
                    _distributedBudget = value;
                    Validate();
                    FirePropertyChanged("DistributedBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _freeBudget;

        public double FreeBudget
        {
            get { return _freeBudget; }
            set
            {
                if (_freeBudget != value)
                {
                    var previousValue = _freeBudget;
                    _freeBudget = value;
                    Validate();
                    FirePropertyChanged("FreeBudget");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateCumulatedBudget()
        {
            string errors = null;
            SetValidationError("CumulatedBudget", errors);
        }

        private void ValidateDistributedBudget()
        {
            string errors = null;
            SetValidationError("DistributedBudget", errors);
        }

        private void ValidateFreeBudget()
        {
            string errors = null;
            SetValidationError("FreeBudget", errors);
        }

        private double _remainingInternalPersonalPlannedCosts;

        public double RemainingInternalPersonalPlannedCosts
        {
            get
            {
                return _remainingInternalPersonalPlannedCosts;
            }
            set
            {
                // The Remaining cost values, unlike the planned and actual ones, have public
                // setters that rerun Validate and have indexer cases; CopyToViewData does not send
                // them back.
                if (_remainingInternalPersonalPlannedCosts != value)
                {
                    var previousValue = _remainingInternalPersonalPlannedCosts;
                    _remainingInternalPersonalPlannedCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingInternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _remainingExternalPersonalPlannedCosts;

        public double RemainingExternalPersonalPlannedCosts
        {
            get
            {
                return _remainingExternalPersonalPlannedCosts;
            }
            set
            {
                if (_remainingExternalPersonalPlannedCosts != value)
                {
                    var previousValue = _remainingExternalPersonalPlannedCosts;
                    _remainingExternalPersonalPlannedCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingExternalPersonalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _remainingAdditionalPlannedCosts;

        public double RemainingAdditionalPlannedCosts
        {
            get
            {
                return _remainingAdditionalPlannedCosts;
            }
            set
            {
                if (_remainingAdditionalPlannedCosts != value)
                {
                    var previousValue = _remainingAdditionalPlannedCosts;
                    _remainingAdditionalPlannedCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingAdditionalPlannedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRemainingInternalPersonalPlannedCosts()
        {
            string errors = null;
            SetValidationError("RemainingInternalPersonalPlannedCosts", errors);
        }

        private void ValidateRemainingExternalPersonalPlannedCosts()
        {
            string errors = null;
            SetValidationError("RemainingExternalPersonalPlannedCosts", errors);
        }

        private void ValidateRemainingAdditionalPlannedCosts()
        {
            string errors = null;
            SetValidationError("RemainingAdditionalPlannedCosts", errors);
        }

        private double _remainingInternalPersonalCosts;

        public double RemainingInternalPersonalCosts
        {
            get
            {
                return _remainingInternalPersonalCosts;
            }
            set
            {
                if (_remainingInternalPersonalCosts != value)
                {
                    var previousValue = _remainingInternalPersonalCosts;
                    _remainingInternalPersonalCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingInternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private double _remainingExternalPersonalCosts;

        public double RemainingExternalPersonalCosts
        {
            get
            {
                return _remainingExternalPersonalCosts;
            }
            set
            {
                if (_remainingExternalPersonalCosts != value)
                {
                    var previousValue = _remainingExternalPersonalCosts;
                    _remainingExternalPersonalCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingExternalPersonalCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRemainingInternalPersonalCosts()
        {
            string errors = null;
            SetValidationError("RemainingInternalPersonalCosts", errors);
        }

        private void ValidateRemainingExternalPersonalCosts()
        {
            string errors = null;
            SetValidationError("RemainingExternalPersonalCosts", errors);
        }

        private double _remainingAdditionalPlannedCumulatedCosts;

        public double RemainingAdditionalPlannedCumulatedCosts
        {
            get
            {
                return _remainingAdditionalPlannedCumulatedCosts;
            }
            set
            {
                if (_remainingAdditionalPlannedCumulatedCosts != value)
                {
                    var previousValue = _remainingAdditionalPlannedCumulatedCosts;
                    _remainingAdditionalPlannedCumulatedCosts = value;
                    Validate();
                    FirePropertyChanged("RemainingAdditionalPlannedCumulatedCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateRemainingAdditionalPlannedCumulatedCosts()
        {
            string errors = null;
            SetValidationError("RemainingAdditionalPlannedCumulatedCosts", errors);
        }

        /// <summary>
        /// The explicit interface members adapt the typed collections and the non-nullable dates to
        /// the shapes IActivityView declares.
        /// </summary>
        IEnumerable<IActivityView> IActivityView.ChildActivities
        {
            get
            {
                return ChildActivities;
            }
        }

        DateTime? IActivityView.StartDate
        {
            // The non-nullable DateTime is wrapped, so a read through the interface yields a
            // value, not null.
            get
            {
                return StartDate;
            }
            set
            {
                // A null from the interface is ignored, so callers cannot clear the start date
                // this way; a value goes through the normal setter with its calculation-kind and
                // validation steps.
                if(value == null)
                {
                    return;
                }
                StartDate = value.Value;
            }
        }

        DateTime? IActivityView.EndDate
        {
            get
            {
                return EndDate;
            }
            set
            {
                // Same rule as the interface StartDate: null leaves EndDate as it is, and a value
                // runs the EndDate setter.
                if (value == null)
                {
                    return;
                }
                EndDate = value.Value;
            }
        }

        IEnumerable<PredecessorViewModel> IActivityView.InputControlFlows
        {
            get
            {
                return InputControlFlows;
            }
        }

        IEnumerable<SuccessorViewModel> IActivityView.OutputControlFlows
        {
            get
            {
                return OutputControlFlows;
            }
        }

        private void ValidateIActivityViewStartDate()
        {
            string errors = null;
            SetValidationError("IActivityViewStartDate", errors);
        }

        private void ValidateIActivityViewEndDate()
        {
            string errors = null;
            SetValidationError("IActivityViewEndDate", errors);
        }

        private double _additionalPlannedRemainingCosts;

        public double AdditionalPlannedRemainingCosts
        {
            get
            {
                return _additionalPlannedRemainingCosts;
            }
            set
            {
                if (_additionalPlannedRemainingCosts != value)
                {
                    var previousValue = _additionalPlannedRemainingCosts;
                    _additionalPlannedRemainingCosts = value;
                    Validate();
                    FirePropertyChanged("AdditionalPlannedRemainingCosts");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateAdditionalPlannedRemainingCosts()
        {
            string errors = null;
            SetValidationError("AdditionalPlannedRemainingCosts", errors);
        }

        private Guid _topMostCustomizedViewTypeUuid;

        public Guid TopMostCustomizedViewTypeUuid
        {
            get { return _topMostCustomizedViewTypeUuid; }
            set
            {
                // Loaded and sent back unchanged; it is also readable and settable through the
                // indexer.
                if (_topMostCustomizedViewTypeUuid != value)
                {
                    var previousValue = _topMostCustomizedViewTypeUuid;
                    _topMostCustomizedViewTypeUuid = value;
                    Validate();
                    FirePropertyChanged("TopMostCustomizedViewTypeUuid");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTopMostCustomizedViewTypeUuid()
        {
            string errors = null;
            SetValidationError("TopMostCustomizedViewTypeUuid", errors);
        }

        private CreateActivityViewModel _createActivityViewModel;

        /// <summary>
        /// This is the view model for the model internal creation activity view.
        /// It is a optional view, which is available only for activities with available stereotypes that can be used for creation of internal activities.
        /// </summary>
        public CreateActivityViewModel CreateActivityViewModel
        {
            get { return _createActivityViewModel; }
            // No equality check: assigning even the same instance raises both events;
            // HasInlineCreateActivityRow is derived from this field.
            set 
            {
                _createActivityViewModel = value;
                FirePropertyChanged("CreateActivityViewModel");
                FirePropertyChanged("HasInlineCreateActivityRow");
            }
        }

        /// <summary>
        /// Builds the inline creation row: exits when CanInitCreateActivityViewModel is false or no
        /// settings are found, lists the creatable stereotypes by name, and assigns the result only
        /// when at least one stereotype was added.
        /// </summary>
        public void InitCreateActivityViewModel()
        {
            if (!CanInitCreateActivityViewModel)
            {
                return;
            }
            // The settings lookup is repeated here because CanInitCreateActivityViewModel returns
            // only a bool, not the settings it found.
            var settings = ProjectPlanViewModelUtil.GetThisOrParentAsGanttViewProjectSettings(this);
            if (settings == null)
            {
                return;
            }
            
            // The new view model is initialised from this activity's EntityId and parented here
            // before it is known to be kept; if it ends up with no stereotypes it is dropped and
            // CreateActivityViewModel keeps its previous value.
            var viewModel = new CreateActivityViewModel();
            viewModel.InitNew(EntityId);
            viewModel.SetParentViewModel(this);

            bool isFirst = true;
            // Ordering by Name makes the first entry the alphabetically first creatable
            // stereotype.
            foreach (var value in settings.AvailableStereoTypesForCreationOfActivities.OrderBy(s => s.Name))
            {
                SimpleStereoTypeViewModel stereoTypeViewModel = new SimpleStereoTypeViewModel
                {
                    StereoTypeHierarchy = value.StereoTypeHierarchy,
                    Icon = value.Icon
                };
                stereoTypeViewModel.SetStereotypeName(value.Name);
                stereoTypeViewModel.Init(value.EntityId, viewModel.EntityId);
                // The flag is true for the first entry and for every entry named "Activity": with
                // stereotypes "Action", "Activity" and "Task", the calls pass true, true and
                // false.
                viewModel.AddAvailableStereoType(stereoTypeViewModel, isFirst || stereoTypeViewModel.Name == "Activity");
                isFirst = false;
            }
            // Called once after all stereotypes are added, so it works on the complete list.
            viewModel.UpdateStereoTypeHierarchy();

            if (viewModel.AvailableStereoTypes.Count == 0)
            {
                return;
            }

            this.CreateActivityViewModel = viewModel;
        }

        /// <summary>
        /// Re-evaluated on each read, with checks in order: an id with create access and a
        /// non-blank stereotype id, not a milestone and of kind Activity, project settings found,
        /// creation allowed by ProjectPlanViewModelUtil, and finally the stereotype absent from
        /// StereoTypesWithHiddenCreateActivityCommand.
        /// </summary>
        public bool CanInitCreateActivityViewModel
        {
            get
            {
                if (EntityId == null || !EntityId.HasCreateAccessKind() || String.IsNullOrWhiteSpace(EntityId.StereoTypeId))
                {
                    return false;
                }
                if (IsMilestone || ActivityKind != ActivityKind.Activity)
                {
                    return false;
                }
                var settings = ProjectPlanViewModelUtil.GetThisOrParentAsGanttViewProjectSettings(this);
                if (settings == null)
                {
                    return false;
                }
                if (!ProjectPlanViewModelUtil.AllowsAddingOfCreateActivityView(this, false))
                {
                    return false;
                }
                // The hidden list is checked against EntityId.StereoTypeId, the stereotype string
                // carried by the activity's own id, not against the StereoTypeId property.
                return !settings.StereoTypesWithHiddenCreateActivityCommand.Contains(EntityId.StereoTypeId);
            }
        }

        private void ValidateCreateActivityViewModel()
        {
            string errors = null;
            SetValidationError("CreateActivityViewModel", errors);
        }

        public IProjectPlanView ProjectPlanView
        {
            get
            {
                // Null when the gantt view model is missing or does not implement
                // IProjectPlanView.
                return GanttViewModel as IProjectPlanView;
            }
        }

        public bool HasInlineCreateActivityRow
        {
            get
            {
                return this.CreateActivityViewModel != null;
            }
        }

        private bool _canHaveInlineActivityButton;

        public bool CanHaveInlineActivityButton
        {
            get
            {
                return _canHaveInlineActivityButton;
            }
            set
            {
                // Equal values return early, so the repeated true written on each load raises
                // nothing after the first.
                if (_canHaveInlineActivityButton == value)
                {
                    return;
                }

                _canHaveInlineActivityButton = value;
                FirePropertyChanged("CanHaveInlineActivityButton");
            }
        }

        public DateTime? BaselineStartDate
        {
            get
            {
                // Only non-automatic activities expose a baseline; DateTime's default value counts
                // as not calculated and gives null, and an automatic activity gives null whatever
                // CalculatedStartDate holds.
                if (SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
                {
                    if (CalculatedStartDate != default(DateTime))
                    {
                        return CalculatedStartDate;
                    }
                }
                return null;
            }
        }

        public DateTime? BaselineEndDate
        {
            get
            {
                // Mirrors BaselineStartDate for the end side, using CalculatedEndDate.
                if (SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
                {
                    if (CalculatedEndDate != default(DateTime))
                    {
                        return CalculatedEndDate;
                    }
                }
                return null;
            }
        }

        private void ValidateCanHaveInlineActivityButton()
        {
            string errors = null;
            SetValidationError("CanHaveInlineActivityButton", errors);
        }

        public object TaskLeftLabel
        {
            get
            {
                
                // Picks the left slot matching GanttLabelTaskKind; StandardTask and any unlisted
                // kind fall to the standard slot.
                switch (GanttLabelTaskKind)
                {
                    case GanttLabelTaskKind.MilestoneTask:
                        return MilestoneTaskLeftLabel;
                    case GanttLabelTaskKind.ReferencedMilestoneTask:
                        return ReferencedMilestoneTaskLeftLabel;
                    case GanttLabelTaskKind.FixedSummaryTask:
                        return FixedSummaryTaskLeftLabel;
                    case GanttLabelTaskKind.SummaryTask:
                        return SummaryTaskLeftLabel;
                    case GanttLabelTaskKind.ReferencedTask:
                        return ReferencedTaskLeftLabel;
                    case GanttLabelTaskKind.FixedTask:
                        return FixedTaskLeftLabel;
                    case GanttLabelTaskKind.StandardTask:
                    default:
                        return StandardTaskLeftLabel;
                }
            }
        }

        public object TaskCenterLabel
        {
            get
            {
                switch (GanttLabelTaskKind)
                {
                    // Milestones have no center slot in the settings, so both milestone kinds
                    // return null.
                    case GanttLabelTaskKind.MilestoneTask:
                        return null;
                    case GanttLabelTaskKind.ReferencedMilestoneTask:
                        return null;
                    case GanttLabelTaskKind.FixedSummaryTask:
                        return FixedSummaryTaskCenterLabel;
                    case GanttLabelTaskKind.SummaryTask:
                        return SummaryTaskCenterLabel;
                    case GanttLabelTaskKind.ReferencedTask:
                        return ReferencedTaskCenterLabel;

                    case GanttLabelTaskKind.FixedTask:
                        return FixedTaskCenterLabel;
                    case GanttLabelTaskKind.StandardTask:
                    default:
                        return StandardTaskCenterLabel;
                }
            }
        }

        public object TaskRightLabel
        {
            get
            {
                // Same mapping as TaskLeftLabel, using the right slots.
                switch (GanttLabelTaskKind)
                {
                    case GanttLabelTaskKind.MilestoneTask:
                        return MilestoneTaskRightLabel;
                    case GanttLabelTaskKind.ReferencedMilestoneTask:
                        return ReferencedMilestoneTaskRightLabel;
                    case GanttLabelTaskKind.FixedSummaryTask:
                        return FixedSummaryTaskRightLabel;
                    case GanttLabelTaskKind.SummaryTask:
                        return SummaryTaskRightLabel;
                    case GanttLabelTaskKind.ReferencedTask:
                        return ReferencedTaskRightLabel;

                    case GanttLabelTaskKind.FixedTask:
                        return FixedTaskRightLabel;
                    case GanttLabelTaskKind.StandardTask:
                    default:
                        return StandardTaskRightLabel;
                }
            }
        }

        public GanttLabelTaskKind GanttLabelTaskKind
        {
            get
            {
                // Order matters: milestone is checked before children, and children before
                // Referenced, so a referenced activity with children counts as FixedSummaryTask,
                // and a milestone with children stays a milestone kind.
                if (IsMilestone)
                {
                    return SchedulingKind != ActivitySchedulingKind.Referenced ? GanttLabelTaskKind.MilestoneTask : 
                    GanttLabelTaskKind.ReferencedMilestoneTask;
                }

                // Any child makes it a summary: automatic scheduling gives SummaryTask, every
                // other kind, Referenced included, gives FixedSummaryTask.
                if (ChildActivities != null && ChildActivities.Count() > 0)
                {
                    return SchedulingKind != ActivitySchedulingKind.AutomaticScheduling ? GanttLabelTaskKind.FixedSummaryTask : GanttLabelTaskKind.SummaryTask;
                }

                if (SchedulingKind == ActivitySchedulingKind.Referenced)
                {
                    return GanttLabelTaskKind.ReferencedTask;
                }

                // Leaves that are neither milestones nor referenced: automatic gives StandardTask,
                // anything else FixedTask.
                return SchedulingKind != ActivitySchedulingKind.AutomaticScheduling ? GanttLabelTaskKind.FixedTask : GanttLabelTaskKind.StandardTask;
            }
        }

        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            List<EntityId> EntityIds = new List<EntityId>();
            // For non-automatic activities each child's id is watched too, skipping children
            // without one; automatic activities add nothing here.
            if (SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                EntityIds.AddRange(ChildActivities.Where(a => a.EntityId != null).Select(a => a.EntityId));
            }
            return EntityIds;
        }

        /// <summary>
        /// Backs AvailableStereoTypes; CanChangeStereoType is derived from its count.
        /// </summary>
        private readonly ViewModelCollection<SimpleStereoTypeViewModel> _availableStereoTypes = new ViewModelCollection<SimpleStereoTypeViewModel>();

        public ReadOnlyObservableCollection<SimpleStereoTypeViewModel> AvailableStereoTypes { get; private set; }

        /// <summary>
        /// Rebuilds the stereotype choices offered for this activity, keeping an entry for the
        /// current stereotype and adding editable alternatives when allowed; with no project
        /// settings found it returns before touching the list.
        /// </summary>
        public void InitAvailableStereoTypes()
        {
            var settings = ProjectPlanViewModelUtil.GetThisOrParentAsGanttViewProjectSettings(this);
            if (settings == null)
            {
                return;
            }

            // Starts true and is cleared when an entry matching the current stereotype id is
            // found, so true after the loop means the current stereotype still has to be added.
            bool hasCurrentStereoTypeInList = true;
            // Walking backwards keeps RemoveAt from shifting entries not yet visited. Every entry
            // whose id differs from the current stereotype's is removed: with three entries where
            // index 1 matches, indices 2 and 0 are removed and one entry stays.
            for (int i = _availableStereoTypes.Count - 1; i >= 0; i--)
            {
                if (_availableStereoTypes[i].EntityId.Id != _stereoTypeId.Id)
                {
                    _availableStereoTypes.RemoveAt(i);
                }
                else
                {
                    hasCurrentStereoTypeInList = false;
                }
            }

            if (hasCurrentStereoTypeInList)
            {
                AddAvailableStereoList(_stereoTypeId, _stereoTypeName, _stereoTypeHierarchy);
            }

            // Without a list of editable stereotypes only the current entry remains, and
            // CanChangeStereoType is not raised on this path.
            var availableStereoTypes = settings.AvailableStereoTypesForEditOfActivities;
            if (availableStereoTypes == null)
            {
                return;
            }

            // Alternatives are added only when editing is allowed; otherwise the list holds just
            // the current stereotype and CanChangeStereoType reads false.
            if (CanInitAvailableStereoTypes())
            {
                // An activity with children is not offered hierarchies containing Milestone or
                // MilestoneReference, so only childless activities can switch to a milestone.
                bool hasChildActivities = _childActivities.Count > 0;

                foreach (var availableStereoType in availableStereoTypes.OrderBy(s => s.Name))
                {
                    // Skips the stereotype the activity already has, since it was kept or added
                    // above. Example: current Task, available Milestone, Phase and Task with
                    // children present gives Task, then Phase.
                    if (StereoTypeId.Id != availableStereoType.EntityId.Id)
                        if (!hasChildActivities || (!availableStereoType.StereoTypeHierarchy.StereoTypeHierarchyContainsStereoType("Milestone") 
                            && !availableStereoType.StereoTypeHierarchy.StereoTypeHierarchyContainsStereoType("MilestoneReference")))
                            AddAvailableStereoList(availableStereoType.EntityId, availableStereoType.Name,
                            availableStereoType.StereoTypeHierarchy, availableStereoType.Icon);
                }
            }

            // CanChangeStereoType reads the list count, so it is raised once the rebuild is
            // complete.
            FirePropertyChanged("CanChangeStereoType");
        }
        
        /// <summary>
        /// Each entry is initialised with the stereotype's id and this activity's EntityId; the
        /// icon is null for the current-stereotype entry because that call passes none.
        /// </summary>
        private void AddAvailableStereoList(EntityId entityId, string name, string stereoTypeHierarchy, byte[] icon = null)
        {
            SimpleStereoTypeViewModel stereoTypeViewModel = new SimpleStereoTypeViewModel()
            {
                StereoTypeHierarchy = stereoTypeHierarchy,
                Icon = icon
            };
            stereoTypeViewModel.SetStereotypeName(name);

            stereoTypeViewModel.Init(entityId, EntityId);
            _availableStereoTypes.Add(stereoTypeViewModel);
        }

        /// <summary>
        /// All must hold: the project plan view allows stereotype editing, this is not a revision
        /// view model, the id exists with write access, and the kind is Activity.
        /// </summary>
        private bool CanInitAvailableStereoTypes()
        {
            if (!ProjectPlanViewModelUtil.AllowsEditingOfActivityStereoType(ProjectPlanView))
            {
                return false;
            }
            if (IsRevisionViewModel)
            {
                return false;
            }
            if (EntityId == null || !EntityId.HasWriteAccessKind())
            {
                return false;
            }
            return ActivityKind == ActivityKind.Activity;
        }

        public bool CanChangeStereoType
        {
            get
            {
                // True only when at least one alternative sits next to the current stereotype,
                // that is, more than one entry.
                return _availableStereoTypes.Count > 1;
            }
        }

        private void ValidateAvailableStereoTypes()
        {
            string errors = null;
            SetValidationError("AvailableStereoTypes", errors);
        }

        ViewModel IActivityView.ParentViewModel
        {
            get
            {
                // The remaining explicit members forward to base-class values, so IActivityView
                // users reach them without needing the class type.
                return base.ParentViewModel;
            }
        }

        EntityId IActivityView.EntityId
        {
            get
            {
                return base.EntityId;
            }
        }

        ViewModelState IActivityView.ViewModelState
        {
            get
            {
                return base.ViewModelState;
            }
        }

        long IActivityView.InstanceId
        {
            get
            {
                return base.InstanceId;
            }
        }

        bool IActivityView.HasLazyLoadedChildren
        {
            get
            {
                return base.HasLazyLoadedChildren;
            }
        }

        bool IActivityView.AreLazyChildrenLoaded
        {
            get
            {
                return base.AreLazyChildrenLoaded;
            }
        }
    }
}
