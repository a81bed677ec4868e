/*
 * Lets the user choose which requirement states count as realized in the cumulative flow diagram
 * dialog. QueryDialog loads the active project's states and adds state names seen in existing data
 * points. It removes names already listed as backlog, testing or development, and preselects the
 * current realized names. Execute shows the dialog and, if it is confirmed, ProcessSelection
 * writes the checked names back as a comma-separated string. Nothing changes when no project is
 * active or the dialog is cancelled.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectRealizedStateNamesCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>
    {
        public override void Execute(CumulativeFlowDiagramDialogModel contextViewModel, Object contextView)
        {
            var selectStatesViewModel = QueryDialog(contextViewModel);
            if (selectStatesViewModel == null) return;

            if (!ViewModelService.ViewService.ShowDialog(selectStatesViewModel, contextView, contextViewModel)) return;

            ProcessSelection(contextViewModel, selectStatesViewModel);
        }

        /// <summary>
        /// When no state is checked, the result is an empty string. This joined form is what
        /// QueryDialog splits again the next time.
        /// </summary>
        public void ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            var selectedStateNames = selectStatesViewModel
                .RequirementStates
                .Where(state => state.IsSelected)
                .Select(state => state.Name);

            contextViewModel.RealizedStateNames = String.Join(",", selectedStateNames);
        }

        /// <summary>
        /// Yields nothing for a null model or a blank string. Otherwise it yields the raw
        /// comma-split pieces, untrimmed and including empty ones, so "A,,B" gives "A", "", "B".
        /// </summary>
        private IEnumerable<String> GetAllStateNamesFromHistory(CumulativeFlowDiagramDialogModel dialogModel)
        {
            if (dialogModel == null || String.IsNullOrWhiteSpace(dialogModel.StateNamesFromExistingDataPoints)) yield break;

            var dataPointStateNames = dialogModel.StateNamesFromExistingDataPoints.Split(',');

            foreach (var stateName in dataPointStateNames) yield return stateName;
        }

        /// <summary>
        /// Returns null when no project is active, and Execute then stops without showing a dialog.
        /// </summary>
        public SelectRequirementStatesFromProjectViewModel QueryDialog(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var project = WorkspaceService.GetActiveProject();
            if (project == null) return null;

            var selectStatesViewModel = ViewModelService.QueryViewModel<SelectRequirementStatesFromProjectViewModel>(project);

            // Each list is split on commas without trimming and matched exactly. For example,
            // "Done, Closed" yields " Closed", which a state named "Closed" does not match.
            var selectedRealizedStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.RealizedStateNames))
            {
                selectedRealizedStateNames = contextViewModel.RealizedStateNames.Split(',').ToList();
            }

            var backlogStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.BacklogStateNames))
            {
                backlogStateNames = contextViewModel.BacklogStateNames.Split(',').ToList();
            }

            var testingStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.TestingStateNames))
            {
                testingStateNames = contextViewModel.TestingStateNames.Split(',').ToList();
            }

            var developmentStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.DevelopmentStateNames))
            {
                developmentStateNames = contextViewModel.DevelopmentStateNames.Split(',').ToList();
            }

            // First: Add all state names from the datapoints.
            var allStateNamesFromHistory = GetAllStateNamesFromHistory(contextViewModel);
            // Adds only names that are absent from the current states. Each name is checked
            // against the list as it stands at that moment.
            foreach (var stateNameFromDataPoint in allStateNamesFromHistory
                .Where(stateNameFromDataPoint => selectStatesViewModel.RequirementStates.All(state => state.Name != stateNameFromDataPoint)))
            {
                var newItem = selectStatesViewModel.CreateItemInRequirementStates(true);

                newItem.Name = stateNameFromDataPoint;
            }

            // Second: Remove all other states from the dialog which are not of type 'RealizedState'.
            foreach (var requirementState in selectStatesViewModel.RequirementStates.ToList())
            {
                // The loop walks a ToList snapshot, so removing items here does not disturb it. A
                // name that belongs to another category is dropped, so it cannot be chosen as
                // realized.
                if (backlogStateNames.Contains(requirementState.Name)
                    || testingStateNames.Contains(requirementState.Name)
                    || developmentStateNames.Contains(requirementState.Name))
                {
                    selectStatesViewModel.RemoveItemFromRequirementStates(requirementState);
                    continue;
                }

                // Example: realized "Done", backlog "New", history "New,Done,Archived", project
                // states New, Active, Done. Archived is added, New is removed, Done is checked,
                // and Active and Archived stay unchecked.
                requirementState.IsSelected = selectedRealizedStateNames.Contains(requirementState.Name);
            }

            return selectStatesViewModel;
        }
    }
}
