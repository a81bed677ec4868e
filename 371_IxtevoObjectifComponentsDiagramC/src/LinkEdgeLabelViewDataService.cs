/*
 * Fills the owner id of an edge label's view data from the edge or from its parent; revisions of
 * the edge copy nothing.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;

public class LinkEdgeLabelViewDataService : EntityAndRevisionViewDataServiceBase<LinkEdgeLabelViewData, IAbstractDiagramEdge, IAbstractDiagramEdgeRevision>
{
    #region Copy
    override protected void CopyFromEntity(RiaSession session, LinkEdgeLabelViewData resultViewData,
        object parentEntity, IAbstractDiagramEdge sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // When the edge is an element, only its own Owner is used. A null Owner leaves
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
            // An edge that is not an element takes its owner id from the parent; if the parent is
            // null as well, nothing is written.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
    }

    /// <summary>
    /// A revision source writes nothing into the view data.
    /// </summary>
    override protected void CopyFromEntityRevision(RiaSession session, LinkEdgeLabelViewData resultViewData,
        object parentEntity, IAbstractDiagramEdgeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
    }
    #endregion
}
