/*
 * Provides the Go To Definition command for IUninterpretedTextField entities and
 * IUninterpretedTextFieldRevision counterparts, requiring read access and marked independent of
 * the session context. Both Execute overloads pass DevianceContextEntityId, the BrowserService
 * identifier and the QueryBrowserForGotoSemanticElement operation to GotoDefinitionService, which
 * does the actual navigation. Refreshing is limited to the context view model. The single input
 * view model also comes from the service, so the command holds no fields and no state across
 * calls.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using WorkspaceViewModels = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Implementation of GotoDefinition command for UninterpretedTextField.
    /// 
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType(typeof(IUninterpretedTextField))]
    [GenericeCommandForEntityType(typeof(IUninterpretedTextFieldRevision))]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UninterpretedTextFieldCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// The server side ModelService to invoke the Execute method on
        /// </summary>
        protected override string ModelServiceId
        {
            // Identifier string of the target model service; a different value routes the request
            // to a different service.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// The operation to invoke on the ModelService
        /// </summary>
        protected override string OperationId
        {
            // Operation invoked on the service named by ModelServiceId; the two are always sent
            // together.
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Not needed. Just to avoid the default behavior of refreshing all views.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // A new list with only the context view model is created per call, so one caller's
            // changes never leak into another.
            return new System.Collections.Generic.List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Entry point when invoked from a view: GetExecuteAsync picks async mode, and the
            // trailing null, true and false arguments are handed to the service as they stand.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId,
                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // With yield, GetInputViewModel is called only once the sequence is enumerated, and
            // exactly one view model is produced.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // The caller decides executeAsync here, and the view model returned by the service
            // becomes this method's result.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId,
                 ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
