/*
 * Creates the view models for a new port node in a block or internal block diagram, and picks the
 * node structure from the diagram's type.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// This class builds new port nodes into the diagram.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class PortNodeContextBuilder : DiagramNodeContextBuilder<PortNodePortViewModel>
    {
        /// <summary>
        /// This method provides additional handling for the directions, specific to the nodes in block diagrams.
        /// </summary>
        /// <returns>The direction of where the tool resides in the diagram, if the default handling is NaN.</returns>
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            // The direction name is ignored, and every placement request answers Right.
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            // The two-argument form builds nothing. Nodes come only from the overload that also
            // takes the owner id.
            return null;
        }

        public GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId, EntityId semanticElementOwnerId, out GraphNodeViewModel ownerNode)
        {
            ownerNode = null;
            // In a block diagram, the port is built as a sub-node of a new query-only block node
            // for the owner, with NaN coordinates. Both are handed back: the port as the result
            // and the block through ownerNode.
            if (diagram is BlockDiagramWindowModel bdwm)
            {
                BlockNodeViewModel blockNodeViewModel = bdwm.CreateItemInBlockNodes(true);

                blockNodeViewModel.Block = new BlockNodeBlockViewModel();
                blockNodeViewModel.Block.Init(semanticElementOwnerId);
                blockNodeViewModel.Block.IsQueryOnly = true;
                blockNodeViewModel.X = double.NaN;
                blockNodeViewModel.Y = double.NaN;

                PortNodeViewModel portNode = blockNodeViewModel.CreateItemInPortNodes(true);

                // Put port right outside block
                portNode.Port = new PortNodePortViewModel();
                portNode.Port.Init(semanticElementId, semanticElementOwnerId);
                portNode.Port.IsQueryOnly = true;
                // The offset and side are fixed, so every port built here starts at the same spot
                // on the block's left edge.
                portNode.SetSubNodeOffsetPosition(-10, 3, Direction.Left);

                ownerNode = blockNodeViewModel;
                return portNode;
            }
            else if (diagram is InternalBlockDiagramWindowModel ibdwm)
            {
                // In an internal block diagram, the port becomes a top-level node initialised from
                // its own id only, and ownerNode stays null.
                PortNodeViewModel newNode = ibdwm.CreateItemInPortNodes(true);
                newNode.Port = new PortNodePortViewModel();
                newNode.Port.Init(semanticElementId);
                newNode.Port.IsQueryOnly = true;
                newNode.X = double.NaN;
                newNode.Y = double.NaN;

                return newNode;
            }

            // Any other diagram type yields no node and a null owner.
            return null;
        }
    }
}
