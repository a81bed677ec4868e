/*
 * Grants state access rights to users or project groups picked in a selection dialog. The dialog
 * is filled by the browser service operation QueryBrowserForSelectProjectGroupOrUsers, with
 * filters built from the users and groups already granted. It may start with a default user. The
 * chosen elements are added as rights on the state access dialog model, and the command itself
 * needs no access right.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the StateAccessRightDialogGrantPermissionsCommand.</summary>
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class StateAccessRightDialogGrantPermissionsCommand : SelectFromDialogAndProcessCmd<StateAccessRightDialogModel, SelectProjectGroupOrUsersDialogModel>
		{
		/// <see cref="ExecuteWithDialogCmd{T, T2}.ModelServiceId"/>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <see cref="ExecuteWithDialogCmd{T, T2}.OperationId"/>
		protected override string OperationId => "QueryBrowserForSelectProjectGroupOrUsers";

		/// <see cref="SelectFromDialogAndProcessCmd{T,T2}.ProcessSelection(T,T2)"/>
		public override IEnumerable<ViewModel> ProcessSelection(StateAccessRightDialogModel contextViewModel,
			SelectProjectGroupOrUsersDialogModel dialogModel)
		{
			// An empty selection leaves the rights unchanged.
			if (!dialogModel.SelectedElements.Any())
			{
				return null;
			}

			// The selection is copied into a list before it is handed to the model.
			var selectedVms = dialogModel.SelectedElements.ToList();

			// The rights are changed directly on the context model, with true passed through as
			// the second argument.
			contextViewModel.AddRightsForSelectedItems(selectedVms, true);

			// Both paths return null, so the base class receives no view models from this method.
			return null;
		}

		/// <see cref="SelectFromDialogAndProcessCmd{T,T2}.SetupDialog"/>
		protected override void SetupDialog(StateAccessRightDialogModel contextViewModel,
			SelectProjectGroupOrUsersDialogModel dialogModel)
		{
			// If any granted permission has neither a group id nor a user id, no default user is
			// preset.
			if (contextViewModel.GrantedPermissions.Any(gp => gp.ProjectGroupId == null && gp.ProjectUserId == null))
			{
				return;
			}
			// Otherwise the dialog starts with its default user.
			dialogModel.InitDefaultUser();
		}

		/// <see cref="SelectFromDialogAndProcessCmd{T, T2}.GetFilters"/>
		protected override IEnumerable<Filter> GetFilters(StateAccessRightDialogModel contextViewModel)
		{
			// Filters for the browser query are collected here.
			var result = new List<Filter>();

			// Ids of users who already hold a permission. For example, two granted users give a
			// two-id list for the ProjectUser filter.
			var grantedPermissionsUsers = contextViewModel.GrantedPermissions.Where(gp => gp.ProjectUserId != null).Select(gp => gp.ProjectUserId.Id).ToList();
			result.AddElementHasIdsFilter(grantedPermissionsUsers, "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "ProjectUsers");

			// Same for groups. Grants that name only a user are skipped here.
			var grantedPermissionsGroups = contextViewModel.GrantedPermissions.Where(gp => gp.ProjectGroupId != null).Select(gp => gp.ProjectGroupId.Id).ToList();
			result.AddElementHasIdsFilter(grantedPermissionsGroups, "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", "ProjectGroups");

			// Both filter calls are made, even when an id list is empty.
			return result;
		}
	}
}
