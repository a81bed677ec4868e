/*
 * Read-access navigation command for both SpecHierarchy and SpecHierarchyRevision entities that
 * asks the core browser service to go to the semantic element behind the current entity. Both
 * Execute overloads hand GotoDefinitionService the same service id, operation id and refresh list.
 * The view-based overload takes its async flag from GetExecuteAsync and returns nothing. The other
 * overload uses the caller's flag and returns the resulting view model. GetInputViewModels
 * supplies the single input model, built from the same entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsGoToDefinitionCommand.
    /// <see cref="SpecHierarchyCommandsGoToDefinitionCommand"/>
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecHierarchyRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SpecHierarchyCommandsGoToDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandGoToDefinitionCommand.
        /// </param>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // The refresh list holds only the context view model, and each Execute overload builds
            // a fresh list on every call.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandGoToDefinitionCommand.
        /// </param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandGoToDefinitionCommand.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This overload runs when the command is invoked against a view; whatever
            // GotoDefinition produces is not returned to the caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandGoToDefinitionCommand.
        /// </param>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Because this method is an iterator, GetInputViewModel runs only when the sequence is
            // enumerated, and each enumeration yields exactly one model.
            yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId, null);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandGoToDefinitionCommand.
        /// </param>
        /// <param name="executeAsync">Whether the operation runs asynchronously.</param>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the view-based overload, this one uses the caller's executeAsync instead of
            // GetExecuteAsync and returns the browser result.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }
}
