/*
 * Extension methods that give a FlowProperty access to its revision history as
 * FlowPropertyRevision objects. Each call checks its inputs and fetches raw revisions from
 * wrapper.Instance with the given session. It keeps only revisions whose SubtypeName is exactly
 * the FlowProperty type name and wraps each one with that same session.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class FlowPropertyRevisionExtension
    {
        /// <summary>
        /// Returns the FlowProperty revision at the given point, or null if the instance has none
        /// there or the revision belongs to another subtype.
        /// </summary>
        public static FlowPropertyRevision GetRevisionByRevisionPointId(this FlowProperty wrapper, RiaSession session, long revisionPointId)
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
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")
            {
                return new FlowPropertyRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Returns every FlowProperty revision the instance reports between the two times; the
        /// result is a new list and never null.
        /// </summary>
        public static IList<FlowPropertyRevision> GetRevisionsByRevisionTime(this FlowProperty wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // For example, a start one second after the end throws, while identical times are
            // accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<FlowPropertyRevision> result = new List<FlowPropertyRevision>();
            if (wrapper.Instance == null)
            {
                return result;
            }
            // Revisions of other subtypes are skipped silently rather than raising an error.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty"))
            {
                result.Add(new FlowPropertyRevision(session, revision));
            }
            return result;
        }

    }
}
