/*
 * Retrieves revisions of a block interface by revision point or by time range, and wraps them as
 * BlockInterfaceRevision objects. After the argument checks, both methods call wrapper.Instance
 * for IDomainElementRevision records. They discard any record whose SubtypeName differs from the
 * interface's full type name string. A failed point lookup yields null. The range lookup returns a
 * new list, empty if the instance is null or nothing matches.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockInterfaceRevisionExtension
    {
        public static BlockInterfaceRevision GetRevisionByRevisionPointId(this BlockInterface wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only 0 is treated as a missing id. Any other long is forwarded as given.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Element revisions belonging to other subtypes can share this instance. The exact
            // string comparison makes such a result come back as null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
            {
                return new BlockInterfaceRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<BlockInterfaceRevision> GetRevisionsByRevisionTime(this BlockInterface wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // For example, start equal to end passes, while start one second after end throws
            // ArgumentException naming startRevisionTime.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<BlockInterfaceRevision> revisions = new System.Collections.Generic.List<BlockInterfaceRevision>();
            // Returning the empty list here keeps the result non-null for callers that iterate it
            // directly.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            foreach (IDomainElementRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(delegate(IDomainElementRevision el)
            {
                // This comparison is ordinal and case-sensitive, so the stored SubtypeName must
                // match the literal character for character.
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
            }))
            {
                revisions.Add(new BlockInterfaceRevision(session, item));
            }
            return revisions;
        }
    }
}
