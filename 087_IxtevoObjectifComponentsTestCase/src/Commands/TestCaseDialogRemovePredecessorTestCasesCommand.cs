/*
 * Removes the selected predecessor from a test case dialog. Before removing it, the command
 * records the predecessor's test case id, flagged as a predecessor, in the dialog's list of test
 * cases from deleted control flows.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(4500)]
    [CommandRequiredAccessRight()]
    public class TestCaseDialogRemovePredecessorTestCasesCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedPredecessorTestCase != null)
            {
                // Add to testCasesFromDeletedControlFlows
                var newRemovedControlFlows = contextViewModel.CreateItemInTestCasesFromDeletedControlFlows(true);
                // The id is read from the selected item before the item is removed below.
                newRemovedControlFlows.TestCaseId = contextViewModel.SelectedPredecessorTestCase.PredecessorTestCaseId;
                newRemovedControlFlows.IsPredecessorTestCase = true;
                contextViewModel.RemoveItemFromPredecessorTestCases(contextViewModel.SelectedPredecessorTestCase);
            }
            // The flag is set even when nothing was selected and nothing was removed.
            contextViewModel.HasRemovePredecessorTestCase = true;
        }
    }
}
