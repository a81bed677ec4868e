/*
 * Holds one point of an organization resource planning series: a report date, the available
 * working time, the total planned working time and four planned-time figures. The four figures are
 * split by users versus resource requests and by organization versus other projects.
 * CopyFromViewData fills every stored value from an OrganizationResourcePlanningDataPointViewData,
 * then raises notifications for three derived values. Those values split the difference between
 * available and planned time into a signed free capacity, its positive part and its negative part.
 * The chart and tile view models read them to size their axes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(OrganizationResourcePlanningDataPointViewData))]
    public class OrganizationResourcePlanningDataPointViewModel : ViewModel
    {
        public OrganizationResourcePlanningDataPointViewModel()
        {
        
        }

        public DateTime ReportDateTime
        {
            get { return _reportDateTime; }
            internal set
            {
                // Every setter in this class compares first, so a repeated value raises no
                // PropertyChanged.
                if (_reportDateTime != value)
                {
                    _reportDateTime = value;
                    FirePropertyChanged(nameof(ReportDateTime));
                }
            }
        }

        public double AvailableWorkingTime
        {
            get { return _availableWorkingTime; }
            internal set
            {
                if (_availableWorkingTime != value)
                {
                    _availableWorkingTime = value;
                    FirePropertyChanged(nameof(AvailableWorkingTime));
                }
            }
        }

        public double TotalPlannedWorkingTime
        {
            get { return _totalPlannedWorkingTime; }
            internal set
            {
                if (_totalPlannedWorkingTime != value)
                {
                    _totalPlannedWorkingTime = value;
                    FirePropertyChanged(nameof(TotalPlannedWorkingTime));
                }
            }
        }

        public double PlannedWorkingTimeUsersInOrgProjects
        {
            get { return _plannedWorkingTimeUsersInOrgProjects; }
            internal set
            {
                if (_plannedWorkingTimeUsersInOrgProjects != value)
                {
                    _plannedWorkingTimeUsersInOrgProjects = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeUsersInOrgProjects));
                }
            }
        }

        public double PlannedWorkingTimeUsersInOtherProjects
        {
            get { return _plannedWorkingTimeUsersInOtherProjects; }
            internal set
            {
                if (_plannedWorkingTimeUsersInOtherProjects != value)
                {
                    _plannedWorkingTimeUsersInOtherProjects = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeUsersInOtherProjects));
                }
            }
        }

        public double PlannedWorkingTimeResourceRequestsInOrgProjects
        {
            get { return _plannedWorkingTimeResourceRequestsInOrgProjects; }
            internal set
            {
                if (_plannedWorkingTimeResourceRequestsInOrgProjects != value)
                {
                    _plannedWorkingTimeResourceRequestsInOrgProjects = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeResourceRequestsInOrgProjects));
                }
            }
        }

        public double PlannedWorkingTimeResourceRequestsInOtherProjects
        {
            get { return _plannedWorkingTimeResourceRequestsInOtherProjects; }
            internal set
            {
                if (_plannedWorkingTimeResourceRequestsInOtherProjects != value)
                {
                    _plannedWorkingTimeResourceRequestsInOtherProjects = value;
                    FirePropertyChanged(nameof(PlannedWorkingTimeResourceRequestsInOtherProjects));
                }
            }
        }

        /// <summary>
        /// Casts to the view data type named in the class attribute; view data of another type
        /// throws InvalidCastException.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (OrganizationResourcePlanningDataPointViewData)viewData;
            ReportDateTime = viewDataTyped.ReportDateTime;
            AvailableWorkingTime = viewDataTyped.AvailableWorkingTime;
            TotalPlannedWorkingTime = viewDataTyped.TotalPlannedWorkingTime;
            PlannedWorkingTimeUsersInOrgProjects = viewDataTyped.PlannedWorkingTimeUsersInOrgProjects;
            PlannedWorkingTimeUsersInOtherProjects = viewDataTyped.PlannedWorkingTimeUsersInOtherProjects;
            PlannedWorkingTimeResourceRequestsInOrgProjects = viewDataTyped.PlannedWorkingTimeResourceRequestsInOrgProjects;
            PlannedWorkingTimeResourceRequestsInOtherProjects = viewDataTyped.PlannedWorkingTimeResourceRequestsInOtherProjects;
            // The three derived properties have no setters, so their notifications are raised
            // here, after every input they read has been assigned.
            FirePropertyChanged(nameof(FreeCapacityWorkingTime));
            FirePropertyChanged(nameof(RemainingFreeWorkingTime));
            FirePropertyChanged(nameof(MissingWorkingTime));
        }

        /// <summary>
        /// Yields EntityId only when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Signed difference, negative when more time is planned than is available; available 40
        /// and planned 50 give -10.
        /// </summary>
        public double FreeCapacityWorkingTime
        {
            get { return AvailableWorkingTime - TotalPlannedWorkingTime; }
        }

        public double RemainingFreeWorkingTime
        {
            get
            {
                // Positive part of the difference, or 0 when planned time meets or exceeds
                // available time; available 40 and planned 30 give 10, while 40 and 50 give 0.
                return AvailableWorkingTime > TotalPlannedWorkingTime ? AvailableWorkingTime - TotalPlannedWorkingTime : 0;
            }
        }

        public double MissingWorkingTime
        {
            // Negative part of the difference, so RemainingFreeWorkingTime plus MissingWorkingTime
            // always equals FreeCapacityWorkingTime. Available 40 and planned 50 give -10; equal
            // values fall into the second branch and give 0.
            get { return AvailableWorkingTime > TotalPlannedWorkingTime ? 0 : AvailableWorkingTime - TotalPlannedWorkingTime; }
        }
        
        private DateTime _reportDateTime;
        private double _availableWorkingTime;
        private double _totalPlannedWorkingTime;
        /// <summary>
        /// These four split planned-time fields are stored and notified, but none of the derived
        /// values in this class reads them.
        /// </summary>
        private double _plannedWorkingTimeUsersInOrgProjects;
        private double _plannedWorkingTimeUsersInOtherProjects;
        private double _plannedWorkingTimeResourceRequestsInOrgProjects;
        private double _plannedWorkingTimeResourceRequestsInOtherProjects;
    }
}
