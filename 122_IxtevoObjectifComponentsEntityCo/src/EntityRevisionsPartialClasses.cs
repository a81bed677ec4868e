using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision lookups for DocumentTemplate. Each RiaSession overload unwraps the NHibernate
    /// session and delegates to its ISession counterpart.
    /// </summary>
    public static class DocumentTemplateRevisionExtension 
    {
        /// <summary>
        /// Returns DocumentTemplate revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentTemplateRevision GetRevisionByRevisionPointId(
            this DocumentTemplate entity, RiaSession session,
            long revisionPointId)
        {
            // This RiaSession overload does no null check of its own. A null session fails inside
            // GetNHibernateSession, and a null entity is caught only by the ISession overload it
            // forwards to.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns DocumentTemplate revisions modified between start and end date or empty list
        /// if none were found. Entity cannot be NULL and revisionTime cannot be higher than DateTime.Now.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)
        /// <returns></returns>
        public static ReadOnlyCollection<DocumentTemplateRevision> GetRevisionsByRevisionTime(
            this DocumentTemplate entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nhSession = session.GetNHibernateSession();

            // The live-entity time query is keyed by entity.Uuid, while the point-id and
            // last-revision queries below are keyed by entity.Id. A revision must carry both
            // values consistently for all overloads to agree. Range checks on the times are left
            // to RevisionQueryService in this overload.
            return RevisionQueryService.GetRevisionsByRevisionTime<DocumentTemplateRevision>(nhSession,
                "DocumentTemplateRevision", "DocumentTemplateRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns DocumentTemplate revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentTemplateRevision GetRevisionByRevisionPointId(
            this DocumentTemplate entity, ISession session,
            long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Looks up a single revision row by the entity's Id together with the revision point
            // id. The string arguments name the HQL entity and its properties, so renaming a
            // mapped property must be mirrored in these literals.
            return RevisionQueryService.GetRevisionByRevisionPointId<DocumentTemplateRevision>(session,
                "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns last revision of DocumentTemplate entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <returns></returns>
        public static DocumentTemplateRevision GetLastRevision(
            this DocumentTemplate entity, RiaSession session)
        {
            // Forwards to the ISession overload, which holds the entity null check. A null session
            // is not checked here.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns last revision of DocumentTemplate entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session </param>
        /// <returns></returns>
        public static DocumentTemplateRevision GetLastRevision(
            this DocumentTemplate entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Which row counts as "last" is decided by RevisionQueryService from the revision
            // point id property named here, not from revision time.
            return RevisionQueryService.GetLastRevision<DocumentTemplateRevision>(session,
                "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentTemplate entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateRevision> GetDeletedEntities(
            this DocumentTemplate entity, RiaSession session,
            Guid systemUuid)
        {
            // Only the session is checked. The entity is never dereferenced on this path, so a
            // null entity is accepted, and the lookup is driven only by the revision type name and
            // systemUuid.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point id of 0 means the search starts from the beginning of the
            // history.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// The ISession counterpart of the overload above, with the same default start point of 0.
        /// It does no null checks at all.
        /// </summary>
        public static IEnumerable<DocumentTemplateRevision> GetDeletedEntities(
            this DocumentTemplate entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Returns last deleted revision of DocumentTemplate entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateRevision> GetDeletedEntities(
            this DocumentTemplate entity, RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unwraps the RiaSession here, so that the call resolves to the ISession overload and
            // does not recurse into this one.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentTemplate entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateRevision> GetDeletedEntities(
            this DocumentTemplate entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            // The query takes no entity Id or Uuid, so the result is not limited to this entity.
            // Any DocumentTemplateRevision matching the start point and systemUuid may be
            // returned. The result may hold several revisions despite the summary's wording.
            return RevisionQueryService.GetDeletedEntities<DocumentTemplateRevision>(session,
                "DocumentTemplateRevision", "DocumentTemplateRevisionPointId",
                startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns the not deleted revisions of the entity of the given DocumentTemplate revision
        /// modified between start and end date, or empty list if none were found.
        /// </summary>
        /// <param name="entity"> Revision instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)</param>
        /// <returns></returns>
        public static ReadOnlyCollection<DocumentTemplateRevision> GetRevisionsByRevisionTime(
            this DocumentTemplateRevision entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Unlike the live-entity overloads, this one validates the time range itself. It
            // throws ArgumentException for every bad argument, including a null entity or session,
            // so callers that catch ArgumentNullException will not see these.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed and select only revision points stamped at
            // exactly that instant. For example, start 10:00 and end 09:59 throws, while start
            // 10:00 and end 10:00 does not.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // SqlDateTime.MinValue is 1 January 1753, the earliest value an SQL Server datetime
            // column holds. Any start before that, including default(DateTime), is rejected here
            // rather than passed to the database. The end time gets no such check, because it is
            // never smaller than the start once the previous check has passed.
            if (startRevisionTime < SqlDateTime.MinValue.Value)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // Only this overload builds its own query, and its `entity` is a revision, not the
            // live entity. It matches every revision row sharing that revision's Uuid, so it spans
            // the entity's whole history and not just the one row passed in. The time bounds are
            // inclusive on both ends, so a revision point stamped exactly at startRevisionTime or
            // endRevisionTime is included.
            string query = "from DocumentTemplateRevision as rev " + Environment.NewLine
                + "where rev.Uuid = :entityUuid and " + Environment.NewLine
                + "      rev.DocumentTemplateRevisionPointId in (" + Environment.NewLine
                + "          select rp.Id" + Environment.NewLine
                + "          from RevisionPoint as rp" + Environment.NewLine
                + "          where (rp.Time >= :startTime and" + Environment.NewLine
                + "                 rp.Time <= :endTime))" + Environment.NewLine
                + "order by rev.DocumentTemplateRevisionPointId";

            // Results come back ordered by revision point id, not by time, and that order survives
            // the filter below. Callers that assume chronological order depend on revision point
            // ids rising with time.
            IList<DocumentTemplateRevision> revisions = session.GetNHibernateSession()
                .CreateQuery(query)
                .SetParameter<Guid>("entityUuid", entity.Uuid)
                .SetParameter<DateTime>("startTime", startRevisionTime)
                .SetParameter<DateTime>("endTime", endRevisionTime)
                .List<DocumentTemplateRevision>();

            // Deleted revisions are dropped here in memory, after the query has returned all
            // matching rows. An entity whose only revisions in the range are deletions therefore
            // yields an empty collection, not null.
            return new ReadOnlyCollection<DocumentTemplateRevision>(
                revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }

    /// <summary>
    /// Revision lookups for BinaryFile, mirroring the DocumentTemplate helpers but without the
    /// overload that starts from a revision.
    /// </summary>
    public static class BinaryFileRevisionExtension 
    {
        /// <summary>
        /// Returns BinaryFile revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static BinaryFileRevision GetRevisionByRevisionPointId(
            this BinaryFile entity, RiaSession session,
            long revisionPointId)
        {
            // This overload does no null check of its own. A null session fails inside
            // GetNHibernateSession.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns BinaryFile revisions modified between start and end date or empty list
        /// if none were found. Entity cannot be NULL and revisionTime cannot be higher than DateTime.Now.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)
        /// <returns></returns>
        public static ReadOnlyCollection<BinaryFileRevision> GetRevisionsByRevisionTime(
            this BinaryFile entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nhSession = session.GetNHibernateSession();

            // Keyed by entity.Uuid, whereas the point-id and last-revision lookups use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<BinaryFileRevision>(nhSession,
                "BinaryFileRevision", "BinaryFileRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns BinaryFile revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static BinaryFileRevision GetRevisionByRevisionPointId(
            this BinaryFile entity, ISession session,
            long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<BinaryFileRevision>(session,
                "BinaryFileRevision", "BinaryFileId", "BinaryFileRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns last revision of BinaryFile entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <returns></returns>
        public static BinaryFileRevision GetLastRevision(
            this BinaryFile entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns last revision of BinaryFile entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session </param>
        /// <returns></returns>
        public static BinaryFileRevision GetLastRevision(
            this BinaryFile entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<BinaryFileRevision>(session,
                "BinaryFileRevision", "BinaryFileId", "BinaryFileRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Returns last deleted revision of BinaryFile entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<BinaryFileRevision> GetDeletedEntities(
            this BinaryFile entity, RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        public static IEnumerable<BinaryFileRevision> GetDeletedEntities(
            this BinaryFile entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Returns last deleted revision of BinaryFile entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<BinaryFileRevision> GetDeletedEntities(
            this BinaryFile entity, RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns last deleted revision of BinaryFile entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<BinaryFileRevision> GetDeletedEntities(
            this BinaryFile entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            // Not filtered by entity, so revisions of any BinaryFile matching the start point and
            // systemUuid may be returned.
            return RevisionQueryService.GetDeletedEntities<BinaryFileRevision>(session,
                "BinaryFileRevision", "BinaryFileRevisionPointId",
                startRevisionPointId, systemUuid);
        }
    }

    /// <summary>
    /// Revision lookups for DocumentComposition, following the same delegation pattern.
    /// </summary>
    public static class DocumentCompositionRevisionExtension 
    {
        /// <summary>
        /// Returns DocumentComposition revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentCompositionRevision GetRevisionByRevisionPointId(
            this DocumentComposition entity, RiaSession session,
            long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns DocumentComposition revisions modified between start and end date or empty list
        /// if none were found. Entity cannot be NULL and revisionTime cannot be higher than DateTime.Now.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)
        /// <returns></returns>
        public static ReadOnlyCollection<DocumentCompositionRevision> GetRevisionsByRevisionTime(
            this DocumentComposition entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nhSession = session.GetNHibernateSession();

            // Keyed by entity.Uuid, whereas the point-id and last-revision lookups use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<DocumentCompositionRevision>(nhSession,
                "DocumentCompositionRevision", "DocumentCompositionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns DocumentComposition revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentCompositionRevision GetRevisionByRevisionPointId(
            this DocumentComposition entity, ISession session,
            long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<DocumentCompositionRevision>(session,
                "DocumentCompositionRevision", "DocumentCompositionId", "DocumentCompositionRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns last revision of DocumentComposition entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <returns></returns>
        public static DocumentCompositionRevision GetLastRevision(
            this DocumentComposition entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns last revision of DocumentComposition entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session </param>
        /// <returns></returns>
        public static DocumentCompositionRevision GetLastRevision(
            this DocumentComposition entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<DocumentCompositionRevision>(session,
                "DocumentCompositionRevision", "DocumentCompositionId", "DocumentCompositionRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentCompositionRevision> GetDeletedEntities(
            this DocumentComposition entity, RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        public static IEnumerable<DocumentCompositionRevision> GetDeletedEntities(
            this DocumentComposition entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Returns last deleted revision of DocumentComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentCompositionRevision> GetDeletedEntities(
            this DocumentComposition entity, RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentCompositionRevision> GetDeletedEntities(
            this DocumentComposition entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            // Not filtered by entity, so any matching DocumentCompositionRevision may be returned.
            return RevisionQueryService.GetDeletedEntities<DocumentCompositionRevision>(session,
                "DocumentCompositionRevision", "DocumentCompositionRevisionPointId",
                startRevisionPointId, systemUuid);
        }
    }

    /// <summary>
    /// Revision lookups for DocumentTemplateComposition, following the same delegation pattern.
    /// </summary>
    public static class DocumentTemplateCompositionRevisionExtension 
    {
        /// <summary>
        /// Returns DocumentTemplateComposition revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentTemplateCompositionRevision GetRevisionByRevisionPointId(
            this DocumentTemplateComposition entity, RiaSession session,
            long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns DocumentTemplateComposition revisions modified between start and end date or empty list
        /// if none were found. Entity cannot be NULL and revisionTime cannot be higher than DateTime.Now.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)
        /// <returns></returns>
        public static ReadOnlyCollection<DocumentTemplateCompositionRevision> GetRevisionsByRevisionTime(
            this DocumentTemplateComposition entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nhSession = session.GetNHibernateSession();

            // Keyed by entity.Uuid, whereas the point-id and last-revision lookups use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<DocumentTemplateCompositionRevision>(nhSession,
                "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns DocumentTemplateComposition revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static DocumentTemplateCompositionRevision GetRevisionByRevisionPointId(
            this DocumentTemplateComposition entity, ISession session,
            long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<DocumentTemplateCompositionRevision>(session,
                "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns last revision of DocumentTemplateComposition entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <returns></returns>
        public static DocumentTemplateCompositionRevision GetLastRevision(
            this DocumentTemplateComposition entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns last revision of DocumentTemplateComposition entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session </param>
        /// <returns></returns>
        public static DocumentTemplateCompositionRevision GetLastRevision(
            this DocumentTemplateComposition entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<DocumentTemplateCompositionRevision>(session,
                "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionId", "DocumentTemplateCompositionRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentTemplateComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateCompositionRevision> GetDeletedEntities(
            this DocumentTemplateComposition entity, RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        public static IEnumerable<DocumentTemplateCompositionRevision> GetDeletedEntities(
            this DocumentTemplateComposition entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Returns last deleted revision of DocumentTemplateComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateCompositionRevision> GetDeletedEntities(
            this DocumentTemplateComposition entity, RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns last deleted revision of DocumentTemplateComposition entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<DocumentTemplateCompositionRevision> GetDeletedEntities(
            this DocumentTemplateComposition entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            // Not filtered by entity, so any matching DocumentTemplateCompositionRevision may be
            // returned.
            return RevisionQueryService.GetDeletedEntities<DocumentTemplateCompositionRevision>(session,
                "DocumentTemplateCompositionRevision", "DocumentTemplateCompositionRevisionPointId",
                startRevisionPointId, systemUuid);
        }
    }

    /// <summary>
    /// Revision lookups for SoftwareProduct, following the same delegation pattern.
    /// </summary>
    public static class SoftwareProductRevisionExtension 
    {
        /// <summary>
        /// Returns SoftwareProduct revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static SoftwareProductRevision GetRevisionByRevisionPointId(
            this SoftwareProduct entity, RiaSession session,
            long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns SoftwareProduct revisions modified between start and end date or empty list
        /// if none were found. Entity cannot be NULL and revisionTime cannot be higher than DateTime.Now.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionTime"> Start revision time. (smaller or equal than endTime)</param>
        /// <param name="endRevisionTime"> End revision time. (bigger or equal than startRevisionTime)
        /// <returns></returns>
        public static ReadOnlyCollection<SoftwareProductRevision> GetRevisionsByRevisionTime(
            this SoftwareProduct entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nhSession = session.GetNHibernateSession();

            // Keyed by entity.Uuid, whereas the point-id and last-revision lookups use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<SoftwareProductRevision>(nhSession,
                "SoftwareProductRevision", "SoftwareProductRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns SoftwareProduct revision by revision point id or null
        /// if not found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="revisionPointId"> Revision point id. </param>
        /// <returns></returns>
        public static SoftwareProductRevision GetRevisionByRevisionPointId(
            this SoftwareProduct entity, ISession session,
            long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<SoftwareProductRevision>(session,
                "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns last revision of SoftwareProduct entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <returns></returns>
        public static SoftwareProductRevision GetLastRevision(
            this SoftwareProduct entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns last revision of SoftwareProduct entity or null
        /// if no revisions were found. Entity cannot be NULL.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session </param>
        /// <returns></returns>
        public static SoftwareProductRevision GetLastRevision(
            this SoftwareProduct entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<SoftwareProductRevision>(session,
                "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Returns last deleted revision of SoftwareProduct entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<SoftwareProductRevision> GetDeletedEntities(
            this SoftwareProduct entity, RiaSession session,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        public static IEnumerable<SoftwareProductRevision> GetDeletedEntities(
            this SoftwareProduct entity, ISession session,
            Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }


        /// <summary>
        /// Returns last deleted revision of SoftwareProduct entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> RiaFramework session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<SoftwareProductRevision> GetDeletedEntities(
            this SoftwareProduct entity, RiaSession session,
            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns last deleted revision of SoftwareProduct entity or empty
        /// enumeration if not found.
        /// </summary>
        /// <param name="entity"> System entity instance. </param>
        /// <param name="session"> NHibernate Session. </param>
        /// <param name="startRevisionPointId"> Start revision point id.</param>
        /// <param name="systemUuid"> UUid of the system user. </param>
        /// <returns></returns>
        public static IEnumerable<SoftwareProductRevision> GetDeletedEntities(
            this SoftwareProduct entity, ISession session,
            long startRevisionPointId, Guid systemUuid)
        {
            // Not filtered by entity, so any matching SoftwareProductRevision may be returned.
            return RevisionQueryService.GetDeletedEntities<SoftwareProductRevision>(session,
                "SoftwareProductRevision", "SoftwareProductRevisionPointId",
                startRevisionPointId, systemUuid);
        }
    }
}
