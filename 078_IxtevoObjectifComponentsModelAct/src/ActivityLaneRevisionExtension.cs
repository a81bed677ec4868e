using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// This class contains methods of the ActivityLane Class to implement revision-specific functionality
    /// Extension methods are in order to get the ability of calling the methods on the domain side.
    /// </summary>
    public static class ActivityLaneRevisionExtension
    {
        /// <summary>
        /// Get Revision of ActivityLane by Revision Point on.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityLane class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="revisionPointId">Id of the RevisionPoint.</param>
        public static ActivityLaneRevision GetRevisionByRevisionPointId(
            this ActivityLane wrapper,
            RiaSession session,
            long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A revision point id of zero counts as unset and is rejected before any server call.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Instance is not null-checked here, unlike in GetRevisionsByRevisionTime.
            var revisionItem = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision is wrapped only when its subtype is ActivityLane. Otherwise the method
            // returns null.
            if (revisionItem != null && revisionItem.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")
            {
                return new ActivityLaneRevision(session, revisionItem);
            }

            return null;
        }

        /// <summary>
        /// Get Revisions of ActivityLane by time interval.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityLane class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="startRevisionTime">Start date of revision time interval.</param>
        /// <param name="endRevisionTime">End date of revision time interval.</param>
        public static IList<ActivityLaneRevision> GetRevisionsByRevisionTime(
            this ActivityLane wrapper,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Start equal to end is allowed. Only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException(
                    "Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<ActivityLaneRevision> revisionItemList = new List<ActivityLaneRevision>();
            // A missing instance yields an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return revisionItemList;
            }

            // Only ActivityLane subtypes pass the filter, so other revisions in the interval are
            // dropped.
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane");
            foreach (var revision in revisions)
            {
                revisionItemList.Add(new ActivityLaneRevision(session, revision));
            }

            return revisionItemList;
        }
    }
}
