/*
 * Provides revision lookups for IStereoType entities by passing RevisionQueryService the
 * IStereoTypeRevision type name and its linking column names. RiaSession overloads unwrap to an
 * NHibernate ISession and delegate to ISession overloads, which check the entity and make the
 * query. Single-revision lookups use entity.Id, the time-window lookup uses entity.Uuid, and
 * deleted-entity lookups use only a start revision point id and a system Uuid. It also resolves a
 * stereotype revision's ObjectiFType by walking up its SuperStereotype chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IStereoTypeRevisionExtension
  {
    /// <summary>
    /// Returns Revision that corresponds to the RevisionPointId.
    /// </summary>
    public static IStereoTypeRevision GetRevisionByRevisionPointId(this IStereoType entity,
      RiaSession session,
      long revisionPointId)
    {
      // The session is not checked for null here; the entity check waits for the ISession
      // overload.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetRevisionByRevisionPointId(nhibernateSession,
        revisionPointId);
    }

    /// <summary>
    /// Returns all revisions of the entity that have RevisionPoints in the defind timespan.
    /// </summary>
    public static ReadOnlyCollection<IStereoTypeRevision> GetRevisionsByRevisionTime(this IStereoType entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      ISession nhibernateSession = session.GetNHibernateSession();
      // The time bounds are passed through without validation.
      return RevisionQueryService.GetRevisionsByRevisionTime<IStereoTypeRevision>(nhibernateSession,
        "IStereoTypeRevision",
        "IStereoTypeRevisionPointId",
        entity.Uuid,
        startRevisionTime,
        endRevisionTime);
    }

    public static IStereoTypeRevision GetRevisionByRevisionPointId(this IStereoType entity,
      ISession session,
      long revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // Selects by entity.Id in the IStereoTypeId column plus the requested revision point id.
      return RevisionQueryService.GetRevisionByRevisionPointId<IStereoTypeRevision>(session,
        "IStereoTypeRevision",
        "IStereoTypeId",
        "IStereoTypeRevisionPointId",
        entity.Id,
        revisionPointId);
    }

    public static IStereoTypeRevision GetLastRevision(this IStereoType entity,
      RiaSession session)
    {
      // Only converts the session and forwards.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhibernateSession);
    }

    public static IStereoTypeRevision GetLastRevision(this IStereoType entity,
      ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      return RevisionQueryService.GetLastRevision<IStereoTypeRevision>(session,
        "IStereoTypeRevision",
        "IStereoTypeId",
        "IStereoTypeRevisionPointId",
        entity.Id);
    }

    #region //Deleted Revisions
    public static IEnumerable<IStereoTypeRevision> GetDeletedEntities(this IStereoType entity,
      RiaSession session,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      // Defaults the start revision point id to 0L, and the session is checked again in the
      // RiaSession overload reached next.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IStereoTypeRevision> GetDeletedEntities(this IStereoType entity,
      ISession session,
      Guid systemUuid)
    {
      // The same 0L default on the ISession path.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IStereoTypeRevision> GetDeletedEntities(this IStereoType entity,
      RiaSession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IStereoTypeRevision> GetDeletedEntities(this IStereoType entity,
      ISession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      // The entity is not read, so the result depends only on the type name, the column name, the
      // start id and systemUuid.
      return RevisionQueryService.GetDeletedEntities<IStereoTypeRevision>(session,
        "IStereoTypeRevision",
        "IStereoTypeRevisionPointId",
        startRevisionPointId,
        systemUuid);
    }
    #endregion

    /// <summary>
    /// Returns Objectif type from stereotype. May return null.
    /// </summary>
    /// <remarks>
    /// Not all stereotypes define Objectif projection/type. For example classifier stereotype
    /// may not define Objectif type. In this case nearest parent in the generalization hierarchy
    /// is taken.
    /// </remarks>
    public static string GetObjectifType(this IStereoTypeRevision stereoType)
    {
      // A null stereotype ends the climb, so a chain with no ObjectiFType set anywhere returns
      // null.
      if (stereoType == null)
      {
        return null;
      }
      // An empty string counts as unset, the same as null. For example, a stereotype with an empty
      // ObjectiFType whose parent holds a value returns the parent's value.
      if (string.IsNullOrEmpty(stereoType.ObjectiFType))
      {
        // Each recursive step climbs one level up SuperStereotype. The chain must end in null or
        // in a set value; a cycle of unset stereotypes would recurse without end.
        return GetObjectifType(stereoType.SuperStereotype);
      }
      return stereoType.ObjectiFType;
    }
  }
}
