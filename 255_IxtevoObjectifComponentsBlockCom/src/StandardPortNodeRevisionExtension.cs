/*
 * Looks up historical revisions of a standard port node and wraps them as StandardPortNodeRevision
 * objects. Both methods check the wrapper and session, then read IAbstractDiagramNodeRevision
 * records from wrapper.Instance. They keep only records whose SubtypeName equals the port node's
 * full type name string. A null instance is handled in both methods: the point lookup gives null
 * and the range lookup gives an empty list.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class StandardPortNodeRevisionExtension
    {
        public static StandardPortNodeRevision GetRevisionByRevisionPointId(this StandardPortNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only 0 is refused as an unset id. Any other value goes through.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The conditional skips the query when there is no underlying instance, leaving
            // revision null so the method falls through to return null.
            IAbstractDiagramNodeRevision revision = wrapper.Instance == null ? null : wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A node revision of another subtype at the same point also ends as null, because the
            // exact SubtypeName test fails.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")
            {
                return new StandardPortNodeRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<StandardPortNodeRevision> GetRevisionsByRevisionTime(this StandardPortNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times make a valid one-instant range. Only an inverted range
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<StandardPortNodeRevision> revisions = new System.Collections.Generic.List<StandardPortNodeRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            // Other node subtypes recorded by the same instance are filtered out before wrapping.
            foreach (IAbstractDiagramNodeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramNodeRevision el) =>
             {
                 return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode";
             }))
            {
                // Wrappers share the passed session and follow the instance's result order.
                revisions.Add(new StandardPortNodeRevision(session, item));
            }
            return revisions;
        }
    }
}
