/*
 * Navigates from a user story board to its definition by delegating to GotoDefinitionService with
 * the browser service's QueryBrowserForGotoSemanticElement operation. Both Execute overloads pass
 * the same service and operation ids and a refresh list holding only the context view model. They
 * differ in the service method they call and in where the async flag comes from.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UserStoryBoardCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        ///<summary>
        /// ID of the model service operation.
        ///</summary>
        protected override string OperationId =>@"QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Define which list of viewmodels should be refreshed when this command has been successfully executed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            List<ViewModel> viewModelToReturn = new List<ViewModel>() { contextViewModel };
            return viewModelToReturn;
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Interactive path: the async flag comes from GetExecuteAsync, which defers to the
            // base.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Yields one input view model built by the service for the context entity id. Because
            // this is an iterator, the value is produced only when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Non-interactive path: queries the context browser with the caller's async flag and
            // returns its result.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
