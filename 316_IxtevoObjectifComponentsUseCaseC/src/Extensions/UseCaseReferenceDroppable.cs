/*
 * Lets a use-case reference be dropped onto a use case diagram, where it becomes a use-case node
 * pointing at the referenced use case. IsDroppable requires write access to the diagram and read
 * access to both the reference and its use case. BuildNode creates the node, adds it to the
 * diagram and then applies the base node properties.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddNodeDiagramContext(
      "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "UseCaseNodes")]
    public class UseCaseReferenceDroppable : DiagramNodeDroppable<UseCaseDiagramUseCaseNodeViewModel>
    {
        protected override string ValidDiagramEntityTypeFullName { get; }

        public override bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
        {
            if (!targetDiagramViewModel.HasWriteAccessKind)
                return false;

            return dragViewModel is UseCaseReferenceViewModel useCaseReferenceViewModel &&
                   useCaseReferenceViewModel.HasReadAccessKind &&
                   useCaseReferenceViewModel.UseCaseId != null &&
                   useCaseReferenceViewModel.UseCaseId.HasReadAccessKind();
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            // Any other dragged model produces no node.
            if (dragViewModel is UseCaseReferenceViewModel)
            {
                var node = BuildRequirementNode(targetDiagramViewModel, (UseCaseReferenceViewModel) dragViewModel);
                SetNodeBaseProperties(node);
                return node;
            }

            return null;
        }

        private UseCaseDiagramUseCaseNodeViewModel BuildRequirementNode(
            DiagramViewModel diagramViewModel,
            UseCaseReferenceViewModel dragViewModel)
        {
            //create node
            var ucDiagramNodeViewModel = new UseCaseDiagramUseCaseNodeViewModel();
            // The node is created under the diagram's entity id and added to the diagram before
            // its content is filled in.
            ucDiagramNodeViewModel.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, ucDiagramNodeViewModel);

            //init node
            ucDiagramNodeViewModel.UseCase = new UseCaseNodeUseCaseViewModel();
            // The node's use case is query-only and is initialized from the reference's UseCaseId,
            // so the node shows the referenced use case itself, not the reference.
            ucDiagramNodeViewModel.UseCase.IsQueryOnly = true;
            ucDiagramNodeViewModel.UseCase.Init(dragViewModel.UseCaseId, null);

            return ucDiagramNodeViewModel;
        }
    }
}
