/*
 * Adds revision lookups to IElement entities in the same shape as the other revision extension
 * classes: RiaSession overloads fetch the NHibernate session and forward to ISession overloads
 * that call RevisionQueryService. It also adds two direct queries.
 * GetRevisionsWithVersionControlCommit runs HQL for an IDomainElement's revisions that have a
 * version control commit, then drops deletions in memory. GetElementRevisions fetches all
 * revisions sharing a given revision's Uuid through the Criteria API and turns every failure into
 * null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IElementRevisionExtension
  {
    public static IElementRevision GetRevisionByRevisionPointId(this IElement entity, RiaSession session,
                                                                Int64 revisionPointId)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
    }

    public static ReadOnlyCollection<IElementRevision> GetRevisionsByRevisionTime(this IElement entity, RiaSession session,
                                                                    DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return RevisionQueryService.GetRevisionsByRevisionTime<IElementRevision>(
          session.GetNHibernateSession(),
          nameof(IElementRevision),
          nameof(IElementRevision.IElementRevisionPointId),
          entity.Uuid,
          startRevisionTime,
          endRevisionTime
      );
    }

    /// <summary>
    /// Returns this entity's revisions whose revision point is the RevisionPoint of at least one
    /// VersionControlCommit, in ascending revision point order, excluding Delete revisions.
    /// </summary>
    public static ReadOnlyCollection<IDomainElementRevision> GetRevisionsWithVersionControlCommit(this IDomainElement entity, RiaSession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      // The HQL is built line by line. The newlines added by AppendLine serve as the whitespace
      // between clauses, so joining two lines would need a space in their place.
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine($"FROM IDomainElementRevision AS rev");
      stringBuilder.AppendLine($"WHERE rev.Uuid = :entityUuid AND");
      stringBuilder.AppendLine($"rev.IDomainElementRevisionPointId IN");
      stringBuilder.AppendLine($"(");
      // This is a correlated subquery: it matches rp.Id against the outer row's revision point, so
      // it is non-empty only when some commit points at that exact revision point.
      stringBuilder.AppendLine($"SELECT rp.Id");
      stringBuilder.AppendLine($"FROM VersionControlCommit vcc");
      stringBuilder.AppendLine($"INNER JOIN vcc.RevisionPoint AS rp");
      stringBuilder.AppendLine($"WHERE rp.Id = rev.IDomainElementRevisionPointId");
      stringBuilder.AppendLine($")");
      stringBuilder.AppendLine($"ORDER BY rev.IDomainElementRevisionPointId");

      ISession nhSession = session.GetNHibernateSession();

      // The Uuid is bound as the named parameter :entityUuid rather than written into the text.
      // Delete revisions are removed after List, in memory, so they are still loaded from the
      // database, and the query's ordering is kept.
      var revisions = nhSession
        .CreateQuery(stringBuilder.ToString())
        .SetParameter("entityUuid", entity.Uuid)
        .List<IDomainElementRevision>()
        .Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)
        .ToList();

      return new ReadOnlyCollection<IDomainElementRevision>(revisions);
    }


    public static IElementRevision GetRevisionByRevisionPointId(this IElement entity, ISession session,
                                                                Int64 revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      // Element revisions are matched by entity.Id through IElementId, and by the requested point
      // through IElementRevisionPointId.
      return RevisionQueryService.GetRevisionByRevisionPointId<IElementRevision>(
        session, nameof(IElementRevision), nameof(IElementRevision.IElementId),
        nameof(IElementRevision.IElementRevisionPointId), entity.Id, revisionPointId);
    }

    public static IElementRevision GetLastRevision(this IElement entity, RiaSession session)
    {
      ISession nhSession = session.GetNHibernateSession();
      return GetLastRevision(entity, nhSession);
    }

    public static IElementRevision GetLastRevision(this IElement entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", nameof(entity));

      return RevisionQueryService.GetLastRevision<IElementRevision>(
        session, nameof(IElementRevision), nameof(IElementRevision.IElementId),
        nameof(IElementRevision.IElementRevisionPointId), entity.Id);
    }

    public static IEnumerable<IElementRevision> GetDeletedEntities(this IElement entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      // Binds to the RiaSession overload that takes a start point, which checks session again and
      // converts it.
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<IElementRevision> GetDeletedEntities(this IElement entity, ISession session, Guid systemUuid)
    {
      return GetDeletedEntities(entity, session, 0L, systemUuid);
    }

    public static IEnumerable<IElementRevision> GetDeletedEntities(this IElement entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", nameof(session));

      return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IElementRevision> GetDeletedEntities(this IElement entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
    {
      return RevisionQueryService.GetDeletedEntities<IElementRevision>(
        session, nameof(IElementRevision), nameof(IElementRevision.IElementRevisionPointId), startRevisionPointId, systemUuid);
    }

    /// <summary>
    /// Returns every IElementRevision with the same Uuid as the given revision, including the given
    /// one, in whatever order the database returns. It returns null when either argument or the
    /// NHibernate session is null, or when the query throws.
    /// </summary>
    public static IList<IElementRevision> GetElementRevisions(this IElementRevision contextElementRevision, RiaSession session)
    {
        if (contextElementRevision == null || session == null) return null;
            
        var hSession = session.GetNHibernateSession();
        if (hSession == null) 
            return null;
        try
        {
            // Restrictions.Eq names the mapped property "Uuid" as a plain string, so renaming that
            // property requires updating this string too.
            var contextElementRevisions = hSession.CreateCriteria<IElementRevision>()
                .Add(Restrictions.Eq("Uuid", contextElementRevision.Uuid))
                .List<IElementRevision>();
            return contextElementRevisions;
        }
        catch { }

        // Reached only after an exception, which the empty catch discards, so callers cannot tell
        // a failure from null input.
        return null;

    }
    
  }
}
