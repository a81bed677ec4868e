/*
 * Places a standard port node on an internal block diagram. A temporary node is created with a new
 * standard port under the diagram's owner and set at the rounded mouse point. A dialog with the
 * node's position, size and z-order forwards name and stereotype edits to that port. Saving
 * inserts the dialog's content under the diagram, and cancelling sweeps every diagram node without
 * an EntityId. Access is checked against the standard port entity type and its sub-stereotypes.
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
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "StandardPortNodes")]
    public class AddStandardPortNodeStateMachine : AddNodeStateMachine<StandardPortNodeViewModel>
    {
        protected override StandardPortNodeViewModel CreateTmpNode()
        {
            StandardPortNodeViewModel tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.StandardPort = new StandardPortNodeStandardPortViewModel();
            // The port is initialised under the diagram's owner entity, and the node is raised in
            // the z-order before it is handed back.
            tmpNodeViewModel.StandardPort.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            List<ViewModel> updatedViewModels = new List<ViewModel>();
            // The dialog, not the temporary node, is inserted, and the one view model returned by
            // the insert is the result.
            ViewModel diagram = ViewModelService.InsertViewModelAndQueryResult<StandardPortNodeViewModel>(Diagram, Dialog, OwnerPropertyName);
            updatedViewModels.Add(diagram);
            return updatedViewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Default banker's rounding turns 20.5 into 20 and 21.5 into 22. The node is collapsed
            // while it is being placed.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        #region Dialog

        /// <summary>
        /// The as cast gives null if the base dialog is of another type, so Save depends on the
        /// dialog created below.
        /// </summary>
        private StandardPortNodeDialogModel Dialog => base.Dialog as StandardPortNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            StandardPortNodeDialogModel dialogModel = ViewModelService.InitViewModel<StandardPortNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);
            // Both handlers read TmpNode when the event fires, so the temporary port follows the
            // dialog's current name and stereotype. TmpNode must exist before this method is
            // called.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "Name")
                {
                    TmpNode.StandardPort.Name = dialogModel.SemanticElement.Name;
                }
            };
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "StereoTypeId")
                {
                    TmpNode.StandardPort.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
            return dialogModel;
        }

        private void SetNodeDialogPosition(StandardPortNodeViewModel tmpNodeViewModel, StandardPortNodeDialogModel dialogModel)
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
            // The snapshot taken with ToList keeps RemoveNode from changing the sequence being
            // enumerated. Any node without an EntityId is removed, not only the temporary one.
            foreach (GraphNodeViewModel node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        #endregion

        #region AddNodeStateMachine<T>

        public override bool HasRightToCreateSemanticElement()
        {
            // The menu check covers the standard port type and its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(SemanticEntityType);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort";

        #endregion
    }
}
