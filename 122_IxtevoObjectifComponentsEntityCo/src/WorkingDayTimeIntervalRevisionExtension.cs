/*
 * Extension methods that fetch revision records of a WorkingDayTimeInterval by passing fixed name
 * strings and key values to RevisionQueryService. Each RiaSession overload unwraps its session
 * with GetNHibernateSession and forwards to the matching ISession overload, which makes the actual
 * query, except the time-range lookup, which calls the service itself. Lookups by revision point
 * and the last-revision lookup key on entity.Id, the time-range lookup keys on entity.Uuid, and
 * the deleted-entity lookup does not use the entity at all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

public static class WorkingDayTimeIntervalRevisionExtension
{
    /// <summary>
    /// Does no null check on session itself; the entity check happens in the ISession overload it
    /// forwards to.
    /// </summary>
    public static WorkingDayTimeIntervalRevision GetRevisionByRevisionPointId(this WorkingDayTimeInterval entity, RiaSession session, long revisionPointId)
    {
        var nHibernateSession = session.GetNHibernateSession();
        return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
    }

    public static WorkingDayTimeIntervalRevision GetRevisionByRevisionPointId(this WorkingDayTimeInterval entity, ISession session, long revisionPointId)
    {
        // Rejected here because entity.Id is read below.
        if (entity == null)
        {
            throw new ArgumentException("Entity cannot be null.", nameof(entity));
        }

        // Asks the service for the revision of this entity's Id at the given revision point; the
        // two column strings name the entity id and the revision point id.
        return RevisionQueryService.GetRevisionByRevisionPointId<WorkingDayTimeIntervalRevision>(
            session,
            "WorkingDayTimeIntervalRevision",
            "WorkingDayTimeIntervalId",
            "WorkingDayTimeIntervalRevisionPointId",
            entity.Id,
            revisionPointId);
    }

    /// <summary>
    /// Keyed by entity.Uuid rather than Id; start and end are passed on unchecked, so ordering of
    /// the range is left to the service.
    /// </summary>
    public static ReadOnlyCollection<WorkingDayTimeIntervalRevision> GetRevisionsByRevisionTime(this WorkingDayTimeInterval entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
        if (entity == null)
        {
            throw new ArgumentException("Entity cannot be null.", nameof(entity));
        }
        if (session == null)
        {
            throw new ArgumentException("RiaSession cannot be null.", nameof(session));
        }

        return RevisionQueryService.GetRevisionsByRevisionTime<WorkingDayTimeIntervalRevision>(
            session.GetNHibernateSession(),
            "WorkingDayTimeIntervalRevision",
            "WorkingDayTimeIntervalRevisionPointId",
            entity.Uuid,
            startRevisionTime,
            endRevisionTime);
    }

    /// <summary>
    /// Forwards to the ISession overload, which does the entity check and the query.
    /// </summary>
    public static WorkingDayTimeIntervalRevision GetLastRevision(this WorkingDayTimeInterval entity, RiaSession session)
    {
        var nHibernateSession = session.GetNHibernateSession();
        return GetLastRevision(entity, nHibernateSession);
    }

    public static WorkingDayTimeIntervalRevision GetLastRevision(this WorkingDayTimeInterval entity, ISession session)
    {
        if (entity == null)
        {
            throw new ArgumentException("Entity cannot be null.", nameof(entity));
        }

        // Same strings as the revision-point lookup, but with no revision point, so the service
        // picks the latest for entity.Id.
        return RevisionQueryService.GetLastRevision<WorkingDayTimeIntervalRevision>(
            session,
            "WorkingDayTimeIntervalRevision",
            "WorkingDayTimeIntervalId",
            "WorkingDayTimeIntervalRevisionPointId",
            entity.Id);
    }

    public static IEnumerable<WorkingDayTimeIntervalRevision> GetDeletedEntities(this WorkingDayTimeInterval entity, RiaSession session, Guid systemUuid)
    {
        if (session == null)
        {
            throw new ArgumentException("RiaSession cannot be null.", nameof(session));
        }

        // The literal 0 binds to the RiaSession overload with a long start point, so every
        // revision point from 0 on is included.
        return GetDeletedEntities(entity, session, 0, systemUuid);
    }

    public static IEnumerable<WorkingDayTimeIntervalRevision> GetDeletedEntities(this WorkingDayTimeInterval entity, ISession session, Guid systemUuid)
    {
        // Starts from revision point 0 as the RiaSession form does.
        return GetDeletedEntities(entity, session, 0, systemUuid);
    }
    
    public static IEnumerable<WorkingDayTimeIntervalRevision> GetDeletedEntities(this WorkingDayTimeInterval entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
        if (session == null)
        {
            throw new ArgumentException("RiaSession cannot be null.", nameof(session));
        }
        // Converts to the NHibernate session and reuses the ISession overload below.
        return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<WorkingDayTimeIntervalRevision> GetDeletedEntities(this WorkingDayTimeInterval entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
        // The entity is not passed on, so the result depends only on session, startRevisionPointId
        // and systemUuid, and a null entity is not rejected on this path.
        return RevisionQueryService.GetDeletedEntities<WorkingDayTimeIntervalRevision>(session, "WorkingDayTimeIntervalRevision", "WorkingDayTimeIntervalRevisionPointId", startRevisionPointId, systemUuid);
    }
}
