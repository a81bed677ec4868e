/*
 * Gives a User six typed lookups over its DomainElements. Each lookup keeps only the elements
 * whose SubtypeName equals the full namespace-qualified name of one settings wrapper type, and
 * wraps each of them in a new instance of that type bound to the given RiaSession. The methods
 * share no state and can be called in any order. Each one rereads DomainElements on every call.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Static extension class, so each method is called as user.GetXxx(session). A null user throws
    /// NullReferenceException on reading DomainElements.
    /// </summary>
    [EntityWrapperExtension(typeof(User))]
    public static class ActivityEntityWrappersUserExt
    {
        /// <summary>
        /// Returns a fresh, possibly empty list, never null. Calling it twice builds two separate
        /// sets of wrapper objects over the same elements.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(OrganizationRoadMapChartInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<OrganizationRoadMapChartInstanceSettings> GetOrganizationRoadMapChartInstanceSettings(this User user, RiaSession session)
        {
            var result = new List<OrganizationRoadMapChartInstanceSettings>();
            // The match is an exact, case-sensitive string comparison, so renaming or moving the
            // wrapper type stops it from matching unless this literal changes with it.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings"))
            {
                // The list keeps the order of DomainElements. Duplicate elements in that
                // collection would each get their own wrapper.
                result.Add(new OrganizationRoadMapChartInstanceSettings(session, domainElement));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(TimeRecordingInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<TimeRecordingInstanceSettings> GetTimeRecordingInstanceSettings(this User user, RiaSession session)
        {
            var result = new List<TimeRecordingInstanceSettings>();
            // The filter works the same as the road map lookup above, but keys on the time
            // recording subtype name.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings"))
            {
                result.Add(new TimeRecordingInstanceSettings(session, domainElement));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(UserStoryBoardInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<UserStoryBoardInstanceSettings> GetUserStoryBoardInstanceSettings(this User user, RiaSession session)
        {
            var result = new List<UserStoryBoardInstanceSettings>();
            // The filter keys on the user story board subtype name and follows the same
            // exact-match rule.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoardInstanceSettings"))
            {
                result.Add(new UserStoryBoardInstanceSettings(session, domainElement));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(KanbanBoardInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<KanbanBoardInstanceSettings> GetKanbanBoardInstanceSettings(this User user, RiaSession session)
        {
            var result = new List<KanbanBoardInstanceSettings>();
            // The filter keys on the kanban board subtype name and follows the same exact-match
            // rule.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings"))
            {
                result.Add(new KanbanBoardInstanceSettings(session, domainElement));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(GanttViewSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<GanttViewSettings> GetGanttViewSettings(this User user, RiaSession session)
        {
            var result = new List<GanttViewSettings>();
            // Unlike the others, this subtype name ends in GanttViewSettings rather than an
            // InstanceSettings suffix, and it must match exactly.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.GanttViewSettings"))
            {
                result.Add(new GanttViewSettings(session, domainElement));
            }
            return result;
        }
        [ExtensionMethodWrapperType(typeof(ProjectRoadMapChartInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ProjectRoadMapChartInstanceSettings> GetProjectRoadMapChartInstanceSettings(this User user, RiaSession session)
        {
            var result = new List<ProjectRoadMapChartInstanceSettings>();
            // The filter keys on the project road map subtype name and is separate from the
            // organization road map lookup.
            foreach (var domainElement in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstanceSettings"))
            {
                result.Add(new ProjectRoadMapChartInstanceSettings(session, domainElement));
            }
            return result;
        }
    }
}
