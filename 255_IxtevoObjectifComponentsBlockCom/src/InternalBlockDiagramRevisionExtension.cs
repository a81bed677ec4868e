/*
 * Provides revision lookups for an internal block diagram, turning IAbstractDiagramRevision
 * records from wrapper.Instance into InternalBlockDiagramRevision wrappers. Both methods validate
 * their arguments before any query. Both filter on SubtypeName equal to the diagram's full type
 * name string, so revisions of other diagram subtypes are ignored. The point lookup returns one
 * wrapper or null. The time lookup returns a new list, empty when no instance exists or nothing
 * matches.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class InternalBlockDiagramRevisionExtension
    {
        public static InternalBlockDiagramRevision GetRevisionByRevisionPointId(this InternalBlockDiagram wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The id check rejects only 0. Negative or other nonzero ids reach the instance lookup
            // unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IAbstractDiagramRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A diagram revision of a different subtype is reported as null rather than wrapped as
            // an internal block diagram.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                return new InternalBlockDiagramRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<InternalBlockDiagramRevision> GetRevisionsByRevisionTime(this InternalBlockDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start and end may be equal. A start strictly after the end is the only range
            // rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<InternalBlockDiagramRevision> revisions = new System.Collections.Generic.List<InternalBlockDiagramRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            // The filter runs lazily during the foreach, so matching records are wrapped one by
            // one as the instance yields them.
            foreach (IAbstractDiagramRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramRevision el) =>
             {
                 return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram";
             }))
            {
                // Every wrapper is constructed with the caller's session, and the list follows the
                // instance's result order.
                revisions.Add(new InternalBlockDiagramRevision(session, item));
            }
            return revisions;
        }
    }
}
