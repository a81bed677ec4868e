/*
 * Saves a block dialog and rebinds its open window to a fresh dialog, so the user can enter the
 * next block without reopening the window. Execute takes one of two paths. A plain block dialog is
 * saved and replaced through SaveDialogAndInitNew. A dialog whose parent is a BlockNodeDialogModel
 * is saved through SaveNodeDialogAndInitNew, which can also place a temporary node on the parent
 * diagram. When no new dialog comes back, the window is closed instead of rebound. BeginExecute
 * runs Execute on a background task, sets the shared IsWorking flag around it and reports any
 * fault to ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class BlockDialogSaveAndNewCommand : ViewModelCommand<BlockDialogModel>, IAsyncViewModelCommand
    {
        #region Private Fields

        /// <summary>
        /// Service and operation id pairs: ModelServiceId/OperationId serve node dialogs outside a
        /// diagram lane, the BlockDiagram pair serves nodes inside a lane, and the BlockDialog pair
        /// serves blocks created from an activity action.
        /// </summary>
        private const string ModelServiceId =
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";
        private const string BlockDiagramModelServiceId =
            "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId =
            "InsertNodeWithNodeReferencesAndInitViewData";
        private const string BlockDialogModelServiceId =
            "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDialogService";
        private const string CreateFromModelActActionDerivedBlockOperationId =
            "CreateFromModelActActionDerivedBlockAndInitDialogData";
        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Picks the path from the parent view model: a BlockNodeDialogModel parent means the
        /// dialog edits a diagram node rather than a stand-alone block.
        /// </summary>
        public override void Execute(BlockDialogModel contextViewModel, object contextView)
        {
            BlockDialogModel blockDialog;
            var blockNodeDialog = contextViewModel.ParentViewModel as BlockNodeDialogModel;
            if (blockNodeDialog == null)
            {
                blockDialog = SaveDialogAndInitNew(contextViewModel);
                // With no new dialog to show, both flags are cleared before the view is closed, so
                // the window is not left marked dirty or busy.
                if (blockDialog == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // The new dialog takes over the same window: static data is copied, the data
                // context is swapped and focus moves to its first field. Dirty is cleared on the
                // old model through a later dispatch, and the old instance is then dropped from
                // the factory.
                DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, blockDialog);
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, blockDialog);
                WpfViewService.PaneService.FocusFirstElement(blockDialog);
                ViewModelService.ViewService.AsyncDispatch(new Action(() => { contextViewModel.IsDirty = false; }));
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
            else
            {
                // A null result here includes the no-free-space case reported in
                // SaveNodeDialogAndInitNew; the window is then closed.
                BlockNodeDialogModel newBlockNodeDialog = SaveNodeDialogAndInitNew(blockNodeDialog);
                if (newBlockNodeDialog == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // The pane is renamed here because the new node dialog replaces the old node
                // dialog as the window's context.
                WpfViewService.PaneService.ChangeWindowDataContext(blockNodeDialog, newBlockNodeDialog);
                WpfViewService.PaneService.UpdatePaneName(contextViewModel, newBlockNodeDialog);
                WpfViewService.PaneService.FocusFirstElement(newBlockNodeDialog);
            }
        }

        /// <summary>
        /// When the parent is a node dialog, this delegates to the node path and returns the new
        /// node's SemanticElement, or null if that failed.
        /// </summary>
        public BlockDialogModel SaveDialogAndInitNew(BlockDialogModel contextViewModel)
        {
            var blockNodeDialog = contextViewModel.ParentViewModel as BlockNodeDialogModel;
            if (blockNodeDialog != null)
            {
                BlockNodeDialogModel blockNode = SaveNodeDialogAndInitNew(blockNodeDialog);
                if (blockNode == null) return null;

                return blockNode.SemanticElement;
            }

            // The parent, when there is one, is passed as the init argument for the new dialog.
            var InitArgs = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                InitArgs.Add(contextViewModel.ParentViewModel);
            }

            BlockDialogModel model;
            // The service operation both saves and builds the next dialog. The flag is set again
            // on the result so the next save-and-new follows the same path.
            if (contextViewModel.IsCreateFromActivityActionDerivedBlockDialog)
            {
                model = ViewModelService.ExecuteOperation(
                    BlockDialogModelServiceId,
                    CreateFromModelActActionDerivedBlockOperationId,
                    contextViewModel,
                    contextViewModel,
                    InitArgs) as BlockDialogModel;
                model.IsCreateFromActivityActionDerivedBlockDialog = true;
            }
            else
            {
                // Saves the block, hands the stored BlockViewModel to the old dialog's result
                // action, then moves that action to the new dialog. It is nulled on the old one so
                // only the new dialog holds it.
                var blockViewModel = ViewModelService.InsertViewModelAndQueryResult<BlockViewModel>(contextViewModel);
                contextViewModel.SafeProcessResultAction(blockViewModel);
                model = ViewModelService.InitViewModel<BlockDialogModel>(contextViewModel.OwnerEntityId);
                model.ProcessResultAction = contextViewModel.ProcessResultAction;
                contextViewModel.ProcessResultAction = null;
            }

            model.Element = contextViewModel.Element;
            return model;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Saves a node dialog and builds its successor. Returns null, after posting an error, when
        /// the new node would have no free spot in the same lane.
        /// </summary>
        private BlockNodeDialogModel SaveNodeDialogAndInitNew(BlockNodeDialogModel contextViewModel)
        {
            var InitArgs = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                InitArgs.Add(contextViewModel.ParentViewModel);
            }

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;

            // The diagram operation is used only when the node sits in a lane and its parent is a
            // diagram; it receives both the node and the lane. Otherwise the generic dialog
            // service saves and initialises.
            var dialogModel = ((contextViewModel.ContainerDiagramLane !=
                null) &&
                (diagram != null))
                ? ViewModelService.ExecuteOperation(
                    BlockDiagramModelServiceId,
                    InsertNodeWithReferencesAndInitOperationId,
                    diagram,
                    new List<ViewModel>
                    {
                        contextViewModel,
                        contextViewModel.ContainerDiagramLane
                    },
                    InitArgs) as BlockNodeDialogModel : ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel,
                    InitArgs) as BlockNodeDialogModel;

            dialogModel.CopyNodeDialogProperties(contextViewModel);
            dialogModel.StereoTypeCustomColor =
                contextViewModel.StereoTypeCustomColor;
            // The copied semantic element is made editable for the new entry.
            dialogModel.SemanticElement.IsReadOnly = false;

            // A temporary node is created on the diagram to find where the next node would land.
            if (diagram != null)
            {
                var tempNode =
                    dialogModel.InitNewTempNode<BlockNodeViewModel>(
                        diagram.EntityId,
                        diagram);

                var newFreeLane = diagram.GetNodeContainingRegionOrLane(tempNode)
                    .OfType<BlockDiagramLaneViewModel>()
                    .FirstOrDefault();

                // The new node is rejected if it overlaps a region or lands in a different lane.
                // For example, if the old node sat in lane A and the temp node falls in lane B or
                // in no lane, an error is posted. When the old node had no lane and the temp node
                // also has none, the lane check passes.
                if (!tempNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) ||
                    newFreeLane != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(
                        MessageType.Error,
                        LocalizationManager.Instance.LocalizeString(
                            "Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }

                dialogModel.ContainerDiagramLane = newFreeLane;

                // Attaching and showing the temp node is posted through AsyncDispatch instead of
                // being done inline.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tempNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(
                        diagram.OwnerEntityId,
                        dialogModel);
                    tempNode.Block.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    diagram.AddNode(tempNode, "BlockNodes");
                    diagram.BringToFront(tempNode);
                }));
            }

            DialogSaveAndNewService.CopyStaticDialogData(
                contextViewModel.SemanticElement,
                dialogModel.SemanticElement);

            return dialogModel;
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Execute runs on a pool thread. A failed cast to BlockDialogModel, or any exception
        /// Execute throws, ends up in the continuation, which reports each inner exception and
        /// clears IsWorking.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((BlockDialogModel)contextViewModel, contextView));
            task.ContinueWith(c =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
        #endregion Public Methods
    }
}
