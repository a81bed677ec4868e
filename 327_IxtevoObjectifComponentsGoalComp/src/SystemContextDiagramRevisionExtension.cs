/*
 * Gives the SystemContextDiagram wrapper access to its revision history, either one revision at a
 * revision point id or all revisions within a time span. After argument checks, both methods
 * return early when the wrapper has no Instance, otherwise query the Instance and keep only
 * revisions whose SubtypeName equals the full SystemContextDiagram wrapper type name. Each kept
 * revision is wrapped as a SystemContextDiagramRevision bound to the given session. The point
 * lookup returns null for a missing instance or no match; the range lookup returns an empty list
 * for both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using CGW = Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    #region SystemContextDiagram

    public static class SystemContextDiagramRevisionExtension
    {
        /// <summary>
        /// Get SystemContextDiagramRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>SystemContextDiagramRevision for revision point.</returns>
        public static SystemContextDiagramRevision GetRevisionByRevisionPointId(this CGW.SystemContextDiagram wrapper, RiaSession session,
            long revisionPointId)
        {
            // Checked before session, so when both are null the exception names wrapper.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only zero is refused; a negative id passes on.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // A wrapper without an instance has no revisions, so the point lookup reports no match
            // with null rather than querying.
            if (wrapper.Instance == null)
            {
                return null;
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Ordinal, case-sensitive comparison; a revision point stored under any other subtype
            // gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                return new SystemContextDiagramRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of SystemContextDiagramRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of SystemContextDiagramRevision of given wrapper object within a given time interval</returns>
        public static IList<SystemContextDiagramRevision> GetRevisionsByRevisionTime(this CGW.SystemContextDiagram wrapper,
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

            // Start equal to end passes; start 18:00 with end 17:00 throws. DateTime compares
            // ticks only, ignoring Kind.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<SystemContextDiagramRevision> revisions = new List<SystemContextDiagramRevision>();
            // A missing instance gives a non-null empty list, matching the result for a span with
            // no revisions.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Deferred filter: SubtypeName is tested as the loop enumerates, keeping the order the
            // Instance returned.
            var systemContextDiagramElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram");
            foreach (var revision in systemContextDiagramElementRevision)
            {
                revisions.Add(new SystemContextDiagramRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion
}
