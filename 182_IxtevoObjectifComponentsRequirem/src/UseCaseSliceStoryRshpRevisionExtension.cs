/*
 * Extension methods that fetch historical revisions of a UseCaseSliceStoryRshp and wrap them as
 * UseCaseSliceStoryRshpRevision objects. Both methods validate their inputs, then call the
 * underlying instance's revision queries. They keep only revisions whose SubtypeName is the
 * UseCaseSliceStoryRshp subtype.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class UseCaseSliceStoryRshpRevisionExtension
    {
        /// <summary>
        /// Returns the revision at one revision point, or null when it is missing or of another
        /// subtype.
        /// </summary>
        public static UseCaseSliceStoryRshpRevision GetRevisionByRevisionPointId(this UseCaseSliceStoryRshp wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.","wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero is treated as not set; no other value is rejected here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // Calls through wrapper.Instance without first checking it for null.
            var domainDependencyRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            if (domainDependencyRevision != null && domainDependencyRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp")
            {
                return new UseCaseSliceStoryRshpRevision(session, domainDependencyRevision);
            }

            return null;
        }
        /// <summary>
        /// Returns all matching revisions between two times, or an empty list.
        /// </summary>
        public static IList<UseCaseSliceStoryRshpRevision> GetRevisionsByRevisionTime(this UseCaseSliceStoryRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.","wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }   
            
            // Throws only when start is later than end; a zero-length range passes.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            
            var list = new List<UseCaseSliceStoryRshpRevision>();

            // A wrapper without an instance yields an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return list;
            }

            // The subtype filter drops revisions of other dependency kinds without reporting them.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp"))
            {
                list.Add(new UseCaseSliceStoryRshpRevision(session, el));
            }
            return list;
        }
    }
}
