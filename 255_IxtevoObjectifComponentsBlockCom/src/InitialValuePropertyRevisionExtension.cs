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
    /// Provides extension methods for the InitialValueProperty domain entity wrapper for its revisions.
    /// </summary>
    public static class InitialValuePropertyRevisionExtension
    {
        /// <summary>
        /// Gets the initialValueProperty revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static InitialValuePropertyRevision GetRevisionByRevisionPointId(this InitialValueProperty wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is treated as unset; negative ids reach the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The lookup returns revisions of any element kind, so the subtype check below filters
            // them.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The stored subtype must equal the full InitialValueProperty type name exactly, with
            // matching case; renaming or moving the class stops matches for previously saved
            // versions.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty")
            {
                // The caller's session goes with the revision wrapper for later queries.
                return new InitialValuePropertyRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the initialValueProperty revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<InitialValuePropertyRevision> GetRevisionsByRevisionTime(this InitialValueProperty wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are allowed; only a start time after the end time throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<InitialValuePropertyRevision> revisions = new List<InitialValuePropertyRevision>();
            // With no underlying instance there is no history, so an empty list is returned rather
            // than null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Versions saved under other subtype names are skipped, so an entity with history in
            // the range can still give an empty list. Order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new InitialValuePropertyRevision(session, revision));
            }

            return revisions;
        }
    }
}
