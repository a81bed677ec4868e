/*
 * Finds stored revisions of a Port wrapper and returns them as PortRevision objects. Both methods
 * check their arguments and pass the lookup to IDomainElementRevisionExtension on the wrapper's
 * Instance. They keep only revisions whose SubtypeName is exactly the full name of Port.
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

    public static class PortRevisionExtension
    {
        /// <summary>
        /// Returns the port's revision at one revision point. It returns null when nothing is found
        /// or when the found revision belongs to another element subtype.
        /// </summary>
        public static PortRevision GetRevisionByRevisionPointId(this Port wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            
            // Zero means no revision point was given; any other value, negative included, goes to
            // the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
			IDomainElementRevision elementRev = IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
			
			if (elementRev != null && elementRev.SubtypeName == typeof(Port).FullName)
			{
				return new PortRevision(session, elementRev);
			}
			
			return null;
		}
		
		/// <summary>
		/// Collects all Port revisions in the time range into a new list built on each call. It
		/// returns an empty list, never null, when none match.
		/// </summary>
		public static IList<PortRevision> GetRevisionsByRevisionTime(this Port wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            
            // The range includes equal times. Only a start later than the end is refused.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            var toReturn = new List<PortRevision>();

            // With no instance there is no history to query, so the empty list is returned at
            // once.
            if (wrapper.Instance == null)
            {
                return toReturn;
            }
            
            var elements = IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime);

            foreach (var el in elements.Where(el => el.SubtypeName == typeof(Port).FullName))
            {
                toReturn.Add(new PortRevision(session, el));
            }
            
            return toReturn;
        }
    }
}
