using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Command opens a dialog to allow the user to select which states should be created as new state groups.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(2100)]
    public class ElementKanbanBoardDialogCreateStateGroupsFromRemainingStatesCommand : ViewModelCommand<ElementKanbanBoardDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(ElementKanbanBoardDialogModel contextViewModel, object contextView)
        {
            // Null means there is no active project or the state query returned no dialog model.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                CreateStateGroupsFromSelectedStates(contextViewModel, dialogModel);
            }
        }

        /// <summary>
        /// Creates new state groups for all selected states.
        /// </summary>
        /// <param name="contextViewModel">Context view model from the parent kanban board dialog.</param>
        /// <param name="dialogModel">The dialog view model with the user's state selection.</param>
        public void CreateStateGroupsFromSelectedStates(ElementKanbanBoardDialogModel contextViewModel, SelectElementStatesFromProjectDialogModel dialogModel)
        {
            var stateNames = GenerateStateNamesFromSelectedStates(dialogModel);

            // Without a selection every new group is appended in dialog order; with a selection
            // each one is inserted directly after the selected group, so a reversed list keeps
            // dialog order. Example: selected at 2, states A,B: B goes to 3, then A to 3 pushing B
            // to 4.
            if (contextViewModel.StateGroups.Any(s => s.IsSelected))
            {
                // If a state group is selected, we want to create the new state groups in the order they appear in the state selection dialog, so we need to reverse the list since we are inserting starting from the current position.
                stateNames.Reverse();
            }

            foreach (var stateName in stateNames)
            {
                CreatestateGroup(contextViewModel, stateName);
            }

        }

        /// <summary>
        /// Opens the select element states from project dialog and filters out already used states.
        /// </summary>
        /// <param name="contextViewModel">Context view model from the kanban board dialog.</param>
        /// <returns>The view model for the dialog with either states or null if the dialog could not be opened.</returns>
        public SelectElementStatesFromProjectDialogModel QueryDialog(ElementKanbanBoardDialogModel contextViewModel)
        {
            var viewmodel = GetStatesfromProject(contextViewModel);
            if (viewmodel == null)
            {
                return null;
            }
            FilterAlreadyUsedStates(contextViewModel.StateGroups, viewmodel);
            return viewmodel;
        }

        private List<string> GenerateStateNamesFromSelectedStates(SelectElementStatesFromProjectDialogModel selectStatesViewModel)
        {
            var stateNames = new List<string>(
                from state in selectStatesViewModel.States
                where state.IsSelected
                select state.Name);
            return stateNames;
        }

        private static void CreatestateGroup(ElementKanbanBoardDialogModel contextViewModel, string stateName)
        {
            // The selected group stays the same across calls, so every insert lands right after
            // it.
            var selectedItem = contextViewModel.StateGroups.FirstOrDefault(s => s.IsSelected);

            long newPosition;
            if (selectedItem == null)
            {
                // if nothing is selected, we append to the end
                newPosition = contextViewModel.StateGroups.Count + 1;
            }
            else
            {
                // if something is selected, we insert the new state group right after the selection
                foreach (var stateGroup in contextViewModel.StateGroups.Where(s => s.Position > selectedItem.Position))
                {
                    // Groups after the selection move up by one to free the slot at selection + 1.
                    stateGroup.Position++;
                }

                newPosition = selectedItem.Position + 1;
            }

            // Created after the positions are shifted; its own position is then set explicitly, so
            // it is not moved by that shift.
            var newStateGroup = contextViewModel.CreateItemInStateGroups(true);
            newStateGroup.Position = newPosition;
            newStateGroup.StateNames = new List<string>() { stateName };
            // Each new group holds exactly one state and takes that state's name.
            newStateGroup.Name = stateName;
        }

        private static SelectElementStatesFromProjectDialogModel GetStatesfromProject(ElementKanbanBoardDialogModel contextElementKanbanBoardDialog)
        {
            if (WorkspaceService.GetActiveProject() == null)
            {
                return null;
            }
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementKanbanBoardService", "QueryStatesForStereoType", contextElementKanbanBoardDialog, contextElementKanbanBoardDialog) as SelectElementStatesFromProjectDialogModel;
            return result;
        }

        /// <summary>
        /// Removes all states that are already used in an existing state group.
        /// </summary>
        /// <param name="stateGroups"> List of the existing state groups from the current kanban board dialog.</param>
        /// <param name="selectStatesViewModel">Dialog model with states from project.</param>
        private void FilterAlreadyUsedStates(IEnumerable<ElementKanbanBoardDialogStateGroupViewModel> stateGroups, SelectElementStatesFromProjectDialogModel selectStatesViewModel)
        {
            // A copy is iterated because removal changes the dialog's state collection.
            var states = new List<ElementStateFromProjectViewModel>(selectStatesViewModel.States);
            foreach (var state in states)
            {
                foreach (var stateGroup in stateGroups)
                {
                    if (stateGroup.StateNames != null && stateGroup.StateNames.Contains(state.Name))
                    {
                        selectStatesViewModel.RemoveItemFromStates(state);
                        break;
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(ElementKanbanBoardDialogModel contextViewModel)
        {
            // Disabled until the board has an element stereotype, since states are queried per
            // stereotype.
            return base.CanExecute(contextViewModel) && !string.IsNullOrEmpty(contextViewModel.ElementStereoTypeId);
        }
    }
}
