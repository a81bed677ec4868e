/*
 * The semantic part of a final node: its pseudo-state name plus a stereotype name and id.
 * ProcessStateMachineFinalNodeViewData holds it as SemanticElement beside the geometry; the
 * initial node has a separate contract with the same members.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineFinalNodeSemanticViewData : ViewData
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
