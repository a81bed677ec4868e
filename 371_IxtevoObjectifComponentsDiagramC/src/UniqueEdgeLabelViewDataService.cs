/*
 * Fills the owner id of a unique edge part's label view data from the edge part or from its
 * parent; revisions of the part copy nothing.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class UniqueEdgeLabelViewDataService : EntityAndRevisionViewDataServiceBase<UniqueEdgeLabelViewData, IAbstractUniqueEdgePart, IAbstractUniqueEdgePartRevision>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, UniqueEdgeLabelViewData resultViewData,
        object parentEntity, IAbstractUniqueEdgePart sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // When the part is an element, only its own Owner is used. A null Owner leaves
        // OwnerEntityId unchanged, and parentEntity is not consulted.
        if (sourceEntity is IElement)
        {
            if (sourceEntity.Owner != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
        }
        else if (parentEntity != null)
        {
            // A part that is not an element takes its owner id from the parent; if the parent is
            // null as well, nothing is written.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
    }

    /// <summary>
    /// A revision source writes nothing into the view data.
    /// </summary>
    override protected void CopyFromEntityRevision(RiaSession session, UniqueEdgeLabelViewData resultViewData,
        object parentEntity, IAbstractUniqueEdgePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
