/*
 * Lets a goal dialog gain stakeholder owners: the user picks from an element-selection browser,
 * and each chosen stakeholder becomes a new incoming ownership entry. GetInputViewModel and
 * GetFilters shape the browser query sent through the service and operation named by
 * ModelServiceId and OperationId. SetupDialog then prepares the returned dialog, and
 * ProcessSelection applies what was picked. SETTING_KEY is shared state. It names the setting that
 * chooses which entity to preload when the browser opens, and the same key is used when a
 * selection is saved.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(1500)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class GoalDialogAddStakeholderCommand
    : SelectFromDialogAndProcessCmd<GoalDialogModel, SelectElementsDialogModel>
  {
    /// <summary>
    /// One key serves both directions: it tells the browser which stored entity to preload, and
    /// SaveSettings stores the user's latest choice under it, so the next opening starts near that
    /// choice.
    /// </summary>
    public const string SETTING_KEY = "GoalDialogAddStakeholderSetting";

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForSelectElements"; }
    }

    /// <summary>
    /// The browser opens on the goal's owner entity, with its children loaded, unless the setting
    /// stored under SETTING_KEY points elsewhere.
    /// </summary>
    protected override ViewModel GetInputViewModel(GoalDialogModel contextViewModel)
    {
      var queryBrowserInfoModel = new QueryBrowserInfoModel();
      queryBrowserInfoModel.InitNew();
      queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
      queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
      queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
      return queryBrowserInfoModel;
    }

    /// <summary>
    /// Hides stakeholders the goal already has. For example, if the incoming relationships hold
    /// stakeholder ids A and B, the joined list is "A|B" and the child clause is "Stakeholder?A|B".
    /// When the goal has no stakeholders, both strings carry an empty id list.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters(GoalDialogModel contextViewModel)
    {
      var stakeholderIds = contextViewModel.IncomingOwnsRelationships
        .Select(view => view.SourceStakeholderId.Id)
        .ToList();
      var concatenatedStakeholderIds = string.Join("|", stakeholderIds);

      var childIdConjunctiveClause = string.Format("{0}?{1}",
                                                 "Stakeholder",
                                                 concatenatedStakeholderIds);

      // Package filter: a package must have a Stakeholder-stereotyped element somewhere in its
      // hierarchy. It must also not match ElementChildrenContainsAllIdsIn for the assigned ids,
      // because that condition is negated.
      var packageFilter = new Filter();
      packageFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
      packageFilter.CollectionName = "Packages";

      var combinedCondition = new CombinedCondition();
      combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Stakeholder" });
      combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = childIdConjunctiveClause, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
      packageFilter.Condition = combinedCondition;

      // Element filter over every collection ("*"). Its sub-conditions are combined in the order
      // they are added: packages, then the type-filter patterns, OR stakeholders, AND (negated)
      // not among the ids already assigned.
      var stakeholderFilter = new Filter();
      stakeholderFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      stakeholderFilter.CollectionName = "*";

      var combinedCondition2 = new CombinedCondition();
      combinedCondition2.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
      combinedCondition2.AddTypeFilterPatternSubConditions(contextViewModel);
      combinedCondition2.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder", CombinationOperatorToPreviousCondition = Operator.OR });
      combinedCondition2.AddSubCondition(new PredicateCondition { PredicateType = "ElementHasIdIn", Param = concatenatedStakeholderIds, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
      stakeholderFilter.Condition = combinedCondition2;

      // Both filters are returned together, with the element filter first.
      return new[] { stakeholderFilter, packageFilter };
    }

    protected override void SetupDialog(GoalDialogModel contextViewModel,
                                        SelectElementsDialogModel dialogModel)
    {
      // Expansion is skipped when no entity was preloaded, so the browser stays collapsed in that
      // case.
      if (dialogModel.PreloadedEntityId != null)
      {
        BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel,
                                                              dialogModel.PreloadedEntityId);
      }
      // Only StakeholderViewModel items are registered as valid selections for this dialog.
      dialogModel.AddValidViewModelType(typeof(StakeholderViewModel));
    }

    public override IEnumerable<ViewModel> ProcessSelection(GoalDialogModel contextViewModel,
                                                            SelectElementsDialogModel dialogModel)
    {
      // An empty selection leaves the goal untouched. The method returns null on every path, so it
      // never hands back view models.
      if (dialogModel.SelectedElements.Count() < 1)
        return null;

      // Add all selected stakeholder associations
      var assignedClusters = dialogModel.SelectedElements.OfType<StakeholderViewModel>();
      // OfType drops non-stakeholder picks such as packages, and each remaining stakeholder gets
      // one new relationship entry. The query is lazy, so it is evaluated again by FirstOrDefault
      // below.
      foreach (var stakeholder in assignedClusters)
      {
        var entry = contextViewModel.CreateItemInIncomingOwnsRelationships(true);
        entry.SourceStakeholderId = stakeholder.EntityId;
        entry.ServerElementId = contextViewModel.EntityId;
        entry.SourceStakeholderName = stakeholder.Name;
        entry.SetStakeholderStereoTypeName(stakeholder.StereoTypeName);
      }

      // Only the first selected stakeholder is remembered. If nothing selected was a stakeholder,
      // null is passed and nothing is saved.
      SaveSettings(assignedClusters.FirstOrDefault());
      return null;
    }

    /// <summary>
    /// A view model without a parent is not saved. The save is started asynchronously and not
    /// awaited.
    /// </summary>
    private void SaveSettings(ViewModel selectedViewModel)
    {
      if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
      {
        SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
      }
    }
  }
}
