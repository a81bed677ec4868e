/*
 * Extension methods that look up revisions of a RequirementsDiagramLaneNodeReference through its
 * underlying abstract instance and wrap them as RequirementsDiagramLaneNodeReferenceRevision
 * objects. Both methods keep only revisions whose SubtypeName equals the requirement reference's
 * full type name. The point-id lookup returns one wrapper or null, and the time-range lookup
 * returns a list that may be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	public static class RequirementsDiagramLaneNodeReferenceRevisionExtension
	{
		public static RequirementsDiagramLaneNodeReferenceRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A revision point id of 0 counts as unset and is rejected; any other value, negative
			// included, is passed on.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			IAbstractDiagramLaneNodeReferenceRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference")
			{
				return new RequirementsDiagramLaneNodeReferenceRevision(session, revision);
			}
			return null;
		}
		
		public static IList<RequirementsDiagramLaneNodeReferenceRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times pass this check; only a start later than the end throws.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<RequirementsDiagramLaneNodeReferenceRevision> revisions = new List<RequirementsDiagramLaneNodeReferenceRevision>();
			// Without an underlying instance there is nothing to query, so the empty list goes
			// back as is.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Filtering keeps the order the underlying call returns; for example, three revisions
			// of which two carry this subtype yield a two-item list.
			foreach (IAbstractDiagramLaneNodeReferenceRevision element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference"))
			{
				revisions.Add(new RequirementsDiagramLaneNodeReferenceRevision(session, element));
			}
			return revisions;
		}
	}
}
