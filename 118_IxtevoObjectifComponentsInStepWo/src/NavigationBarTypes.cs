/*
 * Holds fixed lists of type names used to classify navigation bar content: fully qualified names
 * of entity wrapper and entity types, fully qualified names of their view models, and short
 * stereotype names for element roots. One pair of lists covers the view group items that make up a
 * pattern navigation bar, and the other pair covers the wider set of types allowed in a navigation
 * bar. Every list is a shared, mutable static instance, so any caller that adds or removes entries
 * changes them for all other users.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon
{
    /// <summary>
    /// Has no state beyond the static lists, which the runtime fills in before any member of the
    /// class is first used.
    /// </summary>
    public static class NavigationBarTypes
    {
        /// <summary>
        /// Fully qualified names of the view group item wrappers plus the ViewGroup entity itself.
        /// The command, pattern and link items also appear in ValidNavigationBarTypes, but the
        /// reference and separator items and ViewGroup appear only here. A lookup with
        /// List.Contains compares whole strings by ordinal, case-sensitive equality, so a short or
        /// namespace-less name will not match.
        /// </summary>
        public static readonly List<string> PatternNavigationBarItemTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup"
        };

        /// <summary>
        /// View model counterparts of the pattern item wrappers, in a different order from
        /// PatternNavigationBarItemTypes. The reference item is listed as
        /// ViewGroupReferenceTreeItemViewModel, so a view model name here cannot be built just by
        /// adding the suffix ViewModel to a wrapper name. There is no entry that pairs with the
        /// ViewGroup entity.
        /// </summary>
        public static readonly List<string> PatternNavigationBarItemViewModelTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupReferenceTreeItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupSeparatorItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel"
        };

        /// <summary>
        /// Fully qualified names of the entity wrappers and entities accepted in a navigation bar,
        /// drawn from several component namespaces. The IStateMachine entry names an interface
        /// rather than a class. Position in this list means nothing: the third entry is
        /// BurnupChartInstance, while the third entry of ValidNavigationBarViewModelTypes is
        /// CumulativeFlowDiagramViewModel, so the two lists cannot be paired by index. The last
        /// three entries repeat the command, pattern and link items from
        /// PatternNavigationBarItemTypes.
        /// </summary>
        public static readonly List<string> ValidNavigationBarTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard",
            "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine", 
            "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Document",
            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard",
            "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"
        };

        /// <summary>
        /// Fully qualified view model names that go with ValidNavigationBarTypes, grouped
        /// differently from that list. Some names do not follow the entity name directly: the state
        /// machine maps to SystemProcessStateMachineViewModel, and the queries map to
        /// SystemQueryViewModel and SystemHierarchicalQueryViewModel. When adding a new navigable
        /// type, update this list and ValidNavigationBarTypes separately.
        /// </summary>
        public static readonly List<string> ValidNavigationBarViewModelTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.EarnedValueChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.EarnedValueTreeMapChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.CumulativeFlowDiagramViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.EarnedValueAnalysisViewModel",
            "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeViewModel",
            "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.SystemProcessStateMachineViewModel",
            "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemQueryViewModel",
            "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemHierarchicalQueryViewModel",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.DashBoardViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.UserStoryBoardViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.KanbanBoardViewModel",
            "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementKanbanBoardViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.OrganizationResourceChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.OrganizationRoadMapChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ProjectRoadMapChartInstanceViewModel",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.OrganizationPerformanceChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ProjectResourceWorkloadChartInstanceViewModel",
            "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel",
            "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel",
            "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel",
            "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel",
            "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel",
            "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel",
            "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel",
            "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel"
        };

        /// <summary>
        /// Returns the field itself rather than a copy, so a caller that changes the returned list
        /// also changes ValidNavigationBarTypes for every other caller.
        /// </summary>
        public static List<string> GetValidNavigationBarTypes()
        {
            return ValidNavigationBarTypes;
        }

        /// <summary>
        /// Returns the shared ValidNavigationBarViewModelTypes instance directly; changes made
        /// through the result are visible everywhere the field is read.
        /// </summary>
        public static List<string> GetValidNavigationBarViewModelTypes()
        {
            return ValidNavigationBarViewModelTypes;
        }

        /// <summary>
        /// Short stereotype names with no namespace, roughly one for each non view group entry in
        /// ValidNavigationBarTypes. They are not always the last segment of the qualified name: the
        /// qualified name ends in IStateMachine, but the stereotype here is StateMachine. The
        /// command, pattern and link view group items have no stereotype, so an element-root check
        /// against this list does not accept them even though ValidNavigationBarTypes does. Two
        /// entries share a line in a few places, but each string is still a separate item.
        /// </summary>
        public static readonly List<string> ValidNavigationBarElementRootStereoTypes = new List<string>
        {
            "EarnedValueChartInstance",
            "EarnedValueTreeMapChartInstance",
            "BurnupChartInstance",
            "OrganizationResourceChartInstance",
            "ProjectResourceWorkloadChartInstance",
            "OrganizationRoadMapChartInstance",
            "ProjectRoadMapChartInstance",
            "EarnedValueAnalysis",
            "UserStoryBoard",
            "KanbanBoard",
            "ElementKanbanBoard",
            "StateMachine",
            "CustomizedViewType",
            "HierarchicalQuery",
            "QueryInstance", "QueryInstanceReference",
            "OrganizationPerformanceChartInstance",
            "FileProduct",
            "Document",
            "ClassDiagram",
            "RequirementsDiagram",
            "SystemContextDiagram",
            "GoalDiagram",
            "DashBoard",
            "PackageDiagram",
            "UseCaseDiagram",
            "BlockDiagram", "InternalBlockDiagram",
            "ActivityDiagram",
            "CumulativeFlowDiagram"
        };

    }
}
