/*
 * Registers diagram bitmap view data with the entity-and-revision service base, using plain
 * objects for both the entity and the revision type. Neither copy override reads its source or
 * writes to the result, so nothing from an entity or a revision reaches the view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class DiagramBitmapViewDataService : EntityAndRevisionViewDataServiceBase<DiagramBitmapViewData, Object, Object>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, DiagramBitmapViewData resultViewData,
        Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }

    override protected void CopyFromEntityRevision(RiaSession session, DiagramBitmapViewData resultViewData,
        Object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
