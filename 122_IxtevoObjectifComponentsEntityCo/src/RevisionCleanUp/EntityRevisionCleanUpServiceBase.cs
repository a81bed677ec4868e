/*
 * Runs a three-phase revision clean-up for one or more context element Uuids: it loads the
 * IElementRevision rows whose Uuid matches, walks their child hierarchy, pulls in externally
 * referenced revisions, and then deletes what has been gathered. The CacheManager carries the
 * state between the phases. The ReferenceResolver is built over that same CacheManager instance,
 * so everything it collects lands in the cache that DeleteRevisions later drains.
 * ExecuteRevisionCleanUp fixes the order of the phases, and each phase logs its start, its finish
 * and its elapsed time. Subclasses supply the log label through GetExecutionContext and may hook
 * in after collection.
 */
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using System;
using System.Collections;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp
{
  public abstract class EntityRevisionCleanUpServiceBase
  {
    protected readonly EntityRevisionsCleanUpReferenceResolver ReferenceResolver;
    /// <summary>
    /// Initialised at the field declaration so it already exists when either constructor passes it
    /// to the ReferenceResolver; the resolver and this class must share this one instance.
    /// </summary>
    protected readonly EntityRevisionsCleanUpCacheManager CacheManager = new EntityRevisionsCleanUpCacheManager();

    protected readonly RiaSession RiaSessionInstance;
    protected readonly ISession NHibernateSession;

    /// <summary>
    /// Seed Uuids for the hierarchy walk; the list constructor stores the caller's list reference
    /// as given.
    /// </summary>
    protected readonly IList<Guid> ContextElementUuids;

    protected EntityRevisionCleanUpServiceBase(RiaSession session, Guid contextElementUuid)
    {
      NHibernateSession = session.GetNHibernateSession();
      RiaSessionInstance = session;
      ContextElementUuids = new List<Guid> { contextElementUuid };

      ReferenceResolver = new EntityRevisionsCleanUpReferenceResolver(session, CacheManager);
    }

    protected EntityRevisionCleanUpServiceBase(RiaSession session, IList<Guid> contextElementUuids)
    {
      NHibernateSession = session.GetNHibernateSession();
      RiaSessionInstance = session;
      ContextElementUuids = contextElementUuids;

      ReferenceResolver = new EntityRevisionsCleanUpReferenceResolver(session, CacheManager);
    }

    /// <summary>
    /// DeleteRevisions acts on the cache that the two earlier phases fill, so these calls must stay
    /// in this order.
    /// </summary>
    public virtual void ExecuteRevisionCleanUp()
    {
      _logger.Info($"Clean up of {GetExecutionContext()} started.");

      var totalExecutionWatch = Stopwatch.StartNew();

      CollectEntityRevisionsInHierarchy();
      ResolveExternalEntityRevisions();

      DeleteRevisions();

      totalExecutionWatch.Stop();

      _logger.Info($"Clean up of {GetExecutionContext()} finished ({GetExecutionTimeAsString(totalExecutionWatch)}).");
    }

    protected virtual void CollectEntityRevisionsInHierarchy()
    {
      _logger.Info($"Collecting of child revisions for clean up of {GetExecutionContext()} started.");

      var collectInHierarchyWatch = Stopwatch.StartNew();

      // Loads the seed revisions: every IElementRevision whose Uuid is among ContextElementUuids,
      // with no further filter.
      var baseRevisions = NHibernateSession.CreateCriteria<IElementRevision>()
        .Add(Restrictions.In("Uuid", ContextElementUuids.ToArray()))
        .List<IElementRevision>();

      // The OriginalIds returned here are the starting point for the child walk on the next line.
      var revisionOriginalIdsOfBaseRevisions = CacheManager.AddDerivedEntityRevisionsToCache(baseRevisions, false);

      ReferenceResolver.CollectIElementRevisionChildren(revisionOriginalIdsOfBaseRevisions, false);

      // Subclass hook, called after the hierarchy is cached and before references are resolved;
      // the base does nothing.
      OnEntityRevisionsInHierarchyCollected();

      collectInHierarchyWatch.Stop();

      _logger.Info($"Collecting of child revisions for clean up of {GetExecutionContext()} finished ({GetExecutionTimeAsString(collectInHierarchyWatch)}).");

      LogCollectedEntityRevisionsInfo("Collected entity revisions");
    }

    protected virtual void OnEntityRevisionsInHierarchyCollected()
    {
    }

    protected virtual void ResolveExternalEntityRevisions()
    {
      _logger.Info($"Resolving of revision references for clean up of {GetExecutionContext()} started.");

      var resolveReferencesWatch = Stopwatch.StartNew();

      ReferenceResolver.ResolveExternalEntityRevisions();

      resolveReferencesWatch.Stop();

      _logger.Info(
        $"Resolving of revision references for clean up of {GetExecutionContext()} finished ({GetExecutionTimeAsString(resolveReferencesWatch)}).");

      LogCollectedEntityRevisionsInfo("Collected entity revisions (including references)");
    }

    protected virtual void DeleteRevisions()
    {
      _logger.Info($"Deleting of revisions for clean up of {GetExecutionContext()} started.");

      var deleteRevisionsWatch = Stopwatch.StartNew();

      CacheManager.RemoveRevisions(NHibernateSession);

      deleteRevisionsWatch.Stop();

      _logger.Info($"Deleting of revisions for clean up of {GetExecutionContext()} finished ({GetExecutionTimeAsString(deleteRevisionsWatch)}).");
    }

    protected virtual string GetExecutionTimeAsString(Stopwatch watch)
    {
      // Minutes come from flooring TotalMinutes, so runs longer than an hour keep counting up;
      // e.g. 75.5 s elapsed prints "Execution time: 1:15.500".
      return string.Format(
        "Execution time: {0}:{1:D2}.{2:D3}", Math.Floor(watch.Elapsed.TotalMinutes), watch.Elapsed.Seconds, watch.Elapsed.Milliseconds);
    }

    protected virtual void LogCollectedEntityRevisionsInfo(string cacheInfoContext)
    {
      var cacheInfo = CacheManager.GetCacheInfo(cacheInfoContext);

      // Nothing is logged when the cache manager reports no text.
      if (string.IsNullOrWhiteSpace(cacheInfo))
      {
        return;
      }

      _logger.Info(cacheInfo);
    }

    protected abstract string GetExecutionContext();
    
    /// <summary>
    /// Static and typed to the base class, so every subclass logs under the base class's logger
    /// name.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionCleanUpServiceBase));
  }
}
