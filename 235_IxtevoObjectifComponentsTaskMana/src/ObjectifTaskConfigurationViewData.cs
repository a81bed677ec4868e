/*
 * Describes one configured task as a serializable data contract. Besides the schedule and task
 * type fields it shares with ObjectifTaskConfigurationDialogData, it flattens the task's
 * organization, project, context element and executed extension into name and id pairs.
 * ObjectifTaskConfigurationsViewData and the three pane classes each hold a collection of these.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The contract namespace must stay as is for wire compatibility.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime? End { get; set; }
        [DataMember]
        public TaskInterval Interval { get; set; }
        [DataMember]
        public string TaskTypeFullName { get; set; }
        [DataMember]
        public string ExtendedTaskConfigurationAsXml { get; set; }
        [DataMember]
        public string OrganizationName { get; set; }
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public string ContextElementName { get; set; }
        /// <summary>
        /// Each id sits beside a matching name above: OrganizationName goes with OrganizationId,
        /// ProjectName with ProjectId and ContextElementName with ContextElementId.
        /// </summary>
        [DataMember]
        public EntityId OrganizationId { get; set; }
        [DataMember]
        public EntityId ProjectId { get; set; }
        [DataMember]
        public EntityId ContextElementId { get; set; }
        [DataMember]
        public string ErrorLog { get; set; }
        [DataMember]
        public bool Disabled { get; set; }
        [DataMember]
        public DateTime? LastExecution { get; set; }
        [DataMember]
        public bool CurrentUserCanAccessContext { get; set; }
        [DataMember]
        public string ExecutedExtensionName { get; set; }
        [DataMember]
        public EntityId ExecutedExtensionId { get; set; }
        /// <summary>
        /// The doubled words are part of the member names, which become the serialized names, so
        /// they must stay as spelled.
        /// </summary>
        [DataMember]
        public OrganizationKind OrganizationOrganizationKind { get; set; }
        [DataMember]
        public ProjectKind ProjectProjectKind { get; set; }
        [DataMember]
        public bool IsOneMinuteIntervalAllowed { get; set; }
    }
}
