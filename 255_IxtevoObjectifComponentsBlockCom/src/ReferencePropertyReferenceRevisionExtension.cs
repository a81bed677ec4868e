/*
 * Extension methods that map a ReferencePropertyReference's revision history to
 * ReferencePropertyReferenceRevision objects. They check their arguments, query the underlying
 * wrapper.Instance through the session, and accept only records whose SubtypeName is exactly the
 * full ReferencePropertyReference type name. Each accepted record is wrapped together with the
 * session, so the typed revision reads through that same session.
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
    public static class ReferencePropertyReferenceRevisionExtension
    {
        public static ReferencePropertyReferenceRevision GetRevisionByRevisionPointId(
            this ReferencePropertyReference wrapper,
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

            // The value 0 stands for an unset id and is rejected; all other values, including
            // negatives, reach the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The exact string match means a record stored under any other subtype name is treated
            // like a missing revision and gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference")
            {
                return new ReferencePropertyReferenceRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        public static IList<ReferencePropertyReferenceRevision> GetRevisionsByRevisionTime(
            this ReferencePropertyReference wrapper,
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

            // Start and end may be equal; only a start after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ReferencePropertyReferenceRevision> wrappers = new List<ReferencePropertyReferenceRevision>();
            // Without an underlying instance the method returns the new empty list instead of
            // querying.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // The instance's results are filtered and wrapped one by one in their original order;
            // if none match the subtype, the returned list is empty.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference"))
            {
                wrappers.Add(new ReferencePropertyReferenceRevision(session, el));
            }
            return wrappers;
        }
    }
}
