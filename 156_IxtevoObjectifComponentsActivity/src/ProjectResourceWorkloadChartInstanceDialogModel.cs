/*
 * Backs a dialog that edits a resource workload chart instance: its name, data point interval,
 * report date range and the scope it applies to (project, project group or activity).
 * CopyFromViewData loads every field through the property setters, which run Validate and raise
 * notifications, and then derives ContextKind from which ids are present. CopyToViewData writes
 * the editable values back, derives both report date kinds from whether the dates are set, and
 * keeps only the id that matches the chosen scope. ContextKind is shared state for validation,
 * because the activity and project group checks report errors only in their own scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectResourceWorkloadChartInstanceDialogData))]
    public class ProjectResourceWorkloadChartInstanceDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Stored as a long and also exposed as the DataPointInterval enum through
        /// DataPointIntervalAsEnum.
        /// </summary>
        private long _dataPointInterval;
        private DateTime? _reportMinDate;
        private DateTime? _reportMaxDate;
        private string? _name;
        private long _reportMaxDateRelativeIntervalTimeUnit;
        private long _reportMaxDateRelativeIntervalCount;
        /// <summary>
        /// _reportMinDateKind and _reportMaxDateKind hold the kinds loaded from view data;
        /// CopyToViewData sends values derived from the dates instead of these.
        /// </summary>
        private long _reportMinDateKind;
        private long _reportMaxDateKind;
        private EntityId? _contextActivityId;
        private string? _contextActivityName;
        private string? _projectGroupName;
        private EntityId? _owningPatternId;
        private EntityId? _projectGroupId;
        private string? _owningPatternHierarchicalId;
        /// <summary>
        /// Selects which of the activity and project group checks apply; the four scope validators
        /// read it directly.
        /// </summary>
        private ProjectResourceWorkloadChartInstanceContextKind _contextKind;
        /// <summary>
        /// Not copied to or from the view data and not constrained by any rule.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Subscribes to its own notifications so that, once ContextActivityName or
        /// ProjectGroupName has announced a change, its check is computed again against the current
        /// _contextKind.
        /// </summary>
        public ProjectResourceWorkloadChartInstanceDialogModel()
        {
            PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(ContextActivityName))
                {
                    ValidateContextActivityName();
                }

                if (e.PropertyName == nameof(ProjectGroupName))
                {
                    ValidateProjectGroupName();
                }
            };
        }

        /// <summary>
        /// Raises the notification for DataPointIntervalAsEnum before Validate and its own
        /// notification, so views bound to either form refresh after one change.
        /// </summary>
        public long DataPointInterval
        {
            get => _dataPointInterval;
            set
            {
                if (_dataPointInterval != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _dataPointInterval;
                    _dataPointInterval = value;
                    
                    FirePropertyChanged(nameof(DataPointIntervalAsEnum));
                    Validate();
                    FirePropertyChanged();
                }
            }
        }


        /// <summary>
        /// Casts the stored long to the enum and back; the setter widens the enum through int, so
        /// setting it routes through DataPointInterval and raises both notifications. A long
        /// outside the enum's defined values still casts without error.
        /// </summary>
        public DataPointInterval DataPointIntervalAsEnum
        {
            get => (DataPointInterval)DataPointInterval;
            set => DataPointInterval = (int)value;
        }

        /// <summary>
        /// A null ReportMinDate means no custom start; GetReportMinDateKind turns that into
        /// ReportDateKind.Automatic when writing to the view data.
        /// </summary>
        public DateTime? ReportMinDate
        {
            get => _reportMinDate;
            set
            {
                if (_reportMinDate != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMinDate;
                    _reportMinDate = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A null ReportMaxDate makes CopyToViewData send ReportDateKind.RelativeInterval rather
        /// than Custom.
        /// </summary>
        public DateTime? ReportMaxDate
        {
            get => _reportMaxDate;
            set
            {
                if (_reportMaxDate != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMaxDate;
                    _reportMaxDate = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Setting Name reruns every check, so an empty name reports its error at once.
        /// </summary>
        public string? Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Runs every per-property check in a fixed order; only ValidateName and the four scope
        /// checks for context activity and project group can record an error, while the rest pass
        /// null. Each setter that calls this reruns all of them, not just its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateDataPointInterval();
            ValidateReportMinDate();
            ValidateReportMaxDate();
            ValidateName();
            ValidateDataPointIntervalAsEnum();
            ValidateReportMaxDateRelativeIntervalTimeUnit();
            ValidateReportMaxDateRelativeIntervalCount();
            ValidateReportMinDateKind();
            ValidateReportMaxDateKind();
            ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum();
            ValidateContextActivityId();
            ValidateContextActivityName();
            ValidateProjectGroupName();
            ValidateOwningPatternId();
            ValidateProjectGroupId();
            ValidateOwningPatternHierarchicalId();
            ValidateContextKind();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Always passes null, so any stored interval, including zero, is accepted.
        /// </summary>
        private void ValidateDataPointInterval()
        {
            string? validationError = null;
            SetValidationError(nameof(DataPointInterval), validationError);
        }

        private void ValidateReportMinDate()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMinDate), validationError);
        }

        private void ValidateReportMaxDate()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMaxDate), validationError);
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a name made only of spaces such as "   " passes here, whereas the
        /// context name checks use IsNullOrWhiteSpace and would reject it.
        /// </summary>
        private void ValidateName()
        {
            string? validationError = null;
            if (string.IsNullOrEmpty(_name))
            {
                // {LOCA:GenericDialog_Validation_NameIsEmpty}
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), validationError);
        }

        /// <summary>
        /// Assigns through the setters in order, so each changed value, and every id assignment,
        /// runs Validate while _contextKind still holds its previous value. ContextKind is assigned
        /// last, and when it changes its setter reruns the four scope checks with the derived kind.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectResourceWorkloadChartInstanceDialogData projectResourceWorkloadChartInstanceDialogData =
                    (ProjectResourceWorkloadChartInstanceDialogData)viewData;

            DataPointInterval = projectResourceWorkloadChartInstanceDialogData.DataPointInterval;
            ReportMinDate = projectResourceWorkloadChartInstanceDialogData.ReportMinDate;
            ReportMaxDate = projectResourceWorkloadChartInstanceDialogData.ReportMaxDate;
            Name = projectResourceWorkloadChartInstanceDialogData.Name;
            ReportMaxDateRelativeIntervalTimeUnit = projectResourceWorkloadChartInstanceDialogData.
                    ReportMaxDateRelativeIntervalTimeUnit;
            ReportMaxDateRelativeIntervalCount = projectResourceWorkloadChartInstanceDialogData.
                    ReportMaxDateRelativeIntervalCount;
            ReportMinDateKind = projectResourceWorkloadChartInstanceDialogData.ReportMinDateKind;
            ReportMaxDateKind = projectResourceWorkloadChartInstanceDialogData.ReportMaxDateKind;
            ContextActivityId = projectResourceWorkloadChartInstanceDialogData.ContextActivityId;
            ContextActivityName = projectResourceWorkloadChartInstanceDialogData.ContextActivityName;
            ProjectGroupName = projectResourceWorkloadChartInstanceDialogData.ProjectGroupName;
            OwningPatternId = projectResourceWorkloadChartInstanceDialogData.OwningPatternId;
            ProjectGroupId = projectResourceWorkloadChartInstanceDialogData.ProjectGroupId;
            OwningPatternHierarchicalId = projectResourceWorkloadChartInstanceDialogData.
                    OwningPatternHierarchicalId;
            // A saved instance (EntityId set) takes Activity if ContextActivityId is set, else
            // ProjectGroup if ProjectGroupId is set, else Project; a new instance always starts as
            // Project. For example, with EntityId and ProjectGroupId set and ContextActivityId
            // null the result is ProjectGroup, and with both ids set Activity wins.
            ContextKind = EntityId is {
                    } ? ContextActivityId is { } ?
                    ProjectResourceWorkloadChartInstanceContextKind.Activity :
                    ProjectGroupId is { } ? ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup :
                    ProjectResourceWorkloadChartInstanceContextKind.Project :
                    ProjectResourceWorkloadChartInstanceContextKind.Project;
        }

        /// <summary>
        /// Writes the editable values back; ContextActivityName, ProjectGroupName, OwningPatternId,
        /// OwningPatternHierarchicalId and IsReadOnly are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectResourceWorkloadChartInstanceDialogData projectResourceWorkloadChartInstanceDialogData =
                    (ProjectResourceWorkloadChartInstanceDialogData)viewData;

            projectResourceWorkloadChartInstanceDialogData.DataPointInterval = DataPointInterval;
            projectResourceWorkloadChartInstanceDialogData.ReportMinDate = ReportMinDate;
            projectResourceWorkloadChartInstanceDialogData.ReportMaxDate = ReportMaxDate;
            projectResourceWorkloadChartInstanceDialogData.Name = Name;
            projectResourceWorkloadChartInstanceDialogData.ReportMaxDateRelativeIntervalTimeUnit =
                    ReportMaxDateRelativeIntervalTimeUnit;
            projectResourceWorkloadChartInstanceDialogData.ReportMaxDateRelativeIntervalCount =
                    ReportMaxDateRelativeIntervalCount;
            projectResourceWorkloadChartInstanceDialogData.ReportMinDateKind = ReportMinDateKind;
            projectResourceWorkloadChartInstanceDialogData.ReportMaxDateKind = ReportMaxDateKind;

            // These overwrite the kinds copied just above with values derived from the dates, so
            // the final kinds in the view data depend only on ReportMinDate and ReportMaxDate.
            projectResourceWorkloadChartInstanceDialogData.ReportMinDateKind =
                    (long)GetReportMinDateKind();

            projectResourceWorkloadChartInstanceDialogData.ReportMaxDateKind =
                    (long)GetReportMaxDateKind();

            // Sends only the id that belongs to the chosen scope and nulls the other, so the view
            // data carries at most one of the two; Project, and any other value, clears both. A
            // ProjectGroupId still held after switching to Activity is dropped here.
            switch (ContextKind)
            {
                case ProjectResourceWorkloadChartInstanceContextKind.Activity:
                    projectResourceWorkloadChartInstanceDialogData.ProjectGroupId = null;
                    projectResourceWorkloadChartInstanceDialogData.ContextActivityId =
                            ContextActivityId;
                    break;
                case ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup:
                    projectResourceWorkloadChartInstanceDialogData.ContextActivityId = null;
                    projectResourceWorkloadChartInstanceDialogData.ProjectGroupId = ProjectGroupId;
                    break;
                default:
                    projectResourceWorkloadChartInstanceDialogData.ContextActivityId = null;
                    projectResourceWorkloadChartInstanceDialogData.ProjectGroupId = null;
                    break;
            }
        }

        /// <summary>
        /// Custom when a min date is set, otherwise Automatic; the result depends only on
        /// ReportMinDate.
        /// </summary>
        private ReportDateKind GetReportMinDateKind()
        {
            if (ReportMinDate.HasValue)
            {
                // This is a custom report min date.
                return ReportDateKind.Custom;
            }

            return ReportDateKind.Automatic;
        }

        /// <summary>
        /// Never returns Automatic: a set max date gives Custom, and a null one gives
        /// RelativeInterval.
        /// </summary>
        private ReportDateKind GetReportMaxDateKind()
        {
            if (ReportMaxDate.HasValue)
            {
                return ReportDateKind.Custom;
            }

            // Here, we'll support only relative interval for ReportMaxDate.
            return ReportDateKind.RelativeInterval;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order, skipping each null one; with all four null the
        /// sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId is { })
            {
                yield return EntityId;
            }

            if (ContextActivityId is { })
            {
                yield return ContextActivityId;
            }

            if (OwningPatternId is { })
            {
                yield return OwningPatternId;
            }

            if (ProjectGroupId is { })
            {
                yield return ProjectGroupId;
            }
        }

        private void ValidateDataPointIntervalAsEnum()
        {
            string? validationError = null;
            SetValidationError(nameof(DataPointIntervalAsEnum), validationError);
        }

        /// <summary>
        /// Like DataPointInterval, notifies the enum view first so both bindings refresh on one
        /// change.
        /// </summary>
        public long ReportMaxDateRelativeIntervalTimeUnit
        {
            get => _reportMaxDateRelativeIntervalTimeUnit;
            set
            {
                if (_reportMaxDateRelativeIntervalTimeUnit != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMaxDateRelativeIntervalTimeUnit;
                    _reportMaxDateRelativeIntervalTimeUnit = value;
                    
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum));
                    Validate();
                    FirePropertyChanged();
                }
            }
        }


        /// <summary>
        /// Enum view of the stored long; the setter goes through
        /// ReportMaxDateRelativeIntervalTimeUnit to share its change check and notifications.
        /// </summary>
        public RelativeIntervalTimeUnit ReportMaxDateRelativeIntervalTimeUnitAsEnum
        {
            get => (RelativeIntervalTimeUnit)ReportMaxDateRelativeIntervalTimeUnit;
            set => ReportMaxDateRelativeIntervalTimeUnit = (int)value;
        }

        /// <summary>
        /// Sent to the view data unchanged; no rule constrains its range, so zero or negative
        /// counts pass validation.
        /// </summary>
        public long ReportMaxDateRelativeIntervalCount
        {
            get => _reportMaxDateRelativeIntervalCount;
            set
            {
                if (_reportMaxDateRelativeIntervalCount != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMaxDateRelativeIntervalCount;
                    _reportMaxDateRelativeIntervalCount = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Kept as loaded, but CopyToViewData replaces it with the result of GetReportMinDateKind.
        /// </summary>
        public long ReportMinDateKind
        {
            get => _reportMinDateKind;
            set
            {
                if (_reportMinDateKind != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMinDateKind;
                    _reportMinDateKind = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public long ReportMaxDateKind
        {
            get => _reportMaxDateKind;
            set
            {
                if (_reportMaxDateKind != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _reportMaxDateKind;
                    _reportMaxDateKind = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnit()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnit), validationError);
        }

        private void ValidateReportMaxDateRelativeIntervalCount()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMaxDateRelativeIntervalCount), validationError);
        }

        private void ValidateReportMinDateKind()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMinDateKind), validationError);
        }

        private void ValidateReportMaxDateKind()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMaxDateKind), validationError);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum()
        {
            string? validationError = null;
            SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum), validationError);
        }

        /// <summary>
        /// Has no equality guard: every assignment stores the value and runs Validate. A
        /// notification follows only when the id goes from null to set, or when a previous id is
        /// not EqualsIgnoreVersion-equal to the new one, so assigning null over null, or an id for
        /// which EqualsIgnoreVersion returns true, stays silent.
        /// </summary>
        public EntityId? ContextActivityId
        {
            get => _contextActivityId;
            set
            {
                // Previous value may be used in an automatic description change of the model.
                EntityId? previousContextActivityId = _contextActivityId;

                _contextActivityId = value;
                Validate();
                if ((previousContextActivityId == null && _contextActivityId != null) || 
                        (previousContextActivityId != null && 
                        !previousContextActivityId.EqualsIgnoreVersion(_contextActivityId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validated only in Activity scope; the constructor's handler checks it once more after
        /// the notification.
        /// </summary>
        public string? ContextActivityName
        {
            get => _contextActivityName;
            set
            {
                if (_contextActivityName != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _contextActivityName;
                    _contextActivityName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public string? ProjectGroupName
        {
            get => _projectGroupName;
            set
            {
                if (_projectGroupName != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _projectGroupName;
                    _projectGroupName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same store, validate and notify pattern as ContextActivityId; no check depends on this
        /// id, but GetObservedEntityIds still yields it.
        /// </summary>
        public EntityId? OwningPatternId
        {
            get => _owningPatternId;
            set
            {
                // Previous value may be used in an automatic description change of the model.
                EntityId? previousOwningPatternId = _owningPatternId;

                _owningPatternId = value;
                Validate();
                if ((previousOwningPatternId == null && _owningPatternId != null) || 
                        (previousOwningPatternId != null && 
                        !previousOwningPatternId.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern as ContextActivityId; in ProjectGroup scope a null value records the
        /// project group error.
        /// </summary>
        public EntityId? ProjectGroupId
        {
            get => _projectGroupId;
            set
            {
                // Previous value may be used in an automatic description change of the model.
                EntityId? previousProjectGroupId = _projectGroupId;

                _projectGroupId = value;
                Validate();
                if ((previousProjectGroupId == null && _projectGroupId != null) || 
                        (previousProjectGroupId != null && 
                        !previousProjectGroupId.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Loaded from view data only; CopyToViewData does not send it back.
        /// </summary>
        public string? OwningPatternHierarchicalId
        {
            get => _owningPatternHierarchicalId;
            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _owningPatternHierarchicalId;
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reports the context activity error only when the scope is Activity and no id is set; in
        /// other scopes a null id is accepted. It shares its message key with
        /// ValidateContextActivityName, so a missing id and a blank name show the same text.
        /// </summary>
        private void ValidateContextActivityId()
        {
            string? validationError = null;
            if (_contextKind == ProjectResourceWorkloadChartInstanceContextKind.Activity &&
                    _contextActivityId is null)
            {
                // {LOCA:ProjectResourceWorkloadChartInstanceDialog_Exceptions_ContextActivity}
                validationError = LocalizationService.Localize("ProjectResourceWorkloadChartInstance" +
                        "Dialog_Exceptions_ContextActivity");
            }

            SetValidationError(nameof(ContextActivityId), validationError);
        }

        /// <summary>
        /// Blank means null, empty or whitespace, such as "  "; outside Activity scope any name
        /// passes.
        /// </summary>
        private void ValidateContextActivityName()
        {
            string? validationError = null;
            if (_contextKind == ProjectResourceWorkloadChartInstanceContextKind.Activity && 
                    string.IsNullOrWhiteSpace(_contextActivityName))
            {
                // {LOCA:ProjectResourceWorkloadChartInstanceDialog_Exceptions_ContextActivity}
                validationError = LocalizationService.Localize("ProjectResourceWorkloadChartInstance" +
                        "Dialog_Exceptions_ContextActivity");
            }

            SetValidationError(nameof(ContextActivityName), validationError);
        }

        /// <summary>
        /// Mirrors the activity name check for ProjectGroup scope, rejecting null, empty or
        /// whitespace-only names.
        /// </summary>
        private void ValidateProjectGroupName()
        {
            string? validationError = null;
            if (_contextKind == ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup && 
                    string.IsNullOrWhiteSpace(_projectGroupName))
            {
                // {LOCA:ProjectResourceWorkloadChartInstanceDialog_Exceptions_ProjectGroup}
                validationError = LocalizationService.Localize("ProjectResourceWorkloadChartInstance" +
                        "Dialog_Exceptions_ProjectGroup");
            }

            SetValidationError(nameof(ProjectGroupName), validationError);
        }

        private void ValidateOwningPatternId()
        {
            string? validationError = null;
            SetValidationError(nameof(OwningPatternId), validationError);
        }

        /// <summary>
        /// Mirrors ValidateContextActivityId for ProjectGroup scope and shares its message key with
        /// ValidateProjectGroupName.
        /// </summary>
        private void ValidateProjectGroupId()
        {
            string? validationError = null;
            if (_contextKind == ProjectResourceWorkloadChartInstanceContextKind.ProjectGroup &&
                    _projectGroupId is null)
            {
                // {LOCA:ProjectResourceWorkloadChartInstanceDialog_Exceptions_ProjectGroup}
                validationError = LocalizationService.Localize("ProjectResourceWorkloadChartInstance" +
                        "Dialog_Exceptions_ProjectGroup");
            }

            SetValidationError(nameof(ProjectGroupId), validationError);
        }

        /// <summary>
        /// This setter does not call Validate; it recomputes only the name and id checks that
        /// depend on the scope.
        /// </summary>
        public ProjectResourceWorkloadChartInstanceContextKind ContextKind
        {
             get => _contextKind;
            set
            {
                // Switching scope, for example from Activity to Project, clears the activity
                // errors without touching the stored ids; CopyToViewData later drops the ids that
                // do not match the scope.
                if (_contextKind != value)
                {
                    // Previous value may be used in an automatic description change of the model.
                    var _ = _contextKind;
                    _contextKind = value;
                    FirePropertyChanged();
                    // The name and id checks run after the notification because their result
                    // depends on the new _contextKind.
                    ValidateContextActivityName();
                    ValidateProjectGroupName();
                    ValidateContextActivityId();
                    ValidateProjectGroupId();
                }
            }
        }

        private void ValidateOwningPatternHierarchicalId()
        {
            string? validationError = null;
            SetValidationError(nameof(OwningPatternHierarchicalId), validationError);
        }

        /// <summary>
        /// Lists every defined ContextKind value in Enum.GetValues order, building a new sequence
        /// on each read.
        /// </summary>
        public IEnumerable<ProjectResourceWorkloadChartInstanceContextKind> ContextKinds =>
                Enum.GetValues(typeof(ProjectResourceWorkloadChartInstanceContextKind)).Cast<
                ProjectResourceWorkloadChartInstanceContextKind>();

        /// <summary>
        /// Always passes null; the scope itself is never flagged, only the name and id checks it
        /// drives.
        /// </summary>
        private void ValidateContextKind()
        {
            string? validationError = null;
            SetValidationError(nameof(ContextKind), validationError);
        }

        /// <summary>
        /// Has no rule and no Validate call, and this class neither loads it from nor saves it to
        /// the view data.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string? validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }
    }
}
