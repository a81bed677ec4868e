/*
 * Adds a flow-port sub-node to a block node on a block diagram. CreateTmpSubNode creates a preview
 * sub-node whose flow port is owned by the target node's OwnerEntityId. CreateNodeDialog copies
 * the preview's geometry into the dialog and mirrors the dialog's Name into the preview's flow
 * port as the user types. CanHaveAsTargetNode accepts only BlockNodeViewModel targets. Save
 * inserts the port under TargetNode, and cleanup removes the target's sub-nodes that have no
 * EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel", "FlowPortNodes")]
    public class AddFlowPortNodeCustomStateMachine : AddSubNodeStateMachine<FlowPortNodeViewModel>
    {
        protected override FlowPortNodeViewModel CreateTmpSubNode()
        {
            var tmpSubNode = base.CreateSubNode();
            tmpSubNode.FlowPort = new FlowPortNodeFlowPortViewModel();
            tmpSubNode.FlowPort.InitNew(TargetNode.OwnerEntityId, tmpSubNode);
            return tmpSubNode;
        }

        protected override List<ViewModel> Save()
        {
            var viewModels = new List<ViewModel>();
            // Inserts under TargetNode rather than the diagram and always returns a single-element
            // list.
            var result = ViewModelService.InsertViewModelAndQueryResult<FlowPortNodeViewModel>(TargetNode, Dialog, OwnerPropertyName);

            viewModels.Add(result);
            return viewModels;
        }

        /// <summary>
        /// Delegates unchanged to the base positioning.
        /// </summary>
        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            base.SetTmpSubNodePosition(mousePosition);
        }

        private FlowPortNodeDialogModel Dialog => base.Dialog as FlowPortNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            // Unlike the top-level node handlers, the dialog model is initialized without filters
            // and without an overlap check.
            var dialogModel = ViewModelService.InitViewModel<FlowPortNodeDialogModel>(TargetNode, 0);
            SetNodeDialogPosition(TmpSubNode, dialogModel);

            // Each Name change on the dialog's semantic element is copied into the preview's flow
            // port, so the preview label follows the input. Changes to other properties are
            // ignored.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(dialogModel.SemanticElement.Name))
                    TmpSubNode.FlowPort.Name = dialogModel.SemanticElement.Name;
            };
            return dialogModel;
        }

        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            return targetNode is BlockNodeViewModel;
        }

        private void SetNodeDialogPosition(FlowPortNodeViewModel tmpNodeViewModel, FlowPortNodeDialogModel dialogModel)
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
            // When no target node is set, only the base cleanup runs.
            if (TargetNode == null)
            {
                return;
            }

            // ToList snapshots the unsaved sub-nodes, so RemoveNode does not alter the sequence
            // being enumerated.
            foreach (var node in TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList())
            {
                TargetNode.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort");
        }
    }
}
