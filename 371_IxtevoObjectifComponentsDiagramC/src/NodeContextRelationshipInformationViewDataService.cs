/*
 * Binds node context relationship information view data to the entity service base for entities of
 * any type. Its only copy override ignores every argument it is given, so nothing from the source
 * entity is copied into the result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class NodeContextRelationshipInformationViewDataService : EntityViewDataServiceBase<NodeContextRelationshipInformationViewData, Object>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, NodeContextRelationshipInformationViewData resultViewData,
        Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
