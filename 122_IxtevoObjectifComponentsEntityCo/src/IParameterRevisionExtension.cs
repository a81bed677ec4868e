/*
 * Revision lookups for IParameter entities, each a thin layer over RevisionQueryService that
 * supplies the IParameterRevision type name and its linking column names. RiaSession overloads get
 * the NHibernate ISession via GetNHibernateSession and pass it to ISession overloads, which check
 * the entity and make the service call. Lookups of one revision or the last revision key on
 * entity.Id, the time-window query keys on entity.Uuid, and deleted-entity queries take only a
 * start revision point id and a system Uuid.
 */
using System;
using System.Collections.Generic;

using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IParameterRevisionExtension
  {
    /// <summary>
    /// Returns Revision that corresponds to the RevisionPointId.
    /// </summary>
    public static IParameterRevision GetRevisionByRevisionPointId(this IParameter entity,
      RiaSession session,
      long revisionPointId)
    {
      // No session null check happens before unwrapping; the entity is checked in the ISession
      // overload.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetRevisionByRevisionPointId(nhibernateSession,
        revisionPointId);
    }

    /// <summary>
    /// Returns all revisions of the entity that have RevisionPoints in the defind timespan.
    /// </summary>
    public static ReadOnlyCollection<IParameterRevision> GetRevisionsByRevisionTime(this IParameter entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      ISession nhibernateSession = session.GetNHibernateSession();
      // Both time bounds are forwarded without checks on order or range.
      return RevisionQueryService.GetRevisionsByRevisionTime<IParameterRevision>(nhibernateSession,
        "IParameterRevision",
        "IParameterRevisionPointId",
        entity.Uuid,
        startRevisionTime,
        endRevisionTime);
    }

    public static IParameterRevision GetRevisionByRevisionPointId(this IParameter entity,
      ISession session,
      long revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // Identifies the revision by entity.Id in the IParameterId column together with the revision
      // point id.
      return RevisionQueryService.GetRevisionByRevisionPointId<IParameterRevision>(session,
        "IParameterRevision",
        "IParameterId",
        "IParameterRevisionPointId",
        entity.Id, 
        revisionPointId);
    }

    public static IParameterRevision GetLastRevision(this IParameter entity,
      RiaSession session)
    {
      // Unwraps and forwards; the ISession overload does the validation.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhibernateSession);
    }

    public static IParameterRevision GetLastRevision(this IParameter entity,
      ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      return RevisionQueryService.GetLastRevision<IParameterRevision>(session,
        "IParameterRevision",
        "IParameterId",
        "IParameterRevisionPointId",
        entity.Id);
    }

    #region //Deleted Revisions
    public static IEnumerable<IParameterRevision> GetDeletedEntities(this IParameter entity,
      RiaSession session,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      // Passes 0L as the start id, which resolves to the RiaSession overload with a start id, and
      // that overload checks the session once more.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IParameterRevision> GetDeletedEntities(this IParameter entity,
      ISession session,
      Guid systemUuid)
    {
      // The same 0L default, kept on the ISession path.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IParameterRevision> GetDeletedEntities(this IParameter entity,
      RiaSession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IParameterRevision> GetDeletedEntities(this IParameter entity,
      ISession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      // The entity plays no part in the query and may be null. Results are chosen by the type
      // name, the revision point column, startRevisionPointId and systemUuid.
      return RevisionQueryService.GetDeletedEntities<IParameterRevision>(session,
        "IParameterRevision",
        "IParameterRevisionPointId",
        startRevisionPointId,
        systemUuid);
    }
#endregion
    }
}
