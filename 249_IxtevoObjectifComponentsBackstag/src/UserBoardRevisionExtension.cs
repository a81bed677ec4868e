using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
	/// <summary>
	/// Extension class for UserBoardRevision
	/// </summary>
	public static class UserBoardRevisionExtension
	{
		/// <summary>
		/// Gets revision belonging to specified revision point id for entity .UserBoardRevision
		/// </summary> 
		/// <param name="wrapper">wrapper entity which returns revisions</param>
		/// <param name="session">active session</param>
		/// <param name="revisionPointId">revision point id of revision</param>
		/// <returns>Entity revision</returns>
        public static Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard wrapper, RiaSession session, Int64 revisionPointId)
        {
			// Null arguments raise ArgumentException rather than ArgumentNullException, unlike the
			// revision wrapper constructors.
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// 0 is treated as "no revision point"; any other value, including negative, is passed
			// on.
			if (revisionPointId == 0)
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

			// Unlike GetRevisionsByRevisionTime, a null wrapper.Instance is not checked here.
			IDomainElementRevision result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Returns null when no revision exists at that point or the stored element is not a
			// UserBoard.
			if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard")
			{
				return new Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision(session, result);
			}
            return null;
		}
		/// <summary>
		/// Gets revisions belonging to specified time interval for entity .UserBoardRevision
		/// </summary>
		/// <param name="wrapper">wrapper entity which returns revisions</param>
		/// <param name="session">active session</param>
		/// <param name="startRevisionTime">begin date of the wished data</param>
		/// <param name="endRevisionTime">end date of the wished data</param>
		/// <returns>List of the entity's revision</returns>
        public static IList<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			if (wrapper == null)
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Equal start and end times are allowed; only a reversed range throws.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

			IList<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision> revisions = new List<Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision>();
			// A wrapper with no instance has no history, so an empty list is returned instead of
			// throwing.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Revisions whose subtype differs from UserBoard are dropped; the order is whatever
			// the underlying query returns.
			foreach (IDomainElementRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard"))
			{
				revisions.Add(new Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardRevision(session, revision));
			}
				
			return revisions;
		}
    }
}
