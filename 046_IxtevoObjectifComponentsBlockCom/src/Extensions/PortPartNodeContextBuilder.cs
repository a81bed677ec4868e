using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// This class builds new nodes of type PortPartNodeViewModel in the Diagram.
    /// It is used when dragging and dropping something in the empty space of internal block diagram
    /// and when hitting the new button inside the node repository view.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class PortPartNodeContextBuilder : DiagramNodeContextBuilder<PortPartNodePortPartViewModel>
    {
        /// <summary>
        /// This method provides additional handling for the directions, specific to the nodes in block internal diagrams.
        /// </summary>
        /// <returns>The direction of where the tool resides in the diagram, if the default handling is NaN.</returns>
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            return Direction.Right;
        }

        /// <summary>
        /// Returns nothing because a port part needs its owner part or reference node; the overload
        /// that also takes the owner id builds it.
        /// </summary>
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            return null;
        }

        public GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId, EntityId semanticElementOwnerId, out GraphNodeViewModel ownerNode)
        {
            // The cast throws for any diagram that is not an internal block diagram.
            InternalBlockDiagramWindowModel iBdm = (InternalBlockDiagramWindowModel)diagram;

            GraphNodeViewModel graphNode = null;
            PortPartNodeViewModel subNodeToBeReturned = null;

            // The owner type picks the node built: a part node for a BlockAggregation, a reference
            // node for a ReferenceProperty.
            if (semanticElementOwnerId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
            {
                PartNodeViewModel partNode = iBdm.CreateItemInPartNodes(true);
                partNode.Part = new PartNodePartViewModel();
                partNode.Part.Init(semanticElementOwnerId);
                partNode.Part.IsQueryOnly = true;
                // NaN coordinates leave the owner node with no position yet.
                partNode.X = double.NaN;
                partNode.Y = double.NaN;

                subNodeToBeReturned = partNode.CreateItemInPortPartNodes(true);
                InitSubNodeProperties(subNodeToBeReturned, semanticElementId, semanticElementOwnerId);

                graphNode = partNode;
            }
            else if (semanticElementOwnerId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
            {
                ReferenceNodeViewModel referenceNode = iBdm.CreateItemInReferenceNodes(true);
                referenceNode.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
                referenceNode.ReferenceProperty.Init(semanticElementOwnerId);
                referenceNode.ReferenceProperty.IsQueryOnly = true;
                referenceNode.X = double.NaN;
                referenceNode.Y = double.NaN;

                subNodeToBeReturned = referenceNode.CreateItemInPortPartNodes(true);
                InitSubNodeProperties(subNodeToBeReturned, semanticElementId, semanticElementOwnerId);

                graphNode = referenceNode;
            }

            // For any other owner type both the returned node and ownerNode are null.
            ownerNode = graphNode;
            return subNodeToBeReturned;
        }

        /// <summary>
        /// Both owner kinds set up their port part the same way, so it is shared here.
        /// </summary>
        private void InitSubNodeProperties(PortPartNodeViewModel newSubNode, EntityId semanticElementId, EntityId semanticElementOwnerId)
        {
            newSubNode.PortPart = new PortPartNodePortPartViewModel();
            newSubNode.PortPart.Init(semanticElementId, semanticElementOwnerId);
            newSubNode.PortPart.IsQueryOnly = true;
            // Offsets the port part by -10, 3 on the left side of its owner, matching the port
            // nodes in PortNodeContextBuilder.
            newSubNode.SetSubNodeOffsetPosition(-10, 3, Direction.Left);
        }
    }
}
