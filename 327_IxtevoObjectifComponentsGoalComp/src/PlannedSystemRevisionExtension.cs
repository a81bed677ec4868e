/*
 * Reads PlannedSystem history by asking the wrapper's Instance for IDomainElementRevision records
 * within a RiaSession. Records whose SubtypeName is the PlannedSystem literal become
 * PlannedSystemRevision objects built with that session. Argument problems raise
 * ArgumentException, while a wrapper without an Instance yields null or an empty list instead of
 * an error.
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

	public static class PlannedSystemRevisionExtension
	{

		public static PlannedSystemRevision GetRevisionByRevisionPointId(this PlannedSystem wrapper, RiaSession session, long revisionPointId)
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

			// The Instance test follows argument validation, so invalid arguments still throw even
			// when there is nothing to look up.
			if (wrapper.Instance == null)
			{
				return null;
			}

			IDomainElementRevision elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			// A record found at the id whose SubtypeName is any other string returns null here,
			// just like a missing record.
			if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
			{
				return new PlannedSystemRevision(session, elementRevision);
			}

			return null;
		}

		public static IList<PlannedSystemRevision> GetRevisionsByRevisionTime(this PlannedSystem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
		{

			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Equal timestamps pass; only a start later than the end is refused.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<PlannedSystemRevision> revisions = new List<PlannedSystemRevision>();

			// An empty list, not null, signals that there is no Instance to query.
			if (wrapper.Instance == null)
			{ 
				return revisions;
			}

			// Filtering and wrapping happen in one pass, and the session given here goes to every
			// PlannedSystemRevision constructor call.
			foreach (IDomainElementRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
			{
				revisions.Add(new PlannedSystemRevision(session, revision));
			}

			return revisions;
		}

	}
}
