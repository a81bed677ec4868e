/*
 * Carries one calculation row for a project group. It holds ResourceActivityCalculationViewData
 * children, plus the AdditionalValues dictionary and the lazily loaded AdditionalChildRows that
 * several view data types here share.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectGroupWorkloadCalculationViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ResourceActivityCalculationViewData> ActivityResources { get; set; }

        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
