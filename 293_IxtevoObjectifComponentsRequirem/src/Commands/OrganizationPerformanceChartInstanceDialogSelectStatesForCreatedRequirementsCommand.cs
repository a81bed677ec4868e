/*
 * Lets the user choose which requirement states count as created for an organization performance
 * chart. The choice is kept on the dialog model as a comma-separated list of state names. Execute
 * returns early without an active organization. QueryDialog builds the selection view model and
 * checks the states already named, and the dialog is then shown. ProcessSelection rewrites the
 * string only after the dialog reports success.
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
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class OrganizationPerformanceChartInstanceDialogSelectStatesForCreatedRequirementsCommand : ViewModelCommand<OrganizationPerformanceChartInstanceDialogModel>
	{
		public override void Execute(OrganizationPerformanceChartInstanceDialogModel contextViewModel, object contextView)
		{
			if(WorkspaceService.GetActiveOrganization() == null)
			{
				return;
			}

			var selectDialogModel = QueryDialog(contextViewModel);

			if (selectDialogModel == null)
			{
				return;
			}

			// A false result, such as a cancelled dialog, leaves StatesForCreatedRequirements
			// unchanged.
			bool selectionDone = ViewModelService.ViewService.ShowDialog(selectDialogModel, contextView);
			if (selectionDone)
			{
				ProcessSelection(contextViewModel, selectDialogModel);
			}
		}

		public SelectRequirementStatesViewModel QueryDialog(OrganizationPerformanceChartInstanceDialogModel contextViewModel)
		{
			var selectDialogModel = ViewModelService.QueryViewModel<SelectRequirementStatesViewModel>(WorkspaceService.GetActiveOrganization());

			// A null, empty or whitespace-only string selects nothing. Otherwise names are matched
			// exactly after splitting on commas, so "Draft,Approved" checks states named Draft and
			// Approved.
			var selectedRequirementStates = string.IsNullOrWhiteSpace(contextViewModel.StatesForCreatedRequirements) ? new System.Collections.Generic.List<string>() :
				contextViewModel.StatesForCreatedRequirements.Split(',').ToList();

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
				contextViewModel.StatesForCreatedRequirements = "";
				return;
			} // else
			// The stored order comes from RequirementStates, and duplicate names in the old string
			// collapse to one entry when states are written back.
			contextViewModel.StatesForCreatedRequirements = string.Join(",", selectedStatesNames);
		}
	}
}
