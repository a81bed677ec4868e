namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using Services;

    /// <summary>
    /// Revision specific extensions for <see cref="ModelActivity"/> entities.
    /// </summary>
    public static class ModelActivityRevisionExtension
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the revision for the given revision point from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision point id.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/>.
        /// </returns>
        public static ModelActivityRevision GetRevisionByRevisionPointId(
            this ModelActivity entity,
            RiaSession session,
            long revisionPointId)
        {
            // No null check is made here on the entity or the session; a null entity is rejected
            // by the ISession overload this forwards to, while a null session fails when its
            // NHibernate session is read.
            ISession nSession = session.GetNHibernateSession();
            // The revision is looked up by the entity's Id, not its Uuid, so this overload and the
            // time span lookup below key on different columns.
            return GetRevisionByRevisionPointId(entity, nSession, revisionPointId);
        }

        /// <summary>
        /// Gets the revision instances for from this entity by given time span.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time.
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instances.
        /// </returns>
        public static ReadOnlyCollection<ModelActivityRevision> GetRevisionsByRevisionTime(
            this ModelActivity entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // ArgumentException is thrown rather than ArgumentNullException, so callers catching
            // the null variant will not see this.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unlike the ModelActivityRevision overload further down, this path does not check
            // that start is before end or above the SQL minimum date; any such check is left to
            // RevisionQueryService.
            ISession nHibernateSession = session.GetNHibernateSession();
            // The time span lookup keys on Uuid, not Id, so every revision row sharing the
            // entity's Uuid is a candidate.
            return RevisionQueryService.GetRevisionsByRevisionTime<ModelActivityRevision>(
                nHibernateSession,
                "ModelActivityRevision",
                "ModelActivityRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the revision for the given revision point from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision point id.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static ModelActivityRevision GetRevisionByRevisionPointId(
            this ModelActivity entity,
            ISession session,
            long revisionPointId)
        {
            // Only the entity is checked; a null session is passed straight to
            // RevisionQueryService.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The string arguments are the HQL entity name, the owning id property and the
            // revision point property, and they must match the mapped names exactly, since a typo
            // only fails when the query runs.
            return RevisionQueryService.GetRevisionByRevisionPointId<ModelActivityRevision>(
                session,
                "ModelActivityRevision",
                "ModelActivityId",
                "ModelActivityRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the revision latest Revision from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static ModelActivityRevision GetLastRevision(this ModelActivity entity, RiaSession session)
        {
            // No entity or session check here; the entity is checked by the ISession overload, and
            // a null session fails on this line.
            ISession nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Gets the revision latest Revision from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static ModelActivityRevision GetLastRevision(this ModelActivity entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Same names as the lookup by revision point, minus the point id, so that "last" is
            // decided inside RevisionQueryService.
            return RevisionQueryService.GetLastRevision<ModelActivityRevision>(
                session,
                "ModelActivityRevision",
                "ModelActivityId",
                "ModelActivityRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the deleted entities from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ModelActivityRevision> GetDeletedEntities(
            this ModelActivity entity,
            RiaSession session,
            Guid systemUuid)
        {
            // The entity is never read on this path, so a null entity passes through to the query
            // without error.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start point of 0 is passed so the search starts from the earliest revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets the deleted entities from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ModelActivityRevision> GetDeletedEntities(
            this ModelActivity entity,
            ISession session,
            Guid systemUuid)
        {
            // No session check here, unlike the RiaSession overloads; a null ISession goes
            // straight to RevisionQueryService.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// The get deleted entities.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start revision point id.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ModelActivityRevision> GetDeletedEntities(
            this ModelActivity entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is only the extension target; the result depends on the session, the
            // start point and the system uuid alone.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The get deleted entities.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start revision point id.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ModelActivityRevision> GetDeletedEntities(
            this ModelActivity entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // The query has no owning id, so the result is all deleted ModelActivityRevision
            // records for the system, not only those of this entity.
            return RevisionQueryService.GetDeletedEntities<ModelActivityRevision>(
                session,
                "ModelActivityRevision",
                "ModelActivityRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        /// <summary>
        /// Gets the revisions for from this entity by given time span.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time.
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time.
        /// </param>
        /// <returns>
        /// The <see cref="ModelActivityRevision"/> instance.
        /// </returns>
        public static ReadOnlyCollection<ModelActivityRevision> GetRevisionsByRevisionTime(
            this ModelActivityRevision entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // This overload extends a ModelActivityRevision rather than a ModelActivity, so it
            // returns the sibling revisions that share the revision's Uuid.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // An equal start and end is allowed, giving a span that holds a single instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // SqlDateTime.MinValue is the smallest date a SQL Server datetime column holds; an
            // earlier DateTime such as DateTime.MinValue would fail when passed as a parameter, so
            // it is rejected here first.
            if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException(
                    "Start revision time can't be smaller than min value of SQLDateTime.",
                    "startRevisionTime");
            }

            // Both time bounds are inclusive, and rows are ordered by revision point id, so the
            // list follows save order only if those ids rise with time.
            const string Hql = "from ModelActivityRevision as rev " + "\r\n" +
                               "where rev.Uuid = :entityUuid and " + "\r\n" +
                               "      rev.ModelActivityRevisionPointId in (" + "\r\n" +
                               "          select rp.Id" + "\r\n" +
                               "          from RevisionPoint as rp" + "\r\n" +
                               "          where (rp.Time >= :startTime and" + "\r\n" +
                               "                 rp.Time <= :endTime))" + "\r\n" +
                               "order by rev.ModelActivityRevisionPointId";

            // The whole matching list is loaded before the deleted rows are dropped, so the
            // deletion filter runs in memory, not in the database.
            var revision =
                session.GetNHibernateSession().CreateQuery(Hql)
                       .SetParameter("entityUuid", entity.Uuid)
                       .SetParameter("startTime", startRevisionTime)
                       .SetParameter("endTime", endRevisionTime)
                       .List<ModelActivityRevision>();

            // Deleted revisions are removed after the query, so an empty collection can mean
            // either no saves in the span or only deletions.
            return new ReadOnlyCollection<ModelActivityRevision>(
                revision.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }

        #endregion
    }
}
