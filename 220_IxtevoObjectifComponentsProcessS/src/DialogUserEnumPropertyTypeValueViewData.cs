/*
 * A single named value, which DialogUserEnumPropertyTypeViewData collects in its Values list.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class DialogUserEnumPropertyTypeValueViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
    }
}
