namespace Ixtevo.RiaFramework.RiaServices.Query
{
    /// <summary>
    /// Depths for reading view data collections: the items alone, or the items with everything
    /// below them.
    /// </summary>
    public static class QueryStrategy
    {
        /// <summary>
        /// The items with their own values, their children counted or left lazy.
        /// </summary>
        public const int LoadNewInstances = 1;

        /// <summary>
        /// The items with all levels below them.
        /// </summary>
        public const int RecursiveQuery = int.MaxValue;
    }
}
