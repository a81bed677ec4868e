/*
 * Adds a port part sub-node onto a part or reference node in an internal block diagram. A
 * temporary PortPartNodeViewModel shows the preview, and a PortNodeDialogModel copies name and
 * stereo type edits onto it. Saving goes through the BlockService "InsertPortPart" operation with
 * the target node and the dialog as arguments. A target must be a part or reference node and must
 * also pass CanBeTargetNodeForPortNodeInInternalDiagram. Cleanup removes any sub-nodes of the
 * target that are still without an EntityId.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Registered for port part collections on both part nodes and reference nodes within the
    /// internal block diagram.
    /// </summary>
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel", "PortPartNodes")]
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel", "PortPartNodes")]
    public class AddPortPartNodeCustomStateMachine : AddSubNodeStateMachine<PortPartNodeViewModel>
    {
        #region implemented abstract members of AddSubNodeStateMachine
        protected override PortPartNodeViewModel CreateTmpSubNode()
        {
            var tmpNodeViewModel = CreateSubNode();

            // The port part takes the target node's OwnerEntityId, so TargetNode must be set
            // first.
            tmpNodeViewModel.PortPart = new PortPartNodePortPartViewModel();
            tmpNodeViewModel.PortPart.InitNew(TargetNode.OwnerEntityId, tmpNodeViewModel);

            return tmpNodeViewModel;
        }

        /// <summary>
        /// The returned list holds only the view model produced by the InsertPortPart operation.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            var deletedViewModels = new List<ViewModel>();

            // save (new) semantic element
            var tmpPortPartNode = InsertPortPart(Dialog);
            deletedViewModels.Add(tmpPortPartNode);

            return deletedViewModels;
        }

        /// <summary>
        /// Builds the argument array with the target node first and the dialog second. It calls the
        /// named service operation with the dialog as the main view model and returns whatever view
        /// model the operation produces.
        /// </summary>
        private ViewModel InsertPortPart(PortNodeDialogModel dialogModel)
        {
            // Passed to the operation as false.
            bool isNewPort = false; 

            //possible notifications
            var deletedViewModels = new List<ViewModel>();

            var args = new ViewModel[] { TargetNode, dialogModel };

            var newElementViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                                                                        "InsertPortPart",
                                                                        dialogModel,
                                                                        args,
                                                                        deletedViewModels,
                                                                        isNewPort);
            return newElementViewModel;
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

            // The dialog's Name goes to the port part's PortName, not to a Name property.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(dialogModel.SemanticElement.Name):
                        TmpSubNode.PortPart.PortName = dialogModel.SemanticElement.Name;
                        break;
                }
            };


            // Stereo type changes are raised by the semantic element's Element and copied onto the
            // preview port part.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(dialogModel.SemanticElement.Element.StereoTypeId):
                        TmpSubNode.PortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                        break;
                }
            };

            return dialogModel;
        }

        /// <summary>
        /// Part and reference nodes, including subclasses, are the only accepted hosts.
        /// </summary>
        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            return targetNode is PartNodeViewModel || targetNode is ReferenceNodeViewModel;
        }

        private void SetNodeDialogPosition(PortPartNodeViewModel tmpNodeViewModel, PortNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// An extra check through the CanBeTargetNodeForPortNodeInInternalDiagram extension; a node
        /// that passes the type check can still be rejected here.
        /// </summary>
        protected override bool HasTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            return targetNode.CanBeTargetNodeForPortNodeInInternalDiagram();
        }

        protected override void DeleteTmpSubNodeFromNode()
        {
            // Runs the base cleanup first, then skips the sweep when there is no target.
            base.DeleteTmpSubNodeFromNode();

            if (TargetNode == null) return;

            // ToList takes a snapshot of the unsaved sub-nodes, those with a null EntityId, so
            // removing them does not disturb enumeration.
            var subNodesWitoutId = TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList();

            foreach (var subNode in subNodesWitoutId)
            {
                TargetNode.RemoveNode(subNode);
            }
        }
        #endregion

        /// <summary>
        /// Both PortPart and Port must be creatable, since the InsertPortPart operation receives
        /// the port dialog as its main view model.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart", null) &&
                    ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port", null);
        }
    }
}
