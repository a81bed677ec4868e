/*
 * Create-access command on a single state group of the kanban board dialog that lets the user pick
 * which project states the group holds. QueryDialog fetches states from ElementKanbanBoardService,
 * removes those already used by the other groups and ticks the ones this group already has.
 * Execute shows that dialog. Only when the dialog is confirmed does ProcessSelection replace the
 * group's StateNames with the ticked names. QueryDialog returns null, ending the command quietly,
 * when the parent is not the board dialog, when no project is active, or when the service result
 * is not a state selection model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(400)]
    public class ElementKanbanBoardDialogStateGroupViewSelectStateNamesCommand : ViewModelCommand<ElementKanbanBoardDialogStateGroupViewModel>
    {
        public override void Execute(ElementKanbanBoardDialogStateGroupViewModel contextViewModel, object contextView)
        {
            var selectSateNamesDialog = QueryDialog(contextViewModel);
            if (selectSateNamesDialog == null)
            {
                return;
            }
            // A cancelled dialog leaves the group's StateNames and Name unchanged.
            if (ViewModelService.ViewService.ShowDialog(selectSateNamesDialog, contextView, contextViewModel))
            {
                ProcessSelection(contextViewModel, selectSateNamesDialog);
            }
        }


        public SelectElementStatesFromProjectDialogModel QueryDialog(ElementKanbanBoardDialogStateGroupViewModel contextViewModel)
        {
            // The parent must be the kanban board dialog, because both the service query input and
            // the sibling groups come from it.
            var contextElementKanbanBoardDialog = contextViewModel.ParentViewModel as ElementKanbanBoardDialogModel;
            if (contextElementKanbanBoardDialog == null)
            {
                return null;
            }

            var viewmodel = GetStatesfromProject(contextElementKanbanBoardDialog);
            if (viewmodel == null)
            {
                return null;
            }

            // Excludes the current group by reference, so its own states survive filtering and can
            // be ticked. The query is deferred and re-evaluated for each state inside
            // FilterAlreadyUsedStates.
            var stateGroups = contextElementKanbanBoardDialog.StateGroups.Where(sg => sg != contextViewModel);

            FilterAlreadyUsedStates(stateGroups, viewmodel);
            // Runs on the already filtered list, so only states still available to this group can
            // be ticked.
            PreSelectStateGroupStates(contextViewModel, viewmodel);

            return viewmodel;
        }

        /// <summary>
        /// Checks all available states from the model and set 'isSelected' true for states that are already in the current state group.
        /// </summary>
        /// <param name="currentStateGroup">Current state group that has the selected states by the user.</param>
        /// <param name="selectStatesViewModel"> the state selection dialog.</param>
        private static void PreSelectStateGroupStates(ElementKanbanBoardDialogStateGroupViewModel currentStateGroup, SelectElementStatesFromProjectDialogModel selectStatesViewModel)
        {
            var states = new List<ElementStateFromProjectViewModel>(selectStatesViewModel.States);
            foreach (var state in states)
            {
                // A group whose StateNames is null ticks nothing. Matching is done by state name.
                if (currentStateGroup.StateNames != null && currentStateGroup.StateNames.Contains(state.Name))
                {
                    state.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Fetch all the states that are available inside the project of the diagram.
        /// </summary>
        /// <param name="contextElementKanbanBoardDialog">global model.</param>
        private static SelectElementStatesFromProjectDialogModel GetStatesfromProject(ElementKanbanBoardDialogModel contextElementKanbanBoardDialog)
        {
            // Without an active project, null ends the command before the service is called.
            if (WorkspaceService.GetActiveProject() == null)
            {
                return null;
            }
            // The board dialog is passed as both the context and the input of the operation. A
            // result of any other type becomes null through the as cast.
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementKanbanBoardService", "QueryStatesForStereoType", contextElementKanbanBoardDialog, contextElementKanbanBoardDialog) as SelectElementStatesFromProjectDialogModel;
            return result;
        }

        private void FilterAlreadyUsedStates(IEnumerable<ElementKanbanBoardDialogStateGroupViewModel> stateGroups, SelectElementStatesFromProjectDialogModel selectStatesViewModel)
        {

            // Iterates over a copy, so removing items from States does not disturb the loop.
            var states = new List<ElementStateFromProjectViewModel>(selectStatesViewModel.States);
            foreach (var state in states)
            {
                foreach (var stateGroup in stateGroups)
                {

                    // A state is removed once it is found in any other group, and break skips the
                    // remaining groups. For example, groups {To do} and {Done} with project states
                    // To do, Doing and Done leave only Doing.
                    if (stateGroup.StateNames != null && stateGroup.StateNames.Contains(state.Name))
                    {
                        selectStatesViewModel.RemoveItemFromStates(state);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies selected state names to the provided state group. If the state group has no name, it will be set to the name of the selected state if exactly one state was selected.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(ElementKanbanBoardDialogStateGroupViewModel contextViewModel, SelectElementStatesFromProjectDialogModel dialogModel)
        {
            // Replaces rather than merges, so a state unticked in the dialog drops out of the
            // group.
            contextViewModel.StateNames = GenerateStateNamesFromSelectedStates(dialogModel);

            // Names an unnamed or whitespace-named group only when exactly one state was picked.
            // Picking just "Done" names the group "Done"; picking two states leaves the name
            // blank.
            if (string.IsNullOrWhiteSpace(contextViewModel.Name) && contextViewModel.StateNames.Count() == 1)
            {
                contextViewModel.Name = contextViewModel.StateNames.First();
            }

            // Always returns null, and Execute ignores the result.
            return null;
        }

        private List<string> GenerateStateNamesFromSelectedStates(SelectElementStatesFromProjectDialogModel selectStatesViewModel)
        {
            // Keeps the dialog's order of states and takes only the ticked ones.
            var stateNames = new List<string>(
                from state in selectStatesViewModel.States
                where state.IsSelected
                select state.Name
            );
            return stateNames;
        }

    }
}
