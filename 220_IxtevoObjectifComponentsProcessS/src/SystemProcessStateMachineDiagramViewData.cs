/*
 * Lists one state machine diagram by name, stereotype name and id, and a StereoTypeHierarchy
 * string. SystemProcessStateMachineViewData holds these in StateMachineDiagrams.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class SystemProcessStateMachineDiagramViewData : ViewData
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

        /// <summary>
        /// A plain string whose format is not defined here.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
