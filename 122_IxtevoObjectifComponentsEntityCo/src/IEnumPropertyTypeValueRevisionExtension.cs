/*
 * Revision queries for IEnumPropertyTypeValue entities, written as extension methods that pass
 * RevisionQueryService the revision type name and its linking column names. RiaSession overloads
 * turn the session into an NHibernate ISession with GetNHibernateSession and call the matching
 * ISession overload, which holds the null check on the entity and the service call. The
 * single-revision lookups use entity.Id, while the time-window lookup uses entity.Uuid. The
 * deleted-entity lookups filter only by a starting revision point id and a system Uuid.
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
  public static class IEnumPropertyTypeValueRevisionExtension
  {
    /// <summary>
    /// Returns Revision that corresponds to the RevisionPointId.
    /// </summary>
    public static IEnumPropertyTypeValueRevision GetRevisionByRevisionPointId(this IEnumPropertyTypeValue entity,
      RiaSession session,
      long revisionPointId)
    {
      // There is no null check on the session before it is unwrapped; only the entity is checked,
      // later, in the ISession overload.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetRevisionByRevisionPointId(nhibernateSession,
        revisionPointId);
    }

    /// <summary>
    /// Returns all revisions of the entity that have RevisionPoints in the defind timespan.
    /// </summary>
    public static ReadOnlyCollection<IEnumPropertyTypeValueRevision> GetRevisionsByRevisionTime(this IEnumPropertyTypeValue entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      // The session is checked here because this method has no ISession overload to delegate to.
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      ISession nhibernateSession = session.GetNHibernateSession();
      // Matching on Uuid rather than Id means this call needs only the revision point column, not
      // the entity Id column.
      return RevisionQueryService.GetRevisionsByRevisionTime<IEnumPropertyTypeValueRevision>(nhibernateSession,
        "IEnumPropertyTypeValueRevision",
        "IEnumPropertyTypeValueRevisionPointId",
        entity.Uuid,
        startRevisionTime,
        endRevisionTime);
    }

    public static IEnumPropertyTypeValueRevision GetRevisionByRevisionPointId(this IEnumPropertyTypeValue entity,
      ISession session,
      long revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // Looks up one revision by the entity Id in the IEnumPropertyTypeValueId column plus the
      // given revision point id.
      return RevisionQueryService.GetRevisionByRevisionPointId<IEnumPropertyTypeValueRevision>(session,
        "IEnumPropertyTypeValueRevision",
        "IEnumPropertyTypeValueId",
        "IEnumPropertyTypeValueRevisionPointId",
        entity.Id, 
        revisionPointId);
    }

    public static IEnumPropertyTypeValueRevision GetLastRevision(this IEnumPropertyTypeValue entity,
      RiaSession session)
    {
      // This is a thin wrapper: it unwraps the session and forwards to the ISession overload
      // below.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhibernateSession);
    }

    public static IEnumPropertyTypeValueRevision GetLastRevision(this IEnumPropertyTypeValue entity,
      ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // The same three names as the point lookup, minus a revision point id, let the service pick
      // this entity's last revision.
      return RevisionQueryService.GetLastRevision<IEnumPropertyTypeValueRevision>(session,
        "IEnumPropertyTypeValueRevision",
        "IEnumPropertyTypeValueId",
        "IEnumPropertyTypeValueRevisionPointId",
        entity.Id);
    }

    #region //Deleted Revisions
    public static IEnumerable<IEnumPropertyTypeValueRevision> GetDeletedEntities(this IEnumPropertyTypeValue entity,
      RiaSession session,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      // Supplies 0L as the starting revision point id and reaches the RiaSession overload with a
      // start id, which repeats the session check.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IEnumPropertyTypeValueRevision> GetDeletedEntities(this IEnumPropertyTypeValue entity,
      ISession session,
      Guid systemUuid)
    {
      // Applies the 0L default on the ISession path; the session is not checked.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IEnumPropertyTypeValueRevision> GetDeletedEntities(this IEnumPropertyTypeValue entity,
      RiaSession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IEnumPropertyTypeValueRevision> GetDeletedEntities(this IEnumPropertyTypeValue entity,
      ISession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      // The entity is not used here, so a null receiver is accepted. Rows are selected by the
      // revision type name, the revision point column, the start id and systemUuid alone.
      return RevisionQueryService.GetDeletedEntities<IEnumPropertyTypeValueRevision>(session,
        "IEnumPropertyTypeValueRevision",
        "IEnumPropertyTypeValueRevisionPointId",
        startRevisionPointId,
        systemUuid);
    }
#endregion
    }
}
