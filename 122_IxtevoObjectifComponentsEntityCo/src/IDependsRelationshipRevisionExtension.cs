/*
 * Adds revision lookups to IDependsRelationship entities by handing RevisionQueryService the
 * IDependsRelationshipRevision type name, its property names and the entity's key. Each RiaSession
 * overload fetches the NHibernate session with GetNHibernateSession and forwards to its ISession
 * twin, so the query calls live in the ISession overloads and in GetRevisionsByRevisionTime. The
 * point and latest-revision lookups key on entity.Id, while the time-range lookup keys on
 * entity.Uuid.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IDependsRelationshipRevisionExtension
  {
    /// <summary>
    /// Does no null checks itself. A null entity is rejected by the ISession overload it forwards
    /// to.
    /// </summary>
    public static IDependsRelationshipRevision GetRevisionByRevisionPointId(this IDependsRelationship entity, RiaSession session,
                                                                            Int64 revisionPointId)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
    }

    /// <summary>
    /// Checks both arguments before fetching the NHibernate session. It then passes the Uuid and
    /// the time window unchanged to RevisionQueryService.
    /// </summary>
    public static ReadOnlyCollection<IDependsRelationshipRevision> GetRevisionsByRevisionTime(this IDependsRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return RevisionQueryService.GetRevisionsByRevisionTime<IDependsRelationshipRevision>(
          session.GetNHibernateSession(),
          nameof(IDependsRelationshipRevision),
          nameof(IDependsRelationshipRevision.IDependsRelationshipRevisionPointId),
          entity.Uuid,
          startRevisionTime,
          endRevisionTime
      );
    }

    public static IDependsRelationshipRevision GetRevisionByRevisionPointId(this IDependsRelationship entity, ISession session,
                                                                            Int64 revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      // Keys on entity.Id through the IDependsRelationshipId property, and revisionPointId selects
      // among that entity's revisions.
      return RevisionQueryService.GetRevisionByRevisionPointId<IDependsRelationshipRevision>(
        session, nameof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.IDependsRelationshipId),
        nameof(IDependsRelationshipRevision.IDependsRelationshipRevisionPointId), entity.Id, revisionPointId);
    }

    public static IDependsRelationshipRevision GetLastRevision(this IDependsRelationship entity, RiaSession session)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetLastRevision(entity, nhSession);
    }

    public static IDependsRelationshipRevision GetLastRevision(this IDependsRelationship entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      // Uses the same keying as the lookup by point, but passes no point, so RevisionQueryService
      // chooses the latest revision.
      return RevisionQueryService.GetLastRevision<IDependsRelationshipRevision>(
        session, nameof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.IDependsRelationshipId),
        nameof(IDependsRelationshipRevision.IDependsRelationshipRevisionPointId), entity.Id);
    }

    public static IEnumerable<IDependsRelationshipRevision> GetDeletedEntities(this IDependsRelationship entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      // Because session is still a RiaSession, this binds to the RiaSession overload with a start
      // point. For example, (e, s, g) becomes (e, s, 0L, g), which checks session again and
      // converts it.
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<IDependsRelationshipRevision> GetDeletedEntities(this IDependsRelationship entity, ISession session, Guid systemUuid)
    {
      // Supplies the default start point 0L and binds to the ISession overload that takes a start
      // point.
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<IDependsRelationshipRevision> GetDeletedEntities(this IDependsRelationship entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IDependsRelationshipRevision> GetDeletedEntities(this IDependsRelationship entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      // The query is given the revision point property rather than an id property. It is scoped by
      // systemUuid and the start point.
      return RevisionQueryService.GetDeletedEntities<IDependsRelationshipRevision>(
        session, nameof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.IDependsRelationshipRevisionPointId), startRevisionPointId, systemUuid);
    }
  }
}
