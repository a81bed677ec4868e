/*
 * Clears the shared output provider when the command runs on the output view; it uses neither the
 * view model nor the view argument.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(0)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class OutputViewClearCommand : ViewModelCommand<OutputViewModel>
	{
		public override void Execute(OutputViewModel contextViewModel, object contextView)
		{
			OutputProvider.Instance.Clear();
		}
	}
}
