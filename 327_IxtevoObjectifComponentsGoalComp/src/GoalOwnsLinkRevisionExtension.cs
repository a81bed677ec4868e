/*
 * Gives a GoalOwnsLink wrapper typed access to its revision history. Its Instance supplies
 * IAbstractDiagramEdgeRevision records for the RiaSession. Only records whose SubtypeName is the
 * GoalOwnsLink literal are wrapped as GoalOwnsLinkRevision objects built with the same session.
 * One method resolves a single revision point, the other a start and end time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{

	public static class GoalOwnsLinkRevisionExtension
	{

		public static GoalOwnsLinkRevision GetRevisionByRevisionPointId(this GoalOwnsLink wrapper, RiaSession session, long revisionPointId)
		{

			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			IAbstractDiagramEdgeRevision elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			// Edge revisions of other subtypes are treated as absent and produce null.
			if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink")
			{
				return new GoalOwnsLinkRevision(session, elementRevision);
			}

			return null;
		}

		public static IList<GoalOwnsLinkRevision> GetRevisionsByRevisionTime(this GoalOwnsLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
		{

			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Start is compared with end inclusively, so a zero-length window with start equal to
			// end is valid.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			// A fresh list is built on each call, so one caller changing its list does not affect
			// another call's result.
			IList<GoalOwnsLinkRevision> revisions = new List<GoalOwnsLinkRevision>();

			if (wrapper.Instance == null)
			{ 
				return revisions;
			}

			// The exact, case-sensitive match means a revision whose SubtypeName differs only in
			// letter case is dropped.
			foreach (IAbstractDiagramEdgeRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink"))
			{
				revisions.Add(new GoalOwnsLinkRevision(session, revision));
			}

			return revisions;
		}

	}
}
