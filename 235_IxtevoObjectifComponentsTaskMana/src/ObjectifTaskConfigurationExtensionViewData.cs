/*
 * Names an extension and gives the id of its context stereotype;
 * ObjectifTaskConfigurationDialogData sends one instance as ExecutedExtension.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationExtensionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }
    }
}
