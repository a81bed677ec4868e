/*
 * Names a process state element together with its stereotype name and id. It uses the same
 * contract namespace as the other view data types of this component.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateElementViewData : ViewData
    {
        [DataMember]
        public string Name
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
