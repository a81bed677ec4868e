/*
 * Reads the revision history of a ClassDiagramSatisfiesReqLink wrapper and returns it as
 * ClassDiagramSatisfiesReqLinkRevision objects, each built from the session and one raw revision.
 * Lookups go through the wrapper's Instance. Results are filtered by SubtypeName, so revisions of
 * other subtypes never reach the caller.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	public static class ClassDiagramSatisfiesReqLinkRevisionExtension
	{
		#region Public Methods

		public static ClassDiagramSatisfiesReqLinkRevision GetRevisionByRevisionPointId(this ClassDiagramSatisfiesReqLink wrapper,
			RiaSession session,
			long revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Rejects 0 as an id, since it is the default value of long and marks an id that was
			// never set.
			if (revisionPointId == default(long))
			{
				throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
			}

			var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Null comes back both when nothing is found and when the found revision belongs to
			// another subtype, so callers cannot tell the two cases apart.
			if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink")
			{
				return new ClassDiagramSatisfiesReqLinkRevision(session, revision);
			}

			return null;
		}

		public static IList<ClassDiagramSatisfiesReqLinkRevision> GetRevisionsByRevisionTime(this ClassDiagramSatisfiesReqLink wrapper,
			RiaSession session,
			DateTime startRevisionTime,
			DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
			}

			var revisions = new List<ClassDiagramSatisfiesReqLinkRevision>();
			// No Instance means no history. An empty list is returned instead of null, so callers
			// can iterate the result directly.
			if (wrapper.Instance == null)
			{
				return revisions;
			}

			var elementRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
			// Revisions of other subtypes in the same time window are dropped without error.
			foreach (var el in elementRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
			{
				revisions.Add(new ClassDiagramSatisfiesReqLinkRevision(session, el));
			}

			return revisions;
		}

		#endregion Public Methods
	}
}
