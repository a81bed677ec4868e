using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    /// <summary>
    /// Provides extended methods for QueryInstanceSettings.
    /// </summary>
    public static class QueryInstanceSettingsRevisionExtension 
    {

        /// <summary>
        /// Gets the revision of the QueryInstanceSettingsRevision by revision point id
        /// </summary>
        /// <param name="wrapper">A valid Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings instance.</param>
        /// <param name="session">The RiaSession instance for which this operation should be executed.</param>
        /// <param name="revisionPointId">The id of revision point at which the matching element revision is to be obtained</param>
        /// <returns></returns>
        public static QueryInstanceSettingsRevision GetRevisionByRevisionPointId(this QueryInstanceSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is treated as "not set", so a revision point id of zero is never looked up.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // Unlike GetRevisionsByRevisionTime, this does not check wrapper.Instance for null
            // before calling through it.
            IDomainElementRevision domainElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The stored revision may belong to another subtype; only QueryInstanceSettings
            // revisions are wrapped, and anything else, or nothing found, gives null.
            if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings")
            {
                return new QueryInstanceSettingsRevision(session, domainElement);
            }
            return null;
        }

        /// <summary>
        /// Gets the revisions of the QueryInstanceSettingsRevision by a range of revision times
        /// </summary>
        /// <param name="wrapper">A valid Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings instance.</param>
        /// <param name="session">The RiaSession instance for which this operation should be executed.</param>
        /// <param name="startRevisionTime">The start of the range of revision times from which revisions are to be found.</param>
        /// <param name="endRevisionTime">The end of the range of revision times from which revisions are  to be found.</param>
        /// <returns></returns>
        public static IList<QueryInstanceSettingsRevision> GetRevisionsByRevisionTime(this QueryInstanceSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // An equal start and end is allowed; only a start later than the end is rejected.
            if (startRevisionTime.CompareTo(endRevisionTime) > 0)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            IList<QueryInstanceSettingsRevision> revisions = new List<QueryInstanceSettingsRevision>();
            // A wrapper without an instance has no history, so an empty list is returned instead
            // of throwing.
            if (wrapper.Instance == null)
                return revisions;
            IEnumerable<IDomainElementRevision> domainElements = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Revisions in the time range whose subtype is not QueryInstanceSettings are skipped
            // silently, so the result may be shorter than the stored history for the range.
            foreach (var revision in domainElements.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings"))
            {
                revisions.Add(new QueryInstanceSettingsRevision(session, revision));
            }
            return revisions;
        }
    }
}
