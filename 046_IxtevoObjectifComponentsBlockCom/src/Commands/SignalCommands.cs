using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    #region SignalDialogSaveCommand

    /// <summary>
    /// Saves a signal dialog. When the dialog sits inside a node dialog, the node and its reference
    /// are saved together.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SignalDialogSaveCommand : ViewModelCommand<SignalDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Executes the view command for a given context of specified type.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(SignalDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is SignalNodeDialogModel)
            {
                // This is a call from a node dialog

                var parentNodeDialogModel = contextViewModel.ParentViewModel as SignalNodeDialogModel;
                // The node dialog is taken out of the factory before it is saved, so a later open
                // cannot get back this instance.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(parentNodeDialogModel, true);

                // A null entity id means the node does not exist yet, so it has to be inserted
                // instead of updated.
                if (parentNodeDialogModel.EntityId == null)
                {
                    // This is an external node insert call. We have to call a service, beacause we have to insert a node and a refrence together
                    InsertNodeViewModel(parentNodeDialogModel);
                }
                else
                {
                    // this is an internal node update call. Here we can call the regular update service
                    ViewModelService.UpdateViewModel(parentNodeDialogModel);
                }
            }
            else
            {
                // This is a regular dialog call
                contextViewModel.ExecuteSaveAction<SignalDialogModel, SignalViewModel>();
            }

            // Clears the dirty flag before closing so the close does not ask to discard changes.
            // IsWorking is reset here as well as in the async continuation.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Helper for external node dialog. Calls a services, wich create a reference.
        /// </summary>
        /// <param name="nodeDialogModel"></param>
        private void InsertNodeViewModel(SignalNodeDialogModel nodeDialogModel)
        {
            // This is an external node insert call. We have to call a service, beacause we have to insert a node and a refrence together
            var containerDiagramModel = nodeDialogModel.ParentViewModel;

            // A lane means the node sits in a diagram, and the diagram service inserts the node
            // and its lane reference in one call. Without a lane the node goes into a subsystem's
            // collection.
            if (nodeDialogModel.ContainerDiagramLane != null)
            {
                // In diagram
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "InsertNodeWithNodeReferences", containerDiagramModel, new List<ViewModel>() { nodeDialogModel, nodeDialogModel.ContainerDiagramLane }, new List<ViewModel>() { containerDiagramModel }, false);
            }
            else
            {
                // In Subsystem
                ViewModelService.InsertViewModelAndQueryResult<SignalNodeViewModel>(containerDiagramModel, nodeDialogModel, GetOwnerCollectionName(containerDiagramModel), 0, false);
            }
        }

        /// <summary>
        /// The block diagram window keeps signal nodes in "SignalNodes", and any other container
        /// uses "AdditionalChildren". The check is on the full type name, so subclasses take the
        /// second branch.
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            return contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel" ? "SignalNodes" : "AdditionalChildren";
        }

        /// <summary>
        /// Executes the view command asynchronously for a given context of specified type.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a pool thread. Faults go to the error provider, and IsWorking is
            // reset in every case.
            Task beginExecute = Task.Factory.StartNew(() => Execute((SignalDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
    #endregion


    #region SignalDialogSaveAndNewCommand

    /// <summary>
    /// Saves the signal dialog and then reuses the same window for a new signal, keeping the static
    /// dialog data.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SignalDialogSaveAndNewCommand : ViewModelCommand<SignalDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        private const string BlockDiagramModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";

        /// <summary>
        /// Executes the view command for a given context of specified type.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(SignalDialogModel contextViewModel, object contextView)
        {
            var nodeDialogModel = contextViewModel.ParentViewModel as SignalNodeDialogModel;

            if (nodeDialogModel != null)
            {
                var newNodeDialog = SaveNodeDialogAndInitNew(nodeDialogModel);

                // A null result means nothing new could be created, for example because the
                // diagram has no free space. The window is then closed as after a plain save.
                if (newNodeDialog == null)
                {
                    // No new dialog could be created, so close the current one
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // This is a call from a node dialog
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialogModel, newNodeDialog);
                WpfViewService.PaneService.FocusFirstElement(newNodeDialog);

                // In node-dialog-save-and-new mode the old node dialog is still in factory and might come back (if Escape is pressed)
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);
            }
            else
            {
                var newDialog = SaveDialogAndInitNew(contextViewModel);

                if (newDialog == null)
                {
                    // No new dialog could be created, so close the current one
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
                WpfViewService.PaneService.FocusFirstElement(newDialog);

                // In dialog-save-and-new mode the old dialog is still in factory and might come back (if Escape is pressed)
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
        }

        /// <summary>
        /// Llightweight model service caller for the SaveAndNew feature.
        /// </summary>
        /// <param name="contextViewModel">The dialog to save and open new.</param>
        public SignalDialogModel SaveDialogAndInitNew(SignalDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is SignalNodeDialogModel)
            {
                var dialogModel = SaveNodeDialogAndInitNew(contextViewModel.ParentViewModel as SignalNodeDialogModel);
                if (dialogModel == null)
                {
                    return null;
                }
                // For a node dialog, the caller gets the signal dialog that lives inside the new
                // node dialog.
                return dialogModel.SemanticElement;
            }
            else
            {
                var dialogModel = contextViewModel.ExecuteSaveAndNewAction<SignalDialogModel, SignalViewModel>();
                return dialogModel;
            }
        }

        private SignalNodeDialogModel SaveNodeDialogAndInitNew(SignalNodeDialogModel contextViewModel)
        {
            #region Prepare params

            // The parent, when there is one, is passed along so that it is refreshed after the
            // insert.
            var playloadMap = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                playloadMap.Add(contextViewModel.ParentViewModel);
            }

            #endregion Prepare params

            SignalNodeDialogModel dialogModel;

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;
            // The reference insert is used only when there is both a lane and a diagram parent.
            // Otherwise the plain dialog service inserts the node and initializes the next one.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                // Call with references
                dialogModel = ViewModelService.ExecuteOperation(BlockDiagramModelServiceId, InsertNodeWithReferencesAndInitOperationId, diagram, new List<ViewModel>() { contextViewModel, contextViewModel.ContainerDiagramLane }, playloadMap, false) as SignalNodeDialogModel;
            }
            else
            {
                // Call without references
                dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, playloadMap, false) as SignalNodeDialogModel;
            }

            #region New Node Dialog GraphNode View Model

            // If the service returns something other than a SignalNodeDialogModel, the 'as' cast
            // gives null and this line throws.
            dialogModel.CopyNodeDialogProperties(contextViewModel);

            // Works for the BlockDiagramModel and the new SubsystemModels
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            if (diagram != null)
            {
                // A temporary node checks where the next signal would go. It must fit without
                // overlapping the regions and land in the same lane as the saved node, or no new
                // dialog is made.
                var tmpNode = dialogModel.InitNewTempNode<SignalNodeViewModel>(diagram.EntityId, diagram);
                var newContainerDiagramLane = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();

                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || newContainerDiagramLane != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    // The saved node stays saved. Only the new dialog is dropped, with an
                    // information message about the missing space.
                    return null;
                }

                dialogModel.ContainerDiagramLane = newContainerDiagramLane;

                // Attaching the node to the diagram is dispatched to the UI thread, because this
                // code may be running on a task thread started by BeginExecute.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                 {
                     tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);

                     // This fixes the problem, that the node dialogCopy does not contain a TmpNode at all.
                     tmpNode.Signal.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;

                     diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));

                     diagram.BringToFront(tmpNode);
                 }));
            }

            // Carries the data that stays the same from one signal to the next over into the new
            // dialog.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            #endregion

            return dialogModel;
        }

        /// <summary>
        /// Same rule as GetOwnerCollectionName in the save command, so the two commands place nodes
        /// in the same collection.
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            return contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel" ? "SignalNodes" : "AdditionalChildren";
        }

        /// <summary>
        /// Executes the view command asynchronously for a given context of specified type.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((SignalDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
    #endregion
}
