/*
 * Binds the diagram rendering query data to the entity service base for entities of any type. The
 * copy override reads nothing and writes nothing, so no entity values reach the result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class QueryRenderDiagramInformationDataService : EntityViewDataServiceBase<QueryRenderDiagramInformationData, Object>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, QueryRenderDiagramInformationData resultViewData,
        Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
