/*
 * Creates a requirement block diagram node when something is dropped on one of nine diagram kinds,
 * using the same context names as the element node builder. BuildNode always creates and attaches
 * a fresh node first, then binds it by one of two routes. A dragged block diagram entity is bound
 * directly and receives default base properties. A dragged existing node passes on its block
 * diagram's id and has its base properties copied using the drop deltas.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementBlockDiagramNodeDroppable : DiagramNodeDroppable<RequirementBlockDiagramNodeViewModel> {

        /// <summary>
        /// Names the entity wrapper type, which BuildNode checks with IsEntity, not a view model
        /// type.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName {
            get {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";
            }
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY) {
            RequirementBlockDiagramNodeViewModel blockDiagramNodeViewModel = new RequirementBlockDiagramNodeViewModel();
            blockDiagramNodeViewModel.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
            this.AddNodeToDiagram(targetDiagramViewModel, blockDiagramNodeViewModel);
            if (dragViewModel.IsEntity(this.ValidDiagramEntityTypeFullName)) {
                blockDiagramNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
                blockDiagramNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
                this.SetNodeBaseProperties(blockDiagramNodeViewModel);
            } else if (dragViewModel is RequirementBlockDiagramNodeViewModel) {
                // Re-dropping a node keeps its target: the new node is bound to the dragged node's
                // BlockDiagram id, not to the dragged node's own id.
                RequirementBlockDiagramNodeViewModel dragNode = (RequirementBlockDiagramNodeViewModel)dragViewModel;
                blockDiagramNodeViewModel.InitTempSemanticElement(dragNode.BlockDiagram.EntityId);
                blockDiagramNodeViewModel.CreationSemanticElementId = dragNode.BlockDiagram.EntityId;
                // Base properties come from the dragged node together with the drop deltas,
                // instead of the defaults set in the entity branch.
                this.CopyNodeBaseProperties(dragNode, dropDeltaX, dropDeltaY, blockDiagramNodeViewModel);
            }
            // When the dragged model fits neither branch, the node is still returned, already
            // added to the diagram, with no semantic element bound.
            return blockDiagramNodeViewModel;
        }

    }
}
