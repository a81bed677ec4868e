using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for getting revision data for <see cref="StakeholderReqInterestLink"/>.
    /// </summary>
    public static class StakeholderReqInterestLinkRevisionExtension
    {
        /// <summary>
        /// Get revision by revision point id.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>Revision or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static StakeholderReqInterestLinkRevision GetRevisionByRevisionPointId(this StakeholderReqInterestLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as "no revision point chosen" and rejected here; every other value
            // goes on to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The result is kept untyped here and is only cast below, after the null check.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // This is a direct cast, not "as", so a non-null revision that is not a diagram
            // element revision throws InvalidCastException. A matching cast still needs the exact
            // subtype name to return a wrapper.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink")
            {
                return new StakeholderReqInterestLinkRevision(session, revision);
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
        public static IList<StakeholderReqInterestLinkRevision> GetRevisionsByRevisionTime(this StakeholderReqInterestLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times pass this check; only a start later than the end is
            // rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var resultList = new List<StakeholderReqInterestLinkRevision>();

            // A wrapper with no underlying instance has no stored history, so it yields an empty
            // list.
            if (wrapper.Instance == null)
            {
                return resultList;
            }

            // The direct cast in the filter throws for any returned revision that is not a diagram
            // element revision; other kinds are dropped by the exact name match.
            var revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink").ToList();

            foreach (var revision in revisionList)
            {
                resultList.Add(new StakeholderReqInterestLinkRevision(session, revision));
            }

            return resultList;
        }
    }
}
