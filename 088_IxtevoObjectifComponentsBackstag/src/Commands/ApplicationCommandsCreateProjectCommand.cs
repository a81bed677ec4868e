/*
 * Opens the project-creation form inside the backstage area when invoked on the application view
 * model. Execute asks the service named by ModelServiceId to run OperationId, checks that a
 * project may be created, preselects the organization and makes the form the backstage content.
 * IsVisible limits the command to database or organization administrators.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// The attributes bind the command to the application view model by its full type name, require
	/// Create access and give it position value 300.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel")]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
	[CommandPosition(300)]
	public class ApplicationCommandsCreateProjectCommand : ProceedToNextViewCmd<ViewModel, CreateProjectViewModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The wait cursor is set before the server round trip and is reset in both branches
			// below, so every path that returns normally clears it.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));
			// The context view model is passed as the operation context and also as the only item
			// in the list. The 'as' cast yields null for an unexpected result type, and the check
			// below treats that like a missing result.
			CreateProjectViewModel createProjectViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new List<ViewModel>
			{
				contextViewModel
			}) as CreateProjectViewModel;
			// If the model is missing or creation is not allowed, the wait cursor is reset
			// without showing the view.
			if (createProjectViewModel != null && CreateProjectOrOrganizationDialogExtension.AssertCanCreateProject(createProjectViewModel, associatedOperationsShown: false))
			{
				// Preselection happens before the model becomes backstage content, so the form
				// opens with SelectedOrganizationId already chosen and expanded.
				CreateProjectOrOrganizationDialogExtension.PreselectAndExpandOrganization(createProjectViewModel.Organizations, createProjectViewModel.SelectedOrganizationId);
				ApplicationService.Backstage.BackstageContent = createProjectViewModel;
				ViewModelService.CursorService.ResetOverrideCursor();
			}
			else
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		private bool GetExecuteAsync(ApplicationViewModel model)
		{
			return false;
		}

		/// <summary>
		/// These two identifiers together name the server operation that Execute calls.
		/// </summary>
		protected string OperationId => "GetCreateProjectDialog";

		protected string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

		public override bool IsVisible(ViewModel contextViewModel)
		{
			// The admin flag is read only when there is both a context and an application
			// instance; otherwise the command is hidden.
			if (contextViewModel != null && ApplicationService.Instance != null)
			{
				return ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
			}
			return false;
		}
	}
}
