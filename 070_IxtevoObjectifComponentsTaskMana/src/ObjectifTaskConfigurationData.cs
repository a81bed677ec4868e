/*
 * Carries one task configuration into Run and Execute: the entity id used to query it, the name
 * and type name used in the thread name, optional XML, and related entity ids.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public class ObjectifTaskConfigurationData
    {
        public EntityId ObjectifTaskConfigurationId { get; set; }

        public string Name { get; set; }
        public string TaskTypeFullName { get; set; }


        /// <summary> member is null or defined as string </summary>
        public string ExtendedTaskConfigurationAsXml { get; set; }

        public EntityId OrganizationId { get; set; }
        public EntityId ProjectId { get; set; }
        public EntityId ContextElementId { get; set; }
        public EntityId ExecutedExtensionId { get; set; }
    }
}
