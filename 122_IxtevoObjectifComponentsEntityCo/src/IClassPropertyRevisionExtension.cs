/*
 * Extension methods let an IClassProperty reach its stored revisions. Each one hands
 * RevisionQueryService the revision entity name and the column names that tie a revision to its
 * entity and to its revision point. Most queries come in pairs: a RiaSession overload unwraps the
 * NHibernate ISession through GetNHibernateSession and forwards it, and an ISession overload makes
 * the service call. The point lookup and the last-revision lookup match on entity.Id, the
 * time-range lookup matches on entity.Uuid, and the deleted-entity lookups read nothing from the
 * entity.
 */
using System;
using System.Collections.Generic;

using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IClassPropertyRevisionExtension
  {
    /// <summary>
    /// Returns Revision that corresponds to the RevisionPointId.
    /// </summary>
    public static IClassPropertyRevision GetRevisionByRevisionPointId(this IClassProperty entity,
      RiaSession session,
      long revisionPointId)
    {
      // The session is not null-checked here, so a null RiaSession meets GetNHibernateSession
      // first; the entity check runs only in the ISession overload.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetRevisionByRevisionPointId(nhibernateSession,
        revisionPointId);
    }

    /// <summary>
    /// Returns all revisions of the entity that have RevisionPoints in the defind timespan.
    /// </summary>
    public static ReadOnlyCollection<IClassPropertyRevision> GetRevisionsByRevisionTime(this IClassProperty entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      ISession nhibernateSession = session.GetNHibernateSession();
      // The start and end times are not validated in this method; they go to the service exactly
      // as given.
      return RevisionQueryService.GetRevisionsByRevisionTime<IClassPropertyRevision>(nhibernateSession,
        "IClassPropertyRevision",
        "IClassPropertyRevisionPointId",
        entity.Uuid,
        startRevisionTime,
        endRevisionTime);
    }

    /// <summary>
    /// Matches on the numeric entity.Id through the IClassPropertyId column, together with the
    /// requested revision point id.
    /// </summary>
    public static IClassPropertyRevision GetRevisionByRevisionPointId(this IClassProperty entity,
      ISession session,
      long revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      return RevisionQueryService.GetRevisionByRevisionPointId<IClassPropertyRevision>(session,
        "IClassPropertyRevision",
        "IClassPropertyId",
        "IClassPropertyRevisionPointId",
        entity.Id, 
        revisionPointId);
    }

    /// <summary>
    /// Only unwraps the session and forwards to the ISession overload, which performs the null
    /// check on the entity.
    /// </summary>
    public static IClassPropertyRevision GetLastRevision(this IClassProperty entity,
      RiaSession session)
    {
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhibernateSession);
    }

    public static IClassPropertyRevision GetLastRevision(this IClassProperty entity,
      ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // The service gets the entity Id column and the revision point column, so it can find this
      // entity's latest revision by its revision point.
      return RevisionQueryService.GetLastRevision<IClassPropertyRevision>(session,
        "IClassPropertyRevision",
        "IClassPropertyId",
        "IClassPropertyRevisionPointId",
        entity.Id);
    }

    #region //Deleted Revisions
    public static IEnumerable<IClassPropertyRevision> GetDeletedEntities(this IClassProperty entity,
      RiaSession session,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      // Passes 0L as the start id, and the call resolves to the RiaSession overload that takes a
      // start id, which checks the session again before unwrapping it.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IClassPropertyRevision> GetDeletedEntities(this IClassProperty entity,
      ISession session,
      Guid systemUuid)
    {
      // Uses the same 0L default but stays on the ISession path, with no session check.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IClassPropertyRevision> GetDeletedEntities(this IClassProperty entity,
      RiaSession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IClassPropertyRevision> GetDeletedEntities(this IClassProperty entity,
      ISession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      // The entity is never read, so it only selects this overload and may even be null. The
      // result depends only on the revision type name, the revision point column,
      // startRevisionPointId and systemUuid.
      return RevisionQueryService.GetDeletedEntities<IClassPropertyRevision>(session,
        "IClassPropertyRevision",
        "IClassPropertyRevisionPointId",
        startRevisionPointId,
        systemUuid);
    }
#endregion
    }
}
