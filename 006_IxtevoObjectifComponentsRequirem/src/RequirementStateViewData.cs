/*
 * Holds a requirement state's name; SelectRequirementStatesViewData collects these as its child
 * views.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementStateViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
    }
}
