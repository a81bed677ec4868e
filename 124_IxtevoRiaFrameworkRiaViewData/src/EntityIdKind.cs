namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Defines the different types of entity ids.
    /// </summary>
    public enum EntityIdKind
    {
        /// <summary>
        /// Standard entity.
        /// </summary>
        Entity,

        /// <summary>
        /// Entity that is a revision for another entity.
        /// </summary>
        EntityRevision
    }
}
