namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml
{
  public class Brushes
  {
    public enum BrushKeys
    {
      PimBackgroundColorBrush,
      PimForegroundColorBrush,
      PsmForegroundColorBrush,
      GuidelineForegroundColorBrush,
      PsmBackgroundColorBrush,
      SystemForegroundColorBrush,
      SystemBackgroundColorBrush,
      SpecificationForegroundColorBrush,
      SpecificationBackgroundColorBrush,
      ProductionForegroundColorBrush,
      ProductionBackgroundColorBrush,
      IsiNavBarForegroundColorBrush,
      OrganisationColorBrush,
      OrganisationTemplateColorBrush,
      ProjectColorBrush,
      TutorialProjectColorBrush,
      ProjectTemplateColorBrush,
      ProgrammeColorBrush,
      PortfolioColorBrush,
      UndefinedColorBrush,
      ThresholdValueExceededColorBrush,
      UnplannedColorBrush,
      UnloadedColorBrush,
      UnderloadedColorBrush,
      FullCapacityColorBrush,
      OverloadedColorBrush,
      UneditedColorBrush,
      TimeRecordingDefaultMetColorBrush,
      TimeRecordingDefaultExceededColorBrush,
      TimeRecordingDefaultUnmetColorBrush,
      AvailableWorkingTimeUsersBorderColorBrush,
      AvailableWorkingTimeUsersAreaColorBrush,
      AvailableWorkingTimeResourceRequestsBorderColorBrush,
      AvailableWorkingTimeResourceRequestsAreaColorBrush,
      AvailableWorkingTimeGroupsBorderColorBrush,
      AvailableWorkingTimeGroupsAreaColorBrush,
      PlannedWorkingTimeUsersAreaColorBrush,
      PlannedWorkingTimeUsersBorderColorBrush,
      PlannedWorkingTimeGroupsAreaColorBrush,
      PlannedWorkingTimeGroupsBorderColorBrush,
      PlannedWorkingTimeResourceRequestsAreaColorBrush,
      PlannedWorkingTimeResourceRequestsBorderColorBrush,
      PlannedWorkingTimePlannedWorkAreaColorBrush,
      PlannedWorkingTimePlannedWorkBorderColorBrush,
      OrganizationProjectsUsersBorderColorBrush,
      OrganizationProjectsUsersAreaColorBrush,
      OtherProjectsResourceGroupsBorderColorBrush,
      OtherProjectsResourceGroupsAreaColorBrush,
      OtherProjectsUsersBorderColorBrush,
      OtherProjectsUsersAreaColorBrush,
      OrganizationAvailableWorkingTimeUsersBorderColorBrush,
      OrganizationAvailableWorkingTimeUsersAreaColorBrush,
      OrganizationProjectsResourceRequestsBorderColorBrush,
      OrganizationProjectsResourceRequestsAreaColorBrush,
      OtherProjectsResourceRequestsBorderColorBrush,
      OtherProjectsResourceRequestsAreaColorBrush,
      FreeWorkingTimeCapacitiesBorderColorBrush,
      FreeWorkingTimeCapacitiesAreaColorBrush,
      MissingWorkingTimeCapacitiesBorderColorBrush,
      MissingWorkingTimeCapacitiesAreaColorBrush,
      EvaDefaultForegroundBrush,
      EvaQuickValueForegroundBrush,
      EvaEarnedValueBorderColorBrush,
      EvaEarnedValueLineColorBrush,
      EvaCostPerformanceIndexLineColorBrush,
      EvaSchedulePerformanceIndexLineColorBrush,
      EvaEarnedValueAreaColorBrush,
      EvaLimitColorBrush,
      EvaPlannedValueBorderColorBrush,
      EvaDefaultBorderColorBrush,
      EvaVelocityLineColorBrush,
      EvaStoriesCompletedBorderColorBrush,
      EvaPlannedValueAreaColorBrush,
      EvaPlannedValueLineColorBrush,
      EvaCostPerformanceIndexAreaColorBrush,
      EvaSchedulePerformanceIndexAreaColorBrush,
      EvaStoriesCompletedAreaColorBrush,
      EvaDefaultAreaColorBrush,
      EvaActualCostBorderColorBrush,
      EvaActualCostLineColorBrush,
      EvaActualCostAreaColorBrush,
      CreatedRequirementsBorderColorBrush,
      CreatedRequirementsAreaColorBrush,
      CompletedRequirementsBorderColorBrush,
      CompletedRequirementsAreaColorBrush,
      InactiveColorBrush,
      ActiveSummaryColorBrush,
      ActiveColorBrush,
      DependentColorBrush,
      NeutralColorBrush,
      OffspringColorBrush,
      EqualValueColorBrush,
      LowerValueColorBrush,
      HigherValueColorBrush,
      DefaultHighlightColorBrush,
      RelationshipHighlightColorBrush,
      ScheduledHighlightColorBrush,
      ReferenceHighlightColorBrush,
      ValidConfigurationColorBrush,
      RequirementsBacklogStateBorderBrush,
      RequirementsBacklogStateBrush,
      RequirementsDevelopmentStateBorderBrush,
      RequirementsDevelopmentStateBrush,
      RequirementsTestingStateBorderBrush,
      RequirementsTestingStateBrush,
      RequirementsRealizedStateBorderBrush,
      RequirementsRealizedStateBrush,
      ElementWithHistoryHighlightedBrush,
      ElementWithHistoryPublishedBrush,
      TreeMapDarkGreenColorBrush,
      TreeMapLightGreenColorBrush,
      TreeMapYellowColorBrush,
      TreeMapLightRedColorBrush,
      TreeMapDarkRedColorBrush,
      LicenseReportChartAllocatedFloatingColorBrush,
      LicenseReportChartAllocatedFloatingBorderColorBrush,
      LicenseReportChartAllocatedNamedUserColorBrush,
      LicenseReportChartAllocatedNamedUserBorderColorBrush,
    }
    public static System.Windows.ComponentResourceKey PimBackgroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PimBackgroundColorBrush); } }
    public static System.Windows.ComponentResourceKey PimForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PimForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey PsmForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PsmForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey GuidelineForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GuidelineForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey PsmBackgroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PsmBackgroundColorBrush); } }
    public static System.Windows.ComponentResourceKey SystemForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.SystemForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey SystemBackgroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.SystemBackgroundColorBrush); } }
    public static System.Windows.ComponentResourceKey SpecificationForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.SpecificationForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey SpecificationBackgroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.SpecificationBackgroundColorBrush); } }
    public static System.Windows.ComponentResourceKey ProductionForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProductionForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey ProductionBackgroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProductionBackgroundColorBrush); } }
    public static System.Windows.ComponentResourceKey IsiNavBarForegroundColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IsiNavBarForegroundColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganisationColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganisationColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganisationTemplateColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganisationTemplateColorBrush); } }
    public static System.Windows.ComponentResourceKey ProjectColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProjectColorBrush); } }
    public static System.Windows.ComponentResourceKey TutorialProjectColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TutorialProjectColorBrush); } }
    public static System.Windows.ComponentResourceKey ProjectTemplateColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProjectTemplateColorBrush); } }
    public static System.Windows.ComponentResourceKey ProgrammeColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProgrammeColorBrush); } }
    public static System.Windows.ComponentResourceKey PortfolioColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PortfolioColorBrush); } }
    public static System.Windows.ComponentResourceKey UndefinedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UndefinedColorBrush); } }
    public static System.Windows.ComponentResourceKey UnplannedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UnplannedColorBrush); } }
    public static System.Windows.ComponentResourceKey UnloadedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UnloadedColorBrush); } }
    public static System.Windows.ComponentResourceKey UnderloadedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UnderloadedColorBrush); } }
    public static System.Windows.ComponentResourceKey FullCapacityColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.FullCapacityColorBrush); } }
    public static System.Windows.ComponentResourceKey OverloadedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OverloadedColorBrush); } }
    public static System.Windows.ComponentResourceKey UneditedColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UneditedColorBrush); } }
    public static System.Windows.ComponentResourceKey TimeRecordingDefaultMetColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TimeRecordingDefaultMetColorBrush); } }
    public static System.Windows.ComponentResourceKey TimeRecordingDefaultExceededColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TimeRecordingDefaultExceededColorBrush); } }
    public static System.Windows.ComponentResourceKey TimeRecordingDefaultUnmetColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TimeRecordingDefaultUnmetColorBrush); } }
    public static System.Windows.ComponentResourceKey AvailableWorkingTimeUsersBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AvailableWorkingTimeUsersBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey AvailableWorkingTimeUsersAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AvailableWorkingTimeUsersAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey AvailableWorkingTimeResourceRequestsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AvailableWorkingTimeResourceRequestsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey AvailableWorkingTimeResourceRequestsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AvailableWorkingTimeResourceRequestsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeUsersAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeUsersAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeUsersBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeUsersBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeGroupsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeGroupsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeGroupsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeGroupsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeResourceRequestsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeResourceRequestsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimeResourceRequestsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimeResourceRequestsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimePlannedWorkAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimePlannedWorkAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey PlannedWorkingTimePlannedWorkBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.PlannedWorkingTimePlannedWorkBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationProjectsUsersBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationProjectsUsersBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationProjectsUsersAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationProjectsUsersAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey OtherProjectsUsersBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OtherProjectsUsersBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OtherProjectsUsersAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OtherProjectsUsersAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationAvailableWorkingTimeUsersBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationAvailableWorkingTimeUsersBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationAvailableWorkingTimeUsersAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationAvailableWorkingTimeUsersAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationProjectsResourceRequestsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationProjectsResourceRequestsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OrganizationProjectsResourceRequestsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OrganizationProjectsResourceRequestsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey OtherProjectsResourceRequestsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OtherProjectsResourceRequestsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey OtherProjectsResourceRequestsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OtherProjectsResourceRequestsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey FreeWorkingTimeCapacitiesBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.FreeWorkingTimeCapacitiesBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey FreeWorkingTimeCapacitiesAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.FreeWorkingTimeCapacitiesAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey MissingWorkingTimeCapacitiesBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MissingWorkingTimeCapacitiesBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey MissingWorkingTimeCapacitiesAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MissingWorkingTimeCapacitiesAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaEarnedValueBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaEarnedValueBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaEarnedValueLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaEarnedValueLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaQuickValueForegroundBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaQuickValueForegroundBrush); } }
    public static System.Windows.ComponentResourceKey EvaDefaultForegroundBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaDefaultForegroundBrush); } }
    public static System.Windows.ComponentResourceKey EvaSchedulePerformanceIndexLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaSchedulePerformanceIndexLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaCostPerformanceIndexLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaCostPerformanceIndexLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaEarnedValueAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaEarnedValueAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaLimitColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaLimitColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaPlannedValueBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaPlannedValueBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaDefaultBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaDefaultBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaVelocityLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaVelocityLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaStoriesCompletedBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaStoriesCompletedBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaDefaultAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaDefaultAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaStoriesCompletedAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaStoriesCompletedAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaPlannedValueAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaPlannedValueAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaPlannedValueLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaPlannedValueLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaCostPerformanceIndexAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaCostPerformanceIndexAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaSchedulePerformanceIndexAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaSchedulePerformanceIndexAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaActualCostBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaActualCostBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaActualCostLineColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaActualCostLineColorBrush); } }
    public static System.Windows.ComponentResourceKey EvaActualCostAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EvaActualCostAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey CreatedRequirementsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CreatedRequirementsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey CreatedRequirementsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CreatedRequirementsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey CompletedRequirementsBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CompletedRequirementsBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey CompletedRequirementsAreaColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CompletedRequirementsAreaColorBrush); } }
    public static System.Windows.ComponentResourceKey InactiveColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.InactiveColorBrush); } }
    public static System.Windows.ComponentResourceKey ActiveSummaryColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActiveSummaryColorBrush); } }
    public static System.Windows.ComponentResourceKey ActiveColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActiveColorBrush); } }
    public static System.Windows.ComponentResourceKey DependentColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DependentColorBrush); } }
    public static System.Windows.ComponentResourceKey NeutralColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.NeutralColorBrush); } }
    public static System.Windows.ComponentResourceKey OffspringColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OffspringColorBrush); } }
    public static System.Windows.ComponentResourceKey EqualValueColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.EqualValueColorBrush); } }
    public static System.Windows.ComponentResourceKey LowerValueColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LowerValueColorBrush); } }
    public static System.Windows.ComponentResourceKey HigherValueColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HigherValueColorBrush); } }
    public static System.Windows.ComponentResourceKey DefaultHighlightColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultHighlightColorBrush); } }
    public static System.Windows.ComponentResourceKey RelationshipHighlightColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RelationshipHighlightColorBrush); } }
    public static System.Windows.ComponentResourceKey ScheduledHighlightColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ScheduledHighlightColorBrush); } }
    public static System.Windows.ComponentResourceKey ReferenceHighlightColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ReferenceHighlightColorBrush); } }
    public static System.Windows.ComponentResourceKey ValidConfigurationColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ValidConfigurationColorBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsBacklogStateBorderBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsBacklogStateBorderBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsBacklogStateBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsBacklogStateBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsDevelopmentStateBorderBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsDevelopmentStateBorderBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsDevelopmentStateBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsDevelopmentStateBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsTestingStateBorderBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsTestingStateBorderBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsTestingStateBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsTestingStateBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsRealizedStateBorderBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsRealizedStateBorderBrush); } }
    public static System.Windows.ComponentResourceKey RequirementsRealizedStateBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RequirementsRealizedStateBrush); } }
    public static System.Windows.ComponentResourceKey ElementWithHistoryHighlightedBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ElementWithHistoryHighlightedBrush); } }
    public static System.Windows.ComponentResourceKey ElementWithHistoryPublishedBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ElementWithHistoryPublishedBrush); } }
    public static System.Windows.ComponentResourceKey LicenseReportChartAllocatedFloatingColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LicenseReportChartAllocatedFloatingColorBrush); } }
    public static System.Windows.ComponentResourceKey LicenseReportChartAllocatedFloatingBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LicenseReportChartAllocatedFloatingBorderColorBrush); } }
    public static System.Windows.ComponentResourceKey LicenseReportChartAllocatedNamedUserColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LicenseReportChartAllocatedNamedUserColorBrush); } }
    public static System.Windows.ComponentResourceKey LicenseReportChartAllocatedNamedUserBorderColorBrush { get { return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LicenseReportChartAllocatedNamedUserBorderColorBrush); } }
  }
}
