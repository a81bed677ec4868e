/*
 * Organization-element counterpart of the context-element pick, built on the same
 * SelectFromDialogAndProcessCmd flow but using the organization browser operation. It shares the
 * type check, the reflection-based name lookup, the preloaded input model and the expansion to the
 * current element. It differs in three ways: filters come only from the configured context type,
 * no stereotype restriction is set, and no document-template handling is done.
 */
#nullable enable

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ObjectifTaskConfigurationDialogSelectOrganizationContextElementCommand : SelectFromDialogAndProcessCmd<ObjectifTaskConfigurationDialogModel, SelectOrganizationElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryOrganizationBrowserForSelectElement";

        /// <summary>
        /// Returns null on every path. An empty selection clears both the name and the id, and a
        /// valid one sets them from the chosen element.
        /// </summary>
        public override IEnumerable<ViewModel>? ProcessSelection(ObjectifTaskConfigurationDialogModel contextViewModel, SelectOrganizationElementDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            if (selectedElement == null)
            {
                contextViewModel.ContextElementName = string.Empty;
                contextViewModel.ContextElementId = null;
                return null;
            }

            var selectedElementId = selectedElement.EntityId;

            // When a context type is set, either the element's own type or its super type must
            // match it, otherwise the selection fails with an exception.
            if (!string.IsNullOrEmpty(contextViewModel.ContextEntityTypeFullName) && selectedElementId.EntityTypeId != contextViewModel.ContextEntityTypeFullName && selectedElementId.EntitySuperTypeId != contextViewModel.ContextEntityTypeFullName)
            {
                throw new Exception("Selected element is of wrong type.");
            }

            var selectElementName = GetSelectedElementName(selectedElement);

            contextViewModel.ContextElementName = selectElementName;
            contextViewModel.ContextElementId = selectedElementId;

            return null;
        }

        /// <summary>
        /// Reads the public Name property through reflection and falls back to Id when the property
        /// is missing or its value is not a string.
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
        /// The browser input starts from the currently chosen element id, which may be null.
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
        /// Because this is an iterator, its body runs only when the sequence is enumerated. With no
        /// context type it yields an empty sequence rather than null.
        /// </summary>
        protected override IEnumerable<Filter>? GetFilters(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            if (string.IsNullOrEmpty(contextViewModel.ContextEntityTypeFullName))
            {
                yield break;
            }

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

            yield return anyHierarchyElementsFilter;
        }

        /// <summary>
        /// Unlike the context-element command, this command sets no stereotype hierarchy
        /// restriction.
        /// </summary>
        protected override void SetupDialog(ObjectifTaskConfigurationDialogModel contextViewModel, SelectOrganizationElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelTypeByFullName(contextViewModel.ContextEntityTypeFullName);

            if (contextViewModel.ContextElementId != null)
            {
                Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextElementId);
            }
        }

        /// <summary>
        /// This override only delegates to the base, so the whole pick-and-process flow is the
        /// base's.
        /// </summary>
        public override void Execute(ObjectifTaskConfigurationDialogModel contextViewModel, object? contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
