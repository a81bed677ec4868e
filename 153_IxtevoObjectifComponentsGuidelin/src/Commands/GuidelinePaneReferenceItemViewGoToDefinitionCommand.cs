/*
 * Navigates from a guideline pane reference item to the definition of the element it references.
 * Both Execute overloads branch on the referenced element's EntityTypeId: activities take a
 * dedicated path, and every other type goes through the browser service with the semantic-element
 * query. The overload that returns a view model routes both cases through QueryContextBrowser and
 * refreshes only the reference item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class GuidelinePaneReferenceItemViewGoToDefinitionCommand : ExecuteCmd<GuidelinePaneReferenceItemViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Only the reference item itself is refreshed after the query.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(GuidelinePaneReferenceItemViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(GuidelinePaneReferenceItemViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(GuidelinePaneReferenceItemViewModel contextViewModel, object contextView)
        {
            // The type identifier is compared as an exact string. An activity opens through
            // GoToActivityDefinition, which receives no view models to refresh and a literal false
            // instead of GetExecuteAsync.
            if (contextViewModel.ReferencedElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                GotoDefinitionService.GoToActivityDefinition(contextViewModel, contextViewModel.ReferencedElementId, new ViewModel[] { }, false);
            }
            else
            {
                GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ReferencedElementId, ModelServiceId, OperationId, new ViewModel[] { }, GetExecuteAsync(contextViewModel));
            }
        }

        public override ViewModel Execute(GuidelinePaneReferenceItemViewModel contextViewModel, bool executeAsync)
        {
            if (contextViewModel.ReferencedElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                // For activities, this overload keeps the browser service but replaces OperationId
                // with the activity-definition query name.
                return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ReferencedElementId, ModelServiceId, "QueryBrowserForGotoActivityDefinition", GetViewModelsToRefresh(contextViewModel), executeAsync);
            }
            else
            {
                return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ReferencedElementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
            }
        }
    }
}
