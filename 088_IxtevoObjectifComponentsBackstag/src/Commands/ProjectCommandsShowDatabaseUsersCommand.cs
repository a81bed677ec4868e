/*
 * Opens the database users list as a document pane from a project's command set, and is offered
 * only to an active administrator. QueryViewModelToProceed shows a wait cursor, then returns a
 * database users view model already open in a pane if there is one. Otherwise it runs the database
 * user service's query operation and caches the result. ShowViewToProceed makes the workspace
 * visible and opens the view model in the document content host. IsVisible delegates to
 * CanExecute, so the command is hidden in exactly the cases where it cannot run.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    using CoreComponent.CoreViewServices;
    using CoreComponent.CoreViewServices.Commands;

    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectCommandsShowDatabaseUsersCommand : GenericExecuteAndProceedCmd<DatabaseUsersViewModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryDatabaseUsers"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }


        protected override void ShowViewToProceed(DatabaseUsersViewModel viewModelToProceed)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, activateDiagramAfterOpening: true);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // A missing active user short-circuits to false before IsAdministrator is read.
            return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand => true;
        
        public override DatabaseUsersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The strong override ties the wait cursor to the system menu view model type for
                // the duration of the lookup; finally undoes it.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));

                // If a database users pane is already open, its view model is returned at once,
                // avoiding a second query and a second pane.
                var databaseUsersViewModel = WpfViewService.PaneService.GetPaneViewModels(cur => cur is DatabaseUsersViewModel).ToList();
                if (databaseUsersViewModel.Count > 0)
                {
                    return (DatabaseUsersViewModel)databaseUsersViewModel.FirstOrDefault();
                }

                databaseUsersViewModel = ViewModelCache.GetViewModels (cur => cur is DatabaseUsersViewModel).ToList();

                // Both operation arguments are the context view model. A null result passes the
                // cast, but a non-null result of another type throws.
                var viewModel = (DatabaseUsersViewModel)
                    ViewModelService.ExecuteOperation(
                        ModelServiceId, OperationId,
                        contextViewModel, contextViewModel);

                // Caching applies only to the freshly queried view model, never to one picked up
                // from an open pane.
                ViewModelCache.CacheViewModel (viewModel);
                return viewModel;
            }

            finally
            {
                // The finally block restores the cursor on every exit path, including the early
                // return and exceptions.
                ViewModelService.CursorService.ResetOverrideCursor();
            }

        }
    }
}
