/*
 * Implements a read-access "go to definition" command for a TestCaseAttachRshipViewModel,
 * targeting the element identified by its ServerFileProductId rather than a test case. Both
 * Execute overloads pass GotoDefinitionService that id, the browser service id, the
 * goto-definition operation id and a refresh list holding just the context view model.
 * GetInputViewModels builds its single input view model from the same id, so every path names the
 * same target element. The view-bound overload delegates fully to GotoDefinition, while the
 * boolean overload returns the result of QueryContextBrowser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class TestCaseAttachRshipViewGotoDefinitionCommand : ExecuteCmd<TestCaseAttachRshipViewModel> 
    {
        protected override string ModelServiceId 
        {
            get 
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId 
        {
            get 
            {
                return "QueryBrowserForGotoDefinition";
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(TestCaseAttachRshipViewModel contextViewModel) 
        {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class async decision. Only the view-bound Execute reads it; the boolean
        /// overload uses the flag the caller passes.
        /// </summary>
        protected override bool GetExecuteAsync(TestCaseAttachRshipViewModel contextViewModel) 
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(TestCaseAttachRshipViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ServerFileProductId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// As an iterator, this creates the input view model only when the sequence is enumerated,
        /// and it yields exactly one.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(TestCaseAttachRshipViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ServerFileProductId);
        }

        public override ViewModel Execute(TestCaseAttachRshipViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ServerFileProductId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
