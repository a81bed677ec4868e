using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    /// <summary>
    /// Extension class for UserBoardTileRevision
    /// </summary>
    public static class UserBoardTileRevisionExtension
    {
        /// <summary>
        /// Gets revision belonging to specified revision point id for entity .UserBoardTileRevision
        /// </summary> 
        /// <param name="wrapper">wrapper entity which returns revisions</param>
        /// <param name="session">active session</param>
        /// <param name="revisionPointId">revision point id of revision</param>
        /// <returns>Entity revision</returns>
        public static UserBoardTileRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile wrapper, RiaSession session, Int64 revisionPointId)
        {
			// Same contract as the UserBoard and tile group versions, for a single tile.
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// 0 means the revision point is not set.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			// wrapper.Instance is used here without a null check.
			IDomainElementRevision result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Null when no revision exists at that point or it is not a UserBoardTile.
			if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
			{
				return new UserBoardTileRevision(session, result);
			}
            return null;
		}
		/// <summary>
		/// Gets revisions belonging to specified time interval for entity .UserBoardTileRevision
		/// </summary>
		/// <param name="wrapper">wrapper entity which returns revisions</param>
		/// <param name="session">active session</param>
		/// <param name="startRevisionTime">begin date of the wished data</param>
		/// <param name="endRevisionTime">end date of the wished data</param>
		/// <returns>List of the entity's revision</returns>
        public static IList<UserBoardTileRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Equal start and end times are accepted.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

			IList<UserBoardTileRevision> revisions = new List<UserBoardTileRevision>();
			// A tile with no instance yields an empty list.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Revisions of other subtypes are skipped.
			foreach (IDomainElementRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile"))
			{
				revisions.Add(new UserBoardTileRevision(session, revision));
			}
				
			return revisions;
		}
    }
}
