/*
 * Finds revisions of a standard port realizes relationship and wraps them as
 * StandardPortRealizesRelationshipRevision objects. After the null checks on wrapper and session,
 * both methods call wrapper.Instance for IDomainDependencyRevision records. They keep only those
 * whose SubtypeName is this relationship's full type name string, because dependency revisions of
 * other relationship kinds can come from the same instance. The point lookup returns one wrapper
 * or null. The range lookup returns a new list that may be empty.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class StandardPortRealizesRelationshipRevisionExtension
    {
        public static StandardPortRealizesRelationshipRevision GetRevisionByRevisionPointId(this StandardPortRealizesRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A value of 0 means no revision point was given and throws. All other ids are
            // forwarded unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Both a found record and an exact, case-sensitive subtype match are needed. Anything
            // else yields null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")
            {
                return new StandardPortRealizesRelationshipRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<StandardPortRealizesRelationshipRevision> GetRevisionsByRevisionTime(this StandardPortRealizesRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start equal to end is accepted. A start even one tick after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<StandardPortRealizesRelationshipRevision> revisions = new System.Collections.Generic.List<StandardPortRealizesRelationshipRevision>();
            // With no instance there are no revisions, so the empty list is returned instead of
            // null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(delegate(IDomainDependencyRevision el)
            {
                // Records of other dependency subtypes are dropped here. Each remaining record is
                // wrapped with the caller's session, in query order.
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship";
            }))
            {
                revisions.Add(new StandardPortRealizesRelationshipRevision(session, item));
            }
            return revisions;
        }
    }
}
