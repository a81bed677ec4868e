/*
 * Opens the project user dialog for an entry and saves the result through the user service's
 * update operation. The entry can be edited in the parent list's administrative mode or when it is
 * the current user. SetupDialog links the dialog to that list and makes it read-only for a
 * non-administrator without write access. UpdateDialogModel then sends the dialog model as input,
 * asks for the entry and the parent list to be refreshed, and reports any failure as a localized
 * general error while a wait cursor is shown.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand]
    public class ProjectUserEntryViewEditProjectUserCommand : UpdateViewWithDialogCmd<ProjectUserEntryViewModel, ProjectUserDialogModel>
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
            get { return "UpdateProjectUser"; }
        }

        /// <summary>
        /// Gets view models to refresh
        /// </summary>
        /// <param name="contextViewModel">Context view model</param>
        private List<ViewModel> GetViewModelsToRefresh(ProjectUserEntryViewModel contextViewModel)
        {
            // The entry is always refreshed. The parent list is added only when it is found, so a
            // missing parent gives a one-element list.
            List<ViewModel> viewModels = new List<ViewModel>();

            viewModels.Add(contextViewModel);

            ProjectUsersViewModel projectUsersViewModel = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);

            if (projectUsersViewModel != null)
            {
                viewModels.Add(projectUsersViewModel);
            }

            return viewModels;
        }

        /// <summary>
        /// Determines whether this instance can execute
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <returns>True if it can execute, false otherwise</returns>
        public override bool CanExecute(ProjectUserEntryViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            ProjectUsersViewModel projectUsersViewModel = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);

            if (projectUsersViewModel == null)
            {
                return false;
            }

            // Outside administrative mode, a user can still edit their own entry.
            return projectUsersViewModel.IsAdministrativeMode || contextViewModel.IsCurrentUser;
        }

        /// <summary>
        /// Updates the dialog view model
        /// </summary>
        /// <param name="contextViewModel">view model to execute command for</param>
        /// <param name="dialogModel">dialog view model</param>
        /// <param name="executeAsync">perform operation asynchronously</param>
        public override void UpdateDialogModel(ProjectUserEntryViewModel contextViewModel, ProjectUserDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is removed from the view model factory before the operation, but it
            // is still passed below as the operation's input.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            try
            {
                // The cursor is forced inside the try, and the finally block resets it whether or
                // not the update succeeds.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectUserEntryViewModel));

                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
                // The dialog model is the operation's input, and the entry plus its parent list
                // are the view models to refresh afterwards.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, dialogModel, viewModelsToRefresh, false);
            }
            catch (Exception mce)
            {
                // The exception message is localized first, with a could-not-update message naming
                // the login as the fallback. The error is recorded rather than rethrown.
                string message = LocalizationService.Localize(mce.Message, false);

                if (string.IsNullOrEmpty(message))
                {
                    message = LocalizationService.Localize(LocalizationService.BuildMessage(BackstageMessagesEnum.ProjectUserViewModel_MsgBoxMessage_CouldNotUpdateUser.ToString(), contextViewModel.DatabaseUserLogin));
                }

                ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #region Protected Methods

        protected override void SetupDialog(ProjectUserEntryViewModel contextViewModel, ProjectUserDialogModel dialogModel)
        {
            // Set before base.SetupDialog runs; it is null when the parent is not a
            // ProjectUsersViewModel.
            dialogModel.ProjectUsersView = contextViewModel.ParentViewModel as ProjectUsersViewModel;

            base.SetupDialog(contextViewModel, dialogModel);

            // With no active database user the dialog stays editable, and administrators are not
            // made read-only here.
            if (ApplicationService.ActiveDatabaseUser != null && 
                ! ApplicationService.ActiveDatabaseUser.IsAdministrator &&
                ! dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }

        }

        #endregion Protected Methods
    }
}
