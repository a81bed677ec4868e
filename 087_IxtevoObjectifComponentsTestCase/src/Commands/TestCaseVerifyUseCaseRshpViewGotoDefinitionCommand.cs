/*
 * Implements a read-access "go to definition" command on a TestCaseVerifyUseCaseRshpViewModel,
 * targeting the use case named by its UseCaseId. Both Execute overloads and GetInputViewModels use
 * that id, together with the browser service id and the QueryBrowserForGotoDefinition operation.
 * The relationship view model itself is the only entry in the refresh list. The view-bound Execute
 * takes its async flag from GetExecuteAsync, while the boolean overload returns
 * QueryContextBrowser's result for the caller's flag.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class TestCaseVerifyUseCaseRshpViewGotoDefinitionCommand : ExecuteCmd<TestCaseVerifyUseCaseRshpViewModel>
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

        protected override List<ViewModel> GetViewModelsToRefresh(TestCaseVerifyUseCaseRshpViewModel contextViewModel) {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Keeps the base decision as it is; only the view-bound Execute reads it.
        /// </summary>
        protected override bool GetExecuteAsync(TestCaseVerifyUseCaseRshpViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(TestCaseVerifyUseCaseRshpViewModel contextViewModel, object contextView) {

            // contextviewmodel is consumer here since we want to exclude the acting element in the browser dialog
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Yields exactly one input view model, built from UseCaseId only when the sequence is
        /// enumerated. The input and both Execute paths therefore name the same use case.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(TestCaseVerifyUseCaseRshpViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.UseCaseId);
        }

        public override ViewModel Execute(TestCaseVerifyUseCaseRshpViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.UseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
