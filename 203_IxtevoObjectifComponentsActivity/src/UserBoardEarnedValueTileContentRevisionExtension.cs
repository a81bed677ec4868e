/*
 * Adds lookups to the earned-value tile content entity wrapper that fetch past revisions of its
 * underlying element and wrap them as UserBoardEarnedValueTileContentRevision objects. Both
 * methods delegate to the element's own revision queries and keep only results whose SubtypeName
 * is the earned-value tile content type.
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

    public static class UserBoardEarnedValueTileContentRevisionExtension
    {
        /// <summary>
        /// Returns the element as it was at one revision point. The result is null when nothing is
        /// found or the found element has another subtype. Null arguments raise ArgumentException,
        /// not ArgumentNullException.
        /// </summary>
        public static UserBoardEarnedValueTileContentRevision GetRevisionByRevisionPointId(this UserBoardEarnedValueTileContent wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // A revision point id of 0 is treated as unset and rejected before any query runs.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent")
                return new UserBoardEarnedValueTileContentRevision(session, element);

            return null;

        }

        /// <summary>
        /// Start equal to end is accepted, and only a start later than the end throws. Each call
        /// builds a new list, so callers may change it freely.
        /// </summary>
        public static IList<UserBoardEarnedValueTileContentRevision> GetRevisionsByRevisionTime(this UserBoardEarnedValueTileContent wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<UserBoardEarnedValueTileContentRevision> ret = new List<UserBoardEarnedValueTileContentRevision>();

            // A wrapper with no Instance yields an empty list, not null.
            if (wrapper.Instance == null)
                return ret;

            // Revisions of other subtypes are dropped, so the list can be shorter than the
            // underlying query result.
            var revs = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent");
            foreach (var rev in revs)
            {
                ret.Add(new UserBoardEarnedValueTileContentRevision(session, rev));
            }

            return ret;

        }
    }
}
