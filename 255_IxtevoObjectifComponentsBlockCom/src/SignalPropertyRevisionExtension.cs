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
    /// Provides extension methods for the SignalProperty domain entity wrapper for its revisions.
    /// </summary>
    public static class SignalPropertyRevisionExtension
    {
        /// <summary>
        /// Gets the signalProperty revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static SignalPropertyRevision GetRevisionByRevisionPointId(this SignalProperty wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero counts as "not set"; negative ids are passed on to the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The lookup does not filter by element kind, so the subtype check below decides what
            // is returned.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact, case-sensitive, namespace-qualified name must match the stored subtype,
            // so moving or renaming SignalProperty stops matches for older saved versions.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")
            {
                // The caller's session goes to the revision wrapper for any further queries.
                return new SignalPropertyRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the signalProperty revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<SignalPropertyRevision> GetRevisionsByRevisionTime(this SignalProperty wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are accepted; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<SignalPropertyRevision> revisions = new List<SignalPropertyRevision>();
            // No underlying instance means no history, so callers get an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Only versions stored as SignalProperty are kept, so an entity with history in the
            // range can still yield an empty list. Order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new SignalPropertyRevision(session, revision));
            }

            return revisions;
        }
    }
}
