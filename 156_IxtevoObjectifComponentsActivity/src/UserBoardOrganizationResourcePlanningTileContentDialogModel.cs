/*
 * Holds the settings of an organization resource planning tile dialog: a data point interval,
 * optional minimum and maximum report dates, and a time unit and count for a relative maximum
 * date. Interval and time unit are stored as longs. Enum properties read them by casting and write
 * them through the long setters, so notification and validation happen in one place. Every
 * validation check passes a null error, so no property ever reports a failure. All five stored
 * values are copied to and from the view data unchanged. Only this model's own EntityId is
 * observed.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardOrganizationResourcePlanningTileContentDialogData))]
    public class UserBoardOrganizationResourcePlanningTileContentDialogModel : ValidatingViewModel
    {
        #region Constructor
        public UserBoardOrganizationResourcePlanningTileContentDialogModel()
        {
        }
        #endregion

        #region Property Definitions
        private long _dataPointInterval;
        public long DataPointInterval 
        {
            get
            {
                return _dataPointInterval;
            }
            // Fires the enum name first, so DataPointIntervalAsEnum bindings update whenever the
            // long changes, whether it was set directly or through the enum.
            set
            {
                if (_dataPointInterval != value)
                {
                    var oldValue = _dataPointInterval;
                    _dataPointInterval = value;
                    FirePropertyChanged ("DataPointIntervalAsEnum");
                    Validate();
                    FirePropertyChanged ("DataPointInterval");
                    
                }
            }
        }

        private DateTime? _reportMinDate;
        public DateTime? ReportMinDate 
        {
            get
            {
                return _reportMinDate;
            }
            // Nullable comparison: null versus a date counts as a change, while two nulls or two
            // equal dates do not. Clearing an already empty date does nothing.
            set
            {
                if (_reportMinDate != value)
                {
                    var oldValue = _reportMinDate;
                    _reportMinDate = value;
                    Validate();
                    FirePropertyChanged ("ReportMinDate");
                    
                }
            }
        }

        private DateTime? _reportMaxDate;
        public DateTime? ReportMaxDate 
        {
            get
            {
                return _reportMaxDate;
            }
            // Follows the same nullable rule as ReportMinDate. The two dates are validated
            // separately, and either may be null.
            set
            {
                if (_reportMaxDate != value)
                {
                    var oldValue = _reportMaxDate;
                    _reportMaxDate = value;
                    Validate();
                    FirePropertyChanged ("ReportMaxDate");
                    
                }
            }
        }

        private long _reportMaxDateRelativeIntervalTimeUnit;
        public long ReportMaxDateRelativeIntervalTimeUnit 
        {
            get
            {
                return _reportMaxDateRelativeIntervalTimeUnit;
            }
            // Like DataPointInterval, it fires its enum name before validating and then fires its
            // own name.
            set
            {
                if (_reportMaxDateRelativeIntervalTimeUnit != value)
                {
                    var oldValue = _reportMaxDateRelativeIntervalTimeUnit;
                    _reportMaxDateRelativeIntervalTimeUnit = value;
                    FirePropertyChanged ("ReportMaxDateRelativeIntervalTimeUnitAsEnum");
                    Validate();
                    FirePropertyChanged ("ReportMaxDateRelativeIntervalTimeUnit");
                    
                }
            }
        }

        private long _reportMaxDateRelativeIntervalCount;
        public long ReportMaxDateRelativeIntervalCount 
        {
            get
            {
                return _reportMaxDateRelativeIntervalCount;
            }
            // A plain long count with no range check; zero and negative values are stored and
            // validated like any other.
            set
            {
                if (_reportMaxDateRelativeIntervalCount != value)
                {
                    var oldValue = _reportMaxDateRelativeIntervalCount;
                    _reportMaxDateRelativeIntervalCount = value;
                    Validate();
                    FirePropertyChanged ("ReportMaxDateRelativeIntervalCount");
                    
                }
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Runs every property check, including the two enum views. Each passes a null error, so a
        /// run only clears earlier errors.
        /// </summary>
        protected override void Validate()
        {
            ValidateDataPointInterval();
            ValidateReportMinDate();
            ValidateReportMaxDate();
            ValidateReportMaxDateRelativeIntervalTimeUnit();
            ValidateReportMaxDateRelativeIntervalCount();
            ValidateDataPointIntervalAsEnum();
            ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum();
        }

        private void ValidateDataPointInterval()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("DataPointInterval", _error);
        }

        private void ValidateReportMinDate()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ReportMinDate", _error);
        }

        private void ValidateReportMaxDate()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ReportMaxDate", _error);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnit()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ReportMaxDateRelativeIntervalTimeUnit", _error);
        }

        private void ValidateReportMaxDateRelativeIntervalCount()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ReportMaxDateRelativeIntervalCount", _error);
        }
        #endregion

        #region ViewDataMapping
        /// <summary>
        /// Each assignment goes through a setter that validates and fires only on change. There is
        /// no final Validate, so if every loaded value equals the current one, no validation runs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardOrganizationResourcePlanningTileContentDialogData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardOrganizationResourcePlanningTileContentDialogData) viewData;
            this.DataPointInterval = _viewData.DataPointInterval;
            this.ReportMinDate = _viewData.ReportMinDate;
            this.ReportMaxDate = _viewData.ReportMaxDate;
            this.ReportMaxDateRelativeIntervalTimeUnit = _viewData.ReportMaxDateRelativeIntervalTimeUnit;
            this.ReportMaxDateRelativeIntervalCount = _viewData.ReportMaxDateRelativeIntervalCount;
        }

        /// <summary>
        /// Writes back the same five stored values. The enum views have no storage of their own, so
        /// nothing more needs copying.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardOrganizationResourcePlanningTileContentDialogData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardOrganizationResourcePlanningTileContentDialogData) viewData;
            _viewData.DataPointInterval = this.DataPointInterval;
            _viewData.ReportMinDate = this.ReportMinDate;
            _viewData.ReportMaxDate = this.ReportMaxDate;
            _viewData.ReportMaxDateRelativeIntervalTimeUnit = this.ReportMaxDateRelativeIntervalTimeUnit;
            _viewData.ReportMaxDateRelativeIntervalCount = this.ReportMaxDateRelativeIntervalCount;
        }

        /// <summary>
        /// Only the model's own EntityId is observed, and only when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) {
                // return observed Entities here. EntityId or IViewData.EntityIdRef should be returned for all AttachmentViewModels respective ValidAttachmentViewDatas.
                yield return EntityId;
            }
        }

        #region Enum Definitions
        public Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.DataPointInterval DataPointIntervalAsEnum
        {
            get
            {
                // Reads through the DataPointInterval property and casts the long. Numbers without
                // a named member come back as unnamed enum values.
                return (Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.DataPointInterval)DataPointInterval;
            }
            set
            {
                // Goes through the DataPointInterval setter, so assigning the current value is a
                // no-op. A new value fires both names and validates.
                DataPointInterval = (int)value;
            }
        }
        public Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.RelativeIntervalTimeUnit ReportMaxDateRelativeIntervalTimeUnitAsEnum
        {
            get
            {
                return (Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.RelativeIntervalTimeUnit)ReportMaxDateRelativeIntervalTimeUnit;
            }
            set
            {
                // Same path as DataPointIntervalAsEnum: the cast value is handled by the long
                // setter, which notifies and validates only on change.
                ReportMaxDateRelativeIntervalTimeUnit = (int)value;
            }
        }
        private void ValidateDataPointIntervalAsEnum()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("DataPointIntervalAsEnum", _error);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ReportMaxDateRelativeIntervalTimeUnitAsEnum", _error);
        }
        #endregion
        #endregion
    }
}
