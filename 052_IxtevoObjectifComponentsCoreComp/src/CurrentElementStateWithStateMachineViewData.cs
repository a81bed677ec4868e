/*
 * Pairs the id of the current state with a nested view of the state machine; nothing here checks
 * that CurrentStateId belongs to that machine.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CurrentElementStateWithStateMachineViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public EntityId CurrentStateId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public AvailableStateMachineViewData StateMachine { get; set; }
    }
}
