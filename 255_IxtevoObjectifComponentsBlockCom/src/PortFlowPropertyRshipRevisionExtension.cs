/*
 * Looks up stored revisions of a PortFlowPropertyRship wrapper and rewraps them as
 * PortFlowPropertyRshipRevision objects. Both methods check their arguments and pass the lookup to
 * IDomainDependencyRevisionExtension on the wrapper's Instance. They keep only results whose
 * SubtypeName equals the full name of PortFlowPropertyRship, so revisions of other dependency
 * subtypes are dropped.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    public static class PortFlowPropertyRshipRevisionExtension
    {
        /// <summary>
        /// Returns the revision of the wrapped dependency at one revision point. It returns null
        /// when the lookup finds nothing or finds a revision of another subtype.
        /// </summary>
        public static PortFlowPropertyRshipRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            
            // Only zero is rejected; a negative id is passed on to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
			IDomainDependencyRevision dependencyRev = IDomainDependencyRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
			
			// The match is an exact comparison of full type names. A revision recorded under any
			// other subtype name therefore yields null instead of a wrapper of the wrong kind.
			if (dependencyRev != null && dependencyRev.SubtypeName == typeof(PortFlowPropertyRship).FullName)
			{
				return new PortFlowPropertyRshipRevision(session, dependencyRev);
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns every matching revision between the two times as a new list built on each call.
		/// The list is empty, not null, when nothing matches.
		/// </summary>
		public static IList<PortFlowPropertyRshipRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            
            // Equal times pass. For example, a start of 10:00 with an end of 09:00 throws, while
            // 10:00 to 10:00 reaches the lookup.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            var toReturn = new List<PortFlowPropertyRshipRevision>();

            // A wrapper without an instance has nothing to query, so an empty list is returned
            // before the lookup runs.
            if (wrapper.Instance == null)
            {
                return toReturn;
            }
            
            var dependencies = IDomainDependencyRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime);

            foreach (var el in dependencies.Where(el => el.SubtypeName == typeof(PortFlowPropertyRship).FullName))
            {
                toReturn.Add(new PortFlowPropertyRshipRevision(session, el));
            }
            
            return toReturn;
        }
    }
}
