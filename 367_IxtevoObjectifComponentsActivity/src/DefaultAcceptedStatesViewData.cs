/*
 * Pairs one StereotypeId with a collection of AcceptedActivityPortStateViewData;
 * DefaultAcceptedStatesResponseViewData holds a collection of these.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class DefaultAcceptedStatesViewData : ViewData
    {
        /// <summary>
        /// Null when not sent, since DataContractSerializer leaves omitted members at their
        /// defaults.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AcceptedActivityPortStateViewData> AcceptedStates { get; set; }

        [DataMember]
        public EntityId StereotypeId { get; set; }
    }
}
