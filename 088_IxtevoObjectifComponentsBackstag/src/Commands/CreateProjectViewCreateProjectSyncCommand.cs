/*
 * Creates a project from a template through a model service operation, after checking that a name
 * and a template are set and that the current database user is an administrator. Each failed check
 * writes a localized message to the output provider and returns before any operation runs.
 * IsCreationInProgress is set around the operation call and cleared on both the success and the
 * exception path. On success the returned entity id is pinned to the user board and the workspace
 * is refreshed. The project workspace is opened only when the id's entity type equals the Project
 * type name.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(position: 1300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CreateProjectViewCreateProjectSyncCommand : ExecuteCmd<CreateProjectViewModel>
    {
        /// <summary>
        /// Compared with the returned id's EntityTypeId, so only a created Project opens a
        /// workspace; any other entity type is pinned and refreshed but not opened.
        /// </summary>
        private const string PROJECT_FULL_NAME = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService"; }
        }

        protected override string OperationId
        {
            get { return "CreateProjectFromTemplate"; }
        }

        /// <summary>
        /// Only the dialog's own view model is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(CreateProjectViewModel contextViewModel)
        {
            return new List<ViewModel>{ contextViewModel };
        }

        /// <summary>
        /// Overridden without change, so the base class alone decides whether the operation runs
        /// asynchronously.
        /// </summary>
        protected override bool GetExecuteAsync(CreateProjectViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CreateProjectViewModel contextViewModel, object contextView)
        {
            #region Checks
            // A null or empty name stops here; the override cursor is reset so a busy cursor does
            // not remain after the early return.
            if (string.IsNullOrEmpty(contextViewModel.Name))
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                OutputProvider.Instance.AddMessage(
                    LocalizationService.Localize("CreateProjectViewModel_MsgBoxMessage_PleaseSpecifyProjectName"));
                return;
            }

            if (contextViewModel.SelectedTemplateId == null)
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                OutputProvider.Instance.AddMessage(
                    LocalizationService.Localize("CreateProjectViewModel_MsgBoxMessage_PleaseSpecifyProjectTemplate"));
                return;
            }

            // The user view model is refreshed, with the cache allowed, before IsAdministrator is
            // read; a null user is treated the same as a non-administrator.
            ViewModelService.RefreshViewModel(contextViewModel.CurrentDatabaseUser, useCache: true);
            if (contextViewModel.CurrentDatabaseUser == null || !contextViewModel.CurrentDatabaseUser.IsAdministrator)
            {
                OutputProvider.Instance.AddMessage(
                    LocalizationService.Localize("CreateProjectViewModel_MsgBoxMessage_CurrentUserNoAdministrator"));
                return;
            }
            #endregion

            // This flag is set before the operation and is reset once the operation returns or fails.
            contextViewModel.IsCreationInProgress = true;
            var createdViewModels = new List<ViewModel>();
            EntityId projectId;

            try
            {
                var initialViewModels = new List<ViewModel> {contextViewModel};
                // The dialog is passed both as context and as the only initial view model; the
                // returned result's EntityId may be null.
                projectId = ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, initialViewModels, createdViewModels).EntityId;
            }
            catch (Exception)
            {
                // Any exception is caught here: the flag is cleared, a failure message with the
                // project name is written, and nothing after the try block runs.
                contextViewModel.IsCreationInProgress = false;
                OutputProvider.Instance.AddMessage(
                    LocalizationService.Localize("CreateProjectViewModel_MsgBoxMessage_CreationFailed"), contextViewModel.Name);
                return;
            }

            // Cleared on the success path as well, before pinning and refreshing.
            contextViewModel.IsCreationInProgress = false;

            // Pinning is skipped when the operation returned no id.
            if (projectId != null)
            {
                UserBoardTileService.TryToPinNewProjectToUserBoard(projectId);
            }

            // Runs even when projectId is null, so the workspace reflects whatever the operation
            // changed.
            WorkspaceService.RefreshWorkspace();

            if (projectId != null && projectId.EntityTypeId == PROJECT_FULL_NAME)
            {
                WorkspaceService.OpenProjectWorkspace(projectId);
            }
        }
    }
}
