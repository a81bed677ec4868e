namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Edge part relevance.
    /// </summary>
    internal enum EdgeRelevance
    {
        /// <summary>
        /// Explicit values put the categories in order from most to least affected.
        /// </summary>
        AlwaysAffected =  0,
        OnlyAffectedIfShrinking = 1,
        NeverAffeceted = 2  ,
    }
}
