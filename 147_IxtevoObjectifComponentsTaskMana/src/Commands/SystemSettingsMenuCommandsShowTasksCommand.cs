/*
 * Opens the system-wide task configurations pane in the document host from the system settings
 * menu. The pane is queried for the active database user's view model rather than for the menu
 * context. It is cached and returned without any preselection. A wait cursor covers the query and
 * is reset in finally. If there is no active database user, no pane is produced.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.SystemSettingsMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SystemSettingsMenuCommandsShowTasksCommand :
        ProceedToNextViewCmd<ViewModel, SystemTaskConfigurationsPaneModel>
    {
        protected override void ShowView(SystemTaskConfigurationsPaneModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        [SuppressMessage("ReSharper", "SameParameterValue")]
        public override SystemTaskConfigurationsPaneModel? QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                // The user's view model, not contextViewModel, is the query context here.
                var dbUserVm = ApplicationService.ActiveDatabaseUser?.ToViewModel();
                if (dbUserVm == null)
                {
                    // With no active database user, the method returns null; the finally block
                    // still resets the cursor.
                    return null;
                }
                SystemTaskConfigurationsPaneModel systemTaskConfigurationsPaneModel =
                    ViewModelService.QueryViewModel<SystemTaskConfigurationsPaneModel>(dbUserVm, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(systemTaskConfigurationsPaneModel);

                return systemTaskConfigurationsPaneModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Access requires database administrator rights or administrator rights in the current
            // context.
            return ApplicationService.ActiveDatabaseUser is {IsAdministrator: true} ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsAdministrativeCommand => true;
    }
}
