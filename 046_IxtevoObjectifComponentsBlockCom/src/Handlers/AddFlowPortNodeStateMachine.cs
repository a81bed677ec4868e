/*
 * Places a flow port node on an internal block diagram. A temporary node is created with a new
 * flow port under the diagram's owner and placed at the rounded mouse point, and a dialog tracks
 * it and copies its name and stereotype edits onto it. Saving inserts the dialog's content under
 * the diagram, and cancelling removes the temporary node along with every other diagram node that
 * has no EntityId. The handler is offered only when the workspace menu allows creating the flow
 * port type or one of its sub-stereotypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "FlowPortNodes")]
    public class AddFlowPortNodeStateMachine : AddNodeStateMachine<FlowPortNodeViewModel>
    {
        protected override FlowPortNodeViewModel CreateTmpNode()
        {
            FlowPortNodeViewModel tmpNodeViewModel = CreateNode();
            // The flow port is initialised under the diagram's owner entity, and the node is
            // raised in the z-order so it draws above existing nodes while being placed.
            tmpNodeViewModel.FlowPort = new FlowPortNodeFlowPortViewModel();
            tmpNodeViewModel.FlowPort.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            List<ViewModel> updatedViewModels = new List<ViewModel>();
            // The dialog, not the temporary node, is inserted, and the single view model returned
            // by the insert is the whole result.
            ViewModel diagram = ViewModelService.InsertViewModelAndQueryResult<FlowPortNodeViewModel>(Diagram, Dialog, OwnerPropertyName);
            updatedViewModels.Add(diagram);
            return updatedViewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round uses banker's rounding by default, so 10.5 gives 10, 11.5 gives 12 and
            // 10.6 gives 11. The node stays collapsed while it is placed.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        #region Dialog

        /// <summary>
        /// The as cast makes this null if the base holds a dialog of another type, so Save depends
        /// on the dialog built by CreateNodeDialog.
        /// </summary>
        private FlowPortNodeDialogModel Dialog => base.Dialog as FlowPortNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            FlowPortNodeDialogModel dialogModel = ViewModelService.InitViewModel<FlowPortNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);
            // Both handlers read TmpNode each time the event fires, so the preview follows the
            // dialog's current name and stereotype. TmpNode must already exist when this method
            // runs.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "Name")
                {
                    TmpNode.FlowPort.Name = dialogModel.SemanticElement.Name;
                }
            };
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "StereoTypeId")
                {
                    TmpNode.FlowPort.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
            return dialogModel;
        }

        private void SetNodeDialogPosition(FlowPortNodeViewModel tmpNodeViewModel, FlowPortNodeDialogModel dialogModel)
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
            // ToList takes a snapshot so that RemoveNode does not change the sequence being
            // enumerated. Every node without an EntityId is swept, not only the temporary one.
            foreach (GraphNodeViewModel node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        #endregion

        #region AddNodeStateMachine<T>

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(SemanticEntityType);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort";

        #endregion
    }
}
