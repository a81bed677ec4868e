/*
 * Lets the user pick a context element for a query command item from a browser dialog, then stores
 * that element and the commands offered for it on the item. GetInputViewModel preloads the browser
 * with the current element. SetupDialog limits the selectable view model types and expands the
 * browser to that element. GetFilters narrows the browsed elements by the item's owner and by the
 * query instance's single context element. ProcessSelection writes the choice back onto the item,
 * using GetSelectedElementName for the display text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Carries position 1400, the same value as the increase-position command, and needs Create
    /// rights.
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryCommandItemViewSelectContextElementCommand : SelectFromDialogAndProcessCmd<QueryCommandItemViewModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Together with OperationId, these strings are the service and operation identifiers the
        /// base command is given.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// Always returns null. All of its effect is the property writes on contextViewModel.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(QueryCommandItemViewModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;
            // If nothing is selected, the item's context is cleared: the id and all three command
            // lists become null, but the name becomes an empty string rather than null.
            if (selectedElement == null)
            {
                contextViewModel.CommandContextElementId = null;
                contextViewModel.CommandContextElementName = string.Empty;
                contextViewModel.AvailableQueryCommands = null;
                contextViewModel.AvailableCreateWithFormQueryCommandCommands = null;
                contextViewModel.AvailableDynamicHierarchicalQueryCommands = null;
                return null;
            }
            EntityId selectedElementId = selectedElement.EntityId;
            string selectedElementName = GetSelectedElementName(selectedElement);
            contextViewModel.CommandContextElementId = selectedElementId;
            contextViewModel.CommandContextElementName = selectedElementName;
            // Plain query commands depend only on the selected element's entity type. The two
            // lists below also receive the selected view model itself.
            contextViewModel.AvailableQueryCommands = Components.CoreComponent.CoreViewServices.Commands.ConfigurableCommandFactory.GetAvailableConfigurableCommands(selectedElementId.EntityTypeId);

            contextViewModel.AvailableCreateWithFormQueryCommandCommands = ConfigurableCommandFactory.GetAvailableCreateWithFormConfigurableCommands(dialogModel.SelectedElement, selectedElement.EntityId);
            contextViewModel.AvailableDynamicHierarchicalQueryCommands = ConfigurableCommandFactory.GetAvailableDynamicHierarchicalQueryConfigurableCommands(dialogModel.SelectedElement, selectedElement.EntityId);

            return null;
        }

        /// <summary>
        /// Looks up a public instance property called Name on the element's runtime type by
        /// reflection, so any view model type with such a property works. Falls back to Id when
        /// there is no Name property, or when its value is null or not a string. For example, an
        /// element whose Name is null yields its Id.
        /// </summary>
        internal static string GetSelectedElementName(ViewModel selectedElement)
        {
                PropertyInfo nameProperty = selectedElement.GetType().GetProperty("Name");
                if (nameProperty == null)
                {
                    return selectedElement.Id;
                }

                string selectedElementName = nameProperty.GetValue(selectedElement, null) as string ?? selectedElement.Id;
                return selectedElementName;
        }

        /// <summary>
        /// PreLoadedEntityId is set in the initializer, before InitNew runs, and is null when no
        /// context element has been chosen yet.
        /// </summary>
        protected override ViewModel GetInputViewModel(QueryCommandItemViewModel contextViewModel)
        {
            var qbim = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.CommandContextElementId,
            };
            qbim.InitNew();
            return qbim;
        }

        protected override void SetupDialog(QueryCommandItemViewModel contextViewModel,
                                            SelectElementOrActivityDialogModel dialogModel)
        {
            IConfigurableCommand configurableCommand;
            // The selectable view model types are limited only when the item's command type name
            // resolves to a configurable command. Each GenericeCommandForEntityType attribute on
            // that command's runtime type then adds one allowed type. An unresolved name adds
            // none.
            if (Components.CoreComponent.CoreViewServices.Commands.ConfigurableCommandFactory.TryGetConfigurableCommand(contextViewModel.CommandTypeFullName,
                out configurableCommand))
            {
                foreach (var genericCommandForEntityType in GenericeCommandForEntityTypeAttribute.GetFromType(configurableCommand.GetType()))
                {
                    dialogModel.AddValidViewModelTypeByFullName(genericCommandForEntityType.EntityTypeFullName);
                }
            }


            // If the item already has a context element, the browser is expanded to it.
            if (contextViewModel.CommandContextElementId != null)
            {
                CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.CommandContextElementId);
            }
        }

        /// <summary>
        /// Returns a list of zero, one or two filters, never null. Each filter applies to IElement
        /// contexts across all collections.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(QueryCommandItemViewModel contextViewModel)
        {
            var res = new List<Filter>();
            // With an owner, an element passes when it is not of the Pattern type, or when it is a
            // parent of the owner entity. The OR on the second sub-condition joins it to the
            // first.
            if (contextViewModel.OwnerEntityId != null)
            {
                var condition = new CombinedCondition();
                condition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    Negate = true
                });
                condition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsParentOf",
                    Param = contextViewModel.OwnerEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                res.Add(new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = condition
                });
            }

            // The second filter is added only when the parent is a query instance dialog with
            // exactly one context element that has an id. Zero or several context elements, or
            // another parent, return only the owner filter, if there is one.
            var queryInstanceDialog = contextViewModel.ParentViewModel as QueryInstanceDialogModel;
            if (queryInstanceDialog == null)
            {
                return res;
            }
            if (queryInstanceDialog.ContextElements.Count != 1)
            {
                return res;
            }

            QueryInstanceContextElementViewModel queryInstanceContextElement = queryInstanceDialog.ContextElements.First();
            var queryInstanceContextElementId = queryInstanceContextElement.ElementId;
            if (queryInstanceContextElementId == null)
            {
                return res;
            }

            // Keeps only elements that are a parent of that single context element or lie in its
            // hierarchy.
            res.Add(new Filter
                        {
                            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                            CollectionName = "*",
                            Condition = new PredicateCondition
                            {
                                PredicateType = "IsParentOrInHierarchyOf",
                                Param = queryInstanceContextElementId.Id,
                            }
                        });
            return res;
        }
    }
}
