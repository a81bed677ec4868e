/*
 * Extension methods that turn a BlockOperation wrapper into typed BlockOperationRevision objects,
 * either for one revision point or for every revision in a time window. Both methods check their
 * arguments and ask the wrapped instance for its raw revisions through the given session. They
 * keep only revisions whose SubtypeName exactly matches the BlockOperation wrapper's full type
 * name and wrap each match with that same session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

    
    public static class BlockOperationRevisionExtension
    {
        public static BlockOperationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero is treated as an unset revision point id and throws; any other value, including
            // a negative one, passes this check.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A null result, or a revision of another subtype, yields null rather than an
            // exception.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")
            {
                return new BlockOperationRevision(session, element);
            }

            return null;
        }

        public static IList<BlockOperationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are accepted; only a start strictly later than the end
            // throws, for example a start of 10:05 with an end of 10:00.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<BlockOperationRevision> result = new List<BlockOperationRevision>();

            // A wrapper without an instance has no revisions to query, so the caller gets an empty
            // list, not null.
            if (wrapper.Instance == null)
            {
                return result;
            }

            // Results keep the order the instance query yields them in, and they go into a list
            // created fresh for each call.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
            {
                result.Add(new BlockOperationRevision(session, element));
            }

            return result;
        }
        
    }
}
