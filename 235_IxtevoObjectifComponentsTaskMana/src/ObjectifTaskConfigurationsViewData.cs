/*
 * Wraps a collection of ObjectifTaskConfigurationViewData in a data contract, so a whole list of
 * task configurations travels as one view data object.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationsViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ObjectifTaskConfigurationViewData> ObjectifTaskConfigurations { get; set; }
    }
}
