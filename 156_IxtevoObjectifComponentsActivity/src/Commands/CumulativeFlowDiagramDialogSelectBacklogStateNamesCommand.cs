/*
 * Lets the user choose which requirement states count as backlog in the cumulative flow diagram
 * dialog, and stores the choice as a comma-separated list in BacklogStateNames. Execute builds the
 * selection view model through QueryDialog, shows it, and passes it to ProcessSelection only when
 * the dialog does not report false. QueryDialog merges the active project's states with the names
 * in StateNamesFromExistingDataPoints. It then drops states already assigned to development,
 * testing or realized, and preselects the current backlog states. Every category list is compared
 * by exact string match after splitting on commas.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectBacklogStateNamesCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>
    {
        public override void Execute(CumulativeFlowDiagramDialogModel contextViewModel, object contextView)
        {
            var selectStatesViewModel = QueryDialog(contextViewModel);
            // Without an active project there is nothing to choose from, so the command ends
            // without showing anything.
            if (selectStatesViewModel == null) return;

            // A false result from the dialog leaves BacklogStateNames untouched.
            if (ViewModelService.ViewService.ShowDialog(selectStatesViewModel, contextView, contextViewModel) == false) return;

            ProcessSelection(contextViewModel, selectStatesViewModel);
        }

        public void ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            // Only checked items count. For example, checked New and Open give "New,Open", and
            // nothing checked gives an empty string.
            IEnumerable<string> selectedStates =
                from state in selectStatesViewModel.RequirementStates
                where state.IsSelected
                select state.Name;

            contextViewModel.BacklogStateNames = string.Join(",", selectedStates);
        }

        private IEnumerable<string> GetAllStateNamesFromHistory(CumulativeFlowDiagramDialogModel dialogModel)
        {
            // A null model or a blank string yields an empty sequence. Split keeps empty entries
            // and does not trim, so "A,,B" also yields an empty name, and "A, B" yields " B" with
            // its leading space.
            if (dialogModel == null || string.IsNullOrWhiteSpace(dialogModel.StateNamesFromExistingDataPoints)) yield break;

            foreach (var state in dialogModel.StateNamesFromExistingDataPoints.Split(','))
            {
                yield return state;
            }
        }

        public SelectRequirementStatesFromProjectViewModel QueryDialog(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var projectViewModel = CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject();
            if (projectViewModel == null) return null;

            var selectStatesViewModel = ViewModelService.QueryViewModel<SelectRequirementStatesFromProjectViewModel>(projectViewModel);

            // A blank category string becomes an empty list, so the Contains checks below return
            // false instead of failing on null.
            List<string> backlogStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.BacklogStateNames) == false)
            {
                backlogStatesFromVm = contextViewModel.BacklogStateNames.Split(',').ToList();
            }
            List<string> developmentStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.DevelopmentStateNames) == false)
            {
                developmentStatesFromVm = contextViewModel.DevelopmentStateNames.Split(',').ToList();
            }
            List<string> testingStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.TestingStateNames) == false)
            {
                testingStatesFromVm = contextViewModel.TestingStateNames.Split(',').ToList();
            }
            List<string> realizedStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.RealizedStateNames) == false)
            {
                realizedStatesFromVm = contextViewModel.RealizedStateNames.Split(',').ToList();
            }
            var stateNamesFromDataPoints = GetAllStateNamesFromHistory(contextViewModel);
            // Adds names that occur in recorded data but not among the project's states, so
            // historical states can still be chosen. The Where test runs lazily for each name
            // against the current contents of RequirementStates.
            foreach (var stateName in stateNamesFromDataPoints.Where(stateNameFromDataPoint=>selectStatesViewModel.RequirementStates.All(state=>state.Name!= stateNameFromDataPoint)))
            {
                selectStatesViewModel.CreateItemInRequirementStates(true).Name = stateName;
            }
            // Iterates over a copy because items are removed from RequirementStates inside the
            // loop. Example: backlog "New", development "Doing", project states New, Doing and
            // Done. Doing is removed, New is checked and Done is shown unchecked. This step also
            // filters the names added from data points just above, so it must come after them.
            foreach (var state in selectStatesViewModel.RequirementStates.ToList())
            {
                if (developmentStatesFromVm.Contains(state.Name) || testingStatesFromVm.Contains(state.Name) || realizedStatesFromVm.Contains(state.Name))
                {
                    selectStatesViewModel.RemoveItemFromRequirementStates(state);
                }
                else
                {
                    state.IsSelected = backlogStatesFromVm.Contains(state.Name);
                }
            }
         
            return selectStatesViewModel;
        }
    }
}
