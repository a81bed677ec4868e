/*
 * Holds the settings of a grid export as a validating view model bound to ExportGridViewData:
 * export mode, row information, time zone offset and id, culture string, and whether strongly
 * typed values are returned. CopyFromViewData loads these six values through the property setters,
 * so each changed value runs the full Validate pass and then raises its PropertyChanged event.
 * CopyToViewData writes the same six values back. Each validation helper records a null error
 * under its property name. IsHierarchical is a plain auto-property outside this copy and
 * notification flow.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{   
    /// <summary>
    /// The attribute pairs this view model with ExportGridViewData, which is the type both copy
    /// methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(ExportGridViewData))]
    public class ExportGridViewModel : ValidatingViewModel
    {
        #region CTR

        public ExportGridViewModel()
        {
        }

        #endregion

        #region Validation
        /// <summary>
        /// Runs every per-property check in turn, and each check calls SetValidationError with its
        /// property name. One call therefore refreshes the error entry of all seven properties,
        /// including IsHierarchical.
        /// </summary>
        protected override void Validate()
        {
            ValidateExportMode();
            ValidateRowsInfo();
            ValidateTimeZoneOffsetInMinutes();
            ValidateTimeZoneId();
            ValidateIsHierarchical();
            ValidateCultureString();
            ValidateReturnStronglyTypedValues();
        }     
        #endregion

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // This is a direct cast, so a ViewData of any other type throws InvalidCastException
            // before any property is touched.
            ExportGridViewData data = (ExportGridViewData)viewData;
            // Assigning through the setters rather than the fields means an unchanged value is
            // skipped silently, while each changed value triggers Validate and its own
            // PropertyChanged event. Loading six new values runs Validate six times.
            this.ExportMode = data.ExportMode;
            this.RowsInfo = data.RowsInfo;
            this.TimeZoneOffsetInMinutes = data.TimeZoneOffsetInMinutes;
            this.TimeZoneId = data.TimeZoneId;
            this.CultureString = data.CultureString;
            this.ReturnStronglyTypedValues = data.ReturnStronglyTypedValues;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The same cast rule applies here. Only the six copied properties are written, and
            // IsHierarchical stays on the view model.
            ExportGridViewData data = (ExportGridViewData)viewData;
            data.ExportMode = this.ExportMode;
            data.RowsInfo = this.RowsInfo;
            data.TimeZoneOffsetInMinutes = this.TimeZoneOffsetInMinutes;
            data.TimeZoneId = this.TimeZoneId;
            data.CultureString = this.CultureString;
            data.ReturnStronglyTypedValues = this.ReturnStronglyTypedValues;
        }
        /// <summary>
        /// Yields the inherited EntityId when it is set and nothing otherwise, so a view model
        /// without an id observes no entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        #endregion
        private ExportFormatKind _exportMode;
        public ExportFormatKind ExportMode
        {
            get
            {
                return _exportMode;
            }

            set
            {
                // Equal values return early, so assigning the current mode again raises no event
                // and runs no validation.
                if (_exportMode != value)
                {
                    var oldValue = this._exportMode;
                    _exportMode = value;
                    // Validation runs before the notification, so handlers reacting to the change
                    // already see the error state for the new value.
                    Validate();
                    FirePropertyChanged("ExportMode");
                }

            }
        }
        private string _rowsInfo;
        public string RowsInfo
        {
            get
            {
                return _rowsInfo;
            }

            set
            {
                // String != compares contents, so assigning an equal string from another instance
                // is treated as no change.
                if (_rowsInfo != value)
                {
                    var oldValue = this._rowsInfo;
                    _rowsInfo = value;
                    Validate();
                    FirePropertyChanged("RowsInfo");
                }

            }
        }
        private void ValidateExportMode()
        {
            string validationError = null;
            SetValidationError("ExportMode", validationError);
        }
        private void ValidateRowsInfo()
        {
            string validationError = null;
            SetValidationError("RowsInfo", validationError);
        }

        private long _timeZoneOffsetInMinutes;
        public long TimeZoneOffsetInMinutes
        {
            get
            {
                return _timeZoneOffsetInMinutes;
            }

            set
            {
                // For example, setting 60 while the field already holds 60 does nothing, while
                // setting -60 stores the value, validates and notifies.
                if (_timeZoneOffsetInMinutes != value)
                {
                    var oldValue = this._timeZoneOffsetInMinutes;
                    _timeZoneOffsetInMinutes = value;
                    Validate();
                    FirePropertyChanged("TimeZoneOffsetInMinutes");
                }

            }
        }
        private void ValidateTimeZoneOffsetInMinutes()
        {
            string validationError = null;
            SetValidationError("TimeZoneOffsetInMinutes", validationError);
        }

        private string _timeZoneId;
        public string TimeZoneId
        {
            get
            {
                return _timeZoneId;
            }

            set
            {
                if (_timeZoneId != value)
                {
                    var oldValue = this._timeZoneId;
                    _timeZoneId = value;
                    Validate();
                    FirePropertyChanged("TimeZoneId");
                }

            }
        }
        private void ValidateTimeZoneId()
        {
            string validationError = null;
            SetValidationError("TimeZoneId", validationError);
        }

        private void ValidateIsHierarchical()
        {
            string validationError = null;
            SetValidationError("IsHierarchical", validationError);           
        }
        /// <summary>
        /// Unlike the other settings, this auto-property raises no PropertyChanged and runs no
        /// validation when set. Neither copy method reads or writes it.
        /// </summary>
        public bool IsHierarchical { get; set; }

        private string _cultureString;
        public string CultureString
        {
            get
            {
                return _cultureString;
            }

            set
            {
                if (_cultureString != value)
                {
                    var oldValue = this._cultureString;
                    _cultureString = value;
                    Validate();
                    FirePropertyChanged("CultureString");
                }

            }
        }
        private void ValidateCultureString()
        {
            string validationError = null;
            SetValidationError("CultureString", validationError);
        }

        private bool _returnStronglyTypedValues;
        public bool ReturnStronglyTypedValues
        {
            get
            {
                return _returnStronglyTypedValues;
            }

            set
            {
                if (_returnStronglyTypedValues != value)
                {
                    var oldValue = this._returnStronglyTypedValues;
                    _returnStronglyTypedValues = value;
                    Validate();
                    FirePropertyChanged("ReturnStronglyTypedValues");
                }

            }
        }
        private void ValidateReturnStronglyTypedValues()
        {
            string validationError = null;
            SetValidationError("ReturnStronglyTypedValues", validationError);
        }
    }
}
