/*
 * Supplies the node that a requirements diagram adds for an internal block diagram element,
 * registered under that diagram's AdditionalNodes context. BuildNodeForContextEntityId initialises
 * the node with the diagram's id, attaches it, and binds it to the given semantic element id. It
 * also records that id as CreationSemanticElementId. Placement direction is Right regardless of
 * the arguments.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class InternalBlockDiagramNodeContextBuilder : DiagramNodeContextBuilder<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewModel> {

        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName) {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId) {
            RequirementInternalBlockDiagramNodeViewModel requirementBlockDiagramNodeViewModel = new RequirementInternalBlockDiagramNodeViewModel();
            requirementBlockDiagramNodeViewModel.InitNew(diagram.EntityId);
            this.AddNodeToDiagram(diagram, requirementBlockDiagramNodeViewModel);
            requirementBlockDiagramNodeViewModel.InitTempSemanticElement(semanticElementId);
            requirementBlockDiagramNodeViewModel.CreationSemanticElementId = semanticElementId;
            // NaN coordinates leave the node without a concrete position from this builder.
            requirementBlockDiagramNodeViewModel.X = double.NaN;
            requirementBlockDiagramNodeViewModel.Y = double.NaN;
            return requirementBlockDiagramNodeViewModel;
        }

    }
}
