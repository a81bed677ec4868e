/*
 * Extends a project user revision with accessors that pick out the domain element revisions of one
 * subtype and wrap each in a typed revision wrapper tied to the caller's session. Both methods
 * take the same path: filter DomainElements by exact SubtypeName, construct one wrapper per match
 * in enumeration order, and return a new list.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(ProjectUserRevision))]
    public static class ActivityEntityWrappersRevisionsProjectUserExt
    {
        [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstanceSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<ProjectResourceWorkloadChartInstanceSettingsRevision> GetProjectResourceWorkloadChartInstanceSettings(this ProjectUserRevision projectUserRevision, RiaSession session)
        {
            var list = new List<ProjectResourceWorkloadChartInstanceSettingsRevision>();
            // Matching is exact, case-sensitive equality on the full subtype name, so any other
            // subtype is skipped. With no match the result is an empty list, not null.
            foreach (var obj in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings"))
            {
                list.Add(new ProjectResourceWorkloadChartInstanceSettingsRevision(session, obj));
            }
            return list;
        }

        [ExtensionMethodWrapperType(typeof(ScaledCostViewSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<ScaledCostViewSettingsRevision> GetScaledCostViewSettings(this ProjectUserRevision projectUserRevision, RiaSession session)
        {
            var list = new List<ScaledCostViewSettingsRevision>();
            // Same filter as the workload chart accessor, keyed on the scaled cost view subtype
            // name instead.
            foreach (var obj in projectUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings"))
            {
                list.Add(new ScaledCostViewSettingsRevision(session, obj));
            }
            // A fresh list is built on every call, so adding to or removing from it leaves
            // DomainElements unchanged.
            return list;
        }
    }
}
