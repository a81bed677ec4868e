/*
 * Holds one sample of license usage at a point in time: a timestamp plus counts of allocated and
 * available floating and named-user licenses. Every setter acts only when the value really
 * changes, then calls Validate and raises a change notification carrying the property name.
 * CopyFromViewData and CopyToViewData move the five values between this object and a
 * LicenseReportDataPointViewData, the type named in the ViewModel attribute. GetObservedEntityIds
 * reports the object's own EntityId when it has one.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(LicenseReportDataPointViewData))]
    public class LicenseReportDataPointViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields. The copy methods also write through the properties rather than through
        /// these fields, so every incoming change is validated and announced.
        /// </summary>
        private DateTime _reportDateTime;
        private long _allocatedFloating;
        private long _allocatedNamedUser;
        private long _availableFloating;
        private long _availableNamedUser;

        /// <summary>
        /// Gets or sets the point in time of the data point
        /// </summary>
        public DateTime ReportDateTime
        {
            get
            {
                return _reportDateTime;
            }
            set
            {
                // Assigning an equal value does nothing, so copying in unchanged view data causes
                // no validation pass and no event.
                if (_reportDateTime != value)
                {
                    _reportDateTime = value;
                    // Validate runs before FirePropertyChanged, so the validation pass for the new
                    // value has already happened by the time listeners hear of the change. Every
                    // setter in this class keeps the same order.
                    Validate();
                    FirePropertyChanged("ReportDateTime");
                }
            }
        }

        public long AllocatedFloating
        {
            get
            {
                return _allocatedFloating;
            }
            set
            {
                if (_allocatedFloating != value)
                {
                    _allocatedFloating = value;
                    Validate();
                    FirePropertyChanged("AllocatedFloating");
                }
            }
        }

        public long AllocatedNamedUser
        {
            get
            {
                return _allocatedNamedUser;
            }
            set
            {
                if (_allocatedNamedUser != value)
                {
                    _allocatedNamedUser = value;
                    Validate();
                    FirePropertyChanged("AllocatedNamedUser");
                }
            }
        }

        public long AvailableFloating
        {
            get
            {
                return _availableFloating;
            }
            set
            {
                if (_availableFloating != value)
                {
                    _availableFloating = value;
                    Validate();
                    FirePropertyChanged("AvailableFloating");
                }
            }
        }

        public long AvailableNamedUser
        {
            get
            {
                return _availableNamedUser;
            }
            set
            {
                if (_availableNamedUser != value)
                {
                    _availableNamedUser = value;
                    Validate();
                    FirePropertyChanged("AvailableNamedUser");
                }
            }
        }

        /// <summary>
        /// Runs all five per-property checks after any single change, not only the check for the
        /// property that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateReportDateTime();
            ValidateAllocatedFloating();
            ValidateAllocatedNamedUser();
            ValidateAvailableFloating();
            ValidateAvailableNamedUser();
        }

        /// <summary>
        /// No condition is tested here: a null error is passed for ReportDateTime on every call.
        /// The four checks below follow the same pattern for their own properties.
        /// </summary>
        private void ValidateReportDateTime()
        {
            string error = null;

            SetValidationError("ReportDateTime", error);
        }

        private void ValidateAllocatedFloating()
        {
            string error = null;

            SetValidationError("AllocatedFloating", error);
        }

        private void ValidateAllocatedNamedUser()
        {
            string error = null;

            SetValidationError("AllocatedNamedUser", error);
        }

        private void ValidateAvailableFloating()
        {
            string error = null;

            SetValidationError("AvailableFloating", error);
        }

        private void ValidateAvailableNamedUser()
        {
            string error = null;

            SetValidationError("AvailableNamedUser", error);
        }

        /// <summary>
        /// The cast throws InvalidCastException when a different ViewData type is passed. Values go
        /// through the setters, so each of the five that differs from the current value triggers
        /// its own Validate pass and notification. A completely new sample therefore causes five of
        /// each.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (LicenseReportDataPointViewData)viewData;

            ReportDateTime = data.ReportDateTime;
            AllocatedFloating = data.AllocatedFloating;
            AllocatedNamedUser = data.AllocatedNamedUser;
            AvailableFloating = data.AvailableFloating;
            AvailableNamedUser = data.AvailableNamedUser;
        }

        /// <summary>
        /// Writes the current values straight onto the given view data object. The same cast rule
        /// as in CopyFromViewData applies.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            LicenseReportDataPointViewData data = (LicenseReportDataPointViewData)viewData;
            data.ReportDateTime = ReportDateTime;
            data.AllocatedFloating = AllocatedFloating;
            data.AllocatedNamedUser = AllocatedNamedUser;
            data.AvailableFloating = AvailableFloating;
            data.AvailableNamedUser = AvailableNamedUser;
        }

        #region property change observers
        /// <summary>
        /// Yields either nothing or exactly one id: an object with no EntityId observes no
        /// entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
    }
}
