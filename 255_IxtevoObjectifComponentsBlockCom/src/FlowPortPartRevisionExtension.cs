using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Provides extension methods for the FlowPortPart domain entity wrapper for its revisions.
    /// </summary>
    public static class FlowPortPartRevisionExtension
    {
        /// <summary>
        /// Gets the flowPortPart revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static FlowPortPartRevision GetRevisionByRevisionPointId(this FlowPortPart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero counts as unset; negative ids are passed on.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The lookup is not limited to one element kind, so the subtype check below filters
            // the result.
            var revision = wrapper.Instance?.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact, case-sensitive, namespace-qualified FlowPortPart name must match the
            // stored subtype, so renaming or moving the class stops matches for old versions.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
            {
                // The revision wrapper keeps the caller's session for further queries.
                return new FlowPortPartRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the flowPortPart revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<FlowPortPartRevision> GetRevisionsByRevisionTime(this FlowPortPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times pass; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<FlowPortPartRevision> revisions = new List<FlowPortPartRevision>();
            // Without an underlying instance the result is an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Versions stored under another subtype name, such as other port kinds, are dropped,
            // so the list may be empty even when history exists. Order follows the underlying
            // query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new FlowPortPartRevision(session, revision));
            }

            return revisions;
        }
    }
}
