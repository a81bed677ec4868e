namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// The depth a view data is read at when nothing asks for another one.
    /// </summary>
    internal static class ViewDataTransferOptions
    {
        /// <summary>
        /// The entity and its first level, the depth ViewDataServiceFactory reads at by default.
        /// </summary>
        public const int Default = 1;
    }
}
