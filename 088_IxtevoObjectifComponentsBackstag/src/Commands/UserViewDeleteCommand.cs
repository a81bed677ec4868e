/*
 * Deletes a user from the server through the DeleteUser operation of the database user service,
 * after the user confirms. CanExecute requires the parent users view to be in administrative mode
 * before the base check runs. The caption and the question are localized, with English fallbacks,
 * and the question is filled with the login and the active organization's name. Execute confirms,
 * shows a busy cursor, deletes, refreshes the active user, and turns any failure into an error
 * entry.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary> 
    /// Deletes the specified element from the server. 
    /// </summary> 
    [CommandPosition(500)]
    public class UserViewDeleteCommand : DeleteViewCmd<UserViewModel>
    {
        private string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
        private string OperationId => "DeleteUser";

        /// <summary> 
        /// Determines whether this command can be executed for the specified element.   
        /// It can be executed if the parent view model is on administration mode.
        /// </summary> 
        public override bool CanExecute(UserViewModel contextViewModel)
        {
            // A null view model, a parent that is not a UsersViewModel, or a parent outside
            // administrative mode gives false, and the base check is reached only after these
            // pass.
            if (contextViewModel is null)
            {
                return false;
            }
            UsersViewModel usersView = contextViewModel.ParentViewModel as UsersViewModel;
            if (usersView is null || !usersView.IsAdministrativeMode)
            {
                return false;
            }

            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gets the caption of the confirmation dialog. 
        /// </summary> 
        protected override string GetConfirmCaption(UserViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("UserViewModel_MsgBoxCaption_DeleteUser");
            // A localized result starting with "@" is treated as having no translation and is
            // replaced by the English fallback.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        /// <summary> 
        /// Gets the confirmation dialog question. 
        /// </summary> 
        protected override string GetConfirmQuestion(UserViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("UserViewModel_MsgBoxQuestion_DeleteUser");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the user {0}?";
            }
            // {0} receives the login and {1} the organization name, and the fallback uses only
            // {0}. Example: the login u1 gives "Are you sure you want to delete the user u1?".
            return string.Format(question, contextViewModel.DatabaseUserLogin, GetActiveOrganizationName());
        }

        private string GetActiveOrganizationName()
        {
            string organizationName = string.Empty;
            ViewModel organization = WorkspaceService.GetActiveOrganization();
            if (organization != null)
            {
                // Reads Name through reflection because GetActiveOrganization returns a plain
                // ViewModel; with no active organization or no Name property the result stays
                // empty.
                var namePropertyInfo = organization.GetType().GetProperty("Name");
                if (namePropertyInfo != null)
                {
                    organizationName = namePropertyInfo.GetValue(organization, null).ToString();
                }
            }
            return organizationName;
        }

        /// <summary> 
        /// Executes this command to the specified context pane view. 
        /// </summary> 
        public override void Execute(UserViewModel contextViewModel, object contextView)
        {
            // When the user declines, nothing is sent to the server and the cursor is untouched.
            if (!Confirm(contextViewModel, contextView))
            {
                return;
            }
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UsersViewModel));
            try
            {
                DeleteViewModel(contextViewModel, false);
                WorkspaceService.RefreshActiveUser();
            }
            catch (Exception e)
            {
                // The exception message is used as a localization key; if that yields nothing, a
                // generic could-not-delete text is localized instead.
                string errorMessage = LocalizationService.Localize(e.Message, false);
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = LocalizationService.Localize(string.Format("UserViewModel_MsgBoxMessage_CouldNotDeleteUser", contextViewModel.DatabaseUserLogin));
                }
                ErrorProvider.Instance.AddError(new GeneralError(errorMessage, string.Empty));
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Deletes the specified UserViewModel 
        /// </summary>  
        public override void DeleteViewModel(UserViewModel contextViewModel, bool executeAsync)
        {
            // The user view model is sent both as context and as input, with no view models to
            // refresh.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, executeAsync);
        }
    }
}
