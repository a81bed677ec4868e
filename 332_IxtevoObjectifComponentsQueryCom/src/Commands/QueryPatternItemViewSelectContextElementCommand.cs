/*
 * Lets the user pick a query pattern item's context element from a browser dialog.
 * SelectFromDialogAndProcessCmd is configured through overrides: the service and operation behind
 * the browser, an input model preloaded with the current element, filters limiting the choice, and
 * a setup step that expands the browser to that element. ProcessSelection then writes the chosen
 * element's id, display name and refine patterns onto the item. When nothing is selected, it
 * clears all three.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryPatternItemViewSelectContextElementCommand : SelectFromDialogAndProcessCmd<QueryPatternItemViewModel,
                                                                                                 SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// The service and operation ids name the browser query that fills the dialog.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// Returns null on both paths. The selection is applied by changing the item directly.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(QueryPatternItemViewModel contextViewModel,
                                                                SelectElementOrActivityDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;
            if (selectedElement == null)
            {
                // Clearing the id, name and pattern list together keeps the item from holding
                // patterns for an element it no longer has.
                contextViewModel.PatternContextElementId = null;
                contextViewModel.PatternContextElementName = string.Empty;
                contextViewModel.AvailbleQueryPatterns = null;
                return null;
            }
            var contextElementId = selectedElement.EntityId;
            var typeName = GetSelectedElementName(selectedElement);
            contextViewModel.PatternContextElementId = contextElementId;
            contextViewModel.PatternContextElementName = typeName;
            // The pattern list is rebuilt from the chosen element, so the offered patterns match
            // the new context.
            contextViewModel.AvailbleQueryPatterns = ApplyPatternService.GetAllRefinePatternsForContext(selectedElement);
            return null;
        }

        /// <summary>
        /// Gets a display name by reflection. It uses the runtime type's public Name property when
        /// that property exists and holds a string, and otherwise the view model Id. For example,
        /// an element whose Name is null, or whose Name is not a string, falls back to its Id.
        /// </summary>
        internal static string GetSelectedElementName(ViewModel selectedElement)
        {
            var displayProp = selectedElement.GetType().GetProperty("Name");
            if (displayProp == null)
                return selectedElement.Id;

            return displayProp.GetValue(selectedElement) as string ?? selectedElement.Id;
        }

        protected override ViewModel GetInputViewModel(QueryPatternItemViewModel contextViewModel)
        {
            // The browser input is preloaded with the current context element, which may be null
            // for a new item.
            var inputVm = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.PatternContextElementId
            };
            inputVm.InitNew();
            return inputVm;
        }

        protected override void SetupDialog(QueryPatternItemViewModel contextViewModel,
                                            SelectElementOrActivityDialogModel dialogModel)
        {
            // The browser is expanded only when a context element is already set.
            if (contextViewModel.PatternContextElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.PatternContextElementId);
            }
        }

        /// <summary>
        /// Without an owner entity, an empty filter list is returned.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(QueryPatternItemViewModel contextViewModel)
        {
            var filters = new List<Filter>();
            if (contextViewModel.OwnerEntityId != null)
            {
                var condition = new CombinedCondition();
                condition.AddSubCondition(new PredicateCondition
                                {
                                   // exclude patterns
                                   PredicateType = "IsOfType",
                                   Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                                   Negate = true
                                });
                // This condition joins the previous one with OR. An element passes when it is not
                // a pattern, or when it meets IsParentOf for the owner's id.
                condition.AddSubCondition(new PredicateCondition
                                {
                                    // equal or child of element 
                                    PredicateType = "IsParentOf",
                                    Param = contextViewModel.OwnerEntityId.Id,
                                    CombinationOperatorToPreviousCondition = Operator.OR
                                });

                // The single filter covers every collection ("*") of IElement contexts.
                filters.Add(new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = condition
                });
            }

            return filters;
        }
    }
}
