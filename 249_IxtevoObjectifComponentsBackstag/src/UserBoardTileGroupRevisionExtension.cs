using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    /// <summary>
    /// Extension class for UserBoardTileGroupRevision
    /// </summary>
    public static class UserBoardTileGroupRevisionExtension
    {
        /// <summary>
        /// Gets revision belonging to specified revision point id for entity .UserBoardTileGroupRevision
        /// </summary> 
        /// <param name="wrapper">wrapper entity which returns revisions</param>
        /// <param name="session">active session</param>
        /// <param name="revisionPointId">revision point id of revision</param>
        /// <returns>Entity revision</returns>
        public static Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup wrapper, RiaSession session, Int64 revisionPointId)
        {
			// Same checks and results as the UserBoard version, for tile groups.
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// 0 means the revision point is not set.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			// wrapper.Instance is used here without a null check.
			IDomainElementRevision result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Null when nothing is found at that point or the found element is not a tile group.
			if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup")
			{
				return new Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision(session, result);
			}
            return null;
		}
		/// <summary>
		/// Gets revisions belonging to specified time interval for entity .UserBoardTileGroupRevision
		/// </summary>
		/// <param name="wrapper">wrapper entity which returns revisions</param>
		/// <param name="session">active session</param>
		/// <param name="startRevisionTime">begin date of the wished data</param>
		/// <param name="endRevisionTime">end date of the wished data</param>
		/// <returns>List of the entity's revision</returns>
        public static IList<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// A start equal to the end is accepted.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

			IList<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision> revisions = new List<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision>();
			// No instance gives an empty list rather than an exception.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Only revisions of the tile group subtype are wrapped.
			foreach (IDomainElementRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup"))
			{
				revisions.Add(new Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileGroupRevision(session, revision));
			}
				
			return revisions;
		}
    }
}
