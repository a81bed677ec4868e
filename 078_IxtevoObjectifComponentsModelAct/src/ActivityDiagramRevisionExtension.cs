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
    /// This class contains methods of the ActivityDiagram Class to implement revision-specific functionality
    /// Extension methods are in order to get the ability of calling the methods on the domain side.
    /// </summary>
    public static class ActivityDiagramRevisionExtension
    {
        /// <summary>
        /// Get Revision of ActivityDiagram by Revision Point on.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityDiagram class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="revisionPointId">Id of the RevisionPoint.</param>
        public static ActivityDiagramRevision GetRevisionByRevisionPointId(
            this ActivityDiagram wrapper,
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

            // Zero is treated as "no revision point chosen", so it is rejected before any server
            // request is made.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Instance is not checked here, unlike in GetRevisionsByRevisionTime, so a wrapper
            // without an instance fails at this call.
            var revisionItem = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype filter keeps a revision whose element no longer has the ActivityDiagram
            // subtype from being wrapped as one. Such a case returns null.
            if (revisionItem != null && revisionItem.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                return new ActivityDiagramRevision(session, revisionItem);
            }

            return null;
        }

        /// <summary>
        /// Get Revisions of ActivityDiagram by time interval.
        /// </summary>
        /// <param name="wrapper">Wrapper object of ActivityDiagram class.</param>
        /// <param name="session">RiaSession for internal method calls.</param>
        /// <param name="startRevisionTime">Start date of revision time interval.</param>
        /// <param name="endRevisionTime">End date of revision time interval.</param>
        public static IList<ActivityDiagramRevision> GetRevisionsByRevisionTime(
            this ActivityDiagram wrapper,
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

            // Equal times are allowed and ask for a zero-length interval. Only a start strictly
            // after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException(
                    "Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<ActivityDiagramRevision> revisionItemList = new List<ActivityDiagramRevision>();
            // A wrapper with no instance has no history, so it gives an empty list rather than
            // null or an exception.
            if (wrapper.Instance == null)
            {
                return revisionItemList;
            }

            // Revisions in the interval whose subtype is not ActivityDiagram are silently dropped,
            // so the list can be shorter than what the server returned.
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram");
            foreach (var revision in revisions)
            {
                revisionItemList.Add(new ActivityDiagramRevision(session, revision));
            }

            return revisionItemList;
        }
    }
}
