namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// The depth a view data is read at for what it has to show.
    /// </summary>
    internal static class ViewDataDetailLevel
    {
        /// <summary>
        /// Only what identifies the entity; the levels below are left to load lazily.
        /// </summary>
        public const int Identifying = 0;
    }
}
