namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    /// <summary>
    /// Query depths named by what the queried view model is used for.
    /// </summary>
    internal static class ViewModelUsage
    {
        /// <summary>
        /// Only the requested entity's own data, without its children.
        /// </summary>
        public const int RequestedEntityData = 0;
    }
}
