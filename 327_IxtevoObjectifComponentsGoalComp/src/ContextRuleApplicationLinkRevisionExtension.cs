/*
 * Provides revision-history access for the ContextRuleApplicationLink wrapper: one method fetches
 * a single revision by revision point id, the other fetches all revisions inside a start–end time
 * span. Both validate their inputs and then delegate to the wrapped Instance for the raw
 * revisions. Only revisions whose SubtypeName exactly equals the full ContextRuleApplicationLink
 * wrapper type name are kept, each wrapped as a ContextRuleApplicationLinkRevision together with
 * the caller's session. A miss returns null from the point lookup and an empty list from the range
 * lookup.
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
    #region ContextRuleApplicationLink

    public static class ContextRuleApplicationLinkRevisionExtension
    {
        /// <summary>
        /// Get ContextRuleApplicationLinkRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>ContextRuleApplicationLinkRevision for revision point.</returns>
        public static ContextRuleApplicationLinkRevision GetRevisionByRevisionPointId(this CGW.ContextRuleApplicationLink wrapper, RiaSession session,
            long revisionPointId)
        {
            // Wrapper is validated before session; with both null the exception reports wrapper.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // The only rejected id is zero; negative values still reach the Instance lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision found at this point but stored under another subtype is treated as no
            // match and yields null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink")
            {
                return new ContextRuleApplicationLinkRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of ContextRuleApplicationLinkRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of ContextRuleApplicationLinkRevision of given wrapper object within a given time interval</returns>
        public static IList<ContextRuleApplicationLinkRevision> GetRevisionsByRevisionTime(this CGW.ContextRuleApplicationLink wrapper,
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

            // Start must not be later than end; start 14:00 with end 14:00 passes, start 14:01
            // with end 14:00 throws. Ticks are compared and Kind is ignored.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // Created up front so the early exit below can return it empty instead of null.
            IList<ContextRuleApplicationLinkRevision> revisions = new List<ContextRuleApplicationLinkRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Lazily filtered: the SubtypeName test runs as the loop enumerates, preserving the
            // returned order.
            var contextRuleApplicationLinkElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink");
            foreach (var revision in contextRuleApplicationLinkElementRevision)
            {
                // Each kept revision is paired with the same session used for the query.
                revisions.Add(new ContextRuleApplicationLinkRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion
}
