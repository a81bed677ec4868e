/*
 * Opens license management in the workspace document area and offers it only to administrators.
 * CanExecute and IsVisible apply the same test, so the command is neither shown nor run without an
 * active database user who is an administrator. QueryViewModelToProceed reuses an existing license
 * management view model. It looks first among the open pane view models, then in the view model
 * cache. Only when neither has one does it run the QueryLicenseManagementView operation of the
 * database user service, and it caches the new result.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemSettingsMenuViewShowLicenseManagementCommand : ExecuteAndProceedCmd<SystemSettingsMenuViewModel, LicenseManagementViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

        protected override string OperationId => "QueryLicenseManagementView";

        public override bool IsAdministrativeCommand => true;

        protected override List<ViewModel> GetViewModelsToRefresh(SystemSettingsMenuViewModel contextViewModel)
            => new List<ViewModel> { contextViewModel };

        /// <inheritdoc />
        protected override bool GetExecuteAsync(SystemSettingsMenuViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override ViewModel Execute(SystemSettingsMenuViewModel contextViewModel, bool executeAsync)
        {
            return null;
        }

        /// <inheritdoc />
        protected override void ShowViewToProceed(LicenseManagementViewModel viewModelToProceed)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
        }

        public override bool CanExecute(SystemSettingsMenuViewModel contextViewModel)
        {
            // The null check comes first, and && short-circuits, so IsAdministrator is never read
            // on a null user.
            return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
        }

        public override bool IsVisible(SystemSettingsMenuViewModel contextViewModel)
        {
            return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
        }

        public override LicenseManagementViewModel QueryViewModelToProceed(SystemSettingsMenuViewModel contextViewModel)
        {
            try
            {
                // The wait cursor covers all three lookup stages below.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemSettingsMenuViewModel));
                // ToList materialises the filtered pane view models once, so Count and
                // FirstOrDefault act on the same snapshot.
                var cachedByPaneVms = WpfViewService.PaneService.GetPaneViewModels(cur => cur is LicenseManagementViewModel).ToList();
                if (cachedByPaneVms.Count > 0)
                {
                    return cachedByPaneVms.FirstOrDefault() as LicenseManagementViewModel;
                }

                // This lookup is reached only when no open pane holds the view, so a cached
                // instance is reused before the operation is run.
                var cachedVms = ViewModelCache.GetViewModels(cur => cur is LicenseManagementViewModel).ToList();
                if (cachedVms.Count > 0)
                {
                    return cachedVms.FirstOrDefault() as LicenseManagementViewModel;
                }

                // The direct cast throws if the operation returns another type; the finally block
                // still resets the wait cursor.
                var queryViewModel = (LicenseManagementViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
                ViewModelCache.CacheViewModel(queryViewModel);
                return queryViewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
