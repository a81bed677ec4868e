/*
 * Fetches the stored revisions of an OwnsRelationship via its Instance and a RiaSession and
 * returns them as OwnsRelationshipRevision objects. The raw IDomainDependencyRevision records are
 * filtered on SubtypeName against the OwnsRelationship literal before wrapping. Each wrapper
 * receives the session that was passed in.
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

	public static class OwnsRelationshipRevisionExtension
	{

		public static OwnsRelationshipRevision GetRevisionByRevisionPointId(this OwnsRelationship wrapper, RiaSession session, long revisionPointId)
		{

			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The id check runs after the null checks, so a null wrapper or session is reported
			// even when the id is also 0.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			IDomainDependencyRevision elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

			// The null test comes first so SubtypeName is read only on a real record.
			if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship")
			{
				return new OwnsRelationshipRevision(session, elementRevision);
			}

			return null;
		}

		public static IList<OwnsRelationshipRevision> GetRevisionsByRevisionTime(this OwnsRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
		{

			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The error names startRevisionTime as the offending parameter whichever bound is out
			// of order.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<OwnsRelationshipRevision> revisions = new List<OwnsRelationshipRevision>();

			// With no Instance the method returns the empty list it has just built, never null.
			if (wrapper.Instance == null)
			{ 
				return revisions;
			}

			// Each surviving record becomes one OwnsRelationshipRevision, so the list length
			// equals the number of matching revisions that Instance reports for the window.
			foreach (IDomainDependencyRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
			{
				revisions.Add(new OwnsRelationshipRevision(session, revision));
			}

			return revisions;
		}

	}
}
