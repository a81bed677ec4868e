/*
 * Serializable figures for one node of the earned value tree map: planned, earned and actual
 * values, schedule and cost performance indexes, completion estimates, planned totals, currency,
 * and the project's current state and status. Nodes are carried in the Nodes collection of
 * EarnedValueTreeMapChartInstancePaneData.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{    
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueTreeMapChartNodeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// These values are plain doubles; the unit text in CurrencyUnit travels separately, and
        /// nothing in this type ties the two together.
        /// </summary>
        [DataMember]
        public double PlannedValue { get; set; }
        [DataMember]
        public double EarnedValue { get; set; }
        [DataMember]
        public double ActualValue { get; set; }
        [DataMember]
        public double ScheduledPerformanceIndex { get; set; }
        [DataMember]
        public double CostPerformanceIndex { get; set; }
        [DataMember]
        public string CurrencyUnit { get; set; }
        [DataMember]
        public double EstimatedCompletion { get; set; }
        [DataMember]
        public double EstimateAtComplete { get; set; }
        [DataMember]
        public double TotalPlannedWorkload { get; set; }
        [DataMember]
        public double TotalPlannedCosts { get; set; }
        /// <summary>
        /// Raw icon bytes; DataContractSerializer writes byte arrays as base64 in XML.
        /// </summary>
        [DataMember]
        public byte[] ProjectCurrentStateIcon { get; set; }
        [DataMember]
        public string ProjectCurrentStateName { get; set; }
        [DataMember]
        public EntityId ValueStreamId { get; set; }
        [DataMember]
        public ProjectStatusKind ProjectStatus { get; set; }
    }
}
