/*
 * Opens the database user list from the system menu, for administrators only.
 * QueryViewModelToProceed supplies the list: an existing pane holding one is reused, otherwise
 * QueryDatabaseUsers builds a new list that is added to the view model cache. ShowViewToProceed
 * then makes the workspace visible and opens that list in the document host.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemMenuViewShowDatabaseUsersCommand : ExecuteAndProceedCmd<SystemMenuViewModel, DatabaseUsersViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryDatabaseUsers"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(SystemMenuViewModel contextViewModel)
        {
            return new List<ViewModel>(new[] { contextViewModel });
        }
        
        protected override bool GetExecuteAsync(SystemMenuViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override ViewModel Execute(SystemMenuViewModel contextViewModel, bool executeAsync)
        {
            return null;
        }

        protected override void ShowViewToProceed(DatabaseUsersViewModel viewModelToProceed)
        {
            // The workspace is made visible before the pane is opened in the document content
            // host.
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true, true, false);
        }
        
        public override bool CanExecute(SystemMenuViewModel contextViewModel)
        {
            // A missing active database user counts as no access, unlike the delete command, where
            // only a known non-administrator is refused.
            return (ApplicationService.ActiveDatabaseUser != null) && ApplicationService.ActiveDatabaseUser.IsAdministrator;
        }

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }

        public override DatabaseUsersViewModel QueryViewModelToProceed(SystemMenuViewModel contextViewModel)
        {
            try
            {
                // The wait cursor is set inside the try, so the finally block resets it on every
                // return path, including the early return for an existing pane.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));
                var matchingViewModelsAlreadyOnRiaFramework = WpfViewService.PaneService.GetPaneViewModels(cur => cur is DatabaseUsersViewModel).ToList();
                if (matchingViewModelsAlreadyOnRiaFramework.Count > 0)
                {
                    // When several panes hold a user list, the first one returned by
                    // GetPaneViewModels is reused and no operation runs.
                    return (DatabaseUsersViewModel)matchingViewModelsAlreadyOnRiaFramework.FirstOrDefault();
                }

                matchingViewModelsAlreadyOnRiaFramework = ViewModelCache.GetViewModels(cur => cur is DatabaseUsersViewModel).ToList();

                // Without an open pane, a fresh list is always queried from the service. The
                // result is cast to the list type and cached before being returned.
                var viewModel = (DatabaseUsersViewModel)ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
                ViewModelCache.CacheViewModel(viewModel);
                return viewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
