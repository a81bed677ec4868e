/*
 * Project level of the chart data tree, between organizations and packages. It carries its
 * packages, extra values and extra rows, plus a ProjectKind enum value from the entity component.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartProjectDataViewData : ViewData
    {
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// Uses the non-lazy collection type, unlike the package node's own sub-packages.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationPerformanceChartPackageDataViewData> Packages { get; set; }

        [DataMember]
        public ProjectKind ProjectKind { get; set; }
    }
}
