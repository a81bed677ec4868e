/*
 * Extends the organization resource planning tile content entity wrapper with lookups of its
 * element's past revisions, by one revision point or by a time range. Each method calls the
 * element's own revision query and wraps only results whose SubtypeName matches this tile content
 * type as UserBoardOrganizationResourcePlanningTileContentRevision.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    public static class UserBoardOrganizationResourcePlanningTileContentRevisionExtension
    {
        /// <summary>
        /// Returns the element at the given revision point. The result is null when no revision is
        /// found or it belongs to another subtype. Null arguments throw ArgumentException rather
        /// than ArgumentNullException.
        /// </summary>
        public static UserBoardOrganizationResourcePlanningTileContentRevision GetRevisionByRevisionPointId(this UserBoardOrganizationResourcePlanningTileContent wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Zero means the revision point was never set, so it is refused before querying.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent")
                return new UserBoardOrganizationResourcePlanningTileContentRevision(session, element);

            return null;

        }

        /// <summary>
        /// Equal start and end times are allowed, and only a start after the end throws. A new list
        /// is built per call.
        /// </summary>
        public static IList<UserBoardOrganizationResourcePlanningTileContentRevision> GetRevisionsByRevisionTime(this UserBoardOrganizationResourcePlanningTileContent wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<UserBoardOrganizationResourcePlanningTileContentRevision> ret = new List<UserBoardOrganizationResourcePlanningTileContentRevision>();

            // No Instance on the wrapper gives an empty list, not null.
            if (wrapper.Instance == null)
                return ret;

            // Entries of other subtypes are filtered out, so fewer revisions may come back than
            // the underlying query returned.
            var revs = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent");
            foreach (var rev in revs)
            {
                ret.Add(new UserBoardOrganizationResourcePlanningTileContentRevision(session, rev));
            }

            return ret;

        }
    }
}
