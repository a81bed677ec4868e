/*
 * Binds node context information view data to the entity service base for entities of any type.
 * Its copy override uses none of its arguments, so the result receives no values from the entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class NodeContextInformationViewDataService : EntityViewDataServiceBase<NodeContextInformationViewData, Object>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, NodeContextInformationViewData resultViewData,
        Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
