/*
 * Tree node for organization chart data: each node holds its projects, child organizations of its
 * own type, free-form extra values and extra child rows.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartDataViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationPerformanceChartProjectDataViewData> Projects { get; set; }

        /// <summary>
        /// Lazy collection of this same type, so organizations can nest to any depth.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<OrganizationPerformanceChartDataViewData> ChildOrganizations { get; set; }

        /// <summary>
        /// Values are typed as Object, so they must be of types the data contract serializer can
        /// resolve, or serialization fails.
        /// </summary>
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
