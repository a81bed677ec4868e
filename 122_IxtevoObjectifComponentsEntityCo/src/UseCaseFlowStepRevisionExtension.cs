/*
 * Revision lookups for `UseCaseFlowStep` entities, each delegating to a generic
 * `RevisionQueryService` method with the "UseCaseFlowStepRevision" table and its column names.
 * `RiaSession` overloads convert to an NHibernate `ISession` and call the matching `ISession`
 * overload, so validation and the query live in one place.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
#region Using Declarations
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;

using System.Linq.Expressions;
using System.Data.SqlTypes;
using System.Data.Common;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Type;
#endregion

public static class UseCaseFlowStepRevisionExtension
{
    /// <summary>
    /// Delegates to the `ISession` overload, which performs the entity null check.
    /// </summary>
    public static UseCaseFlowStepRevision GetRevisionByRevisionPointId(this UseCaseFlowStep entity, RiaSession session, long revisionPointId)
    {
        ISession nhibernateSession = session.GetNHibernateSession();
        return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
    }

    /// <summary>
    /// Selects the revision row whose "UseCaseFlowStepId" equals `entity.Id` and whose
    /// revision-point column equals `revisionPointId`.
    /// </summary>
    public static UseCaseFlowStepRevision GetRevisionByRevisionPointId(this UseCaseFlowStep entity, ISession session, long revisionPointId)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        return RevisionQueryService.GetRevisionByRevisionPointId<UseCaseFlowStepRevision>(session, 
          "UseCaseFlowStepRevision", 
          "UseCaseFlowStepId", 
          "UseCaseFlowStepRevisionPointId",
          entity.Id,
          revisionPointId);
    }

    /// <summary>
    /// Validates both arguments with `ArgumentException`, then queries by `entity.Uuid` instead of
    /// `entity.Id`, returning the revisions between `startRevisionTime` and `endRevisionTime`.
    /// </summary>
    public static ReadOnlyCollection<UseCaseFlowStepRevision> GetRevisionsByRevisionTime(this UseCaseFlowStep entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return RevisionQueryService.GetRevisionsByRevisionTime<UseCaseFlowStepRevision>(
          session.GetNHibernateSession(), 
          "UseCaseFlowStepRevision", 
          "UseCaseFlowStepRevisionPointId",
          entity.Uuid,
          startRevisionTime,
          endRevisionTime);
    }

    /// <summary>
    /// Unwraps the session and reuses the `ISession` overload. A null session fails on the
    /// `GetNHibernateSession` call.
    /// </summary>
    public static UseCaseFlowStepRevision GetLastRevision(this UseCaseFlowStep entity, RiaSession session)
    {
        ISession nhibernateSession = session.GetNHibernateSession();
        return GetLastRevision(entity, nhibernateSession);
    }

    /// <summary>
    /// The newest revision is chosen by the service from revision rows matched on `entity.Id`,
    /// using the revision-point column.
    /// </summary>
    public static UseCaseFlowStepRevision GetLastRevision(this UseCaseFlowStep entity, ISession session)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        return RevisionQueryService.GetLastRevision<UseCaseFlowStepRevision>(session, 
          "UseCaseFlowStepRevision", 
          "UseCaseFlowStepId", 
          "UseCaseFlowStepRevisionPointId",
          entity.Id);
    }

    /// <summary>
    /// Default start point 0. It routes through the `RiaSession` overload that checks the session
    /// again and converts it.
    /// </summary>
    public static IEnumerable<UseCaseFlowStepRevision> GetDeletedEntities(this UseCaseFlowStep entity, RiaSession session, Guid systemUuid)
    {
        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return GetDeletedEntities(entity, session, 0, systemUuid);
    }

    /// <summary>
    /// Same default of 0 for callers holding an NHibernate `ISession` directly; no argument checks
    /// happen on this path.
    /// </summary>
    public static IEnumerable<UseCaseFlowStepRevision> GetDeletedEntities(this UseCaseFlowStep entity, ISession session, Guid systemUuid)
    {
        return GetDeletedEntities(entity, session, 0, systemUuid);
    }

    public static IEnumerable<UseCaseFlowStepRevision> GetDeletedEntities(this UseCaseFlowStep entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    /// <summary>
    /// Final step for all `GetDeletedEntities` overloads. It passes the table name, revision-point
    /// column, start point and `systemUuid` to the service.
    /// </summary>
    public static IEnumerable<UseCaseFlowStepRevision> GetDeletedEntities(this UseCaseFlowStep entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
        return RevisionQueryService.GetDeletedEntities<UseCaseFlowStepRevision>(session, 
          "UseCaseFlowStepRevision", 
          "UseCaseFlowStepRevisionPointId", 
          startRevisionPointId, 
          systemUuid);
    }
}
}
