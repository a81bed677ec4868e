/*
 * Extension methods that fetch revisions of a PortBlockOperationRship wrapper and wrap them as
 * PortBlockOperationRshipRevision objects. One method looks up a single revision point and the
 * other returns every revision in a time range. Both check their arguments and query the wrapped
 * instance with the given session. They drop any revision whose SubtypeName is not exactly the
 * PortBlockOperationRship type name and wrap the rest with that same session.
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

    
    public static class PortBlockOperationRshipRevisionExtension
    {
        public static PortBlockOperationRshipRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero counts as an unset id and throws; every other value, negative ones included,
            // reaches the instance query.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A null result, or a revision of a different subtype, returns null instead of
            // throwing.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship")
            {
                return new PortBlockOperationRshipRevision(session, element);
            }

            return null;
        }

        public static IList<PortBlockOperationRshipRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start equal to the end is allowed, so 09:00 to 09:00 passes; only a start after
            // the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<PortBlockOperationRshipRevision> result = new List<PortBlockOperationRshipRevision>();

            // No bound instance means no revisions, so an empty list is returned rather than null.
            if (wrapper.Instance == null)
            {
                return result;
            }

            // Revisions are wrapped in the order the instance query yields them, into a list
            // created fresh for this call.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
            {
                result.Add(new PortBlockOperationRshipRevision(session, element));
            }

            return result;
        }
        
    }
}
