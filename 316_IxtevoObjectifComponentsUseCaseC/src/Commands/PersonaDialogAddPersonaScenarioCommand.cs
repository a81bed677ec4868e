/*
 * Adds persona scenarios to a persona dialog by letting the user pick them in a select-elements
 * browser. GetInputViewModel and GetFilters prepare the browser query for the BrowserService
 * operation named below. SetupDialog prepares the returned dialog. ProcessSelection turns each
 * selected PersonaScenarioViewModel into a new owning-relationship item on the persona. The ids of
 * scenarios that are already linked feed several filter conditions. SETTING_KEY ties the query's
 * preload setting to the setting saved after a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonaDialogAddPersonaScenarioCommand : SelectFromDialogAndProcessCmd<PersonaDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is used as the query's EntityToPreloadSettingKey and by SaveSettings.
        /// </summary>
        public const string SETTING_KEY = "PersonaDialogAddPersonaScenarioSetting";
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElements";

        protected override ViewModel GetInputViewModel(PersonaDialogModel contextViewModel)
        {
            var queryModel = new QueryBrowserInfoModel();
            queryModel.InitNew(null);
            // The browser is preloaded at the persona's owner entity, together with that entity's
            // children.
            queryModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryModel.EntityToPreloadSettingKey = SETTING_KEY;
            queryModel.LoadPreloadedEntityChildren = true;
            return queryModel;
        }

        protected override IEnumerable<Filter> GetFilters(PersonaDialogModel contextViewModel)
        {
            // Example: existing scenario ids a and b give the combined string "a|b" and the filter
            // string "PersonaScenario?a|b".
            var existingIds = contextViewModel.OwningRelationships.Select(view => view.PersonaScenarioId.Id).ToList();
            var combinedFilterString = string.Join("|", existingIds);
            var containsAllIdsFilterString = $"{"PersonaScenario"}?{combinedFilterString}";
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*"
            };
            // Packages pass when some element in their hierarchy has the PersonaScenario
            // stereotype. Negate inverts ElementChildrenContainsAllIdsIn, so the package must also
            // fail that predicate for the id string.
            packageFilter.Condition =
                new CombinedCondition()
                .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "PersonaScenario" })
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "ElementChildrenContainsAllIdsIn",
                    Param = containsAllIdsFilterString,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Negate = true,
                });

            var personaScenarioFilter = GetPatternPersonaScenarioFilter(containsAllIdsFilterString);
            var packageFilter2 = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            // The conditions are listed with their operators in order: IPackage OR Pattern, AND in
            // the owner's pattern hierarchy, OR PersonaScenario, AND NOT one of the linked ids.
            // How they group is decided by CombinedCondition.
            packageFilter2.Condition =
                new CombinedCondition()
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                })
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR,
                })
                .AddSubCondition(new PredicateCondition
                {
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = contextViewModel.OwnerEntityId.Id,
                    Negate = false,
                })
                .AddSubCondition(new PredicateCondition
                {
                    CombinationOperatorToPreviousCondition = Operator.OR,
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario",
                })
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = combinedFilterString,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Negate = true,
                });
            // The element filter comes first, followed by the package filter and then the pattern
            // filter.
            return new[] { packageFilter2, packageFilter, personaScenarioFilter };
        }

        protected override void SetupDialog(PersonaDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // When the query preloaded an entity, its branch is expanded so its children are
            // visible at once.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Registers PersonaScenarioViewModel as the only valid view-model type for this
            // dialog.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(PersonaDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With an empty selection nothing is added and no setting is saved.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // The match is on the exact runtime type name, so derived view-model types are left
            // out. The lazy query is enumerated again by FirstOrDefault below.
            var personaScenarios = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioViewModel");
            foreach (var viewModel in personaScenarios)
            {
                // Every selected scenario gets its own new relationship item. No duplicate check
                // is made here.
                var item = contextViewModel.CreateItemInOwningRelationships();
                item.PersonaId = contextViewModel.EntityId;
                item.PersonaScenarioId = viewModel.EntityId;
                var viewModelType = viewModel.GetType();
                // Reflection is used because SelectedElements are typed as ViewModel. A missing
                // property or a non-string value yields null.
                item.PersonaScenarioName = GetStringPropertyValue(viewModel, viewModelType, "Name");
                item.PersonaScenarioStereoTypeName = GetStringPropertyValue(viewModel, viewModelType, "StereoTypeName");
                item.StereoTypeHierarchy = GetStringPropertyValue(viewModel, viewModelType, "StereoTypeHierarchy");
            }

            // Only the first selected scenario is saved as the preload setting. The method returns
            // null on both paths.
            SaveSettings(personaScenarios.FirstOrDefault());
            return null;
        }

        private static Filter GetPatternPersonaScenarioFilter(string parameterElementChildrenContainsAllIdsIn)
        {
            var patternFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CollectionName = "*"
            };
            // The first sub-condition requires a PersonaScenario stereotype in the hierarchy. The
            // negated second one excludes patterns for which ElementChildrenContainsAllIdsIn holds
            // for the given string.
            patternFilter.Condition = new CombinedCondition()
            .AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "PersonaScenario",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Negate = false,
            })
            .AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = parameterElementChildrenContainsAllIdsIn,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true,
            });
            return patternFilter;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Nothing is saved when no scenario was selected or when it has no parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        private string GetStringPropertyValue(object instance, Type viewModelType, string propertyName)
        {
            // The null-conditional chain yields null when the type or the property is missing.
            return viewModelType?.GetProperty(propertyName)?.GetValue(instance, null) as string;
        }
    }
}
