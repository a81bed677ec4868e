/*
 * Implements the dialog's save-and-new action: the current test case dialog is saved through one
 * of several service operations, and the dialog model that comes back replaces it in the open pane
 * or window. SaveDialogAndInitNew picks the operation from the dialog's state: slice assignment, a
 * parent node dialog on a diagram, the verify-requirement flag, or the generic save-and-new
 * action. SaveNodeDialogAndInitNew handles test case nodes and also places a temporary node on the
 * owning diagram. Execute swaps the result into the view or closes the view when there is no
 * result. BeginExecute runs Execute on a task and keeps IsWorking set until that task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// Saves the data of the dialog and initiates the data of the creation model for a new TestCase.
    /// Afterwards the dialog will be displayed with the initiated data.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class TestCaseDialogSaveAndNewCommand : ViewModelCommand<TestCaseDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Service and operation for a node dialog that sits in a diagram lane: the diagram is the
        /// context, and the node dialog and its lane are the inputs, so the new node is inserted
        /// with references to both.
        /// </summary>
        private const string RequirementsDiagramModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService";
        private const string RequirementsDiagramInsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";
        /// <summary>
        /// Operation and service for dialogs flagged IsCreateVerifyTestCaseRequirementDialog.
        /// </summary>
        private const string CreateVeryfiedTestCaseOperationId = "CreateVeryfiedTestCaseAndInitDialogData";
        private const string CreateVeryfiedTestCaseServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDialogService";

        /// <summary>
        /// Service and operation for dialogs with a SliceId: they save the dialog and query a new
        /// one for the same slice assignment.
        /// </summary>
        private const string CreateVerifyingSliceModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSliceService";
        private const string CreateVerifyingSliceOperationId = "SaveAndQueryTestCaseDialogForSliceAssignment";

        /// <summary>
        /// Saves the dialog contents and queries a new TestcaseDialog after saving.
        /// </summary>
        /// <returns>New TestcaseDialogModel. Will be displayed afterwards</returns>
        public TestCaseDialogModel SaveDialogAndInitNew(TestCaseDialogModel contextViewModel)
        {
            // Set to false only on the generic path. The node path returns before this flag is
            // read.
            var staticDataFromContext = true;
            TestCaseDialogModel newTestCaseDialog;

            if (contextViewModel.SliceId != null)
            {
                var currentSliceId = contextViewModel.SliceId;

                // The context dialog is passed as both the context and the single input of the
                // operation.
                newTestCaseDialog = ViewModelService.ExecuteOperation(CreateVerifyingSliceModelServiceId, CreateVerifyingSliceOperationId, contextViewModel, contextViewModel, new List<ViewModel>()) as TestCaseDialogModel;
                // The slice id is read before the operation and written back onto the returned
                // dialog, so repeated save-and-new keeps assigning new test cases to the same
                // slice.
                newTestCaseDialog.SliceId = currentSliceId;
            }
            else
            {
                var testCaseNodeDialogViewModel = contextViewModel.ParentViewModel as TestCaseNodeDialogModel;
                if (testCaseNodeDialogViewModel != null)
                {
                    // When Execute calls this method, this branch is never reached. Execute sends
                    // node dialogs without a SliceId straight to SaveNodeDialogAndInitNew.
                    var testCaseNodeDialogModel = SaveNodeDialogAndInitNew(testCaseNodeDialogViewModel, contextViewModel);

                    // Returns null when the new node could not be placed on the diagram. In that
                    // case the IsReadOnly and copy steps below are skipped.
                    return testCaseNodeDialogModel?.SemanticElement;
                }
                else if (contextViewModel.IsCreateVerifyTestCaseRequirementDialog)
                {
                    newTestCaseDialog = ViewModelService.ExecuteOperation(CreateVeryfiedTestCaseServiceId, CreateVeryfiedTestCaseOperationId, contextViewModel, contextViewModel, new List<ViewModel>()) as TestCaseDialogModel;
                    // The flag is set again on the result, so the next save-and-new on the new
                    // dialog takes this same branch.
                    newTestCaseDialog.IsCreateVerifyTestCaseRequirementDialog = true;
                }
                else
                {
                    newTestCaseDialog = contextViewModel.ExecuteSaveAndNewAction<TestCaseDialogModel, TestCaseViewModel>();
                    // The generic save-and-new action produces the new dialog itself, so no static
                    // data is copied from the context.
                    staticDataFromContext = false;
                }
            }

            newTestCaseDialog.IsReadOnly = false;

            if (staticDataFromContext)
            {
                DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newTestCaseDialog);
            }

            return newTestCaseDialog;
        }

        /// <summary>
        /// Saves the context TestcaseNodeDialog and returns a new TestcaseNodeDialog to be displayed
        /// </summary>
        private TestCaseNodeDialogModel SaveNodeDialogAndInitNew(TestCaseNodeDialogModel contextViewModel, TestCaseDialogModel testCaseDialog)
        {
            // The node dialog's parent is passed to both operations as an extra owner whenever it
            // is not null.
            var additionalOwnerViewModels = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                additionalOwnerViewModels.Add(contextViewModel.ParentViewModel);
            }

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;

            TestCaseNodeDialogModel dialogModel;
            // The lane-aware diagram operation needs both a lane and a diagram parent. With either
            // one missing, the generic node save-and-new is used.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                dialogModel = ViewModelService.ExecuteOperation(RequirementsDiagramModelServiceId, RequirementsDiagramInsertNodeWithReferencesAndInitOperationId,
                    diagram, new List<ViewModel>() { contextViewModel, contextViewModel.ContainerDiagramLane }, additionalOwnerViewModels) as TestCaseNodeDialogModel;
            }
            else
            {
                dialogModel = contextViewModel.ExecuteSaveAndNewAction<TestCaseNodeDialogModel, TestCaseNodeViewModel>(additionalOwnerViewModels);
            }

            dialogModel.CopyNodeDialogProperties(contextViewModel);
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;
            // The semantic element of the new node dialog is made editable before the placement
            // check.
            dialogModel.SemanticElement.IsReadOnly = false;
            if (diagram != null)
            {
                var tmpNodeViewModel = dialogModel.InitNewTempNode<TestCaseNodeViewModel>(diagram.EntityId, diagram);
                // Takes the first lane among the regions or lanes that contain the temporary node,
                // or null if it lies outside every lane.
                var containingLane = diagram.GetNodeContainingRegionOrLane(tmpNodeViewModel).OfType<LaneViewModel>().FirstOrDefault();
                // Placement is rejected if the temporary node overlaps the diagram's regions or
                // lands in a different lane than the saved node. Example: if the saved node had no
                // lane and the new node also lies in no lane, null equals null and placement goes
                // ahead.
                if (!tmpNodeViewModel.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList())
                    || containingLane != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    // Returning null tells the callers to close the view instead of showing a new
                    // dialog.
                    return null;
                }

                dialogModel.ContainerDiagramLane = containingLane;

                // Attaching the temporary node and adding it to the diagram are queued with
                // AsyncDispatch, so they run after this method has returned the dialog model.
                ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNodeViewModel.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNodeViewModel.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    // GetOwnerPropertyName chooses which diagram property the node is added under.
                    diagram.AddNode(tmpNodeViewModel, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNodeViewModel);
                }));
            }

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <inheritdoc />
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            // A dialog with a SliceId, or one whose parent is not a node dialog, goes through
            // SaveDialogAndInitNew and is swapped inside its content control. A node dialog
            // without a slice is handled in the else branch.
            if (contextViewModel.SliceId != null || !(contextViewModel.ParentViewModel is TestCaseNodeDialogModel))
            {
                var dialogModel = SaveDialogAndInitNew(contextViewModel);

                if (dialogModel == null)
                {
                    // A null result comes after the save operation has already run. The old dialog
                    // is marked clean and IsWorking is cleared before its view closes.
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewService.CloseView(contextView);
                    return;
                }

                // The open view is rebound to the new dialog model, renamed and focused, instead
                // of opening a new pane.
                PaneService.ChangeClosableContentControlDataContext(contextView, dialogModel);
                PaneService.UpdatePaneName(contextViewModel, dialogModel);
                PaneService.FocusFirstElement(dialogModel);

                ViewService.AsyncDispatch(new Action(() =>
                {
                    // The new dialog's dirty flag is cleared through a dispatched action rather
                    // than inline, so it is reset after the swap above.
                    dialogModel.IsDirty = false;
                }), null);

                // The old dialog model is removed from the factory only after the view has been
                // switched to the new model.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
            else
            {
                var parentNodeDialog = (TestCaseNodeDialogModel)contextViewModel.ParentViewModel;

                var dialogModel = SaveNodeDialogAndInitNew(parentNodeDialog, contextViewModel);

                if (dialogModel == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewService.CloseView(contextView);
                    return;
                }

                // For node dialogs, the parent node dialog's window gets the new node dialog as
                // its data context, not the content control.
                PaneService.ChangeWindowDataContext(parentNodeDialog, dialogModel);
                PaneService.UpdatePaneName(contextViewModel, dialogModel);
                PaneService.FocusFirstElement(dialogModel);
            }
        }

        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            // Matches the exact runtime type name, so derived window types fall through to the
            // default. Requirements and use-case diagram windows use "AdditionalNodes", and every
            // other diagram uses "AdditionalChildren".
            switch (contextViewModel.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return "AdditionalNodes";
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
                    return "AdditionalNodes";
                default:
                    return "AdditionalChildren";
            }
        }

        #region *** IAsyncViewModelCommand implementation ***
        /// <inheritdoc />
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute runs on a task from Task.Factory.StartNew, so BeginExecute returns
            // immediately.
            var beginExecute = Task.Factory.StartNew(() => { Execute((TestCaseDialogModel)contextViewModel, contextView); });
            beginExecute.ContinueWith(c =>
            {
                // The continuation runs whether or not the task faulted. Each inner exception of
                // the AggregateException is reported to ErrorProvider separately.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                // IsWorking is cleared on every completion, including after Execute's own early
                // reset on the close path.
                IsWorking = false;
            });
        }
        #endregion
    }
}
