/*
 * Adds revision lookups to the RequirementsDiagramRegion wrapper, in the same shape as the lane
 * and lane-node reference extensions. Both methods validate their arguments, query revisions from
 * the wrapped abstract region, and wrap as RequirementsDiagramRegionRevision only those whose
 * SubtypeName is the requirements region's full type name.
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
	public static class RequirementsDiagramRegionRevisionExtension
	{
		public static RequirementsDiagramRegionRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion wrapper, RiaSession session, long revisionPointId)
		{
			// Argument checks throw ArgumentException naming the offending parameter, checked in
			// the order wrapper, session, revision point id.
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

			IAbstractDiagramRegionRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// The subtype check stops a region revision recorded under another subtype from being
			// presented as a requirements region; such a revision yields null.
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")
			{
				return new RequirementsDiagramRegionRevision(session, revision);
			}
			return null;
		}
		
		public static IList<RequirementsDiagramRegionRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A zero-length span, with start equal to end, is accepted; the query itself decides
			// what that range matches.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<RequirementsDiagramRegionRevision> revisions = new List<RequirementsDiagramRegionRevision>();
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			// With no matching revisions in range, the loop adds nothing and the returned list is
			// empty, never null.
			foreach (IAbstractDiagramRegionRevision element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion"))
			{
				revisions.Add(new RequirementsDiagramRegionRevision(session, element));
			}
			return revisions;
		}
	}
}
