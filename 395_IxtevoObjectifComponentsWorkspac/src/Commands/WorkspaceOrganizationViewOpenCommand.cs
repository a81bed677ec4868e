/*
 * Opens the workspace of the invoked organization view model through the workspace service,
 * needing read access and independent of the session context, like the project open command.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class WorkspaceOrganizationViewOpenCommand : ViewModelCommand<WorkspaceOrganizationViewModel>
	{
		public override void Execute(WorkspaceOrganizationViewModel contextViewModel, object contextView)
		{
			WorkspaceService.OpenOrganizationWorkspace(contextViewModel);
		}
	}
}
