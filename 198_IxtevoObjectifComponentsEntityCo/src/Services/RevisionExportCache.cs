/*
 * Keeps revision lookups in memory, keyed by entity and revision point; the exporters hand it to
 * relation getters such as GetProject through context.RevisionExportCache. Three maps cover single
 * revisions, owner references and child collections, and each is addressed by a string built from
 * a key and a revision point. The Add methods create an inner map on first use and overwrite any
 * earlier entry with the same key. The TryGet methods report whether an entry exists and cast it
 * to the requested revision type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport.Services
{
    internal class RevisionExportCache : IEntityRevisionCache
    {
        /// <summary>
        /// Revisions are stored by base entity type, then by "{key}_{revisionPointId}"; for
        /// example, key 7 at revision point 3 gives "7_3".
        /// </summary>
        private IDictionary<string, IDictionary<string, object>> _entityTypeToRevisionCaches = new Dictionary<string, IDictionary<string, object>>();
        /// <summary>
        /// Owner references are stored by "{baseEntityType}_{ownerKeyName}", then by
        /// "{ownerKey}_{revisionPointId}".
        /// </summary>
        private Dictionary<string, IDictionary<string, object>> _entityOwnerReferenceToRevisionCaches = new Dictionary<string, IDictionary<string, object>>();
        /// <summary>
        /// Child collections use the same two-level keys as the owner references.
        /// </summary>
        private Dictionary<string, IDictionary<string, IList<object>>> _entityCollectionToRevisionCaches = new Dictionary<string, IDictionary<string, IList<object>>>();

        public void AddOwnerRevisionReferenceToCache(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, object ownerReference)
        {
            var cacheKey = baseEntityType + "_" + ownerKeyName;
            IDictionary<string, object> revisionOwnerCache;
            if (!_entityOwnerReferenceToRevisionCaches.TryGetValue(cacheKey, out revisionOwnerCache))
            {
                revisionOwnerCache = new Dictionary<string, object>();
                _entityOwnerReferenceToRevisionCaches[cacheKey] = revisionOwnerCache;
            }

            // A null owner reference is stored like any other value, so a later lookup for this
            // key succeeds and yields null.
            var ownerReferenceKey = string.Format("{0}_{1}", ownerKey, revisionPointId);
            revisionOwnerCache[ownerReferenceKey] = ownerReference;
        }

        public void AddRevisionCollectionToCache(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, IList<object> revisionCollection)
        {
            var cacheKey = baseEntityType + "_" + ownerKeyName;
            IDictionary<string, IList<object>> revisionCollectionCache;
            if (!_entityCollectionToRevisionCaches.TryGetValue(cacheKey, out revisionCollectionCache))
            {
                revisionCollectionCache = new Dictionary<string, IList<object>>();
                _entityCollectionToRevisionCaches[cacheKey] = revisionCollectionCache;
            }

            var collectionKey = string.Format("{0}_{1}", ownerKey, revisionPointId);
            revisionCollectionCache[collectionKey] = revisionCollection;
        }

        public void AddRevisionToCache(string baseEntityType, long key, long revisionPointId, object revisionInstance)
        {
            IDictionary<string, object> revisionCache;
            if (!_entityTypeToRevisionCaches.TryGetValue(baseEntityType, out revisionCache))
            {
                revisionCache = new Dictionary<string, object>();
                _entityTypeToRevisionCaches[baseEntityType] = revisionCache;
            }

            var revisionKey = $"{key}_{revisionPointId}";
            revisionCache[revisionKey] = revisionInstance;
        }

        /// <summary>
        /// Returns true whenever the key exists, even when the stored value is null or is not a
        /// TRevisionType; in that case ownerReference comes back null. False means nothing was
        /// cached for this owner and revision point.
        /// </summary>
        public bool TryGetOwnerRevisionReferenceFromCache<TRevisionType>(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, out TRevisionType ownerReference) where TRevisionType : class, IRevision
        {
            ownerReference = null;
            var cacheKey = baseEntityType + "_" + ownerKeyName;
            var ownerReferenceKey = string.Format("{0}_{1}", ownerKey, revisionPointId);
            IDictionary<string, object> revisionOwnerCache;
            object result;
            if (!_entityOwnerReferenceToRevisionCaches.TryGetValue(cacheKey, out revisionOwnerCache) || !revisionOwnerCache.TryGetValue(ownerReferenceKey, out result))
            {
                return false;
            }
            ownerReference = result as TRevisionType;
            return true;
        }

        public bool TryGetRevisionCollectionFromCache<TRevisionType>(string baseEntityType, string ownerKeyName, long ownerKey, long revisionPointId, out IList<TRevisionType> revisionCollection) where TRevisionType : class, IRevision
        {
            // The out list is always a new list, so callers get an empty list on a miss rather
            // than null.
            revisionCollection = new List<TRevisionType>();
            var cacheKey = baseEntityType + "_" + ownerKeyName;
            var collectionKey = string.Format("{0}_{1}", ownerKey, revisionPointId);
            IDictionary<string, IList<object>> revisionCollectionCache;
            IList<object> result;
            // A stored null collection counts as a miss, unlike a stored null owner reference.
            if (!_entityCollectionToRevisionCaches.TryGetValue(cacheKey, out revisionCollectionCache) || !revisionCollectionCache.TryGetValue(collectionKey, out result) || result == null)
            {
                return false;
            }
            foreach (var item in result)
            {
                // Items of other types are skipped, so the result can be shorter than the cached
                // list while the method still returns true.
                if (item is TRevisionType entityRevision)
                    revisionCollection.Add(entityRevision);
            }
            return true;
        }

        /// <summary>
        /// As with the owner lookup, a present key returns true even if the cast yields null.
        /// </summary>
        public bool TryGetRevisionFromCache<TRevisionType>(string baseEntityType, long key, long revisionPointId, out TRevisionType revisionInstance) where TRevisionType : class, IRevision
        {
            revisionInstance = default(TRevisionType);
            IDictionary<string, object> revisionCache;
            if (!_entityTypeToRevisionCaches.TryGetValue(baseEntityType, out revisionCache))
            {
                return false;
            }
            var revisionKey = $"{key}_{revisionPointId}";
            object result;
            if (!revisionCache.TryGetValue(revisionKey, out result))
            {
                return false;
            }
            revisionInstance = result as TRevisionType;
            return true;
        }
    }
}
