/*
 * Loads stored revisions of a GoalDerivedReqLink wrapper's Instance through a RiaSession and wraps
 * each one as a GoalDerivedReqLinkRevision. One method fetches a single revision by revision point
 * id, and the other fetches the revisions in a time window. Both validate their arguments first
 * and then query Instance. They keep only revisions whose SubtypeName equals this wrapper's fully
 * qualified type name, so revisions recorded under another subtype are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class GoalDerivedReqLinkRevisionExtension
    {
        public static GoalDerivedReqLinkRevision GetRevisionByRevisionPointId(this GoalDerivedReqLink wrapper,
            RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only zero is rejected, so negative ids pass through to the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // A missing revision and a revision of another subtype both give the caller null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink")
            {
                return new GoalDerivedReqLinkRevision(session, revision);
            }

            return null;
        }

        public static IList<GoalDerivedReqLinkRevision> GetRevisionsByRevisionTime(
            this GoalDerivedReqLink wrapper, RiaSession session, System.DateTime startRevisionTime,
            System.DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed. Only a start strictly later than the end
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<GoalDerivedReqLinkRevision> result = new List<GoalDerivedReqLinkRevision>();

            // With no Instance there is nothing to query, so the caller gets an empty list, not
            // null.
            if (wrapper.Instance == null)
            {
                return result;
            }

            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            foreach (var revision in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink"))
            {
                // The session used for the query is also handed to each new revision wrapper.
                result.Add(new GoalDerivedReqLinkRevision(session, revision));
            }


            return result;
        }
    }
}
