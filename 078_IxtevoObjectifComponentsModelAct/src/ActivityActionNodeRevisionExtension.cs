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
    /// This class contains methods of the ActivityActionNode Class to implement revision-specific functionality
    /// Extension methods are in order to get the ability of calling the methods on the domain side.
    /// </summary>
    public static class ActivityActionNodeRevisionExtension
    {
        /// <summary>
        /// Get Revision of ActivityActionNode by Revision Point on.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityActionNode class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="revisionPointId">Id of the RevisionPoint.</param>
        public static ActivityActionNodeRevision GetRevisionByRevisionPointId(
            this ActivityActionNode wrapper,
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

            // Zero means the revision point is not set, so it is rejected before any server
            // request.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Instance is not guarded here, while the time-range method returns an empty list when
            // it is null.
            var revisionItem = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Only revisions with the ActivityActionNode subtype are wrapped. A revision of any
            // other subtype gives null.
            if (revisionItem != null && revisionItem.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode")
            {
                return new ActivityActionNodeRevision(session, revisionItem);
            }

            return null;
        }

        /// <summary>
        /// Get Revisions of ActivityActionNode by time interval.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityActionNode class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="startRevisionTime">Start date of revision time interval.</param>
        /// <param name="endRevisionTime">End date of revision time interval.</param>
        public static IList<ActivityActionNodeRevision> GetRevisionsByRevisionTime(
            this ActivityActionNode wrapper,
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

            // An interval where start equals end is accepted. Only a start later than the end
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException(
                    "Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<ActivityActionNodeRevision> revisionItemList = new List<ActivityActionNodeRevision>();
            // With no instance there are no revisions to query, so an empty list is returned
            // instead of null.
            if (wrapper.Instance == null)
            {
                return revisionItemList;
            }

            // Revisions whose subtype is not ActivityActionNode are filtered out, so the result
            // can have fewer items than the server returned, or none.
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode");
            foreach (var revision in revisions)
            {
                revisionItemList.Add(new ActivityActionNodeRevision(session, revision));
            }

            return revisionItemList;
        }
    }
}
