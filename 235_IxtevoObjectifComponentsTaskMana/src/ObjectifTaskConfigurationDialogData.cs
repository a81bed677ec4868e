namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationDialogData : ViewData
    {
        /// <summary>
        /// Each of these three members is serialized on its own and may be null independently.
        /// Consumers should not assume the dialog arrives fully populated.
        /// </summary>
        [DataMember]
        public ViewDataCollection<AvailableTaskData> AvailableTasks { get; set; }
        [DataMember]
        public ObjectifTaskConfigurationExtensionViewData ExecutedExtension { get; set; }
        /// <summary>
        /// The templates are wrapped in their own list type rather than exposed as a bare
        /// collection.
        /// </summary>
        [DataMember]
        public TaskAvailableGeneratedDocumentTemplatesListViewData TaskAvailableGeneratedDocumentTemplatesList { get; set; }
    }
}
