/*
 * Extension methods that read stored revisions of a BlockValueTypeProperty's underlying instance
 * and return them as BlockValueTypePropertyRevision objects tied to the caller's session. Both
 * methods ask wrapper.Instance for raw revisions and keep only those whose SubtypeName exactly
 * matches this wrapper's full type name. The point lookup gives null when nothing matches, and the
 * range lookup gives a list that may be empty.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockValueTypePropertyRevisionExtension
    {
        public static BlockValueTypePropertyRevision GetRevisionByRevisionPointId(this BlockValueTypeProperty wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            if (revisionPointId == 0)
            {
                // Only zero counts as unset; any other id, negative included, goes on to the
                // instance query.
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision stored at this point under another subtype is treated as absent and
            // yields null, the same as no revision at all.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty")
            {
                return new BlockValueTypePropertyRevision(session, revision);
            }
            return null;
        }

        public static IList<BlockValueTypePropertyRevision> GetRevisionsByRevisionTime(this BlockValueTypeProperty wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<BlockValueTypePropertyRevision> result = new List<BlockValueTypePropertyRevision>();
            // A missing instance leaves nothing to query, so an empty list is returned, never
            // null.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // Matches keep the order the instance returns them in, and each is wrapped with the
            // same session.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty"))
            {
                result.Add(new BlockValueTypePropertyRevision(session, revision));
            }
            return result;
        }

    }
}
