/*
 * Lets a cost center dialog add users as cost center resources. QueryDialog has the cost center
 * service build a user chooser from the dialog and its current resources. ProcessSelection turns
 * the users ticked in that chooser into new resource entries. The chooser's AvailableUsers list is
 * shared between the two steps, so unselected users are removed from it first, and every user left
 * in it then becomes one resource.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class CostCenterDialogCreateCostCenterResourceCommand : SelectFromDialogAndProcessCmd<CostCenterDialogModel, ChooseUserDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";
		protected override string OperationId => "InitializeAvailableUserDialog";



		/// <summary>
		/// The service operation receives both the context dialog and its existing
		/// CostCenterResources as input to build the chooser.
		/// </summary>
		public override ChooseUserDialogModel QueryDialog(CostCenterDialogModel contextViewModel)
		{
			var dialogModel = ViewModelService.InitViewModelByExecuteOperation(ModelServiceId,
				OperationId,
				contextViewModel,
				contextViewModel.CostCenterResources) as ChooseUserDialogModel;

			dialogModel.HideIsAdministratorColumn = true;
			dialogModel.HideParentOrganizationNameColumn = true;
			return dialogModel;
		}

		public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(
			CostCenterDialogModel contextViewModel, ChooseUserDialogModel dialogModel)
		{
			if (contextViewModel == null)
			{
				throw new ArgumentException(@"contextViewModel is null");
			}

			if (dialogModel == null)
			{
				throw new ArgumentException(@"wrong viewmodel expected ChooseUserDialogModel");
			}

			// Prüfen, ob der Selection User gewählt wurde wenn nicht keine Änderung im CostCenterResources
			if (!dialogModel.AvailableUsers.Any(c => c.IsSelected))
			{
				return Enumerable.Empty<ViewModel>();
			}

			// Die nicht ausgewählten User löschen
			RemoveUnselectedFromAvailableUsers(dialogModel);

			// Removal must happen before creation because CreateCostCenterResources walks the
			// whole AvailableUsers list. For example, with three users and one ticked, two are
			// removed and one resource is created. The busy cursor is reset in finally even if
			// creation throws, and the method yields no view models either way.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(CostCenterDialogModel));
				CreateCostCenterResources(contextViewModel, dialogModel);
				return Enumerable.Empty<ViewModel>();
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		private void CreateCostCenterResources(CostCenterDialogModel contextViewModel, ChooseUserDialogModel dialogModel)
		{
			foreach (var availableUser in dialogModel.AvailableUsers)
			{
				var newCostCenterUser = contextViewModel.CreateItemInCostCenterResources(true);
				newCostCenterUser.DatabaseUserFullName = availableUser.Name;
				newCostCenterUser.UserId = availableUser.EntityId;
			}
		}

		private static void RemoveUnselectedFromAvailableUsers(ChooseUserDialogModel dialogModel)
		{
			// ToList copies the unselected users first, so removing them does not change the
			// sequence being enumerated.
			foreach (var availableUser in dialogModel.AvailableUsers.Where(c => c.IsSelected == false).ToList())
			{
				dialogModel.RemoveItemFromAvailableUsers(availableUser);
			}
		}

		public override void Execute(CostCenterDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
