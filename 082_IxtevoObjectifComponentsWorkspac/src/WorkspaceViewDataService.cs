/*
 * Fills WorkspaceViewData's WorkspacePanes collection by passing a list of pane entities to the
 * view data factory, which builds WorkspacePaneViewData items with the same depth and filter; the
 * parent and source entities are not read.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class WorkspaceViewDataService : EntityViewDataServiceBase<WorkspaceViewData, object> {
        protected override void CopyFromEntity(RiaSession session, WorkspaceViewData resultViewData,
                object parentEntity, object sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {

            // Load WorkspacePanes data
            var paneEntities = new List<object>();

            // The panes keep the caller's depth rather than one level less.
            resultViewData.WorkspacePanes = ViewDataServiceFactory.QueryViewDataCollection<WorkspacePaneViewData>(session,
                paneEntities, depth, filter);
        }
    }
}
