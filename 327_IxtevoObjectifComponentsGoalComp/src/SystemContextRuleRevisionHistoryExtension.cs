/*
 * Extends a system context rule revision wrapper to list the revisions of the same entity within a
 * time range. After checking its arguments, it returns an empty list when there is no wrapped
 * instance. Otherwise it keeps only the revisions whose SubtypeName is the system context rule
 * subtype and wraps each one with the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	public static class SystemContextRuleRevisionHistoryExtension
	{
		public static IList<SystemContextRuleRevision>
			GetRevisionsByRevisionTime(this SystemContextRuleRevision wrapper, RiaSession session,
				DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			// Equal start and end times are allowed; only a start later than the end throws.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

			IList<SystemContextRuleRevision> retWrappers = new List<SystemContextRuleRevision>();
			if (wrapper.Instance == null)
			{
				return retWrappers;
			}

			// The subtype filter drops revisions of other kinds, so the result may be empty even
			// when the entity has revisions in range.
			foreach (var domainEntity in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
				.Where(el => el.SubtypeName ==
				             "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
			{
				retWrappers.Add(new SystemContextRuleRevision(session, domainEntity));
			}

			return retWrappers;
		}
	}
}
