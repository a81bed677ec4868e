/*
 * Gives the ContextElementRuleApplicationLink wrapper a point lookup and a time-range lookup over
 * its revision history. Each method validates wrapper and session, then either the revision point
 * id or the time order, before delegating to the wrapped Instance. The raw revisions returned are
 * kept only when their SubtypeName equals the full name of the ContextElementRuleApplicationLink
 * wrapper type, and each kept one becomes a ContextElementRuleApplicationLinkRevision that carries
 * the caller's session. No match yields null for the point lookup and an empty list for the range.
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
    #region ContextElementRuleApplicationLink

    public static class ContextElementRuleApplicationLinkRevisionExtension
    {
        /// <summary>
        /// Get ContextElementRuleApplicationLinkRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>ContextElementRuleApplicationLinkRevision for revision point.</returns>
        public static ContextElementRuleApplicationLinkRevision GetRevisionByRevisionPointId(this CGW.ContextElementRuleApplicationLink wrapper, RiaSession session,
            long revisionPointId)
        {
            // A null wrapper is reported as ArgumentException carrying the parameter name wrapper;
            // it is tested first, ahead of the session.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero counts as an unset id and throws; any other value, negative included, reaches
            // the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype test guards against a revision point that belongs to a different entity
            // kind: such a revision is dropped and null is returned.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink")
            {
                return new ContextElementRuleApplicationLinkRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of ContextElementRuleApplicationLinkRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of ContextElementRuleApplicationLinkRevision of given wrapper object within a given time interval</returns>
        public static IList<ContextElementRuleApplicationLinkRevision> GetRevisionsByRevisionTime(this CGW.ContextElementRuleApplicationLink wrapper,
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

            // A start equal to the end is accepted; a start of 12:00 with an end of 11:00 throws,
            // naming startRevisionTime.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // The list is created before the Instance check so both the early exit and the normal
            // path return a fresh, non-null list.
            IList<ContextElementRuleApplicationLinkRevision> revisions = new List<ContextElementRuleApplicationLinkRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions from the Instance that carry another SubtypeName are skipped lazily during
            // the loop below, in the order the Instance returned them.
            var contextElementRuleApplicationLinkElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink");
            foreach (var revision in contextElementRuleApplicationLinkElementRevision)
            {
                // Each wrapper object receives the same session that was used for the query.
                revisions.Add(new ContextElementRuleApplicationLinkRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion
}
