/*
 * Turns requirement states of the active project that no Kanban board group uses yet into new
 * groups, one state each. QueryDialog fetches the project's states from the Kanban board service
 * and drops those already named in a group. Execute shows that list and, if the user confirms,
 * creates one group per selected state. New groups go to the end when no group is selected, or
 * directly after the selected group, with later groups moved down.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class KanbanBoardDialogCreateStateGroupsFromRemainingStatesCommand : ViewModelCommand<KanbanBoardDialogModel>
    {
        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);

            if (dialogModel == null)
            {
                return;
            }

            bool result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel);

            if (result)
            {
                CreateStateGroupsFromSelectedStates(contextViewModel, dialogModel);
            }
        }

        /// <summary>
        /// Each insertion goes right after the same selected group and pushes earlier insertions
        /// down, so reversing first keeps the selection order. Example with states A, B, C and the
        /// selected group at position 2: C goes to 3, then B to 3 (C to 4), then A to 3 (B to 4, C
        /// to 5).
        /// </summary>
        public void CreateStateGroupsFromSelectedStates(KanbanBoardDialogModel contextViewModel, SelectRequirementStatesFromProjectViewModel dialogModel)
        {
            List<string> stateNames = GenerateStateNamesFromSelectedStates(dialogModel);

            if (contextViewModel.StateGroups.Any(s => s.IsSelected))
            {
                stateNames.Reverse();
            }

            foreach (string name in stateNames)
            {
                CreatestateGroup(contextViewModel, name);
            }
        }

        public SelectRequirementStatesFromProjectViewModel QueryDialog(KanbanBoardDialogModel contextViewModel)
        {
            // Returns null when no project is active. Filtering is then skipped so that Execute's
            // null check is reached.
            var selectStatesViewModel = GetRequirementsStatesfromProject();
            if (selectStatesViewModel != null)
            {
                FilterAlreadyUsedStates(contextViewModel.StateGroups, selectStatesViewModel);
            }

            return selectStatesViewModel;
        }

        private List<string> GenerateStateNamesFromSelectedStates(SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            return new List<string>(selectStatesViewModel.RequirementStates
                                    .Where(state => state.IsSelected)
                                    .Select(state => state.Name));
        }

        private static void CreatestateGroup(KanbanBoardDialogModel contextViewModel, string stateName)
        {
            // Only the first selected group serves as the anchor, even if several are selected.
            var item = contextViewModel.StateGroups.FirstOrDefault(s => s.IsSelected);
            long position;

            if (item == null)
            {
                // Appending uses count plus one, so with three groups at positions 1 to 3 the new
                // group gets position 4.
                position = contextViewModel.StateGroups.Count + 1;
            }
            else
            {
                foreach (var stateGroup in contextViewModel.StateGroups.Where(s => s.Position > item.Position))
                {
                    stateGroup.Position += 1;
                }
                position = item.Position + 1;
            }

            var newItem = contextViewModel.CreateItemInStateGroups(createView: true);
            newItem.Position = position;
            newItem.StateNames = new List<string> { stateName };
            newItem.Name = stateName;
        }

        private static SelectRequirementStatesFromProjectViewModel GetRequirementsStatesfromProject()
        {
            var project = WorkspaceService.GetActiveProject();

            if (project == null)
            {
                return null;
            }

            // A result of any other type also yields null, which Execute treats the same as having
            // no active project.
            var selectStatesViewmodel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService", "SortStatesForKanbanDialog", project, project, Enumerable.Empty<ViewModel>()) as SelectRequirementStatesFromProjectViewModel;

            return selectStatesViewmodel;
        }

        private void FilterAlreadyUsedStates(IEnumerable<KanbanBoardDialogStateGroupViewModel> stateGroups, SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            // The loop runs over a copy because matching states are removed from RequirementStates
            // inside it. The inner break stops at the first group that already uses the state.
            foreach (var state in new List<RequirementStateFromProjectViewModel>(selectStatesViewModel.RequirementStates))
            {
                foreach (var stategroup in stateGroups)
                {
                    if (stategroup.StateNames != null && stategroup.StateNames.Contains(state.Name))
                    {
                        selectStatesViewModel.RemoveItemFromRequirementStates(state);
                        break;
                    }
                }
            }
        }
    }
}
