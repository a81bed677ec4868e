/*
 * Removes the selected source from the sources view; the command is enabled only while a source is
 * selected, and Execute checks again so a call with no selection does nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(1200)]
	public class CreateTestSetExecutionDialogSourcesViewRemoveSourceCommand : ViewModelCommand<CreateTestSetExecutionDialogSourcesViewModel>
	{
		public override void Execute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedSource == null)
				return;

			contextViewModel.RemoveItemFromTestSetExecutionSources(contextViewModel.SelectedSource);
		}
		
		public override bool CanExecute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
		{
			return contextViewModel.SelectedSource != null;
		}
	}
}
