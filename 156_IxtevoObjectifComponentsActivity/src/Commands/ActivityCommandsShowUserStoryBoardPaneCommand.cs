/*
 * Opens a user story board pane for an Activity entity. Execute sets a wait cursor and asks the
 * goto-definition service to open the workspace of DevianceContextEntityId. Only if that succeeds
 * does it query the pane model and open it in the document content host. The cursor override is
 * reset in a finally block, so it is cleared whether the workspace fails to open, the query throws
 * or the pane opens.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(2200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]

    public class ActivityCommandsShowUserStoryBoardPaneCommand : GenericExecuteAndProceedCmd<UserStoryBoardPaneModel>
    {
        /// <summary>
        /// Service identifier that these overrides hand to the generic execute-and-proceed base; it
        /// is paired with OperationId below.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService";

        protected override string OperationId => "CreateUserStoryBoardPane";

        /// <summary>
        /// Only the view model the command ran on is listed for refresh; nothing else is added.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override void ShowViewToProceed(UserStoryBoardPaneModel viewModelToProceed)
        {
            // A null result opens no pane, so null is never passed on to the pane service.
            if(viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true);
            }
        }
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UserStoryBoardPaneModel));
            try
            {
                // The new workspace context from the out parameter is discarded, and the pane
                // model is still queried with the original contextViewModel.
                if (!OpenElementWorkspace(contextViewModel, out _))
                {
                    return;
                }
                var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                ShowViewToProceed(viewModelToProceed);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Opens the workspace context for the new contextual workspace (if applicable)
        /// </summary>
        /// <param name="contextViewModel">The context view model for the execution of the command before the change of workspace loading</param>
        /// <param name="newWorkspaceContextViewModel">The new workspace context to be used for the changed workspace</param>
        /// <returns>Boolean value indicating whether the workspace has been properly loaded</returns>
        public bool OpenElementWorkspace(ViewModel contextViewModel, out ViewModel newWorkspaceContextViewModel)
        {
            // contextViewModel is not used here: the workspace opened is the one for
            // DevianceContextEntityId, and both the result and the out value come straight from
            // the service.
            var openElementWorkspaceResult = GotoDefinitionService.OpenElementWorkspace(DevianceContextEntityId, out newWorkspaceContextViewModel);
            return openElementWorkspaceResult;
        }
    }
}
