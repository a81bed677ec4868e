/*
 * Lets the user pick personas in an element-selection dialog and adds each one as a new owns
 * relationship of a persona-scenario dialog. The base class drives the steps. GetInputViewModel
 * prepares a browser query preloaded at the owner entity. GetFilters limits the tree to
 * persona-bearing packages and not yet owned personas. SetupDialog expands the preloaded node and
 * accepts only PersonaViewModel. ProcessSelection creates the relationship items. SETTING_KEY
 * links the preload request to SaveSettings, which stores the first chosen persona under that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonaScenarioDialogAddPersonaCommand : SelectFromDialogAndProcessCmd<PersonaScenarioDialogModel, SelectElementsDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// Read through EntityToPreloadSettingKey and written by SaveSettings, so both sides always
        /// agree on the key; changing its value means settings saved under the old key are no
        /// longer looked up.
        /// </summary>
        public const string SETTING_KEY = "PersonaScenarioDialogAddPersonaSetting";

        protected override ViewModel GetInputViewModel(PersonaScenarioDialogModel contextViewModel)
        {
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            queryBrowserInfoModel.InitNew(null);
            // The browser starts at the dialog's owner entity.
            queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
            // Also loads that entity's children, which SetupDialog then expands.
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
            return queryBrowserInfoModel;
        }

        protected override IEnumerable<Filter> GetFilters(PersonaScenarioDialogModel contextViewModel)
        {
            // Filter Context Element
            var ownsRelationships = contextViewModel.OwnsRelationships;
            // Collects the ids of personas already owned. For ids A and B, idString is "A|B" and
            // the exclusion parameter becomes "Persona?A|B".
            var idList = ownsRelationships.Select(view => view.PersonaId.Id).ToList();
            var idString = String.Join("|", idList);
            var idsToBeExcluded = $"Persona?{idString}";
            // The context filter applies to package elements.
            var contextFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages"
            };
            
            // A package must satisfy the stereotype predicate with "Persona". The second predicate
            // is negated and joined with AND, so a package drops out when its children contain all
            // the already-owned ids.
            var contextFilterPredicateCondition = new CombinedCondition();
            contextFilterPredicateCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Persona"
            });
            contextFilterPredicateCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = idsToBeExcluded,
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            contextFilter.Condition = contextFilterPredicateCondition;

            // Filter Node Elements
            var nodeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            
            // The sub-conditions are chained in the order added, each joined to the previous one
            // by its CombinationOperatorToPreviousCondition; the first sets none. Reordering them
            // changes the resulting condition.
            var nodeFilterPredicateCondition = new CombinedCondition();
            nodeFilterPredicateCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            // Pattern sub-conditions derived from contextViewModel are inserted between the
            // package test and the persona test.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(nodeFilterPredicateCondition, contextViewModel);
            nodeFilterPredicateCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Negated and joined with AND: elements whose id appears in the "|"-joined owned ids
            // are filtered out of the tree.
            nodeFilterPredicateCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = idString,
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            nodeFilter.Condition = nodeFilterPredicateCondition;

            // Node filter first, then context filter.
            return new[] { nodeFilter, contextFilter };
        }
    
        protected override void SetupDialog(PersonaScenarioDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // ExpandSelectElementTree relevant children
            if (dialogModel.PreloadedEntityId != null)
            {
                // Expands only when a preloaded entity id exists, e.g. the owner entity set in
                // GetInputViewModel.
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            
            // Set valid view model
            dialogModel.AddValidViewModelType(typeof(PersonaViewModel));
        }

        /// <summary>
        /// Returns null on both paths; the new relationships are added straight to contextViewModel
        /// instead of being returned.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(PersonaScenarioDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (!dialogModel.SelectedElements.Any())
            {
                // An empty selection adds nothing and saves no settings.
                return null;
            }

            // OfType drops non-persona selections. The sequence is lazy and is enumerated twice,
            // by the loop and by FirstOrDefault.
            var selectedPersonas = dialogModel.SelectedElements.OfType<PersonaViewModel>();

            foreach (var selectedPersona in selectedPersonas)
            {
                // Each selected persona yields one new owns-relationship item. Its fields are
                // copied from the persona, and PersonaIdentifier starts empty.
                var personaScenario = contextViewModel.CreateItemInOwnsRelationships(true);
                personaScenario.PersonaScenarioId = contextViewModel.EntityId;
                personaScenario.PersonaId = selectedPersona.EntityId;
                personaScenario.PersonaName = selectedPersona.Name;
                personaScenario.PersonaStereoTypeId = selectedPersona.StereoTypeId;
                personaScenario.PersonaStereoTypeName = selectedPersona.StereoTypeName;
                personaScenario.StereoTypeHierarchy = selectedPersona.StereoTypeHierarchy;
                personaScenario.PersonaIdentifier = string.Empty;
            }

            // Only the first selected persona is remembered. When no selection was a persona, null
            // is passed and nothing is saved.
            SaveSettings(selectedPersonas.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saves only for a persona that has a parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
