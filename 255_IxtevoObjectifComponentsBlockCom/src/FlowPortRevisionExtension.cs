/*
 * Extension methods that retrieve revisions of a FlowPort's underlying instance, by revision point
 * or by time range, and wrap them as FlowPortRevision objects using the caller's session. Both
 * paths filter out revisions whose SubtypeName differs from the FlowPort type name. When nothing
 * qualifies, the point lookup returns null and the range lookup returns an empty list.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class FlowPortRevisionExtension
    {
        public static FlowPortRevision GetRevisionByRevisionPointId(this FlowPort wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revisionPointId of 0 means unset and throws; every other value is forwarded
            // unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A null revision and a mismatched subtype both fall through to the null return below.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
            {
                return new FlowPortRevision(session, revision);
            }
            return null;
        }

        public static IList<FlowPortRevision> GetRevisionsByRevisionTime(this FlowPort wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            IList<FlowPortRevision> result = new List<FlowPortRevision>();
            // When the wrapper has no instance, the empty list created above is returned without
            // querying.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // Filtering happens after the instance query, so the returned count can be lower than
            // the number of revisions in the range.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort"))
            {
                result.Add(new FlowPortRevision(session, revision));
            }
            return result;
        }

    }
}
