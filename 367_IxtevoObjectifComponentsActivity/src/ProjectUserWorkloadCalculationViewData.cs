/*
 * Groups ResourceActivityCalculationViewData rows under a ProjectId and UserId pair;
 * ResourceRequestWorkloadCalculationViewData reuses the same row type under a date range instead.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectUserWorkloadCalculationViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceActivityCalculationViewData> ActivityResources { get; set; }

        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        /// <summary>
        /// Tagged as a lazy child collection whose elements are typed as base ViewData, so rows of
        /// any derived type can appear as long as the serializer knows those types.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }
    }
}
