/*
 * Holds one transition as settable properties with no logic. It carries the transition's own
 * identity columns and name, its source state, its triggering event type, and a fuller set of
 * target-state columns, including name, stereotype name, icon bytes and position.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
    internal class TransitionObject
    {
        public long TransitionId { get; set; }

        public long TransitionVersion { get; set; }

        public long TransitionStereoTypeId { get; set; }

        public long? TransitionCurrentStateId { get; set; }

        public string TransitionHierarchicalOwnerId { get; set; }

        public string TransitionName { get; set; }

        public long TransitionOwnerId { get; set; }

        public long TransitionSourceStateElementId { get; set; }

        /// <summary>
        /// The source and target each pair a non-nullable element id with a nullable state id, so
        /// readers must handle a missing state id.
        /// </summary>
        public long? TransitionSourceStateId { get; set; }

        public long TransitionEventTypeId { get; set; }

        public long TransitionEventTypeVersion { get; set; }

        public long? TransitionEventTypeStateMachineId { get; set; }

        public string TransitionEventTypeName { get; set; }

        public long TransitionTargetStateElementId { get; set; }

        public long? TransitionTargetStateId { get; set; }

        public long TransitionTargetStateVersion { get; set; }

        public long TransitionTargetStateStereoTypeId { get; set; }

        public long? TransitionTargetStateCurrentStateId { get; set; }

        public string TransitionTargetStateHierarchicalOwnerId { get; set; }

        public string TransitionTargetStateName { get; set; }

        public string TransitionTargetStateStereoTypeName { get; set; }

        public byte[] TransitionTargetStateIcon { get; set; }

        /// <summary>
        /// Nullable here, while StateObject.StatePosition is a plain long.
        /// </summary>
        public long? TransitionTargetStatePosition { get; set; }
    }
}
