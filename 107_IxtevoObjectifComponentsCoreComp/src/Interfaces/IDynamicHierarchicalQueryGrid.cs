using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    /// <summary>
    /// A grid whose rows depend on a context: the configuration, its query, the context query and
    /// the current context element are all read-only ids.
    /// </summary>
    public interface IDynamicHierarchicalQueryGrid
    {
        /// <summary>
        /// The configuration entity id.
        /// </summary>
        EntityId EntityId { get; }

        /// <summary>
        /// The query id of the configuration entity.
        /// </summary>
        EntityId QueryId { get; }

        /// <summary>
        /// The context query id.
        /// </summary>
        EntityId ContextQueryId { get; }

        /// <summary>
        /// The entity id used to retrieve the context entity id.
        /// </summary>
        EntityId DynamicQueryContextEntityId { get; }

        /// <summary>
        /// The current context element id of the query.
        /// </summary>
        EntityId ContextElementId { get; }

        /// <summary>
        /// Refreshes the grid.
        /// </summary>
        /// <param name="executeAsync"> Do it async or not. </param>
        void Refresh(bool executeAsync);
    }
}
