/*
 * Extension methods that expose the revision history of a FlowSpecificationNode's instance as
 * FlowSpecificationNodeRevision objects bound to the caller's session. The point lookup and the
 * time-range lookup both query wrapper.Instance. They accept a raw revision only when its
 * SubtypeName equals the full FlowSpecificationNode type name, and return null or an empty list
 * respectively when none does.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class FlowSpecificationNodeRevisionExtension
    {
        public static FlowSpecificationNodeRevision GetRevisionByRevisionPointId(this FlowSpecificationNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is treated as an unset id and rejected; no other range check is made on the
            // value.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The null check comes first, so SubtypeName is read only on an actual revision.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")
            {
                return new FlowSpecificationNodeRevision(session, revision);
            }
            return null;
        }

        public static IList<FlowSpecificationNodeRevision> GetRevisionsByRevisionTime(this FlowSpecificationNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            IList<FlowSpecificationNodeRevision> result = new List<FlowSpecificationNodeRevision>();
            // No instance means no history, so the freshly created empty list goes back to the
            // caller.
            if (wrapper.Instance == null)
            {
                return result;
            }
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))
            {
                // Each kept revision becomes a new wrapper, and the list follows the instance's
                // return order.
                result.Add(new FlowSpecificationNodeRevision(session, revision));
            }
            return result;
        }

    }
}
