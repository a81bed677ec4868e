/*
 * Gives IDomainElement entities the shared revision queries through RevisionQueryService, keyed by
 * the IDomainElementRevision type name and its IDomainElementId and IDomainElementRevisionPointId
 * properties, with RiaSession overloads unwrapping to NHibernate sessions first. It also extends
 * IDomainElementRevision itself with a time-range query that builds its own HQL: it validates the
 * bounds, selects revisions sharing the given revision's Uuid whose revision point falls in the
 * range, and drops those whose RevisionKind is -1 before returning them read-only.
 */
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
    public static class IDomainElementRevisionExtension
    {
        public static IDomainElementRevision GetRevisionByRevisionPointId(this IDomainElement entity, RiaSession session, long revisionPointId)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibSession, revisionPointId);
        }

        public static ReadOnlyCollection<IDomainElementRevision> GetRevisionsByRevisionTime(this IDomainElement entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Checked before the session is unwrapped; either null throws an ArgumentException
            // naming the parameter.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Delegates the range query to the service keyed by entity.Uuid; the overload on
            // IDomainElementRevision below runs its own query instead.
            return RevisionQueryService.GetRevisionsByRevisionTime<IDomainElementRevision>(session.GetNHibernateSession(), "IDomainElementRevision", "IDomainElementRevisionPointId", entity.Uuid,
                startRevisionTime, endRevisionTime);
        }

        public static IDomainElementRevision GetRevisionByRevisionPointId(this IDomainElement entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // With entity.Id 5 and revisionPointId 12, the service gets 5 and 12 plus the owner-id
            // and revision-point property names.
            return RevisionQueryService.GetRevisionByRevisionPointId<IDomainElementRevision>(session, "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId",
                entity.Id, revisionPointId);
        }

        public static IDomainElementRevision GetLastRevision(this IDomainElement entity, RiaSession session)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibSession);
        }
        public static IDomainElementRevision GetLastRevision(this IDomainElement entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<IDomainElementRevision>(session, "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", entity.Id);
        }



        public static IEnumerable<IDomainElementRevision> GetDeletedEntities(this IDomainElement entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // 0L binds the call to the RiaSession overload with an explicit start, which repeats
            // the session check.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        public static IEnumerable<IDomainElementRevision> GetDeletedEntities(this IDomainElement entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        public static IEnumerable<IDomainElementRevision> GetDeletedEntities(this IDomainElement entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        public static IEnumerable<IDomainElementRevision> GetDeletedEntities(this IDomainElement entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<IDomainElementRevision>(session, "IDomainElementRevision", "IDomainElementRevisionPointId", startRevisionPointId, systemUuid);
        }



        /// <summary>
        /// Extends a revision rather than an element, so any revision can fetch the revisions in a
        /// time window that share its Uuid.
        /// </summary>
        public static ReadOnlyCollection<IDomainElementRevision> GetRevisionsByRevisionTime(this IDomainElementRevision entity, RiaSession session,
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

            // Equal start and end times pass, since only a strictly later start is rejected; that
            // case still matches revision points at exactly that instant because both bounds in
            // the query are inclusive.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // Rejects a start earlier than SqlDateTime.MinValue, the smallest value the SQL
            // datetime type holds; the end is then at least that value too, because the check
            // above keeps it no earlier than the start.
            if (startRevisionTime < SqlDateTime.MinValue.Value)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            
            // The subquery picks RevisionPoint ids whose Time lies between the two bounds
            // inclusive, the outer query keeps revisions with the entity's Uuid at those points,
            // and results come back ordered by revision point ascending; the Environment.NewLine
            // pieces only lay out the text.
            var query =  "from IDomainElementRevision as rev " + Environment.NewLine
                         + "where rev.Uuid = :entityUuid and " + Environment.NewLine
                         + "      rev.IDomainElementRevisionPointId in (" + Environment.NewLine
                         + "          select rp.Id" + Environment.NewLine
                         + "          from RevisionPoint as rp" + Environment.NewLine
                         + "          where (rp.Time >= :startTime and" + Environment.NewLine
                         + "                 rp.Time <= :endTime))" + Environment.NewLine
                         + "order by rev.IDomainElementRevisionPointId";

            // Named parameters bind the Uuid and both times, so no values are spliced into the HQL
            // string.
            var elementRevisionList = session.GetNHibernateSession().CreateQuery(query)
                                    .SetParameter("entityUuid", entity.Uuid)
                                    .SetParameter("startTime", startRevisionTime)
                                    .SetParameter("endTime", endRevisionTime)
                                    .List<IDomainElementRevision>();

            // Revisions whose RevisionKind casts to -1 are dropped; Where keeps the query's order,
            // and ToList copies the survivors into a new list that the read-only wrapper holds.
            var readOnlyElementRevisionList = new ReadOnlyCollection<IDomainElementRevision>(elementRevisionList
                                                                                                .Where(rev => (int)rev.RevisionKind != -1)
                                                                                                .ToList());
            return readOnlyElementRevisionList;
        }

        
    }
}
