/*
 * Extension methods that read revision history for a BlockAssociation and return it as
 * BlockAssociationRevision objects. Each method checks its arguments, queries wrapper.Instance
 * through the session, and discards any record whose SubtypeName is not the full BlockAssociation
 * type name. Surviving records are wrapped together with the same session that fetched them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockAssociationRevisionExtension
    {
        public static BlockAssociationRevision GetRevisionByRevisionPointId(
            this BlockAssociation wrapper,
            RiaSession session,
            long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The id 0 is refused as unset; any other value, negative ones included, is passed to
            // the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A null result and a revision of another subtype both end in null here, so the caller
            // receives null in either case.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")
            {
                return new BlockAssociationRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        public static IList<BlockAssociationRevision> GetRevisionsByRevisionTime(
            this BlockAssociation wrapper,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal times are accepted because only start greater than end throws; for example,
            // start 10:00 and end 10:00 goes on to the query.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<BlockAssociationRevision> wrappers = new List<BlockAssociationRevision>();
            // A wrapper without an instance produces a new empty list instead of null.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // The subtype filter runs on the instance's results in their original order, and each
            // match gets its own new revision wrapper.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
            {
                wrappers.Add(new BlockAssociationRevision(session, el));
            }
            return wrappers;
        }
    }
}
