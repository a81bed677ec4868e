/*
 * Lets a user with write access choose the context element for a configurable view-group command
 * item, then works out which commands of six kinds that element offers. The overrides supply the
 * pieces of a dialog-selection base command. GetInputViewModel preloads the stored element.
 * SetupDialog limits the valid entity types and expands the browser. GetFilters limits the
 * candidates. ProcessSelection writes the choice back onto the item view model. The item view
 * model is the only shared state. Each of the three paths through ProcessSelection assigns all six
 * command collections, so the view never keeps lists from an earlier element.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

    [CommandPosition(1000)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ViewGroupCommandItemViewSelectContextElementCommand :
        SelectFromDialogAndProcessCmd<ViewGroupCommandItemViewModel, SelectViewGroupCommandItemContextElementDialogModel>
    {
        /// <summary>
        /// Together with OperationId, this names the service operation that produces the selection
        /// dialog model.
        /// </summary>
        protected override String ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";
            }
        }

        protected override String OperationId
        {
            get
            {
                return "QueryBrowserForSelectViewGroupCommandItemContextElement";
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ViewGroupCommandItemViewModel contextViewModel, SelectViewGroupCommandItemContextElementDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;
            // A null selection clears the element and all six command lists.
            if (selectedElement == null)
            {
                contextViewModel.CommandContextElementId = null;
                contextViewModel.CommandContextElementName = string.Empty;
                contextViewModel.AvailableViewGroupCommands = new Dictionary<string, ConfigurableCommandInfo>();
                contextViewModel.AvailableCreateWithFormViewGroupCommandCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableDynamicHierarchicalQueryCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableDynamicDocumentTemplateCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableExtensionCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableConfigurableAiAssistantCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                return null;
            }

            // The id and display name are stored before any command lookup. The organization early
            // exit below therefore still keeps the chosen element while it empties its commands.
            var contextElementId = selectedElement.EntityId;
            var contextElementName = GetSelectedElementName(selectedElement);

            contextViewModel.CommandContextElementId = contextElementId;
            contextViewModel.CommandContextElementName = contextElementName;

            // With no active organization, an organization element offers no commands. All six
            // collections are reset to empty, but the id and name set above remain.
            if (WorkspaceService.GetActiveOrganization() == null && contextElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                contextViewModel.AvailableViewGroupCommands = new Dictionary<string, ConfigurableCommandInfo>();
                contextViewModel.AvailableCreateWithFormViewGroupCommandCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableDynamicHierarchicalQueryCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableDynamicDocumentTemplateCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableExtensionCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                contextViewModel.AvailableConfigurableAiAssistantCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();
                return null;
            }

            // This stays empty unless the element belongs to the active context. An element from
            // another context therefore gets no view-group commands, while the five list-based
            // kinds below are still filled.
            var availableCommands = new Dictionary<string, ConfigurableCommandInfo>();

            // The element's ContextId is compared as a string with the active context's Id.
            if (contextViewModel.CommandContextElementId.ContextId.ToString() == WorkspaceService.GetActiveContext().Id)
            {
                foreach (var availableCommand in ConfigurableCommandFactory.GetAvailableConfigurableCommands(contextElementId.EntityTypeId))
                {
                    // The ContainsKey guard keeps the first entry for a repeated key instead of
                    // letting Add throw. Each command must also be allowed for the element's
                    // context kind by the XML configuration manager.
                    if (!availableCommands.ContainsKey(availableCommand.Key) &&
                        XmlConfigurationManager.Instance.IsCommandAvailableForExecutionContext(availableCommand.Key, contextElementId.ContextKind))
                    {
                        availableCommands.Add(availableCommand.Key, availableCommand.Value);
                    }
                }
            }

            contextViewModel.AvailableViewGroupCommands = availableCommands;

            // The factory computes each of the five list-based kinds from the selected view model
            // and its entity id. None of them depends on the active-context check above.
            contextViewModel.AvailableCreateWithFormViewGroupCommandCommands =
                ConfigurableCommandFactory.GetAvailableCreateWithFormConfigurableCommands(
                    dialogModel.SelectedElement, selectedElement.EntityId);

            contextViewModel.AvailableDynamicHierarchicalQueryCommands =
                ConfigurableCommandFactory.GetAvailableDynamicHierarchicalQueryConfigurableCommands(
                    dialogModel.SelectedElement, selectedElement.EntityId);

            contextViewModel.AvailableDynamicDocumentTemplateCommands =
                ConfigurableCommandFactory.GetAvailableDynamicDocumentTemplateConfigurableCommands(
                    dialogModel.SelectedElement, selectedElement.EntityId);

            contextViewModel.AvailableExtensionCommands =
                ConfigurableCommandFactory.GetAvailableExtensionConfigurableCommands(
                    dialogModel.SelectedElement, selectedElement.EntityId);

            contextViewModel.AvailableConfigurableAiAssistantCommands =
                ConfigurableCommandFactory.GetAvailableConfigurableAiAssistantConfigurableCommands(
                    dialogModel.SelectedElement, selectedElement.EntityId);
            return null;
        }

        /// <summary>
        /// Reads a public property called Name by reflection, so any view model type works. It
        /// falls back to Id when the type has no such property or its value is null or not a
        /// string. For example, an element whose Name is null is shown by its Id.
        /// </summary>
        internal static String GetSelectedElementName(ViewModel selectedElement)
        {
            var nameProperty = selectedElement.GetType().GetProperty("Name");
            if (nameProperty == null)
            {
                return selectedElement.Id;
            }

            return nameProperty.GetValue(selectedElement, null) as String ?? selectedElement.Id;
        }

        /// <summary>
        /// Preloads the browser with the stored context element. When none is set yet,
        /// PreLoadedEntityId is simply null.
        /// </summary>
        protected override ViewModel GetInputViewModel(ViewGroupCommandItemViewModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.CommandContextElementId };
            inputViewModel.InitNew(null);
            return inputViewModel;
        }
        /// <summary>
        /// Limits the dialog to the entity types that the configured command declares through its
        /// generic-command attributes. If the command type name does not resolve to a configurable
        /// command, no type limit is added here.
        /// </summary>
        protected override void SetupDialog(ViewGroupCommandItemViewModel contextViewModel, SelectViewGroupCommandItemContextElementDialogModel dialogModel)
        {
            if (ConfigurableCommandFactory.TryGetConfigurableCommand(contextViewModel.CommandTypeFullName,
                                                                     out IConfigurableCommand configurableCommand))
            {
                foreach (var genericeCommandForEntityTypeAttribute in
                        ConfigurableCommandFactory.GetGenericCommandForEntityTypeAttributes(configurableCommand))
                {
                    dialogModel.AddValidViewModelTypeFullName(genericeCommandForEntityTypeAttribute.EntityTypeFullName);
                }
            }

            // A stored context element wins: the browser expands to it and the project fallback is
            // skipped. With neither a stored element nor an active project, the browser is left
            // unexpanded.
            if (contextViewModel.CommandContextElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.CommandContextElementId);
                return;
            }

            if (WorkspaceService.GetActiveProject() != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveProject().EntityId);
            }
        }
        /// <summary>
        /// Returns one to three filters. The owner filter is added when an owner exists. The
        /// active-context filter is always added. The organization filter is added only when the
        /// active context is an organization.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ViewGroupCommandItemViewModel contextViewModel)
        {
            var filters = new List<Filter>();

            // Descendants of the owner element
            if (contextViewModel.OwnerEntityId != null)
            {
                // Excludes Pattern elements by negating IsOfType. The second predicate is joined
                // with AND, so a candidate must also satisfy IsParentOf with the owner's id.
                var ownerCondition = new CombinedCondition();
                ownerCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    Negate = true
                });
                ownerCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsParentOf",
                    Param = contextViewModel.OwnerEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });

                filters.Add(new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = ownerCondition
                });
            }

            // Computed once and reused by every predicate below.
            var activeContextId = WorkspaceService.GetActiveContextId().ToString();
            // Descendants of the active element
            var condition = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.OR };
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsParentOf",
                Param = activeContextId
            });

            // Joined with AND to the IsParentOf predicate, so both checks are made against the
            // same active context id.
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = activeContextId,
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            filters.Add(new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            });

            // Also select organization if the active element is also an organization
            WorkspaceOrganizationViewModel workspaceOrganization = WorkspaceService.GetActiveContext() as WorkspaceOrganizationViewModel;
            // The cast yields null for a project or any other kind of context, so the third filter
            // is added only for an organization context.
            if (workspaceOrganization != null)
            {
                var condition2 = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.AND };
                condition2.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
                });
                // Together with the type check, this admits Organization elements only when they
                // lie in the active context.
                condition2.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "ElementIsInContext",
                    Param = activeContextId,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });

                filters.Add(new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = condition2
                });
            }

            return filters;
        }
    }
}
