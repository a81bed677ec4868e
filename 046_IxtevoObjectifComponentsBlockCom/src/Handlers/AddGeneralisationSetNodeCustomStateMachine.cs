/*
 * Adds a generalisation set as a sub-node of a block node on a block diagram. A temporary sub-node
 * is created with a new generalisation set under the target block's owner, and a dialog placed at
 * the sub-node's position, size and z-order forwards name edits to it. Saving inserts the dialog's
 * content under the target block. Cancelling removes the temporary sub-node and every other
 * sub-node of that block that has no EntityId.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel", "GeneralisationSetNodes")]
    public class AddGeneralisationSetNodeCustomStateMachine : AddSubNodeStateMachine<GeneralisationSetNodeViewModel>
    {
        protected override GeneralisationSetNodeViewModel CreateTmpSubNode()
        {
            GeneralisationSetNodeViewModel tmpNodeViewModel = CreateSubNode();
            tmpNodeViewModel.GeneralisationSet = new GeneralisationSetNodeGeneralisationSetViewModel();
            // This reads TargetNode.OwnerEntityId, so the target block must be chosen before the
            // temporary sub-node is built.
            tmpNodeViewModel.GeneralisationSet.InitNew(TargetNode.OwnerEntityId, tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            List<ViewModel> updatedViewModels = new List<ViewModel>();
            // The dialog is inserted under the target block rather than the diagram, and the
            // single view model returned by the insert is the result.
            ViewModel diagram = ViewModelService.InsertViewModelAndQueryResult<GeneralisationSetNodeViewModel>(TargetNode, Dialog, OwnerPropertyName);
            updatedViewModels.Add(diagram);
            return updatedViewModels;
        }

        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            // Keeps the base placement unchanged.
            base.SetTmpSubNodePosition(mousePosition);
        }

        private GeneralisationSetNodeDialogModel Dialog => base.Dialog as GeneralisationSetNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            // The dialog is initialised against the target block, not the diagram.
            GeneralisationSetNodeDialogModel dialogModel = ViewModelService.InitViewModel<GeneralisationSetNodeDialogModel>(TargetNode);
            SetNodeDialogPosition(TmpSubNode, dialogModel);
            // The handler reads TmpSubNode whenever Name changes, so the preview shows the name
            // currently typed in the dialog.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "Name")
                {
                    TmpSubNode.GeneralisationSet.Name = dialogModel.SemanticElement.Name;
                }
            };
            return dialogModel;
        }

        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            // Uses is, so subclasses of BlockNodeViewModel are also accepted, unlike the exact
            // type-name checks in the generalisation link handler.
            return targetNode is BlockNodeViewModel;
        }

        private void SetNodeDialogPosition(GeneralisationSetNodeViewModel tmpNodeViewModel, GeneralisationSetNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        protected override void DeleteTmpSubNodeFromNode()
        {
            base.DeleteTmpSubNodeFromNode();
            // Base cleanup always runs first. Without a target block there are no sub-nodes to
            // sweep.
            if (TargetNode == null)
            {
                return;
            }
            // ToList takes a snapshot so that removing nodes does not change the sub-node sequence
            // being enumerated.
            foreach (GraphNodeViewModel node in TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList())
            {
                TargetNode.RemoveNode(node);
            }
        }

        #region AddNodeStateMachine<T>

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet");
        }

        #endregion
    }
}
