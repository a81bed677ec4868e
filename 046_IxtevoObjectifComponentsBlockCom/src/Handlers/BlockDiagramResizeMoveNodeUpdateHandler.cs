/*
 * Decides whether moving or resizing nodes in a block diagram should ask the user before their
 * semantics move into a lane's package, and applies the updates. GetConfirmMessage takes each
 * newly added lane reference and resolves it to a node of the window set by Init. It keeps the
 * nodes whose semantic owner differs from that lane's package. If any remain, it returns a
 * specific message when the move is clear-cut and a generic one otherwise.
 * UpdateAndQueryChangedViewModels runs the block diagram service's update operation on the window.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.Constants;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using LocalizationManager = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;

public class BlockDiagramResizeMoveNodeUpdateHandler : IDiagramResizeMoveNodeUpdateHandler
{
    BlockDiagramWindowModel _blockDiagramWindow;


    internal void Init( BlockDiagramWindowModel diagramViewModel )
    {
        _blockDiagramWindow = diagramViewModel;
    }


    public bool GetConfirmMessage( IEnumerable<GraphNodeViewModel> movedNodes, IEnumerable<ViewModel> viewModelsToUpdate,
                                   HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs,
                                   out string message, out string title )
    {
        var lanePackageNames = new HashSet<string>();
        var affectedNodesToMove = new List<GraphNodeViewModel>();
        int nodeMovedToPackageCount = 0;
        // The typed foreach casts every added reference, so a reference of any other type in
        // addedNodeRefs throws InvalidCastException.
        foreach ( BlockDiagramLaneNodeReferenceViewModel nodeReference in addedNodeRefs )
        {
            // Get node view model
            GraphNodeViewModel nodeViewModel = _blockDiagramWindow.Nodes.FirstOrDefault( n => n.Id == nodeReference.NodeId.Id );

            // Get lane
            var lane = nodeReference.ParentViewModel as BlockDiagramLaneViewModel;

            // Check if any changes should be done to semantics when dragging nodes
            if( nodeViewModel != null && lane != null && lane.PackageId != null && IsNodeAffectedByMoveToLanePackage( nodeViewModel, lane.PackageId ) )
            {
                // A node counts only when the reference resolves to a window node and its lane has
                // a package different from the node's owner.
                affectedNodesToMove.Add( nodeViewModel );
                nodeMovedToPackageCount++;
                lanePackageNames.Add( lane.PackageName );
            }
        }

        // Package names are added only together with affected nodes, so a non-empty set means at
        // least one node is affected.
        if( lanePackageNames.Any() )
        {
            // The generic text is chosen when some moved node was not affected, or has an entity
            // and semantic id whose type is not in
            // SemanticTypeFullNamesToSynchronizeBlockLanePackage, or nodes went to two or more
            // packages. Example: two listed-type nodes, both moved into package P, give the plural
            // text with P.
            if( movedNodes.Any( n => !affectedNodesToMove.Contains( n ) || n.EntityId != null && n.SemanticElementId != null &&
                                     !BlockDiagramConstants.SemanticTypeFullNamesToSynchronizeBlockLanePackage.Contains( n.SemanticElementId.EntityTypeId ) ) ||
                lanePackageNames.Count != 1 )
            {
                message = LocalizationManager.Instance.LocalizeString( "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageNWithNPackages" );
            }
            else
            {
                // Exactly one counted node picks the singular text, any higher count the plural.
                message = nodeMovedToPackageCount == 1 ? "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Message1"
                    : "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageN";
                // The set holds exactly one name here, so First() is that lane package.
                message = string.Format( LocalizationManager.Instance.LocalizeString( message ), lanePackageNames.First() );
            }
            title = LocalizationManager.Instance.LocalizeString( "BlockDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Title" );
            return true;
        }

        // No affected node: no texts and no confirmation.
        message = null;
        title = null;
        return false;
    }


    private bool IsNodeAffectedByMoveToLanePackage( GraphNodeViewModel nodeViewModel, EntityId packageId )
    {
        var semanticOwnerId = _blockDiagramWindow.GetBlockDiagramNodeSemanticElementOwnerId( nodeViewModel );
        // A node without a semantic owner is never affected; comparison ignores versions.
        return semanticOwnerId != null && packageId != null && !EntityId.AreEqualIgnoreVersion( packageId, semanticOwnerId );
    }


    public void UpdateAndQueryChangedViewModels( IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh )
    {
        // Passes the window itself as the operation's context, with false where the other calls
        // pass executeAsync.
        ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "UpdateElementsAfterResizeMoveNodes",
                                           _blockDiagramWindow, viewModelsToUpdate, viewModelsToRefresh, false, null );
    }
}
