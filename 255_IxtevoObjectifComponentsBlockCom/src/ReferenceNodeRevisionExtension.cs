/*
 * Extension methods that fetch revision records for a ReferenceNode's underlying instance and wrap
 * those of the ReferenceNode subtype as ReferenceNodeRevision objects. One method looks up a
 * single revision point and the other gathers every revision in a time range. Both check the
 * wrapper, the session and the id or range first, then match records by their full SubtypeName
 * string before wrapping them with the session.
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
    public static class ReferenceNodeRevisionExtension
    {
        public static ReferenceNodeRevision GetRevisionByRevisionPointId(
            this ReferenceNode wrapper,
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

            // Rejects only the unset value 0; negative ids are not checked here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // If the lookup finds nothing, or finds a record of another subtype, the method
            // returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
            {
                return new ReferenceNodeRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        public static IList<ReferenceNodeRevision> GetRevisionsByRevisionTime(
            this ReferenceNode wrapper,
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

            // The range is inclusive of the case start == end; only a start later than the end
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ReferenceNodeRevision> wrappers = new List<ReferenceNodeRevision>();
            // Returns an empty list, never null, when the wrapper has no underlying instance.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // Only records whose SubtypeName matches exactly are kept, in the order the instance
            // returns them; a range with no matching records gives an empty list.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode"))
            {
                wrappers.Add(new ReferenceNodeRevision(session, el));
            }
            return wrappers;
        }
    }
}
