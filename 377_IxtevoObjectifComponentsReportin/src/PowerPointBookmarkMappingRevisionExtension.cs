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
	/// Revisioned domain entity extension for <see cref="PowerPointBookmarkMapping"/>.
	/// </summary>
	public static class PowerPointBookmarkMappingRevisionExtension
	{
		/// <summary>
		/// Returns the <see cref="PowerPointBookmarkMappingRevision"/> for the current domain entity.
		/// </summary>
		/// <param name="wrapper">A <see cref="PowerPointBookmarkMapping"/> object.</param>
		/// <param name="session">The <see cref="RiaSession"/>.</param>
		/// <param name="revisionPointId">The revision point in question.</param>
		public static PowerPointBookmarkMappingRevision GetRevisionByRevisionPointId(this PowerPointBookmarkMapping wrapper, RiaSession session, Int64 revisionPointId)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// 0 is treated as "not set", so it is rejected instead of passed on as a real revision
			// point.
			if (revisionPointId == 0)
			{
				throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
			}

			// Unlike GetRevisionsByRevisionTime, this does not check wrapper.Instance for null
			// before calling it.
			var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
			// Returns null when no revision exists at that point or when the stored element's
			// subtype is not a bookmark mapping.
			if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping")
			{
				return new PowerPointBookmarkMappingRevision(session, rev);
			}
			return null;
		}

		/// <summary>
		/// Returns a set of <see cref="PowerPointBookmarkMappingRevision"/> revisions for the given time frame.
		/// </summary>
		/// <param name="wrapper">A <see cref="PowerPointBookmarkMapping"/> object.</param>
		/// <param name="session">The <see cref="RiaSession"/>.</param>
		/// <param name="startRevisionTime">The start revision time to query for. Ignored if value set in RiaSession.</param>
		/// <param name="endRevisionTime">The end revision time to query for. Ignored if value set in RiaSession.</param>
		public static IList<PowerPointBookmarkMappingRevision> GetRevisionsByRevisionTime(this PowerPointBookmarkMapping wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are allowed, so a single instant is a valid range.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<PowerPointBookmarkMappingRevision> toReturn = new List<PowerPointBookmarkMappingRevision>();
			// A wrapper with no instance gives an empty list rather than an error.
			if (wrapper.Instance == null)
			{
				return toReturn;
			}
			// Drops any revision whose subtype name does not match exactly; the list keeps the
			// order of the source query.
			foreach (var rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping"))
			{
				toReturn.Add(new PowerPointBookmarkMappingRevision(session, rev));
			}
			return toReturn;
		}
	}
}
