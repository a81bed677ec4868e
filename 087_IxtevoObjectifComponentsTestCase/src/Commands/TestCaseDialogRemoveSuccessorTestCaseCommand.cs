/*
 * Removes the selected successor from a test case dialog. Before removing it, the command records
 * the successor's test case id, flagged as not a predecessor, in the dialog's list of test cases
 * from deleted control flows.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(4300)]
    [CommandRequiredAccessRight()]
    public class TestCaseDialogRemoveSuccessorTestCaseCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedSuccessorTestCase != null)
            {
                // Add to testCasesFromDeletedControlFlows
                var newRemovedControlFlows = contextViewModel.CreateItemInTestCasesFromDeletedControlFlows(true);
                newRemovedControlFlows.TestCaseId = contextViewModel.SelectedSuccessorTestCase.SuccessorTestCaseId;
                // This false value tells successor removals apart from predecessor removals in the
                // shared deleted-control-flow list.
                newRemovedControlFlows.IsPredecessorTestCase = false;
                contextViewModel.RemoveItemFromSuccessorTestCases(contextViewModel.SelectedSuccessorTestCase);
            }
            // The flag is set even when no successor was selected.
            contextViewModel.HasRemoveSuccessorTestCase = true;
        }

        /// <summary>
        /// CanExecute adds no check that a successor is selected, and Execute handles a null
        /// selection itself.
        /// </summary>
        public override bool CanExecute(TestCaseDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
    }
}
