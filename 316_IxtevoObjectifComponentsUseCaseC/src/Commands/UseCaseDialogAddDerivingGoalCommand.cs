/*
 * Adds goals that derive a use case, working from a use case dialog. The base command calls the
 * browser service operation QueryBrowserForSelectElements for a selection dialog, using the input
 * model from GetInputViewModel and the filters from GetFilters, which hide goals already linked.
 * SetupDialog expands the preloaded entity and accepts only goal view models. ProcessSelection
 * then creates one goal-derived use case relationship per selected goal and saves the first goal
 * under SETTING_KEY, the same key passed as EntityToPreloadSettingKey.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseDialogAddDerivingGoalCommand :
        SelectFromDialogAndProcessCmd<UseCaseDialogModel, SelectElementsDialogModel>
    {
        // Must remain hardcoded as it is used as key for setting in Persistency db and may not be unified between different commands that access the scope browser
        public const string SETTING_KEY = "UseCaseDialogAddDerivingGoalSetting";

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        protected override ViewModel GetInputViewModel(UseCaseDialogModel contextViewModel)
        {
            // The browser starts at the use case's owner entity with that entity's children
            // loaded, and SETTING_KEY names the stored setting used for preloading.
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();
            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputViewModel.LoadPreloadedEntityChildren = true;
            return inputViewModel;
        }

        protected override IEnumerable<RiaFilter.Filter> GetFilters(UseCaseDialogModel contextViewModel)
        {
            // Ids of goals already linked. With ids A and B, goalIdsString is "A|B" and
            // goalIdsStringFilter is "Goal?A|B"; with none linked they are "" and "Goal?".
            var relatedGoalIds =
                contextViewModel.ChildGoalDerivedUseCaseRshps.Select(view => view.GoalId.Id).ToList();
            var goalIdsString = string.Join("|", relatedGoalIds);
            var goalIdsStringFilter =
                $"{"Goal"}?{goalIdsString}";

            // A package passes when its hierarchy has a Goal stereotype and its children do not
            // contain all of the already linked ids.
            var packageCondition = new RiaFilter.CombinedCondition();
            packageCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Goal"
            });
            packageCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = goalIdsStringFilter,
                CombinationOperatorToPreviousCondition = RiaFilter.Operator.AND,
                Negate = true
            });
            var packageFilter = new RiaFilter.Filter
            {
                ContextType =
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = packageCondition
            };

            // An element passes as a package or a goal, joined with OR; the negated ElementHasIdIn
            // condition, joined with AND, excludes ids listed in goalIdsString.
            var elementCondition = new RiaFilter.CombinedCondition();
            elementCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            elementCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsOfType",
                Param =
                    "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal",
                CombinationOperatorToPreviousCondition = RiaFilter.Operator.OR,
            });
            elementCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = goalIdsString,
                CombinationOperatorToPreviousCondition = RiaFilter.Operator.AND,
                Negate = true
            });
            var elementFilter = new RiaFilter.Filter
            {
                ContextType =
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };
            return new List<RiaFilter.Filter> { elementFilter, packageFilter };
        }

        protected override void SetupDialog(UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expanding is skipped when no entity was preloaded; the valid-type rule is added in
            // either case.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            dialogModel.AddValidViewModelTypeFullName(
                "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(
            UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // An empty selection returns before any item is created or any setting is saved.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Selected items are matched by their exact runtime type name, so items of other types
            // are ignored. goals is a deferred query and is evaluated again by FirstOrDefault
            // below.
            var goals =
                dialogModel.SelectedElements.Where(vm => vm.GetType().FullName ==
                                                         "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalViewModel");
            foreach (var selectedItem in goals)
            {
                var item = contextViewModel.CreateItemInChildGoalDerivedUseCaseRshps(true);

                item.GoalId = selectedItem.EntityId;
                item.UseCaseId = contextViewModel.EntityId;
                // The goal view model type is not referenced directly, so Name, StereoTypeId,
                // StereoTypeName and StereoTypeHierarchy are read by reflection. A missing
                // property makes GetProperty return null and the GetValue call throw.
                item.SetGoalName((string)selectedItem.GetType().GetProperty("Name").GetValue(selectedItem));
                item.SetGoalStereoType(
                    (EntityId)selectedItem.GetType().GetProperty("StereoTypeId").GetValue(selectedItem),
                    (string)selectedItem.GetType().GetProperty("StereoTypeName").GetValue(selectedItem));
                item.GoalStereoTypeHierarchy =
                    (string)selectedItem.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedItem);
            }


            // Only the first goal is saved. When the selection held no goal, this is null and
            // SaveSettings does nothing. Every path returns null.
            SaveSettings(goals.FirstOrDefault());
            return null;
        }

        /// <summary>
        /// Only a view model that has a ParentViewModel is saved, and SaveAsync is called without
        /// awaiting, so ProcessSelection continues at once.
        /// </summary>
        private void SaveSettings(ViewModel selectedViewModel)
        {
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override SelectElementsDialogModel QueryDialog(UseCaseDialogModel contextViewModel)
        {
            // Calls the base overload with true instead of using the single-argument form.
            return base.QueryDialog(contextViewModel, true);
        }

    }
}
