/*
 * Carries one user's calculation node, with ProjectUserWorkloadCalculationViewData children in
 * ProjectUsers. It has the same AdditionalValues and AdditionalChildRows pair as the project group
 * calculation rows, and its AdditionalValues entries must be of types the serializer can resolve.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserWorkloadCalculationViewData : ViewData
    {
        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ProjectUserWorkloadCalculationViewData> ProjectUsers { get; set; }
    }
}
