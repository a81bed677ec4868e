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
    [CommandPosition(400)]
    [IsSessionContextIndependent]
    public class DerivingGoalViewGotoDefinitionCommand : ExecuteCmd<DerivingGoalViewModel>
    {
        #region Overrides of ExecuteCmd<DerivingGoalViewModel>

        /// <summary>
        /// The service id is resolved by name as a string, so a rename of the browser service type
        /// is not caught by the compiler and this literal must follow it.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(DerivingGoalViewModel contextViewModel)
        {
            // Only the goal's server id is passed on; the view model itself is not sent to the
            // browser service.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ServerElementId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(DerivingGoalViewModel contextViewModel)
        {
            // Only the clicked goal view is refreshed after the operation, not the dialog that
            // contains it.
            return new List<ViewModel> { contextViewModel};
        }

        protected override bool GetExecuteAsync(DerivingGoalViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Both Execute overloads pass the same element id, service and operation, so the menu
        /// action and the context-browser query stay in step.
        /// </summary>
        public override void Execute(DerivingGoalViewModel contextViewModel, object contextView)
        {
            // selectEntityInView asks for the goal to be selected once the model tree has been
            // browsed to it.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ServerElementId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), selectEntityInView: true);
        }

        /// <summary>
        /// Unlike the other overload, the caller decides on async here and receives the browser
        /// view model instead of a selection.
        /// </summary>
        public override ViewModel Execute(DerivingGoalViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ServerElementId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion
    }
}
