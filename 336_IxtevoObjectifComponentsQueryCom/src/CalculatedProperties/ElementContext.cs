/*
 * Fills, for each element id, the name of the element that is its context, resolved from the
 * hierarchical owner id through RiaContextService.TryGetContextId. Owner ids are read from the
 * main query result when one is supplied, and only otherwise queried from IElement. The distinct
 * context ids are then loaded by name in batches. Names the current RIA session may not read are
 * left out, so those elements keep an empty value. The revision overload produces empty tables.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using NHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public class ElementContext : CalculatedQueryProperty<IElement>
    {        
        public override Type PropertyType => typeof(string);

        public override CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind PropertyTypeKind
        {
            get { return CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind.Text; }
        }

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> elementIds, 
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
            // The id table maps each element id to itself, while the value table starts at an
            // empty string for every element.
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)id));

            // Query HierarchicalOwnerIds
            if (!TryGetContextIdsFromQueryResult(mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, out var contextIdsByElementKey))
            {
                // This query runs only when the main result is null or empty. A non-empty result
                // in which no row has an owner id still counts as success and yields no contexts.
                contextIdsByElementKey = QueryContextIds(nhSession, elementIds);
            }

            // Query context names
            var contextIds = new HashSet<long> (contextIdsByElementKey.Values);
            // The HashSet collapses elements that share one context into a single lookup, and an
            // empty set skips the name query.
            if (contextIds.Any())
            {
                var elementNamesById = QueryElementNames(nhSession, contextIds);
                foreach (var id in elementIds)
                {
                    // Both lookups must succeed: an element without a resolved context, or whose
                    // context name was filtered out, keeps its empty string.
                    if (contextIdsByElementKey.TryGetValue(id, out var contextId)
                        && elementNamesById.TryGetValue(contextId, out var name))
                    {
                        propertyValuesByKey[id] = name;
                    }
                }
            }            
        }

        private bool TryGetContextIdsFromQueryResult(IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, out Dictionary<string, long> result)
        {
            result = new Dictionary<string, long>();
            if (mainQueryResult == null || !mainQueryResult.Any())
            {
                return false;
            }
            
            // Rows missing either column are skipped, and the first usable row for an id wins;
            // later duplicates are ignored.
            foreach (Hashtable hashtable in mainQueryResult)
            {
                var id = hashtable[idResultAlias];
                var hierarchicalOwnerId = hashtable[hierarchicalOwnerIdResultAlias];
                if (id == null || hierarchicalOwnerId == null) continue;
                
                string idString = id.ToString();
                string hierarchicalOwnerIdString = hierarchicalOwnerId.ToString();
                if (result.ContainsKey(idString))
                {
                    continue;
                }
                // An owner id that is blank, or that TryGetContextId cannot resolve, leaves the
                // element out of the map. The method still returns true.
                if (!string.IsNullOrWhiteSpace(hierarchicalOwnerIdString) 
                    && RiaContextService.TryGetContextId(hierarchicalOwnerId.ToString(), out long contextId, 
                        out ContextKind _))
                {
                    result.Add(idString, contextId);
                }
            }
            return true;
        }

        /// <summary>
        /// Batches the ids the same way as the names query: up to three IN lists of 1000 per
        /// statement, repeated until the copied list is empty.
        /// </summary>
        private Dictionary<string, long> QueryContextIds(ISession nhSession, IEnumerable<string> elementIds)
        {
            var result = new Dictionary<string, long>();
            var elementIdList = elementIds.ToList();
            while (elementIdList.Count > 0)
            {
                var whereClauses = new List<string>();
                for (var i = 0; i < 3; i++)
                {
                    if (elementIdList.Count <= 0) continue;
                    
                    var range = Math.Min(1000, elementIdList.Count);
                    whereClauses.Add(string.Format($"IElement.IElementID in ({string.Join(", ", elementIdList.GetRange(0, range).Select(ToSqlId))})"));
                    elementIdList.RemoveRange(0, range);
                }
                var sql = $"Select IElementID, HierarchicalOwnerId from IElement Where {string.Join(" OR ", whereClauses)}";
                var rawResult = nhSession.CreateSQLQuery(sql)
                    .SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer())
                    .List().Cast<Hashtable>();
                foreach (Hashtable hashtable in rawResult)
                {
                    // The element id is stringified so it can be matched against the caller's
                    // string keys in GetPropertyValuesByKey.
                    var id = hashtable["IElementID"].ToString();
                    var hierarchicalOwnerId = hashtable["HierarchicalOwnerId"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(hierarchicalOwnerId) && RiaContextService.TryGetContextId(hierarchicalOwnerId, out long contextId, out ContextKind contextKind))
                    {
                        result.Add(id, contextId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Normalises an id through long before it is placed in the SQL, so "007" becomes "7".
        /// Non-integer text throws.
        /// </summary>
        private static string ToSqlId(string id)
        {
            return long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        private Dictionary<long, string> QueryElementNames(ISession nhSession, IEnumerable<long> elementIds)
        {
            // The RIA session supplies the per-element access check applied to each loaded row
            // below.
            var riaSession = nhSession.GetRiaSession();
            
            var result = new Dictionary<long, string>();
            var elementIdList = elementIds.ToList();
            while (elementIdList.Count > 0)
            {
                var whereClauses = new List<string>();
                for (var i = 0; i < 3; i++)
                {
                    if (elementIdList.Count <= 0) continue;
                    
                    var range = Math.Min(1000, elementIdList.Count);
                    whereClauses.Add(
                        $"IElement.IElementID in ({string.Join(", ", elementIdList.GetRange(0, range))})");
                    elementIdList.RemoveRange(0, range);
                }

                var sql =
                    $"Select IElementID, Name, EntityTypeName, HierarchicalOwnerId, StereoTypeID, CurrentStateID from IElement Where {string.Join(" OR ", whereClauses)}";
                var rawResult = nhSession.CreateSQLQuery(sql)
                    .SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer())
                    .List().Cast<Hashtable>();
                foreach (Hashtable hashtable in rawResult)
                {
                    var id = Convert.ToInt64(hashtable["IElementID"]);
                    var name = hashtable["Name"].ToString();
                    // The stored type name is prefixed with the entities namespace to form the
                    // full type name that GetElementAccessKind receives.
                    var entityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities." +
                                         hashtable["EntityTypeName"].ToString();
                    var hierarchicalOwnerId = hashtable["HierarchicalOwnerId"]?.ToString();
                    // Missing stereotype or state ids are passed on as empty strings rather than
                    // null.
                    var stereoTypeId = hashtable["StereoTypeID"] != null ? hashtable["StereoTypeID"].ToString() : String.Empty;
                    var currentStateId = hashtable["CurrentStateID"] != null ? hashtable["CurrentStateID"].ToString() : String.Empty;

                    var elementAccessKind = riaSession.GetElementAccessKind(id, hierarchicalOwnerId, entityTypeName, stereoTypeId, currentStateId);
                    // A row is dropped only when some access is reported but Read is absent. For
                    // example, Write alone is skipped, Read|Write is kept, and None is kept.
                    if (elementAccessKind != AccessKind.None && !elementAccessKind.HasFlag(AccessKind.Read))
                    {
                        continue;
                    }

                    result.Add(id, name);

                }
            }
            return result;
        }
        
        //No entities handled
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // All three tables come back empty whatever ids are passed, and the id list is left
            // untouched.
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }
    }
}
