/*
 * Delete command for a single step of the test case dialog that closes the gap its removal leaves
 * in the step positions.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// The four overrides only delegate to DeleteViewCmd, so confirmation text, availability and
    /// async behaviour come from the base class.
    /// </summary>
    [CommandPosition(600)]
    public class TestCaseDialogTestCaseStepViewDeleteCommand : DeleteViewCmd<TestCaseDialogTestCaseStepViewModel>
    {
        protected override bool GetExecuteAsync(TestCaseDialogTestCaseStepViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(TestCaseDialogTestCaseStepViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(TestCaseDialogTestCaseStepViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmCaption(contextViewModel, contextView);
        }

        protected override string GetConfirmQuestion(TestCaseDialogTestCaseStepViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmQuestion(contextViewModel, contextView);
        }

        public override void Execute(TestCaseDialogTestCaseStepViewModel contextViewModel, object contextView)
        {
            // A step whose parent is not a TestCaseDialogModel is left untouched and not removed.
            if (contextViewModel.ParentViewModel is TestCaseDialogModel parentViewModel)
            {
                long deletedPosition = contextViewModel.Position;
                // Steps already marked IsDeleted are skipped, so their positions do not shift. For
                // example, deleting position 2 of steps 1 to 4 moves 3 to 2 and 4 to 3. Positions
                // are adjusted before RemoveItemFromTestCaseSteps is called.
                foreach (TestCaseDialogTestCaseStepViewModel step in parentViewModel.TestCaseSteps
                    .Where(s => !s.IsDeleted && s.Position > deletedPosition))
                {
                    step.Position--;
                }

                parentViewModel.RemoveItemFromTestCaseSteps(contextViewModel);
            }
        }
    }
}
