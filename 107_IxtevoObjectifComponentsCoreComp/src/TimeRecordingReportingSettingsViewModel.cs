/*
 * Exposes a single on/off flag for time recording reporting and copies it to and from
 * TimeRecordingReportingSettingsViewData. The setter skips an equal value; otherwise it stores the
 * flag, runs Validate and raises the change event. The only validator passes a null message, so
 * the flag never produces a validation error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Root model of timerecordingreporting settings dialog
    /// </summary>
    [ViewModel(typeof(TimeRecordingReportingSettingsViewData))]
    public class TimeRecordingReportingSettingsViewModel : ValidatingViewModel
    {
        private bool _isTimeRecordingReportingEnabled;

        #region Properties

        public bool IsTimeRecordingReportingEnabled
        {
            get { return _isTimeRecordingReportingEnabled; }
            set
            {
                // Assigning the current value returns at once, so no validation runs and no event
                // is raised.
                if (_isTimeRecordingReportingEnabled != value)
                {
                    bool oldValue = _isTimeRecordingReportingEnabled;
                    _isTimeRecordingReportingEnabled = value;
                    Validate();
                    FirePropertyChanged("IsTimeRecordingReportingEnabled");
                }
            }
        }
        #endregion

        #region Initialization

        public TimeRecordingReportingSettingsViewModel()
        {
        }

        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateIsTimeRecordingReportingEnabled();
        }

        private void ValidateIsTimeRecordingReportingEnabled()
        {
            string message = null;

            SetValidationError("IsTimeRecordingReportingEnabled", message);
        }

        #endregion

        #region Copy/Paste

        /// <summary>
        /// Goes through the setter, so loading a different flag value revalidates and notifies.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            TimeRecordingReportingSettingsViewData viewDataCasted = (TimeRecordingReportingSettingsViewData)viewData;

            IsTimeRecordingReportingEnabled = viewDataCasted.IsTimeRecordingReportingEnabled;
        }

        /// <summary>
        /// Writes the flag onto the view data; a view data of any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            TimeRecordingReportingSettingsViewData viewDataCasted = (TimeRecordingReportingSettingsViewData)viewData;

            viewDataCasted.IsTimeRecordingReportingEnabled = IsTimeRecordingReportingEnabled;
        }

        #endregion

        /// <summary>
        /// Yields this model's EntityId when it is set, and no ids otherwise.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }
        }
    }
}
