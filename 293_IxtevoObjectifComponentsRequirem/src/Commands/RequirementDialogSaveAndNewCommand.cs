/*
 * Implements save-and-new for requirement dialogs: the current dialog is handed to a service
 * operation, and the dialog model it returns replaces the old one in the open pane. When the
 * dialog's parent is a node dialog, SaveNodeDialogAndInitNew runs a diagram or dialog service
 * operation and places a temporary node on the diagram, which must fit. Otherwise
 * SaveDialogAndInitNew picks a creation operation from the dialog's IsCreate... flags, or inserts
 * the view model directly. BeginExecute runs Execute on a task, keeps IsWorking set while it runs
 * and reports the task's exceptions through ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(5900)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogSaveAndNewCommand : ViewModelCommand<RequirementDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation pair used for node dialogs that are not inside a diagram lane.
        /// </summary>
        const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        const string OperationId = "InsertAndInitViewData";
        /// <summary>
        /// Used instead when the node dialog has a lane and a DiagramViewModel parent; the
        /// operation gets both the dialog and the lane as inputs.
        /// </summary>
        private const string RequirementsDiagramModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";
        /// <summary>
        /// Hosts the seven creation operations below, one for each IsCreate... flag checked in
        /// SaveDialogAndInitNew.
        /// </summary>
        private const string RequirementDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string CreateContainedRequirementOperationId = "CreateContainedRequirementAndInitDialogData";
        private const string CreateDerivedRequirementOperationId = "CreateDerivedRequirementAndInitDialogData";
        private const string CreateDependentRequirementOperationId = "CreateDependentRequirementAndInitDialogData";
        private const string CreateDependOnRequirementOperationId = "CreateDependOnRequirementAndInitDialogData";
        private const string CreateFromGoalDerivedRequirementOperationId = "CreateFromGoalDerivedRequirementAndInitDialogData";
        private const string CreateFromUseCaseDerivedRequirementOperationId = "CreateFromUseCaseDerivedRequirementAndInitDialogData";
        private const string CreateDerivedFromMailOperationId = "CreateDeriveRequirementFromMailAndInitDialogData";


        /// <summary>
        /// Returns the next dialog model. With a RequirementNodeDialogModel parent it takes the
        /// node path and returns that dialog's SemanticElement, or null when the node path returns
        /// null. Otherwise the flags are checked in a fixed order, and the first true one picks the
        /// operation. The same flag is set on the result, so the next save-and-new from it takes
        /// the same branch.
        /// </summary>
        public RequirementDialogModel SaveDialogAndInitNew(RequirementDialogModel contextViewModel)
        {
            var nodeParent = contextViewModel.ParentViewModel as RequirementNodeDialogModel;

            if (nodeParent != null)
            {
                var viewModel = SaveNodeDialogAndInitNew(nodeParent);
                return viewModel?.SemanticElement;                 
            }

            // The parent goes in as an extra context view model only when there is one; otherwise
            // an empty list is passed.
            var contextViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                contextViewModels.Add(contextViewModel.ParentViewModel);
            }

            RequirementDialogModel saveAndNewDialog;
            if (contextViewModel.IsCreateContainedRequirementDialog)
            {
                // The current dialog is passed both as the operation's context and as its input
                // view model.
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateContainedRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateContainedRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateDerivedRequirementDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateDerivedRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateDerivedRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateDependentRequirementDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateDependentRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateDependentRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateDependOnRequirementDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateDependOnRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateDependOnRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateFromGoalDerivedRequirementDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateFromGoalDerivedRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateFromGoalDerivedRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateFromUseCaseDerivedRequirementDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateFromUseCaseDerivedRequirementOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateFromUseCaseDerivedRequirementDialog = true;
            }
            else if (contextViewModel.IsCreateDerivedFromMailDialog)
            {
                saveAndNewDialog = ViewModelService.ExecuteOperation(RequirementDialogModelServiceId, CreateDerivedFromMailOperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementDialogModel;
                saveAndNewDialog.IsCreateDerivedFromMailDialog = true;
            }
            else
            {
                // Used only when no flag is set. The old dialog is inserted, and its result is
                // handed to the old dialog's result action before a plain dialog for the same
                // owner is created.
                var result = ViewModelService.InsertViewModelAndQueryResult<SystemRequirementViewModel>(contextViewModel);
                contextViewModel.SafeProcessResultAction(result);
                saveAndNewDialog = ViewModelService.InitViewModel<RequirementDialogModel>(contextViewModel.OwnerEntityId);
                // The result action carries over, so later saves from the new dialog report to the
                // same handler.
                saveAndNewDialog.ProcessResultAction = contextViewModel.ProcessResultAction;
            }

            // Runs for every branch: the new dialog is editable and keeps the old parent, test
            // link and reference parent. DialogSaveAndNewService then copies the static dialog
            // data across.
            saveAndNewDialog.IsReadOnly = false;
            saveAndNewDialog.SetParentViewModel(contextViewModel.ParentViewModel);
            saveAndNewDialog.DerivedFromTestId = contextViewModel.DerivedFromTestId;
            saveAndNewDialog.ParentIdForCreateReference = contextViewModel.ParentIdForCreateReference;
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, saveAndNewDialog);
            return saveAndNewDialog;
        }

        /// <summary>
        /// Node path. A lane plus a diagram parent sends the operation to the diagram service;
        /// otherwise the generic dialog service is used. The new node dialog copies properties,
        /// stereotype color and last opened diagram from the old one. With a diagram parent, a
        /// temporary node is placed, and null comes back when it does not fit.
        /// </summary>
        RequirementNodeDialogModel SaveNodeDialogAndInitNew(RequirementNodeDialogModel contextViewModel)
        {
            var contextViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                contextViewModels.Add(contextViewModel.ParentViewModel);
            }
            //check first if dialog is opend from diagram
            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;
            RequirementNodeDialogModel dialogModel;

            // Both must hold; for example, a lane with a non-diagram parent falls back to the
            // dialog service.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                dialogModel = ViewModelService.ExecuteOperation(RequirementsDiagramModelServiceId,
                        InsertNodeWithReferencesAndInitOperationId,
                        diagram,
                        new List<ViewModel> { contextViewModel, contextViewModel.ContainerDiagramLane },
                        contextViewModels) as RequirementNodeDialogModel;
            }
            else
            {
                dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, contextViewModels) as RequirementNodeDialogModel;
            }
            
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;
            dialogModel.LastOpenedDiagram = contextViewModel.LastOpenedDiagram;

            // Made editable, as SaveDialogAndInitNew does for plain dialogs.
            dialogModel.SemanticElement.IsReadOnly = false;

            if (diagram != null)
            {
                var tmpNode = dialogModel.InitNewTempNode<RequirementNodeViewModel>(diagram.EntityId, diagram);                
                // The first RequirementsDiagramLaneViewModel among the regions or lanes containing
                // the temporary node, or null if there is none.
                var nodeRegionId = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<RequirementsDiagramLaneViewModel>().FirstOrDefault();

                // Fails when the node breaks the overlap constraint against all regions, or when
                // it lands in a different lane than the old dialog's. A node in no lane passes
                // when the old dialog had none, and fails when it had one. Returning null makes
                // Execute close the view.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || nodeRegionId != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning,
                                   LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }
                // The new dialog records the lane the temporary node actually sits in.
                dialogModel.ContainerDiagramLane = nodeRegionId;
                // The node is attached and added through AsyncDispatch rather than inline, because
                // Execute can run on the worker task started by BeginExecute.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    // GetOwnerPropertyName picks the diagram collection that receives the node.
                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                }));
            }
            
            // Static data is copied between the semantic elements, not between the node dialogs.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);
            return dialogModel;
        }

        /// <summary>
        /// Node path: a null result marks the old dialog clean, clears IsWorking and closes the
        /// view. Otherwise the window's data context switches to the new node dialog. Plain path:
        /// the pane content switches to the new dialog, which is marked clean, and the old dialog
        /// model leaves the factory.
        /// </summary>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is RequirementNodeDialogModel)
            {
                RequirementNodeDialogModel parentDialog = (RequirementNodeDialogModel)contextViewModel.ParentViewModel;
                var viewModel = SaveNodeDialogAndInitNew(parentDialog);
                if (viewModel == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }
                // The parent node dialog, not the inner dialog, is the data context being
                // replaced.
                WpfViewService.PaneService.ChangeWindowDataContext(parentDialog, viewModel);
                WpfViewService.PaneService.UpdatePaneName(contextViewModel, viewModel);
                WpfViewService.PaneService.FocusFirstElement(viewModel);

            }
            else
            {
                var newDialog = SaveDialogAndInitNew(contextViewModel);
                WpfViewService.PaneService.ChangeClosableContentControlDataContext(contextView, newDialog);
                WpfViewService.PaneService.UpdatePaneName(contextViewModel, newDialog);
                WpfViewService.PaneService.FocusFirstElement(newDialog);

                // Clearing IsDirty is queued through AsyncDispatch, behind the pane updates above,
                // instead of being done at once.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    newDialog.IsDirty = false;
                }), null);

                // Only this path removes the old model from the factory; the node path keeps its
                // parent dialog instance.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            }         
        }

        /// <summary>
        /// Maps the diagram's runtime type name to the property that receives new nodes. A
        /// requirements diagram gives "RequirementNodes", a use case or goal diagram gives
        /// "AdditionalNodes", and any other type or null gives "AdditionalChildren".
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel )
        {        
            switch (contextViewModel?.GetType()?.FullName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return  "RequirementNodes";
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel":
                    return "AdditionalNodes";

            }
            return "AdditionalChildren";
        }

        /// <summary>
        /// Execute runs on a task started by Task.Factory, off the calling thread. IsWorking stays
        /// true until the continuation runs.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            base.IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                // If the context is not a RequirementDialogModel, this cast throws, and the
                // exception lands in the faulted task that is reported below.
                Execute((RequirementDialogModel)contextViewModel, contextView);
            });

            beginExecute.ContinueWith(a =>
            {
                // Every inner exception is reported; the continuation then clears IsWorking
                // whether the task failed or not.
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
}
