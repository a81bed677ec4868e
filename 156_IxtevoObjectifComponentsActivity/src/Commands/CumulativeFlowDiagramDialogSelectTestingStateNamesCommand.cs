/*
 * Lets the user choose which requirement states count as testing in the cumulative flow diagram
 * dialog. QueryDialog loads the active project's states and adds names seen in existing data
 * points. It removes names already listed as backlog, development or realized, and preselects the
 * current testing names. Execute shows the dialog and, if it is confirmed, ProcessSelection writes
 * the checked names back to TestingStateNames as a comma-separated string. Without an active
 * project, or when the dialog is cancelled, nothing changes.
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
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectTestingStateNamesCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>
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

            contextViewModel.TestingStateNames = String.Join(",", selectedStateNames);
        }

        /// <summary>
        /// Yields nothing for a null model or a whitespace string. Otherwise it yields every
        /// comma-split piece as is, untrimmed and including empty pieces.
        /// </summary>
        private IEnumerable<String> GetAllStateNamesFromHistory(CumulativeFlowDiagramDialogModel dialogModel)
        {
            if (dialogModel == null || String.IsNullOrWhiteSpace(dialogModel.StateNamesFromExistingDataPoints)) yield break;

            var dataPointStateNames = dialogModel.StateNamesFromExistingDataPoints.Split(',');

            foreach (var stateName in dataPointStateNames) yield return stateName;
        }

        /// <summary>
        /// Returns null when no project is active, so Execute shows no dialog.
        /// </summary>
        public SelectRequirementStatesFromProjectViewModel QueryDialog(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var project = WorkspaceService.GetActiveProject();
            if (project == null) return null;

            var selectStatesViewModel = ViewModelService.QueryViewModel<SelectRequirementStatesFromProjectViewModel>(project);

            // The four lists come from raw comma splits. Matching below is exact and
            // case-sensitive, so "Test, Review" yields " Review", which does not match "Review".
            var selectedTestingStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.TestingStateNames))
            {
                selectedTestingStateNames = contextViewModel.TestingStateNames.Split(',').ToList();
            }

            var backlogStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.BacklogStateNames))
            {
                backlogStateNames = contextViewModel.BacklogStateNames.Split(',').ToList();
            }

            var developmentStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.DevelopmentStateNames))
            {
                developmentStateNames = contextViewModel.DevelopmentStateNames.Split(',').ToList();
            }

            var realizedStateNames = new List<String>();
            if (!String.IsNullOrWhiteSpace(contextViewModel.RealizedStateNames))
            {
                realizedStateNames = contextViewModel.RealizedStateNames.Split(',').ToList();
            }

            // First: Add all state names from the datapoints.
            var allStateNamesFromHistory = GetAllStateNamesFromHistory(contextViewModel);
            foreach (var stateNameFromDataPoint in allStateNamesFromHistory
                .Where(stateNameFromDataPoint => selectStatesViewModel.RequirementStates.All(state => state.Name != stateNameFromDataPoint)))
            {
                selectStatesViewModel.CreateItemInRequirementStates(true);

                // The new item is read back as the last entry of RequirementStates and named
                // there. Because the Where filter is lazy, the next name is checked only after
                // this one is set, so a name repeated in the history is added once.
                selectStatesViewModel.RequirementStates.Last().Name = stateNameFromDataPoint;
            }

            // Second: Remove all other states from the dialog which are not of type 'TestingState'.
            foreach (var requirementState in selectStatesViewModel.RequirementStates.ToList())
            {
                // The loop walks a ToList snapshot, so removals do not disturb it. States named in
                // the backlog, development or realized lists are dropped from the dialog.
                if (backlogStateNames.Contains(requirementState.Name)
                    || developmentStateNames.Contains(requirementState.Name)
                    || realizedStateNames.Contains(requirementState.Name))
                {
                    selectStatesViewModel.RemoveItemFromRequirementStates(requirementState);
                    continue;
                }

                // Example: testing "QA", development "Dev", project states Dev, QA, Open. Dev is
                // removed, QA is checked and Open is unchecked.
                requirementState.IsSelected = selectedTestingStateNames.Contains(requirementState.Name);
            }

            return selectStatesViewModel;
        }
    }
}
