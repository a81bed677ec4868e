/*
 * Fills CachedStereoTypesViewData with a StereoTypes collection that the view-data service factory
 * builds as CachedStereoTypeViewData items.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for CachedStereoTypesViewData.
    /// </summary>
    public class CachedStereoTypesViewDataService : EntityViewDataServiceBase<CachedStereoTypesViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CachedStereoTypesViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<IStereoType> collection = new List<IStereoType> { };
            // The source is a new empty list, so the factory receives no stereotypes. parentEntity
            // and sourceEntity are not consulted, and depth and filter are passed through
            // unchanged.
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<CachedStereoTypeViewData>(session, collection, depth, filter);
        }
    }
}
