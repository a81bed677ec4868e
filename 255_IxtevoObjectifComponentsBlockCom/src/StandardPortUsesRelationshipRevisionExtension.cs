/*
 * Looks up revisions of a standard port uses relationship and wraps them as
 * StandardPortUsesRelationshipRevision objects. Both methods reject a null wrapper or session.
 * They then query wrapper.Instance for IDomainDependencyRevision records and keep only those whose
 * SubtypeName equals this relationship's full type name string, so dependency revisions of other
 * kinds are excluded. A failed point lookup gives null. The range lookup gives a new list, empty
 * when there is no instance or no match.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class StandardPortUsesRelationshipRevisionExtension
    {
        public static StandardPortUsesRelationshipRevision GetRevisionByRevisionPointId(this StandardPortUsesRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only the id 0 is rejected. Negative and other nonzero ids are passed on unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // If the revision at this point belongs to another dependency subtype, the string test
            // fails and null is returned instead of a wrongly typed wrapper.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")
            {
                return new StandardPortUsesRelationshipRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<StandardPortUsesRelationshipRevision> GetRevisionsByRevisionTime(this StandardPortUsesRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // For example, start and end at the same instant pass, while a start one tick after
            // the end throws ArgumentException naming startRevisionTime.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<StandardPortUsesRelationshipRevision> revisions = new System.Collections.Generic.List<StandardPortUsesRelationshipRevision>();
            // Without an underlying instance the method returns the empty list, so callers can
            // always iterate the result.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(delegate(IDomainDependencyRevision el)
            {
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship";
            }))
            {
                // Each matching record becomes a wrapper bound to the same session, added in the
                // order the instance query returns them.
                revisions.Add(new StandardPortUsesRelationshipRevision(session, item));
            }
            return revisions;
        }
    }
}
