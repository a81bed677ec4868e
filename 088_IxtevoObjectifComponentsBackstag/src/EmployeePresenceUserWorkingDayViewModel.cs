/*
 * Holds one working-day entry for a user: a start and end DateTime, a WorkingKind, and an optional
 * remaining available working time. These values are mirrored from and back to
 * EmployeePresenceUserWorkingDayViewData. Each setter acts only on a real change, then runs
 * Validate over all four properties and raises a change notification. CopyFromViewData and
 * CopyToViewData move all four values in the same order. GetObservedEntityIds reports only the
 * model's own EntityId.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Employee presence ViewModel of user
    /// </summary>
    [ViewModel( typeof( EmployeePresenceUserWorkingDayViewData ) )]
    public class EmployeePresenceUserWorkingDayViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Until assigned, the dates are DateTime.MinValue, the kind is the WorkingKind with
        /// underlying value 0, and the remaining time is null.
        /// </summary>
        private DateTime _startDate;

        private WorkingKind _workingKind;

        private DateTime _endDate;

        private long? _remainingAvailableWorkingTime;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Startdate
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return this._startDate;
            }
            set
            {
                // DateTime inequality compares ticks and ignores Kind. Assigning the same instant
                // with Kind Utc instead of Local counts as no change, so the stored Kind stays the
                // old one.
                if(this._startDate != value)
                {
                    _ = this._startDate;
                    this._startDate = value;
                    this.Validate();
                    this.FirePropertyChanged("StartDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets WorkingKind
        /// </summary>
        public WorkingKind WorkingKind
        {
            get
            {
                return this._workingKind;
            }
            set
            {
                // Enum values compare by their underlying number, so only a different WorkingKind
                // triggers validation and notification.
                if(this._workingKind != value)
                {
                    _ = this._workingKind;
                    this._workingKind = value;
                    this.Validate();
                    this.FirePropertyChanged("WorkingKind");
                }
            }
        }

        /// <summary>
        /// Gets or sets EndDate
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return this._endDate;
            }
            set
            {
                // Nothing here ties EndDate to StartDate; each date is stored and announced
                // independently.
                if (this._endDate != value)
                {
                    _ = this._endDate;
                    this._endDate = value;
                    this.Validate();
                    this.FirePropertyChanged("EndDate");
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public EmployeePresenceUserWorkingDayViewModel()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the ViewModel properties.
        /// </summary>
        protected override void Validate()
        {
            // Runs all four checks whenever any property changes. Each one passes a null error for
            // its property name.
            this.ValidateStartDate();
            this.ValidateWorkingKind();
            this.ValidateEndDate();
            this.ValidateRemainingAvailableWorkingTime();
        }

        /// <summary>
        /// Validates the StartDate property
        /// </summary>
        private void ValidateStartDate()
        {
            string validationError = null;
            this.SetValidationError("StartDate", validationError);
        }

        /// <summary>
        /// Validates the WorkingKind property
        /// </summary>
        private void ValidateWorkingKind()
        {
            string validationError = null;
            this.SetValidationError("WorkingKind", validationError);
        }

        /// <summary>
        /// Validates the EndDate property
        /// </summary>
        private void ValidateEndDate()
        {
            string validationError = null;
            this.SetValidationError("EndDate", validationError);
        }

        /// <summary>
        /// Copies the data from the view model to the viewdata object.
        /// </summary>
        /// <param name="viewData">ViewData Data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other ViewData type. Values are assigned through
            // the setters one at a time, so when StartDate is announced, EndDate and the remaining
            // time still hold their old values.
            EmployeePresenceUserWorkingDayViewData employeePresenceUserWorkingDayViewData = (EmployeePresenceUserWorkingDayViewData)viewData;

            this.StartDate = employeePresenceUserWorkingDayViewData.StartDate;
            this.WorkingKind = employeePresenceUserWorkingDayViewData.WorkingKind;
            this.EndDate = employeePresenceUserWorkingDayViewData.EndDate;
            this.RemainingAvailableWorkingTime = employeePresenceUserWorkingDayViewData.RemainingAvailableWorkingTime;
        }

        /// <summary>
        /// Copies the data from the viewdata object to the view model.
        /// </summary>
        /// <param name="viewData">ViewData Data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes all four values back in the same order they are read.
            EmployeePresenceUserWorkingDayViewData employeePresenceUserWorkingDayViewData = (EmployeePresenceUserWorkingDayViewData)viewData;

            employeePresenceUserWorkingDayViewData.StartDate = this.StartDate;
            employeePresenceUserWorkingDayViewData.WorkingKind = this.WorkingKind;
            employeePresenceUserWorkingDayViewData.EndDate = this.EndDate;
            employeePresenceUserWorkingDayViewData.RemainingAvailableWorkingTime = this.RemainingAvailableWorkingTime;
        }

        /// <summary>
        /// GetObservedEntityIds
        /// </summary>
        /// <returns>Returns EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the model's own id, or nothing when it is null.
            if(this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #endregion

        /// <summary>
        /// Nullable value; null and 0 are distinct here and count as different values.
        /// </summary>
        public long? RemainingAvailableWorkingTime
        {
            get
            {
                return this._remainingAvailableWorkingTime;
            }
            set
            {
                // Lifted comparison: null to 0, or 0 to null, counts as a change and notifies,
                // while null to null does not.
                if (this._remainingAvailableWorkingTime != value)
                {
                    _ = this._remainingAvailableWorkingTime;
                    this._remainingAvailableWorkingTime = value;
                    this.Validate();
                    this.FirePropertyChanged( "RemainingAvailableWorkingTime" );
                }
            }
        }

        /// <summary>
        /// Validates the RemainingAvailableWorkingTime property
        /// </summary>
        private void ValidateRemainingAvailableWorkingTime()
        {
            string validationError = null;
            this.SetValidationError("RemainingAvailableWorkingTime", validationError);
        }
    }
}
