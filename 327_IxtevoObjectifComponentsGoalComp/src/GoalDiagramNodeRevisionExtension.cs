/*
 * Extension methods on a goal diagram node wrapper fetch its history as GoalDiagramNodeRevision
 * wrappers, either at one revision point or across a time range. Both methods check their
 * arguments, ask the wrapped domain entity for its revisions, and keep only those whose
 * SubtypeName is the goal diagram node subtype. Each kept revision is wrapped with the caller's
 * session, so later navigation from it runs in that session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	public static class GoalDiagramNodeRevisionExtension
	{
		/// <summary>
		/// Returns null both when no revision exists at that point and when the revision found has
		/// a different subtype.
		/// </summary>
		public static GoalDiagramNodeRevision GetRevisionByRevisionPointId(this GoalEntityWrapper.GoalDiagramNode wrapper,
			RiaSession session, long revisionPointId)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			// A revision point id of 0 is treated as unset and rejected before any lookup.
			if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

			IAbstractDiagramNodeRevision domainEntityRev =
				wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (domainEntityRev != null && domainEntityRev.SubtypeName ==
			    "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")
				return new GoalDiagramNodeRevision(session, domainEntityRev);
			return null;
		}

		/// <summary>
		/// The range is inclusive in the sense that equal start and end times pass the check; only
		/// start after end throws.
		/// </summary>
		public static IList<GoalDiagramNodeRevision>
			GetRevisionsByRevisionTime(this GoalEntityWrapper.GoalDiagramNode wrapper, RiaSession session,
				DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

			IList<GoalDiagramNodeRevision> retWrappers = new List<GoalDiagramNodeRevision>();
			// With no wrapped entity there is nothing to query, so an empty list is returned
			// instead of null.
			if (wrapper.Instance == null)
			{
				return retWrappers;
			}

			// Revisions of another subtype are dropped, so the list can be shorter than what the
			// entity reports, or empty.
			foreach (var domainEntity in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
				.Where(el => el.SubtypeName ==
				             "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
			{
				retWrappers.Add(new GoalDiagramNodeRevision(session, domainEntity));
			}

			return retWrappers;
		}
	}
}
