namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml
{
    /// <summary>
    /// Depths a view model request loads an entity with.
    /// </summary>
    internal static class Relationship
    {
        /// <summary>
        /// The entity itself, without its child collections.
        /// </summary>
        public const int SingularReference = 0;
    }
}
