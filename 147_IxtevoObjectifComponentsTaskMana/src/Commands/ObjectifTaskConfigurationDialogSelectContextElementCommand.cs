/*
 * Lets the user pick a Task Configuration's context element in a browser-based selection dialog,
 * using the SelectFromDialogAndProcessCmd base. The overrides supply that base with the
 * browser-service operation, a preloaded input model, the filters and the dialog setup.
 * ProcessSelection writes the chosen element's name and id into the configuration, or clears both
 * when nothing was picked. For dynamic-document tasks it also clears or refreshes the template
 * choices. The filter definitions stored on the configuration take precedence; when none are
 * stored, type and stereotype predicates are built here.
 */
#nullable enable

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ObjectifTaskConfigurationDialogSelectContextElementCommand : SelectFromDialogAndProcessCmd<ObjectifTaskConfigurationDialogModel, SelectElementOrActivityDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// Returns null on every path; its effect comes only from the properties it sets on the
        /// configuration model.
        /// </summary>
        public override IEnumerable<ViewModel>? ProcessSelection(ObjectifTaskConfigurationDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            // With no selection the context is cleared, and for dynamic-document tasks the
            // template list and selected template are cleared with it.
            if (selectedElement == null)
            {
                contextViewModel.ContextElementName = string.Empty;
                contextViewModel.ContextElementId = null;
                if (contextViewModel.IsGenerateDynamicDocumentTask)
                {
                    contextViewModel.TaskAvailableGeneratedDocumentTemplatesList = null;
                    contextViewModel.SelectedGeneratedDocumentTemplate = null;
                }
                return null;
            }

            var selectedElementId = selectedElement.EntityId;

            // When a context type is configured, the element is accepted when either its own type
            // or its super type matches it; anything else aborts the selection with an exception.
            if (!string.IsNullOrEmpty(contextViewModel.ContextEntityTypeFullName) && selectedElementId.EntityTypeId != contextViewModel.ContextEntityTypeFullName && selectedElementId.EntitySuperTypeId != contextViewModel.ContextEntityTypeFullName)
            {
                throw new Exception("Selected element is of wrong type.");
            }

            var selectElementName = GetSelectedElementName(selectedElement);

            contextViewModel.ContextElementName = selectElementName;
            contextViewModel.ContextElementId = selectedElementId;

            // Once the new element id is set, the available document templates are rebuilt for
            // dynamic-document tasks.
            if (contextViewModel.IsGenerateDynamicDocumentTask)
            {
                contextViewModel.RefreshAvailableDynamicDocumentTemplateCommandInfos();
            }

            return null;
        }

        /// <summary>
        /// The Name property is read through reflection because the selected ViewModel type may not
        /// have one. The method falls back to Id when no such property exists or its value is not a
        /// string. For example, Name "Order" gives "Order", while a null Name gives the element's
        /// Id.
        /// </summary>
        private static string GetSelectedElementName(ViewModel selectedElement)
        {
            var nameProp = selectedElement.GetType().GetProperty(nameof(IName.Name));

            if (nameProp == null)
            {
                return selectedElement.Id;
            }

            var nameVal = nameProp.GetValue(selectedElement, null);

            return nameVal is string selectedElementName ? selectedElementName : selectedElement.Id;
        }

        /// <summary>
        /// The input model is preloaded with the current ContextElementId, which may be null, and
        /// is initialized with InitNew before it is returned.
        /// </summary>
        protected override ViewModel GetInputViewModel(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            var selectActivityModel = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.ContextElementId
            };

            selectActivityModel.InitNew();

            return selectActivityModel;
        }

        /// <summary>
        /// Any non-null list from the stored definitions is returned as it is, even when parsing
        /// dropped every entry. For example, two stored definitions that both fail TryGetFilter
        /// give an empty list, and the type and stereotype filters are then not added.
        /// </summary>
        protected override IEnumerable<Filter>? GetFilters(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            var taskConfigurationFilters = GetFilterFromTaskConfiguration(contextViewModel);
            if (taskConfigurationFilters != null)
            {
                return taskConfigurationFilters;
            }

            var filters = new List<Filter>();

            // The type predicate limits the browser to hierarchies that contain an element of the
            // configured context type.
            if (!string.IsNullOrEmpty(contextViewModel.ContextEntityTypeFullName))
            {
                var anyHierarchyElementsFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyIsOfType",
                        Param = contextViewModel.ContextEntityTypeFullName
                    }
                };

                filters.Add(anyHierarchyElementsFilter);
            }

            // The stereotype predicate's parameter is the hierarchical id that the workspace menu
            // cache returns for the extension's context stereotype id.
            if (contextViewModel.ExecutedExtension != null && contextViewModel.ExecutedExtension.ContextStereoTypeId != null)
            {
                var anyHierarchyHasStereotypeFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                        Param = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(contextViewModel.ExecutedExtension.ContextStereoTypeId.Id)
                    }
                };

                filters.Add(anyHierarchyHasStereotypeFilter);
            }

            // The result is an empty list, not null, when neither a context type nor a context
            // stereotype is set.
            return filters;
        }

        private List<Filter>? GetFilterFromTaskConfiguration(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            var taskConfigurationFilters = contextViewModel.SelectContextElementDialogFilters;

            // Null tells GetFilters to build its own filters; this happens both when no
            // definitions are stored and when the stored list is empty.
            if (taskConfigurationFilters == null || !taskConfigurationFilters.Any())
            {
                return null;
            }

            var filters = new List<Filter>();
            foreach (var filter in taskConfigurationFilters)
            {
                // Definitions that TryGetFilter cannot turn into a Filter are skipped without
                // notice.
                if (Filter.TryGetFilter(filter, out Filter currentFilter))
                {
                    filters.Add(currentFilter);
                }
            }

            return filters;
        }

        protected override void SetupDialog(ObjectifTaskConfigurationDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelTypeByFullName(contextViewModel.ContextEntityTypeFullName);

            // When an element is already chosen, the browser is expanded to it.
            if (contextViewModel.ContextElementId != null)
            {
                Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextElementId);
            }

            var contextEntityDefaultStereotypeHierarchy = contextViewModel.ContextEntityDefaultStereotypeHierarchy;

            // Without a default stereotype hierarchy the accepted stereotypes are left
            // unrestricted.
            if (string.IsNullOrEmpty(contextEntityDefaultStereotypeHierarchy))
            {
                return;
            }

            // The stereotype restriction applies only when the context type is something other
            // than the generic IElement type.
            if (contextViewModel.ContextEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                dialogModel.AcceptedStereotypeHierarchies = new List<string> { contextEntityDefaultStereotypeHierarchy };
            }
        }
    }
}
