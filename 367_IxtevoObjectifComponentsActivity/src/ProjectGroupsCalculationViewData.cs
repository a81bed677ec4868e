/*
 * Holds the top level of the project group calculation. ProjectGroups lists
 * ProjectGroupCalculationViewData children, next to the same AdditionalValues and
 * AdditionalChildRows pair that the other calculation rows carry.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectGroupsCalculationViewData : ViewData
    {
        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ProjectGroupCalculationViewData> ProjectGroups { get; set; }
    }
}
