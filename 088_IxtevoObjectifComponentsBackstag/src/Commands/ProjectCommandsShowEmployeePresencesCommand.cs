/*
 * Opens employee presence recording as a document pane from a project's command set. Unlike the
 * cost centers and database users commands, it overrides neither CanExecute nor IsVisible, and its
 * query never looks for an already open pane. QueryViewModelToProceed runs the employee presence
 * service's query under a wait cursor, caches the result and returns it. ShowViewToProceed makes
 * the workspace visible and opens the view model in the document content host.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectCommandsShowEmployeePresencesCommand : GenericExecuteAndProceedCmd<EmployeePresenceRecordingViewModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.EmployeePresenceService"; }
        }

        protected override string OperationId
        {
            get { return "QueryEmployeePresences"; }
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


        protected override void ShowViewToProceed(EmployeePresenceRecordingViewModel viewModelToProceed)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, activateDiagramAfterOpening: true);
        }

        public override EmployeePresenceRecordingViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The wait cursor override here is tied to the personal menu view model type, not
                // the system menu type used by the other project commands.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonalMenuViewModel));

                // The context view model serves as both operation arguments. A non-null result of
                // another type makes the cast throw, and the cursor is still reset.
                var employeePresenceRecordingViewModel  = (EmployeePresenceRecordingViewModel)
                    ViewModelService.ExecuteOperation(
                        ModelServiceId, OperationId,
                        contextViewModel, contextViewModel);

                // Every run caches the view model it just created; nothing checks for one cached
                // or opened earlier.
                ViewModelCache.CacheViewModel(employeePresenceRecordingViewModel);
                return employeePresenceRecordingViewModel;
            }
            finally
            {
                // Resetting in finally restores the cursor even when the operation or the cast
                // throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }

        }
    }
}
