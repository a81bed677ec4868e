/*
 * Runs the employee presence service's presence query from a database user view and opens the
 * returned presence view model as a document pane. Execute calls the base Execute with the async
 * flag from GetExecuteAsync and casts the result. Only a non-null cast result reaches
 * ShowViewToProceed, which makes the workspace visible first. The user view model is the one
 * listed for refresh after the operation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DatabaseUserViewShowEmployeePresenceCommand:ExecuteAndProceedCmd<DatabaseUserViewModel, EmployeePresenceRecordingViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.EmployeePresenceService"; }
        }

        protected override string OperationId
        {
            get { return "QueryEmployeePresences"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(DatabaseUserViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(DatabaseUserViewModel contextViewModel)
        {            
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(DatabaseUserViewModel contextViewModel, object contextView)
        {
            // A null result, or one of another type, fails the as-cast, and the command then ends
            // without opening anything.
            var viewModelToProceed = Execute(contextViewModel, GetExecuteAsync(contextViewModel)) as EmployeePresenceRecordingViewModel;

            if (viewModelToProceed != null)
                ShowViewToProceed(viewModelToProceed);
        }


        protected override void ShowViewToProceed(EmployeePresenceRecordingViewModel viewModelToProceed)
        {
            // Opening in the document content host comes after the workspace is made visible, with
            // activation requested after opening.
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, activateDiagramAfterOpening: true);
        }
    }
}
