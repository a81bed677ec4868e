/*
 * Extension methods on YearlyHolidays that fetch its revision records through
 * RevisionQueryService, passing the revision type and its key column names as strings. Most
 * RiaSession overloads only unwrap the NHibernate session with GetNHibernateSession and forward to
 * the matching ISession overload, so the query calls live in the ISession versions. Point lookups
 * and the last-revision lookup match on entity.Id, while the time-range query matches on
 * entity.Uuid. Failed null checks throw ArgumentException naming the parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class YearlyHolidaysRevisionExtension
    {
        public static YearlyHolidaysRevision GetRevisionByRevisionPointId(this YearlyHolidays entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the NHibernate session here; the null check on entity happens only in the
            // ISession overload it calls.
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }

        public static YearlyHolidaysRevision GetRevisionByRevisionPointId(this YearlyHolidays entity, ISession session, long revisionPointId)
        {
            // Checked before the query because entity.Id is read in the call below.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Matches the revision row whose YearlyHolidaysId equals entity.Id at the given
            // revision point; the strings give the revision type, id column and revision-point
            // column.
            return RevisionQueryService.GetRevisionByRevisionPointId<YearlyHolidaysRevision>(session, "YearlyHolidaysRevision", "YearlyHolidaysId", "YearlyHolidaysRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<YearlyHolidaysRevision> GetRevisionsByRevisionTime(this YearlyHolidays entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This overload has no ISession counterpart, so it checks the session itself before
            // unwrapping it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unlike the other lookups, this one passes no id column and matches by entity.Uuid,
            // between startRevisionTime and endRevisionTime.
            return
                RevisionQueryService.GetRevisionsByRevisionTime<YearlyHolidaysRevision>(session.GetNHibernateSession(),
                                                                                        "YearlyHolidaysRevision",
                                                                                        "YearlyHolidaysRevisionPointId",
                                                                                        entity.Uuid,
                                                                                        startRevisionTime, endRevisionTime);
        }

        public static YearlyHolidaysRevision GetLastRevision(this YearlyHolidays entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }

        public static YearlyHolidaysRevision GetLastRevision(this YearlyHolidays entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Returns the most recent revision recorded for entity.Id.
            var revision = RevisionQueryService.GetLastRevision<YearlyHolidaysRevision>(session, "YearlyHolidaysRevision", "YearlyHolidaysId", "YearlyHolidaysRevisionPointId", entity.Id);
            return revision;
        }

        public static IEnumerable<YearlyHolidaysRevision> GetDeletedEntities(this YearlyHolidays entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Forwards with startRevisionPointId set to 0; the overload it calls repeats the
            // session check.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<YearlyHolidaysRevision> GetDeletedEntities(this YearlyHolidays entity, ISession session, Guid systemUuid)
        {
            // Same default start point of 0 as the RiaSession overload, but with no session check.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<YearlyHolidaysRevision> GetDeletedEntities(this YearlyHolidays entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<YearlyHolidaysRevision> GetDeletedEntities(this YearlyHolidays entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is scoped by startRevisionPointId and systemUuid only, not by this
            // entity's Id or Uuid.
            return RevisionQueryService
                .GetDeletedEntities<YearlyHolidaysRevision>(session, "YearlyHolidaysRevision", "YearlyHolidaysRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
