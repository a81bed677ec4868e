/*
 * One point of a chart series, serialized as a data contract: a report timestamp paired with
 * counts of created and accepted requirements.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartDataPointViewData : ViewData
    {
        [DataMember]
        public DateTime ReportDateTime { get; set; }

        /// <summary>
        /// Both counts are long and default to zero when not assigned.
        /// </summary>
        [DataMember]
        public long CreatedRequirements { get; set; }

        [DataMember]
        public long AcceptedRequirements { get; set; }
    }
}
