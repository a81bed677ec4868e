/*
 * Decides which context entities each dashboard item type may be attached to, and builds or
 * recognizes the default names shown for KPI and chart items. Item types and entity types are
 * compared as full type-name strings: the public constants name the dashboard item types, and the
 * private ones name the entity types they accept. The Check methods throw a localized exception
 * when an entity is null or not accepted; they build on the IsEntityIdValid predicates, which
 * return false instead of throwing. The naming methods derive localization keys from the last
 * dot-separated segment of the item type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
  /// <summary>
  /// Holds only static members and constants; the item type names here must equal the strings
  /// callers pass as itemTypeName, because every switch compares them exactly.
  /// </summary>
  public class DashboardTypeService
  {
    public const string ActivityAsTargetContextType = "Activity";

    public const string ProjectAsTargetContextType = "Project";

    public const string OrganizationAsTargetContextType = "Organization";

    /// <summary>
    /// Entity type ids accepted as item contexts; they are matched against EntityId.EntityTypeId
    /// or, for the element case, against EntitySuperTypeId.
    /// </summary>
    private const string ActivityAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

    private const string ProjectAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";

    private const string PackageAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

    private const string ElementAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

    private const string QueryInstanceAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance";

    private const string HierarchicalQueryAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery";

    private const string CustomizedViewTypeAsEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType";

    private const string ProjectResourceWorkloadChartInstanceAsEntityTypeId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance";

    private const string OrganizationPerformanceChartInstanceAsEntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance";

    /// <summary>
    /// KPI item type names; their last segment, e.g. BudgetIndicatorItem, becomes part of the
    /// "DashBoard_KPI_" localization key.
    /// </summary>
    public const string ActualCostIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ActualCostIndicatorItem";

    public const string PlanedValueIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.PlanedValueIndicatorItem";

    public const string EarnedValueIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueIndicatorItem";

    public const string EstimatedCompletionIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EstimatedCompletionIndicatorItem";

    public const string EstimateAtCompleteIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EstimateAtCompleteIndicatorItem";

    public const string SchedulePerformanceIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.SchedulePerformanceIndicatorItem";

    public const string CostPerformanceIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.CostPerformanceIndicatorItem";

    public const string StereoTypePerStateIndicator = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateIndicatorItem";

    public const string BudgetIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.BudgetIndicatorItem";

    public const string InternalPersonalCostsIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.InternalPersonalCostsIndicatorItem";

    public const string ExternalPersonalCostsIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ExternalPersonalCostsIndicatorItem";

    public const string AdditionalCostsIndicator = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.AdditionalCostsIndicatorItem";

    /// <summary>
    /// Chart item type names; their last segment feeds the "DashBoardChartHeader_" localization
    /// key.
    /// </summary>
    public const string EarnedValueChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueChartItem";

    public const string BurnDownChartItem = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.BurnDownChartItem";

    public const string WorkloadPerStateChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.WorkloadPerStateChartItem";

    public const string StereoTypePerStateChart = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem";

    public const string CalculatedPropertyChart = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.CalculatedPropertyChartItem";

    public const string EstimatedCompletionChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EstimatedCompletionChartItem";

    public const string PerformanceChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.PerformanceChartItem";

    public const string OrganizationPerformanceChart = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems.OrganizationPerformanceChartItem";

    public const string VelocityChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.VelocityChartItem";

    public const string ProjectResourceWorkloadChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem";

    /// <summary>
    /// Entity type accepted by the cumulative flow diagram chart, paired with the chart item name
    /// below.
    /// </summary>
    public const string CumulativeFlowDiagramAsEntityTypeId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram";

    public const string CumulativeFlowDiagramChart = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.CumulativeFlowDiagramChartItem";

    /// <summary>
    /// Throws instead of returning false so callers stop on a bad context: a null entity gives the
    /// localized context-null message, and a rejected one gives the item-specific context text from
    /// GetExceptionMessage.
    /// </summary>
    public static void CheckEntityTypeId(Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string itemTypeName)
    {
      if (entityId == null)
      {
        throw new Exception((string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextElementNull"));
      }

      if (!IsEntityIdValid(entityId, itemTypeName))
      {
        throw new Exception(GetExceptionMessage(itemTypeName));
      }
    }

    /// <summary>
    /// Views accept only query instances, hierarchical queries and customized view types; a null
    /// entity and any other entity type each throw with their own localized message.
    /// </summary>
    public static void CheckEntityTypeIdForViewItem(Ixtevo.RiaFramework.RiaViewData.EntityId entityId)
    {
      if (entityId == null)
      {
        throw new Exception((string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextElementNull"));
      }

      if (!IsEntityIdValidForViews(entityId))
      {
        throw new Exception((string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextElementView"));
      }
    }

    /// <summary>
    /// An item type is accepted if either the chart table or the KPI table accepts it; an unknown
    /// item type name falls through both switches and yields false.
    /// </summary>
    public static bool IsEntityIdValid(Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string itemTypeName)
    {
      if (entityId == null)
      {
        return false;
      }

      return IsEntityIdValidForCharts(entityId, itemTypeName) || IsEntityIdValidForKPIs(entityId, itemTypeName);
    }

    /// <summary>
    /// Each case group sets the result from the entity's type; an itemTypeName that matches no case
    /// leaves it false.
    /// </summary>
    public static bool IsEntityIdValidForKPIs(Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string itemTypeName)
    {
      if (entityId == null)
      {
        return false;
      }

      var isValid = false;

      switch (itemTypeName)
      {
        case ActualCostIndicator:
        case PlanedValueIndicator:
        case EarnedValueIndicator:
        case EstimatedCompletionIndicator:
        case SchedulePerformanceIndicator:
        case EstimateAtCompleteIndicator:
        case CostPerformanceIndicator:
          // These seven indicators accept only activity entities.
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case AdditionalCostsIndicator:
        case BudgetIndicator:
        case InternalPersonalCostsIndicator:
        case ExternalPersonalCostsIndicator:
          // Cost and budget indicators also accept a project.
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId || entityId.EntityTypeId == ProjectAsEntityTypeId;
          break;
        case StereoTypePerStateIndicator:
          // Any entity whose super type is IElement qualifies except one whose own type is
          // Organization.
          isValid = entityId.EntitySuperTypeId == ElementAsEntityTypeId && entityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
          break;
      }

      return isValid;
    }

    /// <summary>
    /// Answers by item type alone, without looking at an entity: true for exactly the twelve KPI
    /// types handled in IsEntityIdValidForKPIs, false for charts and unknown names.
    /// </summary>
    public static bool AreValueStreamProjectContextEntitiesAllwedForKPI(string itemTypeName)
    {
      var isValid = false;

      switch (itemTypeName)
      {
        case ActualCostIndicator:
        case PlanedValueIndicator:
        case EarnedValueIndicator:
        case EstimatedCompletionIndicator:
        case SchedulePerformanceIndicator:
        case EstimateAtCompleteIndicator:
        case CostPerformanceIndicator:
        case AdditionalCostsIndicator:
        case BudgetIndicator:
        case InternalPersonalCostsIndicator:
        case ExternalPersonalCostsIndicator:
        case StereoTypePerStateIndicator:
          isValid = true;
          break;
      }

      return isValid;
    }

    /// <summary>
    /// Five charts require an activity, the workload chart also takes a package, three charts need
    /// their own chart-instance or diagram entity type, and the stereotype and calculated property
    /// charts take any non-Organization element.
    /// </summary>
    public static bool IsEntityIdValidForCharts(Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string itemTypeName)
    {
      if (entityId == null)
      {
        return false;
      }

      var isValid = false;

      switch (itemTypeName)
      {
        case EarnedValueChart:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case BurnDownChartItem:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case WorkloadPerStateChart:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId || entityId.EntityTypeId == PackageAsEntityTypeId;
          break;
        case StereoTypePerStateChart:
          isValid = entityId.EntitySuperTypeId == ElementAsEntityTypeId && entityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
          break;
        case EstimatedCompletionChart:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case PerformanceChart:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case OrganizationPerformanceChart:
          isValid = entityId.EntityTypeId == OrganizationPerformanceChartInstanceAsEntityTypeId;
          break;
        case ProjectResourceWorkloadChart:
          isValid = entityId.EntityTypeId == ProjectResourceWorkloadChartInstanceAsEntityTypeId;
          break;
        case VelocityChart:
          isValid = entityId.EntityTypeId == ActivityAsEntityTypeId;
          break;
        case CumulativeFlowDiagramChart:
          isValid = entityId.EntityTypeId == CumulativeFlowDiagramAsEntityTypeId;
          break;
        case CalculatedPropertyChart:
          isValid = entityId.EntitySuperTypeId == ElementAsEntityTypeId && entityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
          break;
      }

      return isValid;
    }

    /// <summary>
    /// Null yields false rather than an exception, and any entity type other than the three query
    /// or view types is rejected.
    /// </summary>
    public static bool IsEntityIdValidForViews(Ixtevo.RiaFramework.RiaViewData.EntityId entityId)
    {
      if (entityId == null)
      {
        return false;
      }

      return entityId.EntityTypeId == QueryInstanceAsEntityTypeId || entityId.EntityTypeId == HierarchicalQueryAsEntityTypeId || entityId.EntityTypeId == CustomizedViewTypeAsEntityTypeId;
    }

    /// <summary>
    /// Maps an item type to the localized description of the context it needs; that text is used as
    /// the whole exception message.
    /// </summary>
    private static string GetExceptionMessage(string itemTypeName)
    {
      var contextType = string.Empty;

      switch (itemTypeName)
      {
        case ProjectResourceWorkloadChart:
          contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeProjectResourceWorkloadChart");
          break;
        case CumulativeFlowDiagramChart:
          contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeCumulativeFlowDiagramChart");
          break;
        case OrganizationPerformanceChart:
          contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeOrganizationPerformanceChart");
          break;
        case WorkloadPerStateChart:
          contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeActivityOrPackage");
          break;
        case StereoTypePerStateChart:
        case CalculatedPropertyChart:
        case StereoTypePerStateIndicator:
          contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeElement");
          break;
      }

      // Types without their own text, including every KPI other than the stereotype indicator, get
      // the activity-context text; an empty localization result also ends up here.
      if (string.IsNullOrEmpty(contextType))
      {
        contextType = (string)(object)LocalizationService.Localize("DashBoardService_Exception_ContextTypeActivity");
      }

      return contextType;
    }

    /// <summary>
    /// Builds the default display name for a KPI from localization keys; a null or empty item type
    /// yields an empty name.
    /// </summary>
    public static string GetSuggestedNameForKPI(string itemTypeName, DashBoardItemDetailedType itemDetailedType, string contextElementName, string contextStereoTypeName)
    {
      if (string.IsNullOrEmpty(itemTypeName))
      {
        return string.Empty;
      }

      // For BudgetIndicator the shortened name is BudgetIndicatorItem, which gives the key
      // DashBoard_KPI_BudgetIndicatorItem.
      var shortenedName = itemTypeName.Split('.').Last();
      string suggestedName;
      // A stereotype indicator with a stereotype name uses the "_customized" text as a format
      // string, with the stereotype name as {0}, and gets no context suffix.
      if (!string.IsNullOrEmpty(contextStereoTypeName) && itemTypeName == StereoTypePerStateIndicator)
      {
        suggestedName = string.Format((string)LocalizationManager.Instance.Localize("DashBoard_KPI_" + shortenedName + "_customized"), contextStereoTypeName);
      }
      else
      {
        if (itemDetailedType == DashBoardItemDetailedType.Undefined)
        {
          suggestedName = (string)LocalizationManager.Instance.Localize("DashBoard_KPI_" + shortenedName);
        }
        else
        {
          // The detailed type's enum name is appended to the key, e.g.
          // DashBoard_KPI_BudgetIndicatorItem_X for a member named X.
          suggestedName = (string)LocalizationManager.Instance.Localize(string.Format("DashBoard_KPI_{0}_{1}", shortenedName, itemDetailedType));
        }

        // Other KPIs with a context element get a space, the localized preposition, another space
        // and the element's name appended; the stereotype indicator never gets this suffix.
        if (!string.IsNullOrEmpty(contextElementName) && itemTypeName != StereoTypePerStateIndicator)
        {
          suggestedName = suggestedName + " " + (string)LocalizationManager.Instance.Localize("DashBoard_PrePosition") + " " + contextElementName;
        }
      }

      return suggestedName;
    }

    /// <summary>
    /// True when the name is non-empty and equals one of the plain KPI texts for the given item
    /// types or, when a context element is given, starts with one.
    /// </summary>
    public static bool IsNameSuggestedNameKPI(string name, string itemTypeName, List<string> itemTypes, string contextElementName)
    {
      return !string.IsNullOrEmpty(name) && IsNameALocalizedString(itemTypes, name, "DashBoard_KPI_", contextElementName);
    }

    /// <summary>
    /// Localizes prefix plus last segment for each item type and compares the name against those
    /// texts; with a context element a prefix match is enough, because suggested names then end
    /// with the element name.
    /// </summary>
    private static bool IsNameALocalizedString(IEnumerable<string> itemTypes, string name, string prefix, string contextElementName)
    {
      var localizedNamesOfItemTypes = itemTypes.Select(itemType => (string)LocalizationManager.Instance.Localize(prefix + itemType.Split('.').Last())).ToList();
      if (!string.IsNullOrEmpty(contextElementName))
      {
        // StartsWith without a comparison argument is culture-sensitive, while the exact match
        // below compares ordinally.
        return localizedNamesOfItemTypes.Any(name.StartsWith);
      }

      return localizedNamesOfItemTypes.Any(cur => name == cur);
    }

    /// <summary>
    /// Chart names use neither the detailed type nor the context element; only the stereotype chart
    /// with a stereotype name uses the "_customized" format text.
    /// </summary>
    public static string GetSuggestedNameForChart(string itemTypeName, DashBoardItemDetailedType itemDetailedType, string contextElementName, string contextStereoTypeName)
    {
      if (string.IsNullOrEmpty(itemTypeName))
      {
        return string.Empty;
      }

      string suggestedName;
      var shortenedName = itemTypeName.Split('.').Last();

      if (!string.IsNullOrEmpty(contextStereoTypeName) && itemTypeName == StereoTypePerStateChart)
      {
        suggestedName = string.Format((string)LocalizationManager.Instance.Localize("DashBoardChartHeader_" + shortenedName + "_customized"), contextStereoTypeName);
      }
      else
      {
        suggestedName = (string)LocalizationManager.Instance.Localize("DashBoardChartHeader_" + shortenedName);
      }

      return suggestedName;
    }

    /// <summary>
    /// Chart names are only ever matched exactly, because null is passed as the context element and
    /// suggested chart names never carry an element suffix.
    /// </summary>
    public static bool IsNameSuggestedNameChart(string name, string itemTypeName, List<string> itemTypes)
    {
      return !string.IsNullOrEmpty(name) && IsNameALocalizedString(itemTypes, name, "DashBoardChartHeader_", null);
    }
  }
}
