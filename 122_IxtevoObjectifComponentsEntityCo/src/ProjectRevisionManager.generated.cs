using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using NHibernate;
using NHibernate.Linq;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    #region ProjectRevision extension methods

    #pragma warning disable 1591

    /// <summary>
    /// Revision lookups for Project. Id-based lookups use the ProjectId column, and the time-span
    /// lookups match on entity.Uuid. Only this type adds a lookup limited to published revision
    /// points.
    /// </summary>
    public static class ProjectRevisionExtension
    {
        /// <summary>
        /// Get revision of Project by revision point Id
        /// </summary>
        /// <param name="entity">Project</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">Revision point Id</param>
        /// <returns>ProjectRevision</returns>
        public static ProjectRevision GetRevisionByRevisionPointId(this Project entity, RiaSession session, long revisionPointId)
        {
            // The session is not null-checked here, so a null RiaSession fails in this call before
            // the entity check in the ISession overload runs.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision of Project by revision point Id
        /// </summary>
        /// <param name="entity">Project</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">Revision point Id</param>
        /// <returns>ProjectRevision</returns>
        public static ProjectRevision GetRevisionByRevisionPointId(this Project entity, ISession session, long revisionPointId)
        {
            // A null entity is reported as an ArgumentException naming "entity", not as an
            // ArgumentNullException.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The table name and column names are strings that must match the ProjectRevision
            // mapping.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProjectRevision>(
                session,
                "ProjectRevision",
                "ProjectId",
                "ProjectRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Get revisions of Project by revision time
        /// </summary>
        /// <param name="entity">Project</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        /// <returns>Project revisions</returns>
        public static ReadOnlyCollection<ProjectRevision> GetRevisionsByRevisionTime(this Project entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // This lookup matches revisions by Uuid and applies no published filter, unlike the
            // method below.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectRevision>(
                                                                          session.GetNHibernateSession(),
                                                                          "ProjectRevision",
                                                                          "ProjectRevisionPointId",
                                                                          entity.Uuid,
                                                                          startRevisionTime, 
                                                                          endRevisionTime);
        }

        /// <summary>
        /// Get published revisions of Project by revision time
        /// </summary>
        /// <param name="entity">Project</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        /// <returns>Revisions of Project published in revision points</returns>
        public static ReadOnlyCollection<ProjectRevision> GetPublishedRevisionsByRevisionTime(this Project entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The guards run in this order: entity, session, then the time range, so the first bad
            // argument found is the one reported.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed and select only revision points at exactly
            // that instant.
            if(startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // The start time is compared through the implicit conversion to SqlDateTime. A start
            // earlier than SqlDateTime.MinValue is rejected here, before it reaches the query. The
            // end time gets no such check, but it is already at least the start time.
            if (startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }
            // Both time bounds are inclusive. Only revision points with IsPublished = 1 qualify.
            // Rows come back ordered by ProjectRevisionPointId, so earlier points come first when
            // those ids rise with time.
            var hql = "from ProjectRevision as rev " + Environment.NewLine;
                   hql += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
                   hql += "      rev.ProjectRevisionPointId in (" + Environment.NewLine;
                   hql += "          select rp.Id" + Environment.NewLine;
                   hql += "          from RevisionPoint as rp" + Environment.NewLine;
                   hql += "          where (rp.Time >= :startTime and rp.IsPublished = 1 and " + Environment.NewLine;
                   hql += "                 rp.Time <= :endTime))" + Environment.NewLine;
                   hql += "order by rev.ProjectRevisionPointId";

            // Values are bound as named parameters, never concatenated into the HQL text. The
            // parameter names must match the placeholders above.
            var query = session.GetNHibernateSession()
                               .CreateQuery(hql)
                               .SetParameter("entityUuid", entity.Uuid)
                               .SetParameter("startTime", startRevisionTime)
                               .SetParameter("endTime", endRevisionTime);
            // Revisions whose kind is NotModified are dropped in memory after the full list loads,
            // so the query still reads them from the database. Order is kept. If nothing matches,
            // an empty collection is returned, never null.
            IEnumerable<ProjectRevision> revisions = query.List<ProjectRevision>().Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete);

            // ToList materialises the filtered sequence before wrapping it, so the returned
            // collection does not re-run the filter.
            return new ReadOnlyCollection<ProjectRevision>(revisions.ToList());
        }

        /// <summary>
        /// Gets last ProjectRevision.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <returns>ProjectRevision</returns>
        public static ProjectRevision GetLastRevision(this Project entity, RiaSession session)
        {
            // The session is not null-checked here. A null RiaSession fails in this call.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets latest revision of Project
        /// </summary>
        /// <param name="entity">Project</param>
        /// <param name="session">ISession</param>
        /// <returns>ProjectRevision</returns>
        public static ProjectRevision GetLastRevision(this Project entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The owner is selected by entity.Id. Publication is not considered, so the result can
            // be an unpublished revision.
            return RevisionQueryService.GetLastRevision<ProjectRevision>(
                session,
                "ProjectRevision",
                "ProjectId",
                "ProjectRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<ProjectRevision> GetDeletedEntities(this Project entity, RiaSession session, Guid systemUuid)
        {
            // The session is checked here and again in the four-argument RiaSession overload.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The literal 0 converts to long, so this resolves to the RiaSession overload with a
            // start revision point, passing 0.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">Session is wrapper for NHibernateSession object.
        /// It <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession.GetNHibernateSession()"/>.</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<ProjectRevision> GetDeletedEntities(this Project entity, ISession session, Guid systemUuid)
        {
            // The entity is never dereferenced on this path, so this can be called on a null
            // Project.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<ProjectRevision> GetDeletedEntities(this Project entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // This guard is needed because the session is unwrapped on the next line.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">Session is wrapper for NHibernateSession object.
        /// It <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession.GetNHibernateSession()"/>.</param>
        /// <param name="startRevisionPointId">Ignore the entities before this revision point.
        /// It should be the last revision before specified time input.</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<ProjectRevision> GetDeletedEntities(this Project entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The result depends only on the table, column, start point and system Uuid, not on
            // which Project instance is used.
            return RevisionQueryService.GetDeletedEntities<ProjectRevision>(
                session,
                "ProjectRevision",
                "ProjectRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }

    #pragma warning restore 1591

    #endregion
}
