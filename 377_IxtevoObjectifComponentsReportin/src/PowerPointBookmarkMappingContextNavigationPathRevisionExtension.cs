using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
	/// <summary>
	/// Revisioned domain entity extension for <see cref="PowerPointBookmarkMappingContextNavigationPath"/>.
	/// </summary>
	public static class PowerPointBookmarkMappingContextNavigationPathRevisionExtension
	{
		/// <summary>
		/// Returns the <see cref="PowerPointBookmarkMappingContextNavigationPathRevision"/> for the current domain entity.
		/// </summary>
		/// <param name="wrapper">A <see cref="PowerPointBookmarkMappingContextNavigationPath"/> object.</param>
		/// <param name="session">The <see cref="RiaSession"/>.</param>
		/// <param name="revisionPointId">The revision point in question.</param>
		public static PowerPointBookmarkMappingContextNavigationPathRevision GetRevisionByRevisionPointId(this PowerPointBookmarkMappingContextNavigationPath wrapper, RiaSession session, Int64 revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// 0 counts as unset and is rejected before any lookup.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			// wrapper.Instance is used here without a null check, unlike in the time-range method
			// below.
			var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Returns null both when nothing exists at that revision point and when the element
			// there has a different subtype.
			if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")
			{
				return new PowerPointBookmarkMappingContextNavigationPathRevision(session, rev);
			}
			return null;
		}

		/// <summary>
		/// Returns a set of <see cref="PowerPointBookmarkMappingContextNavigationPathRevision"/> revisions for the given time frame.
		/// </summary>
		/// <param name="wrapper">A <see cref="PowerPointBookmarkMappingContextNavigationPath"/> object.</param>
		/// <param name="session">The <see cref="RiaSession"/>.</param>
		/// <param name="startRevisionTime">The start revision time to query for. Ignored if value set in RiaSession.</param>
		/// <param name="endRevisionTime">The end revision time to query for. Ignored if value set in RiaSession.</param>
		public static IList<PowerPointBookmarkMappingContextNavigationPathRevision> GetRevisionsByRevisionTime(this PowerPointBookmarkMappingContextNavigationPath wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Only a reversed range is rejected; start equal to end is accepted.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<PowerPointBookmarkMappingContextNavigationPathRevision> toReturn = new List<PowerPointBookmarkMappingContextNavigationPathRevision>();
			// A wrapper with no instance yields an empty list, never null.
			if (wrapper.Instance == null)
			{
				return toReturn;
			}
			// The subtype filter keeps only navigation-path revisions and preserves the order of
			// the underlying query.
			foreach (var rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath"))
			{
				toReturn.Add(new PowerPointBookmarkMappingContextNavigationPathRevision(session, rev));
			}
			return toReturn;
		}
	}
}
