/*
 * Represents one resource request in the workload calculation, with its optional date range, work
 * time, extra values and child rows. Instances fill
 * ProjectResourceWorkloadCalculationViewData.ResourceRequests.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceRequestCalculationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Either end of the request period may be null.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? DateFrom { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime? DateTo { get; set; }
        /// <summary>
        /// WorkTime is a long with no unit field beside it, so its unit is set by whatever code
        /// fills it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long WorkTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
    }
}
