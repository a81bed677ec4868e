/*
 * Deletes a project user entry through the user service's delete operation, using the confirmation
 * caption and question built here. The command can run only while the parent project users view is
 * in administrative mode. A wait cursor is forced during the operation and reset in the finally
 * block. Failures become a localized general error instead of propagating, and deleting the
 * session's own project user re-authenticates the session without it.
 */
using System;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(900)]
    public class ProjectUserEntryViewDeleteCommand : DeleteViewCmd<ProjectUserEntryViewModel>
    {
        /// <summary>
        /// Model service identifier
        /// </summary>
        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
        }

        /// <summary>
        /// Operation service identifier
        /// </summary>
        private string OperationId
        {
            get { return "DeleteProjectUser"; }
        }

        /// <summary>
        /// Determines whether this instance can execute
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <returns>True if it can execute, false otherwise</returns>
        public override bool CanExecute(ProjectUserEntryViewModel contextViewModel)
        {
            // A null context, or one with no ProjectUsersViewModel ancestor, cannot be deleted.
            if (contextViewModel == null)
            {
                return false;
            }

            ProjectUsersViewModel projectUsersViewModel = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);

            if (projectUsersViewModel == null)
            {
                return false;
            }

            return projectUsersViewModel.IsAdministrativeMode;
        }

        /// <summary>
        /// Gets user confirmation caption
        /// </summary>
        /// <returns>caption</returns>
        protected override string GetConfirmCaption(ProjectUserEntryViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize(BackstageMessagesEnum.ProjectUserViewModel_MsgBoxCaption_DeleteUser.ToString());

            // A localized text starting with "@" is replaced by an English fallback caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }

            return caption;
        }

        /// <summary>
        /// Gets user confirmation question
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <param name="contextView">context view</param>
        /// <returns>question</returns>
        protected override string GetConfirmQuestion(ProjectUserEntryViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize(BackstageMessagesEnum.ProjectUserViewModel_MsgBoxQuestion_DeleteUser.ToString());

            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the user {0}?";
            }

            // {0} receives the entry's DatabaseUserLogin, so a login "x1" with the fallback text
            // gives "Are you sure you want to delete the user x1?".
            return string.Format(question, contextViewModel.DatabaseUserLogin);
        }

        /// <summary>
        /// Executes the view command (delete)
        /// </summary>
        /// <param name="contextViewModel">view model to delete</param>
        /// <param name="executeAsync">perform operation asyncronously</param>
        public override void DeleteViewModel(ProjectUserEntryViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectUsersViewModel));

            try
            {
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false);

                // The comparison ignores the entity version. The session's project user id is
                // cleared before ReAuthenticate, so the new authentication no longer refers to the
                // deleted user.
                if (contextViewModel.EntityId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.SessionInfo).ProjectUserEntityId))
                {
                    ((ObjectifSessionInfo)ViewModelService.SessionInfo).ProjectUserEntityId = null;
                    ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
                }
            }
            catch (Exception mce)
            {
                // The exception message is tried as a localization key first. If that yields
                // nothing, a could-not-delete message naming the login is built instead.
                string message = LocalizationService.Localize(mce.Message, false);

                if (string.IsNullOrEmpty(message))
                {
                    message = LocalizationService.Localize(LocalizationService.BuildMessage(BackstageMessagesEnum.ProjectUserViewModel_MsgBoxMessage_CouldNotDeleteUser.ToString(), contextViewModel.DatabaseUserLogin));
                }

                // The error is recorded in the error provider and not rethrown, so the command
                // returns normally after a failed delete.
                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
            }
            finally
            {
                // The finally block resets the wait cursor forced before the try, whether or not
                // the delete succeeded.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
