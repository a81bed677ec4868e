/*
 * Removes the dialog's selected requirement relationship. CanExecute stays false while nothing is
 * selected, and Execute checks again so a call without a selection changes nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class TestCaseDialogRemoveRequirementCommand : ViewModelCommand<TestCaseDialogModel>
	{
		public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedRequirement != null)
			{
				contextViewModel.RemoveItemFromTestCaseVerifyReqRshps(contextViewModel.SelectedRequirement);
			}
		}

		public override bool CanExecute(TestCaseDialogModel contextViewModel)
		{
			return base.CanExecute(contextViewModel) && contextViewModel.SelectedRequirement != null;
		}
	}
}
