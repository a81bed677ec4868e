/*
 * Places a standard port as a sub-node on a block node in block diagram windows. The temporary
 * sub-node's port is owned by the target node's owner entity. The dialog mirrors name and
 * stereotype edits onto the temporary port, so the preview matches the input. Save inserts the
 * port under the target node, and cleanup removes the target's sub-nodes that still have no entity
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Registers the handler for block nodes on the block diagram window, under the
    /// "StandardPortNodes" key.
    /// </summary>
    [AddSubNodeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel", "StandardPortNodes")]

    public class AddStandardPortNodeCustomStateMachine : AddSubNodeStateMachine<StandardPortNodeViewModel>
    {

        protected override StandardPortNodeViewModel CreateTmpSubNode()
        {
            var baseSubNode = base.CreateSubNode();
            baseSubNode.StandardPort = new StandardPortNodeStandardPortViewModel();
            // The port is owned by the target block's owner entity, not by the diagram.
            baseSubNode.StandardPort.InitNew(TargetNode.OwnerEntityId, baseSubNode);

            return baseSubNode;
        }

        protected override List<ViewModel> Save()
        {
            var insertedElements = new List<ViewModel>();
            // The insert is made against TargetNode rather than the diagram, so the port becomes
            // one of its sub-nodes.
            var tmpInsertedElement = ViewModelService.InsertViewModelAndQueryResult<StandardPortNodeViewModel>(TargetNode, Dialog, OwnerPropertyName);

            insertedElements.Add(tmpInsertedElement); // Neues Element in Diagram einfügen
            return insertedElements;
        }

        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            base.SetTmpSubNodePosition(mousePosition);
        }

        private StandardPortNodeDialogModel Dialog => base.Dialog as StandardPortNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<StandardPortNodeDialogModel>(TargetNode);
            SetNodeDialogPosition(TmpSubNode, dialogModel);
            // Property names are compared as strings, so a renamed property would silently stop
            // the preview from syncing.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Name")
                {
                    TmpSubNode.StandardPort.Name = dialogModel.SemanticElement.Name;
                }
            };
            // Stereotype changes are raised on the wrapped Element, not on SemanticElement itself,
            // which is why a second subscription is needed.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "StereoTypeId")
                {
                    TmpSubNode.StandardPort.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
            return dialogModel;
        }

        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            // The `is` check also accepts types derived from BlockNodeViewModel.
            return targetNode is BlockNodeViewModel;
        }


        private void SetNodeDialogPosition(StandardPortNodeViewModel tmpNodeViewModel, StandardPortNodeDialogModel dialogModel)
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
            // TargetNode can be null when cleanup runs before any target was chosen.
            if (TargetNode == null)
                return;

            // The snapshot keeps RemoveNode from altering the sub-node sequence while it is being
            // iterated.
            foreach (var node in TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList())
            {
                TargetNode.RemoveNode(node);
            }
        }
        
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort");
        }
    }
}
