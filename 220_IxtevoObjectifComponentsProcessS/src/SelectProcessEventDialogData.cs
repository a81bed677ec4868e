/*
 * Offers a list of ProcessEventViewData entries for a dialog that picks an event; the list is the
 * only member and is null until assigned.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class SelectProcessEventDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessEventViewData> Events
        {
            get;
            set;
        }
    }
}
