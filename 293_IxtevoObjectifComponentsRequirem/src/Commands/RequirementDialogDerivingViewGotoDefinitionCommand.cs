using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The command to browse the selected derived source goal in the model tree
    /// </summary>
    /// <remarks>
    /// Command with RiaViewModel.CmdContextIndependentAttribute: Regardless of which Navigator or Editor is currently active,
    ///     the command always uses the same Navigator.
    ///     Only commands which are valid and useful in any context can have the ViewModelContextIndependentCommand attribute.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    public class RequirementDialogDerivingViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogDerivingViewModel>
    {
        #region Overrides of ExecuteCmd<RequirementDialogDerivingViewModel>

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

        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogDerivingViewModel contextViewModel)
        {
            // SourceRequirement is dereferenced without a null check, so the row is expected to
            // have a source requirement.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceRequirement.EntityId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogDerivingViewModel contextViewModel)
        {
            // Only the clicked row view is refreshed after the operation.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(RequirementDialogDerivingViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Both Execute overloads use SourceRequirement.EntityId, so the menu action and the
        /// context-browser query address the same requirement.
        /// </summary>
        public override void Execute(RequirementDialogDerivingViewModel contextViewModel, object contextView)
        {
            // selectEntityInView asks for the source requirement to be selected once the tree has
            // been browsed to it.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceRequirement.EntityId, ModelServiceId, OperationId,
                 GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), selectEntityInView: true);
        }

        /// <summary>
        /// Here the caller decides on async and receives the browser view model, and nothing is
        /// selected.
        /// </summary>
        public override ViewModel Execute(RequirementDialogDerivingViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceRequirement.EntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion
    }
}
