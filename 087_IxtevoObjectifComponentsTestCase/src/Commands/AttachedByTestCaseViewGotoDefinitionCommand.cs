/*
 * Implements a read-access "go to definition" command for an AttachedByTestCaseViewModel,
 * targeting the element named by the model's TestCaseId. Both Execute overloads give
 * GotoDefinitionService the same browser service id, goto-definition operation id and refresh
 * list. The view-bound overload hands the whole flow to GotoDefinition. The boolean overload
 * returns whatever QueryContextBrowser yields, using the caller's async flag.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class AttachedByTestCaseViewGotoDefinitionCommand : ExecuteCmd<AttachedByTestCaseViewModel>
    {
        protected override string ModelServiceId {
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId {
            get {
                return "QueryBrowserForGotoDefinition";
            }
        }

        /// <summary>
        /// A new list holding only the context view model is built on each call, so a caller can
        /// change it without affecting later calls.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(AttachedByTestCaseViewModel contextViewModel) {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Returns the base class decision unchanged. Only the view-bound Execute consults it; the
        /// boolean overload takes its flag from the caller.
        /// </summary>
        protected override bool GetExecuteAsync(AttachedByTestCaseViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AttachedByTestCaseViewModel contextViewModel, object contextView) {

            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(AttachedByTestCaseViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
