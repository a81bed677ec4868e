/*
 * Each of the six extension methods filters a user revision's DomainElements down to one element
 * kind and wraps every match in the matching revision class, built with the caller's session.
 * Matching is an exact, case-sensitive comparison of SubtypeName against a full type-name string.
 * The methods share no state and can be called in any order. Each call builds a new list in the
 * order DomainElements yields its items. A user with no matching element gets an empty list, not
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using ActivityEntityWrappers = Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// The class-level attribute names UserRevision as the type these static methods extend,
    /// matching the this-parameter of every method.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(EntityRevisions.UserRevision))]
	public static class ActivityEntityWrappersRevisionsUserExt
	{
				/// <summary>
				/// The attributes name the revision class this method returns and the
				/// DomainElements member it reads.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceSettingsRevision> GetOrganizationRoadMapChartInstanceSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				// The list is built eagerly, so each wrapper exists before the caller gets the
				// result.
				var list = new List<ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceSettingsRevision>();
				// Only elements whose SubtypeName equals this exact string pass. A subtype spelled
				// with different case or a shorter name is skipped.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings"))
					{
					// The constructor throws ArgumentNullException for a null session or element.
					// A null session therefore fails only when at least one element matches; with
					// no matches an empty list comes back.
					list.Add(new ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceSettingsRevision(session, dameRevision));
					}
				// Zero matches give an empty list. Two matching elements give two wrappers in
				// DomainElements order.
				return list;
				}
				
		/// <summary>
		/// This has the same shape as the method above, for the time recording settings subtype.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.TimeRecordingInstanceSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.TimeRecordingInstanceSettingsRevision> GetTimeRecordingInstanceSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				var list = new List<ActivityEntityWrappersRevisions.TimeRecordingInstanceSettingsRevision>();
				// The full subtype string has to match exactly for an element to be wrapped.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings"))
					{
					list.Add(new ActivityEntityWrappersRevisions.TimeRecordingInstanceSettingsRevision(session, dameRevision));
					}
				return list;
				}
				
		/// <summary>
		/// This has the same pattern, for user story board settings.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.UserStoryBoardInstanceSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.UserStoryBoardInstanceSettingsRevision> GetUserStoryBoardInstanceSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				var list = new List<ActivityEntityWrappersRevisions.UserStoryBoardInstanceSettingsRevision>();
				// Elements of any other subtype are skipped here.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoardInstanceSettings"))
					{
					list.Add(new ActivityEntityWrappersRevisions.UserStoryBoardInstanceSettingsRevision(session, dameRevision));
					}
				return list;
				}
				
		/// <summary>
		/// This has the same pattern, for kanban board settings.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision> GetKanbanBoardInstanceSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				var list = new List<ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision>();
				// Only the kanban board settings subtype string passes this filter.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings"))
					{
					list.Add(new ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision(session, dameRevision));
					}
				return list;
				}
				
		/// <summary>
		/// This has the same pattern, for Gantt view settings. The subtype string has no
		/// "InstanceSettings" suffix, unlike the other methods.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.GanttViewSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.GanttViewSettingsRevision> GetGanttViewSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				var list = new List<ActivityEntityWrappersRevisions.GanttViewSettingsRevision>();
				// The comparison string ends in "GanttViewSettings", matching the wrapped type's
				// name.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.GanttViewSettings"))
					{
					list.Add(new ActivityEntityWrappersRevisions.GanttViewSettingsRevision(session, dameRevision));
					}
				return list;
				}
				
		/// <summary>
		/// This has the same pattern, for project road map chart settings, which is a separate
		/// subtype from the organization one above.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceSettingsRevision))]
		[Subsets(typeof(EntityRevisions.IElementRevision), "DomainElements")]
		public static IList<ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceSettingsRevision> GetProjectRoadMapChartInstanceSettings(this EntityRevisions.UserRevision userRevision, RiaServices.RiaSession session)
				{
				var list = new List<ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceSettingsRevision>();
				// Elements of the organization road map subtype do not pass this filter.
				foreach (var dameRevision in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstanceSettings"))
					{
					list.Add(new ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceSettingsRevision(session, dameRevision));
					}
				// A new list is returned on every call, so callers may change it without affecting
				// later calls.
				return list;
				}
				
	}
}
