/*
 * Opens the organization-creation dialog from the create menu. Execute sets a wait cursor and
 * calls QueryViewModelToProceed, which fetches the dialog model from the organization service,
 * checks that creation is allowed, preselects the organization and caches the model. Execute then
 * shows the model as a modal dialog. IsVisible limits the command to database or organization
 * administrators.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(0)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
	public class CreateMenuViewCreateOrganizationCommand : ProceedToNextViewCmd<CreateMenuViewModel, CreateOrganizationViewModel>
	{
		/// <summary>
		/// This service name and the operation name below are passed together to ExecuteOperation.
		/// </summary>
		private const string CreateOrganizationService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService";

		private const string GetCreateOrganizationDialog = "GetCreateOrganizationDialog";

		public override void Execute(CreateMenuViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			CreateOrganizationViewModel createOrganizationViewModel = QueryViewModelToProceed(contextViewModel);
			// A null result means the service returned nothing or creation was refused, so no
			// dialog is shown.
			if (createOrganizationViewModel != null)
			{
				ViewModelService.CursorService.ResetOverrideCursor();
				ViewModelService.ViewService.ShowDialog(createOrganizationViewModel, contextView);
			}
		}

		public override CreateOrganizationViewModel QueryViewModelToProceed(CreateMenuViewModel contextViewModel)
		{
			// Both extra arguments to ExecuteOperation are empty sequences.
			IEnumerable<ViewModel> enumerable = Enumerable.Empty<ViewModel>();
			IEnumerable<ViewModel> enumerable2 = Enumerable.Empty<ViewModel>();
			// A direct cast is used, so a result of another non-null type throws
			// InvalidCastException instead of becoming null.
			CreateOrganizationViewModel dialogQueryResult = (CreateOrganizationViewModel)ViewModelService.ExecuteOperation(CreateOrganizationService, GetCreateOrganizationDialog, contextViewModel, enumerable, enumerable2);
			// The model is cached only when organization creation is allowed. When it is not
			// allowed, null is returned and Execute shows nothing.
			if (dialogQueryResult != null && CreateProjectOrOrganizationDialogExtension.AssertCanCreateOrganization(dialogQueryResult, true, true))
			{
				// The organization is preselected before the model is cached, so the cached
				// instance already carries the selection.
				CreateProjectOrOrganizationDialogExtension.PreselectAndExpandOrganization(dialogQueryResult.Organizations, dialogQueryResult.SelectedOrganizationId);
				ViewModelCache.CacheViewModel(dialogQueryResult);
			}
			else if (dialogQueryResult != null)
			{
				return null;
			}
			// Returns the cached model when the checks pass, or null when the service itself
			// returned null.
			return dialogQueryResult;
		}

		/// <summary>
		/// Depth-first pre-order search. Each organization is compared with Equals before its
		/// ChildOrganizations are searched recursively, so the first match wins. For roots A
		/// (children A1, A2) and B, the order is A, A1, A2, B.
		/// </summary>
		private static ViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations, EntityId organizationId)
		{
			foreach (OrganizationViewModel organization in organizations)
			{
				if (organization.EntityId.Equals(organizationId))
				{
					return organization;
				}
				ViewModel viewModel = FindOrganization(organization.ChildOrganizations, organizationId);
				if (viewModel != null)
				{
					return viewModel;
				}
			}
			return null;
		}

		public override bool IsVisible(CreateMenuViewModel contextViewModel)
		{
			// The admin flag is read only when there is a context and an application instance;
			// otherwise the command is hidden.
			if (contextViewModel != null && ApplicationService.Instance != null)
			{
				return ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
			}
			return false;
		}
	}
}
