/*
 * Groups the named values of an enum-typed property as one child collection;
 * DialogUserPropertyTypeViewData holds it as EnumProperty.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class DialogUserEnumPropertyTypeViewData : ViewData
    {
        /// <summary>
        /// There is no initializer, so this is null until assigned or read in.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DialogUserEnumPropertyTypeValueViewData> Values { get; set; }
    }
}
