/*
 * Extension methods on the StakeholderCorrelationRship wrapper return its dependency revisions as
 * StakeholderCorrelationRshipRevision objects. One method finds the revision at a given revision
 * point, and the other lists the revisions inside a time window. Both reject a null wrapper or
 * session with ArgumentException. Both accept only revisions whose subtype name is
 * StakeholderCorrelationRship: any other subtype becomes null in the single lookup and is dropped
 * from the list. Each wrapper is given the caller's session.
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
	public static class StakeholderHasOpinionOffRshipRevisionExtension
	{
		
		public static StakeholderCorrelationRshipRevision GetRevisionByRevisionPointId(this StakeholderCorrelationRship wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A revision point id of zero means none was supplied. Negative ids are not checked
			// here.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}
			IDomainDependencyRevision entity =  wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The subtype test turns a found revision of another dependency kind into a null
			// result.
			if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")
			{
				return new StakeholderCorrelationRshipRevision(session, entity);
			}
			return null;
		}
		
		/// <summary>
		/// Null arguments throw, and a start later than the end throws. Equal times are allowed.
		/// </summary>
		public static IList<StakeholderCorrelationRshipRevision> GetRevisionsByRevisionTime(this StakeholderCorrelationRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
			IList<StakeholderCorrelationRshipRevision> revisions = new List<StakeholderCorrelationRshipRevision>();
			// With no underlying instance, an empty list comes back, not null.
			if(wrapper.Instance == null)
			{
				return revisions;
			}
			// Revisions are matched on the exact StakeholderCorrelationRship subtype string before
			// each one is wrapped.
			IList<IDomainDependencyRevision> entities =  wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
									.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")
									.ToList();
			
			foreach(var item in entities)
			{
				revisions.Add(new StakeholderCorrelationRshipRevision(session, item));
			}
			return revisions;
		}
		
	}
	#pragma warning restore 1591
}
