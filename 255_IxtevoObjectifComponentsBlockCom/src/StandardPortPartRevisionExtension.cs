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
    /// Provides extension methods for the StandardPortPart domain entity wrapper for its revisions.
    /// </summary>
    public static class StandardPortPartRevisionExtension
    {
        /// <summary>
        /// Gets the standardPortPart revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static StandardPortPartRevision GetRevisionByRevisionPointId(this StandardPortPart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is rejected; negative ids go on to the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // A revision of any kind may come back here, so the subtype check below decides.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact, case-sensitive, namespace-qualified StandardPortPart name must match.
            // StandardPortPartNode is a different string and does not match here, and renaming or
            // moving the class breaks matches for saved versions.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
            {
                // The caller's session is passed to the revision wrapper.
                return new StandardPortPartRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the standardPortPart revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<StandardPortPartRevision> GetRevisionsByRevisionTime(this StandardPortPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are accepted; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<StandardPortPartRevision> revisions = new List<StandardPortPartRevision>();
            // No underlying instance means an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Only versions stored exactly as StandardPortPart are kept, so the list can be empty
            // despite history in the range. Order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new StandardPortPartRevision(session, revision));
            }

            return revisions;
        }
    }
}
