/*
 * Holds the block commands and the unit dialog commands: creating a port from a block, editing a
 * unit in a dialog, and saving a unit dialog either once or with a fresh dialog opened in the same
 * window. Both save commands first check whether the unit dialog's parent is a
 * UnitNodeDialogModel. If it is, the node model is what gets stored: it goes through the block
 * diagram service when it has a container lane, and otherwise through a plain insert or update. If
 * it is not, the generic save extensions are used. BeginExecute runs Execute on a background task,
 * reports any faults to the error provider and then clears IsWorking.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    #region Block commands
    /// <summary>
    /// Creates a Port from a Block through the inherited create-with-dialog flow, using
    /// PortDialogModel as the input, and is also offered on the references control.
    /// </summary>
    [CommandPosition(2700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
    public class BlockCommandsCreatePortCommand : GenericCreateViewWithDialogCmd<PortDialogModel>, IGenericConfigurableCommand {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Redirection is decided by the context view model for the entity type name "Port",
            // keyed on DevianceContextEntityId.
            return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "Port", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, PortDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override bool IsAvailableOnReferencesControl => true;
    }
    #endregion

    #region UnitDialogModel commands

    #region UnitDialogModel commands edit / save
    /// <summary>
    /// Saves a unit dialog and closes its view. It needs write access.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UnitDialogSaveCommand : ViewModelCommand<UnitDialogModel>, IAsyncViewModelCommand {
        /// <inheritdoc/>
        public override void Execute(UnitDialogModel contextViewModel, object contextView) {
            // When the unit dialog is embedded in a node dialog, the node model is persisted
            // instead of the unit dialog.
            if (contextViewModel.ParentViewModel is UnitNodeDialogModel) {
                var nodeDialogModel = contextViewModel.ParentViewModel as UnitNodeDialogModel;
                // The node dialog instance is removed from the view-model factory before it is
                // inserted or updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);

                // A null EntityId means the node has never been stored, so it is inserted.
                // Otherwise the existing entity is updated.
                if (nodeDialogModel.EntityId == null) {
                    InsertNodeViewModel(nodeDialogModel);
                }
                else {
                    ViewModelService.UpdateViewModel(nodeDialogModel);
                }
            }
            else {
                // A stand-alone unit dialog uses the generic save extension. queryResultOnUpdate
                // is false, so no result query follows an update.
                contextViewModel.ExecuteSaveAction<UnitDialogModel, UnitViewModel>(queryResultOnUpdate: false);
            }

            // The dirty flag and IsWorking are reset on both paths before the view is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Inserts a new node into the node dialog's parent diagram. A node inside a lane uses the
        /// block diagram service's InsertNodeWithNodeReferences, with the node and lane as inputs
        /// and the diagram as owner. Any other node is inserted into the owner collection and the
        /// result is queried.
        /// </summary>
        private void InsertNodeViewModel(UnitNodeDialogModel nodeDialogModel) {
            var diagram = nodeDialogModel.ParentViewModel;

            if (nodeDialogModel.ContainerDiagramLane != null) {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService", "InsertNodeWithNodeReferences", diagram, new List<ViewModel> { nodeDialogModel, nodeDialogModel.ContainerDiagramLane }, new List<ViewModel> { diagram });
            }
            else {
                ViewModelService.InsertViewModelAndQueryResult<UnitNodeViewModel>(diagram, nodeDialogModel, GetOwnerCollectionName(nodeDialogModel.ParentViewModel));
            }
        }

        public string GetOwnerCollectionName(ViewModel contextViewModel) {
            // The check is an exact FullName comparison, so a type derived from
            // BlockDiagramWindowModel gets "AdditionalChildren" and not "UnitNodes".
            if (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
                return "UnitNodes";

            return "AdditionalChildren";
        }

        /// <summary>
        /// Sets IsWorking, then runs Execute on a Task.Factory.StartNew task. The cast to
        /// UnitDialogModel happens inside the task, so a wrong context type surfaces as a task
        /// fault and not as an exception on the caller's thread.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView) {
            IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() => Execute((UnitDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(task => {
                // The task's AggregateException can hold several inner exceptions, and each one is
                // reported separately.
                if (beginExecute.IsFaulted && beginExecute.Exception != null) {
                    foreach (var exception in beginExecute.Exception.InnerExceptions) {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                // Runs whether the task faulted or not, so the command is re-enabled after a
                // failure too.
                IsWorking = false;
            });
        }
    }
    #endregion

    #region UnitDialogModel commands save and new
    /// <summary>
    /// Saves a unit dialog and swaps the window's data context to a newly initialised dialog, so
    /// the user can enter the next unit without reopening the window. It needs write access.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UnitDialogSaveAndNewCommand : ViewModelCommand<UnitDialogModel>, IAsyncViewModelCommand {
        /// <summary>
        /// The dialog service operation is used for node dialogs that have no lane or are not on a
        /// diagram.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// The block diagram service operation is used when the node sits in a lane of a
        /// DiagramViewModel.
        /// </summary>
        private const string BlockDiagramModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";

        /// <inheritdoc/>
        public override void Execute(UnitDialogModel contextViewModel, object contextView) {
            // The node and non-node paths differ in what is swapped and disposed. Only the
            // non-node path removes the old dialog model from the factory here.
            var nodeDialogModel = contextViewModel.ParentViewModel as UnitNodeDialogModel;

            if (nodeDialogModel != null) {
                var newNodeDialogModel = SaveNodeDialogAndInitNew(nodeDialogModel);

                // A null result means the new node could not be placed or created, so the window
                // is closed and no new dialog is shown.
                if (newNodeDialogModel == null) {
                    // Something went wrong on saving. The dialog has been closed so free memory and set isDirty to false.
                    contextViewModel.IsDirty = false;

                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // Change dataContext to a new Dialog
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialogModel, newNodeDialogModel);
                // Focus moves to the new dialog's first element so typing can continue straight
                // away.
                WpfViewService.PaneService.FocusFirstElement(newNodeDialogModel);
            }
            else {
                // The parent is not a node dialog on this path, so SaveDialogAndInitNew falls
                // through to ExecuteSaveAndNewAction.
                var newDialogModel = SaveDialogAndInitNew(contextViewModel);

                if (newDialogModel == null) {
                    // Something went wrong on saving. The dialog has been closed so free memory and set isDirty to false.
                    contextViewModel.IsDirty = false;

                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // Change dataContext to a new Dialog
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
                WpfViewService.PaneService.FocusFirstElement(newDialogModel);

                // Dispose old dialogModel
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
        }

        /// <summary>
        /// Returns the next unit dialog, or null if the save-and-new step failed. For a node dialog
        /// parent it returns the new node dialog's SemanticElement, which is the unit dialog inside
        /// it.
        /// </summary>
        public UnitDialogModel SaveDialogAndInitNew(UnitDialogModel contextViewModel) {
            var nodeDialogModel = contextViewModel.ParentViewModel as UnitNodeDialogModel;

            if (nodeDialogModel != null) {
                var newNodeDialogModel = SaveNodeDialogAndInitNew(nodeDialogModel);

                if (newNodeDialogModel == null) {
                    return null;
                }

                return newNodeDialogModel.SemanticElement;
            }
            return contextViewModel.ExecuteSaveAndNewAction<UnitDialogModel, UnitViewModel>();
        }

        /// <summary>
        /// Stores the node through a service operation that also returns a fresh
        /// UnitNodeDialogModel. It copies the node settings into that model and, on a diagram,
        /// prepares a temporary node for the next entry. Example: a node saved in lane A yields a
        /// new dialog whose temp node must also fall in lane A.
        /// </summary>
        private UnitNodeDialogModel SaveNodeDialogAndInitNew(UnitNodeDialogModel contextViewModel) {
            UnitNodeDialogModel dialogModel;

            var ownerElements = new List<ViewModel>();
            // The owner list stays empty when the node dialog has no parent.
            if (contextViewModel.ParentViewModel != null) {
                ownerElements.Add(contextViewModel.ParentViewModel);
            }

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;

            if (contextViewModel.ContainerDiagramLane != null && diagram != null) {
                dialogModel = ViewModelService.ExecuteOperation(BlockDiagramModelServiceId, InsertNodeWithReferencesAndInitOperationId, diagram, new List<ViewModel> { contextViewModel, contextViewModel.ContainerDiagramLane }, ownerElements) as UnitNodeDialogModel;
            }
            else {
                dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, ownerElements) as UnitNodeDialogModel;
            }

            // The new dialog inherits the node dialog properties and the stereotype colour from
            // the one just saved.
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            UnitNodeViewModel tmpNode;

            if (diagram != null) {
                // The temporary node is created against the diagram so its position can be checked
                // before it is shown.
                tmpNode = dialogModel.InitNewTempNode<UnitNodeViewModel>(diagram.EntityId, diagram);

                var containerDiagramLane = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();

                // The insert above has already run, so only the next node is abandoned. This
                // happens if the temp node breaks the overlap constraint against the diagram's
                // regions, or lands in a different lane than the saved node. The user gets a
                // localized "no free space" info message.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || containerDiagramLane != contextViewModel.ContainerDiagramLane) {
                    OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationManager.Instance.LocalizeString(localizeKey: "Diagram_CreateNewNode_Message_NoFreeSpace", checkBindingError: true));
                    return null;
                }

                // After the check this equals the saved node's lane, so repeated save-and-new
                // entries stay in the same lane.
                dialogModel.ContainerDiagramLane = containerDiagramLane;

                // Attaching and adding the temp node is queued through the view service's
                // AsyncDispatch, so this method can return before the node appears on the diagram.
                ViewModelService.ViewService.AsyncDispatch(new Action(() => {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.Unit.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;

                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                }));
            }

            // Static dialog data is copied between the old and new unit dialogs whether or not the
            // node is on a diagram.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <summary>
        /// Uses the same exact-FullName rule as GetOwnerCollectionName in the save command:
        /// "UnitNodes" only for BlockDiagramWindowModel itself.
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel) {
            if (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
                return "UnitNodes";

            return "AdditionalChildren";
        }

        /// <summary>
        /// Behaves like the save command's BeginExecute: a background Execute, per-exception error
        /// reporting, and IsWorking cleared in the continuation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView) {
            IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() => Execute((UnitDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(task => {
                if (beginExecute.IsFaulted && beginExecute.Exception != null) {
                    foreach (var exception in beginExecute.Exception.InnerExceptions) {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
    #endregion

    #region UnitDialogModel commands common

    /// <summary>
    /// Default edit command for Unit entities. It opens the unit in a UnitDialogModel through the
    /// inherited update-with-dialog flow.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class UnitCommandsEditCommand : GenericUpdateViewWithDialogCmd<UnitDialogModel> {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Redirection is delegated to the context view model, keyed on
            // DevianceContextEntityId.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, UnitDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// After the base setup, a dialog without write access is forced read-only. With write
        /// access, IsReadOnly keeps whatever the base setup set.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, UnitDialogModel dialogModel) {
            base.SetupDialog(contextViewModel, dialogModel);
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;
        }
    }
    #endregion
    #endregion
}
