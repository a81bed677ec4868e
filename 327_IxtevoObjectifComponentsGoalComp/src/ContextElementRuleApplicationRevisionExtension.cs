/*
 * Reads the revision history of a ContextElementRuleApplication wrapper, either as one revision at
 * a given revision point or as every revision inside a time span. After argument checks, both
 * methods call the same-named lookup on the wrapped Instance and accept only revisions whose
 * SubtypeName matches the full ContextElementRuleApplication wrapper type name exactly. Accepted
 * revisions are turned into ContextElementRuleApplicationRevision objects paired with the session
 * that was passed in. The point lookup returns null when nothing matches, while the range lookup
 * returns an empty list.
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
    #region ContextElementRuleApplication

    public static class ContextElementRuleApplicationRevisionExtension
    {
        /// <summary>
        /// Get ContextElementRuleApplicationRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>ContextElementRuleApplicationRevision for revision point.</returns>
        public static ContextElementRuleApplicationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication wrapper, RiaSession session,
            long revisionPointId)
        {
            // Checks run wrapper, then session, then revision point id, so the first failing one
            // decides which parameter the exception names.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as not set; negative ids are not rejected here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The raw revision is fetched from the wrapped Instance; this method only filters it
            // by subtype and wraps it.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // An exact ordinal match is required, so a differently cased or differently named
            // subtype results in null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")
            {
                return new ContextElementRuleApplicationRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of ContextElementRuleApplicationRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of ContextElementRuleApplicationRevision of given wrapper object within a given time interval</returns>
        public static IList<ContextElementRuleApplicationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication wrapper,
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

            // Equal start and end pass; only start strictly after end is refused. For example,
            // start 08:00 and end 07:59 throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // The result is never null: callers get either the filtered revisions or an empty
            // list.
            IList<ContextElementRuleApplicationRevision> revisions = new List<ContextElementRuleApplicationRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // The Where filter is deferred and evaluated while the loop enumerates, keeping the
            // Instance's ordering.
            var contextElementRuleApplicationElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication");
            foreach (var revision in contextElementRuleApplicationElementRevision)
            {
                revisions.Add(new ContextElementRuleApplicationRevision(session, revision));
            }

            // The returned list is new on every call, so callers may change it freely.
            return revisions;
        }
    }
    #endregion
}
