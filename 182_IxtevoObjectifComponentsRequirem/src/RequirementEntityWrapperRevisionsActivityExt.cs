/*
 * Adds Activity-to-requirement realization lookups to ActivityRevision as extension methods. Each
 * method walks one of the activity revision's dependency collections. It keeps
 * IDomainDependencyRevision items whose SubtypeName is the ActivityRealizeReqRship subtype and
 * wraps each in an ActivityRealizeReqRshipRevision bound to the given session. The two methods
 * differ only in the collection they read: Dependencies or Servers.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>
    /// Registers this class as a wrapper extension for ActivityRevision.
    /// </summary>
    [EntityWrapperExtension(typeof(ActivityRevision))]
    public static class RequirementEntityWrapperRevisionsActivityExt
    {

        #region   child: ActivityRealizeReqRship


        [ExtensionMethodWrapperType(typeof(ActivityRealizeReqRshipRevision), true)]
        [Subsets(typeof (IElementRevision), "Dependencies")]
        public static IList<ActivityRealizeReqRshipRevision> GetChildActivityRealizeReqRships(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<ActivityRealizeReqRshipRevision> activityRealizeReqRshipRevisions = new List<ActivityRealizeReqRshipRevision>();

                // OfType skips elements that are not dependency revisions before the subtype
                // filter is applied.
                foreach (var activityRealizeReqRshipRevision in activityRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
                {
                    activityRealizeReqRshipRevisions.Add(new ActivityRealizeReqRshipRevision(session, activityRealizeReqRshipRevision));
                }
            return activityRealizeReqRshipRevisions;
        }
        #endregion


        /// <summary>
        /// Same filtering as the method above, but the Subsets attribute and the source collection
        /// are Servers instead of Dependencies.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ActivityRealizeReqRshipRevision), true)]
        [Subsets(typeof (IElementRevision), "Servers")]
        public static IList<ActivityRealizeReqRshipRevision> GetActivityRealizeReqRships(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<ActivityRealizeReqRshipRevision> activityRealizeReqRshipRevisions = new List<ActivityRealizeReqRshipRevision>();

                foreach (var activityRealizeReqRshipRevision in activityRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
                {
                    activityRealizeReqRshipRevisions.Add(new ActivityRealizeReqRshipRevision(session, activityRealizeReqRshipRevision));
                }
            return activityRealizeReqRshipRevisions;
        }
    }
}
