using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Provides a command for navigating to the definition of a Goal.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [PopupCommand(1)]
    [IsSessionContextIndependent]
    public class GoalCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Gets the model service identifier.
        /// </summary>
        /// <value>The model service identifier.</value>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Gets the operation identifier.
        /// </summary>
        /// <value>The operation identifier.</value>
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Gets the view models to refresh.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the view model the command was started from is refreshed after navigation;
            // other open views are left untouched.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets a value indicating whether the command should be executing asynchronously.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Returns the base decision unchanged and is passed on to GotoDefinitionService by the
            // context-menu Execute.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Executes the Goal Goto Definition command.
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel.</param>
        /// <param name="contextView">The contextView.</param>
        public override void Execute(ViewModel contextViewModel,
            object contextView)
        {
            // Navigation goes through the browser service operation named above; because of
            // IsSessionContextIndependent and the revision entity type, this also runs for
            // revisions.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Gets the input view models for this command.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // A single input view model is yielded for the context entity; null is passed as its
            // second argument.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        /// <summary>
        /// Executes this command synchronously or asynchronously.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="executeAsync"></param>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // This overload takes the async flag from the caller instead of from GetExecuteAsync,
            // and returns the browser view model it finds.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId,
                OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
