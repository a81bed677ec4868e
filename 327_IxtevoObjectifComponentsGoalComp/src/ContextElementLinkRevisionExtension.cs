/*
 * Extends the ContextElementLink wrapper with two ways to read its revision history: by one
 * revision point id, or by a span of revision times. Both methods check their arguments, ask the
 * wrapped Instance for raw revisions, and keep only those whose SubtypeName is the full name of
 * the ContextElementLink wrapper type. Each kept revision is wrapped in a
 * ContextElementLinkRevision bound to the same session. A miss gives null from the single lookup
 * and an empty list from the range lookup.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using CGW = Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    #region ContextElementLink

    public static class ContextElementLinkRevisionExtension
    {
        /// <summary>
        /// Get ContextElementLinkRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>ContextElementLinkRevision for revision point.</returns>
        public static ContextElementLinkRevision GetRevisionByRevisionPointId(this CGW.ContextElementLink wrapper, RiaSession session,
            long revisionPointId)
        {
            // The wrapper is checked before the session, so when both are null the exception names
            // wrapper.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only zero is rejected here; a negative id passes this check and is handed on to the
            // lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // String == is an ordinal, case-sensitive match, so a revision point recorded for
            // another subtype gives null instead of an exception.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink")
            {
                return new ContextElementLinkRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of ContextElementLinkRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of ContextElementLinkRevision of given wrapper object within a given time interval</returns>
        public static IList<ContextElementLinkRevision> GetRevisionsByRevisionTime(this CGW.ContextElementLink wrapper,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal times pass and form a one-instant span; only a start later than the end
            // throws, e.g. start 10:00 with end 09:00. DateTime comparison uses ticks and ignores
            // Kind.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<ContextElementLinkRevision> revisions = new List<ContextElementLinkRevision>();
            // With no wrapped instance there is nothing to query, and callers still get a non-null
            // empty list.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Where is deferred, so the subtype filter runs while the foreach below walks the
            // results, and their order is kept.
            var contextElementLinkElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink");
            foreach (var revision in contextElementLinkElementRevision)
            {
                revisions.Add(new ContextElementLinkRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion
}
