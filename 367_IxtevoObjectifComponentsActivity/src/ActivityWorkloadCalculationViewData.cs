/*
 * Forms one node of an activity tree used for workload calculation. Each node holds its date
 * range, its started and finished flags, its resource entries, and ChildActivities, a lazy
 * collection of this same type, so a whole hierarchy nests through it.
 * ProjectResourceWorkloadCalculationViewData.RootActivities holds the top-level nodes. The type
 * only stores data, and any walk over the tree is done by code outside it.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityWorkloadCalculationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// IsStarted and IsFinished are independent flags, and nothing here stops both from being
        /// true.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public bool IsStarted { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool IsFinished { get; set; }
        /// <summary>
        /// IgnoreChildren is only a stored flag. ChildActivities is not cleared whatever its value,
        /// so consumers have to check the flag themselves.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public bool IgnoreChildren { get; set; }
        /// <summary>
        /// StartDate and EndDate are non-nullable, and this type does not check that they are in
        /// order.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime StartDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime EndDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkloadCalculationViewData> ActivityResources { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkloadCalculationViewData> ChildActivities { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows { get; set; }
    }
}
