/*
 * Adds lookups to a live workload chart instance wrapper that return its stored revisions, either
 * at one revision point or within a time range. Both methods delegate the search to
 * IDomainElementRevisionExtension using the wrapper's Instance. They keep only elements whose
 * SubtypeName is the ProjectResourceWorkloadChartInstance type and wrap each in a new
 * ProjectResourceWorkloadChartInstanceRevision bound to the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
	public static class ProjectResourceWorkloadChartInstanceRevisionExtension
	{
		/// <summary>
		/// Null arguments raise ArgumentException rather than ArgumentNullException. A
		/// revisionPointId of 0 is treated as not set.
		/// </summary>
		public static ProjectResourceWorkloadChartInstanceRevision GetRevisionByRevisionPointId(this ProjectResourceWorkloadChartInstance wrapper, RiaSession session, long revisionPointId)
		{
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

			var element = IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
			if (element != null)
			{
				// An element of any other subtype, or no element at all, makes the method return
				// null instead of throwing.
				if (element.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")
				{
					return new ProjectResourceWorkloadChartInstanceRevision(session, element);
				}
			}
			return null;
		}

		public static IList<ProjectResourceWorkloadChartInstanceRevision> GetRevisionsByRevisionTime(this ProjectResourceWorkloadChartInstance wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Equal start and end times are accepted; only a start later than the end is rejected.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			IList<ProjectResourceWorkloadChartInstanceRevision> result = new List<ProjectResourceWorkloadChartInstanceRevision>();
			// A wrapper without an Instance yields an empty list rather than an exception.
			if (wrapper.Instance == null)
			{
				return result;
			}

			// Revisions keep the order of the underlying call, and elements of other subtypes are
			// silently dropped.
			foreach (var el in IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance"))
			{
				result.Add(new ProjectResourceWorkloadChartInstanceRevision(session, el));
			}
			return result;
		}
	}
}
