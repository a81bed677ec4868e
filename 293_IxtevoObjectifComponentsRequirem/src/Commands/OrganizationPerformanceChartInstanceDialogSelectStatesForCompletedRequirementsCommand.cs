/*
 * Lets the user pick which requirement states count as completed for an organization performance
 * chart. The choice is stored on the dialog model as one comma-separated string of state names.
 * Execute needs an active organization, builds a state selection view model with the current names
 * pre-checked, and shows it as a dialog. Only when the dialog returns true are the checked names
 * written back; otherwise the stored string is untouched.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Opens a popup with requirement states to select
	/// </summary>
	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class OrganizationPerformanceChartInstanceDialogSelectStatesForCompletedRequirementsCommand : ViewModelCommand<OrganizationPerformanceChartInstanceDialogModel>
	{
		public override void Execute(OrganizationPerformanceChartInstanceDialogModel contextViewModel, object contextView)
		{
			// The selection view model is queried for the active organization, so without one
			// there is nothing to show.
			if(WorkspaceService.GetActiveOrganization() == null)
			{
				return;
			}

			var selectDialogModel = QueryDialog(contextViewModel);

			if (selectDialogModel == null)
			{
				return;
			}

			bool selectionDone = ViewModelService.ViewService.ShowDialog(selectDialogModel, contextView);
			if (selectionDone)
			{
				ProcessSelection(contextViewModel, selectDialogModel);
			}
		}

		public SelectRequirementStatesViewModel QueryDialog(OrganizationPerformanceChartInstanceDialogModel contextViewModel)
		{
			var selectDialogModel = ViewModelService.QueryViewModel<SelectRequirementStatesViewModel>(WorkspaceService.GetActiveOrganization());

			// Split keeps spaces and case as stored, so "Open,Closed" pre-checks states named
			// exactly Open and Closed, while "Open, Closed" would miss Closed.
			var selectedRequirementStates = string.IsNullOrWhiteSpace(contextViewModel.StatesForCompletedRequirements) ? new System.Collections.Generic.List<string>() :
				contextViewModel.StatesForCompletedRequirements.Split(',').ToList();

			foreach (RequirementStateViewModel state in selectDialogModel.RequirementStates)
			{
				state.IsSelected = selectedRequirementStates.Contains(state.Name);
			}
			return selectDialogModel;
		}

		public void ProcessSelection(OrganizationPerformanceChartInstanceDialogModel contextViewModel, SelectRequirementStatesViewModel selectDialogModel)
		{
			var selectedStatesNames = selectDialogModel.RequirementStates.Where(state => state.IsSelected).Select(state => state.Name);
			if (selectedStatesNames.Count() == 0)
			{
				contextViewModel.StatesForCompletedRequirements = "";
				return;
			} // else
			// Names follow the order of RequirementStates, not the order of the earlier string:
			// checking Closed then Open in a list ordered Open, Closed gives "Open,Closed".
			contextViewModel.StatesForCompletedRequirements = string.Join(",", selectedStatesNames);
		}
	}
}
