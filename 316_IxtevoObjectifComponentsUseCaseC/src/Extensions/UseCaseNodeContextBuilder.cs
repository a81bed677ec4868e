/*
 * Creates use case nodes when context navigation adds a use case to a use case diagram. Each node
 * is created in the diagram's use case node collection, bound read-only to the given use case
 * entity, expanded, and given bottom placement.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    public class UseCaseNodeContextBuilder : DiagramNodeContextBuilder<UseCaseNodeUseCaseViewModel>
    {
        /// <inheritdoc/>
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            return Direction.Bottom;
        }

        /// <inheritdoc/>
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram,
            EntityId semanticElementId)
        {
            // This cast throws if the diagram is not a UseCaseDiagramWindowModel, the only diagram
            // named in this class's attribute.
            var actor = ((UseCaseDiagramWindowModel)diagram).CreateItemInUseCaseNodes(true);
            actor.UseCase = new UseCaseNodeUseCaseViewModel();
            actor.UseCase.Init(semanticElementId);
            actor.UseCase.IsQueryOnly = true;
            actor.IsExpanded = true;
            // NaN coordinates leave the node unpositioned here, as ActorNodeContextBuilder also
            // does.
            actor.X = double.NaN;
            actor.Y = double.NaN;
            return actor;
        }
    }
}
