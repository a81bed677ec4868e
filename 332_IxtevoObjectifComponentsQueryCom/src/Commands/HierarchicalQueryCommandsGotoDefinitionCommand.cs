/*
 * Navigates from a HierarchicalQuery or HierarchicalQueryRevision to its definition through
 * GotoDefinitionService. Both Execute overloads pass the same browser service id, the
 * QueryBrowserForGotoSemanticElement operation and a refresh list holding only the context view
 * model. The void overload takes its async flag from GetExecuteAsync. The overload that returns a
 * ViewModel takes the flag from its caller and returns the browser view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to Goto Definition of HierarchicalQuery
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [GenericeCommandForEntityType(typeof(HierarchicalQueryRevision))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class HierarchicalQueryCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// A new list holding only the context view model is built on each call, and both Execute
        /// overloads use it.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's async decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The async choice comes from GetExecuteAsync here, while the other overload lets the
            // caller decide it.
            GotoDefinitionService.GotoDefinition(
                contextViewModel, 
                DevianceContextEntityId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                GetExecuteAsync(contextViewModel),
                null,
                true,
                false);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Yields exactly one input view model, built from DevianceContextEntityId with null as
            // the second argument.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Returns whatever view model QueryContextBrowser produces for the same service,
            // operation and refresh list.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                DevianceContextEntityId,
                ModelServiceId,
                OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync,
                null);
        }
    }
}
