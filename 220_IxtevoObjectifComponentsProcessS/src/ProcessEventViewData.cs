/*
 * Describes one process event by name and context name, with an IsBuildIn flag. It is used as a
 * list item in ProcessStateMachineDialogData and SelectProcessEventDialogData and on its own in
 * ProcessTransitionDialogData.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessEventViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public bool IsBuildIn
        {
            get;
            set;
        }

        [DataMember]
        public string ContextName
        {
            get;
            set;
        }
    }
}
