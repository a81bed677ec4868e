/*
 * Binds node context element information view data to the entity service base for entities of any
 * type. Its only copy override ignores the session, the parent, the source and the filters, so no
 * entity values are written into the result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class NodeContextElementInformationViewDataService : EntityViewDataServiceBase<NodeContextElementInformationViewData, Object>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, NodeContextElementInformationViewData resultViewData,
        Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
