/*
 * Carries the state of the task configuration dialog between client and server as one data
 * contract. It bundles what the dialog offers (AvailableTasks, the template list and the executed
 * extension) with the fields of the single task being edited. Most of those fields share names and
 * types with ObjectifTaskConfigurationViewData.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationDialogData : ViewData
    {
        [DataMember]
        public ViewDataCollection<AvailableTaskData> AvailableTasks { get; set; }
        [DataMember]
        public ObjectifTaskConfigurationExtensionViewData ExecutedExtension { get; set; }
        [DataMember]
        public TaskAvailableGeneratedDocumentTemplatesListViewData TaskAvailableGeneratedDocumentTemplatesList { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        /// <summary>
        /// End and LastExecution are nullable, unlike Start, so either may be absent on the wire
        /// while Start always carries a value.
        /// </summary>
        [DataMember]
        public DateTime? End { get; set; }
        [DataMember]
        public TaskInterval Interval { get; set; }
        [DataMember]
        public string TaskTypeFullName { get; set; }
        /// <summary>
        /// Holds the XML text for the selected task type; AvailableTaskData carries a matching
        /// DefaultExtendedTaskConfigurationAsXml for each task type.
        /// </summary>
        [DataMember]
        public string ExtendedTaskConfigurationAsXml { get; set; }
        [DataMember]
        public string ErrorLog { get; set; }
        [DataMember]
        public bool Disabled { get; set; }
        [DataMember]
        public DateTime? LastExecution { get; set; }
        [DataMember]
        public string ContextElementName { get; set; }
        [DataMember]
        public EntityId ContextElementId { get; set; }
        [DataMember]
        public bool IsOneMinuteIntervalAllowed { get; set; }
        [DataMember]
        public EntityId GeneratedDocumentTemplateId { get; set; }
    }
}
