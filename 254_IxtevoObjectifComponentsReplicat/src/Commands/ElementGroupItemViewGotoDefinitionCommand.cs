/*
 * Navigates from an element group item to the definition of the element it targets. Activity
 * targets that are not pattern activities take an activity-specific route: GoToActivityDefinition
 * when executed from the UI, and the QueryBrowserForGotoActivityDefinition operation when queried.
 * All other targets use the general browser operation. Both routes refresh only the item itself,
 * and the command is disabled for targets that are deleted revision stubs.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using CoreServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ElementGroupItemViewGotoDefinitionCommand : ExecuteCmd<ElementGroupItemViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        public override void Execute(ElementGroupItemViewModel contextViewModel, object contextView)
        {
            // The activity route needs a non-null target id, a non-pattern activity and the
            // Activity entity type id; a null target falls through to the general route.
            if (contextViewModel.GroupItemTargetId != null && !contextViewModel.IsGroupTargetItemPatternActivity &&
                contextViewModel.GroupItemTargetId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                // This route passes false for the last argument instead of GetExecuteAsync.
                CoreServices.GotoDefinitionService.GoToActivityDefinition(contextViewModel,
                    contextViewModel.GroupItemTargetId,
                    GetViewModelsToRefresh(contextViewModel), false);
            }
            else
            {
                // The general route passes the service and operation ids and the result of
                // GetExecuteAsync.
                CoreServices.GotoDefinitionService.GotoDefinition(contextViewModel,
                    contextViewModel.GroupItemTargetId,
                    this.ModelServiceId,
                    this.OperationId,
                    GetViewModelsToRefresh(contextViewModel),
                    GetExecuteAsync(contextViewModel));
            }
        }

        /// <summary>
        /// Builds a new list on each call that holds only the item, so navigation refreshes nothing
        /// else.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ElementGroupItemViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(ElementGroupItemViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Repeats the branch choice of the other Execute but returns the queried context browser
        /// instead of navigating, and lets the caller decide whether it runs asynchronously.
        /// </summary>
        public override ViewModel Execute(ElementGroupItemViewModel contextViewModel, bool executeAsync)
        {
            if (contextViewModel.GroupItemTargetId != null && !contextViewModel.IsGroupTargetItemPatternActivity &&
                contextViewModel.GroupItemTargetId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                return CoreServices.GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.GroupItemTargetId, this.ModelServiceId, "QueryBrowserForGotoActivityDefinition", GetViewModelsToRefresh(contextViewModel),
                    executeAsync);
            }

            return CoreServices.GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.GroupItemTargetId, this.ModelServiceId, this.OperationId,
                GetViewModelsToRefresh(contextViewModel),
                executeAsync);
        }

        public override bool CanExecute(ElementGroupItemViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;

            // #17823: Disable 'Goto definition' for ElementGroupItem with Id of DeletedRevisionStubElement
            RevisionEntityId revisionEntityIdOfGroupItemTarget = contextViewModel.GroupItemTargetId as RevisionEntityId;
            // A target that is not a RevisionEntityId passes; a revision id passes unless it marks
            // a deleted revision stub.
            return revisionEntityIdOfGroupItemTarget == null || !revisionEntityIdOfGroupItemTarget.IsDeletedRevisionStub;
        }
    }
}
