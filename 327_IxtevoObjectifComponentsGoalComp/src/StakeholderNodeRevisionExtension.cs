/*
 * Adds revision lookups to StakeholderNode. The wrapper's Instance returns
 * IAbstractDiagramNodeRevision records for a RiaSession. Those whose SubtypeName matches the
 * StakeholderNode literal are wrapped as StakeholderNodeRevision with the same session, and the
 * rest are discarded. Lookups go either by revision point id or by a start and end time that must
 * be in order.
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

	public static class StakeholderNodeRevisionExtension
	{

		public static StakeholderNodeRevision GetRevisionByRevisionPointId(this StakeholderNode wrapper, RiaSession session, long revisionPointId)
		{

			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Only exactly 0 is refused; any other id goes to Instance unchanged.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			IAbstractDiagramNodeRevision elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			// A node revision stored under a different subtype is not converted, so the caller
			// sees null.
			if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")
			{
				return new StakeholderNodeRevision(session, elementRevision);
			}

			return null;
		}

		public static IList<StakeholderNodeRevision> GetRevisionsByRevisionTime(this StakeholderNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
		{

			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Two equal timestamps pass this check.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<StakeholderNodeRevision> revisions = new List<StakeholderNodeRevision>();

			// Without an Instance the result is an empty list, not null.
			if (wrapper.Instance == null)
			{ 
				return revisions;
			}

			// Instance interprets the time window itself; this method only narrows Instance's
			// result by subtype and keeps its order.
			foreach (IAbstractDiagramNodeRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"))
			{
				revisions.Add(new StakeholderNodeRevision(session, revision));
			}

			return revisions;
		}

	}
}
