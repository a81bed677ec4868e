/*
 * Deletes a single database user after a confirmation prompt and then refreshes the parent user
 * list. Caption and question are localized, with English fallbacks. Execute shows a wait cursor,
 * runs the DeleteDatabaseUser operation synchronously and then RefreshDatabaseUsers on the parent
 * list. Any exception becomes an entry in the error provider instead of being rethrown. CanExecute
 * restricts the command to administrators and to a list in administrative mode.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class DatabaseUserViewDeleteCommand : DeleteViewCmd<DatabaseUserViewModel>
    {
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected string OperationId
        {
            get { return "DeleteDatabaseUser"; }
        }

        protected override bool GetExecuteAsync(DatabaseUserViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        protected override string GetConfirmCaption(DatabaseUserViewModel contextViewModel, object contextView)
        {
            var confirmDeleteMessageCaption =
                LocalizationService.Localize("DatabaseUsersViewModel_MsgBoxCaption_DeleteUser");

            // A localized caption that starts with "@" is replaced by the built-in English
            // caption.
            if (confirmDeleteMessageCaption.StartsWith("@"))
            {
                confirmDeleteMessageCaption = "Delete element";
            }

            return confirmDeleteMessageCaption;
        }

        protected override string GetConfirmQuestion(DatabaseUserViewModel contextViewModel, object contextView)
        {
            var confirmDeleteMessageQuestion =
                LocalizationService.Localize("DatabaseUsersViewModel_MsgBoxQuestion_DeleteUser");

            if (confirmDeleteMessageQuestion.StartsWith("@"))
            {
                // Example: with Login "sales" the fallback becomes "Are you sure you want to
                // delete the database user sales?". A localized text receives the login the same
                // way through {0}.
                confirmDeleteMessageQuestion = "Are you sure you want to delete the database user {0}?";
            }

            return string.Format(confirmDeleteMessageQuestion, contextViewModel.Login);
        }

        public override void Execute(DatabaseUserViewModel contextViewModel, object contextView)
        {
            // When the user declines, nothing happens, not even the wait cursor.
            if (!Confirm(contextViewModel, contextView))
            {
                return;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DatabaseUserViewModel));
            try
            {
                // False runs the delete synchronously, so the refresh below only starts after the
                // delete call has returned.
                DeleteViewModel(contextViewModel, false);

                // The refresh is skipped when the parent is not a DatabaseUsersViewModel,
                // including when it is null.
                var parentUsersViewModel = contextViewModel.ParentViewModel as DatabaseUsersViewModel;
                if (parentUsersViewModel != null)
                {
                    RefreshUsersView(parentUsersViewModel);
                }
            }
            catch (System.Exception ex)
            {
                // The exception message is localized first; only an empty result falls back to the
                // generic could-not-delete text built with the login.
                var messageText = LocalizationService.Localize(ex.Message, false);

                if (string.IsNullOrEmpty(messageText))
                {
                    messageText =
                        LocalizationService.Localize(LocalizationService.BuildMessage(
                            "DatabaseUsersViewModel_MsgBoxMessage_CouldNotDeleteUser", contextViewModel.Login));
                }

                // The error is reported but not rethrown, so the command ends normally and the
                // cursor is reset in the finally block.
                ErrorProvider.Instance.AddError(
                    new GeneralError(
                        messageText,
                        string.Empty));
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void DeleteViewModel(DatabaseUserViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, executeAsync);
        }

        private void RefreshUsersView(DatabaseUsersViewModel usersViewModel)
        {
            var affectedViewModels = new List<ViewModel>(new[] { usersViewModel });
            var contextModels = new List<ViewModel> { usersViewModel };
            const string modelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
            const string operationId = "RefreshDatabaseUsers";
            // Both lists hold only the parent, so the order of the affected and context lists in
            // this call makes no difference.
            ViewModelService.ExecuteOperation(modelServiceId, operationId, usersViewModel, affectedViewModels,
                                              contextModels);
        }

        public override bool CanExecute(DatabaseUserViewModel contextViewModel)
        {
            // Only a known non-administrator is refused here. With no active database user this
            // check passes, and the later checks decide.
            if ((ApplicationService.ActiveDatabaseUser != null) && !ApplicationService.ActiveDatabaseUser.IsAdministrator)
            {
                return false;
            }
            if (contextViewModel == null)
            {
                return false;
            }
            var parentModel = contextViewModel.ParentViewModel as DatabaseUsersViewModel;
            // A parent list not in administrative mode blocks deletion; a parent of another type
            // does not.
            if (parentModel != null && !parentModel.IsAdministrativeMode)
            {
                return false;
            }
            return base.CanExecute(contextViewModel);
        }
    }
}
