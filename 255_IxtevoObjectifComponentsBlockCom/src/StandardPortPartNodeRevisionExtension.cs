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
    /// Provides extension methods for the StandardPortPartNode domain entity wrapper for its revisions.
    /// </summary>
    public static class StandardPortPartNodeRevisionExtension
    {
        /// <summary>
        /// Gets the standardPortPartNode revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static StandardPortPartNodeRevision GetRevisionByRevisionPointId(this StandardPortPartNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is treated as unset; negative ids are passed on.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The lookup may return a revision of any element kind, so the subtype check below
            // filters it.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The subtype is read through IDiagramElementRevision, so a revision not implementing
            // that interface throws InvalidCastException rather than returning null. The full
            // StandardPortPartNode name must match exactly, with case, so PartNode or
            // StandardPortPart versions are excluded and renaming the class breaks old matches.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode")
            {
                // The caller's session is passed to the revision wrapper for later queries.
                return new StandardPortPartNodeRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the standardPortPartNode revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<StandardPortPartNodeRevision> GetRevisionsByRevisionTime(this StandardPortPartNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times pass; only a start time after the end time throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<StandardPortPartNodeRevision> revisions = new List<StandardPortPartNodeRevision>();
            // Without an underlying instance there is no history, so callers get an empty list,
            // never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // The interface cast runs for every version in the range, so a single version not
            // implementing IDiagramElementRevision makes the whole call throw. Other subtypes are
            // skipped; order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode"))
            {
                // Each kept version is wrapped with the same session the caller supplied.
                revisions.Add(new StandardPortPartNodeRevision(session, revision));
            }

            return revisions;
        }
    }
}
