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
    /// Provides extension methods for the Signal domain entity wrapper for its revisions.
    /// </summary>
    public static class SignalRevisionExtension
    {
        /// <summary>
        /// Gets the signal revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static SignalRevision GetRevisionByRevisionPointId(this Signal wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is rejected as "not set"; negative ids pass this check and go on to the
            // lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // A revision point that exists but belongs to another element kind still comes back
            // here, so the kind check below decides what is returned.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The stored subtype name is compared as an exact, case-sensitive string with the full
            // namespace, so renaming or moving the Signal class stops matches for revisions saved
            // under the old name.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
            {
                // The session is passed on to the revision wrapper so it can keep querying with
                // the caller's session.
                return new SignalRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the signal revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<SignalRevision> GetRevisionsByRevisionTime(this Signal wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times pass, so a single instant can be queried; only a reversed
            // range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<SignalRevision> revisions = new List<SignalRevision>();
            // With no underlying instance there is no history, so an empty list is returned rather
            // than null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Versions saved under another subtype name are skipped, so the result can be empty
            // even when the entity has history in the range. Order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"))
            {
                // Each kept version is wrapped with the same session given by the caller.
                revisions.Add(new SignalRevision(session, revision));
            }

            return revisions;
        }
    }
}
