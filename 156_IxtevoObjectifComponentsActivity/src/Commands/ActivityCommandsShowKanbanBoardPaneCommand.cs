/*
 * Opens the kanban board pane for an activity. Execute shows a wait cursor and first opens the
 * workspace of the element identified by DevianceContextEntityId, stopping if that fails. It then
 * gets the pane model by calling the inherited two-argument Execute with the flag from
 * GetExecuteAsync. A non-null result is shown in the document content host. The cursor override is
 * reset in a finally block, so an early return or an exception never leaves the wait cursor set.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(3000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityCommandsShowKanbanBoardPaneCommand : GenericExecuteAndProceedCmd<KanbanBoardPaneModel>
    {

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService";
        protected override string OperationId => "QueryKanbanBoardPane";

        /// <summary>
        /// Only the context view model itself is listed for refresh after the operation runs.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            var result = base.GetExecuteAsync(contextViewModel);
            return result;
        }

        /// <summary>
        /// The null check means a failed or mistyped query opens no pane instead of passing null to
        /// the pane service.
        /// </summary>
        protected override void ShowViewToProceed(KanbanBoardPaneModel viewModelToProceed)
        {
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true);
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The wait cursor is keyed to the KanbanBoardPaneModel type and stays until
            // ResetOverrideCursor in the finally block below.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(KanbanBoardPaneModel));
            try
            {
                ViewModel kanbanWorkspace;
                // If the workspace cannot be opened, the command returns before any query is made,
                // and the finally block still restores the cursor.
                if (!OpenElementWorkspace(contextViewModel, out kanbanWorkspace))
                    return;
                var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                if (viewModelToProceed != null)
                {
                    ShowViewToProceed(viewModelToProceed);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }        

        public override KanbanBoardPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The "as" cast turns any result that is not a KanbanBoardPaneModel into null, which
            // Execute then skips.
            return Execute(contextViewModel, GetExecuteAsync(contextViewModel)) as KanbanBoardPaneModel;
        }

        /// <summary>
        /// The element opened is the one identified by DevianceContextEntityId, not by the context
        /// view model, and the new workspace view model is returned through the out parameter.
        /// </summary>
        public bool OpenElementWorkspace(ViewModel contextViewModel, out ViewModel newWorkspaceContextViewModel)
        {
            return Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.OpenElementWorkspace(this.DevianceContextEntityId, out newWorkspaceContextViewModel);
        }
    }
}
