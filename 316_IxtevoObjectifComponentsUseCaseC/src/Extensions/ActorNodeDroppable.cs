using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Adds a node containing a drag drop droppable (graph node viewmodel) to the diagram.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    public class ActorNodeDroppable : DiagramNodeDroppable<UseCaseDiagramActorNodeViewModel>
    {
        /// <summary>
        /// Node valid semantic entity type full name.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";

        /// <summary>
        /// Builds a node that is added to the diagram.
        /// </summary>
        /// <param name="targetDiagramViewModel">The target diagram view model.</param>
        /// <param name="dragViewModel">The drag view model.</param>
        /// <param name="dropDeltaX">The X-coordinate of drop in diagram space relative to top left corner of drag view model.</param>
        /// <param name="dropDeltaY">The Y-coordinate of drop in diagram space relative to top left corner of drag view model.</param>
        /// <returns>The created node.</returns>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel,
            double dropDeltaX, double dropDeltaY)
        {
            // Only dragged entities of the actor interface type produce a node; anything else
            // returns null, which means the drop is not handled here.
            if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
            {
                // The node's position is not set here; the drop deltas are not used in this
                // method.
                GraphNodeViewModel node = BuildActorNode(targetDiagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(node);
                return node;
            }
            return null;
        }

        /// <summary>
        /// Builds a UseCaseDiagramActorNodeViewModel node into the diagram.
        /// </summary>
        /// <param name="diagramViewModel">The diagram where the node is added.</param>
        /// <param name="dragViewModelEntityId">The entity id of the drag view model.</param>
        /// <returns>The UseCaseDiagramActorNodeViewModel node.</returns>
        private GraphNodeViewModel BuildActorNode(DiagramViewModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            UseCaseDiagramActorNodeViewModel graphNodeViewModel = new UseCaseDiagramActorNodeViewModel();
            graphNodeViewModel.InitNew(diagramViewModel.EntityId);
            // The node is added to the diagram before its actor reference is set, which is the
            // same order as the other node builders.
            AddNodeToDiagram(diagramViewModel, graphNodeViewModel);
            graphNodeViewModel.Actor = new ActorNodeActorViewModel();
            graphNodeViewModel.Actor.Init(dragViewModelEntityId);
            // The node only refers to the dragged actor and must not change it.
            graphNodeViewModel.Actor.IsQueryOnly = true;
            return graphNodeViewModel;
        }
    }
}
