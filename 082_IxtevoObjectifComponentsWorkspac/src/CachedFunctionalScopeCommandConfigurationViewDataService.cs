/*
 * Provides the view-data service for CachedFunctionalScopeCommandConfigurationViewData over
 * untyped entities. Its copy step leaves the view data as it was passed in.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for CachedFunctionalScopeCommandConfigurationViewData.
    /// </summary>
    public class CachedFunctionalScopeCommandConfigurationViewDataService : EntityViewDataServiceBase<CachedFunctionalScopeCommandConfigurationViewData, object>
    {
        /// <summary>
        /// The body is empty, so every property of resultViewData keeps its prior value, and the
        /// session, entities, depth and filter are all ignored.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, CachedFunctionalScopeCommandConfigurationViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
