/*
 * Describes one task type that can be chosen when a task is configured, as a serializable data
 * contract; ObjectifTaskConfigurationDialogData carries a collection of these in AvailableTasks.
 * Each entry pairs a task type name with its default XML configuration and with the settings for
 * selecting a context element.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Renaming the type changes its default contract name.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class AvailableTaskData : ViewData
    {
        [DataMember]
        public string TaskTypeFullName { get; set; }
        [DataMember]
        public bool SupportsExtendedTaskConfigurationAsXml { get; set; }
        [DataMember]
        public string ContextEntityTypeFullName { get; set; }
        [DataMember]
        public string ContextEntityDefaultStereotypeHierarchy { get; set; }
        [DataMember]
        public string DefaultExtendedTaskConfigurationAsXml { get; set; }
        [DataMember]
        public bool UseSimpleDialogForSelectContextElement { get; set; }
        [DataMember]
        public string ServiceIdForSelectContextElement { get; set; }
        [DataMember]
        public string OperationIdForSelectContextElement { get; set; }
        /// <summary>
        /// Each property is serialized under its own name, so renaming one changes the wire
        /// contract.
        /// </summary>
        [DataMember]
        public List<string> SelectContextElementDialogFilters { get; set; }
    }
}
