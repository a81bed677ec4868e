/*
 * Assigns users to the cost center selected in the cost centers view. QueryDialog builds a user
 * chooser from the service's "InitializeAvailableUserDialog" operation, given the selected cost
 * center and its current resources, and hides two columns. ProcessSelection trims the chooser to
 * the checked users and sends it to the "AssignUsers" operation for that cost center while a wait
 * cursor is shown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(300)]
	public class CostCentersViewCreateCostCenterResourceCommand : SelectFromDialogAndProcessCmd<CostCentersViewModel, ChooseUserDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";
		protected override string OperationId => "AssignUsers";
		public override ChooseUserDialogModel QueryDialog(CostCentersViewModel contextViewModel)
		{
			ViewModel selectedViewModel = contextViewModel.SelectedItem;

			// With nothing selected in the view, no dialog is built and null is returned.
			if (selectedViewModel == null)
				return null;

			var selectedCostCenter = selectedViewModel as CostCenterViewModel;
			
			// init dialog
			ChooseUserDialogModel dialog = ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, "InitializeAvailableUserDialog", selectedCostCenter, selectedCostCenter.CostCenterResources) as ChooseUserDialogModel;
			dialog.HideIsAdministratorColumn = true;
			dialog.HideParentOrganizationNameColumn = true;
			
			return dialog;
		}
		/// <summary>
		/// If no user is checked, nothing is removed and no operation runs. Otherwise every
		/// unchecked user is removed from the dialog model, so that AssignUsers receives only the
		/// checked ones. For example, five listed users with two checked leave two.
		/// </summary>
		public override IEnumerable<ViewModel> ProcessSelection(CostCentersViewModel contextViewModel, ChooseUserDialogModel dialogModel)
		{
			//return if no user was selected from the list in the ChooseUserDialog
			if (!dialogModel.AvailableUsers.Any(c => c.IsSelected))
				return Enumerable.Empty<ViewModel>();

			//if not selected -> delete all AvailableDatabaseUsers from list
			foreach (var user in dialogModel.AvailableUsers.Where(c => c.IsSelected == false).ToList())
				dialogModel.RemoveItemFromAvailableUsers(user);

			// The finally block resets the cursor on every exit, including the early return when
			// the selection is not a cost center and any exception from the operation.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CostCentersViewModel));

				//get costcenter view model
				if (!(contextViewModel.SelectedItem is CostCenterViewModel costCenter))
					return Enumerable.Empty<ViewModel>();

				//assign selected user to costcenter
				ViewModelService.ExecuteOperation(ModelServiceId, OperationId, costCenter, dialogModel);

				// The result is always empty, so no view models are handed back from this step.
				return Enumerable.Empty<ViewModel>();
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}

		}

		public override void Execute(CostCentersViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
