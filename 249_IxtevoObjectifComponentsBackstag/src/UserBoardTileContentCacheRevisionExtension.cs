/*
 * Adds history lookups to a live user board tile content cache wrapper. One fetches the revision
 * at a given revision point, and the other fetches all revisions in a time window. Both validate
 * their arguments and ask the wrapped instance for its revisions through the session. They keep
 * only revisions whose subtype name is the content cache type and wrap each in a
 * UserBoardTileContentCacheRevision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    public static class UserBoardTileContentCacheRevisionExtension
    {
        #region historydata
        public static UserBoardTileContentCacheRevision GetRevisionByRevisionPointId(this UserBoardTileContentCache wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero is treated as an unset revision point and refused before any lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            IDomainElementRevision domainElementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision that is missing, or that belongs to another subtype, gives null instead
            // of a wrapper.
            if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache")
            {
                return new UserBoardTileContentCacheRevision(session, domainElementRevision);
            }

            return null;
        }

        public static IList<UserBoardTileContentCacheRevision> GetRevisionsByRevisionTime(this UserBoardTileContentCache wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times pass; only a start later than the end is refused.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<UserBoardTileContentCacheRevision> retVal = new List<UserBoardTileContentCacheRevision>();

            // A wrapper with no instance has no history, so the result is an empty list, not null.
            if (wrapper.Instance == null)
            {
                return retVal;
            }

            // Revisions keep the order in which the instance returns them, and those of other
            // subtypes are skipped silently.
            foreach (IDomainElementRevision domainElementRevision in
                wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache"))
            {
                retVal.Add(new UserBoardTileContentCacheRevision(session, domainElementRevision));
            }

            return retVal;
        }
        #endregion

    }
}
