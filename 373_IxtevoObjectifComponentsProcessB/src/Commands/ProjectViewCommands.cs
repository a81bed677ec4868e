/*
 * Two menu commands, one for the project view and one for the organization view, each ask
 * ViewModelService for a process browser view model with the clicked view model as context and
 * open it in a browser pane. Each is enabled only while the context's entity is the active project
 * or the active organization. The two differ only in the target view model type and in which
 * WorkspaceService check gates them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.Commands
{
	/// <summary>
	/// Zeigt den Prozessbrowser für diese Projektansicht an.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
	[CommandPosition(100)]
	[WorkspaceMenuCommand("SettingsGroup", 10)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ProjectViewCommandsShowProcessViewCommand: ProceedToNextViewCmd<ViewModel, ProcessViewModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The context view model is handed to the query, so the new process view model is
			// requested for that project's entity.
			var nextViewModel = ViewModelService.QueryViewModel<ProcessViewModel>(
				contextViewModel, QueryBehaviour.CreateNew, null);

			WpfViewService.PaneService.OpenBrowserPane(nextViewModel, false);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// A null context disables the command before EntityId is read.
			if (contextViewModel == null)
				return false;

			// Enabled only while the context's entity is the workspace's active project.
			return WorkspaceService.IsActiveProject(contextViewModel.EntityId);
		}
	}


	/// <summary>
	/// Organization counterpart: the CommandContext string binds it to the workspace organization
	/// view model, and it opens OrganizationProcessViewModel instead of ProcessViewModel.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel")]
	[CommandPosition(100)]
	[WorkspaceMenuCommand("SettingsGroup", 10)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationViewCommandsShowProcessViewCommand : ProceedToNextViewCmd<ViewModel, OrganizationProcessViewModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			var nextViewModel = ViewModelService.QueryViewModel<OrganizationProcessViewModel>(
				contextViewModel, QueryBehaviour.CreateNew, null);

			WpfViewService.PaneService.OpenBrowserPane(nextViewModel, false);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

			// Enabled only while the context's entity is the active organization.
			return WorkspaceService.IsActiveOrganization(contextViewModel.EntityId);
		}
	}
}
