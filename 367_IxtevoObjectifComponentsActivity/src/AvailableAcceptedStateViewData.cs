/*
 * Carries one selectable state with its name and icon bytes; it is the element type of
 * AvailableAcceptedStatesViewData.States.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AvailableAcceptedStateViewData : ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public byte[] Icon { get; set; }
    }
}
