/*
 * Locates the target requirement of a derived-from relation in the model tree. It passes the
 * requirement's entity id to the browser service operation named by ModelServiceId and
 * OperationId. Both Execute overloads give GotoDefinitionService the same id, service and
 * operation names, and refresh list. The void overload navigates and selects the entity in the
 * view. The ViewModel overload only queries the context browser, using an async flag chosen by its
 * caller. GetInputViewModels supplies the same target id as a single input view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The command to browse the selected deriving goal in the model tree
    /// </summary>
    /// <remarks>
    /// Command with RiaViewModel.CmdContextIndependentAttribute: Regardless of which Navigator or Editor is currently active,
    ///     the command always uses the same Navigator.
    ///     Only commands which are valid and useful in any context can have the ViewModelContextIndependentCommand attribute.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    public class RequirementDialogDerivedFromViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogDerivedFromViewModel>
    {
        #region Overrides of ExecuteCmd<RequirementDialogDerivedFromViewModel>

        /// <summary>
        /// Passed as the service identifier to both GotoDefinitionService calls; being a plain
        /// string, a misspelling only shows up at run time.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            // Names the operation on the browser service above; both Execute overloads send this
            // same value.
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            // Yields exactly one input built from TargetRequirement's entity id, so
            // TargetRequirement must be set whenever this runs.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetRequirement.EntityId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            // Only the context view model itself is refreshed after the operation, not its parent
            // dialog.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(RequirementDialogDerivedFromViewModel contextViewModel)
        {
            // Keeps the base decision on asynchronous execution; only the void Execute overload
            // uses it, while the other overload takes the flag from its caller.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementDialogDerivedFromViewModel contextViewModel, object contextView)
        {
            // selectEntityInView: true makes this navigation also select the requirement, which
            // the query-only overload below does not request.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetRequirement.EntityId, ModelServiceId, OperationId,
                 GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), selectEntityInView: true);
        }

        public override ViewModel Execute(RequirementDialogDerivedFromViewModel contextViewModel, bool executeAsync)
        {
            // Returns the browser view model instead of navigating, so a caller can inspect or
            // show it itself.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetRequirement.EntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion
    }
}
