/*
 * Extension methods that turn a live QueryCommandItem wrapper into QueryCommandItemRevision
 * wrappers, either for one revision point or for every revision in a time window. Both methods
 * check their arguments, ask the wrapped instance for revision records, keep only records whose
 * SubtypeName is the full QueryCommandItem type name, and wrap each kept record with the caller's
 * session. A record of another subtype is dropped rather than reported: the single lookup returns
 * null and the range lookup leaves it out.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    public static class QueryCommandItemRevisionExtension
    {
        public static QueryCommandItemRevision GetRevisionByRevisionPointId(
            this QueryCommandItem wrapper,
            RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Zero is the only value treated as "not set"; negative ids pass this check.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The lookup may return a record of a different subtype, and the check below turns
            // that case into a null result instead of a wrapper.
            var instance =
                wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (instance != null
                && instance.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem")
            {
                return new QueryCommandItemRevision(session, instance);
            }

            return null;
        }

        public static IList<QueryCommandItemRevision> GetRevisionsByRevisionTime(this QueryCommandItem wrapper,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal start and end times pass, so a zero-length window is accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            IList<QueryCommandItemRevision> wrappers = new List<QueryCommandItemRevision>();
            // A wrapper with no instance gives an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // The Where filter is lazy and runs once, while the loop below enumerates it.
            var instances =
                wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                    .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryCommandItemRevision(session, instance));
            }

            return wrappers;
        }
    }

}
