using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Provides extension methods for the ConnectorRelationship domain entity wrapper for its revisions.
    /// </summary>
    public static class ConnectorRelationshipRevisionExtension
    {
        /// <summary>
        /// Gets the connectorRelationship revision with the given revision point Id. Returns null if the revision point is not found.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="revisionPointId">The revision point Id the revision to be returned for.</param>
        /// <returns>Returns the found revision, or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the revisionPointId is 0.</exception>
        public static ConnectorRelationshipRevision GetRevisionByRevisionPointId(this ConnectorRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only zero counts as not set; negative ids are passed to the lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The lookup is not filtered by kind, so a revision of another element type may come
            // back and is dropped below.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The stored subtype must equal the full ConnectorRelationship type name exactly, with
            // matching case, so renaming or moving that class stops matches for versions saved
            // under the old name.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")
            {
                // The revision wrapper gets the caller's session for any further queries.
                return new ConnectorRelationshipRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets the connectorRelationship revisions between the given last revision and and revision time.
        /// </summary>
        /// <param name="wrapper">The domain entity wrapper the revisions are queried for.</param>
        /// <param name="session">The session for querying.</param>
        /// <param name="startRevisionTime">The earlier revision time. End of all revisions can be queried by using <see cref="DateTime.MinValue"/> for start date.</param>
        /// <param name="endRevisionTime">The later revision time.</param>
        /// <exception cref="ArgumentException">Thrown in the following cases: when the wrapper is null, when the session is null or the start date is bigger than end date.</exception>
        public static IList<ConnectorRelationshipRevision> GetRevisionsByRevisionTime(this ConnectorRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times pass; only a reversed range throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<ConnectorRelationshipRevision> revisions = new List<ConnectorRelationshipRevision>();
            // A missing underlying instance yields an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Only versions whose subtype is exactly ConnectorRelationship are kept, so the result
            // may be empty even when the entity changed in the range. Order follows the underlying
            // query.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
            {
                // Each kept version is wrapped with the caller's session.
                revisions.Add(new ConnectorRelationshipRevision(session, revision));
            }

            return revisions;
        }
    }
}
