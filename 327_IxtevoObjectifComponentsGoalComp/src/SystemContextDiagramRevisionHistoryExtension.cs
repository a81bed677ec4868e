/*
 * Lists the revisions of a system context diagram within a time window. The wrapper, session and
 * window order are checked first. A missing instance gives an empty list. Otherwise only history
 * entries whose subtype name is SystemContextDiagram are kept, and each one is wrapped in a new
 * SystemContextDiagramRevision that shares the caller's session.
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
	public static class SystemContextDiagramRevisionHistoryExtension
	{
		
		public static IList<SystemContextDiagramRevision> GetRevisionsByRevisionTime(this SystemContextDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (wrapper == null)
			{ 
				throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A zero-length window passes this check. Only a start later than the end fails.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}
			IList<SystemContextDiagramRevision> revisions = new List<SystemContextDiagramRevision>();
			if(wrapper.Instance == null)
			{
				return revisions;
			}
			// The exact subtype match excludes other diagrams in the same IAbstractDiagramRevision
			// history, such as a GoalDiagram entry.
			IList<IAbstractDiagramRevision> entities =  wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
									.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
									.ToList();
			
			foreach(var item in entities)
			{
				revisions.Add(new SystemContextDiagramRevision(session, item));
			}
			return revisions;
		}
		
	}
	#pragma warning restore 1591
}
