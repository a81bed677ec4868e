/*
 * Removes the currently selected associated project user from the test case dialog through the
 * dialog's own remove method. It does nothing when no entry is selected.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(2600)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class TestCaseDialogRemoveAssociatedProjectUserCommand : ViewModelCommand<TestCaseDialogModel>
	{
		public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedAssociatedProjectUser != null)
			{
				contextViewModel.RemoveItemFromAssociatedProjectUsers(contextViewModel.SelectedAssociatedProjectUser);
			}
		}
	}
}
