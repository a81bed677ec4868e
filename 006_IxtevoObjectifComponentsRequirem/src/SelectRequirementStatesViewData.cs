/*
 * Holds the list of requirement states offered for selection, each a RequirementStateViewData
 * carrying only a name; the list is null until assigned.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class SelectRequirementStatesViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementStateViewData> RequirementStates { get; set; }
    }
}
