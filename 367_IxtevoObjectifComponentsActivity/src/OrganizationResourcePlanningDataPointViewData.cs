using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One point in time on the resource planning chart. Each planned working time value is given
    /// in the chart's WorkingTimeUnit. The four user and request splits break down the planned
    /// working time by resource kind and by project scope.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourcePlanningDataPointViewData : ViewData
    {
        /// <summary>
        /// The working time report start date
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime ReportDateTime { get; set; }

        /// <summary>
        /// The available working time
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double AvailableWorkingTime { get; set; }

        /// <summary>
        /// The total planned working time
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double TotalPlannedWorkingTime { get; set; }

        /// <summary>
        /// The total planned working time of the users in the organization projects
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PlannedWorkingTimeUsersInOrgProjects { get; set; }

        /// <summary>
        /// The total planned working time of the users in other projects
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PlannedWorkingTimeUsersInOtherProjects { get; set; }

        /// <summary>
        /// The total planned working time of the resource requests in organization projects
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PlannedWorkingTimeResourceRequestsInOrgProjects { get; set; }

        /// <summary>
        /// The total planned working time of the resource requests in other projects
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PlannedWorkingTimeResourceRequestsInOtherProjects { get; set; }
    }
}
