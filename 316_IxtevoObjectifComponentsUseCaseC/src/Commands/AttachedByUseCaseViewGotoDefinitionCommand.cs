/*
 * Sends a goto-definition request for the use case that an AttachedByUseCaseViewModel points to
 * through GotoDefinitionService, using the browser service id and operation name below. Both
 * Execute overloads target UseCaseId rather than the view model's own entity and refresh only the
 * context view model. The void overload takes its async flag from GetExecuteAsync, while the
 * returning overload uses the caller's flag and hands back the view model that QueryContextBrowser
 * yields.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Opens the browser and shows the attaching Use Case.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandPosition(800)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class AttachedByUseCaseViewGotoDefinitionCommand : ExecuteCmd<AttachedByUseCaseViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(AttachedByUseCaseViewModel contextViewModel)
        {
            // A new one-element list is built on each call, so the refresh after the operation
            // covers just the view that issued the command.
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(AttachedByUseCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <inheritdoc />
        public override void Execute(AttachedByUseCaseViewModel contextViewModel, object contextView)
        {
            // This form returns nothing. The async choice comes from GetExecuteAsync, not from the
            // caller.
            GotoDefinitionService.GotoDefinition(
                contextViewModel,
                contextViewModel.UseCaseId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc />
        public override ViewModel Execute(AttachedByUseCaseViewModel contextViewModel, bool executeAsync)
        {
            // Same arguments as the void overload, except that executeAsync is passed through
            // unchanged and the queried browser view model is returned.
            return GotoDefinitionService.QueryContextBrowser(
                contextViewModel,
                contextViewModel.UseCaseId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }
    }
}
