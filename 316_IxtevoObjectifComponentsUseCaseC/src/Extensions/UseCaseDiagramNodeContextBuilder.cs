/*
 * Adds use case diagram nodes to a requirements diagram for a given element, placing them below
 * the context node. Each node is built, added to the diagram, given a temporary semantic element
 * and left without a position.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class UseCaseDiagramNodeContextBuilder : DiagramNodeContextBuilder<RequirementUseCaseDiagramNodeUseCaseDiagramViewModel>
    {
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            return Direction.Bottom;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            RequirementUseCaseDiagramNodeViewModel newNode = new RequirementUseCaseDiagramNodeViewModel();
            newNode.InitNew(diagram.EntityId);
            AddNodeToDiagram(diagram, newNode);

            // The temporary semantic element is set only after the node is on the diagram.
            // CreationSemanticElementId keeps the element the node was made for.
            newNode.InitTempSemanticElement(semanticElementId);

            newNode.CreationSemanticElementId = semanticElementId;
            // X and Y are set to NaN, which leaves the node without a position; the node's
            // coordinates are not computed here.
            newNode.X = double.NaN;
            newNode.Y = double.NaN;
            return newNode;
        }
    }
}
