using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions
{
    /// <summary>
    /// Provides operations related to custom Revision for NoteNodeRevision.
    /// </summary>
    public static class NoteNodeRevisionExtension
    {
        /// <summary>
        /// Gets revision for requested entity by revision point identifier.
        /// </summary>
        /// <param name="wrapper">Domain entity wrapper for which to get revision</param>
        /// <param name="session">Session of persistent context</param>
        /// <param name="revisionPointId">Revision point identifier</param>
        /// <returns>Revision for requested entity</returns>
        /// <exception cref="System.ArgumentException">If <paramref name="session"/> is null.</exception>
        /// <exception cref="System.ArgumentException">If <paramref name="wrapper"/> is null.</exception>
        /// <exception cref="System.ArgumentException">If <paramref name="revisionPointId"/> isn't set.</exception>
        public static NoteNodeRevision GetRevisionByRevisionPointId(this NoteNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero counts as unset. Negative identifiers pass this check and go to the
            // lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of another node kind sharing this instance gives null rather than a wrong
            // wrapper. The test is an exact match on the full type name, so a subtype of NoteNode
            // does not match.
            if (revision != null && revision.SubtypeName == typeof(NoteNode).FullName)
            {
                return new NoteNodeRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Gets list of revisions for requested entity by revision time.
        /// </summary>
        /// <param name="wrapper">Domain entity wrapper for which to get revision</param>
        /// <param name="session">Session of persistent context</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        /// <returns>List of revisions for requested entity</returns>
        /// <exception cref="System.ArgumentException">If <paramref name="session"/> is null.</exception>
        /// <exception cref="System.ArgumentException">If <paramref name="wrapper"/> is null.</exception>
        /// <exception cref="System.ArgumentException">If <paramref name="startRevisionTime"/> is bigger than <paramref name="endRevisionTime"/>.</exception>
        public static IList<NoteNodeRevision> GetRevisionsByRevisionTime(this NoteNode wrapper, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times are allowed, so a single instant can be queried.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<NoteNodeRevision> list = new List<NoteNodeRevision>();

            // With no instance there is no history to read, so an empty list is returned instead
            // of null. Callers can always iterate the result.
            if (wrapper.Instance == null) return list;

            // Revisions whose subtype is not exactly NoteNode are dropped. The result can hold
            // fewer items than the underlying query returned, or none at all.
            foreach (var node in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(NoteNode).FullName))
            {
                // Each kept revision is wrapped with the same session that was passed in.
                list.Add(new NoteNodeRevision(session, node));
            }
            return list;
        }
    }
}
