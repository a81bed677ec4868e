/*
 * Adds revision lookups to IType entities in the same shape as the element and relationship
 * extensions, using the ITypeRevision type name with its ITypeId and ITypeRevisionPointId
 * properties. RiaSession overloads fetch the NHibernate session and forward to ISession overloads.
 * The time-range query keys on entity.Uuid, and the point and latest-revision lookups key on
 * entity.Id. The deleted-entity lookups use systemUuid and a start point that defaults to 0L.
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
  public static class ITypeRevisionExtension
  {
    /// <summary>
    /// Forwards without checks. The ISession overload throws ArgumentException for a null entity.
    /// </summary>
    public static ITypeRevision GetRevisionByRevisionPointId(this IType entity, RiaSession session,
                                                             Int64 revisionPointId)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
    }

    /// <summary>
    /// Validates entity and session before GetNHibernateSession is called, unlike the
    /// single-revision RiaSession overloads, which rely on the forwarded call.
    /// </summary>
    public static ReadOnlyCollection<ITypeRevision> GetRevisionsByRevisionTime(this IType entity, RiaSession session,
                                                                                     DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return RevisionQueryService.GetRevisionsByRevisionTime<ITypeRevision>(
          session.GetNHibernateSession(),
          nameof(ITypeRevision),
          nameof(ITypeRevision.ITypeRevisionPointId),
          entity.Uuid,
          startRevisionTime,
          endRevisionTime
      );
    }

    public static ITypeRevision GetRevisionByRevisionPointId(this IType entity, ISession session,
                                                             Int64 revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      // nameof keeps these strings in step with the ITypeRevision members if those members are
      // renamed.
      return RevisionQueryService.GetRevisionByRevisionPointId<ITypeRevision>(
        session, nameof(ITypeRevision), nameof(ITypeRevision.ITypeId),
        nameof(ITypeRevision.ITypeRevisionPointId), entity.Id, revisionPointId);
    }

    public static ITypeRevision GetLastRevision(this IType entity, RiaSession session)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetLastRevision(entity, nhSession);
    }

    public static ITypeRevision GetLastRevision(this IType entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      // Looks up the latest revision of this entity by Id. No revision point is passed, so the
      // service decides which revision is latest.
      return RevisionQueryService.GetLastRevision<ITypeRevision>(
        session, nameof(ITypeRevision), nameof(ITypeRevision.ITypeId),
        nameof(ITypeRevision.ITypeRevisionPointId), entity.Id);
    }

    public static IEnumerable<ITypeRevision> GetDeletedEntities(this IType entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      // Binds to the RiaSession overload with start point 0L. For example, (t, s, g) becomes (t,
      // s, 0L, g) and then goes to the ISession overload.
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<ITypeRevision> GetDeletedEntities(this IType entity, ISession session, Guid systemUuid)
    {
      // Defaults the start point to 0L and goes straight to the ISession overload.
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<ITypeRevision> GetDeletedEntities(this IType entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<ITypeRevision> GetDeletedEntities(this IType entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      // Only this overload reaches the service, and the other three funnel into it.
      return RevisionQueryService.GetDeletedEntities<ITypeRevision>(
        session, nameof(ITypeRevision), nameof(ITypeRevision.ITypeRevisionPointId), startRevisionPointId, systemUuid);
    }
  }
}
