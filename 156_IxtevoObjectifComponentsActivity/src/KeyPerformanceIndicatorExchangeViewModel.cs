/*
 * Carries one dated set of performance figures, sixteen doubles plus a date, for exchange with a
 * matching view data object. Each of the seventeen setters acts only on a real change: it stores
 * the value, reruns all seventeen checks in Validate, then raises a change event naming the
 * property. CopyFromViewData loads through those setters, while CopyToViewData reads the backing
 * fields directly, so only loading can trigger validation and notifications. A new property has to
 * be added to Validate and to both copy methods together.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The attribute names the view data type both copy methods cast to; another ViewData type
    /// makes the cast throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(KeyPerformanceIndicatorExchangeViewData))]
    public class KeyPerformanceIndicatorExchangeViewModel : ValidatingViewModel
    {
        private double _plannedValue;

        public double PlannedValue
        {
            get { return _plannedValue; }
            set
            {
                // The double comparison is exact: 0.1 + 0.2 differs from a stored 0.3 and counts
                // as a change, while 0.0 and -0.0 compare equal and do nothing.
                if (_plannedValue != value)
                {
                    var oldValue = _plannedValue;
                    _plannedValue = value;

                    Validate();
                    FirePropertyChanged("PlannedValue");
                }
            }
        }

        private double _earnedValue;

        public double EarnedValue
        {
            get { return _earnedValue; }
            set
            {
                // NaN never equals itself, so assigning NaN to a field already holding NaN still
                // reruns Validate and raises the event every time.
                if (_earnedValue != value)
                {
                    var oldValue = _earnedValue;
                    _earnedValue = value;

                    // Validate runs before the notification so handlers reacting to the event read
                    // the refreshed error entries.
                    Validate();
                    FirePropertyChanged("EarnedValue");
                }
            }
        }

        private double _storiesCompletedWorkload;

        public double StoriesCompletedWorkload
        {
            get { return _storiesCompletedWorkload; }
            set
            {
                // Assigning the value already stored is a no-op, which keeps a reload of unchanged
                // view data free of validation and events.
                if (_storiesCompletedWorkload != value)
                {
                    var oldValue = _storiesCompletedWorkload;
                    _storiesCompletedWorkload = value;

                    Validate();
                    FirePropertyChanged("StoriesCompletedWorkload");
                }
            }
        }

        private double _scheduledPerformanceIndex;

        public double ScheduledPerformanceIndex
        {
            get { return _scheduledPerformanceIndex; }
            set
            {
                // No range is enforced in this setter; any double, including negatives and
                // infinities, is stored.
                if (_scheduledPerformanceIndex != value)
                {
                    var oldValue = _scheduledPerformanceIndex;
                    _scheduledPerformanceIndex = value;

                    Validate();
                    FirePropertyChanged("ScheduledPerformanceIndex");
                }
            }
        }

        private DateTime _date;

        public DateTime Date
        {
            get { return _date; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind is not seen as a change and the old Kind is kept.
                if (_date != value)
                {
                    var oldValue = _date;
                    _date = value;

                    Validate();
                    FirePropertyChanged("Date");
                }
            }
        }

        private double _estimatedCompletion;

        public double EstimatedCompletion
        {
            get { return _estimatedCompletion; }
            set
            {
                // Each change validates all seventeen properties, not just this one, so one edit
                // refreshes the error entries for every name.
                if (_estimatedCompletion != value)
                {
                    var oldValue = _estimatedCompletion;
                    _estimatedCompletion = value;

                    Validate();
                    FirePropertyChanged("EstimatedCompletion");
                }
            }
        }

        private double _estimateAtComplete;

        public double EstimateAtComplete
        {
            get { return _estimateAtComplete; }
            set
            {
                // The event names the property with a string literal that must stay equal to the
                // property name for listeners matching on it.
                if (_estimateAtComplete != value)
                {
                    var oldValue = _estimateAtComplete;
                    _estimateAtComplete = value;

                    Validate();
                    FirePropertyChanged("EstimateAtComplete");
                }
            }
        }

        private double _workloadPerformanceIndex;

        public double WorkloadPerformanceIndex
        {
            get { return _workloadPerformanceIndex; }
            set
            {
                // Infinity equals itself, so assigning the same infinite value twice changes and
                // notifies only the first time.
                if (_workloadPerformanceIndex != value)
                {
                    var oldValue = _workloadPerformanceIndex;
                    _workloadPerformanceIndex = value;

                    Validate();
                    FirePropertyChanged("WorkloadPerformanceIndex");
                }
            }
        }

        private double _actualWorkload;

        public double ActualWorkload
        {
            get { return _actualWorkload; }
            set
            {
                // The field is updated before Validate runs, so the checks see the new value.
                if (_actualWorkload != value)
                {
                    var oldValue = _actualWorkload;
                    _actualWorkload = value;

                    Validate();
                    FirePropertyChanged("ActualWorkload");
                }
            }
        }

        private double _storiesPlannedWorkload;

        public double StoriesPlannedWorkload
        {
            get { return _storiesPlannedWorkload; }
            set
            {
                // Last of the non-cost figures; both copy methods handle it right after
                // ActualWorkload.
                if (_storiesPlannedWorkload != value)
                {
                    var oldValue = _storiesPlannedWorkload;
                    _storiesPlannedWorkload = value;

                    Validate();
                    FirePropertyChanged("StoriesPlannedWorkload");
                }
            }
        }


        /// <summary>
        /// Until view data is copied in or a setter runs, every double is 0.0 and Date is
        /// DateTime.MinValue.
        /// </summary>
        public KeyPerformanceIndicatorExchangeViewModel()
        {
        }


        /// <summary>
        /// Each value goes through its setter, so each one that differs from the current field
        /// triggers a full Validate pass and a notification. If all seventeen differ, that is
        /// seventeen passes of seventeen checks, 289 check calls; if none differ, no checks run.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            KeyPerformanceIndicatorExchangeViewData vd = (KeyPerformanceIndicatorExchangeViewData) viewData;


            PlannedValue = vd.PlannedValue;
            EarnedValue = vd.EarnedValue;
            StoriesCompletedWorkload = vd.StoriesCompletedWorkload;
            ScheduledPerformanceIndex = vd.ScheduledPerformanceIndex;
            Date = vd.Date;
            EstimatedCompletion = vd.EstimatedCompletion;
            EstimateAtComplete = vd.EstimateAtComplete;
            WorkloadPerformanceIndex = vd.WorkloadPerformanceIndex;
            ActualWorkload = vd.ActualWorkload;
            StoriesPlannedWorkload = vd.StoriesPlannedWorkload;
            // The cost figures load after the others, in the same order CopyToViewData writes
            // them.
            PlannedValueCosts = vd.PlannedValueCosts;
            EarnedValueCosts = vd.EarnedValueCosts;
            ScheduledPerformanceIndexCosts = vd.ScheduledPerformanceIndexCosts;
            EstimatedCompletionCosts = vd.EstimatedCompletionCosts;
            EstimateAtCompleteCosts = vd.EstimateAtCompleteCosts;
            ActualCosts = vd.ActualCosts;
            CostsPerformanceIndex = vd.CostsPerformanceIndex;
        }

        /// <summary>
        /// Yields EntityId when set and nothing otherwise; the check runs lazily, when the sequence
        /// is enumerated.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Each check touches only its own property's error entry, so the order decides only the
        /// sequence in which entries are updated.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlannedValue();
            ValidateEarnedValue();
            ValidateStoriesCompletedWorkload();
            ValidateScheduledPerformanceIndex();
            ValidateDate();
            ValidateEstimatedCompletion();
            ValidateEstimateAtComplete();
            ValidateWorkloadPerformanceIndex();
            ValidateActualWorkload();
            ValidateStoriesPlannedWorkload();
            ValidatePlannedValueCosts();
            ValidateEarnedValueCosts();
            ValidateScheduledPerformanceIndexCosts();
            ValidateEstimatedCompletionCosts();
            ValidateEstimateAtCompleteCosts();
            ValidateActualCosts();
            ValidateCostsPerformanceIndex();

        }

        /// <summary>
        /// The string matches the name this property's setter raises, so the error entry and the
        /// notification share one key.
        /// </summary>
        private void ValidatePlannedValue()
        {
            string error = null;
            SetValidationError("PlannedValue", error);
        }

        private void ValidateEarnedValue()
        {
            string error = null;
            SetValidationError("EarnedValue", error);
        }

        private void ValidateStoriesCompletedWorkload()
        {
            string error = null;
            SetValidationError("StoriesCompletedWorkload", error);
        }

        private void ValidateScheduledPerformanceIndex()
        {
            string error = null;
            SetValidationError("ScheduledPerformanceIndex", error);
        }

        private void ValidateDate()
        {
            string error = null;
            SetValidationError("Date", error);
        }

        private void ValidateEstimatedCompletion()
        {
            string error = null;
            SetValidationError("EstimatedCompletion", error);
        }

        private void ValidateEstimateAtComplete()
        {
            string error = null;
            SetValidationError("EstimateAtComplete", error);
        }

        private void ValidateStoriesPlannedWorkload()
        {
            string error = null;
            SetValidationError("StoriesPlannedWorkload", error);
        }


        /// <summary>
        /// Copies all seventeen backing fields without going through setters, so no validation or
        /// events occur; the list mirrors CopyFromViewData so a round trip keeps every value.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            KeyPerformanceIndicatorExchangeViewData vd = (KeyPerformanceIndicatorExchangeViewData) viewData;


            vd.PlannedValue = _plannedValue;
            vd.EarnedValue = _earnedValue;
            vd.StoriesCompletedWorkload = _storiesCompletedWorkload;
            vd.ScheduledPerformanceIndex = _scheduledPerformanceIndex;
            vd.Date = _date;
            vd.EstimatedCompletion = _estimatedCompletion;
            vd.EstimateAtComplete = _estimateAtComplete;
            vd.WorkloadPerformanceIndex = _workloadPerformanceIndex;
            vd.ActualWorkload = _actualWorkload;
            vd.StoriesPlannedWorkload = _storiesPlannedWorkload;
            vd.PlannedValueCosts = _plannedValueCosts;
            vd.EarnedValueCosts = _earnedValueCosts;
            vd.ScheduledPerformanceIndexCosts = _scheduledPerformanceIndexCosts;
            vd.EstimatedCompletionCosts = _estimatedCompletionCosts;
            vd.EstimateAtCompleteCosts = _estimateAtCompleteCosts;
            vd.ActualCosts = _actualCosts;
            vd.CostsPerformanceIndex = _costsPerformanceIndex;
        }

        /// <summary>
        /// Declared apart from the other checks but called from Validate like them.
        /// </summary>
        private void ValidateWorkloadPerformanceIndex()
        {
            string error = null;
            SetValidationError("WorkloadPerformanceIndex", error);
        }

        private void ValidateActualWorkload()
        {
            string error = null;
            SetValidationError("ActualWorkload", error);
        }

        private double _plannedValueCosts;

        public double PlannedValueCosts
        {
            get { return _plannedValueCosts; }
            set
            {
                // The cost setters follow the same sequence: exact comparison, store, full
                // Validate, then notify.
                if (_plannedValueCosts != value)
                {
                    var oldValue = _plannedValueCosts;
                    _plannedValueCosts = value;

                    Validate();
                    FirePropertyChanged("PlannedValueCosts");
                }
            }
        }

        private double _earnedValueCosts;

        public double EarnedValueCosts
        {
            get { return _earnedValueCosts; }
            set
            {
                if (_earnedValueCosts != value)
                {
                    var oldValue = _earnedValueCosts;
                    _earnedValueCosts = value;

                    Validate();
                    FirePropertyChanged("EarnedValueCosts");
                }
            }
        }

        private double _scheduledPerformanceIndexCosts;

        public double ScheduledPerformanceIndexCosts
        {
            get { return _scheduledPerformanceIndexCosts; }
            set
            {
                // This Validate pass also reruns the checks for every non-cost property.
                if (_scheduledPerformanceIndexCosts != value)
                {
                    var oldValue = _scheduledPerformanceIndexCosts;
                    _scheduledPerformanceIndexCosts = value;

                    Validate();
                    FirePropertyChanged("ScheduledPerformanceIndexCosts");
                }
            }
        }

        private double _estimatedCompletionCosts;

        public double EstimatedCompletionCosts
        {
            get { return _estimatedCompletionCosts; }
            set
            {
                if (_estimatedCompletionCosts != value)
                {
                    var oldValue = _estimatedCompletionCosts;
                    _estimatedCompletionCosts = value;

                    Validate();
                    FirePropertyChanged("EstimatedCompletionCosts");
                }
            }
        }

        private double _estimateAtCompleteCosts;

        public double EstimateAtCompleteCosts
        {
            get { return _estimateAtCompleteCosts; }
            set
            {
                // Comparison is against the stored field, so during a load each setter compares
                // with the value from before the load.
                if (_estimateAtCompleteCosts != value)
                {
                    var oldValue = _estimateAtCompleteCosts;
                    _estimateAtCompleteCosts = value;

                    Validate();
                    FirePropertyChanged("EstimateAtCompleteCosts");
                }
            }
        }

        private double _actualCosts;

        public double ActualCosts
        {
            get { return _actualCosts; }
            set
            {
                if (_actualCosts != value)
                {
                    var oldValue = _actualCosts;
                    _actualCosts = value;

                    Validate();
                    FirePropertyChanged("ActualCosts");
                }
            }
        }

        private double _costsPerformanceIndex;

        public double CostsPerformanceIndex
        {
            get { return _costsPerformanceIndex; }
            set
            {
                // Kept last in Validate and in both copy methods.
                if (_costsPerformanceIndex != value)
                {
                    var oldValue = _costsPerformanceIndex;
                    _costsPerformanceIndex = value;

                    Validate();
                    FirePropertyChanged("CostsPerformanceIndex");
                }
            }
        }

        /// <summary>
        /// The cost checks run at the end of Validate, each reporting a null error under its own
        /// property name.
        /// </summary>
        private void ValidatePlannedValueCosts()
        {
            string error = null;
            SetValidationError("PlannedValueCosts", error);
        }

        private void ValidateEarnedValueCosts()
        {
            string error = null;
            SetValidationError("EarnedValueCosts", error);
        }

        private void ValidateScheduledPerformanceIndexCosts()
        {
            string error = null;
            SetValidationError("ScheduledPerformanceIndexCosts", error);
        }

        private void ValidateEstimatedCompletionCosts()
        {
            string error = null;
            SetValidationError("EstimatedCompletionCosts", error);
        }

        private void ValidateEstimateAtCompleteCosts()
        {
            string error = null;
            SetValidationError("EstimateAtCompleteCosts", error);
        }

        private void ValidateActualCosts()
        {
            string error = null;
            SetValidationError("ActualCosts", error);
        }

        /// <summary>
        /// Its name string must match the one the CostsPerformanceIndex setter raises.
        /// </summary>
        private void ValidateCostsPerformanceIndex()
        {
            string error = null;
            SetValidationError("CostsPerformanceIndex", error);
        }
    }
}
