/*
 * The semantic part of an ordinary state node: the state name, a stereotype name and id, and an
 * icon. ProcessStateMachineStateNodeViewData holds it as SemanticElement.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineStateNodeSemanticViewData : ViewData
    {
        [DataMember]
        public string StateName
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

        /// <summary>
        /// Raw bytes that the serializer writes as base64; null means no icon was supplied.
        /// </summary>
        [DataMember]
        public byte[] Icon
        {
            get;
            set;
        }
    }
}
