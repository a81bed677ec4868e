/*
 * Navigates from a SystemContextRule or a SystemContextRuleRevision to its semantic element's
 * definition through the QueryBrowserForGotoSemanticElement operation of the BrowserService. The
 * void Execute passes the service id, the operation id, DevianceContextEntityId, the refresh list
 * and GetExecuteAsync's flag to GotoDefinitionService.GotoDefinition. The overload that returns a
 * ViewModel sends the same values, but with the caller's executeAsync, to QueryContextBrowser and
 * returns its result. GetInputViewModels supplies a single input view model derived from the
 * context entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelCommand" />  which provides the command
    ///     for executing a browser operation to goto the definition of the element.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
    [CommandPosition(300)]
    [PopupCommand(1)] //Popup command position.
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    //--- End of Attribute Section ---
    public class SystemContextRuleCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Each call builds a fresh list holding only the context view model, which is
            // refreshed after the browser operation.
            return new List<ViewModel> { contextViewModel };
        }

        #endregion


        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---
        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async choice is taken from GetExecuteAsync, which defers to the base.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));

        }
        #endregion

        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Because this is an iterator, the input view model is created only during
            // enumeration. Each enumeration yields exactly one item.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        #endregion

        #region Implementation of ISimpleViewModelCommand

        /// <inheritdoc />
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // The caller's executeAsync is passed through unchanged, and the view model from
            // QueryContextBrowser is returned.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion

        //--- End of Additional Code Section ---
    }
}
