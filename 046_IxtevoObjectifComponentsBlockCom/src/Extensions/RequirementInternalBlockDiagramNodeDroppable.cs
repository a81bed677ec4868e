/*
 * Decides whether a drag onto one of nine diagram kinds may drop a requirement internal block
 * diagram node, and builds that node. IsDroppable and BuildNode both recognise two kinds of
 * dragged model. The first is an internal block diagram view model, matched by full type name
 * through IsViewModel. The second is an existing requirement internal block diagram node. The
 * first is bound directly and given default base properties. The second passes on its internal
 * block diagram's id and has its base properties copied using the drop deltas.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementInternalBlockDiagramNodeDroppable : DiagramNodeDroppable<RequirementInternalBlockDiagramNodeViewModel> {

        /// <summary>
        /// Unlike the block diagram droppable, this is a view model type name, so both methods test
        /// it with IsViewModel rather than IsEntity.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName {
            get {
                return typeof(InternalBlockDiagramViewModel).FullName;
            }
        }

        public override bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel) {
            // A target without write access rejects every drop before the dragged model is
            // examined.
            if (!targetDiagramViewModel.HasWriteAccessKind) {
                return false;
            }
            bool isValidElement = false;
            if (dragViewModel.IsViewModel(this.ValidDiagramEntityTypeFullName)) {
                // A matching view model is accepted only if it has read access.
                isValidElement = dragViewModel.HasReadAccessKind;
            }
            // A dragged node is accepted with no read access check.
            if (dragViewModel is RequirementInternalBlockDiagramNodeViewModel) {
                isValidElement = true;
            }
            // Both conditions must hold: for example, a readable internal block diagram view model
            // from another context still gives false.
            return isValidElement && this.IsSameContext(dragViewModel, targetDiagramViewModel);
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY) {
            RequirementInternalBlockDiagramNodeViewModel internalBlockDiagramNodeViewModel = new RequirementInternalBlockDiagramNodeViewModel();
            // A fresh node is created and attached before the dragged model is examined, so it
            // exists even if neither branch below applies.
            internalBlockDiagramNodeViewModel.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
            this.AddNodeToDiagram(targetDiagramViewModel, internalBlockDiagramNodeViewModel);
            if (dragViewModel.IsViewModel(this.ValidDiagramEntityTypeFullName)) {
                internalBlockDiagramNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
                internalBlockDiagramNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
                this.SetNodeBaseProperties(internalBlockDiagramNodeViewModel);
            } else if (dragViewModel is RequirementInternalBlockDiagramNodeViewModel) {
                RequirementInternalBlockDiagramNodeViewModel dragNode = (RequirementInternalBlockDiagramNodeViewModel)dragViewModel;
                internalBlockDiagramNodeViewModel.InitTempSemanticElement(dragNode.InternalBlockDiagram.EntityId);
                internalBlockDiagramNodeViewModel.CreationSemanticElementId = dragNode.InternalBlockDiagram.EntityId;
                this.CopyNodeBaseProperties(dragNode, dropDeltaX, dropDeltaY, internalBlockDiagramNodeViewModel);
            }
            return internalBlockDiagramNodeViewModel;
        }

    }
}
