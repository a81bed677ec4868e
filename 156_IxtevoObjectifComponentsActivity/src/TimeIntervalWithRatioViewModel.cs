/*
 * Represents one dated entry: a ratio, a list of intra-day intervals, an available work time value
 * and a flag. It copies these five values to and from a TimeIntervalWithRatioViewData. The other
 * two view models hold instances of it in their lists, and it adds no child lists of its own. The
 * second partial declaration supplies the ValidatingViewModel base and two of the properties, and
 * Validate in the first calls their validators as well. Each setter that receives a new value
 * reruns all five validators and then raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel for TimeIntervalWithRatioViewData
    /// </summary>
    [ViewModel(typeof(ActivityViewDatas.TimeIntervalWithRatioViewData))]
    public partial class TimeIntervalWithRatioViewModel
    {

        #region default constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeIntervalWithRatioViewModel"/> class
        /// </summary>
        public TimeIntervalWithRatioViewModel() {
        
        }

        #endregion default constructor

        #region Date property

        private DateTime _date;

        /// <summary>
        /// Gets or sets the Date
        /// </summary>
        public DateTime Date {
            get {
                return _date;
            }

            set {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as equal and is ignored.
                if (_date != value) {
                    DateTime oldValue = _date;
                    _date = value;

                    Validate();
                    FirePropertyChanged("Date");
                }
            }
        }
        #endregion Date property

        #region Ratio property

        /// <summary>
        /// Holds 0.0 until it is set or loaded from view data.
        /// </summary>
        private double _ratio;

        /// <summary>
        /// Gets or sets the Ratio
        /// </summary>
        public double Ratio {
            get {
                return _ratio;
            }

            set {
                // The comparison is plain double inequality. Setting NaN when the value is already
                // NaN counts as a change, because NaN != NaN, so Validate and the notification run
                // again. Going from 0.0 to -0.0 counts as equal and is ignored.
                if (_ratio != value) {
                    double oldValue = _ratio;
                    _ratio = value;

                    Validate();
                    FirePropertyChanged("Ratio");
                }
            }
        }
        #endregion Ratio property

        #region Intervals property

        /// <summary>
        /// Holds the list by reference and is null until assigned; this class never copies or
        /// changes the list's contents.
        /// </summary>
        private List<IntraDayTimeInterval> _intervals;

        /// <summary>
        /// Gets or sets the Intervals
        /// </summary>
        public List<IntraDayTimeInterval> Intervals {
            get {
                return _intervals;
            }

            set {
                // Only a different list instance counts as a change. Adding to or removing from
                // the current list raises nothing, while assigning a new list with the same
                // contents raises Intervals. Null to null is ignored.
                if (!Object.ReferenceEquals(_intervals, value)) {
                    List<IntraDayTimeInterval> oldValue = _intervals;
                    _intervals = value;

                    Validate();
                    FirePropertyChanged("Intervals");
                }
            }
        }
        #endregion Intervals property

        #region validation

        /// <summary>
        /// Validate all properties
        /// </summary>
        protected override void Validate() {
            // Covers the three properties of this declaration and the two from the second one;
            // every validator records a null error.
            ValidateDate();
            ValidateRatio();
            ValidateIntervals();
            ValidateAvailableWorkTimeInTicks();
            ValidateIsInvalidDateForProjectAvailability();
        }

        /// <summary>
        /// Validate Date
        /// </summary>
        private void ValidateDate() {
            string error = null;
            SetValidationError("Date", error);
        }

        /// <summary>
        /// Validate Ratio
        /// </summary>
        private void ValidateRatio() {
            string error = null;
            SetValidationError("Ratio", error);
        }

        /// <summary>
        /// Validate Intervals
        /// </summary>
        private void ValidateIntervals() {
            string error = null;
            SetValidationError("Intervals", error);
        }
        #endregion validation


        #region copy from/to viewdata

        /// <summary>
        /// Copy all properties from the viewdata
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            // A view data object of any other type makes this cast throw InvalidCastException.
            TimeIntervalWithRatioViewData castViewData = (TimeIntervalWithRatioViewData)viewData;

            // Each value goes through its setter, so every one that differs reruns Validate and
            // fires its own PropertyChanged.
            Date = castViewData.Date;
            Ratio = castViewData.Ratio;
            // The list reference from the view data is stored as it is, not cloned here.
            Intervals = castViewData.Intervals;
            AvailableWorkTimeInTicks = castViewData.AvailableWorkTimeInTicks;
            IsInvalidDateForProjectAvailability = castViewData.IsInvalidDateForProjectAvailability;

        }

        /// <summary>
        /// Copy all properties to the viewdata
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            TimeIntervalWithRatioViewData castViewData = (TimeIntervalWithRatioViewData)viewData;

            castViewData.Date = Date;
            castViewData.Ratio = Ratio;
            // The view model's list reference is handed back as it is, so no separate list is made
            // here.
            castViewData.Intervals = Intervals;
            castViewData.AvailableWorkTimeInTicks = AvailableWorkTimeInTicks;
            castViewData.IsInvalidDateForProjectAvailability = IsInvalidDateForProjectAvailability;
        }
        #endregion copy from/to viewdata

        #region change tracking
        /// <summary>
        /// Yields EntityId when it is set and nothing otherwise; no other id is observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
        }

        #endregion change tracking
    }

    #region custom code

    /// <summary>
    /// ViewModel for TimeIntervalWithRatioViewData
    /// </summary>
    public partial class TimeIntervalWithRatioViewModel : ValidatingViewModel
    {

        #region AvailableWorkTimeInTicks property

        /// <summary>
        /// Holds 0.0 until it is set or loaded from view data.
        /// </summary>
        private Double _availableWorkTimeInTicks;

        /// <summary>
        /// Gets or sets the AvailableWorkTimeInTicks
        /// </summary>
        public Double AvailableWorkTimeInTicks
        {
            get
            {
                return _availableWorkTimeInTicks;
            }

            set
            {
                // Double inequality, as with Ratio: an equal value is ignored, and NaN replacing
                // NaN still counts as a change.
                if (_availableWorkTimeInTicks != value)
                {
                    Double oldValue = _availableWorkTimeInTicks;
                    _availableWorkTimeInTicks = value;

                    Validate();
                    FirePropertyChanged("AvailableWorkTimeInTicks");
                }
            }
        }
        #endregion AvailableWorkTimeInTicks property

        /// <summary>
        /// Validate AvailableWorkTimeInTicks
        /// </summary>
        private void ValidateAvailableWorkTimeInTicks()
        {
            string error = null;
            SetValidationError("AvailableWorkTimeInTicks", error);
        }

        #region IsInvalidDateForProjectAvailability property

        /// <summary>
        /// Defaults to false until it is set or loaded from view data.
        /// </summary>
        private bool _isInvalidDateForProjectAvailability;

        /// <summary>
        /// Gets or sets the IsInvalidDateForProjectAvailability
        /// </summary>
        public bool IsInvalidDateForProjectAvailability
        {
            get
            {
                return _isInvalidDateForProjectAvailability;
            }

            set
            {
                // Only a real flip between true and false triggers validation and notification.
                if (_isInvalidDateForProjectAvailability != value)
                {
                    bool oldValue = _isInvalidDateForProjectAvailability;
                    _isInvalidDateForProjectAvailability = value;

                    Validate();
                    FirePropertyChanged("IsInvalidDateForProjectAvailability");
                }
            }
        }
        #endregion IsInvalidDateForProjectAvailability property

        /// <summary>
        /// Validate IsInvalidDateForProjectAvailability
        /// </summary>
        private void ValidateIsInvalidDateForProjectAvailability()
        {
            string error = null;
            // Records a null error for either flag value.
            SetValidationError("IsInvalidDateForProjectAvailability", error);
        }
    }
    #endregion custom code
}
