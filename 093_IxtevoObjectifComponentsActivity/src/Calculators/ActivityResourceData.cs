/*
 * Property bag carrying one activity resource's planned times, its recorded working-time entries,
 * the activity's start and end dates and the identifiers of the related project user, resource,
 * activity and project; it has no behavior of its own.
 */
using System;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    /// <summary>
    /// Transferes data from a activity resource, relevant for calculation of available times
    /// </summary>
    public class ActivityResourceData {
        public ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes { get; set; }
        /// <summary>
        /// Kept as a double, while the first-day and last-day planned times are whole long values.
        /// </summary>
        public double PlannedWorkingTime { get; set; }
        public long PlannedWorkingTimeOnFirstDay { get; set; }
        public long PlannedWorkingTimeOnLastDay { get; set; }
        public DateTime ActivityStartDate { get; set; }
        public DateTime ActivityEndDate { get; set; }
        public EntityId ProjectUserId { get; set; }
        public EntityId ActivityResourceId { get; set; }
        public EntityId ActivityId { get; set; }
        public EntityId ProjectId { get; set; }
    }
}
