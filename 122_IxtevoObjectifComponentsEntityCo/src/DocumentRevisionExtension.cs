/*
 * Returns a document's revisions whose revision points fall in a time range, leaving out revisions
 * of the Delete kind. It runs its own HQL query on the NHibernate session instead of going through
 * RevisionQueryService. The method extends DocumentRevision, while the generated half of this
 * partial class has a same-named method on Document, so the two overloads differ by receiver type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.SqlTypes;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static partial class DocumentRevisionExtension
    {
        // This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<DocumentRevision> GetRevisionsByRevisionTime(
            this DocumentRevision entity, RiaSession session, DateTime startRevisionTime, 
            DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal times pass and give a one-instant range; a start after the end is rejected
            // before any query runs.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // Only the start is compared with the SqlDateTime minimum; the end is already known to
            // be no earlier than the start, so it cannot be lower.
            if ((SqlDateTime)startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // Build HQL string
            var hql = "from DocumentRevision as rev " + Environment.NewLine;
            // Revisions are matched on the Uuid of the DocumentRevision passed in, so calling this
            // on any one revision covers every revision with that Uuid in the range.
            hql += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            hql += "      rev.DocumentRevisionPointId in (" + Environment.NewLine;
            hql += "          select rp.Id" + Environment.NewLine;
            hql += "          from RevisionPoint as rp" + Environment.NewLine;
            // Both bounds are inclusive: with start 10:00 and end 12:00, points at 10:00 and 12:00
            // qualify and one at 12:01 does not.
            hql += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            hql += "                 rp.Time <= :endTime))" + Environment.NewLine;
            hql += "order by rev.DocumentRevisionPointId";

            var revisions = session.GetNHibernateSession().CreateQuery(hql)
                                   .SetParameter("entityUuid", entity.Uuid)
                                   .SetParameter("startTime", startRevisionTime)
                                   .SetParameter("endTime", endRevisionTime)
                                   .List<DocumentRevision>();

            // Delete-kind revisions are removed in memory after the query, so they are loaded but
            // never returned; the query's revision point order is kept.
            return new ReadOnlyCollection<DocumentRevision>(
                      revisions
                        .Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)
                        .ToList());
        }
    }
}
