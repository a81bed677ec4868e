/*
 * Creates a project inside a value stream for database or organization administrators.
 * QueryViewModelToProceed asks the create project service for a CreateProjectViewModel and stops
 * with null when none comes back or creation is not allowed. Otherwise it presets the view from
 * the value stream and wraps it in a cached dialog model. Execute resets the busy cursor set
 * during the query and shows the dialog only when a model was returned.
 */
using ContextMenuConfiguration = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Delete)]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
	public class ValueStreamsViewValueStreamViewCreateProjectCommand : ProceedToNextViewCmd<ValueStreamsViewValueStreamViewModel, GeneralCreateProjectDialogModel>
	{
		protected string OperationId => "GetCreateProjectDialog";
		protected string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

		public GeneralCreateProjectDialogModel QueryViewModelToProceed(
			RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			var dialogModel = new GeneralCreateProjectDialogModel();
			dialogModel.InitNew();
			RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy,
				typeof(CreateProjectViewModel));
			var createProjectView =
				RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new List<RiaFramework.RiaViewModel.ViewModel>{contextViewModel}) as CreateProjectViewModel;
			// Returning here leaves the busy cursor override to Execute, which resets it on a null
			// result too.
			if (createProjectView == null || !createProjectView.AssertCanCreateProject(true, true))
			{
				return null;
			}
			var contextVM = contextViewModel as ValueStreamsViewValueStreamViewModel;
			// Expands the organization tree at the id already selected on the view.
			createProjectView.Organizations.PreselectAndExpandOrganization(createProjectView
				.SelectedOrganizationId);
			// The project takes the value stream's name, may not be created as a template, and
			// carries the value stream's entity and instance ids.
			createProjectView.Name = contextVM.Name;
			createProjectView.AllowCreateAsTemplate = false;
			createProjectView.ContainerValueStreamId = contextVM.EntityId;
			createProjectView.CloseDialogAfterCreate = true;
			createProjectView.IsValueStreamProjectCreation = true;
			createProjectView.ContainerValueStreamInstanceId = contextVM?.InstanceId;
			dialogModel.CreateProjectView = createProjectView;
			RiaFramework.RiaViewModel.ViewModelCache.CacheViewModel(createProjectView);
			RiaFramework.RiaViewModel.ViewModelCache.CacheViewModel(dialogModel);
			return dialogModel;
		}

		public override void Execute(ValueStreamsViewValueStreamViewModel contextViewModel, object contextView)
		{
			var viewModel = QueryViewModelToProceed(contextViewModel);
			// The reset happens right after the query, before the null check, so the cursor is
			// released on every return path of QueryViewModelToProceed.
			RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();

			if (viewModel == null)
			{
				return;
			}

			RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(viewModel, contextView);
		}

		/// <summary>
		/// Depth-first search: each organization is compared with the id before its
		/// ChildOrganizations are searched, and the first match is returned, or null when none
		/// matches. Example: for roots A (children B, C) and D, the order is A, B, C, D.
		/// </summary>
		private OrganizationViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations,
			RiaFramework.RiaViewData.EntityId organizationId)
		{
			foreach (var orga in organizations)
			{
				if (orga.EntityId.Equals(organizationId))
				{
					return orga;
				}

				var child = FindOrganization(orga.ChildOrganizations, organizationId);
				if (child != null)
				{
					return child;
				}
			}

			return null;
		}
		
		/// <inheritdoc />
		public override bool CanExecute(ValueStreamsViewValueStreamViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}
			
			// Requires an application service instance and an active user who is a database or
			// organization administrator.
			if (ApplicationService.Instance == null || !ApplicationService.IsActiveUserDatabaseOrOrgAdmin)
			{
				return false;
			}

			// The context menu service makes the final decision from the project type named in
			// this class's CommandCreatingTypes attribute.
			return ContextMenuConfiguration.ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute.GetFromObject(this));
		}
	}
}
