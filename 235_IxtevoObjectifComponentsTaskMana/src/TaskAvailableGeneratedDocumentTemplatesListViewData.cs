/*
 * Wraps the TaskAvailableGeneratedDocumentTemplateViewData entries, so
 * ObjectifTaskConfigurationDialogData can send them as one member,
 * TaskAvailableGeneratedDocumentTemplatesList.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class TaskAvailableGeneratedDocumentTemplatesListViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<TaskAvailableGeneratedDocumentTemplateViewData> TaskAvailableGeneratedDocumentTemplates { get; set; }
    }
}
