/*
 * Gathers everything one earned-value pane needs into a single serializable graph. It holds three
 * child collections (earned-value samples, velocity samples and workload per state), precomputed
 * maxima for the chart axes, a currency unit, and the owning activity's name and identifier.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class AgileEarnedValuePaneData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AgileEarnedValueDataPointData> AgileEarnedValueDataPoints { get; set; }

        /// <summary>
        /// These maxima are set apart from the collections, and nothing here recomputes them when
        /// the collections change.
        /// </summary>
        [DataMember]
        public double MaxValueStoriesCompleted { get; set; }

		[DataMember]
		public double MaxValuePerformanceIndex { get; set; }

		[DataMember]
		public double MaxValueEarnedValue { get; set; }

		[DataMember]
		public double MaxValueVelocity { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AgileEarnedValueVelocityDataPointData> VelocityDataPoints { get; set; }

		[DataMember]
		public long SprintDuration { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<WorkloadPerStateDataPointData> RequirementWorkloadPerStateDataPoints { get; set; }

		/// <summary>
		/// A plain long with no enum behind it here, so any value passes through serialization
		/// unchanged.
		/// </summary>
		[DataMember]
		public long EarnedValueKind { get; set; }
		
		[DataMember]
		public string CurrencyUnit { get; set; }

		[DataMember]
		public string ActivityName { get; set; }

		[DataMember]
		public EntityId ActivityId { get; set; }
    }
}
