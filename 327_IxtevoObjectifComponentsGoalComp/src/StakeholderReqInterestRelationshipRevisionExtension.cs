using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for getting revision data for <see cref="StakeholderReqInterestRelationship"/>.
    /// </summary>
    public static class StakeholderReqInterestRelationshipRevisionExtension
    {
        /// <summary>
        /// Get revision by revision point id.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>Revision or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static StakeholderReqInterestRelationshipRevision GetRevisionByRevisionPointId(this StakeholderReqInterestRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as "no revision point chosen" and rejected here, so it never reaches
            // the lookup; any other value, including a negative one, is passed on.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The "as" cast yields null for a revision that is not a dependency revision, and that
            // null is handled by the check below.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The subtype name must match this wrapper's full type name exactly, so a revision
            // stored under another element kind at the same revision point gives null rather than
            // a wrongly typed wrapper.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")
            {
                return new StakeholderReqInterestRelationshipRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get revision by start- and end revision time.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="startRevisionTime">Time value of start revision.</param>
        /// <param name="endRevisionTime">Time value of end revision.</param>
        /// <returns>List of revisions.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static IList<StakeholderReqInterestRelationshipRevision> GetRevisionsByRevisionTime(this StakeholderReqInterestRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed and query a single instant; only a reversed
            // span is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var resultList = new List<StakeholderReqInterestRelationshipRevision>();

            // Without an underlying instance there is no history to query, so an empty list is
            // returned instead of an exception.
            if (wrapper.Instance == null)
            {
                return resultList;
            }

            // The results are filtered by the exact subtype name, then materialized once before
            // wrapping, so the query runs only a single time.
            var revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship").ToList();

            foreach (var revision in revisionList)
            {
                resultList.Add(new StakeholderReqInterestRelationshipRevision(session, revision));
            }

            return resultList;
        }
    }
}
