/*
 * Implements the activity-like surface of the project root row in the project plan. Most
 * scheduling values are read from and written to the AdditionalValues dictionary through the class
 * indexer, and fall back to a default when the key is missing. Costs, flags and control flows are
 * fixed constants. Bar labels are computed on every read: the configured label kind comes from the
 * Gantt label settings and GetValueForActivityLabel maps it to one of these values.
 * TryInitAvailableStereoTypes fetches stereotype rights once and fills the creation and edit
 * stereotype lists, and InitCreateActivityViewModel builds the inline create row from the creation
 * list. Each Validate method here clears its property's error by passing a null message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ProjectRootViewModel
    {
        /// <summary>
        /// Read through the indexer, so the value comes from AdditionalValues when that key exists.
        /// It is null when the key is missing or the stored value is not a string;
        /// AssignedResources below works the same way.
        /// </summary>
        public string Identifier => this[nameof(Identifier)] as string;

        public string AssignedResources => this[nameof(AssignedResources)] as string;

        /// <summary>
        /// The indexer setter has no case for this name, so a write goes straight into
        /// AdditionalValues and raises "Item[]". A missing key reads as 0. The cast expects a boxed
        /// long.
        /// </summary>
        public long FixedPlannedWorkloadInTicks
        {
            get
            {
                var value = this[nameof(FixedPlannedWorkloadInTicks)];
                if (value == null)
                    return 0;
                return (long)value;
            }
            set { this[nameof(FixedPlannedWorkloadInTicks)] = value; }
        }

        /// <summary>
        /// Uses the same dictionary-backed pattern as FixedPlannedWorkloadInTicks. The
        /// RequirementWorkloadAndFixedWorkload label reports it as the first tuple element.
        /// </summary>
        public long WorkloadFromRequirements
        {
            get
            {
                var value = this[nameof(WorkloadFromRequirements)];
                if (value == null)
                    return 0;
                return (long)value;
            }
            set { this[nameof(WorkloadFromRequirements)] = value; }
        }

        /// <summary>
        /// The project root keeps no buffer, violation or program state of its own, so these values
        /// are constants and nothing stores them.
        /// </summary>
        public long FreeBuffer => 0;

        /// <summary>
        /// The "as long?" read gives null both for a missing key and for a stored value of another
        /// type. Both colour properties are raised again whenever AdditionalValues is replaced.
        /// </summary>
        public long? CustomColor
        {
            get { return this[nameof(CustomColor)] as long?; }
            set { this[nameof(CustomColor)] = value; }
        }

        public long? StereoTypeCustomColor
        {
            get { return this[nameof(StereoTypeCustomColor)] as long?; }
            set { this[nameof(StereoTypeCustomColor)] = value; }
        }

        /// <summary>
        /// Where the start comes from depends on the shape of the project: a single root activity
        /// that stands for the project, several roots, or neither.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                // When SingleRootActivityId is set, the date comes from AdditionalValues under
                // "StartDate". The cast expects that key to hold a DateTime.
                if (SingleRootActivityId != null)
                    return (DateTime)this[nameof(StartDate)];
                // With two or more roots, the earliest child start is used, and LINQ Min over
                // DateTime? skips null starts. For example, roots starting on day 4 and day 2 give
                // day 2. Exactly one root without SingleRootActivityId, or no roots at all, gives
                // null.
                if (RootActivities.Count > 1)
                    return RootActivities.Min(act => act.StartDate);
                return null;
            }
            // The setter writes into AdditionalValues, so a written value is only read back while
            // SingleRootActivityId is set.
            set { this[nameof(StartDate)] = value; }
        }

        /// <summary>
        /// Mirrors StartDate but takes the latest child end with Max. For example, roots ending on
        /// day 9 and day 12 give day 12.
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                if (SingleRootActivityId != null)
                    return (DateTime)this[nameof(EndDate)];
                if (RootActivities.Count > 1)
                    return RootActivities.Max(act => act.EndDate);
                return null;
            }
            set { this[nameof(EndDate)] = value; }
        }

        public bool IsProgramActivity => false;

        public bool RestrictionNotPossible => false;

        public bool HasViolatedStart => false;

        public bool HasViolatedEnd => false;

        /// <summary>
        /// Exposes RootActivities as the children for IActivityView tree walks, so
        /// InitActivityStereoTypes descends from the project into its root activities.
        /// </summary>
        public IEnumerable<IActivityView> ChildActivities => RootActivities;

        /// <summary>
        /// Tests the type rather than null, so a missing key and a value of any other type both
        /// fall back to AutomaticScheduling. This default decides which workload the labels show.
        /// </summary>
        public ActivitySchedulingKind SchedulingKind
        {
            get
            {
                var value = this[nameof(SchedulingKind)];
                if (!(value is ActivitySchedulingKind))
                    return ActivitySchedulingKind.AutomaticScheduling;
                return (ActivitySchedulingKind)value;
            }
            set { this[nameof(SchedulingKind)] = value; }
        }

        private byte[] _currentStateIcon;

        /// <summary>
        /// Set from view data. Arrays are compared by reference, so a new array holding the same
        /// bytes still raises both notifications.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                if (_currentStateIcon == value)
                    return;
                _currentStateIcon = value;
                FirePropertyChanged(nameof(CurrentStateIcon));
                FirePropertyChanged("Item[]");
            }
        }

        private string _currentStateName;

        /// <summary>
        /// Plain field rather than dictionary storage. It raises "Item[]" because the indexer also
        /// resolves this name when AdditionalValues lacks it.
        /// </summary>
        public string CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName == value)
                    return;
                _currentStateName = value;
                FirePropertyChanged(nameof(CurrentStateName));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// A missing key reads as TimeUnit.Day. Any stored value must be a boxed TimeUnit.
        /// </summary>
        public TimeUnit DurationUnit
        {
            get
            {
                var value = this[nameof(DurationUnit)];
                if (value == null)
                    return TimeUnit.Day;
                return (TimeUnit)value;
            }
            set { this[nameof(DurationUnit)] = value; }
        }

        /// <summary>
        /// A missing key reads as default(WorkloadUnit), the enum's zero value.
        /// </summary>
        public WorkloadUnit WorkloadUnit
        {
            get
            {
                var value = this[nameof(WorkloadUnit)];
                if (value == null)
                    return default(WorkloadUnit);
                return (WorkloadUnit)value;
            }
            set { this[nameof(WorkloadUnit)] = value; }
        }

        /// <summary>
        /// A missing key reads as 0. IsDurationVisible checks whether the key is present, not this
        /// value.
        /// </summary>
        public long DurationInTicks
        {
            get
            {
                var value = this[nameof(DurationInTicks)];
                if (value == null)
                    return 0;
                return (long)value;
            }
            set { this[nameof(DurationInTicks)] = value; }
        }

        /// <summary>
        /// Dictionary-backed like the other tick values. It is the workload shown under automatic
        /// scheduling; otherwise FixedPlannedWorkloadInTicks is shown.
        /// </summary>
        public long WorkloadInResourceTicks
        {
            get
            {
                var value = this[nameof(WorkloadInResourceTicks)];
                if (value == null)
                    return 0;
                return (long)value;
            }
            set { this[nameof(WorkloadInResourceTicks)] = value; }
        }

        /// <summary>
        /// The project root reports zero for every cost, cumulated cost and budget figure. None of
        /// them is stored or computed.
        /// </summary>
        public double InternalPersonalPlannedCosts => 0;
        public double InternalPersonalPlannedCumulatedCosts => 0;
        public double RemainingInternalPersonalPlannedCosts => 0;
        public double InternalPersonalActualCosts => 0;
        public double InternalPersonalActualCumulatedCosts => 0;
        public double RemainingInternalPersonalCosts => 0;
        public double ExternalPersonalPlannedCosts => 0;
        public double ExternalPersonalPlannedCumulatedCosts => 0;
        public double RemainingExternalPersonalPlannedCosts => 0;

        /// <summary>
        /// Constant int.MaxValue widened to long, identical for every project root instance.
        /// </summary>
        public long Position => int.MaxValue;

        public double ExternalPersonalActualCosts => 0;
        public double ExternalPersonalActualCumulatedCosts => 0;
        public double RemainingExternalPersonalCosts => 0;
        public double AdditionalPlannedCosts => 0;
        public double AdditionalPlannedCumulatedCosts => 0;
        public double AdditionalActualCosts => 0;
        public double AdditionalActualCumulatedCosts => 0;
        public double RemainingAdditionalPlannedCosts => 0;
        public double CumulatedBudget => 0;
        public double DistributedBudget => 0;
        public double FreeBudget => 0;

        /// <summary>
        /// Only a boxed long is accepted. A missing key, or a value stored as int (for example 50),
        /// reads as 0.
        /// </summary>
        public long PercentageDone
        {
            get
            {
                var value = this[nameof(PercentageDone)];
                if (!(value is long))
                    return 0;
                return (long)value;
            }
            set { this[nameof(PercentageDone)] = value; }
        }

        /// <summary>
        /// Yields null when the key is missing or the stored value is not a DateTime.
        /// </summary>
        public DateTime? RestrictionDate
        {
            get { return this[nameof(RestrictionDate)] as DateTime?; }
            set { this[nameof(RestrictionDate)] = value; }
        }

        public bool IsStarted => false;

        public bool IsFinished => false;

        /// <summary>
        /// Read-only. The value can only come from AdditionalValues, and a missing key or non-bool
        /// value reads as false. The AdditionalValues setter raises its change.
        /// </summary>
        public bool IsCriticalPath
        {
            get
            {
                var value = this[nameof(IsCriticalPath)];
                if (!(value is bool))
                    return false;
                return (bool)value;
            }
        }

        public bool IsMilestone => false;

        /// <summary>
        /// True as soon as AdditionalValues contains the DurationInTicks key, even when the stored
        /// duration is 0.
        /// </summary>
        public bool IsDurationVisible => _additionalValues.ContainsKey(nameof(DurationInTicks));

        /// <summary>
        /// A missing key, or a value of another type, gives the enum default. Restriction below
        /// works the same way.
        /// </summary>
        public ActivityCalculationMode CalculationMode
        {
            get
            {
                var value = this[nameof(CalculationMode)];
                if (!(value is ActivityCalculationMode))
                    return default(ActivityCalculationMode);
                return (ActivityCalculationMode)value;
            }
            set { this[nameof(CalculationMode)] = value; }
        }

        public ActivityRestrictionKind Restriction
        {
            get
            {
                var value = this[nameof(Restriction)];
                if (!(value is ActivityRestrictionKind))
                    return default(ActivityRestrictionKind);
                return (ActivityRestrictionKind)value;
            }
            set { this[nameof(Restriction)] = value; }
        }

        /// <summary>
        /// Returns a new empty list on every read, so the project root never reports predecessors
        /// or successors.
        /// </summary>
        public IEnumerable<PredecessorViewModel> InputControlFlows => new List<PredecessorViewModel>();

        public IEnumerable<SuccessorViewModel> OutputControlFlows => new List<SuccessorViewModel>();

        /// <summary>
        /// False when there are no roots. Before lazy children load, the calculated dates are
        /// compared with StartDate and EndDate; afterwards the earliest child start and latest
        /// child end are compared. For example, StartDate on day 5 with a child starting on day 3
        /// gives true. Lifted nullable comparisons are false when either side is null.
        /// </summary>
        public bool IsCalculatedDurationOutOfBounds =>
            !RootActivities.Any() ? false :
            !AreLazyChildrenLoaded
            ? CalculatedStartDate < StartDate || CalculatedEndDate > EndDate
            : RootActivities.Min(child => child.StartDate) < StartDate || RootActivities.Max(child => child.EndDate) > EndDate;

        /// <summary>
        /// The FixedPlannedWorkloadInTicks setter writes through the indexer, which calls neither
        /// hook. The validator passes a null message, so it only clears this property's error; the
        /// validators that follow share this shape.
        /// </summary>
        partial void OnFixedPlannedWorkloadInTicksChanging(long value);

        partial void OnFixedPlannedWorkloadInTicksChanged();

        private void ValidateFixedPlannedWorkloadInTicks()
        {
            string msg = null;
            SetValidationError(nameof(FixedPlannedWorkloadInTicks), msg);
        }

        partial void OnWorkloadFromRequirementsChanging(long value);

        partial void OnWorkloadFromRequirementsChanged();

        private void ValidateWorkloadFromRequirements()
        {
            string msg = null;
            SetValidationError(nameof(WorkloadFromRequirements), msg);
        }

        partial void OnDurationUnitChanging(TimeUnit value);

        partial void OnDurationUnitChanged();

        private void ValidateDurationUnit()
        {
            string msg = null;
            SetValidationError(nameof(DurationUnit), msg);
        }

        partial void OnWorkloadUnitChanging(WorkloadUnit value);

        partial void OnWorkloadUnitChanged();

        private void ValidateWorkloadUnit()
        {
            string msg = null;
            SetValidationError(nameof(WorkloadUnit), msg);
        }

        partial void OnDurationInTicksChanging(long value);

        partial void OnDurationInTicksChanged();

        private void ValidateDurationInTicks()
        {
            string msg = null;
            SetValidationError(nameof(DurationInTicks), msg);
        }

        partial void OnWorkloadInResourceTicksChanging(long value);

        partial void OnWorkloadInResourceTicksChanged();

        private void ValidateWorkloadInResourceTicks()
        {
            string msg = null;
            SetValidationError(nameof(WorkloadInResourceTicks), msg);
        }

        private string _parentOrganizationName;

        /// <summary>
        /// Skips unchanged values. Otherwise it runs the Changing hook, assigns, runs the Changed
        /// hook, then raises the property and "Item[]".
        /// </summary>
        public string ParentOrganizationName
        {
            get => _parentOrganizationName;
            internal set
            {
                if (_parentOrganizationName == value)
                {
                    return;
                }

                OnParentOrganizationNameChanging(value);

                _parentOrganizationName = value;

                OnParentOrganizationNameChanged();

                FirePropertyChanged(nameof(ParentOrganizationName));
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _parentOrganizationId;

        /// <summary>
        /// Always assigns. The named notification fires when the id goes from null to non-null, or
        /// when a non-null previous id differs ignoring version. "Item[]" fires on every
        /// assignment.
        /// </summary>
        public EntityId ParentOrganizationId
        {
            get => _parentOrganizationId;
            internal set
            {
                EntityId prevValue = _parentOrganizationId;
                _parentOrganizationId = value;
                if ((prevValue == null && _parentOrganizationId != null) || (prevValue != null && !prevValue.EqualsIgnoreVersion(_parentOrganizationId)))
                {
                    FirePropertyChanged(nameof(ParentOrganizationId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        partial void OnParentOrganizationNameChanging(string value);

        partial void OnParentOrganizationNameChanged();

        private void ValidateParentOrganizationName()
        {
            string msg = null;
            SetValidationError(nameof(ParentOrganizationName), msg);
        }

        partial void OnParentOrganizationIdChanging(EntityId value);

        partial void OnParentOrganizationIdChanged();

        private void ValidateParentOrganizationId()
        {
            string msg = null;
            SetValidationError(nameof(ParentOrganizationId), msg);
        }

        partial void OnCustomColorChanging(long? value);

        partial void OnCustomColorChanged();

        private void ValidateCustomColor()
        {
            string msg = null;
            SetValidationError(nameof(CustomColor), msg);
        }

        partial void OnStereoTypeCustomColorChanging(long? value);

        partial void OnStereoTypeCustomColorChanged();

        private void ValidateStereoTypeCustomColor()
        {
            string msg = null;
            SetValidationError(nameof(StereoTypeCustomColor), msg);
        }

        partial void OnSchedulingKindChanging(ActivitySchedulingKind value);

        partial void OnSchedulingKindChanged();

        private void ValidateSchedulingKind()
        {
            string msg = null;
            SetValidationError(nameof(SchedulingKind), msg);
        }

        partial void OnRestrictionDateChanging(DateTime? value);

        partial void OnRestrictionDateChanged();

        private void ValidateRestrictionDate()
        {
            string msg = null;
            SetValidationError(nameof(RestrictionDate), msg);
        }

        partial void OnCalculationModeChanging(ActivityCalculationMode value);

        partial void OnCalculationModeChanged();

        private void ValidateCalculationMode()
        {
            string msg = null;
            SetValidationError(nameof(CalculationMode), msg);
        }

        partial void OnRestrictionChanging(ActivityRestrictionKind value);

        partial void OnRestrictionChanged();

        private void ValidateRestriction()
        {
            string msg = null;
            SetValidationError(nameof(Restriction), msg);
        }

        /// <summary>
        /// Each label property calls GetActivityLabelSettings on every read. Outside an
        /// OrganizationPlanViewModel that gives a fresh default settings object, so the labels use
        /// its default kinds.
        /// </summary>
        public object FixedSummaryTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskLeftLabel);
        public object FixedSummaryTaskCenterLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskCenterLabel);
        public object FixedSummaryTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedSummaryTaskRightLabel);

        public object SummaryTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskLeftLabel);
        public object SummaryTaskCenterLabel => GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskCenterLabel);
        public object SummaryTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().SummaryTaskRightLabel);

        public object FixedTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskLeftLabel);
        public object FixedTaskCenterLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskCenterLabel);
        public object FixedTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().FixedTaskRightLabel);

        public object StandardTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskLeftLabel);
        public object StandardTaskCenterLabel => GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskCenterLabel);
        public object StandardTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().StandardTaskRightLabel);

        public object ReferencedTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskLeftLabel);
        public object ReferencedTaskCenterLabel => GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskCenterLabel);
        public object ReferencedTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().ReferencedTaskRightLabel);

        public object MilestoneTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().MilestoneTaskLeftLabel);
        public object MilestoneTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().MilestoneTaskRightLabel);

        public object ReferencedMilestoneTaskLeftLabel => GetValueForActivityLabel(GetActivityLabelSettings().ReferencedMilestoneTaskLeftLabel);
        public object ReferencedMilestoneTaskRightLabel => GetValueForActivityLabel(GetActivityLabelSettings().ReferencedMilestoneTaskRightLabel);

        /// <summary>
        /// Maps a label kind to a raw value (null, long, DateTime?, string or a pair of longs), and
        /// None or an unhandled kind gives null. Both workload cases pick WorkloadInResourceTicks
        /// under AutomaticScheduling and FixedPlannedWorkloadInTicks otherwise.
        /// </summary>
        private object GetValueForActivityLabel(GanttActivityLabelPropertyKind property)
        {
            switch (property)
            {
                case GanttActivityLabelPropertyKind.None:
                    return null;
                // For example, with AutomaticScheduling, WorkloadFromRequirements = 100 and
                // WorkloadInResourceTicks = 40, the result is the tuple (100, 40).
                case GanttActivityLabelPropertyKind.RequirementWorkloadAndFixedWorkload:
                    return new Tuple<long, long>(
                        WorkloadFromRequirements,
                        SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? WorkloadInResourceTicks : FixedPlannedWorkloadInTicks
                    );
                // The with-time and without-time kinds return the same full value, and no time
                // part is removed here. EndDate below is handled the same way.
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
                    // The workload comes first and the duration second. For example, manual
                    // scheduling with FixedPlannedWorkloadInTicks = 30 and DurationInTicks = 8
                    // gives (30, 8).
                    return new Tuple<long, long>(
                        SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? WorkloadInResourceTicks : FixedPlannedWorkloadInTicks,
                        DurationInTicks
                    );
                case GanttActivityLabelPropertyKind.AssignedResources:
                    return AssignedResources;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The CurrentStateId setter in this class does not call these hooks. The validator only
        /// clears the error.
        /// </summary>
        partial void OnCurrentStateIdChanging(EntityId value);

        partial void OnCurrentStateIdChanged();

        private void ValidateCurrentStateId()
        {
            string msg = null;
            SetValidationError(nameof(CurrentStateId), msg);
        }

        partial void OnCurrentStateIconChanging(byte[] value);

        partial void OnCurrentStateIconChanged();

        private void ValidateCurrentStateIcon()
        {
            string msg = null;
            SetValidationError(nameof(CurrentStateIcon), msg);
        }

        partial void OnCurrentStateNameChanging(string value);

        partial void OnCurrentStateNameChanged();

        private void ValidateCurrentStateName()
        {
            string msg = null;
            SetValidationError(nameof(CurrentStateName), msg);
        }

        private Guid _topMostCustomizedViewTypeUuid;

        /// <summary>
        /// Unlike most setters here, this one runs the full Validate pass before notifying. The
        /// indexer setter routes "TopMostCustomizedViewTypeUuid" here with a Guid cast.
        /// </summary>
        public Guid TopMostCustomizedViewTypeUuid
        {
            get => _topMostCustomizedViewTypeUuid;
            set
            {
                if (_topMostCustomizedViewTypeUuid == value)
                {
                    return;
                }

                OnTopMostCustomizedViewTypeUuidChanging(value);

                _topMostCustomizedViewTypeUuid = value;

                OnTopMostCustomizedViewTypeUuidChanged();

                Validate();
                FirePropertyChanged(nameof(TopMostCustomizedViewTypeUuid));
                FirePropertyChanged("Item[]");
            }
        }

        partial void OnTopMostCustomizedViewTypeUuidChanging(Guid value);

        partial void OnTopMostCustomizedViewTypeUuidChanged();

        private void ValidateTopMostCustomizedViewTypeUuid()
        {
            string msg = null;
            SetValidationError(nameof(TopMostCustomizedViewTypeUuid), msg);
        }

        partial void OnPrevSingleRootActivityIdChanging(EntityId value);

        partial void OnPrevSingleRootActivityIdChanged();

        private void ValidatePrevSingleRootActivityId()
        {
            string msg = null;
            SetValidationError(nameof(PrevSingleRootActivityId), msg);
        }

        private bool _isEditable;

        /// <summary>
        /// CopyFromViewData recomputes this on every load from the entity kind, the program flag
        /// and write access.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (_isEditable == value)
                    return;
                _isEditable = value;
                FirePropertyChanged(nameof(IsEditable));
            }
        }

        /// <summary>
        /// True when there are no roots or when scheduling is not automatic.
        /// </summary>
        public bool IsLeafOrNotAutomaticScheduled => RootActivities.Count == 0 || SchedulingKind != ActivitySchedulingKind.AutomaticScheduling;

        private void ValidateIsEditable()
        {
            string msg = null;
            SetValidationError(nameof(IsEditable), msg);
        }

        /// <summary>
        /// Null when the resolved GanttViewModel does not implement IProjectPlanView.
        /// </summary>
        public IProjectPlanView ProjectPlanView => GanttViewModel as IProjectPlanView;

        public bool HasInlineCreateActivityRow => CreateActivityViewModel != null;

        private bool _canHaveInlineActivityButton;

        /// <summary>
        /// CopyFromViewData sets this to true on every load, and only a real change raises a
        /// notification.
        /// </summary>
        public bool CanHaveInlineActivityButton
        {
            get => _canHaveInlineActivityButton;

            set
            {
                if (_canHaveInlineActivityButton == value)
                {
                    return;
                }

                _canHaveInlineActivityButton = value;
                FirePropertyChanged(nameof(CanHaveInlineActivityButton));
            }
        }

        /// <summary>
        /// Only defined for a project backed by a single root activity. A calculated start that is
        /// not default(DateTime) wins; otherwise the earliest loaded child start is used; otherwise
        /// the result is null.
        /// </summary>
        public DateTime? BaselineStartDate
        {
            get
            {
                if (SingleRootActivityId == null)
                {
                    return null;
                }

                // default(DateTime) is treated as "not calculated". For example, a
                // CalculatedStartDate still at DateTime.MinValue falls through to the children.
                if (CalculatedStartDate != default(DateTime))
                {
                    return CalculatedStartDate;
                }

                if (AreLazyChildrenLoaded && RootActivities.Any())
                {
                    return RootActivities.Min(child => child.StartDate);
                }

                return null;
            }
        }

        public DateTime? BaselineEndDate
        {
            get
            {
                if (SingleRootActivityId == null)
                {
                    return null;
                }

                if (CalculatedEndDate != default(DateTime))
                {
                    return CalculatedEndDate;
                }

                if (AreLazyChildrenLoaded && RootActivities.Any())
                {
                    return RootActivities.Max(child => child.EndDate);
                }

                return null;
            }
        }

        public bool CanChangeStereoType => false;

        private List<string> _activityStereoTypeIdsWithCreateRights;

        /// <summary>
        /// The list is compared by reference, so changing an item inside the same list raises
        /// nothing. A null list means AddAvailableStereoTypeToTheCollection does not filter at all.
        /// </summary>
        public List<string> ActivityStereoTypeIdsWithCreateRights
        {
            get => _activityStereoTypeIdsWithCreateRights;
            set
            {
                if (_activityStereoTypeIdsWithCreateRights == value)
                    return;
                OnActivityStereoTypeIdsWithCreateRightsChanging(value);
                _activityStereoTypeIdsWithCreateRights = value;
                OnActivityStereoTypeIdsWithCreateRightsChanged();
                Validate();
                FirePropertyChanged(nameof(ActivityStereoTypeIdsWithCreateRights));
                FirePropertyChanged("Item[]");
            }
        }

        private List<string> _activityStereoTypeIdsWithEditRights;

        public List<string> ActivityStereoTypeIdsWithEditRights
        {
            get => _activityStereoTypeIdsWithEditRights;
            set
            {
                if (_activityStereoTypeIdsWithEditRights == value)
                    return;
                OnActivityStereoTypeIdsWithEditRightsChanging(value);
                _activityStereoTypeIdsWithEditRights = value;
                OnActivityStereoTypeIdsWithEditRightsChanged();
                Validate();
                FirePropertyChanged(nameof(ActivityStereoTypeIdsWithEditRights));
                FirePropertyChanged("Item[]");
            }
        }

        partial void OnActivityStereoTypeIdsWithCreateRightsChanging(List<string> value);

        partial void OnActivityStereoTypeIdsWithCreateRightsChanged();

        partial void OnActivityStereoTypeIdsWithEditRightsChanging(List<string> value);

        partial void OnActivityStereoTypeIdsWithEditRightsChanged();

        private void ValidateActivityStereoTypeIdsWithCreateRights()
        {
            string msg = null;
            SetValidationError(nameof(ActivityStereoTypeIdsWithCreateRights), msg);
        }

        private void ValidateActivityStereoTypeIdsWithEditRights()
        {
            string msg = null;
            SetValidationError(nameof(ActivityStereoTypeIdsWithEditRights), msg);
        }

        partial void OnCanHaveInlineActivityButtonChanging(bool value);

        partial void OnCanHaveInlineActivityButtonChanged();

        private void ValidateCanHaveInlineActivityButton()
        {
            string msg = null;
            SetValidationError(nameof(CanHaveInlineActivityButton), msg);
        }

        /// <summary>
        /// The constructor starts both lists empty. The Init...ForInlineCreation and Init...ForEdit
        /// methods clear and refill them in place.
        /// </summary>
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }

        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

        private void ValidateAvailableStereoTypesForCreationOfActivities()
        {
            string msg = null;
            SetValidationError(nameof(AvailableStereoTypesForCreationOfActivities), msg);
        }

        /// <summary>
        /// The constructor sets this to an empty set.
        /// </summary>
        public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

        private void ValidateAvailableStereoTypesForEditOfActivities()
        {
            string msg = null;
            SetValidationError(nameof(AvailableStereoTypesForEditOfActivities), msg);
        }

        private void ValidateStereoTypesWithHiddenCreateActivityCommand()
        {
            string msg = null;
            SetValidationError(nameof(StereoTypesWithHiddenCreateActivityCommand), msg);
        }

        private bool _areAvailableStereoTypesInitialized;

        /// <summary>
        /// Also raises CanInitCreateActivityViewModel, because that getter passes this flag on to
        /// ProjectPlanViewModelUtil.
        /// </summary>
        public bool AreAvailableStereoTypesInitialized
        {
            get => _areAvailableStereoTypesInitialized;
            set
            {
                if (_areAvailableStereoTypesInitialized == value)
                    return;
                _areAvailableStereoTypesInitialized = value;
                FirePropertyChanged(nameof(AreAvailableStereoTypesInitialized));
                FirePropertyChanged(nameof(CanInitCreateActivityViewModel));
            }
        }

        /// <summary>
        /// Runs at most once successfully. Later calls return early because the flag is set. If an
        /// exception is thrown partway, the rights already assigned stay in place while the flag
        /// stays false, and a retry repeats the whole sequence.
        /// </summary>
        public void TryInitAvailableStereoTypes(bool initActivityStereoTypes = false)
        {
            if (AreAvailableStereoTypesInitialized)
            {
                return;
            }

            try
            {
                // The query context is a throwaway element view model that carries only this
                // project's EntityId.
                ViewModel contextViewModel = new SimpleElementViewModel();
                contextViewModel.Init(EntityId, null);

                var data = ViewModelService.QueryViewModel<ProjectPlanAvailableActivityStereotypesViewModel>(contextViewModel);

                // The rights must be assigned before the collections are filled, because
                // AddAvailableStereoTypeToTheCollection filters against these lists.
                ActivityStereoTypeIdsWithCreateRights = data.ActivityStereoTypeIdsWithCreateRights;
                ActivityStereoTypeIdsWithEditRights = data.ActivityStereoTypeIdsWithEditRights;
                InitStereoTypesForCreateActivityView(data.ContextStereoTypes);
                InitActivityStereoTypesForEdit(data.ContextStereoTypes);
                if (initActivityStereoTypes)
                {
                    InitActivityStereoTypes(this);
                }

                // The flag is set last, so it is true only after every step above has completed
                // without throwing.
                AreAvailableStereoTypesInitialized = true;
            }
            catch (Exception)
            {
                // Instead of showing the error, leave the value false so that another attempt is possible later
            }
        }

        /// <summary>
        /// Depth-first walk that calls InitAvailableStereoTypes on each ActivityViewModel. It skips
        /// other view types and does not descend below any node whose lazy children are not loaded.
        /// </summary>
        private void InitActivityStereoTypes(IActivityView contextActivityView)
        {
            if (!contextActivityView.AreLazyChildrenLoaded)
            {
                return;
            }

            foreach (var activityView in contextActivityView.ChildActivities)
            {
                if (!(activityView is ActivityViewModel activityViewModel))
                {
                    continue;
                }

                activityViewModel.InitAvailableStereoTypes();
                InitActivityStereoTypes(activityViewModel);
            }
        }

        private void ValidateAreAvailableStereoTypesInitialized()
        {
            string msg = null;
            SetValidationError(nameof(AreAvailableStereoTypesInitialized), msg);
        }

        /// <summary>
        /// Requires an EntityId with create access. The utility then receives whether stereotypes
        /// are still uninitialized and makes the final decision.
        /// </summary>
        public bool CanInitCreateActivityViewModel
        {
            get
            {
                if (EntityId == null || !EntityId.HasCreateAccessKind())
                {
                    return false;
                }

                if (!ProjectPlanViewModelUtil.AllowsAddingOfCreateActivityView(this, !AreAvailableStereoTypesInitialized))
                {
                    return false;
                }

                return true;
            }
        }

        private CreateActivityViewModel _createActivityViewModel;

        /// <summary>
        /// Has no equality check, so even assigning the same instance raises both notifications.
        /// HasInlineCreateActivityRow is derived from this value.
        /// </summary>
        public CreateActivityViewModel CreateActivityViewModel
        {
            get => _createActivityViewModel;
            set
            {
                _createActivityViewModel = value;
                FirePropertyChanged(nameof(CreateActivityViewModel));
                FirePropertyChanged(nameof(HasInlineCreateActivityRow));
            }
        }

        /// <summary>
        /// Builds a new create row from the nearest project settings found by
        /// ProjectPlanViewModelUtil. It assigns the row only when at least one stereotype ends up
        /// available; otherwise the previous CreateActivityViewModel is left in place.
        /// </summary>
        public void InitCreateActivityViewModel()
        {
            if (!CanInitCreateActivityViewModel)
            {
                return;
            }

            var parentContext = ProjectPlanViewModelUtil.GetThisOrParentAsGanttViewProjectSettings(this);
            if (parentContext == null)
            {
                return;
            }

            var createActivityViewModel = new CreateActivityViewModel();
            // New activities are owned by the single root activity when there is one, and by the
            // project otherwise.
            createActivityViewModel.InitNew(SingleRootActivityId ?? EntityId);
            createActivityViewModel.SetParentViewModel(this);

            // Only the first stereotype in name order, or any stereotype named "Activity", is
            // added with the flag set. For example, "Action", "Activity" and "Task" get true, true
            // and false.
            bool includeFallbackOption = true;

            foreach (var ast in parentContext.AvailableStereoTypesForCreationOfActivities.OrderBy(s => s.Name))
            {
                var stereoType = new SimpleStereoTypeViewModel()
                {
                    StereoTypeHierarchy = ast.StereoTypeHierarchy,
                    Icon = ast.Icon
                };
                stereoType.SetStereotypeName(ast.Name);
                stereoType.Init(ast.EntityId, createActivityViewModel.EntityId);
                createActivityViewModel.AddAvailableStereoType(stereoType, includeFallbackOption || stereoType.Name == "Activity");
                includeFallbackOption = false;
            }

            createActivityViewModel.UpdateStereoTypeHierarchy();

            if (createActivityViewModel.AvailableStereoTypes.Count == 0)
            {
                return;
            }

            CreateActivityViewModel = createActivityViewModel;
        }

        private void ValidateCreateActivityViewModel()
        {
            string msg = null;
            SetValidationError(nameof(CreateActivityViewModel), msg);
        }

        /// <summary>
        /// Leaves the creation list untouched when there are no context stereotypes, no project
        /// plan view, or inline creation is unsupported or disabled. Otherwise it rebuilds the
        /// list.
        /// </summary>
        private void InitStereoTypesForCreateActivityView(ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel> contextStereoTypes)
        {
            if (contextStereoTypes == null || contextStereoTypes.Count == 0)
            {
                return;
            }

            var projectPlanView = ProjectPlanViewModelUtil.GetProjectPlanViewInstance(this);
            if (projectPlanView == null)
            {
                return;
            }

            if (!projectPlanView.SupportsInlineCreationOfActivities)
            {
                return;
            }

            if (!projectPlanView.InlineCreationOfActivitiesEnabled)
            {
                return;
            }

            InitAvailableActivityStereoTypesForInlineCreationOfActivities(contextStereoTypes);
        }

        /// <summary>
        /// Same guards as for creation, except that inline creation only has to be supported, not
        /// enabled.
        /// </summary>
        private void InitActivityStereoTypesForEdit(ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel> contextStereoTypes)
        {
            if (contextStereoTypes == null || contextStereoTypes.Count == 0)
            {
                return;
            }

            var projectPlanView = ProjectPlanViewModelUtil.GetProjectPlanViewInstance(this);
            if (projectPlanView == null)
            {
                return;
            }

            if (!projectPlanView.SupportsInlineCreationOfActivities)
            {
                return;
            }

            InitAvailableActivityStereoTypesForEditOfActivities(contextStereoTypes);
        }

        /// <summary>
        /// Clears before refilling, so the list reflects only the latest query and entries do not
        /// pile up.
        /// </summary>
        private void InitAvailableActivityStereoTypesForInlineCreationOfActivities(ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel> contextStereoTypes)
        {
            AvailableStereoTypesForCreationOfActivities.Clear();

            foreach (ProjectContextStereoTypeViewModel contextStereoType in contextStereoTypes)
            {
                AddAvailableStereoTypeToTheCollection(contextStereoType, AvailableStereoTypesForCreationOfActivities, ActivityStereoTypeIdsWithCreateRights);
            }
        }

        private void InitAvailableActivityStereoTypesForEditOfActivities(ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel> contextStereoTypes)
        {
            AvailableStereoTypesForEditOfActivities?.Clear();

            foreach (var contextStereoType in contextStereoTypes)
            {
                AddAvailableStereoTypeToTheCollection(contextStereoType, AvailableStereoTypesForEditOfActivities, ActivityStereoTypeIdsWithEditRights);
            }
        }

        /// <summary>
        /// With a null rights list every stereotype is added. Otherwise only stereotypes whose Id
        /// is in the list are added; for example, rights holding only X skip a stereotype whose Id
        /// is Y.
        /// </summary>
        private static void AddAvailableStereoTypeToTheCollection(
            ProjectContextStereoTypeViewModel stereoType,
            IList<ProjectPlanAvailableActivityStereoTypeInfo> targetCollection,
            List<string> stereoTypeIdsWithRights)
        {
            if (stereoTypeIdsWithRights != null && !stereoTypeIdsWithRights.Contains(stereoType.Id))
            {
                return;
            }

            var availableStereoType = new ProjectPlanAvailableActivityStereoTypeInfo(
                    stereoType.EntityId,
                    stereoType.Name,
                    stereoType.StereoTypeHierarchy,
                    stereoType.Icon
                );

            targetCollection.Add(availableStereoType);
        }

        public bool HasAvailableStereoTypesForCreationOfActivities()
        {
            // A null list makes the lifted comparison false, so the result is false, the same as
            // for an empty list.
            return AvailableStereoTypesForCreationOfActivities?.Count > 0;
        }

        public bool HasChildActivities()
        {
            // Reports whether _rootActivities holds any item, whether or not lazy children are
            // loaded.
            return AreLazyChildrenLoaded ? _rootActivities.Any() : _rootActivities.Any();
        }

        /// <summary>
        /// CopyFromViewData calls this so that an existing create row follows a change between
        /// single-root and project ownership.
        /// </summary>
        private void UpdateCreateActivityViewModelState()
        {
            if (CreateActivityViewModel == null)
            {
                return;
            }

            if (SingleRootActivityId != null)
            {
                CreateActivityViewModel.SetActivityAsOwner(SingleRootActivityId);
            }
            else
            {
                CreateActivityViewModel.SetProjectAsOwner(EntityId);
            }
        }

        #region Interface implementations
        /// <summary>
        /// These explicit implementations forward IActivityView members to the inherited view-model
        /// members of the same name.
        /// </summary>
        ViewModel IActivityView.ParentViewModel => ParentViewModel;

        EntityId IActivityView.EntityId => EntityId;

        ViewModelState IActivityView.ViewModelState => ViewModelState;

        long IActivityView.InstanceId => InstanceId;

        bool IActivityView.HasLazyLoadedChildren => HasLazyLoadedChildren;

        bool IActivityView.AreLazyChildrenLoaded => AreLazyChildrenLoaded;
        #endregion
    }
}
