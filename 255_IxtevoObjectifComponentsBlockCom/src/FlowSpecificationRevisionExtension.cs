/*
 * Extension methods that look up revisions of a FlowSpecification's underlying instance and wrap
 * them as FlowSpecificationRevision objects with the caller's session. Both methods reject a null
 * wrapper or session and then query wrapper.Instance. They filter on an exact SubtypeName match
 * with the FlowSpecification type name, so revisions stored for other subtypes are never wrapped.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class FlowSpecificationRevisionExtension
    {
        /// <summary>
        /// Gives one revision for a nonzero revision point, or null when the point has no revision
        /// or has a revision of another subtype.
        /// </summary>
        public static FlowSpecificationRevision GetRevisionByRevisionPointId(this FlowSpecification wrapper, RiaSession session, long revisionPointId)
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
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
            {
                return new FlowSpecificationRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Gives all matching revisions in the time range as a new list, which is empty when the
        /// instance is missing or nothing matches.
        /// </summary>
        public static IList<FlowSpecificationRevision> GetRevisionsByRevisionTime(this FlowSpecification wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only a start strictly after the end fails; a zero-length range with equal times is
            // allowed.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<FlowSpecificationRevision> result = new List<FlowSpecificationRevision>();
            if (wrapper.Instance == null)
            {
                return result;
            }
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification"))
            {
                // The same session object is handed to every revision wrapper built here.
                result.Add(new FlowSpecificationRevision(session, revision));
            }
            return result;
        }

    }
}
