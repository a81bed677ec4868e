/*
 * Serializable view-data node for one resource pool in the organization tree. It nests that pool's
 * resource request rows, a loose value bag and lazily loaded extra rows, and holds no logic.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourcePoolDataViewData : ViewData
    {
        /// <summary>
        /// Each request carries its own dates, work time and project.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationResourceRequestDataViewData> ResourceRequests
        { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, object> AdditionalValues
        { get; set; }

        /// <summary>
        /// Additional child rows
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
