/*
 * Holds one state as settable properties with no logic: its identity columns, name, owning element
 * id, icon bytes and a position value.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
    internal class StateObject
    {
        public long StateId { get; set; }

        public long StateVersion { get; set; }

        public long StateStereoTypeId { get; set; }

        public string StateName { get; set; }

        public long? StateCurrentStateId { get; set; }

        public string StateHierarchicalOwnerId { get; set; }

        public long StateOwnerId { get; set; }

        public byte[] StateIcon { get; set; }

        public long StatePosition { get; set; }
    }
}
