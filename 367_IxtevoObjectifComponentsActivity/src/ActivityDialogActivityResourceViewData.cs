using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One resource row in the activity dialog. It is either a project user, through ProjectUserId,
    /// or a resource request, through ResourceRequestId and its date range. PlannedWorkingTime is
    /// expressed in PlannedWorkingTimeUnit. The first-day and last-day values allow partial days at
    /// the ends of the range.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityDialogActivityResourceViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Time unit of the planned working time.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TimeUnit PlannedWorkingTimeUnit { get; set; }

        /// <summary>
        /// Planned working time.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PlannedWorkingTime { get; set; }
		
        /// <summary>
        /// The project group the resource belongs to
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectGroupId
        {
            // Carried with ProjectId so the row can be resolved even when the resource comes from
            // a project group.
            get;
            set;
        }

        /// <summary>
        /// The project the resource belongs to
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectId
        {
            // The project that owns this resource row.
            get;
            set;
        }

        /// <summary>
        /// The resources name
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name
        {
            // A display name sent with the row, so the client needs no lookup.
            get;
            set;
        }

        /// <summary>
        /// Indicates whether this resource is a pattern resource or not
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsPatternResource
        {
            // Pattern resources are marked separately from real assignments. The dialog treats
            // them differently.
            get;
            set;
        }

        /// <summary>
        /// The start date of the activity resource.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<DateTime> ResourceRequestDateFrom { get; set; }

        /// <summary>
        /// The final working times for the activity resource
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkingTimeViewData> ActivityResourceWorkingTimes { get; set; }
            
        /// <summary>
        /// The end date of the activity resource.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<DateTime> ResourceRequestDateTo { get; set; }

        /// <summary>
        /// The resource request id the resource is assigned to.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ResourceRequestId { get; set; }

        /// <summary>
        /// Planned working time on first day.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PlannedWorkingTimeOnFirstDay { get; set; }

        /// <summary>
        /// The assigned project user id.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectUserId { get; set; }

        /// <summary>
        /// Planned working time on last day.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PlannedWorkingTimeOnLastDay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this resource is inactive or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is inactive; otherwise, <c>false</c>.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public bool IsInactive { get; set; }
        #endregion
    }
}
