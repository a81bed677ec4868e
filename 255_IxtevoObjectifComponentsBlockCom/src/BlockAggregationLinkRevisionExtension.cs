/*
 * Finds historical revisions of a block aggregation link and returns them as typed revision
 * wrappers. Both methods first check the wrapper and the session. They then ask wrapper.Instance
 * for IAbstractDiagramEdgeRevision records and keep only those whose SubtypeName matches this
 * link's full type name string. The single lookup returns one wrapper or null. The time-range
 * lookup always returns a new list, which may be empty.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockAggregationLinkRevisionExtension
    {
        public static BlockAggregationLinkRevision GetRevisionByRevisionPointId(this BlockAggregationLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is the only id rejected here. Any other value, negative ones included, goes to
            // the instance lookup unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision point can resolve to an edge of another subtype. The exact,
            // case-sensitive SubtypeName comparison turns that case into null rather than a
            // wrapper of the wrong kind.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink")
            {
                return new BlockAggregationLinkRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<BlockAggregationLinkRevision> GetRevisionsByRevisionTime(this BlockAggregationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times pass, so a single instant can be queried. A start one tick
            // after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<BlockAggregationLinkRevision> revisions = new System.Collections.Generic.List<BlockAggregationLinkRevision>();
            // With no underlying instance there is nothing to query, so callers get an empty list,
            // never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            foreach (IAbstractDiagramEdgeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramEdgeRevision el) =>
            {
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink";
            }))
            {
                // Each wrapper reuses the caller's session, and the list keeps the order in which
                // the instance query yields matches.
                revisions.Add(new BlockAggregationLinkRevision(session, item));
            }
            return revisions;
        }
    }
}
