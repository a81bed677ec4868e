/*
 * Lets the user pick requirements in an element browser and adds each one to the DependsOn list of
 * a requirement dialog. The overrides supply the browser query service and operation, and an input
 * model that preloads the dialog's owner entity and its children. They also supply the filters,
 * which hide the requirement itself and the requirements already linked in either direction, and
 * the dialog setup. ProcessSelection adds one DependsOn item per chosen
 * SystemRequirementViewModel. It then saves the first choice under SETTING_KEY, the same key the
 * input model uses for preloading.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(7300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddDependsOnRequirementCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is read for preloading in GetInputViewModel and written in SaveSettings.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddDependsOnRequirementSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// The browser opens at the owner entity of the requirement dialog, with its children
        /// loaded.
        /// </summary>
        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            var inputModel = new QueryBrowserInfoModel();
            inputModel.InitNew();
            inputModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputModel.LoadPreloadedEntityChildren = true;
            return inputModel;
        }

        /// <summary>
        /// Returns two filters, one for elements and one for packages. Both exclude the requirement
        /// itself and every requirement already linked to it.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            var hierarchyCondition = new CombinedCondition();
            hierarchyCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Requirement"
            });

            // The package filter keeps packages whose hierarchy contains a Requirement stereotype.
            // A second condition, added below, drops packages whose children consist only of
            // excluded ids.
            var filterDependsOnSelfsSameHierarchy = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = hierarchyCondition
            };

            // Filter out the depends on self and its depended ones
            var relations = contextViewModel.DependsOn
                .Select(view => view.TargetRequirement.EntityId.Id)
                .ToList();
            var relationsFrom = contextViewModel.Depending
                .Select(view => view.SourceRequirement.EntityId.Id)
                .ToList();
            // Ids are joined with "|". For example, DependsOn targets a and b, a Depending source
            // c and an own id d give "a|b|c|d". With both lists empty and id d the result is
            // "||d", and with no EntityId it ends in an empty segment.
            var dependsOnSelfs = string.Join("|", string.Join("|", relations), string.Join("|", relationsFrom), string.Join("|", contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id));

            // The parameter is "Requirement?" followed by the id list, e.g. "Requirement?a|b|c|d".
            var patternCondition = string.Format("{0}?{1}", "Requirement", dependsOnSelfs);
            hierarchyCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = patternCondition,
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND

            });

            // Element conditions are added in this order: IsOfType IPackage, then the pattern
            // sub-conditions, then OR IsOfType Requirement, then AND NOT ElementHasIdIn the
            // excluded ids.
            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };

            // Pattern-based type conditions derived from the dialog model are inserted between the
            // package test and the Requirement test.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(elementCondition, contextViewModel);

            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = dependsOnSelfs,
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            // The element filter comes first and the package hierarchy filter second.
            return new[] { filter, filterDependsOnSelfsSameHierarchy };
        }

        /// <summary>
        /// Expands the browser to the preloaded entity when one exists. Only
        /// SystemRequirementViewModel items are accepted as valid selections.
        /// </summary>
        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        /// <summary>
        /// Returns null in every case, so the changes happen only inside the dialog model. If
        /// MultiUserException is thrown, only the item being added is removed before the exception
        /// is rethrown; items added earlier in the loop stay.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // The selection is matched by exact runtime type name. The query is lazy and is
            // enumerated again for SaveSettings.
            var validCollection = dialogModel.SelectedElements
                .Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            foreach (var viewModel in validCollection)
            {
                // The DependsOn item is created first and then gets its target loaded with depth
                // 1. On a multi-user conflict the empty item is removed again.
                var model = contextViewModel.CreateItemInDependsOn(true);
                try
                {
                    var viewData = ViewModelService.QueryViewModel<ReqDialogRequirementViewModel>(viewModel.EntityId, 1);
                    model.TargetRequirement = viewData;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromDependsOn(model);
                    throw;
                }
            }

            SaveSettings(validCollection.FirstOrDefault());
            return null;
        }
        /// <summary>
        /// Saves the location only when there is a selection and it has a parent view model.
        /// </summary>
        private void SaveSettings(ViewModel selectedViewModel)
        {
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
            return;
        }

        /// <summary>
        /// Delegates to the base overload with true as its extra argument.
        /// </summary>
        public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }
    }
}
