/*
 * Decides whether dropping nodes onto a block diagram lane needs the user's confirmation, and
 * performs the insert. Init must be called with the owning window first, because the ownership
 * check asks that window for each node's semantic owner. GetConfirmMessage returns true with
 * localized texts when at least one dropped node's owner differs from the lane's package.
 * InsertAndQueryChangedViewModels runs the block diagram service's insert operation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;

using LocalizationManager = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;

public class BlockDiagramDragDropInsertHandler : IDiagramDragDropInsertHandler
{
    /// <summary>
    /// Set by Init; while it is null, IsNodeAffectedByMoveToLanePackage throws a
    /// NullReferenceException.
    /// </summary>
    BlockDiagramWindowModel _blockDiagramWindow;


    internal void Init( BlockDiagramWindowModel diagramViewModel )
    {
        _blockDiagramWindow = diagramViewModel;
    }


    public bool GetConfirmMessage( ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, out string message, out string title )
    {
        message = null;
        title = null;
        // Drops outside a lane, or onto a lane without a package, never ask for confirmation.
        if( targetViewModel is not BlockDiagramLaneViewModel lane || lane.PackageId == null )
        {
            return false;
        }

        var affectedNodesToMove = new List<GraphNodeViewModel>();
        // Links among the dropped items are skipped; only nodes can trigger the confirmation.
        foreach( GraphNodeViewModel nodeViewModel in nodesAndLinksToInsert.OfType<GraphNodeViewModel>() )
        {
            if( IsNodeAffectedByMoveToLanePackage( nodeViewModel, lane.PackageId ) )
            {
                affectedNodesToMove.Add( nodeViewModel );
            }
        }

        if( affectedNodesToMove.Any() )
        {
            // One affected node picks the singular text, two or more the plural; either receives
            // the lane's PackageName as {0}.
            message = affectedNodesToMove.Count() == 1 ? "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Message1" :
                "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageN";
            message = string.Format( LocalizationManager.Instance.LocalizeString( message ), lane.PackageName  );
            title = LocalizationManager.Instance.LocalizeString( "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Title" );
            return true;
        }

        return false;
    }


    private bool IsNodeAffectedByMoveToLanePackage( GraphNodeViewModel nodeViewModel, RiaFramework.RiaViewData.EntityId packageId )
    {
        var semanticOwnerId = _blockDiagramWindow.GetBlockDiagramNodeSemanticElementOwnerId( nodeViewModel );
        // A node without a semantic owner is never affected; versions are ignored, so the same
        // package at another version counts as equal.
        return semanticOwnerId != null && packageId != null && !RiaFramework.RiaViewData.EntityId.AreEqualIgnoreVersion( packageId, semanticOwnerId );
    }


    public void InsertAndQueryChangedViewModels( ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, IEnumerable<ViewModel> viewModelsToRefresh )
    {
        // Hands the drop target and all dropped items to the operation, with false where the other
        // calls pass executeAsync.
        ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "InsertIntermediaryNodesAndSubNodesAndEdges",
                                           targetViewModel, nodesAndLinksToInsert, viewModelsToRefresh, false, null );
    }
}
