/*
 * Handles moving test cases onto another test case by offering a dialog to add them as
 * predecessors or successors through a control-flow relationship. CanHandleDrop accepts a drop
 * only when it is a Move, it lands On a TestCaseViewModel, and the dragged items include at least
 * one test case. CreateDialogForDropOn lists only the operations whose relationship can be created
 * for every dragged test case. ProcessDialogResultOfDropOn runs the chosen operation on the
 * drag-drop service and then removes the handled test cases from the remaining drag list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestCaseDropWithDialogExtension : ViewModelDropWithDialogExtension<ViewModel>
    {
        private const string TestCaseDropService = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";
        private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private const string TestCaseViewTypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel";
        private const string AddSuccessorTestCase = "AddSuccessorTestCase";
        private const string AddPredecessorTestCase = "AddPredecessorTestCase";

        private const string SelectDropOperationDialogAddSuccessorTestCase = "SelectDropOperation_AddSuccessorTestCase";
        private const string SelectDropOperationDialogAddPredecessorTestCase = "SelectDropOperation_AddPredecessorTestCase";

        /// <summary>
        /// Returns int.MaxValue, the highest possible int value, as this extension's priority.
        /// </summary>
        public override int Priority
        {
            get { return int.MaxValue; }
        }

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return dropType == DragDropType.Move
                   && dragDropPosition == DragDropLocation.On
                   && CanHandleTargetViewModel(targetViewModel)
                   && CanHandleDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// The cast is non-null here because CanHandleDrop only accepts TestCaseViewModel targets.
        /// Each dialog entry is identified by its Name and is matched again by that name in
        /// ProcessDialogResultOfDropOn.
        /// </summary>
        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dragDropType, long initialDragViewModelsCount)
        {
            var selectDialog = new SelectDropOperationDialogModel();
            selectDialog.InitNew(null);

            var testCaseViewModel = targetViewModel as TestCaseViewModel;
            var testCaseName = testCaseViewModel.Name;

            var testCaseViewModels = GetTestCaseViewModels(remainingDragViewModels);
            if (CanExecuteAddPredecessorTestCase(targetViewModel, testCaseViewModels))
            {
                var addPredAssignment = selectDialog.CreateItemInDropOperations(true);
                addPredAssignment.Name = SelectDropOperationDialogAddPredecessorTestCase;
                // The localized tooltip names the target test case when it has a name. Otherwise
                // the generic tooltip text is used.
                addPredAssignment.Description = String.IsNullOrEmpty(testCaseName)
                                                          ? CoreComponent.CoreViewServices.LocalizationService.Localize("SelectDropOperation_AddPredecessorTestCase_Tooltip")
                                                          : String.Format(CoreComponent.CoreViewServices.LocalizationService.Localize("SelectDropOperation_AddPredecessorTestCase_Tooltip_WithName"), testCaseName);
            }

            if (CanExecuteAddSuccessorTestCase(targetViewModel, testCaseViewModels))
            {
                var addSuccAssignment = selectDialog.CreateItemInDropOperations(true);
                addSuccAssignment.Name = SelectDropOperationDialogAddSuccessorTestCase;
                addSuccAssignment.Description = String.IsNullOrEmpty(testCaseName)
                                                          ? CoreComponent.CoreViewServices.LocalizationService.Localize("SelectDropOperation_AddSuccessorTestCase_Tooltip")
                                                          : String.Format(CoreComponent.CoreViewServices.LocalizationService.Localize("SelectDropOperation_AddSuccessorTestCase_Tooltip_WithName"), testCaseName);
            }

            return selectDialog;
        }

        /// <summary>
        /// Returns without doing anything if the dialog is not a SelectDropOperationDialogModel or
        /// if no operation was selected.
        /// </summary>
        public override void ProcessDialogResultOfDropOn(ViewModel selectDialogModel,
                                                          ViewModel targetViewModel,
                                                          ref List<ViewModel> remainingDragViewModels,
                                                          DragDropType dropType)
        {
            var sd = selectDialogModel as SelectDropOperationDialogModel;
            if (sd == null || sd.SelectedDropOperation == null)
            {
                return;
            }

            var testCaseViewModels = GetTestCaseViewModels(remainingDragViewModels);
            // The target is passed twice: once as the operation's target and once wrapped in a
            // single-element list.
            var targetVM = new List<ViewModel> { targetViewModel };

            try
            {
                // A wait cursor is forced for the duration of the operation, and the finally block
                // always resets it, including on the early returns below.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                if (sd.SelectedDropOperation.Name == SelectDropOperationDialogAddPredecessorTestCase)
                {
                    // If any dragged item is not a test case, for example 3 dragged items of which
                    // 2 are test cases, the operation is skipped. Nothing is then removed from the
                    // drag list either.
                    if (remainingDragViewModels.Count > testCaseViewModels.Count)
                        return;
                    ViewModelService.ExecuteOperation(TestCaseDropService, AddPredecessorTestCase, targetViewModel, testCaseViewModels, targetVM);
                }
                // This check is a separate if rather than else-if, but only one of the two names
                // can equal the selected operation's name.
                if (sd.SelectedDropOperation.Name == SelectDropOperationDialogAddSuccessorTestCase)
                {
                    if (remainingDragViewModels.Count > testCaseViewModels.Count)
                        return;
                    ViewModelService.ExecuteOperation(TestCaseDropService, AddSuccessorTestCase, targetViewModel, testCaseViewModels, targetVM);
                }

                RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Removes every test case view model from the list in place and leaves any other dragged
        /// items for other handlers.
        /// </summary>
        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            remainingDragViewModels.RemoveAll(GetTestCaseViewModels(remainingDragViewModels).Contains);
        }

        protected virtual bool CanHandleDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            return GetTestCaseViewModels(remainingDragViewModels).Any();
        }

        protected virtual bool CanHandleTargetViewModel(ViewModel viewModel)
        {
            return viewModel is TestCaseViewModel;
        }

        internal static bool IsTestCase(ViewModel viewModel)
        {
            // A view model counts as a test case when it has an entity id whose type id equals the
            // test case entity type name. Entries without an entity id are excluded.
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == TestCaseEntityName;
        }

        /// <summary>
        /// Uses the same test as IsTestCase. It returns a new list, so later changes to the source
        /// list do not affect it.
        /// </summary>
        internal static IList<ViewModel> GetTestCaseViewModels(IEnumerable<ViewModel> viewModels)
        {
            var filteredViewModels = viewModels.Where(vm => vm.EntityId != null && vm.EntityId.EntityTypeId == TestCaseEntityName)
                                               .ToList();

            return filteredViewModels;
        }

        public override bool CanExecuteWithContextDialog(List<ViewModel> remainingDragViewModels)
        {
            return base.CanExecuteWithContextDialog(remainingDragViewModels);
        }

        /// <summary>
        /// Successor means the target is the source of the relationship and each dragged test case
        /// is its target. The result is true only if every dragged item allows that, and true for
        /// an empty list.
        /// </summary>
        public static bool CanExecuteAddSuccessorTestCase(ViewModel targetViewModel, IList<ViewModel> testCaseViewModels)
        {
            const string controlFlowRelatonShiop = "TestCaseControlFlow";
            return testCaseViewModels.All(tc => DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, tc.EntityId, controlFlowRelatonShiop, true));
        }

        /// <summary>
        /// Predecessor reverses the direction: each dragged test case is the source and the target
        /// test case is the relationship target.
        /// </summary>
        public static bool CanExecuteAddPredecessorTestCase(ViewModel targetViewModel, IList<ViewModel> testCaseViewModels)
        {
            const string controlFlowRelatonShiop = "TestCaseControlFlow";
            return testCaseViewModels.All(tc => DragDropElementExtensions.CanCreateRelationship(tc.EntityId, targetViewModel.EntityId, controlFlowRelatonShiop, true));
        }
    }
}
