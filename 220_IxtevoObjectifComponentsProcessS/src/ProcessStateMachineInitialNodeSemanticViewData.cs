/*
 * The semantic part of an initial node: its pseudo-state name plus a stereotype name and id.
 * ProcessStateMachineInitialNodeViewData holds it as SemanticElement; the members match the final
 * node's semantic type, but the contract is separate.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineInitialNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string PseudoStateName
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }
    }
}
