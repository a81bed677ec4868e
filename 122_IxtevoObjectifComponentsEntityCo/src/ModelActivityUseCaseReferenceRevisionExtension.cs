/*
 * Revision lookups for `ModelActivityUseCaseReference` entities. Each method forwards to a generic
 * `RevisionQueryService` call, passing the revision table name and the column names it should
 * query. Overloads that take a `RiaSession` unwrap it with `GetNHibernateSession()` and delegate
 * to the `ISession` overload, so both paths run the same query.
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

public static class ModelActivityUseCaseReferenceRevisionExtension
{
    /// <summary>
    /// Unwraps the NHibernate session and delegates, so the null-entity check happens in the
    /// `ISession` overload. A null session fails here when `GetNHibernateSession` is called on it.
    /// </summary>
    public static ModelActivityUseCaseReferenceRevision GetRevisionByRevisionPointId(this ModelActivityUseCaseReference entity, RiaSession session, long revisionPointId)
    {
        ISession nhibernateSession = session.GetNHibernateSession();
        return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
    }

    /// <summary>
    /// Unlike the other lookups, this one keys on `entity.Uuid` rather than `entity.Id`. It passes
    /// only the revision-point column, no entity-id column, and returns the revisions whose
    /// revision time lies between the two bounds.
    /// </summary>
    public static ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> GetRevisionsByRevisionTime(this ModelActivityUseCaseReference entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return RevisionQueryService.GetRevisionsByRevisionTime<ModelActivityUseCaseReferenceRevision>(
          session.GetNHibernateSession(), 
          "ModelActivityUseCaseReferenceRevision", 
          "ModelActivityUseCaseReferenceRevisionPointId", 
          entity.Uuid,
          startRevisionTime,
          endRevisionTime);
    }


    /// <summary>
    /// Finds the revision of this entity at one revision point, matching the entity-id column
    /// against `entity.Id` and the revision-point column against `revisionPointId`.
    /// </summary>
    public static ModelActivityUseCaseReferenceRevision GetRevisionByRevisionPointId(this ModelActivityUseCaseReference entity, ISession session, long revisionPointId)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        return RevisionQueryService.GetRevisionByRevisionPointId<ModelActivityUseCaseReferenceRevision>(session, 
          "ModelActivityUseCaseReferenceRevision", 
          "ModelActivityUseCaseReferenceId", 
          "ModelActivityUseCaseReferenceRevisionPointId",
          entity.Id,
          revisionPointId);
    }

    public static ModelActivityUseCaseReferenceRevision GetLastRevision(this ModelActivityUseCaseReference entity, RiaSession session)
    {
        ISession nhibernateSession = session.GetNHibernateSession();
        return GetLastRevision(entity, nhibernateSession);
    }

    /// <summary>
    /// Asks the service for the newest revision of this entity, matched by `entity.Id`. What "last"
    /// means is decided by `RevisionQueryService` using the revision-point column.
    /// </summary>
    public static ModelActivityUseCaseReferenceRevision GetLastRevision(this ModelActivityUseCaseReference entity, ISession session)
    {
        if (entity == null)
        {
          throw new ArgumentException("Entity cannot be null.", "entity");
        }

        return RevisionQueryService.GetLastRevision<ModelActivityUseCaseReferenceRevision>(session, 
          "ModelActivityUseCaseReferenceRevision", 
          "ModelActivityUseCaseReferenceId", 
          "ModelActivityUseCaseReferenceRevisionPointId",
          entity.Id);
    }

    /// <summary>
    /// Convenience overload that starts the search at revision point 0. It checks the session here
    /// before delegating to the `RiaSession` overload that takes a start point.
    /// </summary>
    public static IEnumerable<ModelActivityUseCaseReferenceRevision> GetDeletedEntities(this ModelActivityUseCaseReference entity, RiaSession session, Guid systemUuid)
    {
        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return GetDeletedEntities(entity, session, 0, systemUuid);
    }

    /// <summary>
    /// Same default start point of 0 for callers that already hold an NHibernate `ISession`.
    /// </summary>
    public static IEnumerable<ModelActivityUseCaseReferenceRevision> GetDeletedEntities(this ModelActivityUseCaseReference entity, ISession session, Guid systemUuid)
    {
        return GetDeletedEntities(entity, session, 0, systemUuid);
    }

    public static IEnumerable<ModelActivityUseCaseReferenceRevision> GetDeletedEntities(this ModelActivityUseCaseReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
        if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    /// <summary>
    /// Every `GetDeletedEntities` overload ends here. The query is built from the revision table
    /// name, the revision-point column, `startRevisionPointId` and `systemUuid`, with no entity id
    /// or Uuid passed.
    /// </summary>
    public static IEnumerable<ModelActivityUseCaseReferenceRevision> GetDeletedEntities(this ModelActivityUseCaseReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
        return RevisionQueryService.GetDeletedEntities<ModelActivityUseCaseReferenceRevision>(session, 
          "ModelActivityUseCaseReferenceRevision", 
          "ModelActivityUseCaseReferenceRevisionPointId", 
          startRevisionPointId, 
          systemUuid);
    }
}
}
