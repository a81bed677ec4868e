/*
 * Groups ResourceActivityCalculationViewData rows under an optional DateFrom-to-DateTo range and a
 * WorkTime value whose unit this type does not state.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceRequestWorkloadCalculationViewData : ViewData
    {
        /// <summary>
        /// Either bound may be null, and nothing here checks that DateFrom precedes DateTo.
        /// </summary>
        [DataMember]
        public DateTime? DateFrom { get; set; }

        [DataMember]
        public DateTime? DateTo { get; set; }

        [DataMember]
        public long WorkTime { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceActivityCalculationViewData> ActivityResources { get; set; }

        /// <summary>
        /// Object-typed values must have runtime types the serializer knows.
        /// </summary>
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
