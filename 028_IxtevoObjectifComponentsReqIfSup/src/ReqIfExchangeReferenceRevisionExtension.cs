/*
 * Extension methods that fetch revisions of the instance behind a ReqIfExchangeReference wrapper
 * and return them as ReqIfExchangeReferenceRevision objects. Both methods check their arguments
 * and ask wrapper.Instance for raw revisions. They keep only revisions whose SubtypeName equals
 * the full ReqIfExchangeReference wrapper type name, then wrap each one with the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    public static class ReqIfExchangeReferenceRevisionExtension
    {
        /// <summary>
        /// Returns a <see cref="ReqIfExchangeReference"/> Revision that fulfills the particular RevisionPointId.
        /// </summary>
        public static ReqIfExchangeReferenceRevision GetRevisionByRevisionPointId(
            this ReqIfSupportEntityWrappers.ReqIfExchangeReference wrapper, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero counts as "not set", so a revision point id of 0 throws instead of being
            // queried.
            if (revisionPointId == default(long))
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision whose subtype is not ReqIfExchangeReference gives null, as a missing
            // revision does, so callers never get a wrapper around the wrong kind of element.
            return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference")
                ? new ReqIfExchangeReferenceRevision(session, result)
                : null;
        }

        /// <summary>
        /// Returns multiple <see cref="ReqIfExchangeReference"/> revisions that fulfills the particular time period.
        /// </summary>
        public static IList<ReqIfExchangeReferenceRevision> GetRevisionsByRevisionTime(this ReqIfSupportEntityWrappers.ReqIfExchangeReference wrapper, RiaFramework.RiaServices.RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times pass this check, which allows a query over a single
            // instant.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ReqIfExchangeReferenceRevision> result = new List<ReqIfExchangeReferenceRevision>();
            // When Instance is null, this method returns an empty list instead of querying.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // The subtype filter runs lazily, while the foreach enumerates it, and compares the
            // full type name exactly, so a revision of any other subtype is skipped.
            var ls = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference");
            foreach (var el in ls)
            {
                result.Add(new ReqIfExchangeReferenceRevision(session, el));
            }
            return result;
        }
    }
}
