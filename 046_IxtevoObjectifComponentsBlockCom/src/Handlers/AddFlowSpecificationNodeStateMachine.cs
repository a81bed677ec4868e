/*
 * Adds a flow-specification node to a block diagram. CreateTmpNode builds a preview node coloured
 * by the FlowSpecification type, and SetTmpNodePosition places it collapsed at the rounded mouse
 * point. CreateNodeDialog mirrors the preview's geometry into the dialog, rejects overlapping
 * placement, checks write access on any containing lane and attaches the preview to the dialog's
 * changes. Save inserts the node, and DeleteTmpNodeFromDiagram removes every node without an
 * EntityId. Unlike the value-type handler, no form-based dialog path is defined here.
 */
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "FlowSpecificationNodes")]
    public class AddFlowSpecificationNodeStateMachine : AddNodeStateMachine<FlowSpecificationNodeViewModel>
    {
        protected override FlowSpecificationNodeViewModel CreateTmpNode()
        {
            var tmpNode = base.CreateNode();
            tmpNode.FlowSpecification = new FlowSpecificationNodeFlowSpecificationViewModel();
            // The flow specification is owned by the diagram's OwnerEntityId.
            tmpNode.FlowSpecification.InitNew(Diagram.OwnerEntityId, tmpNode);
            // The colour is always looked up by type name; no active-form stereotype is consulted.
            tmpNode.FlowSpecification.StereoTypeCustomColor = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification");
            Diagram.BringToFront(tmpNode);
            return tmpNode;
        }

        protected override List<ViewModel> Save()
        {
            var viewModels = new List<ViewModel>();
            // Always returns a one-element list containing the view model that the insert returns
            // for the diagram.
            var result = ViewModelService.InsertViewModelAndQueryResult<FlowSpecificationNodeViewModel>(Diagram, Dialog, OwnerPropertyName);

            viewModels.Add(result);
            return viewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Banker's rounding applies, so a mouse position of (7.5, 8.5) yields (8, 8).
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// The as-cast yields null if the base dialog is of another type.
        /// </summary>
        private FlowSpecificationNodeDialogModel Dialog => base.Dialog as FlowSpecificationNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<FlowSpecificationNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);

            // The check runs after the dialog model and its geometry are set. If it throws, the
            // dialog is discarded.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            // When no block lane contains the node, the lane is null and the write-access check is
            // skipped.
            dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();
            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.FlowSpecification.StereoTypeCustomColor;
            return dialogModel;
        }

        private void SetNodeDialogPosition(FlowSpecificationNodeViewModel tmpNodeViewModel, FlowSpecificationNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();

            // Removes every remaining unsaved node, not only the preview. The snapshot keeps
            // enumeration independent of RemoveNode.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Creation is allowed when the user may create FlowSpecification elements or a
            // sub-stereotype of them.
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification");
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification";
    }
}
