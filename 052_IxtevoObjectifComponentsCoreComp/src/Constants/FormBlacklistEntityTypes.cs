/*
 * Holds two fixed lists of namespace-qualified type names as plain strings: one of entity or
 * wrapper types and one of their revision types. The static constructor builds both once, before
 * the class is first used. A lookup against either list matches only when the name is spelled
 * exactly as written here, namespace included. The lists have 31 entries each, and every name in
 * the first has a revision counterpart in the second. Their positions do not line up, so each list
 * must be searched on its own rather than paired by index.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

/// <summary>
/// A static class with no instance members, so its whole state is the two fields below, and one
/// copy of it is shared by all code in the process.
/// </summary>
public static class FormBlacklistEntityTypes
{
    /// <summary>
    /// Namespace-qualified names of 31 entity or wrapper types from several components: activity
    /// charts and boards, diagram lanes, regions and lane node references, core entities such as
    /// Form and the query types, a dashboard and a view group command item. Only the reference is
    /// readonly. The object is a List&lt;string&gt;, so an Add or Remove through this IList would
    /// change the list for every reader.
    /// </summary>
    public static readonly IList<string> EntitiesOrWrappers;
    /// <summary>
    /// Revision counterparts of the names above, one for each entry. Most are formed by appending
    /// Revision to the type name and Revisions to a namespace segment, but not by one uniform rule.
    /// The requirement entries use RequirementEntityWrapperRevisions where the first list has
    /// RequirementEntityWrappers, and the core entities move from Entities to EntityRevisions. A
    /// revision name therefore cannot be derived from its entry by a single string substitution,
    /// and the two lists have to be edited together by hand.
    /// </summary>
    public static readonly IList<string> EntityOrWrapperRevisions;

    /// <summary>
    /// The runtime runs this once, on a single thread, before the first access to either field, so
    /// both lists are complete before any reader sees them. If it threw, the runtime would raise a
    /// TypeInitializationException on that access and on every later use of the class.
    /// </summary>
    static FormBlacklistEntityTypes()
    {
        // Order carries no meaning for a Contains lookup, but it differs from the order in the
        // revision list. For example, ActivityLane comes before ActivityLaneNodeReference here,
        // while the revision list puts ActivityLaneNodeReferenceRevision first. So index i here
        // and index i there need not name the same type.
        EntitiesOrWrappers = new List<string>
                             {
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis",
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard",
                                 "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane",
                                 "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference",
                                 "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion",
                                 "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane",
                                 "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference",
                                 "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion",
                                 "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane",
                                 "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference",
                                 "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.Form",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.IState",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.Review",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType",
                                 "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
                                 "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard",
                                 "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance",
                                 "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"
                             };

        // Built as a separate List<string>, so adding a type to the list above does not add its
        // revision here; a new entry needs a matching line in both lists. Contains on a
        // List<string> uses default string equality, which is ordinal and case-sensitive. For
        // example, a name ending in Entities.form would not match the entry ending in
        // Entities.Form.
        EntityOrWrapperRevisions = new List<string>
                                   {
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueTreeMapChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.BurnupChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationResourceChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectResourceWorkloadChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.EarnedValueAnalysisRevision",
                                       "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.UserStoryBoardRevision",
                                       "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneNodeReferenceRevision",
                                       "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision",
                                       "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityRegionRevision",
                                       "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneNodeReferenceRevision",
                                       "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneRevision",
                                       "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision",
                                       "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneNodeReferenceRevision",
                                       "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision",
                                       "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRegionRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FormRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateMachineRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CustomizedViewTypeRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryInstanceRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryTypeRevision",
                                       "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision",
                                       "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision",
                                       "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision",
                                       "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupCommandItemRevision"
                                   };
    }
}
