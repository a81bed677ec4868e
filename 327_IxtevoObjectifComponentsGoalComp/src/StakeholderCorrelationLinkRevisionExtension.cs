/*
 * Extension methods on the StakeholderCorrelationLink wrapper fetch its edge history as
 * StakeholderCorrelationLinkRevision objects. One method works at a single revision point and the
 * other across a time window. Both validate the wrapper and session first and then query the
 * underlying instance. They keep only edge revisions whose subtype name is
 * StakeholderCorrelationLink, so an edge of another kind comes back as null or is left out of the
 * list. Every wrapper they build shares the caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	#pragma warning disable 1591
	public static class StakeholderCorrelationLinkRevisionExtension
	{
		
		public static StakeholderCorrelationLinkRevision GetRevisionByRevisionPointId(this StakeholderCorrelationLink wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero counts as an unset revision point and is rejected. Any other value, including a
			// negative one, is passed through.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			IAbstractDiagramEdgeRevision entity =  wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// A revision found at that point but with a different subtype returns null, the same
			// as finding nothing.
			if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink")
			{
				return new StakeholderCorrelationLinkRevision(session, entity);
			}
			return null;
		}
		
		/// <summary>
		/// A start equal to the end is accepted. When nothing matches, the result is an empty list
		/// and never null.
		/// </summary>
		public static IList<StakeholderCorrelationLinkRevision> GetRevisionsByRevisionTime(this StakeholderCorrelationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<StakeholderCorrelationLinkRevision> revisions = new List<StakeholderCorrelationLinkRevision>();
			if(wrapper.Instance == null)
			{
				return revisions;
			}
			// ToList materialises the filtered results before wrapping, so the history is
			// enumerated once.
			IList<IAbstractDiagramEdgeRevision> entities =  wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
									.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink")
									.ToList();
			
			foreach(var item in entities)
			{
				revisions.Add(new StakeholderCorrelationLinkRevision(session, item));
			}
			return revisions;
		}
		
	}
	#pragma warning restore 1591
}
