/*
 * Leaf of the chart data tree: one requirement's current state name and id, plus extra values and
 * extra child rows. It holds no nested requirements or packages.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class OrganizationPerformanceChartRequirementDataViewData : ViewData
    {
        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so rows of any view data subtype fit here.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
