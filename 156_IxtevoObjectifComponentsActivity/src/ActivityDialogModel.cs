/*
 * Backs an activity edit dialog. It mirrors an ActivityDialogData record in observable properties
 * and child collections, validates them, and writes them back. CopyFromViewData fills the model
 * through its setters and then normalises the scheduling state, and CopyToViewData copies the
 * edited values out again. Edits to StartDate, EndDate, Duration, Workload, Restriction,
 * RestrictionDate or the resources lead into the CalculateForChanged methods and ResourcesChanged.
 * These derive the other schedule values with an ActivityCalculator, from a cache of time
 * intervals with ratios that this class widens on demand through a service operation, and all of
 * them stop early while CanBeScheduled is false. Observers set up in the constructor keep the
 * sums, validity flags and selections of the costs and budgets current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute ties this class to ActivityDialogData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to, so passing them any other
    /// ViewData type throws an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityDialogData))]
    public class ActivityDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel, ICopySaveAndNewData
    {
        #region Constants

        /// <summary>
        /// Bounds for every date the dialog validates. ValidateStartDate, ValidateEndDate and
        /// ValidateRestrictionDate reject only values strictly before minimumDateTime or strictly
        /// after maximumDateTime, so both bounds themselves are accepted.
        /// </summary>
        private readonly DateTime minimumDateTime = new DateTime(1990, 1, 1);
        private readonly DateTime maximumDateTime = new DateTime(2050, 1, 1);
        #endregion
        #region Properties - Name

        /// <summary>
        /// Backing field of Name. ValidateName reads it directly, so both null and an empty string
        /// produce the empty-name error.
        /// </summary>
        private string _name;
        #endregion
        #region Properties - Tables

        /// <summary>
        /// Mutable backing collections of the child lists. The constructor wraps each one in a
        /// ReadOnlyObservableCollection for the public properties, so outside code changes them
        /// only through AddChild, CopyFromViewData and, where they exist, the CreateItemIn and
        /// RemoveItemFrom methods.
        /// </summary>
        private readonly ViewModelCollection<ActivityDialogActivityPortViewModel> _activityPorts = new ViewModelCollection<ActivityDialogActivityPortViewModel>();
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ActivityRealizeReqRshipViewModel> _childActivityRealizeReqRships = new ViewModelCollection<ActivityRealizeReqRshipViewModel>();
        private readonly ViewModelCollection<ActivityDialogInputControlFlowViewModel> _inputControlFlows = new ViewModelCollection<ActivityDialogInputControlFlowViewModel>();
        private readonly ViewModelCollection<ActivityDialogOutputControlFlowViewModel> _outputControlFlows = new ViewModelCollection<ActivityDialogOutputControlFlowViewModel>();
        #endregion

        /// <summary>
        /// Builds the read-only views and wires the handlers that keep derived state current. Port
        /// changes rebuild ActivityPorts, control-flow changes recompute CanBeScheduled, cost and
        /// budget changes re-validate and re-sum, and a Restriction change may fill a missing
        /// RestrictionDate.
        /// </summary>
        public ActivityDialogModel()
        {
            // The wrappers need their backing collections to exist already. _activityBacklogs,
            // _activityCosts, _budgets and _costCategories are declared further down, but C# runs
            // all field initializers before the constructor body, so each of them is created by
            // this point.
            ActivityPorts = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityDialogActivityPortViewModel>(_activityPorts);
            ChildActivityRealizeReqRships = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel>(_childActivityRealizeReqRships);
            InputControlFlows = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityDialogInputControlFlowViewModel>(_inputControlFlows);
            OutputControlFlows = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityDialogOutputControlFlowViewModel>(_outputControlFlows);
            ActivityBacklogs = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityBacklogViewModel>(_activityBacklogs);
            ActivityCosts = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityCostViewModel>(_activityCosts);
            Budgets = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityBudgetViewModel>(_budgets);
            CostCategories = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CostCategoryViewModel>(_costCategories);
            AdditionalChildren = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            // Both flags start as valid because no cost or budget has been checked yet.
            // HandleActivityCostChange and HandleBudgetChange overwrite them on the first change.
            BudgetsAreValid = true;
            ActivityCostsAreValid = true;
            
            // Observe receives PortsChanged together with the name IsInput. A port that switches
            // between input and output therefore makes the dialog replace the ActivityPorts
            // wrapper and announce it.
            _activityPorts.Observe(this, PortsChanged, nameof(ActivityDialogActivityPortViewModel.IsInput));

            // Subscribes to this model's own change events. The Restriction setter raises its
            // event only after recalculating and validating, so SetDefaultRestrictionDate sees the
            // new restriction when it fills an empty RestrictionDate from StartDate or EndDate.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Restriction))
                {
                    SetDefaultRestrictionDate();
                }
            };

            // CheckCanBeScheduled is the handler observed for both control-flow collections. It
            // reads only IsCompositeActivity and SchedulingKind, so its result does not depend on
            // which flow changed.
            _inputControlFlows.Observe(this, CheckCanBeScheduled);
            _outputControlFlows.Observe(this, CheckCanBeScheduled);

            // Structural changes of the cost list go to ActivityCostsCollectionChanged. The
            // Observe calls below react to property changes of single costs.
            _activityCosts.CollectionChanged += ActivityCostsCollectionChanged;

            // Renaming a cost calls HandleActivityCostChange with firePropertyChanged left true.
            // ActivityCosts is then announced and validity checked again, even though the
            // collection itself did not change.
            _activityCosts.Observe(this, (sender, e) => HandleActivityCostChange(), nameof(ActivityCostViewModel.Name));
            // Each observed change sums over every cost again and does not adjust by the
            // difference. For example, costs planned at 100 and 250 give 350, and editing the
            // first to 120 gives 370. ActualSum below works the same way over ActualCosts.
            _activityCosts.Observe(this, (sender, e) => PlannedSum = _activityCosts.Sum(c => c.PlannedCosts), nameof(ActivityCostViewModel.PlannedCosts));
            _activityCosts.Observe(this, (sender, e) => ActualSum = _activityCosts.Sum(c => c.ActualCosts), nameof(ActivityCostViewModel.ActualCosts));
            
            // Structural budget changes go to BudgetsCollectionChanged, and property changes of
            // single budgets go to the observers below.
            _budgets.CollectionChanged += BudgetsCollectionChanged;

            // Moving a budget's ValidFrom or ValidTo re-runs the range and overlap checks of
            // HandleBudgetChange. A change of the amount alone does not; it only refreshes
            // BudgetSum on the next line.
            _budgets.Observe(this, (sender, e) => HandleBudgetChange(), nameof(ActivityBudgetViewModel.ValidFrom), nameof(ActivityBudgetViewModel.ValidTo));
            _budgets.Observe(this, (sender, e) => BudgetSum = _budgets.Sum(c => c.Budget), nameof(ActivityBudgetViewModel.Budget));

            ObserveChildren(_activityPorts);
            ObserveChildren(_childActivityRealizeReqRships);
            ObserveChildren(_inputControlFlows);
            ObserveChildren(_outputControlFlows);
            ObserveChildren(_activityBacklogs);
            ObserveChildren(_activityCosts);
            ObserveChildren(_budgets);
            ObserveChildren(_costCategories);
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// Runs on every structural change of the cost list. On Add it takes the last of the new
        /// items, gives it the project currency unit and selects it. With a single-item Add, as
        /// done by CreateItemInActivityCosts, that is the new cost.
        /// </summary>
        private void ActivityCostsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    var activityCost = e.NewItems[e.NewItems.Count - 1] as ActivityCostViewModel;
                    if (activityCost != null)
                    {
                        activityCost.ProjectCurrencyUnit = ProjectCurrencyUnit;
                        SelectedActivityCost = activityCost;
                    }
                }
            }

            // Move is skipped because reordering changes neither validity nor sums. Every other
            // action, Remove and Reset included, re-validates without raising ActivityCosts again,
            // because the wrapped collection already raises its own CollectionChanged for the same
            // change.
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                HandleActivityCostChange(false);
            }
        }

        /// <summary>
        /// Mirrors ActivityCostsCollectionChanged for budgets. The last added budget gets the
        /// currency unit and becomes SelectedBudget, and any action except Move re-runs
        /// HandleBudgetChange without announcing Budgets.
        /// </summary>
        private void BudgetsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    var activityBudget = e.NewItems[e.NewItems.Count - 1] as ActivityBudgetViewModel;
                    if (activityBudget != null)
                    {
                        activityBudget.ProjectCurrencyUnit = ProjectCurrencyUnit;
                        SelectedBudget = activityBudget;
                    }
                }
            }

            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                HandleBudgetChange(false);
            }
        }

        /// <summary>
        /// Recomputes ActivityCostsAreValid through ActivityDialogService over the whole cost list
        /// and turns the result into a validation error. firePropertyChanged is false when called
        /// from a collection change, which announces itself, and true when called for an edit
        /// inside one cost.
        /// </summary>
        private void HandleActivityCostChange(bool firePropertyChanged = true)
        {
            if (firePropertyChanged)
            {
                FirePropertyChanged(nameof(ActivityCosts));
            }

            ActivityCostsAreValid = ActivityDialogService.ActivityCostAndSelfAreValid(ActivityCosts);

            var errorMessage = ActivityCostsAreValid ? null : "ActivityCosts invalid";
            // The error is stored under the method's own name, not under a property name. Validate
            // never writes that key, so an invalid cost list keeps its error until this method
            // runs again and finds the list valid.
            SetValidationError(nameof(HandleActivityCostChange), errorMessage);
        }

        #region Properties - ActivityCostsAreValid

        private bool _activityCostsAreValid;

        public bool ActivityCostsAreValid
        {
            get { return _activityCostsAreValid; }
            set
            {
                if (_activityCostsAreValid != value)
                {
                    _activityCostsAreValid = value;
                    FirePropertyChanged(nameof(ActivityCostsAreValid));
                }
            }
        }
        #endregion
        /// <summary>
        /// Validates the budget list against the activity's current dates and raises or clears a
        /// budget error, in the same way as HandleActivityCostChange does for costs.
        /// </summary>
        private void HandleBudgetChange(bool firePropertyChanged = true)
        {
            if (firePropertyChanged)
            {
                FirePropertyChanged(nameof(Budgets));
            }

            // ValidateTimeRanges receives the raw _startDate and _endDate fields, so this must run
            // after a date edit is stored. The StartDate and EndDate setters call it only once the
            // new date has passed its range check and the recalculation has moved the other date.
            BudgetService.ValidateTimeRanges(_budgets, _startDate, _endDate);
            // BudgetsAreValid is the negation of the invalid-or-overlapping check. The error key
            // is the method name, so the Validate pass leaves it in place.
            BudgetsAreValid = !BudgetService.AreBudgetIntervalsInvalidOrOverlapping(_budgets);

            var errorMessage = BudgetsAreValid ? null : "Budgets invalid";
            SetValidationError(nameof(HandleBudgetChange), errorMessage);
        }

        #region Properties - BudgetsAreValid

        private bool _budgetsAreValid;

        public bool BudgetsAreValid
        {
            get { return _budgetsAreValid; }
            set
            {
                if (_budgetsAreValid != value)
                {
                    _budgetsAreValid = value;
                    FirePropertyChanged(nameof(BudgetsAreValid));
                }
            }
        }

        #endregion

        #region Properties - IsValid

        /// <summary>
        /// Calls PropagateDialogValidation before reading base.IsValid, so the base result is read
        /// only after that step has run on each access.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion
        #region Properties - PlannedSum

        private double _plannedSum;

        public double PlannedSum
        {
            get { return _plannedSum; }
            set
            {
                if (_plannedSum != value)
                {
                    _plannedSum = value;
                    FirePropertyChanged(nameof(PlannedSum));
                }
            }
        }

        #endregion

        #region Properties - ActualSum

        private double _actualSum;

        public double ActualSum
        {
            get { return _actualSum; }
            set
            {
                if (_actualSum != value)
                {
                    _actualSum = value;
                    FirePropertyChanged(nameof(ActualSum));
                }
            }
        }
        #endregion

        #region Properties - BudgetSum

        private double _budgetSum;

        public double BudgetSum
        {
            get { return _budgetSum; }
            set
            {
                if (_budgetSum != value)
                {
                    _budgetSum = value;
                    FirePropertyChanged(nameof(BudgetSum));
                }
            }
        }

        #endregion

        #region ActivityPorts

        /// <summary>
        /// Creates a new ReadOnlyObservableCollection over the same _activityPorts and announces
        /// ActivityPorts. A change of IsInput on a port does not add or remove items, so replacing
        /// the wrapper gives bindings a new object to read again.
        /// </summary>
        internal void PortsChanged()
        {
            ActivityPorts = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityDialogActivityPortViewModel>(_activityPorts);
            FirePropertyChanged(nameof(ActivityPorts));
        }

        /// <summary>
        /// Every accepted name change runs the whole Validate pass before the change event, so
        /// PropertyChanged handlers already see the updated error state.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// Runs every per-property validator in turn. Only ValidateName, ValidateStartDate,
        /// ValidateEndDate and ValidateRestrictionDate can set an error; the rest store null for
        /// their property. The cost and budget errors stored by HandleActivityCostChange and
        /// HandleBudgetChange use other keys and survive this pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();

            ValidatePercentageDone();
            ValidateRestriction();
            ValidateWorkloadUnit();
            ValidateIsStarted();
            ValidateIsFinished();
            ValidateActualWorkTime();
            ValidateRemainingWorkTime();
            ValidateCalculationMode();
            ValidateStartDate();
            ValidateEndDate();
            ValidateDurationUnit();
            ValidateDuration();
            ValidateRestrictionDate();
            ValidateWorkload();
            ValidateActivityCalculationKind();
            ValidateProjectDefaultActivityCalculationMode();
            ValidateProjectDefaultWorkingTimePerDay();
            ValidateProjectId();
            ValidateActivityResourcesTimeIntervalsViewModel();
            ValidateElement();
            ValidateActivityPorts();
            ValidateSelectedInputActivityPort();
            ValidateSelectedOutputActivityPort();
            ValidateInputControlFlows();
            ValidateOutputControlFlows();
            ValidateSelectedInputControlFlow();
            ValidateSelectedOutputControlFlow();
            ValidateCanBeScheduled();
            ValidateAdditionalChildren();
            ValidateChildActivityRealizeReqRships();
            ValidateSelectedRealizeRequirement();
            ValidateIsCompositeActivity();
            ValidateIsMilestone();
            ValidateInitialAssignedActivityRealizeRequirements();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidatePosition();
            ValidateIdentifier();
            ValidateFixedPlannedWorkload();
            ValidateSchedulingKind();
            ValidateInitialStartDate();
            ValidateInitialEndDate();
            ValidateInitialWorkload();
            ValidateInitialDuration();
            ValidateWorkloadFromRequirements();
            ValidateIsWorkloadFromRequirementsLoaded();
            ValidateTicksPerDay();
            ValidateProjectDefaultActivitySchedulingKind();
            ValidateInitialSchedulingKind();
            ValidateEarnedValueCalculationKind();
            ValidateAdjustEarnedValueCalculationKindOfChildren();
            ValidateEarnedValueProgressCalculationKind();
            ValidateActivityBacklogs();
            ValidateBacklogId();
            ValidateBacklogName();
            ValidateIsReadOnly();
            ValidateElementVariationConfigurationView();
            ValidateIsPublic();
            ValidateActivityKind();
            ValidateProjectNameOfReferencedActivity();
            ValidateCustomColor();
            ValidateSetCustomColorForChildren();
            ValidateStereoTypeCustomColor();
            ValidateCanGoToBacklog();
            ValidateProjectCurrencyUnit();
            ValidateActivityCosts();
            ValidateBudgets();
            ValidateCostCategories();
            ValidateBudgetsAreValid();
            ValidateActivityCostsAreValid();
            ValidateSelectedActivityCost();
            ValidateSelectedBudget();
            ValidatePlannedSum();
            ValidateActualSum();
            ValidateBudgetSum();
            ValidateInternalPersonalActualCumulatedCosts();
            ValidateExternalPersonalActualCumulatedCosts();
            ValidateInternalPersonalPlannedCalculatedCosts();
            ValidateExternalPersonalPlannedCalculatedCosts();
            ValidateIsCreateActivityAbove();
            ValidateIsCreateActivityBelow();
            ValidateProjectParentActivityProgressCalculation();
            ValidateProcessResultAction();
            ValidateActivityDialogActivityResourcesView();
            ValidateDialogSettings();
        }

        /// <summary>
        /// Only null or empty counts as missing. A name made only of spaces passes, because
        /// IsNullOrEmpty does not trim.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), errorMessage);
        }
        #endregion
        /// <summary>
        /// Loads the dialog from its data record. Scalars come first, then the element and child
        /// collections, then a normalisation pass that adjusts restriction, calculation mode,
        /// restriction date, selections and dirty flags. The order matters because many of the
        /// setters used here start validation and calculations.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityDialogData)viewData;

            // Assignments go through the property setters, so each one runs Validate and may start
            // a recalculation. On a fresh instance CanBeScheduled is still false until it is
            // copied further down, so the calculations that the Restriction, StartDate, EndDate,
            // Duration and Workload setters start here return at once.
            Name = data.Name;

            PercentageDone = data.PercentageDone;
            Restriction = data.Restriction;
            WorkloadUnit = data.WorkloadUnit;
            IsStarted = data.IsStarted;
            IsFinished = data.IsFinished;
            ActualWorkTime = data.ActualWorkTime;
            RemainingWorkTime = data.RemainingWorkTime;
            CalculationMode = data.CalculationMode;
            StartDate = data.StartDate;
            EndDate = data.EndDate;
            DurationUnit = data.DurationUnit;
            Duration = data.Duration;
            RestrictionDate = data.RestrictionDate;
            // Workload is copied before SchedulingKind, so its setter still tests the previous
            // scheduling kind when deciding whether to mirror itself into FixedPlannedWorkload.
            Workload = data.Workload;
            ActivityCalculationKind = data.ActivityCalculationKind;
            ProjectDefaultActivityCalculationMode = data.ProjectDefaultActivityCalculationMode;
            ProjectDefaultWorkingTimePerDay = data.ProjectDefaultWorkingTimePerDay;
            ProjectId = data.ProjectId;

            // CanBeScheduled is copied only after the dates and workload. From here on, setters
            // that recalculate can take effect, for example the milestone and FixedPlannedWorkload
            // assignments below.
            CanBeScheduled = data.CanBeScheduled;
            IsCompositeActivity = data.IsCompositeActivity;
            IsMilestone = data.IsMilestone;
            Note = data.Note;
            TabPositionSettings = data.TabPositionSettings;
            Position = data.Position;
            Identifier = data.Identifier;
            FixedPlannedWorkload = data.FixedPlannedWorkload;
            // When the loaded kind differs from the current one, the SchedulingKind setter applies
            // its side effects. Kinds other than control-flow-only force FixedDuration and copy
            // Workload into FixedPlannedWorkload, and the manual branch also forces
            // AsSoonAsPossible. The checks further down re-apply or undo parts of this.
            SchedulingKind = data.SchedulingKind;
            TicksPerDay = data.TicksPerDay;

            WorkloadFromRequirements = data.WorkloadFromRequirements;
            
            ProjectDefaultActivitySchedulingKind = data.ProjectDefaultActivitySchedulingKind;
            EarnedValueCalculationKind = data.EarnedValueCalculationKind;
            AdjustEarnedValueCalculationKindOfChildren = data.AdjustEarnedValueCalculationKindOfChildren;
            EarnedValueProgressCalculationKind = data.EarnedValueProgressCalculationKind;
            IsPublic = data.IsPublic;
            ActivityKind = data.ActivityKind;
            ProjectNameOfReferencedActivity = data.ProjectNameOfReferencedActivity;
            CustomColor = data.CustomColor;
            SetCustomColorForChildren = data.SetCustomColorForChildren;
            StereoTypeCustomColor = data.StereoTypeCustomColor;


            ProjectCurrencyUnit = data.ProjectCurrencyUnit;
            InternalPersonalActualCumulatedCosts = data.InternalPersonalActualCumulatedCosts;
            ExternalPersonalActualCumulatedCosts = data.ExternalPersonalActualCumulatedCosts;
            InternalPersonalPlannedCalculatedCosts = data.InternalPersonalPlannedCalculatedCosts;
            ExternalPersonalPlannedCalculatedCosts = data.ExternalPersonalPlannedCalculatedCosts;
            ProjectParentActivityProgressCalculation = data.ProjectParentActivityProgressCalculation;

            // GetOrCreate receives this model as owner. Assigning through the Element setter also
            // makes this model the element's parent, and a null element in the data clears
            // Element.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;

            // Each child list is filled from the data's collection with this model as owner. If
            // the copy raises Add events, the cost and budget handlers already select items here,
            // and the choices made further down replace them.
            _activityPorts.CopyFromViewDataCollection(this, data.ActivityPorts);
            _childActivityRealizeReqRships.CopyFromViewDataCollection(this, data.ChildActivityRealizeReqRships);
            _inputControlFlows.CopyFromViewDataCollection(this, data.InputControlFlows);
            _outputControlFlows.CopyFromViewDataCollection(this, data.OutputControlFlows);
            _activityBacklogs.CopyFromViewDataCollection(this, data.ActivityBacklogs);
            ElementVariationConfigurationView = data.ElementVariationConfigurationView != null ? ViewModelFactory.GetOrCreate<ElementVariationConfigurationViewModel>(this, data.ElementVariationConfigurationView) : null;
            _activityCosts.CopyFromViewDataCollection(this, data.ActivityCosts);
            _budgets.CopyFromViewDataCollection(this, data.Budgets);
            _costCategories.CopyFromViewDataCollection(this, data.CostCategories);
            ActivityDialogActivityResourcesView = data.ActivityDialogActivityResourcesView != null ? ViewModelFactory.GetOrCreate<ActivityDialogActivityResourcesViewModel>(this, data.ActivityDialogActivityResourcesView) : null;
            DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);

            // Ties ResourcesChanged to PlannedWorkingTime and ProjectUserId on the resources of
            // the resources view. Later edits of a resource's planned time or assigned project
            // user then start a recalculation. This runs after the view has been assigned above.
            ActivityDialogActivityResourcesView.Observe(this, ResourcesChanged, nameof(ActivityDialogActivityResourceViewModel.PlannedWorkingTime), nameof(ActivityDialogActivityResourceViewModel.ProjectUserId));

            // Takes a snapshot of the relative workload of each requirement relationship as
            // loaded, keyed by requirement id.
            InitInitialAssignedActivityRealizeRequirements();
            // Runs with CanBeScheduled already copied. If the element's stereotype marks a
            // milestone and the flag was off, the IsMilestone setter collapses the dates and
            // zeroes workload and duration during loading, unless the model is refreshing.
            SetIsMilestone(Element);
            // The handler is attached only when an element exists, and CopyToViewData detaches the
            // same handler under the same condition, so the two calls pair up.
            if (Element != null)
            {
                _element.PropertyChanged += OnElementStereoTypeIdChanged;
            }

            // A composite activity keeps a snapshot of its loaded schedule. The SchedulingKind
            // setter restores StartDate, EndDate, Workload and Duration from it when the kind
            // switches to control-flow-only, and IsFixedSummaryTaskWithoutCalculatedValues reads
            // the loaded kind.
            if (IsCompositeActivity)
            {
                InitialStartDate = StartDate;
                InitialEndDate = EndDate;
                InitialWorkload = Workload;
                InitialDuration = Duration;
                InitialSchedulingKind = SchedulingKind;
            }

            // Every kind other than control-flow-only and automatic scheduling is loaded as
            // AsSoonAsPossible with FixedDuration. For those two kinds the loaded Workload is
            // copied into FixedPlannedWorkload instead; under automatic scheduling that setter
            // also runs CalculateForChangedWorkload when the value differs.
            if (SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling && SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                CalculationMode = ActivityCalculationMode.FixedDuration;
            }
            else
            {
                FixedPlannedWorkload = Workload;
            }

            // Manual scheduling is one of the kinds just reset, so its stored restriction and
            // restriction date are copied back here. Its CalculationMode stays FixedDuration.
            if (SchedulingKind == ActivitySchedulingKind.ManualScheduling)
            {
                Restriction = data.Restriction;
                RestrictionDate = data.RestrictionDate;
            }

            // For AsSoonAsPossible and AsLateAsPossible, the restriction date is set to the start
            // or end date respectively, so these two kinds hold a date after loading.
            if (Restriction == ActivityRestrictionKind.AsSoonAsPossible)
            {
                RestrictionDate = StartDate;
            }

            if (Restriction == ActivityRestrictionKind.AsLateAsPossible)
            {
                RestrictionDate = EndDate;
            }

            // The first backlog in list order names the activity's backlog. With no backlog the id
            // is null and the name empty, and the BacklogId setter derives CanGoToBacklog from
            // that.
            var activityBacklog = _activityBacklogs.FirstOrDefault();
            if (activityBacklog != null)
            {
                BacklogId = activityBacklog.PackageId;
                BacklogName = activityBacklog.PackageName;
            }
            else
            {
                BacklogId = null;
                BacklogName = string.Empty;
            }

            // Costs are ordered by name with NaturalSortComparer, so numbers inside names compare
            // by value; for example, "Cost 2" sorts before "Cost 10". Null items and names reach
            // the comparer as null through the ?. operators.
            _activityCosts.Sort((x, y) => new NaturalSortComparer().Compare(x?.Name, y?.Name));
            if (_activityCosts.Count > 0)
            {
                SelectedActivityCost = _activityCosts[0];
            }
            
            // Links each cost to its category by id, ignoring the id version, and clears the
            // cost's dirty flag so that these loading assignments do not count as user edits. A
            // cost whose category id matches no category gets a null SelectedCostCategory.
            foreach (var cost in _activityCosts)
            {
                cost.ProjectCurrencyUnit = ProjectCurrencyUnit;
                cost.SelectedCostCategory = CostCategories.FirstOrDefault(c => c.EntityId.EqualsIgnoreVersion(cost.CostCategoryId));
                cost.IsDirty = false;
            }

            // Prefers the budget in force today: a null ValidFrom counts as open toward the past,
            // and a null ValidTo as open toward the future. For example, with budget A ending
            // yesterday and budget B starting last week with no end, B is chosen. If none covers
            // today the first budget is taken, and with no budgets SelectedBudget keeps its value.
            var today = DateTime.Now.Date;
            var actual = _budgets.OfType<ActivityBudgetViewModel>().FirstOrDefault(h => h.ValidFrom.GetValueOrDefault(DateTime.MinValue) <= today && h.ValidTo.GetValueOrDefault(DateTime.MaxValue) >= today);
            if (actual == null)
            {
                actual = _budgets.OfType<ActivityBudgetViewModel>().FirstOrDefault();
            }

            if (actual != null)
            {
                SelectedBudget = actual;
            }

            // Every budget gets the currency unit and a cleared dirty flag, like the costs above.
            foreach (var budget in _budgets)
            {
                budget.ProjectCurrencyUnit = ProjectCurrencyUnit;
                budget.IsDirty = false;
            }

            // Cleared last, after every setter above has had its chance to mark the model dirty.
            IsDirty = false;
        }

        /// <summary>
        /// Relative workload per requirement id as it was when the dialog loaded.
        /// InitInitialAssignedActivityRealizeRequirements fills it, and other classes of the
        /// assembly can read and replace it.
        /// </summary>
        internal Dictionary<string, double> InitialAssignedActivityRealizeRequirements { get; set; }

        /// <summary>
        /// Replaces the snapshot with a new dictionary on each call. Dictionary.Add throws an
        /// ArgumentException if two relationships point to the same requirement id.
        /// </summary>
        private void InitInitialAssignedActivityRealizeRequirements()
        {
            InitialAssignedActivityRealizeRequirements = new Dictionary<string, double>();
            foreach (var req in ChildActivityRealizeReqRships)
            {
                InitialAssignedActivityRealizeRequirements.Add(req.Requirement.EntityId.Id, req.RelativeWorkload);
            }
        }

        /// <summary>
        /// Reacts only to StereoTypeId changes raised by an ElementStateViewModel and re-evaluates
        /// the milestone flag from that element. SetIsMilestone can switch IsMilestone on or off.
        /// </summary>
        private void OnElementStereoTypeIdChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ElementStateViewModel.StereoTypeId)) return;
            if (!(sender is ElementStateViewModel)) return;
            var itemView = sender as ElementStateViewModel;
            SetIsMilestone(itemView);
        }

        #region Copy from/to ViewData

        /// <summary>
        /// Writes the dialog state into the data record for saving, then detaches the element
        /// handler and adjusts backlog and colour values in the data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ActivityDialogData)viewData;
            // Most assignments copy a property as it is. Values that CopyFromViewData reads but
            // this method does not write back include ProjectId, the project defaults,
            // CanBeScheduled, IsCompositeActivity, IsMilestone, TicksPerDay, StereoTypeCustomColor
            // and the planned calculated costs.
            data.Name = Name;

            data.PercentageDone = PercentageDone;
            data.Restriction = Restriction;
            data.WorkloadUnit = WorkloadUnit;
            data.IsStarted = IsStarted;
            data.IsFinished = IsFinished;
            data.ActualWorkTime = ActualWorkTime;
            data.RemainingWorkTime = RemainingWorkTime;
            data.CalculationMode = CalculationMode;
            data.StartDate = StartDate;
            data.EndDate = EndDate;
            data.DurationUnit = DurationUnit;
            data.Duration = Duration;
            data.RestrictionDate = RestrictionDate;
            data.Workload = Workload;
            data.Note = Note;
            data.Position = Position;
            data.Identifier = Identifier;
            data.FixedPlannedWorkload = FixedPlannedWorkload;
            data.SchedulingKind = SchedulingKind;
            data.EarnedValueCalculationKind = EarnedValueCalculationKind;
            data.EarnedValueProgressCalculationKind = EarnedValueProgressCalculationKind;
            data.IsPublic = IsPublic;
            data.ActivityKind = ActivityKind;
            data.CustomColor = CustomColor;
            data.InternalPersonalActualCumulatedCosts = InternalPersonalActualCumulatedCosts;
            data.ExternalPersonalActualCumulatedCosts = ExternalPersonalActualCumulatedCosts;
            
            // Each single child is converted with GetViewData, and a missing child becomes null in
            // the data.
            data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            data.ActivityPorts = _activityPorts.GetViewDataCollection<ActivityDialogActivityPortViewData>();
            data.ChildActivityRealizeReqRships = _childActivityRealizeReqRships.GetViewDataCollection<ActivityRealizeReqRshipViewData>();
            data.InputControlFlows = _inputControlFlows.GetViewDataCollection<ActivityDialogInputControlFlowViewData>();
            data.OutputControlFlows = _outputControlFlows.GetViewDataCollection<ActivityDialogOutputControlFlowViewData>();
            data.ActivityBacklogs = _activityBacklogs.GetViewDataCollection<ActivityBacklogViewData>();
            data.ElementVariationConfigurationView = ElementVariationConfigurationView != null ? ElementVariationConfigurationView.GetViewData<ElementVariationConfigurationViewData>() : null;
            data.ActivityCosts = _activityCosts.GetViewDataCollection<ActivityCostViewData>();
            data.Budgets = _budgets.GetViewDataCollection<ActivityBudgetViewData>();
            data.ActivityDialogActivityResourcesView = ActivityDialogActivityResourcesView != null ? ActivityDialogActivityResourcesView.GetViewData<ActivityDialogActivityResourcesViewData>() : null;
            data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;

            data.TabPositionSettings = TabPositionSettings;
            data.ActivityCalculationKind = ActivityCalculationKind;
            data.AdjustEarnedValueCalculationKindOfChildren = AdjustEarnedValueCalculationKindOfChildren;

            // Detaches the StereoTypeId handler that CopyFromViewData attached to the same
            // element.
            if (Element != null)
            {
                _element.PropertyChanged -= OnElementStereoTypeIdChanged;
            }

            // This runs after data.Restriction and data.CalculationMode have been written. It
            // resets only this model's restriction and calculation mode for kinds other than
            // control-flow-only and automatic, and leaves the values being saved as they were.
            if (SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling && SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
            {
                Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                CalculationMode = ActivityCalculationMode.FixedDuration;
            }

            // An activity without a backlog id sends an empty backlog list, even when the
            // collection still holds items.
            if (BacklogId == null)
            {
                data.ActivityBacklogs.Items.Clear();
            }

            // A colour value of 0 is sent as null, so 0 and no custom colour reach the data in the
            // same form.
            if (CustomColor == 0)
            {
                data.CustomColor = null;
            }

            data.SetCustomColorForChildren = SetCustomColorForChildren;

        }
        #endregion
        /// <summary>
        /// Yields the activity's own id and then its project's id, skipping any that is null. With
        /// neither set the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (ProjectId != null) yield return ProjectId;
        }
        #region Properties - PercentageDone

        private long _percentageDone;

        /// <summary>
        /// Like most data setters here, this one acts only on a real change, runs the full Validate
        /// pass and then raises its change event, so listeners see the new validation state.
        /// </summary>
        public long PercentageDone
        {
            get { return _percentageDone; }
            set
            {
                if (_percentageDone != value)
                {
                    var oldPercentageDone = _percentageDone;
                    _percentageDone = value;
                    Validate();
                    FirePropertyChanged(nameof(PercentageDone));
                }
            }
        }
        #endregion

        #region Properties - Restriction

        private ActivityRestrictionKind _restriction;

        /// <summary>
        /// CalculateForChangedRestriction runs before Validate and before the change event. When
        /// RestrictionDate is empty and the new kind needs a date, that recalculation stops at the
        /// failed date check. The change event then lets SetDefaultRestrictionDate fill the date
        /// from StartDate or EndDate, and the RestrictionDate setter recalculates again.
        /// </summary>
        public ActivityRestrictionKind Restriction
        {
            get { return _restriction; }
            set
            {
                if (_restriction != value)
                {
                    var oldRestriction = _restriction;
                    _restriction = value;
                    CalculateForChangedRestriction();
                    Validate();
                    FirePropertyChanged(nameof(Restriction));
                }
            }
        }
        #endregion

        #region Properties - WorkloadUnit

        private WorkloadUnit _workloadUnit;

        public WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            set
            {
                if (_workloadUnit != value)
                {
                    var oldWorkloadUnit = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(WorkloadUnit));
                }
            }
        }
        #endregion

        #region Properties - IsStarted

        private bool _isStarted;

        public bool IsStarted
        {
            get { return _isStarted; }
            set
            {
                if (_isStarted != value)
                {
                    var oldIsStarted = _isStarted;
                    _isStarted = value;
                    Validate();
                    FirePropertyChanged(nameof(IsStarted));
                }
            }
        }
        #endregion

        #region Properties - IsFinished

        private bool _isFinished;

        public bool IsFinished
        {
            get { return _isFinished; }
            set
            {
                if (_isFinished != value)
                {
                    var oldIsFinished = _isFinished;
                    _isFinished = value;
                    Validate();
                    FirePropertyChanged(nameof(IsFinished));
                }
            }
        }
        #endregion

        #region Properties - ActualWorkTime

        private long _actualWorkTime;

        public long ActualWorkTime
        {
            get { return _actualWorkTime; }
            set
            {
                if (_actualWorkTime != value)
                {
                    var oldActualWorkTime = _actualWorkTime;
                    _actualWorkTime = value;
                    Validate();
                    FirePropertyChanged(nameof(ActualWorkTime));
                }
            }
        }
        #endregion

        #region Properties - RemainingWorkTime

        private long _remainingWorkTime;

        public long RemainingWorkTime
        {
            get { return _remainingWorkTime; }
            set
            {
                if (_remainingWorkTime != value)
                {
                    var oldRemainingWorkTime = _remainingWorkTime;
                    _remainingWorkTime = value;
                    Validate();
                    FirePropertyChanged(nameof(RemainingWorkTime));
                }
            }
        }
        #endregion

        #region Properties - CalculationMode

        private ActivityCalculationMode _calculationMode;

        /// <summary>
        /// A new calculation mode does not recalculate anything. CalculateForChangedCalculationMode
        /// only records CalculationMode as the calculation kind when none is recorded yet, and the
        /// next date, duration or workload edit applies the new mode.
        /// </summary>
        public ActivityCalculationMode CalculationMode
        {
            get { return _calculationMode; }
            set
            {
                if (_calculationMode != value)
                {
                    var oldCalculationMode = _calculationMode;
                    _calculationMode = value;
                    CalculateForChangedCalculationMode();
                    Validate();
                    FirePropertyChanged(nameof(CalculationMode));
                }
            }
        }
        #endregion

        #region Properties - StartDate

        private DateTime _startDate;

        /// <summary>
        /// The value is stored first so that ValidateStartDate can check it. An out-of-range date
        /// is put back to the old value, and the following Validate re-checks that old value, so if
        /// the old date was in range no error remains and the event shows the old date again. An
        /// accepted date becomes a MustStartOn restriction, moves the end date, and then budgets
        /// are re-checked against both dates.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    var oldStartDate = _startDate;
                    _startDate = value;
                    ValidateStartDate();
                    var errorMessage = string.Empty;
                    if (IsPropertyValid(nameof(StartDate), out errorMessage))
                    {
                        CalculateForChangedStartDate(true);
                        HandleBudgetChange();
                    }
                    else
                    {
                        _startDate = oldStartDate;
                    }
                    Validate();
                    FirePropertyChanged(nameof(StartDate));
                }
            }
        }
        #endregion

        #region Properties - EndDate

        private DateTime _endDate;

        /// <summary>
        /// Follows the same store, check, and then recalculate or revert steps as StartDate, with
        /// CalculateForChangedEndDate(true) as the recalculation.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    var oldEndDate = _endDate;
                    _endDate = value;
                    ValidateEndDate();
                    var errorMessage = string.Empty;
                    if (IsPropertyValid(nameof(EndDate), out errorMessage))
                    {
                        CalculateForChangedEndDate(true);
                        HandleBudgetChange();
                    }
                    else
                    {
                        _endDate = oldEndDate;
                    }
                    Validate();
                    FirePropertyChanged(nameof(EndDate));
                }
            }
        }
        #endregion

        #region Properties - DurationUnit

        private TimeUnit _durationUnit;

        public TimeUnit DurationUnit
        {
            get { return _durationUnit; }
            set
            {
                if (_durationUnit != value)
                {
                    var oldDurationUnit = _durationUnit;
                    _durationUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(DurationUnit));
                }
            }
        }
        #endregion

        #region Properties - Duration

        private long _duration;

        /// <summary>
        /// Every duration change recalculates at once. There is no range check before it, so if the
        /// calculator moves a date out of bounds, the Validate call that follows flags that date
        /// and the duration is kept.
        /// </summary>
        public long Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    var oldDuration = _duration;
                    _duration = value;
                    CalculateForChangedDuration();
                    Validate();
                    FirePropertyChanged(nameof(Duration));
                }
            }
        }
        #endregion

        #region Properties - RestrictionDate

        private DateTime? _restrictionDate;

        /// <summary>
        /// As with StartDate, an invalid value is reverted. Here invalid also covers clearing the
        /// date while Restriction needs one; for example, setting null under MustStartOn restores
        /// the previous date. An accepted value goes to CalculateForChangedRestriction, which may
        /// move StartDate or EndDate through their setters.
        /// </summary>
        public DateTime? RestrictionDate
        {
            get { return _restrictionDate; }
            set
            {
                if (_restrictionDate != value)
                {
                    var oldRestrictionDate = _restrictionDate;
                    _restrictionDate = value;
                    ValidateRestrictionDate();
                    var errorMessage = string.Empty;
                    if (IsPropertyValid(nameof(RestrictionDate), out errorMessage))
                    {
                        CalculateForChangedRestriction();
                    }
                    else
                    {
                        _restrictionDate = oldRestrictionDate;
                    }
                    Validate();
                    FirePropertyChanged(nameof(RestrictionDate));
                }
            }
        }
        #endregion

        #region Properties - Workload

        private long _workload;

        /// <summary>
        /// What a Workload edit triggers depends on the scheduling kind. Under control-flow-only
        /// scheduling it drives the calculation; under the other kinds it is only stored and
        /// validated, because FixedPlannedWorkload drives their calculation.
        /// </summary>
        public long Workload
        {
            get { return _workload; }
            set
            {
                if (_workload != value)
                {
                    var oldWorkload = _workload;
                    _workload = value;

                    // The copy into FixedPlannedWorkload does not recalculate, because that setter
                    // skips the calculation under control-flow-only scheduling.
                    // CalculateForChangedWorkload therefore runs once per Workload edit; for
                    // example, setting Workload to 40 sets FixedPlannedWorkload to 40 and then
                    // recalculates once.
                    if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        FixedPlannedWorkload = Workload;
                        CalculateForChangedWorkload();
                    }

                    Validate();
                    FirePropertyChanged(nameof(Workload));
                }
            }
        }

        /// <summary>
        /// The planned working time of the activity's resources together: the dialog's resource
        /// working time, which a change of the resources (calculation kind Resources) sets.
        /// </summary>
        public long ResourceWorkingTime
        {
            // Evaluates to 0 when no resources view is attached, because the null-conditional
            // operator makes the whole sum null before ?? applies.
            get { return ActivityDialogActivityResourcesView?.ActivityResources.Sum(res => res.PlannedWorkingTime) ?? 0; }
        }

        /// <summary>
        /// This validator and the similar ones below have no rule. Each stores a null error for its
        /// property, which clears any error stored under that name.
        /// </summary>
        private void ValidatePercentageDone()
        {
            string errorMessage = null;
            SetValidationError(nameof(PercentageDone), errorMessage);
        }

        private void ValidateRestriction()
        {
            string errorMessage = null;
            SetValidationError(nameof(Restriction), errorMessage);
        }

        private void ValidateWorkloadUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkloadUnit), errorMessage);
        }

        private void ValidateIsStarted()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsStarted), errorMessage);
        }

        private void ValidateIsFinished()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsFinished), errorMessage);
        }

        private void ValidateActualWorkTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActualWorkTime), errorMessage);
        }

        private void ValidateRemainingWorkTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(RemainingWorkTime), errorMessage);
        }

        private void ValidateCalculationMode()
        {
            string errorMessage = null;
            SetValidationError(nameof(CalculationMode), errorMessage);
        }

        private void ValidateDurationUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(DurationUnit), errorMessage);
        }

        #endregion

        /// <summary>
        /// Extends the base list with every child this model owns, each collection after the single
        /// child listed before it. Single children are added as they are, so an unset Element,
        /// ElementVariationConfigurationView, ActivityDialogActivityResourcesView or DialogSettings
        /// appears as a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_element);
            children.AddRange(_activityPorts.Cast<ViewModel>());
            children.AddRange(_childActivityRealizeReqRships.Cast<ViewModel>());
            children.AddRange(_inputControlFlows.Cast<ViewModel>());
            children.AddRange(_outputControlFlows.Cast<ViewModel>());
            children.AddRange(_activityBacklogs.Cast<ViewModel>());
            children.Add(_elementVariationConfigurationView);
            children.AddRange(_activityCosts.Cast<ViewModel>());
            children.AddRange(_budgets.Cast<ViewModel>());
            children.AddRange(_costCategories.Cast<ViewModel>());
            children.Add(_activityDialogActivityResourcesView);
            children.Add(_dialogSettings);
            children.AddRange(_additionalChildren.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes a child to its field or collection by the name of the property it belongs to, and
        /// unknown names go to the base class. Single children are stored directly in the fields,
        /// bypassing their setters, so no Validate or change event follows. Every child, including
        /// one handled by the base class, then gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "ActivityPorts")
            {
                _activityPorts.Add((ActivityDialogActivityPortViewModel)childViewModel);
            }
            else if (propertyName == "ChildActivityRealizeReqRships")
            {
                _childActivityRealizeReqRships.Add((ActivityRealizeReqRshipViewModel)childViewModel);
            }
            else if (propertyName == "InputControlFlows")
            {
                _inputControlFlows.Add((ActivityDialogInputControlFlowViewModel)childViewModel);
            }
            else if (propertyName == "OutputControlFlows")
            {
                _outputControlFlows.Add((ActivityDialogOutputControlFlowViewModel)childViewModel);
            }
            else if (propertyName == "ActivityBacklogs")
            {
                _activityBacklogs.Add((ActivityBacklogViewModel)childViewModel);
            }
            else if (propertyName == "ElementVariationConfigurationView")
            {
                _elementVariationConfigurationView = (ElementVariationConfigurationViewModel)childViewModel;
            }
            else if (propertyName == "ActivityCosts")
            {
                _activityCosts.Add((ActivityCostViewModel)childViewModel);
            }
            else if (propertyName == "Budgets")
            {
                _budgets.Add((ActivityBudgetViewModel)childViewModel);
            }
            else if (propertyName == "CostCategories")
            {
                _costCategories.Add((CostCategoryViewModel)childViewModel);
            }
            else if (propertyName == "ActivityDialogActivityResourcesView")
            {
                _activityDialogActivityResourcesView = (ActivityDialogActivityResourcesViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }


        #region Validation

        /// <summary>
        /// Checks the field and not the property, so a setter can validate a value it has just
        /// stored before deciding whether to keep it. The message key is the same one used by
        /// ValidateEndDate and ValidateRestrictionDate.
        /// </summary>
        private void ValidateStartDate()
        {
            string errorMessage = null;

            if (_startDate < minimumDateTime)
            {
                errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
            }
            else if (_startDate > maximumDateTime)
            {
                errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
            }

            SetValidationError(nameof(StartDate), errorMessage);
        }

        private void ValidateEndDate()
        {
            string errorMessage = null;

            if (_endDate < minimumDateTime)
            {
                errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
            }
            else if (_endDate > maximumDateTime)
            {
                errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
            }

            SetValidationError(nameof(EndDate), errorMessage);
        }

        private void ValidateDuration()
        {
            string errorMessage = null;
            SetValidationError(nameof(Duration), errorMessage);
        }

        /// <summary>
        /// Only restrictions tied to a date need one. AsSoonAsPossible and AsLateAsPossible accept
        /// any value, including an empty one, while every other kind needs a date within the
        /// bounds; for example, MustFinishOn with no date gets the date-is-empty error.
        /// </summary>
        private void ValidateRestrictionDate()
        {
            string errorMessage = null;

            if (Restriction != ActivityRestrictionKind.AsSoonAsPossible &&
                Restriction != ActivityRestrictionKind.AsLateAsPossible)
            {
                if (!_restrictionDate.HasValue)
                {
                    errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateIsEmpty");
                }
                else if (_restrictionDate < minimumDateTime)
                {
                    errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
                }
                else if (_restrictionDate > maximumDateTime)
                {
                    errorMessage = LocalizationService.Localize("ActivityDialog_Validation_DateNotValid");
                }
            }

            SetValidationError(nameof(RestrictionDate), errorMessage);
        }

        private void ValidateWorkload()
        {
            string errorMessage = null;
            SetValidationError(nameof(Workload), errorMessage);
        }

        #endregion
        #region Properties - ActivityCalculationKind

        private ActivityCalculationKind _activityCalculationKind;

        /// <summary>
        /// Records which kind of input drove the latest calculation. Each CalculateForChanged
        /// method and ResourcesChanged set it through this setter, which re-validates, while the
        /// SchedulingKind setter writes the field directly. CopyToViewData sends it with the data.
        /// </summary>
        public ActivityCalculationKind ActivityCalculationKind
        {
            get { return _activityCalculationKind; }
            set
            {
                if (_activityCalculationKind != value)
                {
                    var oldActivityCalculationKind = _activityCalculationKind;
                    _activityCalculationKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ActivityCalculationKind));
                }
            }
        }

        private void ValidateActivityCalculationKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityCalculationKind), errorMessage);
        }
        #endregion
        #region Properties - ProjectDefaultActivityCalculationMode

        private ActivityCalculationMode _projectDefaultActivityCalculationMode;

        /// <summary>
        /// A project-level setting copied in from the data. Its internal setter raises the event
        /// without running Validate, and CopyToViewData does not send it back.
        /// </summary>
        public ActivityCalculationMode ProjectDefaultActivityCalculationMode
        {
            get { return _projectDefaultActivityCalculationMode; }
            internal set
            {
                if (_projectDefaultActivityCalculationMode != value)
                {
                    _projectDefaultActivityCalculationMode = value;
                    FirePropertyChanged(nameof(ProjectDefaultActivityCalculationMode));
                }
            }
        }
        #endregion

        #region Properties - ProjectDefaultWorkingTimePerDay

        private long _projectDefaultWorkingTimePerDay;

        public long ProjectDefaultWorkingTimePerDay
        {
            get { return _projectDefaultWorkingTimePerDay; }
            internal set
            {
                if (_projectDefaultWorkingTimePerDay != value)
                {
                    _projectDefaultWorkingTimePerDay = value;
                    FirePropertyChanged(nameof(ProjectDefaultWorkingTimePerDay));
                }
            }
        }
        #endregion

        #region Properties - ProjectId

        private EntityId _projectId;

        /// <summary>
        /// The field is always replaced, but the event fires only for a real change of entity: from
        /// null to an id, or between ids that differ beyond their version. For example, the same
        /// project id with a newer version is stored without an event.
        /// </summary>
        public EntityId ProjectId
        {
            get { return _projectId; }
            internal set
            {
                var oldProjectId = _projectId;
                _projectId = value;
                if ((oldProjectId == null && _projectId != null)
                || (oldProjectId != null && !oldProjectId.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged(nameof(ProjectId));
                }
            }
        }

        private void ValidateProjectDefaultActivityCalculationMode()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectDefaultActivityCalculationMode), errorMessage);
        }

        private void ValidateProjectDefaultWorkingTimePerDay()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectDefaultWorkingTimePerDay), errorMessage);
        }

        private void ValidateProjectId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectId), errorMessage);
        }

        #endregion

        #region Calculation Methods (Commands)

        /// <summary>
        /// True while a calculation method runs. Only ResourcesChanged checks it, so a resource
        /// change reaching ResourcesChanged during another calculation returns there and does not
        /// start a second, nested calculation.
        /// </summary>
        private bool _isCalculating;

        /// <summary>
        /// Recalculates after a resource's planned working time or project user changes, using the
        /// resources as the driver. It returns early when the activity cannot be scheduled, during
        /// a refresh, while another calculation runs, or while the resources view reports a command
        /// that is updating resources.
        /// </summary>
        internal void ResourcesChanged()
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            if (_isCalculating)
                return;

            // Resource changes made while the resources view runs its own update command are
            // skipped here.
            if (ActivityDialogActivityResourcesView.CommandIsUpdatingResources)
            {
                return;
            }

            _isCalculating = true;

            // Loads time intervals for newly assigned project users before the calculator reads
            // them.
            EnsureAllProjectUserTimeIntervalsWithRatioExists();

            ActivityCalculationKind = ActivityCalculationKind.Resources;

            var calculator = new ActivityCalculator(this);

            // FixedDuration applies either directly or, under UseProjectDefault, when the cache's
            // DefaultActivityCalculationMode is FixedDuration. The same two-part test selects the
            // branch in each calculation method here.
            if (CalculationMode == ActivityCalculationMode.FixedDuration ||
                (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedDuration))
            {
                // In fixed-duration mode the dates stay, and only the workload is re-derived from
                // StartDate and Duration with the new resources. It goes into Workload under
                // control-flow-only scheduling and into FixedPlannedWorkload otherwise.
                if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                {
                    _workload = calculator.CalculateWorkloadInResourceTicksWithFixedDuration(StartDate, Duration);
                    FirePropertyChanged(nameof(Workload));
                }
                else
                {
                    _fixedPlannedWorkload = calculator.CalculateWorkloadInResourceTicksWithFixedDuration(StartDate, Duration);
                    FirePropertyChanged(nameof(FixedPlannedWorkload));
                }
            }
            else
            {
                // In the other modes the dates follow the workload: MustFinishOn keeps the end and
                // moves the start, and every other restriction keeps the start and moves the end.
                if (Restriction == ActivityRestrictionKind.MustFinishOn)
                {
                    _startDate = calculator.CalculateStartDateWithoutFixedDuration(_endDate, _workload);
                    FirePropertyChanged(nameof(StartDate));
                }
                else
                {
                    _endDate = calculator.CalculateEndDateWithoutFixedDuration(_startDate, _workload);

                    // These comparisons on the nullable restriction date are false when it is
                    // null, so an empty date never causes the clamp. Otherwise an end later than a
                    // FinishNotLaterThan date, or earlier than a FinishNotEarlierThan date, is set
                    // to the restriction date and the start is recomputed backwards.
                    if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                        ((Restriction == ActivityRestrictionKind.FinishNotEarlierThan) && _endDate < _restrictionDate))
                    {
                        _endDate = _restrictionDate.GetValueOrDefault();
                        _startDate = calculator.CalculateStartDateWithoutFixedDuration(_endDate, _workload);
                        FirePropertyChanged(nameof(StartDate));
                    }

                    FirePropertyChanged(nameof(EndDate));
                }

                // The duration is re-derived from the dates once they are settled. The
                // fixed-duration branch above leaves it unchanged.
                _duration = calculator.CalculateDurationInTicks(_startDate, _endDate);
                FirePropertyChanged(nameof(Duration));
            }

            // Runs in both modes after the dates and workload are settled. ActivityResources is
            // announced afterwards because the calculator works on those resources.
            calculator.CalculateOverPlannedActivityResources();
            FirePropertyChanged(nameof(ActivityResources));

            _isCalculating = false;
        }

        /// <summary>
        /// Recalculates after an accepted EndDate edit. The path depends on whether the new end
        /// conflicts with a finish restriction or the restriction is MustFinishOn.
        /// </summary>
        internal void CalculateForChangedEndDate(bool setRestriction)
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            _isCalculating = true;

            EnsureAllProjectUserTimeIntervalsWithRatioExists();

            ActivityCalculationKind = ActivityCalculationKind.EndDate;

            var calculator = new ActivityCalculator(this);

            // Conflict branch. For example, with FinishNotLaterThan at day 10 and a new end at day
            // 12, setRestriction moves the restriction date to day 12, so the edited end is kept,
            // and the start is then derived backwards from the end.
            if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                (Restriction == ActivityRestrictionKind.FinishNotEarlierThan && _endDate < _restrictionDate) ||
                _restriction == ActivityRestrictionKind.MustFinishOn)
            {
                if (setRestriction)
                {
                    // With setRestriction the restriction date follows the edit; without it the
                    // old restriction date stays.
                    _restrictionDate = _endDate;
                    FirePropertyChanged(nameof(RestrictionDate));
                }

                if (CalculationMode == ActivityCalculationMode.FixedDuration ||
                    (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedDuration))
                {
                    if (Restriction == ActivityRestrictionKind.MustStartOn)
                    {
                        _startDate = RestrictionDate.GetValueOrDefault();
                        _endDate = calculator.CalculateEndDateWithFixedDuration(_startDate, _duration);
                        FirePropertyChanged(nameof(EndDate));
                    }
                    else
                    {
                        // Here the start is worked back from the new end, keeping the duration.
                        _startDate = calculator.CalculateStartDateWithFixedDuration(_endDate, _duration);

                        if ((Restriction == ActivityRestrictionKind.StartNotEarlierThan && _startDate < _restrictionDate) ||
                            ((Restriction == ActivityRestrictionKind.StartNotLaterThan) && _startDate > _restrictionDate))
                        {
                            _startDate = RestrictionDate.GetValueOrDefault();
                            _endDate = calculator.CalculateEndDateWithFixedDuration(_startDate, _duration);
                            FirePropertyChanged(nameof(EndDate));
                        }
                    }

                    if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        _workload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                        FirePropertyChanged(nameof(Workload));
                    }
                    else
                    {
                        _fixedPlannedWorkload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                        FirePropertyChanged(nameof(FixedPlannedWorkload));
                    }
                }
                else
                {
                    if (Restriction == ActivityRestrictionKind.MustStartOn)
                    {
                        _startDate = RestrictionDate.GetValueOrDefault();
                        _endDate = calculator.CalculateEndDateWithoutFixedDuration(_startDate, _workload);
                        FirePropertyChanged(nameof(EndDate));
                    }
                    else
                    {
                        _startDate = calculator.CalculateStartDateWithoutFixedDuration(_endDate, _workload);

                        if ((Restriction == ActivityRestrictionKind.StartNotEarlierThan && _startDate < _restrictionDate) ||
                            ((Restriction == ActivityRestrictionKind.StartNotLaterThan) && _startDate > _restrictionDate))
                        {
                            _startDate = RestrictionDate.GetValueOrDefault();
                            _endDate = calculator.CalculateEndDateWithoutFixedDuration(_startDate, _workload);
                            FirePropertyChanged(nameof(EndDate));
                        }
                    }

                    _duration = calculator.CalculateDurationInTicks(_startDate, _endDate);
                    FirePropertyChanged(nameof(Duration));
                }

                FirePropertyChanged(nameof(StartDate));
            }
            else
            {
                // No conflict: the end is accepted as it is, and a start that now lies after it is
                // pulled onto the end. For example, a start on day 5 and a new end on day 3 give
                // both dates on day 3, and the duration is then computed from those equal dates.
                if (_startDate > _endDate)
                {
                    _startDate = _endDate;
                    FirePropertyChanged(nameof(StartDate));
                }

                _duration = calculator.CalculateDurationInTicks(_startDate, _endDate);
                FirePropertyChanged(nameof(Duration));

                // With fixed resources the workload stays the same and is spread again over the
                // new range. In the other modes the workload is re-derived from the dates and
                // written to Workload or FixedPlannedWorkload, depending on the scheduling kind.
                if (CalculationMode == ActivityCalculationMode.FixedResources ||
                    (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedResources))
                {
                    calculator.CalculateActivityResourceWorkingTimes(StartDate, EndDate, _workload);
                }
                else
                {
                    if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        _workload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                        FirePropertyChanged(nameof(Workload));
                    }
                    else
                    {
                        _fixedPlannedWorkload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                        FirePropertyChanged(nameof(FixedPlannedWorkload));
                    }
                }
            }
                 
            // Runs on every path through this method after the dates are settled.
            calculator.CalculateOverPlannedActivityResources();

            _isCalculating = false;
        }

        /// <summary>
        /// CalculateForChangedStartDate runs after an accepted edit of StartDate. When called from
        /// the setter, it first turns the edit into a MustStartOn restriction at the new date.
        /// allDependentActivities is taken for the callers that name it: the dialog holds its
        /// dependent activities only as ids of its output control flows, so none is calculated here.
        /// </summary>
        internal void CalculateForChangedStartDate(bool setRestriction = false, bool allDependentActivities = false)
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            _isCalculating = true;

            EnsureAllProjectUserTimeIntervalsWithRatioExists();

            ActivityCalculationKind = ActivityCalculationKind.StartDate;

            if (setRestriction)
            {
                // The fields are written directly and both events raised by hand, so the
                // Restriction and RestrictionDate setters and their own recalculation are not
                // re-entered. The Restriction event still reaches the constructor's handler, where
                // SetDefaultRestrictionDate finds a date already set and does nothing.
                _restrictionDate = _startDate;
                _restriction = ActivityRestrictionKind.MustStartOn;
                FirePropertyChanged(nameof(Restriction));
                FirePropertyChanged(nameof(RestrictionDate));
            }

            var calculator = new ActivityCalculator(this);

            if (CalculationMode == ActivityCalculationMode.FixedDuration ||
                (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedDuration))
            {
                // Reached only when setRestriction was false, because otherwise the restriction is
                // MustStartOn by now. The end stays pinned to the restriction date and the start
                // is worked back from it, so the start that was set is replaced.
                if (Restriction == ActivityRestrictionKind.MustFinishOn)
                {
                    _endDate = _restrictionDate.GetValueOrDefault();
                    _startDate = calculator.CalculateStartDateWithFixedDuration(_endDate, _duration);
                    FirePropertyChanged(nameof(StartDate));
                }
                else
                {
                    _endDate = calculator.CalculateEndDateWithFixedDuration(_startDate, _duration);

                    // Also reachable only when setRestriction was false. For example, with
                    // FinishNotLaterThan at day 10, a start on day 8 and a duration reaching day
                    // 12, the end becomes day 10 and the start is recomputed back from there.
                    if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                        ((Restriction == ActivityRestrictionKind.FinishNotEarlierThan) && _endDate < _restrictionDate))
                    {
                        _endDate = _restrictionDate.GetValueOrDefault();
                        _startDate = calculator.CalculateStartDateWithFixedDuration(_endDate, _duration);
                        FirePropertyChanged(nameof(StartDate));
                    }
                }

                // In fixed-duration mode the workload follows the dates. Control-flow-only
                // scheduling stores it in Workload and the other kinds in FixedPlannedWorkload,
                // the same split used throughout these methods.
                if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                {
                    _workload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                    FirePropertyChanged(nameof(Workload));
                }
                else
                {
                    _fixedPlannedWorkload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                    FirePropertyChanged(nameof(FixedPlannedWorkload));
                }
            }
            else
            {
                if (Restriction == ActivityRestrictionKind.MustFinishOn)
                {
                    _endDate = _restrictionDate.GetValueOrDefault();
                    _startDate = calculator.CalculateStartDateWithoutFixedDuration(_endDate, _workload);
                    FirePropertyChanged(nameof(StartDate));
                }
                else
                {
                    _endDate = calculator.CalculateEndDateWithoutFixedDuration(_startDate, _workload);

                    if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                        ((Restriction == ActivityRestrictionKind.FinishNotEarlierThan) && _endDate < _restrictionDate))
                    {
                        _endDate = _restrictionDate.GetValueOrDefault();
                        _startDate = calculator.CalculateStartDateWithoutFixedDuration(_endDate, _workload);
                        FirePropertyChanged(nameof(StartDate));
                    }
                }

                _duration = calculator.CalculateDurationInTicks(_startDate, _endDate);
                FirePropertyChanged(nameof(Duration));
            }

            // EndDate is announced in both branches, even when the clamp left it unchanged.
            FirePropertyChanged(nameof(EndDate));

            calculator.CalculateOverPlannedActivityResources();

            _isCalculating = false;
        }

        internal void CalculateForChangedDuration()
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            _isCalculating = true;

            EnsureAllProjectUserTimeIntervalsWithRatioExists();

            ActivityCalculationKind = ActivityCalculationKind.Duration;

            var calculator = new ActivityCalculator(this);

            // MustFinishOn keeps the end and moves the start back by the new duration. Every other
            // restriction keeps the start and moves the end, clamped to a finish restriction date.
            // For example, FinishNotLaterThan at day 10 with a start on day 1 and a duration that
            // would end on day 12 ends on day 10, with the start recomputed back from day 10.
            if (Restriction == ActivityRestrictionKind.MustFinishOn)
            {
                _startDate = calculator.CalculateStartDateWithFixedDuration(_endDate, _duration);
                FirePropertyChanged(nameof(StartDate));
            }
            else
            {
                _endDate = calculator.CalculateEndDateWithFixedDuration(_startDate, _duration);

                if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                    ((Restriction == ActivityRestrictionKind.FinishNotEarlierThan) && _endDate < _restrictionDate))
                {
                    _endDate = _restrictionDate.GetValueOrDefault();
                    _startDate = calculator.CalculateStartDateWithFixedDuration(_endDate, _duration);
                    FirePropertyChanged(nameof(StartDate));
                }


                FirePropertyChanged(nameof(EndDate));
            }

            // With fixed resources the workload is kept and redistributed over the new dates; the
            // other modes re-derive the workload from those dates.
            if (CalculationMode == ActivityCalculationMode.FixedResources ||
                (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedResources))
            {
                calculator.CalculateActivityResourceWorkingTimes(StartDate, EndDate, _workload);
            }
            else
            {
                if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                {
                    _workload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                    FirePropertyChanged(nameof(Workload));
                }
                else
                {
                    _fixedPlannedWorkload = calculator.CalculateWorkloadInResourceTicksWithFixedEndDate(_startDate, _endDate);
                    FirePropertyChanged(nameof(FixedPlannedWorkload));
                }
            }


            calculator.CalculateOverPlannedActivityResources();

            _isCalculating = false;
        }

        internal void CalculateForChangedWorkload()
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            _isCalculating = true;

            EnsureAllProjectUserTimeIntervalsWithRatioExists();

            ActivityCalculationKind = ActivityCalculationKind.Workload;

            var calculator = new ActivityCalculator(this);

            // Fixed duration keeps both dates and only spreads the new workload over the
            // resources. Control-flow-only scheduling spreads Workload, and the other kinds spread
            // FixedPlannedWorkload.
            if (CalculationMode == ActivityCalculationMode.FixedDuration ||
                (CalculationMode == ActivityCalculationMode.UseProjectDefault && ActivityResourcesTimeIntervalsViewModel.DefaultActivityCalculationMode == ActivityCalculationMode.FixedDuration))
            {
                if (_schedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
                {
                    calculator.CalculateActivityResourceWorkingTimes(StartDate, EndDate, _fixedPlannedWorkload);
                }
                else
                {
                    calculator.CalculateActivityResourceWorkingTimes(StartDate, EndDate, _workload);
                }
            }
            else
            {
                // Otherwise the dates move to fit the workload. MustFinishOn keeps the end and
                // moves the start, every other restriction keeps the start and moves the end with
                // the usual clamp to a finish restriction date, and the duration is derived from
                // the result. Fixed-resources mode also takes this path.
                if (Restriction == ActivityRestrictionKind.MustFinishOn)
                {
                    if (_schedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        _startDate = calculator.CalculateStartDateWithoutFixedDuration(EndDate, _fixedPlannedWorkload);
                    }
                    else
                    {
                        _startDate = calculator.CalculateStartDateWithoutFixedDuration(EndDate, _workload);
                    }
                    FirePropertyChanged(nameof(StartDate));
                }
                else
                {
                    if (_schedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        _endDate = calculator.CalculateEndDateWithoutFixedDuration(StartDate, _fixedPlannedWorkload);
                    }
                    else
                    {
                        _endDate = calculator.CalculateEndDateWithoutFixedDuration(StartDate, _workload);
                    }

                    if ((Restriction == ActivityRestrictionKind.FinishNotLaterThan && _endDate > _restrictionDate) ||
                        ((Restriction == ActivityRestrictionKind.FinishNotEarlierThan) && _endDate < _restrictionDate))
                    {
                        _endDate = _restrictionDate.GetValueOrDefault();
                        if (_schedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
                        {
                            _startDate = calculator.CalculateStartDateWithoutFixedDuration(EndDate, _fixedPlannedWorkload);
                        }
                        else
                        {
                            _startDate = calculator.CalculateStartDateWithoutFixedDuration(EndDate, _workload);
                        }
                        FirePropertyChanged(nameof(StartDate));
                    }

                    FirePropertyChanged(nameof(EndDate));
                }

                _duration = calculator.CalculateDurationInTicks(_startDate, _endDate);
                FirePropertyChanged(nameof(Duration));
            }

            calculator.CalculateOverPlannedActivityResources();

            _isCalculating = false;
        }

        /// <summary>
        /// Records the calculation kind only when none is recorded yet, so a kind set by an earlier
        /// edit is kept. No date or workload changes here.
        /// </summary>
        internal void CalculateForChangedCalculationMode()
        {
            if (!CanBeScheduled) return;

            if (ActivityCalculationKind == ActivityCalculationKind.None)
            {
                ActivityCalculationKind = ActivityCalculationKind.CalculationMode;
            }
        }

        /// <summary>
        /// Applies the current restriction to the dates through the StartDate and EndDate setters,
        /// so each move runs their full check and recalculation. It stops when RestrictionDate
        /// fails ValidateRestrictionDate, and only records Restriction as the calculation kind when
        /// no date is set.
        /// </summary>
        internal void CalculateForChangedRestriction()
        {
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            ValidateRestrictionDate();
            var errorMessage = string.Empty;
            if (!IsPropertyValid(nameof(RestrictionDate), out errorMessage))
            {
                return;
            }

            // Reached with an empty date only under AsSoonAsPossible or AsLateAsPossible, because
            // the validation above fails for every other kind without a date.
            if (!RestrictionDate.HasValue)
            {
                if (ActivityCalculationKind == ActivityCalculationKind.None)
                {
                    ActivityCalculationKind = ActivityCalculationKind.Restriction;
                }

                return;
            }

            var newDate = RestrictionDate.GetValueOrDefault();

            switch (Restriction)
            {
                // MustStartOn hands the date to the StartDate setter. If the date equals the
                // current start, the setter sees no change and nothing is recalculated.
                case ActivityRestrictionKind.MustStartOn:
                    StartDate = newDate;
                    break;
                case ActivityRestrictionKind.MustFinishOn:
                    EndDate = newDate;
                    break;
                // StartNotEarlierThan moves only a start that lies before the restriction date.
                // The move goes through the StartDate setter, whose call to
                // CalculateForChangedStartDate(true) turns the restriction into MustStartOn. For
                // example, StartNotEarlierThan at day 10 with a start on day 8 ends as MustStartOn
                // at day 10, while a start on or after day 10 only records the calculation kind.
                case ActivityRestrictionKind.StartNotEarlierThan:
                    if (StartDate < newDate)
                    {
                        StartDate = newDate;
                    }
                    else if (ActivityCalculationKind == ActivityCalculationKind.None)
                    {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    break;
                // The same as the case above with the comparison reversed, including the change to
                // MustStartOn when the start is moved.
                case ActivityRestrictionKind.StartNotLaterThan:
                    if (StartDate > newDate)
                    {
                        StartDate = newDate;
                    }
                    else if (ActivityCalculationKind == ActivityCalculationKind.None)
                    {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    break;
                // Moving the end goes through CalculateForChangedEndDate(true). The new end equals
                // the restriction date, so that method takes its no-conflict branch, and the
                // finish restriction is kept, unlike in the start-side cases above.
                case ActivityRestrictionKind.FinishNotEarlierThan:
                    if (EndDate < newDate)
                    {
                        EndDate = newDate;
                    }
                    else if (ActivityCalculationKind == ActivityCalculationKind.None)
                    {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    break;
                case ActivityRestrictionKind.FinishNotLaterThan:
                    if (EndDate > newDate)
                    {
                        EndDate = newDate;
                    }
                    else if (ActivityCalculationKind == ActivityCalculationKind.None)
                    {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    break;
                // AsSoonAsPossible and AsLateAsPossible with a date move nothing and only record
                // the calculation kind.
                default:
                    if (ActivityCalculationKind == ActivityCalculationKind.None)
                    {
                        ActivityCalculationKind = ActivityCalculationKind.Restriction;
                    }
                    break;
            }
        }
        #endregion
        #region TimeIntervalsWithRatio

        /// <summary>
        /// Merges a freshly queried period into the cache without replacing anything already
        /// cached.
        /// </summary>
        private void MergeTimeIntervalPeriods(ActivityResourcesTimeIntervalsViewModel newTimeIntervalsPeriod)
        {
            // The cached range becomes the span of both ranges: the earlier FromDate and the later
            // ToDate win. For example, a cache of days 10 to 40 merged with days 1 to 9 covers
            // days 1 to 40.
            ActivityResourcesTimeIntervalsViewModel.FromDate = newTimeIntervalsPeriod.FromDate < ActivityResourcesTimeIntervalsViewModel.FromDate ? newTimeIntervalsPeriod.FromDate : ActivityResourcesTimeIntervalsViewModel.FromDate;
            ActivityResourcesTimeIntervalsViewModel.ToDate = newTimeIntervalsPeriod.ToDate > ActivityResourcesTimeIntervalsViewModel.ToDate ? newTimeIntervalsPeriod.ToDate : ActivityResourcesTimeIntervalsViewModel.ToDate;

            // Project-level entries are matched by calendar day only. A day already cached keeps
            // its existing entry, and the incoming one is dropped.
            foreach (var newTimeIntervalsWithRatio in newTimeIntervalsPeriod.ProjectTimeIntervalsWithRatio.ToList())
            {
                var existingTimeWithRatio = ActivityResourcesTimeIntervalsViewModel.ProjectTimeIntervalsWithRatio
                    .Any(i => i.Date.Date == newTimeIntervalsWithRatio.Date.Date);
                
                if (!existingTimeWithRatio)
                {
                    ActivityResourcesTimeIntervalsViewModel.AddItemToProjectTimeIntervalsWithRatio(newTimeIntervalsWithRatio);
                }
            }

            // User entries are matched by project-user id ignoring the version. An unknown user is
            // added whole, and a known user only receives the days it lacks.
            foreach (var newUserTimeIntervalsWithRatio in newTimeIntervalsPeriod.ProjectUserTimeIntervalsWithRatio.ToList())
            {
                var existingUserTimeWithRatio = ActivityResourcesTimeIntervalsViewModel.ProjectUserTimeIntervalsWithRatio.FirstOrDefault(vm => vm.ProjectUserId.EqualsIgnoreVersion(newUserTimeIntervalsWithRatio.ProjectUserId));
                if (existingUserTimeWithRatio == null)
                {
                    ActivityResourcesTimeIntervalsViewModel.AddItemToProjectUserTimeIntervalsWithRatio(newUserTimeIntervalsWithRatio);
                }
                else
                {
                    foreach (var newTimeIntervalsWithRatio in newUserTimeIntervalsWithRatio.TimeIntervalsWithRatio.ToList())
                    {
                        var existingTimeWithRatio = existingUserTimeWithRatio.TimeIntervalsWithRatio
                            .Any(i => i.Date.Date == newTimeIntervalsWithRatio.Date.Date);
                        
                        if (!existingTimeWithRatio)
                        {
                            existingUserTimeWithRatio.AddItemToTimeIntervalsWithRatio(newTimeIntervalsWithRatio);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure every resource with a project user has entries in the cache before a
        /// calculation reads it. Only users missing from the cache are requested, over the cache's
        /// current range, so new users cover the same days as the users already cached.
        /// </summary>
        private void EnsureAllProjectUserTimeIntervalsWithRatioExists()
        {
            var projectUserIdsFromActivityResourcesWithProjectUserId = ActivityDialogActivityResourcesView.ActivityResources.Where(res => res.ProjectUserId != null).Select(res => res.ProjectUserId);

            projectUserIdsFromActivityResourcesWithProjectUserId = projectUserIdsFromActivityResourcesWithProjectUserId
                .Where(pj => !ActivityResourcesTimeIntervalsViewModel.ProjectUserTimeIntervalsWithRatio.Any
                    (user => user.ProjectUserId.EqualsIgnoreVersion(pj)));

            // Nothing is requested, and no service call made, when every assigned project user is
            // already cached or no resource has a project user.
            if (!projectUserIdsFromActivityResourcesWithProjectUserId.Any())
            {
                return;
            }

            var request = new ActivityResourceTimeIntervalRequestViewModel();
            request.Init(EntityId, OwnerEntityId);
            request.FromDate = ActivityResourcesTimeIntervalsViewModel.FromDate;
            request.ToDate = ActivityResourcesTimeIntervalsViewModel.ToDate;
            request.ProjectUserIds = projectUserIdsFromActivityResourcesWithProjectUserId.ToList();
            // The service operation is called by its service and method name, and the result is
            // read with as, so a result of any other type arrives here as null.
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService", "QueryResourceTimeIntervalsWithRatio", request, request) as ActivityResourcesTimeIntervalsViewModel;

            MergeTimeIntervalPeriods(result);
        }

        /// <summary>
        /// Fetches a new date range for every user the cache must cover: users assigned to a
        /// resource and users already cached. They are joined with a version-independent comparer,
        /// so a user with two id versions is requested once, and each cached user's entries keep
        /// spanning the whole widened range.
        /// </summary>
        private void QueryTimeIntervalsWithRatio(DateTime fromDate, DateTime toDate)
        {
            var request = new ActivityResourceTimeIntervalRequestViewModel();
            request.Init(EntityId, OwnerEntityId);
            request.FromDate = fromDate;
            request.ToDate = toDate;
            var projectUserIdsFromActivityResourcesWithProjectUserId = ActivityDialogActivityResourcesView.ActivityResources.Where(vm => vm.ProjectUserId != null).Select(vm => vm.ProjectUserId).ToList();
            var projectUserIdsFromExistingUserTimeIntervals = ActivityResourcesTimeIntervalsViewModel.ProjectUserTimeIntervalsWithRatio.Select(pu => pu.ProjectUserId);

            var resultingIds = projectUserIdsFromActivityResourcesWithProjectUserId.Union(projectUserIdsFromExistingUserTimeIntervals, new EntityId.EntityVersionIndependentComparer());
            request.ProjectUserIds = resultingIds.ToList();
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService", "QueryResourceTimeIntervalsWithRatio", request, request) as ActivityResourcesTimeIntervalsViewModel;

            MergeTimeIntervalPeriods(result);
        }

        /// <summary>
        /// Returns the time interval with ratio for one day, first widening the cache when the day
        /// lies outside it.
        /// </summary>
        internal TimeIntervalWithRatioViewModel GetTimeIntervalsWithRatio(DateTime date, ActivityDialogActivityResourceViewModel activityResource = null)
        {
            if (date.Date < ActivityResourcesTimeIntervalsViewModel.FromDate.Date)
            {
                // Widening before the cache starts from the earlier of the estimated start and the
                // requested date. That keeps the query reaching the whole schedule, so later days
                // of the same activity need no further query.
                var preCalculatedFromDate = PreCalculateStartDateForQueryingTimeIntervals();
                preCalculatedFromDate = preCalculatedFromDate < date ? preCalculatedFromDate : date;
                // The margin is one seventh of the gap in days, and at least 7. For example, with
                // an estimated start 70 days before the requested date, the margin is 10 days and
                // the query starts 80 days before that date. With an estimate after the date, the
                // gap is 0 and the margin is 7 days.
                var daysToAdd = Math.Max((date.Subtract(preCalculatedFromDate).TotalDays / 7), 7);
                var fromDate = (preCalculatedFromDate.Date - TimeSpan.FromDays(daysToAdd)).Date;
                // The queried range ends one day before the current FromDate, so days already
                // cached are not requested again. The merge then moves FromDate back to fromDate.
                QueryTimeIntervalsWithRatio(fromDate, (ActivityResourcesTimeIntervalsViewModel.FromDate.Date - TimeSpan.FromDays(1)));
            }
            else if (date.Date > ActivityResourcesTimeIntervalsViewModel.ToDate.Date)
            {
                // Symmetric widening after the cache: the margin is a seventh of the gap from the
                // date to the later of estimate and date, at least 7 days, and the query starts
                // the day after the current ToDate.
                var preCalculatedToDate = PreCalculateEndDateForQueryingTimeIntervals();
                preCalculatedToDate = preCalculatedToDate > date ? preCalculatedToDate : date;
                var daysToAdd = Math.Max((preCalculatedToDate.Subtract(date).TotalDays / 7), 7);
                var toDate = (preCalculatedToDate.Date + TimeSpan.FromDays(daysToAdd)).Date;
                QueryTimeIntervalsWithRatio((ActivityResourcesTimeIntervalsViewModel.ToDate.Date + TimeSpan.FromDays(1)), toDate);
            }

            TimeIntervalWithRatioViewModel timeIntervalWithRatio;

            // Resources with a project user read that user's own entries. A missing user or day
            // yields null; there is no fallback to the project-level entry.
            if (activityResource != null && activityResource.ProjectUserId != null)
            {
                var userTimeIntervalsWithRatio = ActivityResourcesTimeIntervalsViewModel.ProjectUserTimeIntervalsWithRatio.FirstOrDefault(p => p.ProjectUserId.EqualsIgnoreVersion(activityResource.ProjectUserId));

                if (userTimeIntervalsWithRatio == null)
                {
                    return null;
                }

                timeIntervalWithRatio = userTimeIntervalsWithRatio.TimeIntervalsWithRatio.FirstOrDefault(d => d.Date.Date == date.Date);

                if (timeIntervalWithRatio == null)
                {
                    return null;
                }
            }
            else if (activityResource != null && activityResource.ResourceRequestId != null)
            {
                // Resources with only a resource request read the project-level entry for the day,
                // the same as calls without a resource below.
                timeIntervalWithRatio = ActivityResourcesTimeIntervalsViewModel.ProjectTimeIntervalsWithRatio.FirstOrDefault(d => d.Date.Date == date.Date);                
            }
            else
            {
                timeIntervalWithRatio = ActivityResourcesTimeIntervalsViewModel.ProjectTimeIntervalsWithRatio.FirstOrDefault(d => d.Date.Date == date.Date);
            }

            return timeIntervalWithRatio;
        }

        /// <summary>
        /// Estimates how far the schedule may reach after StartDate, so that one widening query
        /// covers the whole activity. It returns the latest of three dates: a personal estimate
        /// from workload and planned resource time, an estimate from duration and the default day
        /// length, and the current end date.
        /// </summary>
        private DateTime PreCalculateEndDateForQueryingTimeIntervals()
        {
            var personalPlannedWorkTime = ActivityDialogActivityResourcesView.ActivityResources.Sum(res => res.PlannedWorkingTime);

            // The workload that drives the calculations: Workload under control-flow-only
            // scheduling, FixedPlannedWorkload otherwise.
            var actualWorkload = SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling ? _workload : _fixedPlannedWorkload;

            // All operands are whole numbers, so each division truncates. For example, a workload
            // of 300 with a planned time of 10 gives 300 / 10 = 30, 30 / 5 = 6 and 6 * 7 = 42 days
            // after the start. A workload of 40 gives 4 / 5 = 0, so the start date itself. With no
            // planned time the start date is used.
            var personalEndDate = personalPlannedWorkTime > 0 ? _startDate.Date.AddDays(actualWorkload / personalPlannedWorkTime / 5 * 7) : _startDate.Date;

            // Length of the default day in ticks, taken from the cache's default start and end
            // times of day. A value of 0 or less leads to the fallback below.
            var allResourcesPlannedDailyWorkTime = ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay.Ticks - ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay.Ticks;

            // With a positive day length the duration is turned into days by the same truncating
            // steps; for example, a duration of ten such day lengths gives 10 / 5 * 7 = 14 days.
            // Otherwise the raw duration ticks are added to the start.
            var resourceEndDate = allResourcesPlannedDailyWorkTime > 0 ? _startDate.AddDays(_duration / allResourcesPlannedDailyWorkTime / 5 * 7) : _startDate.AddTicks(_duration);

            // The latest of the three dates, each reduced to its date part. For example, estimates
            // of 42 and 14 days after the start and an end 20 days after the start give the 42-day
            // estimate.
            return GetMaxDate(personalEndDate.Date, resourceEndDate.Date, _endDate.Date);
        }

        private static DateTime GetMaxDate(params DateTime[] dates)
        {
            return dates.Max();
        }

        /// <summary>
        /// Mirror of PreCalculateEndDateForQueryingTimeIntervals counted backwards from EndDate
        /// with the same truncating steps, returning the earliest of the two estimates and the
        /// current start date.
        /// </summary>
        private DateTime PreCalculateStartDateForQueryingTimeIntervals()
        {
            var personalPlannedWorkTime = ActivityDialogActivityResourcesView.ActivityResources.Sum(res => res.PlannedWorkingTime);

            var actualWorkload = SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling ? _workload : _fixedPlannedWorkload;

            var personalStartDate = personalPlannedWorkTime > 0 ? _endDate.Date.Subtract(TimeSpan.FromDays(actualWorkload / personalPlannedWorkTime / 5 * 7)) : _endDate.Date;
            
            var allResourcesPlannedDailyWorkTime = ActivityResourcesTimeIntervalsViewModel.DefaultEndTimeOfDay.Ticks - ActivityResourcesTimeIntervalsViewModel.DefaultStartTimeOfDay.Ticks;

            var resourceStartDate = allResourcesPlannedDailyWorkTime > 0 ? _endDate.Date.Subtract(TimeSpan.FromDays(_duration / allResourcesPlannedDailyWorkTime / 5 * 7)) : _endDate.Subtract(TimeSpan.FromTicks(_duration));
            
            return GetMinDate(personalStartDate.Date, resourceStartDate.Date, _startDate.Date);
        }

        private static DateTime GetMinDate(params DateTime[] dates)
        {
            return dates.Min();
        }

        #endregion

        /// <summary>
        /// Cache of project-level and per-user time intervals with ratios, together with the range
        /// FromDate to ToDate it covers and the default times of day. It is assigned from outside
        /// this class, and the calculation code reads it without a null check, so it must be set
        /// before an edit starts a calculation.
        /// </summary>
        internal ActivityResourcesTimeIntervalsViewModel ActivityResourcesTimeIntervalsViewModel { get; set; }

        private void ValidateActivityResourcesTimeIntervalsViewModel()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityResourcesTimeIntervalsViewModel), errorMessage);
        }

        public ReadOnlyObservableCollection<ActivityDialogActivityPortViewModel> ActivityPorts { get; private set; }

        /// <summary>
        /// With localInitialization the port is created here and initialised with InitNew for this
        /// activity's EntityId; otherwise ViewModelService.InitViewModel creates it. In both cases
        /// it is added through the Add overload that takes this model.
        /// </summary>
        public ActivityDialogActivityPortViewModel CreateItemInActivityPorts(bool localInitialization)
        {
            ActivityDialogActivityPortViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityDialogActivityPortViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityDialogActivityPortViewModel>(this, 0, null);
            }

            _activityPorts.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromActivityPorts(ActivityDialogActivityPortViewModel item)
        {
            _activityPorts.Remove(item);
        }
        #region Properties - Element

        private ElementStateViewModel _element;

        /// <summary>
        /// Assigning an element makes this model its parent and re-validates. The StereoTypeId
        /// handler is not attached here; only CopyFromViewData attaches it.
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;

                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        private void ValidateElement()
        {
            string errorMessage = null;
            SetValidationError(nameof(Element), errorMessage);
        }

        #endregion

        #region Selections and Calculations

        #region Properties - SelectedInputActivityPort

        private ActivityDialogActivityPortViewModel _selectedInputActivityPort;

        /// <summary>
        /// The selection setters call no Validate and pass false as a second argument to
        /// FirePropertyChanged, unlike the data setters and the cost and budget selections.
        /// </summary>
        public ActivityDialogActivityPortViewModel SelectedInputActivityPort
        {
            get { return _selectedInputActivityPort; }
            set
            {
                if (_selectedInputActivityPort != value)
                {
                    _selectedInputActivityPort = value;
                    FirePropertyChanged(nameof(SelectedInputActivityPort), false);
                }
            }
        }
        #endregion

        #region Properties - SelectedOutputActivityPort

        private ActivityDialogActivityPortViewModel _selectedOutputActivityPort;

        public ActivityDialogActivityPortViewModel SelectedOutputActivityPort
        {
            get { return _selectedOutputActivityPort; }
            set
            {
                if (_selectedOutputActivityPort != value)
                {
                    _selectedOutputActivityPort = value;
                    FirePropertyChanged(nameof(SelectedOutputActivityPort), false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Adding or removing a flow here reaches CheckCanBeScheduled through the observer set up
        /// in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityDialogInputControlFlowViewModel> InputControlFlows { get; private set; }

        /// <summary>
        /// Defaults to local initialisation, unlike the port, backlog, cost and budget factories,
        /// which take the flag without a default.
        /// </summary>
        public ActivityDialogInputControlFlowViewModel CreateItemInInputControlFlows(bool localInitialization = true)
        {
            ActivityDialogInputControlFlowViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityDialogInputControlFlowViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityDialogInputControlFlowViewModel>(this, 0, null);
            }

            _inputControlFlows.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromInputControlFlows(ActivityDialogInputControlFlowViewModel item)
        {
            _inputControlFlows.Remove(item);
        }

        public ReadOnlyObservableCollection<ActivityDialogOutputControlFlowViewModel> OutputControlFlows { get; private set; }

        public ActivityDialogOutputControlFlowViewModel CreateItemInOutputControlFlows(bool localInitialization = true)
        {
            ActivityDialogOutputControlFlowViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityDialogOutputControlFlowViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityDialogOutputControlFlowViewModel>(this, 0, null);
            }

            _outputControlFlows.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromOutputControlFlows(ActivityDialogOutputControlFlowViewModel item)
        {
            _outputControlFlows.Remove(item);
        }

        private void ValidateSelectedInputActivityPort()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedInputActivityPort), errorMessage);
        }

        private void ValidateSelectedOutputActivityPort()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedOutputActivityPort), errorMessage);
        }


        #region Properties - SelectedInputControlFlow

        private ActivityDialogInputControlFlowViewModel _selectedInputControlFlow;

        public ActivityDialogInputControlFlowViewModel SelectedInputControlFlow
        {
            get { return _selectedInputControlFlow; }
            set
            {
                if (_selectedInputControlFlow != value)
                {
                    _selectedInputControlFlow = value;
                    FirePropertyChanged(nameof(SelectedInputControlFlow), false);
                }
            }
        }
        #endregion

        #region Properties - SelectedOutputControlFlow

        private ActivityDialogOutputControlFlowViewModel _selectedOutputControlFlow;

        public ActivityDialogOutputControlFlowViewModel SelectedOutputControlFlow
        {
            get { return _selectedOutputControlFlow; }
            set
            {
                if (_selectedOutputControlFlow != value)
                {
                    _selectedOutputControlFlow = value;
                    FirePropertyChanged(nameof(SelectedOutputControlFlow), false);
                }
            }
        }
        #endregion

        private void ValidateSelectedInputControlFlow()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedInputControlFlow), errorMessage);
        }

        private void ValidateSelectedOutputControlFlow()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedOutputControlFlow), errorMessage);
        }

        #endregion

        #region Properties - CanBeScheduled

        private bool _canBeScheduled;

        /// <summary>
        /// Gate for every calculation in this class. While it is false, the CalculateForChanged
        /// methods, ResourcesChanged and SetMilestoneProperties return at once, so edits are stored
        /// and validated but no dependent value moves. CheckCanBeScheduled and CopyFromViewData set
        /// it.
        /// </summary>
        public bool CanBeScheduled
        {
            get { return _canBeScheduled; }
            set
            {
                if (_canBeScheduled != value)
                {
                    var oldCanBeScheduled = _canBeScheduled;
                    _canBeScheduled = value;
                    Validate();
                    FirePropertyChanged(nameof(CanBeScheduled));
                }
            }
        }

        private void ValidateCanBeScheduled()
        {
            string errorMessage = null;
            SetValidationError(nameof(CanBeScheduled), errorMessage);
        }
        #endregion

        /// <summary>
        /// Children of any ViewModel type, filled by CopyFromViewData or by AddChild under the name
        /// AdditionalChildren. GetChildren includes them, and this class offers no create or remove
        /// method for them.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        public ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel> ChildActivityRealizeReqRships { get; private set; }

        /// <summary>
        /// Same creation steps as for ports, but the flag defaults to local initialisation.
        /// </summary>
        public ActivityRealizeReqRshipViewModel CreateItemInChildActivityRealizeReqRships(bool localInitialization = true)
        {
            ActivityRealizeReqRshipViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityRealizeReqRshipViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityRealizeReqRshipViewModel>(this, 0, null);
            }

            _childActivityRealizeReqRships.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromChildActivityRealizeReqRships(ActivityRealizeReqRshipViewModel item)
        {
            _childActivityRealizeReqRships.Remove(item);
        }

        #region Properties - SelectedRealizeRequirement

        private ActivityRealizeReqRshipViewModel _selectedRealizeRequirement;

        public ActivityRealizeReqRshipViewModel SelectedRealizeRequirement
        {
            get { return _selectedRealizeRequirement; }
            set
            {
                if (_selectedRealizeRequirement != value)
                {
                    _selectedRealizeRequirement = value;
                    FirePropertyChanged(nameof(SelectedRealizeRequirement), false);
                }
            }
        }
        #endregion

        private void ValidateSelectedRealizeRequirement()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedRealizeRequirement), errorMessage);
        }

        private void ValidateCommandIsUpdatingResources()
        {
            string errorMessage = null;
            SetValidationError("CommandIsUpdatingResources", errorMessage);
        }

        /// <summary>
        /// Fills an empty restriction date after a Restriction change: start-based kinds take
        /// StartDate, finish-based kinds take EndDate, and the two unrestricted kinds stay empty.
        /// It does nothing while the model is changing or refreshing, or when a date is already
        /// set, so an existing date is not replaced.
        /// </summary>
        private void SetDefaultRestrictionDate()
        {
            if (IsChanging || IsRefreshing)
            {
                return;
            }

            if (RestrictionDate.HasValue)
            {
                return;
            }

            switch (Restriction)
            {
                case ActivityRestrictionKind.MustStartOn:
                case ActivityRestrictionKind.StartNotEarlierThan:
                case ActivityRestrictionKind.StartNotLaterThan:
                    RestrictionDate = StartDate;
                    break;
                case ActivityRestrictionKind.MustFinishOn:
                case ActivityRestrictionKind.FinishNotEarlierThan:
                case ActivityRestrictionKind.FinishNotLaterThan:
                    RestrictionDate = EndDate;
                    break;
                default:
                    break;
            }
        }

        #region Properties - IsCompositeActivity

        private bool _isCompositeActivity;

        /// <summary>
        /// Raises the two derived composite flags before re-validating. CanBeScheduled is not
        /// recomputed here; only CheckCanBeScheduled does that.
        /// </summary>
        public bool IsCompositeActivity
        {
            get { return _isCompositeActivity; }
            set
            {
                if (_isCompositeActivity != value)
                {
                    var oldIsCompositeActivity = _isCompositeActivity;
                    _isCompositeActivity = value;
                    FirePropertyChanged(nameof(IsCompositeActivityWithAutomaticScheduling));
                    FirePropertyChanged(nameof(IsCompositeActivityWithManualScheduling));
                    Validate();
                    FirePropertyChanged(nameof(IsCompositeActivity));
                }
            }
        }

        private void ValidateIsCompositeActivity()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsCompositeActivity), errorMessage);
        }

        #endregion

        #region Properties - IsMilestone
        private bool _isMilestone;

        /// <summary>
        /// SetMilestoneProperties runs before Validate, so the collapsed dates are validated
        /// together with the new flag. Turning the flag off leaves dates and workload as they are.
        /// </summary>
        public bool IsMilestone
        {
            get { return _isMilestone; }
            set
            {
                if (_isMilestone != value)
                {
                    var oldIsMilestone = _isMilestone;
                    _isMilestone = value;
                    SetMilestoneProperties();
                    Validate();
                    FirePropertyChanged(nameof(IsMilestone));
                }
            }
        }

        private void ValidateIsMilestone()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsMilestone), errorMessage);
        }

        /// <summary>
        /// Derives IsMilestone from the element's stereotype. Nothing changes when there is no
        /// element, or when the available stereotypes include none named Milestone. Otherwise the
        /// flag becomes true when the current stereotype's HierarchicalSuperStereoTypeId begins
        /// with that of the Milestone stereotype, and false when it does not or when no current
        /// stereotype is found.
        /// </summary>
        private void SetIsMilestone(ElementStateViewModel elementStateView)
        {
            if (elementStateView == null) return;
            var stereoType = elementStateView.AvailableStereoTypes.FirstOrDefault(st => st.Name == "Milestone");

            if (stereoType == null) return;

            var currentStereoType = elementStateView.AvailableStereoTypes.FirstOrDefault(st => st.EntityId.EqualsIgnoreVersion(elementStateView.StereoTypeId));

            IsMilestone = currentStereoType != null && currentStereoType.HierarchicalSuperStereoTypeId.StartsWith(stereoType.HierarchicalSuperStereoTypeId);
        }

        /// <summary>
        /// Turns a milestone into a zero-length activity with no workload. It acts only when the
        /// flag is on, the activity can be scheduled and the model is not refreshing.
        /// </summary>
        private void SetMilestoneProperties()
        {
            if (!_isMilestone) return;
            if (!CanBeScheduled) return;

            if (IsRefreshing)
                return;

            var newStartDate = StartDate;
            var newEndDate = EndDate;
            var newRestrictionDate = RestrictionDate;

            // Collapses the activity to a single point in time. Finish-based restrictions and
            // AsLateAsPossible keep the end and copy it to the start; start-based restrictions and
            // AsSoonAsPossible keep the start and copy it to the end. For example, MustFinishOn
            // with the end on day 10 puts both dates on day 10. The two unrestricted kinds also
            // drop the restriction date.
            switch (Restriction)
            {
                case ActivityRestrictionKind.MustFinishOn:
                case ActivityRestrictionKind.FinishNotEarlierThan:
                case ActivityRestrictionKind.FinishNotLaterThan:
                    newStartDate = EndDate;
                    break;
                case ActivityRestrictionKind.MustStartOn:
                case ActivityRestrictionKind.StartNotEarlierThan:
                case ActivityRestrictionKind.StartNotLaterThan:
                    newEndDate = StartDate;
                    break;
                case ActivityRestrictionKind.AsSoonAsPossible:
                    newEndDate = StartDate;
                    newRestrictionDate = null;
                    break;
                case ActivityRestrictionKind.AsLateAsPossible:
                    newStartDate = EndDate;
                    newRestrictionDate = null;
                    break;
                default:
                    break;
            }

            // Written to the fields so that the date setters, with their range checks and
            // recalculations, are not re-entered; the events are raised by hand instead.
            _startDate = newStartDate;
            _endDate = newEndDate;
            _restrictionDate = newRestrictionDate;
            FirePropertyChanged(nameof(StartDate));
            FirePropertyChanged(nameof(EndDate));
            FirePropertyChanged(nameof(RestrictionDate));

            _workload = 0;
            _fixedPlannedWorkload = 0;
            _duration = 0;
            FirePropertyChanged(nameof(Workload));
            FirePropertyChanged(nameof(Duration));

            // Both go through their setters. The calculation mode only records a calculation kind
            // if none is set, and a switch to control-flow-only scheduling runs the SchedulingKind
            // setter's recalculation, which for a composite activity first assigns the loaded
            // StartDate, EndDate, Workload and Duration. If the kind already was
            // control-flow-only, that setter does nothing, and the final
            // CalculateForChangedWorkload recomputes from the current values.
            CalculationMode = ActivityCalculationMode.FixedWorkload;
            SchedulingKind = ActivitySchedulingKind.ControlFlowOnlyScheduling;
            CalculateForChangedWorkload();
        }
        #endregion

        private void ValidateInitialAssignedActivityRealizeRequirements()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialAssignedActivityRealizeRequirements), errorMessage);
        }

        #region Properties - Note

        private string _note;

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    var oldNote = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
                }
            }
        }

        private void ValidateNote()
        {
            string errorMessage = null;
            SetValidationError(nameof(Note), errorMessage);
        }

        #endregion

        #region Properties - TabPositionSettings

        private string _tabPositionSettings;

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldTabPositionSettings = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            SetValidationError(nameof(TabPositionSettings), errorMessage);
        }

        #endregion

        private void ValidateActivityPorts()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityPorts), errorMessage);
        }

        private void ValidateInputControlFlows()
        {
            string errorMessage = null;
            SetValidationError(nameof(InputControlFlows), errorMessage);
        }

        private void ValidateOutputControlFlows()
        {
            string errorMessage = null;
            SetValidationError(nameof(OutputControlFlows), errorMessage);
        }

        private void ValidateChildActivityRealizeReqRships()
        {
            string errorMessage = null;
            SetValidationError(nameof(ChildActivityRealizeReqRships), errorMessage);
        }

        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;
            SetValidationError(nameof(AdditionalChildren), errorMessage);
        }

        #region Properties - Position

        private long _position;

        private void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError(nameof(Position), errorMessage);
        }

        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    var oldPosition = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }
        #endregion

        #region Properties - Identifier

        private string _identifier;

        public string Identifier
        {
            get { return _identifier; }
            set
            {
                if (_identifier != value)
                {
                    var oldIdentifier = _identifier;
                    _identifier = value;
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        private void ValidateIdentifier()
        {
            string errorMessage = null;
            SetValidationError(nameof(Identifier), errorMessage);
        }

        #endregion

        #region Properties - FixedPlannedWorkload

        private long _fixedPlannedWorkload;

        /// <summary>
        /// Drives the calculation only for kinds other than control-flow-only. Under that kind
        /// Workload is the driving value and copies itself here, so a Workload edit runs
        /// CalculateForChangedWorkload once, from the Workload setter.
        /// </summary>
        public long FixedPlannedWorkload
        {
            get { return _fixedPlannedWorkload; }
            set
            {
                if (_fixedPlannedWorkload != value)
                {
                    var oldFixedPlannedWorkload = _fixedPlannedWorkload;
                    _fixedPlannedWorkload = value;

                    if (SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
                    {
                        CalculateForChangedWorkload();
                    }

                    Validate();
                    FirePropertyChanged(nameof(FixedPlannedWorkload));
                }
            }
        }
        #endregion

        #region Properties - SchedulingKind

        private ActivitySchedulingKind _schedulingKind;

        /// <summary>
        /// Switching the kind changes how the schedule is calculated: each branch below resets the
        /// calculation mode or restriction for the new kind, and afterwards CanBeScheduled and the
        /// calculation kind are updated.
        /// </summary>
        public ActivitySchedulingKind SchedulingKind
        {
            get { return _schedulingKind; }
            set
            {
                if (_schedulingKind != value)
                {
                    var oldSchedulingKind = _schedulingKind;
                    _schedulingKind = value;

                    if (value != oldSchedulingKind)
                    {
                        // Switching to control-flow-only scheduling puts a composite activity back
                        // on the schedule it was loaded with. This goes through the setters, so
                        // each value is validated and may recalculate, and a recalculation from
                        // the workload follows.
                        if (SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
                        {
                            if (IsCompositeActivity)
                            {
                                StartDate = InitialStartDate;
                                EndDate = InitialEndDate;
                                Workload = InitialWorkload;
                                Duration = InitialDuration;
                            }

                            CalculateForChangedWorkload();
                        }
                        else if (SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
                        {
                            // Automatic scheduling uses fixed duration and takes the current
                            // Workload as the fixed planned workload. The FixedPlannedWorkload
                            // setter recalculates when that value differs.
                            CalculationMode = ActivityCalculationMode.FixedDuration;
                            FixedPlannedWorkload = Workload;
                        }
                        else
                        {
                            // Every other kind, manual scheduling included, is reset to fixed
                            // duration, AsSoonAsPossible and the current workload, as
                            // CopyFromViewData does on load.
                            CalculationMode = ActivityCalculationMode.FixedDuration;
                            Restriction = ActivityRestrictionKind.AsSoonAsPossible;
                            FixedPlannedWorkload = Workload;
                        }

                        FirePropertyChanged(nameof(IsCompositeActivityWithAutomaticScheduling));
                        FirePropertyChanged(nameof(IsCompositeActivityWithManualScheduling));
                        // CanBeScheduled is recomputed only after the branch above, so
                        // calculations started inside the branch still see the previous value. For
                        // example, a composite activity moving from manual to control-flow-only
                        // scheduling still has CanBeScheduled false there, so those calculations
                        // return at once, and only then does the flag become true.
                        CheckCanBeScheduled();
                        // The field is set directly, without an event of its own. The next
                        // calculation method overwrites it through the property.
                        _activityCalculationKind = ActivityCalculationKind.Duration;
                    }

                    Validate();
                    FirePropertyChanged(nameof(SchedulingKind));
                }
            }
        }

        private void ValidateFixedPlannedWorkload()
        {
            string errorMessage = null;
            SetValidationError(nameof(FixedPlannedWorkload), errorMessage);
        }

        private void ValidateSchedulingKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(SchedulingKind), errorMessage);
        }

        #endregion

        #region Properties - IsCompositeActivityWithAutomaticScheduling

        /// <summary>
        /// True for a composite activity under control-flow-only scheduling. The
        /// IsCompositeActivity and SchedulingKind setters both raise its change event.
        /// </summary>
        public bool IsCompositeActivityWithAutomaticScheduling
        {
            get { return IsCompositeActivity && SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling; }
        }

        #endregion

        /// <summary>
        /// Depends only on IsCompositeActivity and SchedulingKind. A non-composite activity can
        /// always be scheduled, and a composite one only under control-flow-only or automatic
        /// scheduling; for example, a composite under manual scheduling gives false.
        /// </summary>
        public void CheckCanBeScheduled()
        {
            CanBeScheduled = !IsCompositeActivity || SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling || SchedulingKind == ActivitySchedulingKind.AutomaticScheduling;
        }

        #region Calculated values

        /// <summary>
        /// Snapshot of a composite activity's loaded schedule, taken in CopyFromViewData. For other
        /// activities these keep whatever they already held, which on a fresh model are default
        /// values.
        /// </summary>
        public DateTime InitialStartDate { get; set; }
        public DateTime InitialEndDate { get; set; }
        public long InitialWorkload { get; set; }
        public long InitialDuration { get; set; }
        public ActivitySchedulingKind InitialSchedulingKind { get; set; }

        #endregion        

        #region Properties - IsCompositeActivityWithManualScheduling

        /// <summary>
        /// For composite activities, the complement of IsCompositeActivityWithAutomaticScheduling:
        /// any kind other than control-flow-only.
        /// </summary>
        public bool IsCompositeActivityWithManualScheduling
        {
            get { return IsCompositeActivity && SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling; }
        }

        #endregion


        #region Properties - WorkloadFromRequirements

        private long _workloadFromRequirements;

        /// <summary>
        /// Gets or sets the value of the Workload from Assigned Real. Reqs.
        /// </summary>
        public long WorkloadFromRequirements
        {
            get { return _workloadFromRequirements; }
            set
            {
                if (_workloadFromRequirements != value)
                {
                    _workloadFromRequirements = value;
                    Validate();
                    FirePropertyChanged(nameof(WorkloadFromRequirements));
                }
            }
        }

        /// <summary>
        /// Validates the properties.
        /// </summary>
        private void ValidateWorkloadFromRequirements()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkloadFromRequirements), errorMessage);
        }

        #endregion

        #region Properties - IsWorkloadFromRequirementsLoaded

        /// <summary>
        /// Starts as true on a new model and is neither copied from nor written to the data.
        /// </summary>
        private bool _isWorkloadFromRequirementsLoaded = true;

        /// <summary>
        /// Gets or sets the value that indicates whether the workload from requirements has been loaded or not.
        /// </summary>
        public bool IsWorkloadFromRequirementsLoaded
        {
            get { return _isWorkloadFromRequirementsLoaded; }
            set
            {
                if (_isWorkloadFromRequirementsLoaded != value)
                {
                    _isWorkloadFromRequirementsLoaded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsWorkloadFromRequirementsLoaded));
                }
            }
        }

        private readonly string[] _ignoredProperties = { nameof(WorkloadFromRequirements), nameof(IsWorkloadFromRequirementsLoaded) };

        /// <summary>
        /// Gets the collection of property names that should be ignored for the dirty flag.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => _ignoredProperties;

        #endregion

        #region Properties - TicksPerDay

        private long _ticksPerDay;

        /// <summary>
        /// Gets or sets the ticks per day.
        /// </summary>
        public long TicksPerDay
        {
            get { return _ticksPerDay; }
            set
            {
                if (_ticksPerDay != value)
                {
                    _ticksPerDay = value;
                    Validate();
                    FirePropertyChanged(nameof(TicksPerDay));
                }
            }
        }
        #endregion

        private void ValidateCalculatedStartDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialStartDate), errorMessage);
        }

        private void ValidateCalculatedEndDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialEndDate), errorMessage);
        }

        private void ValidateCalculatedWorkload()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialWorkload), errorMessage);
        }

        private void ValidateCalculatedDuration()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialDuration), errorMessage);
        }

        private void ValidateIsWorkloadFromRequirementsLoaded()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsWorkloadFromRequirementsLoaded), errorMessage);
        }

        private void ValidateTicksPerDay()
        {
            string errorMessage = null;
            SetValidationError(nameof(TicksPerDay), errorMessage);
        }

        #region Properties - ProjectDefaultActivitySchedulingKind

        private ActivitySchedulingKind _projectDefaultActivitySchedulingKind;

        /// <summary>
        /// Gets or sets the default scheduling kind that has been chosen in the project settings page.
        /// </summary>
        public ActivitySchedulingKind ProjectDefaultActivitySchedulingKind
        {
            get { return _projectDefaultActivitySchedulingKind; }
            internal set
            {
                if (_projectDefaultActivitySchedulingKind != value)
                {
                    _projectDefaultActivitySchedulingKind = value;
                    FirePropertyChanged(nameof(ProjectDefaultActivitySchedulingKind));
                }
            }
        }

        /// <summary>
        /// Validates the ProjectDefaultActivitySchedulingKind property.
        /// </summary>
        private void ValidateProjectDefaultActivitySchedulingKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectDefaultActivitySchedulingKind), errorMessage);
        }

        #endregion

        /// <summary>
        /// Depends on the kind the activity was loaded with, not the current one.
        /// InitialSchedulingKind is set only for composite activities, so the result reflects the
        /// loaded state of a composite.
        /// </summary>
        public bool IsFixedSummaryTaskWithoutCalculatedValues
        {
            get { return InitialSchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling && IsCompositeActivity; }
        }

        private void ValidateInitialStartDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialStartDate), errorMessage);
        }

        private void ValidateInitialEndDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialEndDate), errorMessage);
        }

        private void ValidateInitialWorkload()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialWorkload), errorMessage);
        }

        private void ValidateInitialDuration()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialDuration), errorMessage);
        }

        private void ValidateInitialSchedulingKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialSchedulingKind), errorMessage);
        }

        #region Properties - EarnedValueCalculationKind

        private EarnedValueActivityCalculationKind _earnedValueCalculationKind;

        public EarnedValueActivityCalculationKind EarnedValueCalculationKind
        {
            get { return _earnedValueCalculationKind; }
            set
            {
                if (_earnedValueCalculationKind != value)
                {
                    var oldEarnedValueCalculationKind = _earnedValueCalculationKind;
                    _earnedValueCalculationKind = value;
                    Validate();
                    FirePropertyChanged(nameof(EarnedValueCalculationKind));
                }
            }
        }

        private void ValidateEarnedValueCalculationKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(EarnedValueCalculationKind), errorMessage);
        }
        #endregion
        #region Properties - AdjustEarnedValueCalculationKindOfChildren

        private bool _adjustEarnedValueCalculationKindOfChildren;

        public bool AdjustEarnedValueCalculationKindOfChildren
        {
            get { return _adjustEarnedValueCalculationKindOfChildren; }
            set
            {
                if (_adjustEarnedValueCalculationKindOfChildren != value)
                {
                    var oldAdjustEarnedValueCalculationKindOfChildren = _adjustEarnedValueCalculationKindOfChildren;
                    _adjustEarnedValueCalculationKindOfChildren = value;
                    Validate();
                    FirePropertyChanged(nameof(AdjustEarnedValueCalculationKindOfChildren));
                }
            }
        }

        private void ValidateAdjustEarnedValueCalculationKindOfChildren()
        {
            string errorMessage = null;
            SetValidationError(nameof(AdjustEarnedValueCalculationKindOfChildren), errorMessage);
        }
        #endregion

        #region Properties - EarnedValueProgressCalculationKind

        private EarnedValueCalculationMode _earnedValueProgressCalculationKind;

        public EarnedValueCalculationMode EarnedValueProgressCalculationKind
        {
            get { return _earnedValueProgressCalculationKind; }
            set
            {
                if (_earnedValueProgressCalculationKind != value)
                {
                    var oldEarnedValueProgressCalculationKind = _earnedValueProgressCalculationKind;
                    _earnedValueProgressCalculationKind = value;
                    Validate();
                    FirePropertyChanged(nameof(EarnedValueProgressCalculationKind));
                }
            }
        }

        private void ValidateEarnedValueProgressCalculationKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(EarnedValueProgressCalculationKind), errorMessage);
        }
        #endregion



        /// <summary>
        /// Declared here but created before the constructor body runs, like the other
        /// field-initialised collections.
        /// </summary>
        private readonly ViewModelCollection<ActivityBacklogViewModel> _activityBacklogs = new ViewModelCollection<ActivityBacklogViewModel>();

        public ReadOnlyObservableCollection<ActivityBacklogViewModel> ActivityBacklogs { get; private set; }

        /// <summary>
        /// Adding a backlog does not update BacklogId or BacklogName; CopyFromViewData takes those
        /// from the first backlog only.
        /// </summary>
        public ActivityBacklogViewModel CreateItemInActivityBacklogs(bool localInitialization)
        {
            ActivityBacklogViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityBacklogViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityBacklogViewModel>(this, 0, null);
            }

            _activityBacklogs.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromActivityBacklogs(ActivityBacklogViewModel item)
        {
            _activityBacklogs.Remove(item);
        }

        private void ValidateActivityBacklogs()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityBacklogs), errorMessage);
        }

        #region Properties - BacklogId

        private EntityId _backlogId;

        /// <summary>
        /// The id decides both CanGoToBacklog and whether CopyToViewData sends the backlog list.
        /// </summary>
        public EntityId BacklogId
        {
            get { return _backlogId; }
            set
            {
                if (_backlogId != value)
                {
                    _backlogId = value;
                    // CanGoToBacklog needs an id, list access according to HasListAccessKind and,
                    // for a RevisionEntityId, one that is not a deleted revision stub. Any other
                    // id type counts as not deleted through the ?? false.
                    CanGoToBacklog = _backlogId != null && _backlogId.HasListAccessKind() && !((_backlogId as RevisionEntityId)?.IsDeletedRevisionStub ?? false);
                    Validate();
                    FirePropertyChanged(nameof(BacklogId));
                }
            }
        }

        #endregion

        #region Properties - BacklogName

        private string _backlogName;

        public string BacklogName
        {
            get { return _backlogName; }
            set
            {
                if (_backlogName != value)
                {
                    var oldName = _backlogName;
                    _backlogName = value;
                    Validate();
                    FirePropertyChanged(nameof(BacklogName));
                }
            }
        }

        private void ValidateBacklogId()
        {
            string errorMessage = null;
            SetValidationError(nameof(BacklogId), errorMessage);
        }

        private void ValidateBacklogName()
        {
            string errorMessage = null;
            SetValidationError(nameof(BacklogName), errorMessage);
        }

        #endregion

        #region Properties - IsReadOnly

        private bool _isReadOnly;

        /// <summary>
        /// The flag is passed on to the resources view after being announced, so
        /// ActivityDialogActivityResourcesView must be set. This setter runs no Validate, and
        /// CopyToViewData does not send the flag.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
                ActivityDialogActivityResourcesView.IsReadOnly = _isReadOnly;
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsReadOnly), errorMessage);
        }
        #endregion
        #region Properties - ElementVariationConfigurationView

        /// <summary>
        /// Gets or sets a ElementVariationConfigurationViewModel.
        /// </summary>
        private ElementVariationConfigurationViewModel _elementVariationConfigurationView;

        /// <summary>
        /// Gets or sets a ElementVariationConfigurationViewModel.
        /// </summary>
        public ElementVariationConfigurationViewModel ElementVariationConfigurationView
        {
            get
            {
                return _elementVariationConfigurationView;
            }
            set
            {
                if (_elementVariationConfigurationView != value)
                {
                    _elementVariationConfigurationView = value;
                    if (_elementVariationConfigurationView != null)
                        _elementVariationConfigurationView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ElementVariationConfigurationView));
                }
            }
        }


        /// <summary>
        /// Validate the ElementVariationConfigurationView property.
        /// </summary>
        private void ValidateElementVariationConfigurationView()
        {
            string errorMessage = null;
            SetValidationError(nameof(ElementVariationConfigurationView), errorMessage);
        }


        /// <summary>
        /// Validate the IsActivityInPatternContext property.
        /// </summary>
        private void ValidateIsActivityInPatternContext()
        {
            string errorMessage = null;
            SetValidationError("IsActivityInPatternContext", errorMessage);
        }

        #endregion

        /// <summary>
        /// Plain flags without validation and without copying to or from the data; setting them
        /// only raises their change events.
        /// </summary>
        private bool _isCreateActivityAbove;
        private bool _isCreateActivityBelow;
        
        #region Properties - IsPublic

        private bool _isPublic;

        public bool IsPublic
        {
            get { return _isPublic; }
            set
            {
                if (_isPublic != value)
                {
                    var oldIsPublic = _isPublic;
                    _isPublic = value;
                    Validate();
                    FirePropertyChanged(nameof(IsPublic));
                }
            }
        }
        #endregion
        #region Properties - ActivityKind

        private ActivityKind _activityKind;

        public ActivityKind ActivityKind
        {
            get { return _activityKind; }
            set
            {
                if (_activityKind != value)
                {
                    var oldActivityKind = _activityKind;
                    _activityKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ActivityKind));
                }
            }
        }

        public bool IsCreateActivityAbove
        {
            get
            {
                return _isCreateActivityAbove;
            }
            set
            {
                if (_isCreateActivityAbove == value)
                {
                    return;
                }

                _isCreateActivityAbove = value;
                FirePropertyChanged(nameof(IsCreateActivityAbove));
            }
        }

        public bool IsCreateActivityBelow
        {
            get
            {
                return _isCreateActivityBelow;
            }
            set
            {
                if (_isCreateActivityBelow == value)
                {
                    return;
                }

                _isCreateActivityBelow = value;
                FirePropertyChanged(nameof(IsCreateActivityBelow));
            }
        }

        private void ValidateIsPublic()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsPublic), errorMessage);
        }

        private void ValidateActivityKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityKind), errorMessage);
        }
        #endregion
        #region Properties - ProjectNameOfReferencedActivity

        private string _projectNameOfReferencedActivity;

        public string ProjectNameOfReferencedActivity
        {
            get { return _projectNameOfReferencedActivity; }
            set
            {
                if (_projectNameOfReferencedActivity != value)
                {
                    var oldProjectNameOfReferencedActivity = _projectNameOfReferencedActivity;
                    _projectNameOfReferencedActivity = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectNameOfReferencedActivity));
                }
            }
        }

        private void ValidateProjectNameOfReferencedActivity()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectNameOfReferencedActivity), errorMessage);
        }

        #endregion

        #region Element Color

        private long? _customColor;
        /// <summary>
        /// CopyToViewData sends a value of 0 as null, so 0 and no value are stored the same way.
        /// </summary>
        public long? CustomColor
        {
            get { return _customColor; }
            set
            {
                if (_customColor != value)
                {
                    var oldCustomColor = _customColor;
                    _customColor = value;
                    Validate();
                    FirePropertyChanged(nameof(CustomColor));
                }
            }
        }

        private void ValidateCustomColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(CustomColor), errorMessage);
        }

        private bool _setCustomColorForChildren;
        public bool SetCustomColorForChildren
        {
            get { return _setCustomColorForChildren; }
            set
            {
                if (_setCustomColorForChildren != value)
                {
                    var oldSetCustomColorForChildren = _setCustomColorForChildren;
                    _setCustomColorForChildren = value;
                    Validate();
                    FirePropertyChanged(nameof(SetCustomColorForChildren));
                }
            }
        }

        private void ValidateSetCustomColorForChildren()
        {
            string errorMessage = null;
            SetValidationError(nameof(SetCustomColorForChildren), errorMessage);
        }

        private long? _stereoTypeCustomColor;
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                if (_stereoTypeCustomColor != value)
                {
                    var oldCustomColor = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
        }
        #endregion

        #region CanGoToBacklog

        private bool _canGoToBacklog;

        /// <summary>
        /// Normally derived by the BacklogId setter. A value set from outside stays until BacklogId
        /// changes again.
        /// </summary>
        public bool CanGoToBacklog
        {
            get
            {
                return _canGoToBacklog;
            }

            set
            {
                if (_canGoToBacklog == value)
                {
                    return;
                }

                _canGoToBacklog = value;
                FirePropertyChanged(nameof(CanGoToBacklog));
            }
        }

        private void ValidateCanGoToBacklog()
        {
            string errorMessage = null;
            SetValidationError(nameof(CanGoToBacklog), errorMessage);
        }
        #endregion

        /// <summary>
        /// Costs, budgets, and the cost categories to which CopyFromViewData links each cost by id.
        /// </summary>
        private readonly ViewModelCollection<ActivityCostViewModel> _activityCosts = new ViewModelCollection<ActivityCostViewModel>();
        private readonly ViewModelCollection<ActivityBudgetViewModel> _budgets = new ViewModelCollection<ActivityBudgetViewModel>();
        private readonly ViewModelCollection<CostCategoryViewModel> _costCategories = new ViewModelCollection<CostCategoryViewModel>();
        
        #region Properties - ProjectCurrencyUnit

        private string _projectCurrencyUnit;

        /// <summary>
        /// Changing the unit later does not reach existing costs or budgets. They receive it in
        /// CopyFromViewData and, when added, from the collection handlers.
        /// </summary>
        public string ProjectCurrencyUnit
        {
            get
            {
                return _projectCurrencyUnit;
            }
            internal set
            {
                if (_projectCurrencyUnit != value)
                {
                    _projectCurrencyUnit = value;
                    FirePropertyChanged(nameof(ProjectCurrencyUnit));
                }
            }
        }

        #endregion
        
        #region Properties - ActivityCosts

        public ReadOnlyObservableCollection<ActivityCostViewModel> ActivityCosts { get; private set; }

        /// <summary>
        /// If the Add raises the usual collection event, ActivityCostsCollectionChanged gives the
        /// new cost the currency unit, selects it and re-validates the list, so the caller gets
        /// back an already selected item.
        /// </summary>
        public ActivityCostViewModel CreateItemInActivityCosts(bool localInitialization)
        {
            ActivityCostViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityCostViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityCostViewModel>(this, 0, null);
            }

            _activityCosts.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromActivityCosts(ActivityCostViewModel item)
        {
            _activityCosts.Remove(item);
        }

        #endregion

        #region Properties - Budgets

        public ReadOnlyObservableCollection<ActivityBudgetViewModel> Budgets { get; private set; }

        /// <summary>
        /// Same creation steps as for costs, with BudgetsCollectionChanged selecting the new budget
        /// and setting its currency unit.
        /// </summary>
        public ActivityBudgetViewModel CreateItemInBudgets(bool localInitialization)
        {
            ActivityBudgetViewModel formData;

            if (localInitialization)
            {
                formData = new ActivityBudgetViewModel();
                formData.InitNew(EntityId, this);
            }
            else
            {
                formData = ViewModelService.InitViewModel<ActivityBudgetViewModel>(this, 0, null);
            }

            _budgets.Add(this, formData);

            return formData;
        }

        public void RemoveItemFromBudgets(ActivityBudgetViewModel item)
        {
            _budgets.Remove(item);
        }

        #endregion

        #region Properties - CostCategories

        /// <summary>
        /// Filled only by CopyFromViewData and AddChild. Costs look up their SelectedCostCategory
        /// in this list by id.
        /// </summary>
        public ReadOnlyObservableCollection<CostCategoryViewModel> CostCategories { get; private set; }

        #endregion

        private void ValidateProjectCurrencyUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectCurrencyUnit), errorMessage);
        }

        private void ValidateActivityCosts()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityCosts), errorMessage);
        }

        private void ValidateBudgets()
        {
            string errorMessage = null;
            SetValidationError(nameof(Budgets), errorMessage);
        }

        private void ValidateCostCategories()
        {
            string errorMessage = null;
            SetValidationError(nameof(CostCategories), errorMessage);
        }

        #region Properties - SelectedActivityCost

        private ActivityCostViewModel _selectedActivityCost;

        /// <summary>
        /// Set by the cost handler on Add, and to the first cost after sorting on load. Removing
        /// the selected cost does not clear it here.
        /// </summary>
        public ActivityCostViewModel SelectedActivityCost
        {
            get { return _selectedActivityCost; }
            set
            {
                if (_selectedActivityCost != value)
                {
                    _selectedActivityCost = value;
                    FirePropertyChanged(nameof(SelectedActivityCost));
                }
            }
        }

        private void ValidateSelectedActivityCost()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedActivityCost), errorMessage);
        }
        #endregion
        #region Properties - SelectedBudget

        private ActivityBudgetViewModel _selectedBudget;

        /// <summary>
        /// Set by the budget handler on Add and by the today-based choice on load. Removing the
        /// selected budget does not clear it here.
        /// </summary>
        public ActivityBudgetViewModel SelectedBudget
        {
            get { return _selectedBudget; }
            set
            {
                if (_selectedBudget != value)
                {
                    _selectedBudget = value;
                    FirePropertyChanged(nameof(SelectedBudget));
                }
            }
        }

        private void ValidateSelectedBudget()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedBudget), errorMessage);
        }
        #endregion
        private void ValidateBudgetsAreValid()
        {
            string errorMessage = null;
            SetValidationError(nameof(BudgetsAreValid), errorMessage);
        }

        private void ValidateActivityCostsAreValid()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityCostsAreValid), errorMessage);
        }

        private void ValidatePlannedSum()
        {
            string errorMessage = null;
            SetValidationError(nameof(PlannedSum), errorMessage);
        }

        private void ValidateActualSum()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActualSum), errorMessage);
        }

        private void ValidateBudgetSum()
        {
            string errorMessage = null;
            SetValidationError(nameof(BudgetSum), errorMessage);
        }

        #region Properties - InternalPersonalActualCumulatedCosts

        private double _internalPersonalActualCumulatedCosts;

        public double InternalPersonalActualCumulatedCosts
        {
            get { return _internalPersonalActualCumulatedCosts; }
            set
            {
                if (_internalPersonalActualCumulatedCosts != value)
                {
                    var oldInternalPersonalActualCumulatedCosts = _internalPersonalActualCumulatedCosts;
                    _internalPersonalActualCumulatedCosts = value;
                    Validate();
                    FirePropertyChanged(nameof(InternalPersonalActualCumulatedCosts));
                }
            }
        }

        private void ValidateInternalPersonalActualCumulatedCosts()
        {
            string errorMessage = null;
            SetValidationError(nameof(InternalPersonalActualCumulatedCosts), errorMessage);
        }
        #endregion
        #region Properties - ExternalPersonalActualCumulatedCosts

        private double _externalPersonalActualCumulatedCosts;

        public double ExternalPersonalActualCumulatedCosts
        {
            get { return _externalPersonalActualCumulatedCosts; }
            set
            {
                if (_externalPersonalActualCumulatedCosts != value)
                {
                    var oldExternalPersonalActualCumulatedCosts = _externalPersonalActualCumulatedCosts;
                    _externalPersonalActualCumulatedCosts = value;
                    Validate();
                    FirePropertyChanged(nameof(ExternalPersonalActualCumulatedCosts));
                }
            }
        }

        private void ValidateExternalPersonalActualCumulatedCosts()
        {
            string errorMessage = null;
            SetValidationError(nameof(ExternalPersonalActualCumulatedCosts), errorMessage);
        }
        #endregion
        #region Properties - InternalPersonalPlannedCalculatedCosts

        private double _internalPersonalPlannedCalculatedCosts;

        public double InternalPersonalPlannedCalculatedCosts
        {
            get { return _internalPersonalPlannedCalculatedCosts; }
            set
            {
                if (_internalPersonalPlannedCalculatedCosts != value)
                {
                    var oldInternalPersonalPlannedCalculatedCosts = _internalPersonalPlannedCalculatedCosts;
                    _internalPersonalPlannedCalculatedCosts = value;
                    Validate();
                    FirePropertyChanged(nameof(InternalPersonalPlannedCalculatedCosts));
                }
            }
        }

        private void ValidateInternalPersonalPlannedCalculatedCosts()
        {
            string errorMessage = null;
            SetValidationError(nameof(InternalPersonalPlannedCalculatedCosts), errorMessage);
        }
        #endregion
        #region Properties - ExternalPersonalPlannedCalculatedCosts

        private double _externalPersonalPlannedCalculatedCosts;

        public double ExternalPersonalPlannedCalculatedCosts
        {
            get { return _externalPersonalPlannedCalculatedCosts; }
            set
            {
                if (_externalPersonalPlannedCalculatedCosts != value)
                {
                    var oldExternalPersonalPlannedCalculatedCosts = _externalPersonalPlannedCalculatedCosts;
                    _externalPersonalPlannedCalculatedCosts = value;
                    Validate();
                    FirePropertyChanged(nameof(ExternalPersonalPlannedCalculatedCosts));
                }
            }
        }

        private void ValidateExternalPersonalPlannedCalculatedCosts()
        {
            string errorMessage = null;
            SetValidationError(nameof(ExternalPersonalPlannedCalculatedCosts), errorMessage);
        }
        #endregion
        private void ValidateIsCreateActivityAbove()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsCreateActivityAbove), errorMessage);
        }

        private void ValidateIsCreateActivityBelow()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsCreateActivityBelow), errorMessage);
        }

        /// <summary>
        /// Takes over only the scheduling setup of another activity dialog: restriction,
        /// restriction date, calculation mode, calculation kind and scheduling kind. A source of
        /// any other type, or null, is ignored.
        /// </summary>
        public void CopyData(ViewModel sourceViewModel)
        {
            var sourceActivityDialogModel = sourceViewModel as ActivityDialogModel;
            if (sourceActivityDialogModel == null)
            {
                return;
            }

            // The order matters because each setter has side effects. The restriction may move
            // dates through CalculateForChangedRestriction, and SchedulingKind comes last, so when
            // it changes it can override values copied before it. For example, copying manual
            // scheduling onto a control-flow-only model forces FixedDuration and AsSoonAsPossible
            // and sets the calculation kind to Duration, whatever the source held.
            Restriction = sourceActivityDialogModel.Restriction;
            RestrictionDate = sourceActivityDialogModel.RestrictionDate;
            CalculationMode = sourceActivityDialogModel.CalculationMode;
            ActivityCalculationKind = sourceActivityDialogModel.ActivityCalculationKind;
            SchedulingKind = sourceActivityDialogModel.SchedulingKind;
        }

        private void ValidateActivityDialogActivityResourcesView()
        {
            string errorMessage = null;
            SetValidationError(nameof(ActivityDialogActivityResourcesView), errorMessage);
        }

        #region Properties - ProjectParentActivityProgressCalculation

        private ParentActivityProgressCalculationKind _projectParentActivityProgressCalculation;

        public ParentActivityProgressCalculationKind ProjectParentActivityProgressCalculation
        {
            get { return _projectParentActivityProgressCalculation; }
            internal set
            {
                if (_projectParentActivityProgressCalculation != value)
                {
                    _projectParentActivityProgressCalculation = value;
                    FirePropertyChanged(nameof(ProjectParentActivityProgressCalculation));
                }
            }
        }

        private void ValidateProjectParentActivityProgressCalculation()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectParentActivityProgressCalculation), errorMessage);
        }

        #endregion

        /// <summary>
        ///     Gets or sets a ProcessResultAction.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        private void ValidateProcessResultAction()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProcessResultAction), errorMessage);
        }

        #region Properties - ActivityDialogActivityResourcesView

        private ActivityDialogActivityResourcesViewModel _activityDialogActivityResourcesView;

        /// <summary>
        ///     Gets or sets a ActivityDialogActivityResourcesViewModel.
        /// </summary>
        public ActivityDialogActivityResourcesViewModel ActivityDialogActivityResourcesView
        {
            // Setting a view makes this model its parent and re-validates. The ResourcesChanged
            // observer is attached only in CopyFromViewData, on the view present at that time.
            get => _activityDialogActivityResourcesView;
            set
            {
                if (_activityDialogActivityResourcesView != value)
                {
                    _activityDialogActivityResourcesView = value;
                    if (_activityDialogActivityResourcesView != null)
                        _activityDialogActivityResourcesView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ActivityDialogActivityResourcesView));
                }
            }
        }

        /// <summary>
        /// The resources of the activity, as its resources view holds them.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel> ActivityResources => ActivityDialogActivityResourcesView?.ActivityResources;

        #endregion
        #region Properties - DialogSettings

        private DialogSettingsViewModel _dialogSettings;

        /// <summary>
        /// Gets or sets the dialog settings.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                        _dialogSettings.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }


        /// <summary>
        /// Validates the DialogSettings property.
        /// </summary>
        private void ValidateDialogSettings()
        {
            string errorMessage = null;
            SetValidationError(nameof(DialogSettings), errorMessage);
        }

        #endregion

        /// <summary>
        /// Both sizes fall back to 0 when no dialog settings are attached.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
