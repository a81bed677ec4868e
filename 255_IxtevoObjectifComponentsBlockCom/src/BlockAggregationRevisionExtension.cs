/*
 * Gets past revisions of a block aggregation as typed wrappers, from the IDomainDependencyRevision
 * records kept by its underlying instance. Both methods reject a null wrapper or session. Only
 * records whose SubtypeName equals the block aggregation's full type name string are kept. When
 * wrapper.Instance is null, the point lookup returns null and the range lookup returns an empty
 * list, so callers get nothing rather than an exception.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockAggregationRevisionExtension
    {
        public static BlockAggregationRevision GetRevisionByRevisionPointId(this BlockAggregation wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only the value 0 counts as unset. Every nonzero id, including negative ones, is
            // passed through.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // A missing underlying instance is treated as "no revision" instead of a failure.
            if (wrapper.Instance == null)
            {
                return null;
            }
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A dependency revision of another subtype can come back for the same point. The
            // string match keeps such records from being wrapped as a block aggregation.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
            {
                return new BlockAggregationRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<BlockAggregationRevision> GetRevisionsByRevisionTime(this BlockAggregation wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The check uses a strict greater-than, so start equal to end is a valid one-instant
            // range.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<BlockAggregationRevision> revisions = new System.Collections.Generic.List<BlockAggregationRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            // Where is evaluated lazily, one element at a time, as the foreach walks the
            // instance's results. Only matching records are wrapped, each with the same session.
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(delegate(IDomainDependencyRevision el)
            {
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation";
            }))
            {
                revisions.Add(new BlockAggregationRevision(session, item));
            }
            return revisions;
        }
    }
}
