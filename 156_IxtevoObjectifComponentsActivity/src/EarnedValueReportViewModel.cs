/*
 * Holds one earned-value data point for display: planned value, earned value, actual cost,
 * schedule and cost variances, schedule and cost performance indices, and the report time.
 * CopyFromViewData copies every field from EarnedValueReportViewData and calculates nothing, so
 * the variances and indices arrive already computed. Only PlannedValue and ReportDateTime are
 * non-nullable; the other six may be null. Each setter is internal and raises a notification named
 * after its property only when the new value differs from the stored one.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Versioning;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Microsoft.VisualBasic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using System.Xml.Serialization;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel arrangement class for the <see cref="EarnedValueReportViewData"/>.
    /// </summary>
    [ViewModel(typeof(EarnedValueReportViewData))]
    public class EarnedValueReportViewModel : ViewModel
    {
        /// <summary>
        /// Non-nullable, so a point always has a planned number, defaulting to 0 before the first
        /// copy.
        /// </summary>
        private double _plannedValue;
        /// <summary>
        /// Null means no value was delivered, which is distinct from 0.
        /// </summary>
        private double? _earnedValue;
        private double? _actualCost;
        private double? _scheduleVariance;
        private double? _costVariance;
        private double? _schedulePerformanceIndex;
        private double? _costPerformanceIndex;
        /// <summary>
        /// Holds default(DateTime) until CopyFromViewData runs.
        /// </summary>
        private DateTime _reportDateTime;
        public EarnedValueReportViewModel() : base()
        {
        }

        public double PlannedValue
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _plannedValue;
            }
            internal set
            {
                // Exact double comparison; a NaN value differs from itself and therefore fires on
                // every assignment.
                if (_plannedValue != value)
                {
                    _plannedValue = value;
                    FirePropertyChanged("PlannedValue");
                }
            }
        }


        public double? EarnedValue
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _earnedValue;
            }
            internal set
            {
                // Lifted nullable comparison: null against null counts as equal, but null against
                // 0 differs, so a change from null to 0 raises the notification.
                if (_earnedValue != value)
                {
                    _earnedValue = value;
                    FirePropertyChanged("EarnedValue");
                }
            }
        }


        public double? ActualCost
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _actualCost;
            }
            internal set
            {
                // Follows the same null rules as EarnedValue; for example, a change from 120.0 to
                // null fires.
                if (_actualCost != value)
                {
                    _actualCost = value;
                    FirePropertyChanged("ActualCost");
                }
            }
        }


        public double? ScheduleVariance
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _scheduleVariance;
            }
            internal set
            {
                // No sign or range check, so negative variances such as -50 are stored as given.
                if (_scheduleVariance != value)
                {
                    _scheduleVariance = value;
                    FirePropertyChanged("ScheduleVariance");
                }
            }
        }


        public double? CostVariance
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _costVariance;
            }
            internal set
            {
                // Like the other nullable fields, a repeated null assignment raises nothing.
                if (_costVariance != value)
                {
                    _costVariance = value;
                    FirePropertyChanged("CostVariance");
                }
            }
        }


        public double? SchedulePerformanceIndex
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _schedulePerformanceIndex;
            }
            internal set
            {
                // Stored without clamping, so index values such as 0.8 or 1.25 pass through
                // unchanged.
                if (_schedulePerformanceIndex != value)
                {
                    _schedulePerformanceIndex = value;
                    FirePropertyChanged("SchedulePerformanceIndex");
                }
            }
        }


        public double? CostPerformanceIndex
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _costPerformanceIndex;
            }
            internal set
            {
                // Compared exactly; a change from 1.0 to 1.0000001 still raises a notification.
                if (_costPerformanceIndex != value)
                {
                    _costPerformanceIndex = value;
                    FirePropertyChanged("CostPerformanceIndex");
                }
            }
        }


        public DateTime ReportDateTime
        {
            // Using explicit setter to prevent using the setter in application code.

            get
            {
                return _reportDateTime;
            }
            internal set
            {
                // DateTime equality compares ticks only, so two values with equal ticks but a
                // different Kind count as equal and raise nothing.
                if (_reportDateTime != value)
                {
                    _reportDateTime = value;
                    FirePropertyChanged("ReportDateTime");
                }
            }
        }


		protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed.
            EarnedValueReportViewData earnedValueReportViewData = (EarnedValueReportViewData)viewData;
            // Assignments run in this order, and their notifications are raised in the same order,
            // each only if its value changed.
            PlannedValue = earnedValueReportViewData.PlannedValue;
            EarnedValue = earnedValueReportViewData.EarnedValue;
            ActualCost = earnedValueReportViewData.ActualCost;
            ScheduleVariance = earnedValueReportViewData.ScheduleVariance;
            CostVariance = earnedValueReportViewData.CostVariance;
            SchedulePerformanceIndex = earnedValueReportViewData.SchedulePerformanceIndex;
            CostPerformanceIndex = earnedValueReportViewData.CostPerformanceIndex;
            ReportDateTime = earnedValueReportViewData.ReportDateTime;

		}

	    protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this point's EntityId when it has one, and nothing otherwise.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

#region NonGeneratedPart
#endregion NonGeneratedPart
    }
}
