namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Query depths a view data is read at (see ViewDataServiceFactory.QueryViewData).
    /// </summary>
    public static class EntityLoadLevel
    {
        /// <summary>
        /// Every level below the entity is read, none is left to load lazily.
        /// </summary>
        public const int FullyLoaded = int.MaxValue;
    }
}
