namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// The depth a view data is read at for the levels it takes along.
    /// </summary>
    internal static class ViewDataTypeEnum
    {
        /// <summary>
        /// No level below the entity; those are left to load lazily.
        /// </summary>
        public const int None = 0;
    }
}
