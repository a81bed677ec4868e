/*
 * Adds a port sub-node onto a block node in a block diagram. A temporary PortNodeViewModel with a
 * fresh port shows the preview. A PortNodeDialogModel placed at that preview copies its name and
 * stereo type edits onto the preview port as they happen. Save inserts the dialog's data under the
 * target node through ViewModelService. On cleanup the base removal runs first, then every
 * sub-node of the target that still has no EntityId is removed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel", "PortNodes")]
    public class AddPortNodeCustomStateMachine : AddSubNodeStateMachine<PortNodeViewModel>
    {
        #region implemented abstract members of AddSubNodeStateMachine
        protected override PortNodeViewModel CreateTmpSubNode()
        {
            var tmpNodeViewModel = CreateSubNode();

            // The new port takes the target node's OwnerEntityId, so TargetNode must be set before
            // the temporary sub-node is created.
            tmpNodeViewModel.Port = new PortNodePortViewModel();
            tmpNodeViewModel.Port.InitNew(TargetNode.OwnerEntityId, tmpNodeViewModel);

            return tmpNodeViewModel;
        }

        /// <summary>
        /// The returned list holds only the node returned by the insert call.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            var deletedViewModels = new List<ViewModel>();

            // save (new) semantic element
            var tmpPortNode = ViewModelService.InsertViewModelAndQueryResult<PortNodeViewModel>(TargetNode, Dialog, OwnerPropertyName, 0, false);
            deletedViewModels.Add(tmpPortNode);

            return deletedViewModels;
        }

        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            base.SetTmpSubNodePosition(mousePosition);
        }

        #endregion

        /// <summary>
        /// Typed view of base.Dialog; null when no dialog exists or it has another type.
        /// </summary>
        private PortNodeDialogModel Dialog => base.Dialog as PortNodeDialogModel;

        #region implemented abstract members of AddSubNodeStateMachine
        protected override ViewModel CreateNodeDialog()
        {
            // Geometry is copied from TmpSubNode, so the temporary sub-node must exist before the
            // dialog is built.
            var dialogModel = ViewModelService.InitViewModel<PortNodeDialogModel>(TargetNode, 0);

            SetNodeDialogPosition(TmpSubNode, dialogModel);

            // Name edits in the dialog are copied straight onto the preview port.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(dialogModel.SemanticElement.Name):
                        TmpSubNode.Port.Name = dialogModel.SemanticElement.Name;
                        break;
                }
            };


            // Stereo type changes come from the semantic element's Element, so they need their own
            // subscription.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(dialogModel.SemanticElement.Element.StereoTypeId):
                        TmpSubNode.Port.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                        break;
                }
            };

            return dialogModel;
        }

        /// <summary>
        /// Only block nodes, including subclasses, can host a port node.
        /// </summary>
        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            return targetNode is BlockNodeViewModel;
        }

        /// <summary>
        /// Copies position, size and z-order so the dialog sits where the preview is.
        /// </summary>
        private void SetNodeDialogPosition(PortNodeViewModel tmpNodeViewModel, PortNodeDialogModel dialogModel)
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

            // Without a target there are no sub-nodes to sweep, so only the base cleanup runs.
            if (TargetNode == null) return;


            // Sub-nodes with a null EntityId have not been saved. ToList takes a snapshot, so
            // removing nodes in the loop does not change the collection being enumerated.
            var subNodesWitoutId = TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList();

            foreach (var subNode in subNodesWitoutId)
            {
                TargetNode.RemoveNode(subNode);
            }
        }
        #endregion

        /// <summary>
        /// The null argument is passed as given to the workspace menu's access check for the Port
        /// type.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port", null);
        }
    }
}
