/*
 * Provides WorkspacePaneContentViewData for any entity type. Its CopyFromEntity override has an
 * empty body, so nothing from the parent or source entity, the depth or the filter is copied into
 * the view data.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class WorkspacePaneContentViewDataService : EntityViewDataServiceBase<WorkspacePaneContentViewData, object> {
        protected override void CopyFromEntity(RiaSession session, WorkspacePaneContentViewData resultViewData,
                object parentEntity, object sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {
        }
    }
}
