/*
 * Opens a dialog for editing one granted employee data authorization of a database user and writes
 * the dialog's results back into the matching entry of the user's granted list. QueryDialog copies
 * the selected authorization's user id and flags into a new dialog model. UpdateDialogModel later
 * finds the original entry by AuthorizedForDatabaseUserId and copies the edited flags back. The
 * user id is the only key linking the dialog to the list, so it has to stay unchanged while the
 * dialog is open.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(3000)]
    public class DatabaseUserDialogEditEmployeeDataAuthorizationCommand : UpdateViewWithDialogCmd<DatabaseUserDialogModel, EmployeeDataAuthorizationDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(DatabaseUserDialogModel contextViewModel, EmployeeDataAuthorizationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override EmployeeDataAuthorizationDialogModel QueryDialog(DatabaseUserDialogModel contextViewModel)
        {
            var employeeDataAuthToEdit = contextViewModel.SelectedGrantedEmployeeDataAuthorization;
            // With no selection there is nothing to edit, so null is returned as the dialog model.
            if (employeeDataAuthToEdit == null) { return null; }

            var employeeDataAuthorizationDialogModel = new EmployeeDataAuthorizationDialogModel
            {
                AuthorizedForDatabaseUserId = employeeDataAuthToEdit.AuthorizedForDatabaseUserId,
                CanAccessEmployeePresence = employeeDataAuthToEdit.CanAccessEmployeePresence,
                CanEditEmployeeCalendar = employeeDataAuthToEdit.CanEditEmployeeCalendar
            };
            employeeDataAuthorizationDialogModel.InitNew(contextViewModel.EntityId);
            return employeeDataAuthorizationDialogModel;
        }

        /// <inheritdoc />
        public override void UpdateDialogModel(DatabaseUserDialogModel contextViewModel, EmployeeDataAuthorizationDialogModel dialogModel, bool executeAsync)
        {
            var employeeDataAuthViewModel = contextViewModel.GrantedEmployeeDataAuthorizations.FirstOrDefault(da => da.AuthorizedForDatabaseUserId == dialogModel.AuthorizedForDatabaseUserId);
            // If no granted entry has the dialog's user id, the edited flags are discarded without
            // notice.
            if (employeeDataAuthViewModel != null)
            {
                employeeDataAuthViewModel.CanAccessEmployeePresence = dialogModel.CanAccessEmployeePresence;
                employeeDataAuthViewModel.CanEditEmployeeCalendar = dialogModel.CanEditEmployeeCalendar;
            }
        }

        /// <inheritdoc />
        public override void Execute(DatabaseUserDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
