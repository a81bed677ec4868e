/*
 * Supplies the node that a requirements diagram adds for a block diagram element, registered under
 * that diagram's AdditionalNodes context. BuildNodeForContextEntityId creates the node, attaches
 * it to the diagram, then binds it to the given semantic element id. GetNodePlacementDirection
 * answers Right whatever the diagram or direction name.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class BlockDiagramNodeContextBuilder : DiagramNodeContextBuilder<RequirementBlockDiagramNodeBlockDiagramViewModel> {

        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName) {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId) {
            RequirementBlockDiagramNodeViewModel requirementBlockDiagramNodeViewModel = new RequirementBlockDiagramNodeViewModel();
            requirementBlockDiagramNodeViewModel.InitNew(diagram.EntityId);
            // Attaching comes after InitNew with the diagram's id and before the semantic element
            // is bound; the other node builders here follow the same order.
            this.AddNodeToDiagram(diagram, requirementBlockDiagramNodeViewModel);
            requirementBlockDiagramNodeViewModel.InitTempSemanticElement(semanticElementId);
            requirementBlockDiagramNodeViewModel.CreationSemanticElementId = semanticElementId;
            // Both coordinates are NaN, so this builder gives the node no concrete position.
            requirementBlockDiagramNodeViewModel.X = double.NaN;
            requirementBlockDiagramNodeViewModel.Y = double.NaN;
            return requirementBlockDiagramNodeViewModel;
        }

    }
}
