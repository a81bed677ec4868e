/*
 * Adds goals to a stakeholder's owns relationships through an element-selection browser, requiring
 * write access. GetInputViewModel preloads the browser at the stakeholder's owner entity under
 * SETTING_KEY. GetFilters limits the tree to goal packages and goals not already owned, and
 * SetupDialog expands the preloaded entity and accepts only GoalViewModel selections.
 * ProcessSelection creates one owns relationship per selected goal and saves the first selection
 * under the same key.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderDialogAddGoalCommand : SelectFromDialogAndProcessCmd<StakeholderDialogModel, SelectElementsDialogModel>
    {
        #region Fields
        /// <summary>
        /// The same key is used to preload in GetInputViewModel and to save in SaveSettings.
        /// </summary>
        public const string SETTING_KEY = "StakeholderDialogAddGoalSetting";
        #endregion
        #region Properties
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string OperationId { get { return "QueryBrowserForSelectElements"; } }
        #endregion
        #region Protected methods
        protected override ViewModel GetInputViewModel(StakeholderDialogModel contextViewModel)
        {
            // InitNew runs before the fields are set; the browser is asked to preload the owner
            // entity together with its children.
            QueryBrowserInfoModel qbi = new QueryBrowserInfoModel();
            qbi.InitNew();
            qbi.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            qbi.EntityToPreloadSettingKey = SETTING_KEY;
            qbi.LoadPreloadedEntityChildren = true;
            return qbi;
        }

        protected override IEnumerable<Filter> GetFilters(StakeholderDialogModel contextViewModel)
        {
            // Collects the ids of goals already owned. For owned ids a and b, idsIn becomes "a|b"
            // and pckgsIn becomes "Goal?a|b".
            List<string> ownedGoals = contextViewModel.OwnsRelationships.Select(view => view.TargetGoalId.Id).ToList();
            string idsIn = string.Join("|", ownedGoals);
            string pckgsIn = string.Format("{0}?{1}", "Goal", idsIn);

            #region  SubFilter for Packages
            // The package filter keeps packages whose hierarchy carries the Goal stereotype,
            // combined by AND with a negated ElementChildrenContainsAllIdsIn check on pckgsIn.
            CombinedCondition packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Goal" });
            packageCondition.AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = pckgsIn, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            Filter packageFilter = new Filter { ContextType = typeof(IPackage).FullName, CollectionName = "Packages", Condition = packageCondition };
            #endregion
            #region SubFilter for Goals
            CombinedCondition goalCondition = new CombinedCondition();
            // The element condition chains IsOfType IPackage, the pattern type conditions added by
            // PatternFilterExtension, an OR for the Goal type, and an AND NOT ElementHasIdIn on
            // the owned ids; grouping follows CombinedCondition's evaluation.
            goalCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IPackage).FullName });
            PatternFilterExtension.AddTypeFilterPatternSubConditions(goalCondition, contextViewModel);
            goalCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", CombinationOperatorToPreviousCondition = Operator.OR });
            goalCondition.AddSubCondition(new PredicateCondition { PredicateType = "ElementHasIdIn", Param = idsIn, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            Filter targetGoalFilter = new Filter { ContextType = typeof(IElement).FullName, CollectionName = "*", Condition = goalCondition };
            #endregion
            // Returns the element filter first and the package filter second.
            return new Filter[] { targetGoalFilter, packageFilter };
        }

        protected override void SetupDialog(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expansion happens only when the dialog has a preloaded entity id.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // GoalViewModel is the only type registered as a valid selection.
            dialogModel.AddValidViewModelType(typeof(GoalViewModel));
        }

        public override IEnumerable<ViewModel> ProcessSelection(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With an empty selection, no relationships are created and no settings are saved.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Selected items that are not GoalViewModel are skipped here and also by the
            // FirstOrDefault below.
            IEnumerable<GoalViewModel> outputVMs = dialogModel.SelectedElements.OfType<GoalViewModel>();
            foreach (GoalViewModel outputVM in outputVMs)
            {
                // Duplicates are not checked here; the ElementHasIdIn filter keeps already-owned
                // goals out of the browser. Each new item copies the goal's id, name, stereotype
                // name and hierarchy.
                OwnedGoalViewModel ownedView = contextViewModel.CreateItemInOwnsRelationships(true);
                ownedView.TargetGoalId = outputVM.EntityId;
                ownedView.TargetGoalName = outputVM.Name;
                ownedView.SetTargetGoalStereoTypeName(outputVM.StereoTypeName);
                ownedView.TargetGoalStereoTypeHierarchy = outputVM.StereoTypeHierarchy;
            }
            // If no GoalViewModel was selected, FirstOrDefault yields null and SaveSettings does
            // nothing.
            SaveSettings(outputVMs.FirstOrDefault());

            // Both paths return null, so this command hands no output view models back.
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saves asynchronously, and only for a selection that has a parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
        #endregion
    }
}
