using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that fetch stored revisions of an IActor. Each RiaSession overload unwraps
    /// its NHibernate session and forwards to the ISession overload, so each query is written once
    /// per kind of lookup.
    /// </summary>
    public static class IActorRevisionExtension
    {
        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IActorRevision GetRevisionByRevisionPointId(this IActor entity, RiaSession session, long revisionPointId)
        {
            // Session is dereferenced here before any check, so a null RiaSession fails here
            // rather than with the ArgumentException used by the other overloads.
            var nSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nSession, revisionPointId);
        }

        /// <summary>
        /// Returns list of all revisions for the given entity (based on uuid) between a time slot (inclusive).
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start time of time slot.</param>
        /// <param name="endRevisionTime">End time of time slot.</param>
        /// <returns>Readonly collection of all revisions of entity in time slot.</returns>
        public static ReadOnlyCollection<IActorRevision> GetRevisionsByRevisionTime(this IActor entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Checked before the session is unwrapped, so a null entity is reported as an argument
            // error rather than failing later when Uuid is read.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The match is on Uuid, not Id, so the lookup follows the element by its stable
            // identity. The strings name the mapped revision entity and its revision point
            // property and must match the mapping exactly.
            return RevisionQueryService.GetRevisionsByRevisionTime<IActorRevision>(session.GetNHibernateSession(), "IActorRevision", "IActorRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IActorRevision GetRevisionByRevisionPointId(this IActor entity, ISession session, long revisionPointId)
        {
            // Only the entity is checked here. The session is passed straight to the query
            // service.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The match is on the entity's Id within one revision point, unlike the time range
            // lookup, which matches on Uuid. The two string names must match the mapped revision
            // entity and its properties.
            return RevisionQueryService.GetRevisionByRevisionPointId<IActorRevision>(session, "IActorRevision", "IActorId", "IActorRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IActorRevision GetLastRevision(this IActor entity, RiaSession session)
        {
            // Same pattern as GetRevisionByRevisionPointId: unwrap the session, then forward.
            var nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IActorRevision GetLastRevision(this IActor entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "Latest" is decided by the revision point id named in the last argument, not by
            // time.
            return RevisionQueryService.GetLastRevision<IActorRevision>(session, "IActorRevision", "IActorId", "IActorRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IActorRevision> GetDeletedEntities(this IActor entity, RiaSession session, Guid systemUuid)
        {
            // Checked here because the forwarded call unwraps the session, and a null would
            // otherwise fail there without naming the argument.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Passing 0 as the start revision point id makes this the "all deleted revisions" form
            // of the call. The literal resolves to the long overload that takes a RiaSession.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of the deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IActorRevision> GetDeletedEntities(this IActor entity, ISession session, Guid systemUuid)
        {
            // Same as the RiaSession form: 0 as the start revision point id.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities since a specified revisionpoint.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionPointId">Starting revisionpoint id.</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IActorRevision> GetDeletedEntities(this IActor entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities since a specified revisionpoint.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="startRevisionPointId">Starting revisionpoint id.</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IActorRevision> GetDeletedEntities(this IActor entity, ISession session,  long startRevisionPointId, Guid systemUuid)
        {
            // The query is scoped by systemUuid and the start revision point only. The entity
            // argument is not part of the query, so any instance, or null, gives the same result.
            return RevisionQueryService.GetDeletedEntities<IActorRevision>(session, "IActorRevision", "IActorRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Same lookup as the IActor overload, but written inline in HQL for a revision object. It
        /// matches every revision that shares this revision's Uuid, not just this one.
        /// </summary>
        public static ReadOnlyCollection<IActorRevision> GetRevisionsByRevisionTime(this IActorRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // An inverted range is rejected up front instead of silently returning an empty list.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // SQL Server datetime cannot hold dates before SqlDateTime.MinValue (1753-01-01).
            // Passing DateTime.MinValue as an "open" start would fail when the parameter is sent,
            // so callers must clamp to SqlDateTime.MinValue themselves.
            if (startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // Both bounds are inclusive. A revision whose revision point time equals startTime or
            // endTime is included. Results are ordered by revision point id, which the caller
            // receives as chronological save order.
            string query = "from IActorRevision as rev " + System.Environment.NewLine +
                           "where rev.Uuid = :entityUuid and " + System.Environment.NewLine +
                           "      rev.IActorRevisionPointId in (" + System.Environment.NewLine +
                           "          select rp.Id" + System.Environment.NewLine +
                           "          from RevisionPoint as rp" + System.Environment.NewLine +
                           "          where (rp.Time >= :startTime and" + System.Environment.NewLine +
                           "                 rp.Time <= :endTime))" + System.Environment.NewLine +
                           "order by rev.IActorRevisionPointId";


            var revs = session.GetNHibernateSession().CreateQuery(query)
                                       .SetParameter<Guid>("entityUuid", entity.Uuid)
                                       .SetParameter<DateTime>("startTime", startRevisionTime)
                                       .SetParameter<DateTime>("endTime", endRevisionTime)
                                       .List<IActorRevision>();

            // Deleted revisions are dropped in memory after loading, not in the query. The count
            // therefore reflects only non-deleted revisions. The ToList copy means the returned
            // collection does not change if the query result list does.
            return new ReadOnlyCollection<IActorRevision>(revs.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
