/*
 * Supplies workspace menu view data for any entity type without reading the entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class WorkspaceMenuViewDataService : EntityViewDataServiceBase<WorkspaceMenuViewData, object>
    {
        /// <summary>
        /// Copies nothing, so the view data keeps whatever values it had when passed in.
        /// </summary>
        protected override void CopyFromEntity(
          RiaSession session,
          WorkspaceMenuViewData resultViewData,
          object parentEntity,
          object sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
        }
    }
}
