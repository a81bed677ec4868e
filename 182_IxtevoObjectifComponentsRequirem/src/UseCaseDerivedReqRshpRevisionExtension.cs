/*
 * Reads the revision history of a UseCaseDerivedReqRshp wrapper's Instance through a RiaSession
 * and returns it as UseCaseDerivedReqRshpRevision objects. Lookups go either by one revision point
 * id or by a start and end time. Both paths validate their inputs and then query Instance. They
 * then keep only revisions whose SubtypeName exactly matches this wrapper's fully qualified type
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class UseCaseDerivedReqRshpRevisionExtension
    {
        public static UseCaseDerivedReqRshpRevision GetRevisionByRevisionPointId(this UseCaseDerivedReqRshp wrapper,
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

            // Zero means the id was never set and is rejected. Any nonzero id, negative ones
            // included, is looked up.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Revisions stored for another subtype are treated like missing ones, so the caller
            // gets null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")
            {
                return new UseCaseDerivedReqRshpRevision(session, revision);
            }

            return null;
        }

        public static IList<UseCaseDerivedReqRshpRevision> GetRevisionsByRevisionTime(
            this UseCaseDerivedReqRshp wrapper, RiaSession session, System.DateTime startRevisionTime,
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

            // Start equal to end passes, and only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<UseCaseDerivedReqRshpRevision> result = new List<UseCaseDerivedReqRshpRevision>();

            // With no Instance to query, the method returns the empty result list straight away.
            if (wrapper.Instance == null)
            {
                return result;
            }

            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Exact string comparison against the type name decides which revisions are turned
            // into wrappers.
            foreach (var revision in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp"))
            {
                result.Add(new UseCaseDerivedReqRshpRevision(session, revision));
            }


            return result;
        }
    }
}
