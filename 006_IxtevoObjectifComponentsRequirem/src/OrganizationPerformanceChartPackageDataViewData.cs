/*
 * Package node of the chart data tree: holds requirement rows and sub-packages of its own type,
 * plus the same extra-values and extra-rows pair that the organization, project and requirement
 * nodes carry.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartPackageDataViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationPerformanceChartRequirementDataViewData> Requirements { get; set; }

        /// <summary>
        /// Lazy self-typed collection, so sub-packages nest recursively; it is null until assigned.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<OrganizationPerformanceChartPackageDataViewData> Packages { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
