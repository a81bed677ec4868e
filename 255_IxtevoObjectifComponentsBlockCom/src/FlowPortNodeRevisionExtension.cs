/*
 * Extension methods that turn raw revisions of a FlowPortNode's instance into FlowPortNodeRevision
 * objects built with the caller's session. Each method validates its arguments, queries
 * wrapper.Instance, and discards revisions whose SubtypeName is not exactly the FlowPortNode type
 * name. The single lookup returns null when nothing fits, and the range lookup returns a list that
 * may be empty.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class FlowPortNodeRevisionExtension
    {
        /// <summary>
        /// A null wrapper or session and a zero revisionPointId are rejected with ArgumentException
        /// before any query runs.
        /// </summary>
        public static FlowPortNodeRevision GetRevisionByRevisionPointId(this FlowPortNode wrapper, RiaSession session, long revisionPointId)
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
            // The string comparison is ordinal and case-sensitive, so only an exact subtype match
            // is wrapped.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")
            {
                return new FlowPortNodeRevision(session, revision);
            }
            return null;
        }

        public static IList<FlowPortNodeRevision> GetRevisionsByRevisionTime(this FlowPortNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times pass this check; only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<FlowPortNodeRevision> result = new List<FlowPortNodeRevision>();
            if (wrapper.Instance == null)
            {
                return result;
            }
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode"))
            {
                // The session passed in is reused for every wrapped revision.
                result.Add(new FlowPortNodeRevision(session, revision));
            }
            return result;
        }

    }
}
