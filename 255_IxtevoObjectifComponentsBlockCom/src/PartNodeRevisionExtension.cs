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
    /// Provides extension methods for the PartNode domain entity wrapper for its revisions.
    /// </summary>
    public static class PartNodeRevisionExtension
    {
        /// <summary>
        /// Gets the partNode revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static PartNodeRevision GetRevisionByRevisionPointId(this PartNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is rejected; negative ids reach the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // This returns a revision of any kind, so the subtype check below filters it.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Reading the subtype through IDiagramElementRevision means a revision not
            // implementing that interface throws InvalidCastException instead of yielding null.
            // The full PartNode name must match exactly, so StandardPortPartNode versions are not
            // returned here.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
            {
                // The caller's session goes to the revision wrapper.
                return new PartNodeRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the partNode revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<PartNodeRevision> GetRevisionsByRevisionTime(this PartNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are accepted; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<PartNodeRevision> revisions = new List<PartNodeRevision>();
            // No underlying instance gives an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Every version in the range is cast to IDiagramElementRevision, so one version not
            // implementing that interface makes the call throw. Only exact PartNode subtypes are
            // kept; order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new PartNodeRevision(session, revision));
            }

            return revisions;
        }
    }
}
