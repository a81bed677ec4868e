/*
 * Creates reference nodes on an internal block diagram, the only diagram type it is registered
 * for, and places every new node to the right of the context node.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class ReferenceNodeContextBuilder : DiagramNodeContextBuilder<ReferenceNodeReferencePropertyViewModel>
    {
        /// <inheritdoc />
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            // Always place nodes to the right of the context node regardless of the direction
            return Direction.Right;
        }

        /// <summary>
        /// The diagram must be an InternalBlockDiagramWindowModel, or the cast throws. The node's
        /// reference property gets a new view model, initialized from the element id and marked
        /// query-only. X and Y are set to NaN rather than a coordinate such as 0, so no position is
        /// chosen here.
        /// </summary>
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            ReferenceNodeViewModel referenceNodeViewModel = ((InternalBlockDiagramWindowModel)diagram).CreateItemInReferenceNodes(true);
            referenceNodeViewModel.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
            referenceNodeViewModel.ReferenceProperty.Init(semanticElementId);
            referenceNodeViewModel.ReferenceProperty.IsQueryOnly = true;
            referenceNodeViewModel.X = double.NaN;
            referenceNodeViewModel.Y = double.NaN;

            return referenceNodeViewModel;
        }
    }
}
