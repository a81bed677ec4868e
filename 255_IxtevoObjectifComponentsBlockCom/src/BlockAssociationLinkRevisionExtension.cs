/*
 * Extension methods that turn the generic revision records of a BlockAssociationLink's underlying
 * instance into typed BlockAssociationLinkRevision objects. Both methods check their arguments,
 * ask wrapper.Instance for revisions through the given session, and keep only records whose
 * SubtypeName equals the full BlockAssociationLink type name. Each kept record is wrapped together
 * with that same session.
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
    public static class BlockAssociationLinkRevisionExtension
    {
        public static BlockAssociationLinkRevision GetRevisionByRevisionPointId(
            this BlockAssociationLink wrapper,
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

            // Zero counts as an unset id and is rejected; negative values pass this check and go
            // on to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision found for this id but stored under another subtype also yields null, so a
            // caller cannot tell it apart from a missing revision.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink")
            {
                return new BlockAssociationLinkRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        public static IList<BlockAssociationLinkRevision> GetRevisionsByRevisionTime(
            this BlockAssociationLink wrapper,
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

            // Only a strictly later start is rejected, so equal start and end times pass through
            // as a single-instant range.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<BlockAssociationLinkRevision> wrappers = new List<BlockAssociationLinkRevision>();
            // With no underlying instance there is nothing to query, so the caller gets an empty
            // list rather than null.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // Records keep the order in which the instance returns them; the filter drops other
            // subtypes, so the list can be shorter than the instance's result or empty.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"))
            {
                wrappers.Add(new BlockAssociationLinkRevision(session, el));
            }
            return wrappers;
        }
    }
}
