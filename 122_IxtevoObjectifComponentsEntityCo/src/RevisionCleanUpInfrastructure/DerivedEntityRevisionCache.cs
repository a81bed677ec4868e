/*
 * Extends the per-type revision cache with an index from an entity type string, produced by the
 * supplied function, to the OriginalIds of entities of that type. Two such indexes are kept: one
 * across the whole run and one for the current iteration. The base class clears the
 * current-iteration index at the start of each AddRevisionsToCache call through
 * CleanUpCurrentIterationCache. Callers query either index with a list of type names and get back
 * merged, de-duplicated OriginalIds.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
  internal class DerivedEntityRevisionCache<TType>
    : EntityRevisionCache<TType>, IDerivedEntityRevisionCache where TType : class, IRevision
  {
    public DerivedEntityRevisionCache(Func<TType, string> getEntityTypeFunc)
    {
      GetEntityTypeFunc = getEntityTypeFunc;
    }

    protected Func<TType, string> GetEntityTypeFunc { get; private set; }

    /// <summary>
    /// The base calls this only for the first revision of each OriginalId, after that revision has
    /// been cached.
    /// </summary>
    protected override void RevisionAdded(TType entityRevision)
    {
      base.RevisionAdded(entityRevision);

      var entityType = GetEntityTypeFunc(entityRevision);

      HashSet<long> uniqueIdOfEntities;

      if (!_entityOriginalIdsByEntityType.TryGetValue(entityType, out uniqueIdOfEntities))
      {
        uniqueIdOfEntities = new HashSet<long>();

        _entityOriginalIdsByEntityType.Add(entityType, uniqueIdOfEntities);
      }

      var uniqueEntityId = entityRevision.OriginalId;

      // HashSet.Add returns false when this type already holds the OriginalId; in that case the id
      // is not appended to the current-iteration list a second time.
      var entityTypeFound = uniqueIdOfEntities.Add(uniqueEntityId);

      if (!entityTypeFound)
      {
        return;
      }

      IList<long> currentIterationUniqueIdOfEntities;

      if (!_currentIterationEntityOriginalIdsByEntityType.TryGetValue(entityType, out currentIterationUniqueIdOfEntities))
      {
        currentIterationUniqueIdOfEntities = new List<long>();

        _currentIterationEntityOriginalIdsByEntityType.Add(entityType, currentIterationUniqueIdOfEntities);
      }

      currentIterationUniqueIdOfEntities.Add(uniqueEntityId);
    }

    /// <summary>
    /// Merges the current-iteration ids of the given types in type order, skipping unknown types
    /// and duplicates; e.g. A→[1,2] and B→[2,3] give [1,2,3] and true. When nothing matches, it
    /// returns false with an empty list.
    /// </summary>
    public bool TryGetCurrentIterationEntityOriginalIdsByEntityTypes(IList<string> entityTypes, out List<long> entityOriginalIds)
    {
      entityOriginalIds = new List<long>();

      foreach (var entityType in entityTypes)
      {
        IList<long> uniqueIdOfEntities;

        if (!_currentIterationEntityOriginalIdsByEntityType.TryGetValue(entityType, out uniqueIdOfEntities))
        {
          continue;
        }

        foreach (var uniqueId in uniqueIdOfEntities)
        {
          if (!entityOriginalIds.Contains(uniqueId))
          {
            entityOriginalIds.Add(uniqueId);
          }
        }
      }

      return entityOriginalIds.Count > 0;
    }

    /// <summary>
    /// Same merge as above but over the run-wide index, so ids cached in earlier iterations are
    /// included.
    /// </summary>
    public bool TryGetEntityOriginalIdsByEntityTypes(IList<string> entityTypes, out List<long> entityOriginalIds)
    {
      entityOriginalIds = new List<long>();

      foreach (var entityType in entityTypes)
      {
        HashSet<long> uniqueIdOfEntities;

        if (!_entityOriginalIdsByEntityType.TryGetValue(entityType, out uniqueIdOfEntities))
        {
          continue;
        }

        foreach (var uniqueId in uniqueIdOfEntities)
        {
          if (!entityOriginalIds.Contains(uniqueId))
          {
            entityOriginalIds.Add(uniqueId);
          }
        }
      }

      return entityOriginalIds.Count > 0;
    }

    /// <summary>
    /// Clears the derived current-iteration index together with the base list, so both describe the
    /// same pass.
    /// </summary>
    public override void CleanUpCurrentIterationCache()
    {
      base.CleanUpCurrentIterationCache();
      _currentIterationEntityOriginalIdsByEntityType.Clear();
    }

    private IDictionary<string, HashSet<long>> _entityOriginalIdsByEntityType = new Dictionary<string, HashSet<long>>();
    private IDictionary<string, IList<long>> _currentIterationEntityOriginalIdsByEntityType = new Dictionary<string, IList<long>>();
  }
}
