/*
 * Holds one stereotype-behaviour row as settable properties. It links a behaviour and a state
 * machine id to a stereotype's id, version, name and hierarchical id. It also carries identity
 * columns for an organization and for a project, all nullable, so either group may be empty in a
 * given row.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
    internal class StereoTypeBehaviourObject
    {
        public long BehaviourId { get; set; }

        public long BehaviourVersion { get; set; }

        public long BehaviourStateMachineId { get; set; }

        public long BehaviourStereoTypeId { get; set; }

        public long BehaviourStereoTypeVersion { get; set; }

        public string BehaviourStereoTypeName { get; set; }

        /// <summary>
        /// Kept as a string, unlike the numeric ids around it.
        /// </summary>
        public string BehaviourStereoTypeHierarchicalId { get; set; }

        public long? BehaviourOrganizationId { get; set; }

        public long? BehaviourOrganizationVersion { get; set; }

        public long? BehaviourOrganizationStereoTypeId { get; set; }

        public long? BehaviourOrganizationCurrentStateId { get; set; }

        public string BehaviourOrganizationHierarchicalOwnerId { get; set; }

        public long? BehaviourProjectId { get; set; }

        public long? BehaviourProjectVersion { get; set; }

        public long? BehaviourProjectStereoTypeId { get; set; }

        public long? BehaviourProjectCurrentStateId { get; set; }

        public string BehaviourProjectHierarchicalOwnerId { get; set; }
    }
}
