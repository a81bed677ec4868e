/*
 * Adds revision lookups to the PlannedSystemNode wrapper, one by revision point id and one by a
 * time span. Both methods validate their arguments, ask the wrapped Instance for raw revisions,
 * and keep only those whose SubtypeName is the full PlannedSystemNode wrapper type name, wrapping
 * each as a PlannedSystemNodeRevision with the supplied session. The point lookup answers null
 * when no matching revision exists, and the range lookup answers an empty list.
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
    #region PlannedSystemNode

    public static class PlannedSystemNodeRevisionExtension
    {
        /// <summary>
        /// Get PlannedSystemNodeRevision by RevisionPointId.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="revisionPointId">Revision point id of the object.</param>
        /// <returns>PlannedSystemNodeRevision for revision point.</returns>
        public static PlannedSystemNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode wrapper, RiaSession session,
            long revisionPointId)
        {
            // Wrapper comes first among the checks, so it is the parameter named when several
            // arguments are invalid.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero means the id is unset and throws; every other value, negative or positive, is
            // passed to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The exact ordinal subtype match makes a revision point of another entity kind return
            // null instead of a mismatched wrapper.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode")
            {
                return new PlannedSystemNodeRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get list of PlannedSystemNodeRevision of an object, that are revised at between a given time interval.
        /// </summary>
        /// <param name="session"> RiaSession</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>IList of PlannedSystemNodeRevision of given wrapper object within a given time interval</returns>
        public static IList<PlannedSystemNodeRevision> GetRevisionsByRevisionTime(this CGW.PlannedSystemNode wrapper,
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

            // A zero-length span with start equal to end is allowed; only a start after the end
            // throws, e.g. start 09:30, end 09:00.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<PlannedSystemNodeRevision> revisions = new List<PlannedSystemNodeRevision>();
            // Without a wrapped instance the method returns the already-created empty list, never
            // null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // The filter is deferred; revisions of other subtypes are skipped during the foreach,
            // in the Instance's order.
            var plannedSystemNodeElementRevision = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode");
            foreach (var revision in plannedSystemNodeElementRevision)
            {
                // Each wrapped revision carries the caller's session.
                revisions.Add(new PlannedSystemNodeRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion
}
