namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Depths for the view-data queries (the levels of child view datas read with the view data).
    /// </summary>
    public static class ViewEntityRetrievalDepth
    {
        /// <summary>The view data with its own child collections, read one level deep.</summary>
        public const int Simple = 1;
    }
}
