/*
 * Navigates from a Stakeholder or a StakeholderRevision to the definition of its semantic element
 * by running QueryBrowserForGotoSemanticElement on the BrowserService. Both Execute overloads hand
 * GotoDefinitionService the same service id, operation id, context entity id and refresh list. The
 * void overload calls GotoDefinition with the async flag from GetExecuteAsync. The overload that
 * returns a ViewModel calls QueryContextBrowser with the flag its caller passes.
 * GetInputViewModels yields a single input view model built from the context entity id.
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
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
    [CommandPosition(300)]
    [PopupCommand(1)] //Popup command position.
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    //--- End of Attribute Section ---
    public class StakeholderCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // A new one-element list is built on every call, and it holds only the context view
            // model.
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
            // GetExecuteAsync is evaluated here, so the base rule decides whether the navigation
            // runs asynchronously.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));

        }
        #endregion

        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // This is an iterator, so GetInputViewModel runs only when the sequence is enumerated,
            // and again on each enumeration. Each pass yields exactly one item.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        #endregion

        #region Implementation of ISimpleViewModelCommand

        /// <inheritdoc />
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the void overload, this one uses the caller's executeAsync directly and
            // returns the view model that QueryContextBrowser produces.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion

        //--- End of Additional Code Section ---
    }
}
