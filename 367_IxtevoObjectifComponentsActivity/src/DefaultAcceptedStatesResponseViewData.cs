/*
 * Carries a collection of DefaultAcceptedStatesViewData entries, each pairing a stereotype id with
 * accepted states, plus an IsInput flag named like the one on the request type.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class DefaultAcceptedStatesResponseViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DefaultAcceptedStatesViewData> DefaultAcceptedStates { get; set; }

        [DataMember]
        public bool IsInput { get; set; }
    }
}
