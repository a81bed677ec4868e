/*
 * Memoizes GetStereoTypeWithAllSubStereoTypes results per stereotype, for one context id set at a
 * time. A call with a different set discards every entry and starts a new cache for that set.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    /// <summary>
    /// Caches for a given context the result of calculating a stereotype with all its substereotypes.
    /// </summary>
    internal class ContextStereoTypeCache
    {
        private Dictionary<IStereoType, List<IStereoType>> _stereoTypeCache;
        private HashSet<long> _contextIdsForCache;

        public List<IStereoType> GetStereoTypeWithAllSubStereoTypesForContext(RiaSession session, IStereoType stereoType,
            HashSet<long> contextIds)
        {
            // The sets are compared by count and containment, so order is irrelevant. For example,
            // a cache for {1,2} is reused for {2,1}, while {1,3} resets it. The first call always
            // starts a cache.
            if (_contextIdsForCache == null || contextIds.Count != _contextIdsForCache.Count ||
                contextIds.Any(id => !_contextIdsForCache.Contains(id)))
            {
                _contextIdsForCache = contextIds;
                _stereoTypeCache = new Dictionary<IStereoType, List<IStereoType>>();
            }

            // Keys use IStereoType equality. Repeated calls return the same list instance, which
            // UserDefinedPropertyInfo copies through ToList or AddRange before keeping it.
            if (!_stereoTypeCache.TryGetValue(stereoType, out var list))
            {
                list = stereoType.GetStereoTypeWithAllSubStereoTypes(session, contextIds).ToList();
                _stereoTypeCache.Add(stereoType, list);
            }

            return list;
        }
    }
}
