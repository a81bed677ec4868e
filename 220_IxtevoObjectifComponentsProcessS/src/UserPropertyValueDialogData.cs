/*
 * Holds the property types shown in a user property value dialog. Each entry is a
 * DialogUserPropertyTypeViewData with its name, type, current value and enum choices; the
 * collection is null until assigned.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class UserPropertyValueDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DialogUserPropertyTypeViewData> PropertyTypes
        {
            get;
            set;
        }
    }
}
