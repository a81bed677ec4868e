/*
 * Fills a workspace pane's view data with nested pane and content collections built by the view
 * data factory, plus optional touch navigation settings. The pane and content collections are
 * requested at this pane's depth, while the touch settings get one level less.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class WorkspacePaneViewDataService : EntityViewDataServiceBase<WorkspacePaneViewData, object> {
        protected override void CopyFromEntity(RiaSession session, WorkspacePaneViewData resultViewData,
                object parentEntity, object sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {

            // This is depth minus one, floored at zero: depth 3 gives 2, while depth 0 or 1 gives
            // 0, so the nested settings never receive a negative depth.
            int childeren = Math.Max(0, depth - 1);
            // Load WorkspacePanes data
            var paneEntities = new List<object>();
            var contentEntities = new List<object>();
            TouchNavigationPaneSettings touchPaneEntity = null;

            resultViewData.WorkspacePanes = ViewDataServiceFactory.QueryViewDataCollection<WorkspacePaneViewData>(session,
                paneEntities, depth, filter);
            resultViewData.WorkspacePaneContents = ViewDataServiceFactory.QueryViewDataCollection<WorkspacePaneContentViewData>(session,
                contentEntities, depth, filter);
            // TouchNavigationPaneSettingsView stays unset when there is no touch settings entity.
            if (touchPaneEntity != null) {
                resultViewData.TouchNavigationPaneSettingsView = ViewDataServiceFactory.QueryViewData<TouchNavigationPaneSettingsViewData>(session,
                    touchPaneEntity, childeren, filter);
            }
        }
    }
}
