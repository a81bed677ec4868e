/*
 * Runs the 'Edit...' command of the project menu. Its name comes from the base name, adjusted for
 * the project stereotype by the backstage menu service. Execute queries the project dialog, shows
 * it, and then either applies the changes or cancels. Disposal always happens. Setup makes the
 * dialog read-only unless the active project reports the user as admin and write access is not
 * false. After a successful update, the backstage menu is refreshed.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Edit...' command of an <see cref="ProjectMenuViewModel"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectMenuCommandsEditCommand : UpdateViewWithDialogCmd<ViewModel, ProjectDialogModel>
    {
        /// <inheritdoc />
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ProjectDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null dialog from QueryDialog ends the command without showing or disposing
            // anything.
            ProjectDialogModel dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            // The finally block runs OnDisposeDialog whether the dialog was accepted, cancelled or
            // threw.
            try
            {
                // A true result from ShowDialog leads to the update; otherwise the cancel handling
                // runs.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                    UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
                }
                else
                {
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        /// <inheritdoc />
        protected override void SetupDialog(ViewModel contextViewModel, ProjectDialogModel dialogModel)
        {
            // If the active project is not a ProjectViewModel, IsReadOnly is left at the value it
            // already had.
            if (!(WorkspaceService.GetActiveProject() is ProjectViewModel prj))
            {
                return;
            }

            // Admin rights are taken from the active project's context, not from the organization.
            bool isOrgAdmin = prj.CurrentUserIsAdminInContext;
            // For example, an admin with HasWriteAccessKind false gets read-only, and a non-admin
            // always gets read-only.
            dialogModel.IsReadOnly = !isOrgAdmin || dialogModel.HasWriteAccessKind == false;
        }

        /// <summary>
        /// Overridden so that every update made through this command also refreshes the backstage
        /// menu.
        /// </summary>
        public override void UpdateDialogModel(ViewModel contextViewModel, ProjectDialogModel dialogModel, bool executeAsync)
        {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            // Runs only after the base update call has returned.
            WorkspaceService.RefreshBackstageMenu();
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
            => contextViewModel != null
               && (ApplicationService.ActiveDatabaseUser?.IsAdministrator == true
                   || WorkspaceService.CurrentUserIsAdminInContext());
    }
}
