/*
 * Holds the settings of a resource workload chart instance: a name, a data-point interval, and a
 * report date range. The range is given as optional fixed dates, or through relative-interval
 * fields and kind codes. It also holds the context activity, project group and owning pattern the
 * instance is tied to, by id and by name.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectResourceWorkloadChartInstanceDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public long DataPointInterval { get; set; }
        /// <summary>
        /// The report bounds are nullable here, whereas ProjectResourceWorkloadChartViewData holds
        /// them as non-nullable DateTime. A missing bound needs a value before it can be copied
        /// there.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? ReportMinDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? ReportMaxDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        /// <summary>
        /// The relative-interval unit and the two date kinds are plain long codes, not enum values.
        /// The compiler therefore does not check them against TimeUnit or any other enum.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long ReportMaxDateRelativeIntervalTimeUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long ReportMaxDateRelativeIntervalCount { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long ReportMinDateKind { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public long ReportMaxDateKind { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ContextActivityId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ContextActivityName { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ProjectGroupName { get; set; }
        /// <summary>
        /// OwningPatternId and OwningPatternHierarchicalId are stored independently, and nothing
        /// here keeps them in step.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @OwningPatternId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @ProjectGroupId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string OwningPatternHierarchicalId { get; set; }
    }
}
