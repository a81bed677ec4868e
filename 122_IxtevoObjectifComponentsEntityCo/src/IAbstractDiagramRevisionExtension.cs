/*
 * Extension methods on IAbstractDiagram, plus one on IAbstractDiagramRevision, that read revision
 * records. Most lookups hand RevisionQueryService the revision entity name and the names of its id
 * and revision point properties as strings, and the service builds the query. Each RiaSession
 * overload either unwraps the NHibernate session with GetNHibernateSession and forwards to the
 * matching ISession overload, or forwards to another RiaSession overload that does. The
 * deleted-entity overloads without a start id pass 0. The last method builds its own HQL and drops
 * revisions of kind Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class IAbstractDiagramRevisionExtension
    {
        

        /// <summary>
        /// Forwards to the ISession overload, which does the entity null check and the lookup.
        /// </summary>
        public static IAbstractDiagramRevision GetRevisionByRevisionPointId(this IAbstractDiagram entity, RiaSession session, long revisionPointId)
        {
            return GetRevisionByRevisionPointId(entity, session.GetNHibernateSession(), revisionPointId);
        }

        /// <summary>
        /// Keys the lookup on entity.Uuid, while the revision-point and last-revision lookups key
        /// on entity.Id.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramRevision> GetRevisionsByRevisionTime(
         this IAbstractDiagram entity, RiaSession session,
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

            // The second string is the revision property that holds the revision point id, so the
            // service can join each revision to its revision point time.
            return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramRevision>(session.GetNHibernateSession(),
                "IAbstractDiagramRevision",
                "IAbstractDiagramRevisionPointId", entity.Uuid,
                startRevisionTime, endRevisionTime);
        }


		public static IAbstractDiagramRevision GetRevisionByRevisionPointId(this IAbstractDiagram entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The third and fourth strings name the properties compared against entity.Id and
            // revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramRevision>
				       (session, "IAbstractDiagramRevision", "IAbstractDiagramId", "IAbstractDiagramRevisionPointId",
                        entity.Id, revisionPointId);
        }

        public static IAbstractDiagramRevision GetLastRevision(this IAbstractDiagram entity, RiaSession session)
        {
            return GetLastRevision(entity, session.GetNHibernateSession());
        }

        public static IAbstractDiagramRevision GetLastRevision(this IAbstractDiagram entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Same property names as the point-id lookup but with no point id; choosing the latest
            // revision is left to the service.
            return RevisionQueryService.GetLastRevision<IAbstractDiagramRevision>(session,
				       "IAbstractDiagramRevision", "IAbstractDiagramId", "IAbstractDiagramRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all me deleted entities of type "IAbstractDiagramRevision" from the entire history.
        /// </summary>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IAbstractDiagramRevision> GetDeletedEntities(this IAbstractDiagram entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start id of 0 covers the entire history, as the summary states. This call reaches
            // the RiaSession overload with a start id, which unwraps the session.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Get all me deleted entities of type "IAbstractDiagramRevision" from the entire history.
        /// </summary>
        /// <param name="session">The current NHibernate session.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IAbstractDiagramRevision> GetDeletedEntities(this IAbstractDiagram entity, ISession session, Guid systemUuid)
        {
            // Same default of 0, passed to the ISession overload with a start id.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Get all deleted entities of type "IAbstractDiagramRevision" starting from a revision point id.
        /// </summary>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="startRevisionPointId">The first revision point id to be considered.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IAbstractDiagramRevision> GetDeletedEntities(this IAbstractDiagram entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get all deleted entities of type "IAbstractDiagramRevision" starting from a revision point id.
        /// </summary>
        /// <param name="session">The current NHibernate session.</param>
        /// <param name="startRevisionPointId">The first revision point id to be considered.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IAbstractDiagramRevision> GetDeletedEntities(this IAbstractDiagram entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the start id and systemUuid reach the service, so the result does not depend on
            // which diagram the method is called on.
            return RevisionQueryService.GetDeletedEntities<IAbstractDiagramRevision>(session, "IAbstractDiagramRevision", "IAbstractDiagramRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Starts from a revision rather than a diagram and returns every revision sharing its Uuid
        /// whose revision point time falls in the range.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramRevision> GetRevisionsByRevisionTime(
      this IAbstractDiagramRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times pass this check and select only revision points at exactly
            // that time.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // SQL datetime columns cannot hold values below SqlDateTime.MinValue, so
            // default(DateTime) is rejected here. Only the start time is checked against this
            // limit.
            if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // The subquery collects the ids of revision points whose Time lies in the closed
            // range. The outer query keeps revisions with the given Uuid whose revision point id
            // is in that set and sorts them by revision point id, ascending.
            string hql = "from IAbstractDiagramRevision as rev " + Environment.NewLine;
            hql += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            hql += "      rev.IAbstractDiagramRevisionPointId in (" + Environment.NewLine;
            hql += "          select rp.Id" + Environment.NewLine;
            hql += "          from RevisionPoint as rp" + Environment.NewLine;
            hql += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            hql += "                 rp.Time <= :endTime))" + Environment.NewLine;
            hql += "order by rev.IAbstractDiagramRevisionPointId";

            // Values are bound as named parameters rather than concatenated into the HQL text.
            var query = session.GetNHibernateSession().CreateQuery(hql).SetParameter("entityUuid", entity.Uuid).
                SetParameter("startTime", startRevisionTime).SetParameter("endTime", endRevisionTime);
            // Delete revisions are removed in memory after the full list is loaded. For example,
            // if revision points 5 (Create), 8 (Update) and 9 (Delete) fall in range, the result
            // holds 5 and 8 in that order, wrapped read-only over a new list.
            return new System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramRevision>
                (query.List<IAbstractDiagramRevision>().Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
