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
    /// Provides extension methods for the SignalNode domain entity wrapper for its revisions.
    /// </summary>
    public static class SignalNodeRevisionExtension
    {
        /// <summary>
        /// Gets the signalNode revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static SignalNodeRevision GetRevisionByRevisionPointId(this SignalNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero is treated as unset; negative ids reach the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // This lookup returns any kind of revision, so the subtype check below filters it.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The revision is cast to IDiagramElementRevision to read its subtype name; a revision
            // not implementing that interface makes the cast throw InvalidCastException instead of
            // returning null. The name must match exactly, including the namespace.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")
            {
                // The caller's session goes to the revision wrapper.
                return new SignalNodeRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the signalNode revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<SignalNodeRevision> GetRevisionsByRevisionTime(this SignalNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are accepted; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<SignalNodeRevision> revisions = new List<SignalNodeRevision>();
            // No underlying instance gives an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // The same interface cast applies to every version in the range, so one version not
            // implementing IDiagramElementRevision makes the whole call throw. Versions of other
            // subtypes are skipped; order follows the underlying query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new SignalNodeRevision(session, revision));
            }

            return revisions;
        }
    }
}
