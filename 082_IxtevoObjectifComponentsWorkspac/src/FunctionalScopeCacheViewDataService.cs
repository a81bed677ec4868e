/*
 * Builds FunctionalScopeCacheViewData through two overrides that write the same property.
 * CopyFromEntity sets CachedHiddenCommandConfigurations from an empty source list.
 * AfterCopyFromEntity overwrites that collection with the cache from FunctionalScopeCacheService,
 * but only when the source entity is a Project.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.FunctionalScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for FunctionalScopeCacheViewData.
    /// </summary>
    public class FunctionalScopeCacheViewDataService : EntityViewDataServiceBase<FunctionalScopeCacheViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, FunctionalScopeCacheViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var collection = new List<object> { };
            // The factory is given a new empty list, so this collection holds no items from the
            // source entity.
            resultViewData.CachedHiddenCommandConfigurations = ViewDataServiceFactory.QueryViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>(session, collection, depth, filter);
        }

        protected override void AfterCopyFromEntity(RiaSession session, FunctionalScopeCacheViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Any source that is not a Project, including null, leaves the collection that
            // CopyFromEntity set in place.
            var project = sourceEntity as Project;
            if (project == null)
            {
                return;
            }

            var service = new FunctionalScopeCacheService(session, project);
            // A new service is built on each call from the session and the project, and its
            // InitializeCache result replaces the whole collection.
            resultViewData.CachedHiddenCommandConfigurations = service.InitializeCache();
        }
    }
}
