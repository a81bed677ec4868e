/*
 * Lets the user choose which requirement state names belong to one state group in a kanban board
 * dialog. QueryDialog asks KanbanBoardService.SortStatesForKanbanDialog for the active project's
 * states. It removes every state already used by a sibling group and preselects the names this
 * group already holds. Execute shows that dialog, and only a true result from ShowDialog writes
 * the selection back, replacing StateNames. A missing parent dialog, a missing active project or a
 * result of the wrong type makes QueryDialog return null, and then no dialog is shown.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class KanbanBoardDialogStateGroupViewSelectStateNamesCommand : ViewModelCommand
    <KanbanBoardDialogStateGroupViewModel>
    {
        public override void Execute(KanbanBoardDialogStateGroupViewModel contextViewModel, 
            object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);

            if (dialogModel == null)
                return;

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                ProcessSelection(contextViewModel, dialogModel);
            }
        }

        // Using  KanbanBoardService.SortStatesForKanbanDialog
        public SelectRequirementStatesFromProjectViewModel QueryDialog(KanbanBoardDialogStateGroupViewModel contextViewModel)
        {
            var kanban = contextViewModel.ParentViewModel as KanbanBoardDialogModel;
            if (kanban == null)
                return null;
            var selectStates = GetRequirementsStatesfromProject();
            if (selectStates == null)
                return null;
            // The current group is excluded with ==, so its own states survive the filtering
            // below. The Where is lazy and is re-evaluated for each state that
            // FilterAlreadyUsedStates checks.
            var siblingStateGroups = kanban.StateGroups.Where(sg => !(sg == contextViewModel));
            // Example: groups A {Open} and B {Done}, editing A, project states Open, InWork, Done.
            // Done is removed because B uses it. Open is then preselected, and InWork stays
            // unselected.
            FilterAlreadyUsedStates(siblingStateGroups, selectStates);
            PreSelectStateGroupStates(contextViewModel, selectStates);
            return selectStates;
        }

        //mark states in the state all names of this group
        private static void PreSelectStateGroupStates(KanbanBoardDialogStateGroupViewModel currentStateGroup, SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            // A group whose StateNames is null gets no preselection.
            foreach (var state in new List<RequirementStateFromProjectViewModel>(selectStatesViewModel.RequirementStates))
            {
                if (currentStateGroup.StateNames != null && currentStateGroup.StateNames.Contains(state.Name))
                {
                    state.IsSelected = true;
                }
            }
        }

        private static SelectRequirementStatesFromProjectViewModel GetRequirementsStatesfromProject()
        {
            var activeProjectViewModel = WorkspaceService.GetActiveProject();
            if (activeProjectViewModel == null)
                return null;
            // The active project is passed both as the context and as the input view model, with
            // no further view models and a false flag.
            var selectStates = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService", "SortStatesForKanbanDialog", activeProjectViewModel,
                activeProjectViewModel, Enumerable.Empty<ViewModel>(), false, null) as SelectRequirementStatesFromProjectViewModel;
            return selectStates;
        }

        //remove the states which are in use from the dialog which then remains with the not used states only
        private void FilterAlreadyUsedStates(
            IEnumerable<KanbanBoardDialogStateGroupViewModel> stateGroups,
            SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            // Iterates a snapshot list, so removing states does not change the sequence being
            // enumerated.
            foreach (var state in new List<RequirementStateFromProjectViewModel>(selectStatesViewModel.RequirementStates))
            {
                foreach (var stateGroup in stateGroups)
                {
                    if (stateGroup.StateNames != null && stateGroup.StateNames.Contains(state.Name))
                    {
                        selectStatesViewModel.RemoveItemFromRequirementStates(state);
                        // The break stops after the first removal, so a state name used by several
                        // sibling groups is removed only once.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// StateNames is replaced with a new list rather than merged, so any state left unselected
        /// drops out of the group. The method always returns null.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(KanbanBoardDialogStateGroupViewModel contextViewModel, 
            SelectRequirementStatesFromProjectViewModel dialogModel)
        {
            contextViewModel.StateNames = GenerateStateNamesFromSelectedStates(dialogModel);
            return null;
        }
        
        /// <summary>
        /// Names follow the order of RequirementStates, which is the order the service returned,
        /// and they contain only states with IsSelected set.
        /// </summary>
        private List<string> GenerateStateNamesFromSelectedStates(
            SelectRequirementStatesFromProjectViewModel selectStatesViewModel)
        {
            return new List<string>(
                selectStatesViewModel.RequirementStates
                    .Where(state => state.IsSelected)
                    .Select(state => state.Name));
        }
    }
}
