/*
 * Extension methods on a RelationGroup wrapper that look up its stored revisions and wrap each one
 * as a RelationGroupRevision. One method resolves a single revision point and the other a time
 * window. Both check their arguments first, then ask the wrapped Instance for revisions using the
 * given session. They keep only revisions whose SubtypeName equals the RelationGroup wrapper type
 * name, so a revision of another subtype gives null or is left out of the list.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// RelationGroupRevision extension.
    /// </summary>
    public static class RelationGroupRevisionExtension
    {
        /// <summary>
        /// Gets the RelationGroupRevision for RevisionPointId.
        /// </summary>
        /// <param name="wrapper">Extended wrapper.</param>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specified RelationGroupRevision.</returns>
        public static RelationGroupRevision GetRevisionByRevisionPointId(this RelationGroup wrapper, RiaSession session, long revisionPointId)
        {
            // A null argument is reported as ArgumentException carrying the parameter name, not as
            // ArgumentNullException.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only zero is rejected here; any other value, including a negative one, is passed on
            // to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The same session goes to the Instance lookup and later to the revision wrapper.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // A revision found under another subtype name is not wrapped, and the method returns
            // null just as when nothing was found.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")
            {
                return new RelationGroupRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets all RelationGroupRevision wrappers.
        /// </summary>
        /// <param name="wrapper">Extended wrapper.</param>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="startRevisionTime">Start revision time.</param>
        /// <param name="endRevisionTime">End revision time.</param>
        /// <returns>RelationGroupRevision wrappers.</returns>
        public static IList<RelationGroupRevision> GetRevisionsByRevisionTime(this RelationGroup wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed: start 10:00 with end 09:00 throws, while
            // 10:00 to 10:00 passes.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var returnList = new List<RelationGroupRevision>();

            // With no underlying Instance there is nothing to query, so the caller gets an empty
            // list rather than null.
            if (wrapper.Instance == null)
            {
                return returnList;
            }

            // Revisions are wrapped in the order the Instance returns them, and entries of any
            // other subtype are skipped.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup"))
            {
                returnList.Add(new RelationGroupRevision(session, el));
            }

            return returnList;
        }
    }
}
