/*
 * Gives the RequirementsDiagramLane wrapper two ways to reach its history: one revision at a given
 * revision point, or every revision within a time range. Each asks the wrapped abstract lane for
 * its revisions, then wraps as RequirementsDiagramLaneRevision only those whose SubtypeName is the
 * requirements lane's full type name, so revisions of other subtypes are dropped.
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
	public static class RequirementsDiagramLaneRevisionExtension
	{
		public static RequirementsDiagramLaneRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane wrapper, RiaSession session, long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Zero marks an unset revision point and throws; other values go to the underlying
			// lookup.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			IAbstractDiagramLaneRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// A revision that is missing and a revision of another subtype both give null, so
			// callers cannot tell the two apart from the result.
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane")
			{
				return new RequirementsDiagramLaneRevision(session, revision);
			}
			return null;
		}
		
		public static IList<RequirementsDiagramLaneRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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

			IList<RequirementsDiagramLaneRevision> revisions = new List<RequirementsDiagramLaneRevision>();
			// A wrapper with no instance yields an empty list instead of an exception.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// Each matching element gets its own new wrapper sharing the given session.
			foreach (IAbstractDiagramLaneRevision element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane"))
			{
				revisions.Add(new RequirementsDiagramLaneRevision(session, element));
			}
			return revisions;
		}
	}
}
