/*
 * Save and new for the BlockInterface dialog: saves the current data and moves the open window
 * over to a freshly initialized dialog. A dialog opened on its own goes through the generic
 * save-and-new action. A dialog nested in a BlockInterfaceNodeDialogModel is inserted as a node
 * through the dialog or block-diagram service, which also places a temporary node on the owning
 * diagram and copies settings into the new model. BeginExecute runs Execute on a background task
 * with IsWorking set around it. A null result from either path closes the window instead of
 * rebinding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [RiaFramework.RiaViewModel.Commands.CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockInterfaceDialogSaveAndNewCommand : ViewModelCommand<BlockInterfaceDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation used when no diagram lane is involved; the node dialog is then
        /// both the target and the input.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Used when the node sits in a lane on a diagram, so that the lane is passed along with
        /// the node dialog.
        /// </summary>
        private const string BlockDiagramModelServiceId =
            "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        

        private const string InsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";

        /// <summary>
        /// Saves the dialog and shows a newly initialized one in its place.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="contextView">Context view.</param>
        public override void Execute(BlockInterfaceDialogModel contextViewModel, object contextView)
        {

            if (!(contextViewModel.ParentViewModel is BlockInterfaceNodeDialogModel))
            {
                // ParentViewModel is known not to be a node dialog here, so SaveDialogAndInitNew
                // goes straight to the generic save-and-new action.
                var savedData = SaveDialogAndInitNew(contextViewModel);

                // Null means there is nothing new to show, so the old dialog is marked clean, the
                // busy flag is cleared and the window is closed.
                if (savedData == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);

                    return;
                }

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, savedData);
                WpfViewService.PaneService.FocusFirstElement(savedData);

                // The old dialog model is removed from the factory only after the window has been
                // rebound and focused.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
            else
            {
                var parentViewModel = (BlockInterfaceNodeDialogModel)contextViewModel.ParentViewModel;

                var savedData = SaveNodeDialogAndInitNew(parentViewModel);

                if (savedData == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);

                    return;
                }

                // In the nested case it is the parent node dialog, not the interface dialog, that
                // is passed to ChangeWindowDataContext along with the new node dialog.
                WpfViewService.PaneService.ChangeWindowDataContext(parentViewModel, savedData);
                WpfViewService.PaneService.FocusFirstElement(savedData);
            }
        }

        public BlockInterfaceDialogModel SaveDialogAndInitNew(BlockInterfaceDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is BlockInterfaceNodeDialogModel)
            {
                var savedData = SaveNodeDialogAndInitNew((BlockInterfaceNodeDialogModel)contextViewModel.ParentViewModel);

                if (savedData == null)
                {
                    return null;
                }

                // This method returns a BlockInterfaceDialogModel, so the new node dialog's
                // SemanticElement is returned rather than the node dialog itself.
                return savedData.SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<BlockInterfaceDialogModel, BlockInterfaceViewModel>();
        }

        private BlockInterfaceNodeDialogModel SaveNodeDialogAndInitNew(BlockInterfaceNodeDialogModel contextViewModel)
        {
            BlockInterfaceNodeDialogModel dialogModel;
            var rootViewModel = new List<ViewModel>();

            // The refresh root list stays empty when there is no parent.
            if (contextViewModel.ParentViewModel != null)
            {
                rootViewModel.Add(contextViewModel.ParentViewModel);
            }


            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;

            // When both a lane and a diagram parent exist, the block-diagram service inserts the
            // node with its references, taking the diagram as target and the node dialog plus its
            // lane as inputs. If either is missing, the dialog service inserts and initializes
            // instead.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                dialogModel = ViewModelService.ExecuteOperation(
                    BlockDiagramModelServiceId,
                    InsertNodeWithReferencesAndInitOperationId,
                    diagram, 
                    new List<ViewModel>() { contextViewModel, contextViewModel.ContainerDiagramLane }, rootViewModel)
                    as BlockInterfaceNodeDialogModel;
            }
            else
            {
                dialogModel = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel, 
                    rootViewModel) as BlockInterfaceNodeDialogModel;
            }
            
            // The new dialog takes over the node dialog properties and the stereotype color of the
            // one just saved.
            dialogModel.CopyNodeDialogProperties(contextViewModel);

            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            if (diagram != null)
            {
                var tmpNode = dialogModel.InitNewTempNode<BlockInterfaceNodeViewModel>(diagram.EntityId, diagram);

                var regions = diagram.Regions.ToList();
                var laneContainingNode = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();

                // The temp node must fit among the diagram's regions and land in the same lane as
                // the saved node. For example, if the saved node was in lane A and the new temp
                // node falls in lane B, the lane check fails, an error is reported and null is
                // returned, so Execute closes the window. With no lane on either side, both values
                // are null and only the overlap test decides.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(regions) || 
                    laneContainingNode != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error,
                                                       UserInterfaceComponent.UiLocalization.LocalizationManager.
                                                           Instance.LocalizeString
                                                               ("Diagram_CreateNewNode_Message_NoFreeSpace"));

                    return null;
                }

                dialogModel.ContainerDiagramLane = laneContainingNode;

                // The diagram changes are dispatched through the view service rather than run
                // inline, because under BeginExecute this method runs on a background task.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.BlockInterface.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                }));
            }

            // Static dialog data is copied from the saved semantic element into the new one on
            // every path that returns a dialog.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            // Both block diagram window types keep interface nodes in BlockInterfaceNodes; any
            // other container type gets AdditionalChildren.
            switch (contextViewModel.GetType().FullName)
            {
                case
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel":
                    return "BlockInterfaceNodes";
                case
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel":
                    return "BlockInterfaceNodes";
            }

            return "AdditionalChildren";
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((BlockInterfaceDialogModel)contextViewModel, contextView);
            });

            // The continuation runs whether the task succeeded or faulted. Each inner exception is
            // passed to ErrorProvider, and then IsWorking is cleared.
            beginExecute.ContinueWith((c) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }

}
