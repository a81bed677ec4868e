/*
 * Runs the employee presence service's presence query for a database user entity and opens the
 * result as a document pane. The command is tagged for the database user entity type, needs read
 * access, and is marked as independent of the session context. Execute passes the context view
 * model and the flag from GetExecuteAsync to the base Execute, then casts what comes back. Only
 * when that cast gives a presence view model does it call ShowViewToProceed. The context view
 * model is the one listed for refresh.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DatabaseUserCommandsShowEmployeePresenceCommand : GenericExecuteAndProceedCmd<EmployeePresenceRecordingViewModel>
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
            // The as-cast gives null when the operation returns nothing or some other type, and in
            // that case no pane is opened.
            var viewModelToProceed = Execute(contextViewModel, GetExecuteAsync(contextViewModel)) as EmployeePresenceRecordingViewModel;

            if (viewModelToProceed != null)
                ShowViewToProceed(viewModelToProceed);
        }


        protected override void ShowViewToProceed(EmployeePresenceRecordingViewModel viewModelToProceed)
        {
            // The workspace is made visible before the view model is opened in the document
            // content host, with activation requested after opening.
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, activateDiagramAfterOpening: true);
        }
    }
}
