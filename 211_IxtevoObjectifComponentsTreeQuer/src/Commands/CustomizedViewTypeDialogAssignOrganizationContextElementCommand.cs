/*
 * Lets the user pick the organization element under which a CustomizedViewType is defined, using
 * the BrowserService operation QueryOrganizationBrowserForSelectElement and a
 * SelectOrganizationElementDialogModel. CanExecute permits this only when the dialog model has
 * both a context type and a stereotype and the type is neither Project nor Organization, and then
 * defers to the base check. GetFilters restricts the browser to packages and to elements of the
 * context type, and SetupDialog expands it to the current element. ProcessSelection then stores
 * the selected element's id and name on the dialog model or clears them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    /// <summary>
    /// Liefert die Organisation unter welcher der Typ definiert wird.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1900)]
    public class CustomizedViewTypeDialogAssignOrganizationContextElementCommand :
    SelectFromDialogAndProcessCmd<CustomizedViewTypeDialogModel, SelectOrganizationElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryOrganizationBrowserForSelectElement";

        /// <summary>
        /// Liefert die Selektion
        /// </summary>
        /// <param name="contextViewModel">Darf nicht null sein.</param>
        /// <param name="dialogModel">Darf nicht null sein.</param>
        /// <returns>null</returns>
        public override IEnumerable<ViewModel> ProcessSelection(CustomizedViewTypeDialogModel contextViewModel,
            SelectOrganizationElementDialogModel dialogModel)
        {
            // Because the comparison uses EqualsIgnoreVersion, a selection that differs from the
            // assigned element only in version counts as the same and leaves the dialog model
            // unchanged.
            if (dialogModel.SelectedElement != null)
            {
                ViewModel selectedElement = dialogModel.SelectedElement;

                // Wenn das aktuell gespeicherte Element dem ausgewählten Element entspricht, dann erfolgt keine Zuordnung
                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))
                    return null;

                // The name comes from GetSelectedElementName, so the element's Id is stored as the
                // name when it has no string Name.
                contextViewModel.SetContextElement(selectedElement.EntityId, GetSelectedElementName(selectedElement));
            }
            else
            {
                // wird der Dialog ohne Selektion geschlossen,
                // so soll das vorhandene Kontext-Element im aktuellen Kontextelement gelöscht werden.
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return null;
        }

        /// <summary>
        /// Looks up a public Name property on the runtime type by reflection; a missing property, a
        /// null value or a non-string value all fall back to the view model's Id.
        /// </summary>
        private string GetSelectedElementName(ViewModel selectedElement)
        {
            var selectedElementType = selectedElement.GetType();
            PropertyInfo prop = selectedElementType.GetProperty("Name");
            if (prop != null)
            {
                var elementNameObject = prop.GetValue(selectedElement, null);
                if (elementNameObject != null && elementNameObject is String)
                {
                    return (String)elementNameObject;
                }
            }

            return selectedElement.Id;
        }

        /// <summary>
        /// Always returns exactly two filters in this order: the element filter, then the package
        /// filter. The owning pattern is not considered here.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel)
        {
            // Only packages with an element in their hierarchy carrying the dialog model's
            // stereotype pass.
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = contextViewModel.ContextElementStereoTypeName
                }
            };

            IList<Filter> filters = new List<Filter>();

            var elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // The two sub-conditions are joined with OR, so for a context type T an element passes
            // when it is an IPackage or of type T.
            var elementFilterCondition = new CombinedCondition();
            elementFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            elementFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = contextViewModel.ContextElementFullTypeName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            elementFilter.Condition = elementFilterCondition;

            filters.Add(elementFilter);
            filters.Add(packageFilter);
            return filters;
        }

        /// <summary>
        /// Expands the organization browser to the assigned element only when one exists.
        /// </summary>
        protected override void SetupDialog(CustomizedViewTypeDialogModel contextViewModel,
            SelectOrganizationElementDialogModel dialogModel)
        {
            if (contextViewModel.ContextElementId != null)
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextElementId);
        }

        /// <summary>
        /// A null model or a blank type or stereotype name disables the command. The Project and
        /// Organization types, compared ignoring case, disable it too; for these types the save
        /// command does not require a chosen element.
        /// </summary>
        public override bool CanExecute(CustomizedViewTypeDialogModel contextViewModel)
        {
            // Wenn kein Kontext-Typ (noch) vorgegeben ist, das Öffnen des Auswahldialogs unterbinden.
            if (contextViewModel == null || String.IsNullOrWhiteSpace(contextViewModel.ContextElementFullTypeName) ||
                String.IsNullOrWhiteSpace(contextViewModel.ContextElementStereoTypeName))
            {
                return false;
            }

            // Wenn der Kontext-Typ Projekt oder Organization sein soll, das Öffnen des Auswahldialogs unterbinden.
            string elementFullTypeName = contextViewModel.ContextElementFullTypeName;

            if (elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", StringComparison.InvariantCultureIgnoreCase) ||
                elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return base.CanExecute(contextViewModel);
        }
    }
}
