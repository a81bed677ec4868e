/*
 * Extension methods that return UnitPropertyRevision objects for a UnitProperty by revision point
 * or by time range. Both methods validate the wrapper and session and take raw revisions from
 * wrapper.Instance. They keep only revisions whose SubtypeName matches the UnitProperty type name
 * exactly, and wrap each one with the caller's session.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class UnitPropertyRevisionExtension
    {
        public static UnitPropertyRevision GetRevisionByRevisionPointId(this UnitProperty wrapper, RiaSession session, long revisionPointId)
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
                // Only the value 0 is rejected as unset; negative ids are passed to the instance
                // unchanged.
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision at this point recorded under a different subtype is reported as null,
            // like a missing one.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty")
            {
                return new UnitPropertyRevision(session, revision);
            }
            return null;
        }

        public static IList<UnitPropertyRevision> GetRevisionsByRevisionTime(this UnitProperty wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            IList<UnitPropertyRevision> result = new List<UnitPropertyRevision>();
            // A wrapper without an instance gets the empty list, so callers never receive null
            // from this method.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // For example, if the instance reports three revisions in the range and one has
            // another subtype, two wrappers are returned.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty"))
            {
                result.Add(new UnitPropertyRevision(session, revision));
            }
            return result;
        }

    }
}
