/*
 * Adds lookups to Activity that return its Activity-to-Requirement relationships as wrappers. Each
 * lookup keeps only the dependency entities stamped with the ActivityRealizeReqRship subtype name
 * and wraps each one in a new wrapper bound to the supplied session. The returned list is built
 * fresh on every call.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    [EntityWrapperExtension(typeof(Activity))]
    public static class RequirementEntityWrappersActivityExt
    {
        [ExtensionMethodWrapperType(typeof(ActivityRealizeReqRship), true)]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<ActivityRealizeReqRship> GetActivityRealizeReqRships(this Activity activity, RiaSession session)
        {
            IList<ActivityRealizeReqRship> returnValue = new List<ActivityRealizeReqRship>();
            // Filters the activity's Servers collection; entries of other types or subtypes are
            // skipped, and an activity with no matches gets an empty list rather than null.
            foreach(IDomainDependency p in activity.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
                returnValue.Add(new ActivityRealizeReqRship(session, p));
            return returnValue;
        }
        
        [ExtensionMethodWrapperType(typeof(ActivityRealizeReqRship), true)]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<ActivityRealizeReqRship> GetChildActivityRealizeReqRships(this Activity activity, RiaSession session)
        {
            IList<ActivityRealizeReqRship> returnValue = new List<ActivityRealizeReqRship>();
            // Applies the same subtype filter and wrapping to the Dependencies collection instead
            // of Servers.
            foreach(IDomainDependency p in activity.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
                returnValue.Add(new ActivityRealizeReqRship(session, p));
            return returnValue;
        }
    }
}
#pragma warning restore 1591
