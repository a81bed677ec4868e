/*
 * Lets the user pick the kanban board's context element from an element browser. QueryDialog opens
 * the browser through the BrowserService operation with the filters from GetFilters. It preloads
 * the current context element and expands the browser to it. ProcessSelection then writes the
 * chosen element's id and name back onto the dialog, or clears both when nothing was selected.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(1100)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ElementKanbanBoardDialogSelectContextElementCommand : SelectFromDialogAndProcessCmd<ElementKanbanBoardDialogModel, SelectElementOrActivityDialogModel>
    {
        public override SelectElementOrActivityDialogModel QueryDialog(ElementKanbanBoardDialogModel contextViewModel)
        {
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // PreLoadedEntityId is null when no context element is set yet; in that case the
            // browser is not expanded below.
            var browserInfoModel = new QueryBrowserInfoModel {PreLoadedEntityId = contextViewModel.ContextElementId };
            browserInfoModel.InitNew();
            
            var dialogModel =
                (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, browserInfoModel, GetFilters(contextViewModel), viewModelsToRefresh);
            
            if (contextViewModel.ContextElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextElementId);
            }
            return dialogModel;
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        public override IEnumerable<ViewModel> ProcessSelection(ElementKanbanBoardDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // An empty selection clears the context element instead of keeping the old one. Both
            // branches return null, so no further view models are handed back.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.ContextElementId = null;
                contextViewModel.ContextElementName = null;
                return null;
            }

            var selectedElement = dialogModel.SelectedElement;
            contextViewModel.ContextElementId = selectedElement.EntityId;
            contextViewModel.ContextElementName = selectedElement.TryGetName();
            return null;
        }

        protected override IEnumerable<Filter> GetFilters(ElementKanbanBoardDialogModel contextViewModel)
        {
            // A single filter over IElement entities in all collections, as CollectionName "*"
            // selects.
            var filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";

            // Three sub-conditions are chained: not of type Pattern, OR of type Pattern, AND in
            // the pattern hierarchy of the owner entity. How the OR and AND group is decided by
            // CombinedCondition.
            CombinedCondition conditionGroup = new CombinedCondition();
            conditionGroup.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                Negate = true
            });
            conditionGroup.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // OwnerEntityId must be set, since its Id is read without a null check.
            conditionGroup.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });
            
            filter.Condition = conditionGroup;
            return new[] { filter };
        }
    }
}
