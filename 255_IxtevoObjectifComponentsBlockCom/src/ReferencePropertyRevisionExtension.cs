/*
 * Extension methods that give a ReferenceProperty typed access to its revision history as
 * ReferencePropertyRevision objects. Each method checks the wrapper, the session and the id or
 * time range, then asks wrapper.Instance for revision records and keeps only those whose
 * SubtypeName equals the full ReferenceProperty type name. Kept records are wrapped with the same
 * session, and a wrapper with no instance yields null or an empty list instead of a query.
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
    public static class ReferencePropertyRevisionExtension
    {
        public static ReferencePropertyRevision GetRevisionByRevisionPointId(
            this ReferenceProperty wrapper,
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

            // Zero is rejected as an unset id; negative values are not refused here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // With no underlying instance there is nothing to look up, so the method returns null
            // before calling into the instance.
            if (wrapper.Instance == null)
            {
                return null;
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null comes back both when no revision exists for the id and when the record found
            // belongs to another subtype.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
            {
                return new ReferencePropertyRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        public static IList<ReferencePropertyRevision> GetRevisionsByRevisionTime(
            this ReferenceProperty wrapper,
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

            // Only a start later than the end throws; equal times pass as a one-instant range.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ReferencePropertyRevision> wrappers = new List<ReferencePropertyRevision>();
            // An instance-less wrapper gets an empty list, matching the empty result of a range
            // with no revisions.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // Filtering keeps the instance's order and drops other subtypes, so each returned
            // element is a new ReferencePropertyRevision over one matching record.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"))
            {
                wrappers.Add(new ReferencePropertyRevision(session, el));
            }
            return wrappers;
        }
    }
}
