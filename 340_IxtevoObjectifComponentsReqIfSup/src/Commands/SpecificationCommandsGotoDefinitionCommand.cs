/*
 * Navigates from a Specification or SpecificationRevision to its definition by querying the
 * browser service's QueryBrowserForGotoSemanticElement operation through GotoDefinitionService.
 * Both Execute overloads use DevianceContextEntityId, and the refresh list holds only the context
 * view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// The two entity type attributes bind the same command to specifications and to their
    /// revisions.
    /// </summary>
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [PopupCommand(1)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
    public class SpecificationCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The overload with a view runs the full navigation. It passes no conversation,
            // followed by the flags true and false.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                GetExecuteAsync(contextViewModel), null, true, false);
        }

        protected override IEnumerable<RiaFramework.RiaViewModel.ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // The single input view model is built from the context entity id alone.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        /// <summary>
        /// This overload does not navigate. It returns the view model produced by querying the
        /// context browser, with the caller deciding whether it runs asynchronously.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                                                            GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
