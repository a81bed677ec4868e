/*
 * Edits which project groups and project users are associated with a kanban board state group,
 * using a group-or-user picker from the browser service. SetupDialog pre-selects the dialog
 * entries that match the current associations, matching groups by Uuid and users by database
 * login, and carries over the logged-in-user flag. ProcessSelection then replaces the associations
 * as a whole: it clears both lists, rebuilds them from the dialog's selected elements, recomputes
 * the logged-in-user flag and refreshes the names. Because the dialog starts from the current
 * state and the result overwrites it, deselecting an entry in the dialog removes that association.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands {
#pragma warning disable IDE1006, CS1591
    /// <summary>
    /// Generated command class from the class ElementKanbanBoardDialogStateGroupView for the transfrom property ProjectGroupsSelectionToProjectGroup.
    /// </summary>
    [RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(800)]
    [RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public partial class ElementKanbanBoardDialogStateGroupViewSelectAssociatedProjectGroupOrUsersCommand : RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementKanbanBoardDialogStateGroupViewModel, SelectProjectGroupOrUsersDialogModel> {
        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId {
            // Operation name paired with ModelServiceId for the browser query.
            get { return "QueryBrowserForSelectProjectGroupOrUsersIncludePattern"; }
        }

        /// <summary>
        /// Access information:
        /// class=ElementKanbanBoardDialogStateGroupViewModel
        /// property=ProjectGroupsSelectionToProjectGroup
        /// .
        /// </summary>
        public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(ElementKanbanBoardDialogStateGroupViewModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel) {
            // Clearing first makes the lists mirror the dialog exactly: deselected entries
            // disappear, and re-selected ones are recreated rather than duplicated.
            contextViewModel.RemoveAllFromAssociatedProjectGroups();
            contextViewModel.RemoveAllFromAssociatedProjectUsers();

            // Where filters by type before the foreach's implicit cast, so user entries and the
            // logged-in user entry in the same collection do not cause an InvalidCastException.
            foreach (SelectProjectGroupViewModel projectGroup in dialogModel.SelectedElements.Where(pg => pg is SelectProjectGroupViewModel)) {
                var selectedAssociatedProjectGroup = contextViewModel.CreateItemInAssociatedProjectGroups(true);
                selectedAssociatedProjectGroup.Name = projectGroup.Name;
                // Uuid is the value SetupDialog matches on when the dialog is opened again.
                selectedAssociatedProjectGroup.Uuid = projectGroup.Uuid;
                selectedAssociatedProjectGroup.Cuid = projectGroup.Cuid;
                selectedAssociatedProjectGroup.Ouid = projectGroup.Ouid;
            }

            foreach (SelectProjectUserViewModel projectUser in dialogModel.SelectedElements.Where(pu => pu is SelectProjectUserViewModel)) {
                var selectedAssociatedProjectUser = contextViewModel.CreateItemInAssociatedProjectUsers(true);
                selectedAssociatedProjectUser.Name = projectUser.Name;
                // The login is taken from DatabaseUserLogin, the same field SetupDialog compares
                // against UserLogIn.
                selectedAssociatedProjectUser.UserLogIn = projectUser.DatabaseUserLogin;
            }
            // True only if the logged-in user entry is among the selected elements; otherwise the
            // flag is cleared.
            contextViewModel.HasLoggedInUserFilter = dialogModel.SelectedElements.Any(se => se is LoggedInUserViewModel);

            // Runs after both lists and the flag are rebuilt, so it sees the final selection.
            contextViewModel.RefreshProjectUserAndGroupNames();

            return null;
        }

        protected override void SetupDialog(ElementKanbanBoardDialogStateGroupViewModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel) {
            dialogModel.CheckForNoneSelectedDisabled = true;
            // Seeds the logged-in user entry from the current flag, so opening and confirming
            // without changes keeps it.
            dialogModel.InitLoggedInUser(contextViewModel.HasLoggedInUserFilter);

            foreach (StateGroupAssociatedProjectGroupModel selectedProjectGroup in contextViewModel.AssociatedProjectGroups) {
                // An association whose Uuid is no longer among the dialog's groups stays
                // unselected, so the next ProcessSelection drops it.
                SelectProjectGroupViewModel existingProjectGroup = dialogModel.ProjectGroups.FirstOrDefault(pg => pg.Uuid == selectedProjectGroup.Uuid);
                if (existingProjectGroup != null) {
                    existingProjectGroup.IsSelected = true;
                }
            }

            foreach (StateGroupAssociatedProjectUserModel selectedProjectUser in contextViewModel.AssociatedProjectUsers) {
                // Users are matched by login; the same rule applies, so a login missing from the
                // dialog's users is dropped on confirm.
                SelectProjectUserViewModel existingProjectUser = dialogModel.ProjectUsers.FirstOrDefault(pu => pu.DatabaseUserLogin == selectedProjectUser.UserLogIn);
                if (existingProjectUser != null) {
                    existingProjectUser.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Command interaction implementation.
        /// </summary>
        public override void Execute(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementKanbanBoardDialogStateGroupViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }
#pragma warning restore IDE1006, CS1591
}
