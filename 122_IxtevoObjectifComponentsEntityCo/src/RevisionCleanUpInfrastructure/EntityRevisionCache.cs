/*
 * Caches the revisions of one type TType for a clean-up run, keyed by revision Id, with side
 * indexes from entity OriginalId to its revision Ids and between OriginalId and Uuid.
 * AddRevisionsToCache accepts a mixed list and keeps only the TType instances. It reports which
 * entities it saw for the first time in that call, so callers can widen the search iteration by
 * iteration. Lookups read these indexes. DeleteRevisions hands every cached revision to the
 * NHibernate session and either deletes or saves it, depending on its DeletedRevisionStub flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
  internal class EntityRevisionCache<TType> : IEntityRevisionCache
    where TType : class, IRevision
  {
    /// <summary>
    /// The returned list is the internal current-iteration list itself, and the next call clears it
    /// at its first line, so callers must copy it to keep it past that call.
    /// </summary>
    public List<long> AddRevisionsToCache<TRevisionType>(IList<TRevisionType> revisionsToAdd) where TRevisionType : class, IRevision
    {
      CleanUpCurrentIterationCache();

      foreach (var entityRevision in revisionsToAdd)
      {
        // Items that are not TType are skipped, so one mixed list can be fed to caches of several
        // types.
        var revisionType = entityRevision as TType;

        if (revisionType == null)
        {
          continue;
        }

        var revisionInstanceId = revisionType.Id;

        // A revision already cached under its Id is ignored entirely, so repeated input is
        // harmless.
        if (_revisionsCache.ContainsKey(revisionInstanceId))
        {
          continue;
        }

        _revisionsCache.Add(revisionInstanceId, revisionType);

        HashSet<long> uniqueIdsOfRevisions;

        if (!_revisionIdsByUniqueIdOfEntity.TryGetValue(entityRevision.OriginalId, out uniqueIdsOfRevisions))
        {
          uniqueIdsOfRevisions = new HashSet<long>();
          _revisionIdsByUniqueIdOfEntity[entityRevision.OriginalId] = uniqueIdsOfRevisions;
        }

        uniqueIdsOfRevisions.Add(entityRevision.Id);

        var uniqueIdOfEntity = revisionType.OriginalId;

        // An entity seen in any earlier call is not reported again; e.g. revisions 10 and 11 of
        // entity 5 are both cached by Id, but 5 appears only once in the results across all calls.
        if (processedUniqueIdsOfEntities.Contains(uniqueIdOfEntity))
        {
          continue;
        }

        processedUniqueIdsOfEntities.Add(uniqueIdOfEntity);
        currentIterationCache.Add(uniqueIdOfEntity);

        RevisionAdded(revisionType);
      }

      return currentIterationCache;
    }

    /// <summary>
    /// Records the Uuid links once per entity, since the caller guards on processed OriginalIds;
    /// one Uuid can gather several OriginalIds, and each OriginalId keeps the Uuid of its first
    /// cached revision.
    /// </summary>
    protected virtual void RevisionAdded(TType entityRevision)
    {
      var uuid = entityRevision.Uuid.ToString();

      HashSet<long> uniqueIdOfEntities;

      if (!_entityOriginalIdsByUuids.TryGetValue(uuid, out uniqueIdOfEntities))
      {
        uniqueIdOfEntities = new HashSet<long>();
        _entityOriginalIdsByUuids[uuid] = uniqueIdOfEntities;
      }

      uniqueIdOfEntities.Add(entityRevision.OriginalId);

      _uuidsByUniqueIdsOfEntity[entityRevision.OriginalId] = uuid;
    }

    public virtual void CleanUpCurrentIterationCache()
    {
      currentIterationCache.Clear();
    }

    /// <summary>
    /// Returns every cached revision of one entity that is also a TRevisionType, or an empty list
    /// when the OriginalId is unknown.
    /// </summary>
    public IList<TRevisionType> GetInstancesOfRevision<TRevisionType>(long revisionOriginalEntityId) where TRevisionType : class, IRevision
    {
      var instancesOfRevision = new List<TRevisionType>();

      HashSet<long> uniqueIdsOfRevisions;

      if (!_revisionIdsByUniqueIdOfEntity.TryGetValue(revisionOriginalEntityId, out uniqueIdsOfRevisions))
      {
        return instancesOfRevision;
      }

      foreach (var revisionInstanceId in uniqueIdsOfRevisions)
      {
        TType revision;

        if (_revisionsCache.TryGetValue(revisionInstanceId, out revision))
        {
          var type = revision as TRevisionType;

          if (type != null)
          {
            instancesOfRevision.Add(type);
          }
        }
      }

      return instancesOfRevision;
    }

    /// <summary>
    /// Returns null both when the Id is not cached and when the cached revision is not a
    /// TRevisionType.
    /// </summary>
    public TRevisionType GetInstanceOfRevision<TRevisionType>(long revisionInstanceId) where TRevisionType : class, IRevision
    {
      TType revision;
      _revisionsCache.TryGetValue(revisionInstanceId, out revision);
      return revision as TRevisionType;
    }

    /// <summary>
    /// Collects the distinct Uuids of entities that have at least one cached revision assignable to
    /// revisionType, checking each entity only once.
    /// </summary>
    public List<string> GetEntityUniqueIdentifiers(Type revisionType)
    {
      var foundEntityIds = new HashSet<long>();
      var foundUuids = new HashSet<string>();

      foreach (var revisions in _revisionsCache.Values)
      {
        if (!revisionType.IsInstanceOfType(revisions))
        {
          continue;
        }

        if (foundEntityIds.Contains(revisions.OriginalId))
        {
          continue;
        }

        foundEntityIds.Add(revisions.OriginalId);

        string uuid;
        if (_uuidsByUniqueIdsOfEntity.TryGetValue(revisions.OriginalId, out uuid))
        {
          foundUuids.Add(uuid);
        }
      }

      return foundUuids.ToList();
    }

    public string GetTypeName()
    {
      return typeof(TType).Name;
    }

    public long GetCount()
    {
      return _revisionsCache.Count;
    }

    public void DeleteRevisions(ISession session)
    {
      if (GetCount() == 0)
      {
        return;
      }

      // Iterates a snapshot because the loop removes entries from the dictionary. Stub revisions
      // are saved and stay cached; all other revisions are deleted through the session and dropped
      // from the Id cache, while the OriginalId and Uuid indexes stay as they were.
      foreach (var revision in _revisionsCache.Values.ToList())
      {
        if (revision.DeletedRevisionStub)
        {
          session.SaveOrUpdate(revision);
        }
        else
        {
          session.Delete(revision);

          if (_revisionsCache.ContainsKey(revision.Id))
          {
            _revisionsCache.Remove(revision.Id);
          }
        }
      }
    }

    /// <summary>
    /// Clears the flag on every cached revision, so a later DeleteRevisions deletes each of them
    /// instead of saving it.
    /// </summary>
    public void ResetDeletedRevisionStubFlags()
    {
      if (GetCount() == 0)
      {
        return;
      }

      foreach (var revision in _revisionsCache.Values.ToList())
      {
        revision.DeletedRevisionStub = false;
      }
    }

    /// <summary>
    /// Covers every entity reported since the cache was created, not only those of the current
    /// iteration.
    /// </summary>
    public List<long> GetEntityOriginalIds()
    {
      return processedUniqueIdsOfEntities.ToList();
    }

    public bool ContainsRevision<TRevisionType>(TRevisionType revision) where TRevisionType : class, IRevision
    {
      return _revisionsCache.ContainsKey(revision.Id);
    }

    /// <summary>
    /// Reads the OriginalId-to-Uuid map, which RevisionAdded fills once per entity.
    /// </summary>
    public bool ContainsVersionedEntity(long entityOriginalId)
    {
      return _uuidsByUniqueIdsOfEntity.ContainsKey(entityOriginalId);
    }

    private readonly IDictionary<string, HashSet<long>> _entityOriginalIdsByUuids = new Dictionary<string, HashSet<long>>();
    private readonly IDictionary<long, HashSet<long>> _revisionIdsByUniqueIdOfEntity = new Dictionary<long, HashSet<long>>();
    private readonly IDictionary<long, string> _uuidsByUniqueIdsOfEntity = new Dictionary<long, string>();
    
    private readonly IDictionary<long, TType> _revisionsCache = new Dictionary<long, TType>();
    private readonly HashSet<long> processedUniqueIdsOfEntities = new HashSet<long>();

    private List<long> currentIterationCache = new List<long>();
  }
}
