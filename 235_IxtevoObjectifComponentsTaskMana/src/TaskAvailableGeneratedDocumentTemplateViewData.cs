/*
 * Describes one generated document template offered to a task, pairing the template's name and id
 * with its stereotype's name and id. TaskAvailableGeneratedDocumentTemplatesListViewData collects
 * these entries for ObjectifTaskConfigurationDialogData.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// One instance is serialized per entry in the templates list.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class TaskAvailableGeneratedDocumentTemplateViewData : ViewData
    {
        /// <summary>
        /// Sent as a single string, not as a collection.
        /// </summary>
        [DataMember]
        public string CommandLocalizations { get; set; }
        [DataMember]
        public string DocumentTemplateName { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId DocumentTemplateId { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }
}
