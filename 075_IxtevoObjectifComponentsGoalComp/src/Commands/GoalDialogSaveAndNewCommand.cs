/*
 * Save-and-new command for a goal dialog: it saves the current goal, builds a fresh dialog and
 * swaps the window's data context to it. When the goal dialog sits inside a GoalNodeDialogModel,
 * the node dialog is saved instead. If that node's owner is a diagram, a temporary node for the
 * new entry is added through the view service's dispatcher. BeginExecute runs Execute on a worker
 * task, reports exceptions through ErrorProvider and keeps IsWorking true until the task ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1700)] // Insert dialog command
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalDialogSaveAndNewCommand : ViewModelCommand<GoalDialogModel>, IAsyncViewModelCommand
    {

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        private const string OperationId = "InsertAndInitViewData";

        #region Overrides of ViewModelCommand
        /// <summary>
        /// For a node dialog parent, this returns the semantic element of the new node dialog;
        /// otherwise it returns the result of the plain save-and-new action.
        /// </summary>
        public GoalDialogModel SaveDialogAndInitNew(GoalDialogModel contextViewModel)
        {
            GoalNodeDialogModel parentNodeDialogModel = contextViewModel.ParentViewModel as GoalNodeDialogModel;
            if (parentNodeDialogModel != null)
            {
                return SaveNodeDialogAndInitNew(parentNodeDialogModel).SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<GoalDialogModel, GoalViewModel>();
        }

        private GoalNodeDialogModel SaveNodeDialogAndInitNew(GoalNodeDialogModel contextViewModel)
        {
            // The node dialog's parent, if any, is handed to the save as the only target
            // conversation; with no parent the list stays empty.
            var targetConversations = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                targetConversations.Add(contextViewModel.ParentViewModel);
            }
            GoalNodeDialogModel dialogModel =
                        contextViewModel.ExecuteSaveAndNewAction<GoalNodeDialogModel, GoalNodeViewModel>(null, targetConversations);

            // Node settings and the custom stereotype color are carried from the saved node dialog
            // to the new one, so the next entry starts with them.
            dialogModel.CopyNodeDialogProperties(contextViewModel);

            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            ViewModel owner = contextViewModel.ParentViewModel;
            DiagramViewModel diagram = owner as DiagramViewModel;
            // A temporary node is created only when the owner is a diagram. The work goes through
            // AsyncDispatch, so it may run after this method has returned the dialog.
            if (diagram != null)
            {
                RiaFramework.RiaViewModel.ViewModelService.ViewService.AsyncDispatch(() =>
                {
                    GoalNodeViewModel tmpNode = DialogSaveExtensions.InitNewTempNode<GoalNodeViewModel>(dialogModel, diagram.EntityId, diagram);

                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    // The node is added under the collection named by GetOwnerPropertyName and
                    // then raised above the other nodes.
                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                });
            }

            // Static data from the saved goal element is copied to the new goal element before the
            // dialog is returned.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <summary>
        ///     Called to update the context view model with the new data.
        /// </summary>
        /// <param name="contextViewModel">The context view model that should be updated.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(GoalDialogModel contextViewModel, object contextView)
        {
            // For a node dialog parent, the window's data context is switched on the parent node
            // dialog, not on the goal dialog, and no factory removal follows.
            if (contextViewModel.ParentViewModel is GoalNodeDialogModel)
            {
                GoalNodeDialogModel parentGoalNodeModel = (GoalNodeDialogModel) contextViewModel.ParentViewModel;
                // first do the save
                GoalNodeDialogModel newParentGoalNodeVM = SaveNodeDialogAndInitNew(parentGoalNodeModel);

                WpfViewService.PaneService.ChangeWindowDataContext(parentGoalNodeModel, newParentGoalNodeVM);

                WpfViewService.PaneService.FocusFirstElement(newParentGoalNodeVM);
            }
            else
            {
                // first do the save
                GoalDialogModel newGoalVM = SaveDialogAndInitNew(contextViewModel);

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newGoalVM);

                WpfViewService.PaneService.FocusFirstElement(newGoalVM);

                // The replaced goal dialog is dropped from the factory only after the window has
                // moved to the new one.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true); // and remove the old one
            }
        }
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            // The choice matches on the full type name. A goal diagram window stores nodes under
            // GoalNodes; any other type, and null through the ?. operator, falls back to
            // AdditionalChildren.
            switch (contextViewModel?.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel":
                    return "GoalNodes"; 
                default:
                    return "AdditionalChildren";
            }
        }
        #endregion

        #region Implementation of IAsyncViewModelCommand
        
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            base.IsWorking = true;
            // Execute runs on a worker task, so the caller returns at once, and faults surface
            // only through the continuation.
            var beginExecute = Task.Factory.StartNew(() => Execute((GoalDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a =>
            {
                // Each inner exception of the task's AggregateException is reported separately.
                // IsWorking is cleared afterwards whether or not the task faulted.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                base.IsWorking = false;
            });
        }
        #endregion
    }
}
