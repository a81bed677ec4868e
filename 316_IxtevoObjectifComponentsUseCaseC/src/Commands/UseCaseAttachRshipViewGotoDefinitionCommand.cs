/*
 * Sends a goto-definition request for the file product that a UseCaseAttachRshipViewModel refers
 * to through GotoDefinitionService, using the browser service id and operation name below. Every
 * path targets ServerFileProductId rather than the relationship's own entity. The void Execute
 * takes its async flag from GetExecuteAsync, while the returning overload takes it from the caller
 * and returns the queried browser view model. GetInputViewModels supplies the input built from
 * that same id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Opens the browser and shows the selected File Product
    /// </summary>
    [IsSessionContextIndependent]
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class UseCaseAttachRshipViewGotoDefinitionCommand : ExecuteCmd<UseCaseAttachRshipViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(UseCaseAttachRshipViewModel contextViewModel)
        {
            // A new list per call that holds only the relationship view model, so just that view
            // is refreshed after the browser operation.
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(UseCaseAttachRshipViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <inheritdoc />
        public override void Execute(UseCaseAttachRshipViewModel contextViewModel, object contextView)
        {
            // The file product id, not the use case id, is the definition to open.
            GotoDefinitionService.GotoDefinition(
                contextViewModel,
                contextViewModel.ServerFileProductId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                GetExecuteAsync(contextViewModel)
            );
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(UseCaseAttachRshipViewModel contextViewModel)
        {
            // Yields exactly one input view model, built by GotoDefinitionService from
            // ServerFileProductId.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ServerFileProductId);
        }

        /// <inheritdoc />
        public override ViewModel Execute(UseCaseAttachRshipViewModel contextViewModel, bool executeAsync)
        {
            // Keeps the same target and refresh list as the void overload, but the caller decides
            // whether it runs asynchronously.
            return GotoDefinitionService.QueryContextBrowser(
                contextViewModel,
                contextViewModel.ServerFileProductId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }
}
