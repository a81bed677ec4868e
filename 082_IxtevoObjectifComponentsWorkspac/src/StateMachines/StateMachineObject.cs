/*
 * Holds one row of flat state-machine data as settable properties with no logic. It carries the
 * machine's id, version, stereotype, current state and hierarchical owner id, an optional default
 * event, the same identity columns for its owner, and a flag for triggering several transitions at
 * once.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
    internal class StateMachineObject
    {
        public long StateMachineId { get; set; }

        public long StateMachineVersion { get; set; }

        public long StateMachineStereoTypeId { get; set; }

        public long? StateMachineCurrentStateId { get; set; }

        public string StateMachineHierarchicalOwnerId { get; set; }

        public string StateMachineName { get; set; }

        public long? StateMachineDefaultEventId { get; set; }

        public long? StateMachineDefaultEventVersion { get; set; }

        public long StateMachineOwnerId { get; set; }

        public long StateMachineOwnerVersion { get; set; }

        public long StateMachineOwnerStereoTypeId { get; set; }

        public long? StateMachineOwnerCurrentStateId { get; set; }

        public string StateMachineOwnerHierarchicalOwnerId { get; set; }

        public bool AllowTriggeringMultipleStateTransitionsAtOnce { get; set; }
    }
}
