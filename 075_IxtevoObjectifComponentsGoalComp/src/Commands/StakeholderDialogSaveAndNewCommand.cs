/*
 * Save-and-new command for a stakeholder dialog: it saves the current stakeholder and swaps a
 * fresh dialog into the window. For a node placed in a diagram lane, the save goes through a
 * requirements-diagram service operation instead of the generic action. On a diagram, the new
 * temporary node is checked for free space and for staying in the same lane before it is placed.
 * If that check fails, an error message is shown and null flows back. Execute then clears the
 * dirty flag and closes the view instead of swapping contexts. BeginExecute runs Execute on a
 * worker task and reports exceptions through ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2400)] // Insert dialog command
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class StakeholderDialogSaveAndNewCommand : ViewModelCommand<StakeholderDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>The model service id.</summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        /// <summary>The operation id.</summary>
        private const string OperationId = "InsertAndInitViewData";

        #region Overrides of ViewModelCommand

        /// <summary>
        /// This service id and the operation id below are used only for the lane case in
        /// SaveNodeDialogAndInitNew.
        /// </summary>
        private const string RequirementsDiagramModelServiceId
            = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService";

        private const string RequirementsDiagramInsertNodeWithReferencesAndInitOperationId
            = "InsertNodeWithNodeReferencesAndInitViewData";
        /// <summary>
        /// Returns null when the node save path refused the new node for lack of space, so callers
        /// must check; otherwise it returns the new stakeholder dialog.
        /// </summary>
        public StakeholderDialogModel SaveDialogAndInitNew(StakeholderDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is StakeholderNodeDialogModel parentNodeDialogModel)
            {
                var res = SaveNodeDialogAndInitNew(parentNodeDialogModel);
                if (res == null)
                {
                    return null;
                }

                return res.SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<StakeholderDialogModel, StakeholderViewModel>();
        }



        private StakeholderNodeDialogModel SaveNodeDialogAndInitNew(StakeholderNodeDialogModel contextViewModel)
        {
            // The parent conversation, if any, is the sole target conversation on both save paths
            // below.
            var targetConversations = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                targetConversations.Add(contextViewModel.ParentViewModel);
            }

            StakeholderNodeDialogModel dialogModel;

            // when = osm requirements
            if (contextViewModel.ContainerDiagramLane is not null &&
                contextViewModel.ParentViewModel is DiagramViewModel model) // for lanes - different behaviour
            {
                // In the lane case, the diagram is passed as the context, and both the node dialog
                // and its lane are passed as input to the service operation.
                dialogModel =
                    ViewModelService.ExecuteOperation(
                        RequirementsDiagramModelServiceId, RequirementsDiagramInsertNodeWithReferencesAndInitOperationId,
                        model,
                        new List<ViewModel>()
                        {
                            contextViewModel, contextViewModel.ContainerDiagramLane
                        },
                        targetConversations) as StakeholderNodeDialogModel;
            }
            else
            {
                // Without a lane, or when the parent is not a diagram, the generic save-and-new
                // action is used.
                dialogModel =
                    contextViewModel.ExecuteSaveAndNewAction
                        <StakeholderNodeDialogModel, StakeholderNodeViewModel>(null, targetConversations);
            }

            dialogModel.CopyNodeDialogProperties(contextViewModel);

            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            DiagramViewModel diagram = contextViewModel.ParentViewModel as DiagramViewModel;
            // check existing region within the displayed diagram
            if (diagram != null)
            {
                // The temporary node is created before any check, so its position can be tested
                // against the diagram's regions and lanes.
                StakeholderNodeViewModel tmpNode =
                    DialogSaveExtensions.InitNewTempNode
                        <StakeholderNodeViewModel>(dialogModel, diagram.EntityId, diagram);

                // This is the first lane among the regions or lanes containing the new node, or
                // null when none does.
                LaneViewModel tmpLane =
                    diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<LaneViewModel>().FirstOrDefault();

                // The new node is rejected when it fails the overlap constraint against the
                // diagram's regions, or when it lands in a different lane than the saved node. For
                // example, it fails when the saved node had a lane and the new one lies in no
                // lane. The save above has already run; only the new dialog is abandoned.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) ||
                    tmpLane != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error,
                        LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }

                // The lane is recorded on the new dialog, so a later save-and-new from it is
                // checked against that same lane.
                dialogModel.ContainerDiagramLane = tmpLane;
                // Attaching and adding the node are dispatched through the view service, while the
                // checks above run on the calling thread.
                ViewModelService.ViewService.AsyncDispatch(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                });
            }

            // Static data is copied only on success; the early null return skips it.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <summary>
        ///     Called to update the context view model with the new data.
        /// </summary>
        /// <param name="contextViewModel">The context view model that should be updated.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // In the node branch, the window's data context is switched on the parent node dialog,
            // and the old dialog is not removed from the factory.
            if (contextViewModel.ParentViewModel is StakeholderNodeDialogModel)
            {
                var parentGoalNodeModel = (StakeholderNodeDialogModel)contextViewModel.ParentViewModel;
                var newParentNodeVM = SaveNodeDialogAndInitNew(parentGoalNodeModel);

                // Null means no free space was found. The old dialog is marked not dirty,
                // IsWorking is cleared and the view is closed, so the command ends without a new
                // dialog.
                if (newParentNodeVM == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                WpfViewService.PaneService.ChangeWindowDataContext(parentGoalNodeModel, newParentNodeVM);

                WpfViewService.PaneService.FocusFirstElement(newParentNodeVM);
            }
            else
            {
                var newStakeholderVM = SaveDialogAndInitNew(contextViewModel);

                // A null result from SaveDialogAndInitNew is handled the same way as in the node
                // branch.
                if (newStakeholderVM == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newStakeholderVM);

                WpfViewService.PaneService.FocusFirstElement(newStakeholderVM);

                // The old dialog is removed from the factory only in this branch, after the window
                // has moved to the new one.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
        }
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            // The full type name picks the node collection: StakeholderNodes on a goal diagram
            // window, AdditionalNodes on a requirements diagram window, and AdditionalChildren for
            // any other type or null.
            switch (contextViewModel?.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel":
                    return "StakeholderNodes";
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return "AdditionalNodes";
                default:
                    return "AdditionalChildren";
            }
        }

        #endregion

        #region Implementation of IAsyncViewModelCommand

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            base.IsWorking = true;
            // Execute runs on a worker task. On the refusal path, Execute has already cleared
            // IsWorking, and the continuation clears it again.
            var beginExecute = Task.Factory.StartNew(() => Execute((StakeholderDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a =>
            {
                // Each inner exception of the task's AggregateException is reported on its own
                // before IsWorking is reset.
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
