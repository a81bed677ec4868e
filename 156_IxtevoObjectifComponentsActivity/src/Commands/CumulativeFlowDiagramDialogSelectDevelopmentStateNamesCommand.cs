/*
 * Lets the user choose which requirement states count as development in the cumulative flow
 * diagram dialog, and stores them comma-separated in DevelopmentStateNames. Execute gets the
 * selection view model from QueryDialog, shows it, and writes back through ProcessSelection unless
 * the dialog reports false. QueryDialog adds state names from existing data points that the
 * project lacks. It then hides states that are already backlog, testing or realized, and
 * preselects the current development states. Names are matched exactly after a comma split, with
 * no trimming.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;



namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectDevelopmentStateNamesCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>
    {
        public override void Execute(CumulativeFlowDiagramDialogModel contextViewModel, object contextView)
        {
            var selectStatesViewModel = QueryDialog(contextViewModel);
            // A null view model means there is no active project, so no dialog is shown.
            if (selectStatesViewModel == null) return;

            // A false dialog result keeps DevelopmentStateNames unchanged.
            if (ViewModelService.ViewService.ShowDialog(selectStatesViewModel, contextView, contextViewModel) == false) return;

            ProcessSelection(contextViewModel, selectStatesViewModel);
        }

        public void ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            // Only checked states are kept. Checked Doing and Review give "Doing,Review", and none
            // checked gives an empty string.
            IEnumerable<string> selectedStates =
                from state in selectStatesViewModel.RequirementStates
                where state.IsSelected
                select state.Name;

            contextViewModel.DevelopmentStateNames = string.Join(",", selectedStates);
        }

        private IEnumerable<string> GetAllStateNamesFromHistory(CumulativeFlowDiagramDialogModel dialogModel)
        {
            // A null model or blank data point names yield no items. Split keeps empty entries, so
            // "A,,B" produces an empty name too.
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

            // A blank category string stays an empty list, so a missing category never excludes a
            // state.
            List<string> developmentStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.DevelopmentStateNames) == false)
            {
                developmentStatesFromVm = contextViewModel.DevelopmentStateNames.Split(',').ToList();
            }
            List<string> backlogStatesFromVm = new List<string>();
            if (string.IsNullOrWhiteSpace(contextViewModel.BacklogStateNames) == false)
            {
                backlogStatesFromVm = contextViewModel.BacklogStateNames.Split(',').ToList();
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
            // Adds each historical name the project does not define, so states used only in past
            // data points can still be assigned. The Where test is evaluated lazily against the
            // current RequirementStates.
            foreach (var stateName in stateNamesFromDataPoints.Where(stateNameFromDataPoint => selectStatesViewModel.RequirementStates.All(state => state.Name != stateNameFromDataPoint)))
            {
                selectStatesViewModel.CreateItemInRequirementStates(true).Name = stateName;
            }
            // Walks a copy because states are removed while iterating. Example: development
            // "Doing", testing "Test", states New, Doing and Test. Test is removed, Doing is
            // checked and New stays unchecked. Historical names added above are filtered in the
            // same pass.
            foreach (var state in selectStatesViewModel.RequirementStates.ToList())
            {
                if (backlogStatesFromVm.Contains(state.Name) || testingStatesFromVm.Contains(state.Name) || realizedStatesFromVm.Contains(state.Name))
                {
                    selectStatesViewModel.RemoveItemFromRequirementStates(state);
                }
                else
                {
                    state.IsSelected = developmentStatesFromVm.Contains(state.Name);
                }
            }
           
            return selectStatesViewModel;
        }
    }
}
