/*
 * Lets the user choose the context element of a CustomizedViewType dialog from an
 * element-or-activity browser, which is served by the BrowserService operation
 * QueryBrowserForSelectElementOrActivity. CanExecute gates the command on the dialog model's
 * context type and stereotype. GetFilters narrows the browser by that type, that stereotype and
 * any owning pattern, and SetupDialog expands the browser to the currently assigned element. After
 * the dialog closes, ProcessSelection writes the chosen element's id and display name into the
 * dialog model through SetContextElement, or clears them when nothing was selected.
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
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1500)]
    public class CustomizedViewTypeDialogAssignContextElementCommand :
    SelectFromDialogAndProcessCmd<CustomizedViewTypeDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Returns false for a null model, a blank full type name or a blank stereotype name. It
        /// also returns false for the Project or Organization type, compared ignoring case, so an
        /// all lower-case spelling still disables the command; only otherwise does the base class
        /// decide.
        /// </summary>
        public override bool CanExecute(CustomizedViewTypeDialogModel contextViewModel)
        {
            // Wenn kein Kontext-Typ (noch) vorgegeben ist, das Öffnen des Auswahldialogs unterbinden.
            if (contextViewModel == null ||
                String.IsNullOrWhiteSpace(contextViewModel.ContextElementFullTypeName) ||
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

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// Returns two filters, element then package, or three when OwningPatternId is set, with
        /// the pattern filter last. For a context type T the element condition reads IsOfType
        /// IPackage OR IsOfType T; with an owning pattern it becomes IsOfType IPackage OR IsOfType
        /// Pattern OR IsOfType T.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel)
        {
            // Limits the Packages collection to packages where some element of the hierarchy
            // carries the dialog model's stereotype.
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

            // Applies to every collection; its condition is assigned only after all sub-conditions
            // have been added below.
            var elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            IList<Filter> filters = new List<Filter>();
            filters.Add(elementFilter);
            filters.Add(packageFilter);

            // The first sub-condition sets no combination operator; each later one is joined to
            // its predecessor with OR.
            var elementFilterCondition = new CombinedCondition();
            elementFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            // Herkunfts-Pattern 'überspringen'
            if (contextViewModel.OwningPatternId != null)
            {
                elementFilterCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            }

            elementFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = contextViewModel.ContextElementFullTypeName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            elementFilter.Condition = elementFilterCondition;

            // Herkunfts-Pattern 'überspringen'
            if (contextViewModel.OwningPatternId != null)
            {
                // Added only with an owning pattern. It accepts elements in the parent hierarchy
                // of the pattern's hierarchical id or in the child hierarchy of the pattern's Id,
                // and the combined condition is marked AND relative to the previous condition.
                var patternFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                };

                var combinedConditionWithParentHierarchyCondition = new CombinedCondition
                {
                    CombinationOperatorToPreviousCondition = Operator.AND
                };

                combinedConditionWithParentHierarchyCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsInParentHierarchyOf",
                    Param = contextViewModel.OwningPatternHierarchicalId
                });

                combinedConditionWithParentHierarchyCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsInChildHierarchyOf",
                    Param = contextViewModel.OwningPatternId.Id,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });

                patternFilter.Condition = combinedConditionWithParentHierarchyCondition;

                filters.Add(patternFilter);
            }
            return filters;
        }

        /// <summary>
        /// With no context element assigned yet, the browser is left as the base setup produced it.
        /// </summary>
        protected override void SetupDialog(CustomizedViewTypeDialogModel contextViewModel,
            SelectElementOrActivityDialogModel dialogModel)
        {
            if (contextViewModel.ContextElementId != null)
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextElementId);
        }

        /// <summary>
        /// Every path returns null; the outcome is the change made on the dialog model. Picking the
        /// element already assigned, compared ignoring version, changes nothing, and closing
        /// without a selection sets the id to null and the name to an empty string.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(CustomizedViewTypeDialogModel contextViewModel,
            SelectElementOrActivityDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                ViewModel selectedElement = dialogModel.SelectedElement;

                // Wenn das aktuell gespeicherte Element dem ausgewählten Element entspricht, dann erfolgt keine Zuordnung
                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))
                    return null;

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
        /// Reads a public Name property of the element's runtime type by reflection and returns it
        /// when it holds a string; if the property is absent, null or not a string, the element's
        /// Id is returned instead.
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
    }
}
