/*
 * Builds, for an internal block diagram window, a query-only part node bound to the given semantic
 * element id, with NaN coordinates and Right as its placement direction.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class PartNodeContextBuilder : DiagramNodeContextBuilder<PartNodePartViewModel> {

        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName) {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId) {
            // The cast throws InvalidCastException unless the diagram is an
            // InternalBlockDiagramWindowModel, the type named in the registration attribute.
            PartNodeViewModel partNodeViewModel = ((InternalBlockDiagramWindowModel)diagram).CreateItemInPartNodes(true);
            partNodeViewModel.Part = new PartNodePartViewModel();
            partNodeViewModel.Part.Init(semanticElementId, null);
            partNodeViewModel.Part.IsQueryOnly = true;
            partNodeViewModel.X = double.NaN;
            partNodeViewModel.Y = double.NaN;
            return partNodeViewModel;
        }

    }
}
