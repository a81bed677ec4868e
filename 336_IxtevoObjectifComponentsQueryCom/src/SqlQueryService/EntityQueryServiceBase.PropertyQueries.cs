/*
 * Turns rows of the main SQL result, held as Hashtables keyed by column aliases, into entity ids
 * and loads the property values shown beside them. Static helpers store on each TableInfo the
 * row-key aliases and qualified SQL fields taken from the NHibernate persister, and rows are later
 * read through those aliases. The Execute methods batch the identifiers found in Result into IN
 * lists, run follow-up SQL and keep the results in dictionaries on the instance, keyed by entity
 * id or query property uuid. GetAdditionalObservedEntityIds reads one row plus the
 * calculated-property dictionary, so the calculated-property pass must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using NHibernate;
using NHibernate.Persister.Entity;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Builds an EntityId for each joined table of one result row, then returns a filtered list
        /// of those ids plus ids supplied by calculated properties. The out dictionary maps each
        /// table key to the id built from it before filtering, so it can hold ids the returned list
        /// drops. It never holds an id equal to the row's own context entity. subtypeNamesResult
        /// supplies rows with an "Id" column and a SUBTYPE_NAME column that override the type name.
        /// </summary>
        protected IList<EntityId> GetAdditionalObservedEntityIds(
            EntityId rowContextEntityId,
            Hashtable sqlResultRow,
            IEnumerable<Hashtable> subtypeNamesResult,
            out Dictionary<Guid, EntityId> additionalObservedEntityIdsByReferencingTableInfoGuid)
        {
            IList<EntityId> additionalObservedEntityIds = new List<EntityId>();
            additionalObservedEntityIdsByReferencingTableInfoGuid = new Dictionary<Guid, EntityId>();
            // The entry keyed by QueryType.Uuid is skipped. Keys come from a dictionary, so the
            // Add into the out dictionary below cannot meet a duplicate key.
            foreach (KeyValuePair<Guid, TableInfo> tableInfo in TableInfos.Where(ti => ti.Key != QueryType.Uuid))
            {
                string idAsString;
                // A Hashtable returns null for a missing key, so an absent column and a SQL NULL
                // are treated alike.
                object identifierAsObject = sqlResultRow[tableInfo.Value.IdentifierAlias];
                object versionAsObject = sqlResultRow[tableInfo.Value.VersionAlias];
                object entityTypeNameAsObject = null;
                if (tableInfo.Value.EntityTypeNameAlias != null &&
                    sqlResultRow.ContainsKey(tableInfo.Value.EntityTypeNameAlias))
                {
                    entityTypeNameAsObject = sqlResultRow[tableInfo.Value.EntityTypeNameAlias];
                }

                // A table with no identifier or version in this row yields no id, so the version
                // cast further down only sees rows where the version is present.
                if (identifierAsObject == null ||
                    versionAsObject == null)
                {
                    continue;
                }

                if (tableInfo.Value.HierarchicalOwnerIdAlias != null &&
                    sqlResultRow.ContainsKey(tableInfo.Value.HierarchicalOwnerIdAlias))
                {
                    object hierarchicalOwnerIdResult = sqlResultRow[tableInfo.Value.HierarchicalOwnerIdAlias];
                    if (hierarchicalOwnerIdResult != null)
                    {
                        hierarchicalOwnerIdResult.ToString();
                    }
                }

                idAsString = identifierAsObject.ToString();
                Type contextType = tableInfo.Value.ContextType;
                string entityTypeName = contextType.FullName;
                string entityTypeId;
                // Known types are matched on their short Name, not FullName. For example, with
                // context type Base and row type name "Derived", the full name of Derived is used
                // only if Derived is assignable to Base; otherwise the context type's name stays.
                if (entityTypeNameAsObject != null)
                {
                    string queriedEntityTypeName = entityTypeNameAsObject.ToString();
                    Type entityType = EntityService.GetKnownEntityTypes().FirstOrDefault(t => t.Name == queriedEntityTypeName);
                    if (entityType != null &&
                        contextType.IsAssignableFrom(entityType))
                    {
                        entityTypeName = entityType.FullName;
                        contextType = entityType;
                    }

                    // The type id is the top-most supertype of the matched type even when that
                    // type failed the assignability check, and falls back to ContextEntityType
                    // when no known type has that name.
                    entityTypeId = EntityService.GetTopMostSuperType(entityType ?? tableInfo.Value.ContextEntityType).FullName;
                    // A subtype row whose "Id" text equals this identifier overrides the type name
                    // with its SUBTYPE_NAME value, whatever the known-type match above chose.
                    // Subtype rows with a null Id are ignored.
                    Hashtable entityData = subtypeNamesResult.FirstOrDefault(r => r["Id"] != null &&
                                                                                  r["Id"].ToString() == idAsString);
                    if (entityData != null)
                    {
                        object entityTypeObject = entityData[SUBTYPE_NAME];
                        if (entityTypeObject != null)
                        {
                            entityTypeName = entityTypeObject.ToString();
                        }
                    }
                }
                else
                {
                    // Without a type-name column, both the name and the type id come from the
                    // table's context type.
                    entityTypeName = contextType.FullName;
                    entityTypeId = EntityService.GetTopMostSuperType(contextType).FullName;
                }

                object versionObject = sqlResultRow[tableInfo.Value.VersionAlias];
                // When a stereotype alias is set, its row value is converted with ToString, so
                // that column is expected to hold a value.
                string stereoTypeId = !string.IsNullOrEmpty(tableInfo.Value.StereoTypeIdAlias)
                                          ? sqlResultRow[tableInfo.Value.StereoTypeIdAlias].ToString()
                                          : null;
                string currentStateId = GetCurrentStateIdResult(tableInfo.Value.CurrentStateIdAlias, sqlResultRow);
                // The hierarchical owner id is null when the alias is unset or the row's value is
                // null. GetEntityContextId then derives both the context id and its kind from that
                // string.
                string hierarchicalOwnerId = !string.IsNullOrEmpty(tableInfo.Value.HierarchicalOwnerIdAlias) &&
                                             sqlResultRow[tableInfo.Value.HierarchicalOwnerIdAlias] != null
                                                 ? sqlResultRow[tableInfo.Value.HierarchicalOwnerIdAlias].ToString()
                                                 : null;
                ContextKind hierarchicalOwnerKind;
                long entityContextId = GetEntityContextId(hierarchicalOwnerId, out hierarchicalOwnerKind);
                // The (long) cast unboxes, so the version column must arrive boxed as a long; any
                // other numeric type throws InvalidCastException.
                var entityId = EntityIdExtension.CreateEntityId(Session,
                                                                entityTypeName,
                                                                entityTypeId,
                                                                idAsString,
                                                                (long)versionObject,
                                                                stereoTypeId,
                                                                currentStateId,
                                                                hierarchicalOwnerId,
                                                                entityContextId,
                                                                hierarchicalOwnerKind);
                // The row's own context entity is not an additional observed entity, so an id
                // equal to it is dropped before either collection is filled.
                if (entityId.Equals(rowContextEntityId))
                {
                    continue;
                }

                additionalObservedEntityIdsByReferencingTableInfoGuid.Add(tableInfo.Key, entityId);
                additionalObservedEntityIds.Add(entityId);
            }

            // The returned list is built here. An id whose EntitySuperTypeId differs from its
            // EntityTypeId is always kept. Otherwise it is kept only if no entry matches it by
            // Equals while differing by EqualsIncludingSubtype. The loop runs over a ToList copy.
            var toRemoveSubTypes = new List<EntityId>();
            foreach (EntityId additionalObservedEntityId in additionalObservedEntityIds.ToList())
            {
                if (additionalObservedEntityId.EntitySuperTypeId != additionalObservedEntityId.EntityTypeId)
                {
                    toRemoveSubTypes.Add(additionalObservedEntityId);
                }
                else if (!additionalObservedEntityIds.Any(id => id.Equals(additionalObservedEntityId) &&
                                                                !id.EqualsIncludingSubtype(additionalObservedEntityId)))
                {
                    toRemoveSubTypes.Add(additionalObservedEntityId);
                }
            }

            // Each calculated property's hashtable is looked up by the row context's Id. A missing
            // key gives null and a non-EntityId value fails the as cast, so only real ids are
            // appended. CalculatedPropertiesAdditionalObservedEntityIds must be non-null here; in
            // this file it is created by ExecuteCalculatedPropertiesQueries.
            foreach (Hashtable calculatedPropertiesAdditionalObservedEntityIds in CalculatedPropertiesAdditionalObservedEntityIds.Values)
            {
                var etherogeneousQueryAdditionalObservedEntityId = calculatedPropertiesAdditionalObservedEntityIds[rowContextEntityId.Id] as EntityId;
                if (etherogeneousQueryAdditionalObservedEntityId != null)
                {
                    toRemoveSubTypes.Add(etherogeneousQueryAdditionalObservedEntityId);
                }
            }

            return toRemoveSubTypes;
        }

        /// <summary>
        /// Drops rows whose hierarchical owner id lies under a Pattern element of the current
        /// element context. One extra SQL query loads the Pattern owner ids, and
        /// IsInPatternPredicate tests each row against them.
        /// </summary>
        protected override IEnumerable<Hashtable> FilterPatternElements(IEnumerable<Hashtable> sqlResult, TableInfo rowContextTableinfo)
        {
            // In SQL LIKE the '_' is itself a single-character wildcard, so the bound pattern
            // matches the context owner id followed by at least one more character.
            string patternHierarchicalOwnerIdQuery = "Select HierarchicalOwnerId from IElement where EntityTypeName = 'Pattern' and HierarchicalOwnerId like :hierarchicalOwnerIdPattern";
            IQuery hierarchicalOwnerIdOfPatternQuery = NHibernateSession.CreateSQLQuery(patternHierarchicalOwnerIdQuery)
                                                                        .SetString("hierarchicalOwnerIdPattern", ElementContextHierarchicalOwnerId + "_%")
                                                                        .SetResultTransformer(new AliasToEntityMapResultTransformer());
            IEnumerable<Hashtable> hierarchicalOwnerIdOfPatternResult = hierarchicalOwnerIdOfPatternQuery.List().Cast<Hashtable>();
            // ToList evaluates the filter once, within this call. Rows lacking the alias pass null
            // to the predicate.
            return sqlResult.Where(ht => !IsInPatternPredicate(ht[rowContextTableinfo.HierarchicalOwnerIdAlias], hierarchicalOwnerIdOfPatternResult)).ToList();
        }

        // uses the natural ids of the userdefined properties to query
        protected override void ExecuteUserDefinedPropertiesQuery()
        {
            // Both lists are deduplicated by hand, so each identifier alias and owner alias is
            // read only once per row even when several user-defined properties share a table.
            var ids = new List<string>();
            var hierarchicalOwnerIdAliases = new List<string>();
            foreach (UserDefinedPropertyInfo userDefinedPropertyInfo in PropertyInfos.Values.OfType<UserDefinedPropertyInfo>())
            {
                if (!ids.Contains(userDefinedPropertyInfo.TableInfo.IdentifierAlias))
                {
                    ids.Add(userDefinedPropertyInfo.TableInfo.IdentifierAlias);
                }

                if (userDefinedPropertyInfo.TableInfo.HierarchicalOwnerIdAlias != null &&
                    !hierarchicalOwnerIdAliases.Contains(userDefinedPropertyInfo.TableInfo.HierarchicalOwnerIdAlias))
                {
                    hierarchicalOwnerIdAliases.Add(userDefinedPropertyInfo.TableInfo.HierarchicalOwnerIdAlias);
                }
            }

            // The context ids found across all result rows are handed to every user-defined
            // property info before its property types are read.
            HashSet<long> contextIds = GetContextIds(hierarchicalOwnerIdAliases, Result);

            var userDefinedPropertyTypeIds = new List<string>();
            foreach (UserDefinedPropertyInfo userDefinedPropertyInfo in PropertyInfos.Values.OfType<UserDefinedPropertyInfo>())
            {
                userDefinedPropertyInfo.InitAdditionalContextIds(contextIds);
                userDefinedPropertyTypeIds.AddRange(userDefinedPropertyInfo.PropertyTypes.Select(
                        propertyType => propertyType.Id.ToString()));
            }

            // The result is reset on each call, so callers see an empty map rather than null when
            // no property types exist.
            UserDefinedPropertiesResult = new Dictionary<string, Dictionary<string, Hashtable>>();

            // Skipping the query when there are no type ids also keeps the PropertyTypeID IN list
            // in GetUserDefinedProperties from being empty.
            if (userDefinedPropertyTypeIds.Any())
            {
                Queue<string> idBlocks = GetIdBlocks(ids, Result, WHERE_IN_ID_BLOCK_SIZE);
                UserDefinedPropertiesResult = GetUserDefinedProperties(NHibernateSession,
                                                                       userDefinedPropertyTypeIds,
                                                                       idBlocks);
            }
        }

        /// <summary>
        /// Collects the distinct context ids encoded in the hierarchical owner ids of all rows.
        /// Null, missing and whitespace values are skipped, and strings that
        /// RiaContextService.TryGetContextId cannot parse add nothing. The HashSet collapses
        /// repeats across rows and aliases.
        /// </summary>
        private static HashSet<long> GetContextIds(IEnumerable<string> hierarchicalOwnerIdAliases, IEnumerable<Hashtable> queryResult)
        {
            var contextIds = new HashSet<long>();
            foreach (Hashtable entity in queryResult)
            {
                foreach (string hierarchicalOwnerIdAlias in hierarchicalOwnerIdAliases)
                {
                    object hierarchicalOwnerIdObject = entity[hierarchicalOwnerIdAlias];
                    if (hierarchicalOwnerIdObject == null)
                    {
                        continue;
                    }

                    string hierarchicalOwnerIdString = hierarchicalOwnerIdObject.ToString();
                    if (string.IsNullOrWhiteSpace(hierarchicalOwnerIdString))
                    {
                        continue;
                    }

                    long contextId = 0;
                    ContextKind contextKind = ContextKind.Undefined;
                    if (RiaContextService.TryGetContextId(hierarchicalOwnerIdString, out contextId, out contextKind))
                    {
                        contextIds.Add(contextId);
                    }
                }
            }

            return contextIds;
        }

        // uses natural ids of domain entities to query
        protected override void ExecuteDomainEntityPropertiesQuery()
        {
            var domainEntityQueryIds = new List<string>();
            var domainEntityQueryPropertyNames = new List<string>();

            var domainDependencyQueryIds = new List<string>();
            var domainDependencyQueryPropertyNames = new List<string>();

            // Infos are split by their table's context entity type. A type assignable to
            // IDomainElement goes only to the element lists, even if it also implements
            // IDomainDependency. A type assignable to neither is not queried.
            foreach (DomainEntityPropertyInfo domainEntityPropertyInfo in PropertyInfos.Values.OfType<DomainEntityPropertyInfo>())
            {
                if (typeof(IDomainElement).IsAssignableFrom(domainEntityPropertyInfo.TableInfo.ContextEntityType))
                {
                    AddDomainEntityPropertyIdToQuery(domainEntityPropertyInfo, domainEntityQueryIds);
                    AddDomainEntityPropertyNameToQuery(domainEntityPropertyInfo, domainEntityQueryPropertyNames);
                }
                else if (typeof(IDomainDependency).IsAssignableFrom(domainEntityPropertyInfo.TableInfo.ContextEntityType))
                {
                    AddDomainEntityPropertyIdToQuery(domainEntityPropertyInfo, domainDependencyQueryIds);
                    AddDomainEntityPropertyNameToQuery(domainEntityPropertyInfo, domainDependencyQueryPropertyNames);
                }
            }

            // GetDomainEntityProperties runs no query for a kind whose block queue is empty.
            Queue<string> domainElementIdBlocks = GetIdBlocks(domainEntityQueryIds, Result, WHERE_IN_ID_BLOCK_SIZE);
            Queue<string> domainDependencyIdBlocks = GetIdBlocks(domainDependencyQueryIds, Result, WHERE_IN_ID_BLOCK_SIZE);

            string selectedDomainElementPropertyNames = GetPropertyNamesQueryBlock(domainEntityQueryPropertyNames);
            string selectedDomainDependencyPropertyNames = GetPropertyNamesQueryBlock(domainDependencyQueryPropertyNames);

            // Element and dependency properties land in one dictionary, keyed by identifier text
            // and then by property name.
            DomainEntityPropertiesResult = GetDomainEntityProperties(NHibernateSession,
                                                                     domainElementIdBlocks, selectedDomainElementPropertyNames,
                                                                     domainDependencyIdBlocks, selectedDomainDependencyPropertyNames);
        }

        /// <summary>
        /// Adds the table's identifier alias once, because several properties of one table share
        /// that alias.
        /// </summary>
        private static void AddDomainEntityPropertyIdToQuery(DomainEntityPropertyInfo domainEntityPropertyInfo, List<string> domainEntityQueryIds)
        {
            if (domainEntityQueryIds.Contains(domainEntityPropertyInfo.TableInfo.IdentifierAlias))
            {
                return;
            }

            domainEntityQueryIds.Add(domainEntityPropertyInfo.TableInfo.IdentifierAlias);
        }

        /// <summary>
        /// Keeps the list distinct, so the IN list built from it names each property once.
        /// </summary>
        private static void AddDomainEntityPropertyNameToQuery(DomainEntityPropertyInfo domainEntityPropertyInfo, List<string> domainEntityQueryPropertyNames)
        {
            if (domainEntityQueryPropertyNames.Contains(domainEntityPropertyInfo.PropertyName))
            {
                return;
            }

            domainEntityQueryPropertyNames.Add(domainEntityPropertyInfo.PropertyName);
        }

        /// <summary>
        /// Turns property names into the body of a SQL IN list made of quoted literals. Embedded
        /// quotes are doubled and null becomes an empty literal. For example, ["Cost", "Owner's"]
        /// becomes 'Cost','Owner''s'; an empty list gives an empty string.
        /// </summary>
        private static string GetPropertyNamesQueryBlock(List<string> domainEntityPropertyNames)
        {
            return string.Join(",", domainEntityPropertyNames.Select(propertyName =>
                                                                     {
                                                                         return "'" + (propertyName ?? string.Empty).Replace("'", "''") + "'";
                                                                     }));
        }

        /// <summary>
        /// Runs the element pass and then the dependency pass against one shared dictionary. Both
        /// passes drain the queues passed in.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Hashtable>> GetDomainEntityProperties(
                        ISession nhSession,
                        Queue<string> domainElementIdBlocks, string selectedDomainElementPropertyNames,
                        Queue<string> domainDependencyIdBlocks, string selectedDomainDependencyPropertyNames)
        {
            var domainEntityProperties = new Dictionary<string, Dictionary<string, Hashtable>>();

            // first search for properties of domain elements
            GetDomainEntityProperties(nhSession,
                                      domainElementIdBlocks,
                                      "SELECT IDomainElementPropertyID, PropertyName, ValueAsString, ValueAsBool, ValueAsLong, ValueAsDouble, ValueAsRtf, ValueAsDouble, ValueAsByteArray, ValueAsDateTime, DomainElementID FROM IDomainElementProperty",
                                      "DomainElementID",
                                      selectedDomainElementPropertyNames,
                                      domainEntityProperties);

            // then search for properties of domain dependencies
            GetDomainEntityProperties(nhSession,
                                      domainDependencyIdBlocks,
                                      "SELECT IDomainDependencyPropertyID, PropertyName, ValueAsString, ValueAsBool, ValueAsLong, ValueAsDouble, ValueAsRtf, ValueAsDouble, ValueAsByteArray, ValueAsDateTime, DomainDependencyID FROM IDomainDependencyProperty",
                                      "DomainDependencyID",
                                      selectedDomainDependencyPropertyNames,
                                      domainEntityProperties);

            return domainEntityProperties;
        }

        /// <summary>
        /// Drains the id block queue, sending one query per group of up to
        /// WHERE_IN_ID_BLOCK_COUNT_PER_QUERY blocks joined with OR and limited to the selected
        /// property names. With a per-query count of 3 and seven queued blocks, three queries carry
        /// 3, 3 and 1 blocks. Each row is stored whole, keyed by the text of its domainEntityKey
        /// column and then by its PropertyName.
        /// </summary>
        private static void GetDomainEntityProperties(
                                        ISession nhSession,
                                        Queue<string> domainEntityIdBlocks,
                                        string queryBase,
                                        string domainEntityKey,
                                        string domainEntityPropertyNames,
                                        Dictionary<string, Dictionary<string, Hashtable>> domainEntityPropertiesResult)
        {
            while (domainEntityIdBlocks.Count > 0)
            {
                var whereClauses = new List<string>();
                // The inner check lets the last group hold fewer blocks than the limit without
                // dequeuing from an empty queue, which would throw.
                for (int i = 0; i < WHERE_IN_ID_BLOCK_COUNT_PER_QUERY; i++)
                {
                    if (domainEntityIdBlocks.Count > 0)
                    {
                        whereClauses.Add(domainEntityKey + " in (" + domainEntityIdBlocks.Dequeue() + ")");
                    }
                }

                string whereClause = string.Join(" OR ", whereClauses);
                // domainEntityKey serves both as the WHERE column and as the result column read
                // back below, so it must name the id column selected in queryBase.
                string givenDomainPropertiesQuery = queryBase + " WHERE (" + whereClause + ") AND [PropertyName] IN (" +
                                                  domainEntityPropertyNames + ")";

                foreach (Hashtable queryResult in nhSession.CreateSQLQuery(givenDomainPropertiesQuery)
                                                           .SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
                {
                    string identifier = queryResult[domainEntityKey].ToString();
                    // The inner Dictionary.Add throws ArgumentException when an identifier already
                    // holds that property name, including when an element and a dependency share
                    // the same id text.
                    if (domainEntityPropertiesResult.ContainsKey(identifier))
                    {
                        domainEntityPropertiesResult[identifier]
                            .Add(queryResult["PropertyName"].ToString(),
                                 queryResult);
                    }
                    else
                    {
                        var domainEntityProperty = new Dictionary<string, Hashtable>()
                        {
                            {queryResult["PropertyName"].ToString(), queryResult}
                        };
                        domainEntityPropertiesResult[identifier] = domainEntityProperty;
                    }
                }
            }
        }

        /// <summary>
        /// Loads user-defined property rows whose PropertyTypeID is among the given ids and whose
        /// ParentID lies in the queued blocks. They are returned keyed by ParentID text, then
        /// PropertyTypeID text. The LEFT JOINs add, for a reference value, the referenced element's
        /// Name and, through PROJECTUSER, USER and DatabaseUser, a user's FullName; either stays
        /// null when nothing matches.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Hashtable>> GetUserDefinedProperties(
                                            ISession nhSession,
                                            IEnumerable<string> propertyTypeIds,
                                            Queue<string> parentIdBlocks)
        {
            var userDefinedProperties = new Dictionary<string, Dictionary<string, Hashtable>>();
            string userDefinedPropertiesQueryBase =
                "SELECT PropertyTypeID, ParentID, ValueAsBool, ValueAsString, ValueAsLong, ValueAsDouble, ValueAsReferenceID, IElement.Name as ValueAsReferenceName, DatabaseUser.FullName as ValueAsUserReferenceName, ValueAsEnumValueID, ValueAsDateTime, ValueAsByteArray From IProperty LEFT JOIN IElement on ValueAsReferenceID = IElementID LEFT JOIN PROJECTUSER on ValueAsReferenceID = PROJECTUSER.ID LEFT JOIN [USER] on PROJECTUSER.[USER] = [USER].ID LEFT JOIN DatabaseUser on DatabaseUser.DatabaseUserID = [USER].DatabaseUserID";

            // The type filter is the same for every batch. Only the ParentID clauses change per
            // query, and they are appended after AND in parentheses so the ORed blocks stay inside
            // the type condition.
            userDefinedPropertiesQueryBase +=
                string.Format(" WHERE PropertyTypeID in ({0})",
                              string.Join(SEPERATOR, propertyTypeIds));

            // Batching mirrors the domain-entity loop: up to WHERE_IN_ID_BLOCK_COUNT_PER_QUERY
            // blocks per query, draining the caller's queue.
            while (parentIdBlocks.Count > 0)
            {
                var whereClauses = new List<string>();
                for (int i = 0; i < WHERE_IN_ID_BLOCK_COUNT_PER_QUERY; i++)
                {
                    if (parentIdBlocks.Count > 0)
                    {
                        whereClauses.Add(string.Format("ParentID in ({0})", parentIdBlocks.Dequeue()));
                    }
                }

                string whereClause = string.Join(" OR ", whereClauses);

                string userDefinedPropertiesQuery = string.Format(
                    "{0} AND ({1})", userDefinedPropertiesQueryBase, whereClause);

                foreach (Hashtable queryResult in nhSession.CreateSQLQuery(userDefinedPropertiesQuery)
                                                           .SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
                {
                    string identifier = queryResult["ParentID"].ToString();
                    // A parent with two rows for the same property type makes the inner Add throw
                    // ArgumentException.
                    if (userDefinedProperties.ContainsKey(identifier))
                    {
                        userDefinedProperties[identifier].Add(queryResult["PropertyTypeID"].ToString(), queryResult);
                    }
                    else
                    {
                        var keyValues = new Dictionary<string, Hashtable>();
                        keyValues.Add(queryResult["PropertyTypeID"].ToString(), queryResult);
                        userDefinedProperties[identifier] = keyValues;
                    }
                }
            }

            return userDefinedProperties;
        }

        // since calculated properties are always based on an evaluation of the specification's query-path, we cannot use some kind of where-clause-expression with ids
        protected override void ExecuteCalculatedPropertiesQueries(IEnumerable<Hashtable> result)
        {
            // The three dictionaries are created only when null and filled with Add keyed by query
            // property uuid. A second call on the same instance, without clearing them, therefore
            // throws on the first uuid already present.
            if (CalculatedPropertiesResult == null)
            {
                CalculatedPropertiesResult = new Dictionary<string, Hashtable>();
            }
            if (CalculatedPropertiesIds == null)
            {
                CalculatedPropertiesIds = new Dictionary<string, Hashtable>();
            }
            if (CalculatedPropertiesAdditionalObservedEntityIds == null)
            {
                CalculatedPropertiesAdditionalObservedEntityIds = new Dictionary<string, Hashtable>();
            }

            foreach (CalculatedPropertyInfo calculatedPropertyInfo in PropertyInfos.Values.OfType<CalculatedPropertyInfo>())
            {
                // Infos without a calculated query property add no entry, so lookups by their uuid
                // find nothing.
                if (calculatedPropertyInfo.CalculatedQueryProperty == null)
                {
                    continue;
                }

                string columnName = calculatedPropertyInfo.TableInfo.IdentifierAlias;
                string hierarchicalOwnerIdAlias = calculatedPropertyInfo.TableInfo.HierarchicalOwnerIdAlias;

                // The identifiers come from the Result property, while the result argument is
                // handed on unchanged. The HashSet passes each identifier once, and null values
                // are skipped.
                var queriedIdentifierIds = new HashSet<string>();
                foreach (Hashtable queryResult in Result)
                {
                    object identfierIdAsObject = queryResult[columnName];
                    if (identfierIdAsObject != null)
                    {
                        queriedIdentifierIds.Add(identfierIdAsObject.ToString());
                    }
                }

                Hashtable calculatedPropertiesIds;
                Hashtable calculatedProperties;
                Hashtable calculatedPropertiesAdditionalObservedEntityIds;

                calculatedPropertyInfo.CalculatedQueryProperty.GetPropertyValuesByKey(NHibernateSession,
                                                                                      result,
                                                                                      columnName,
                                                                                      hierarchicalOwnerIdAlias,
                                                                                      queriedIdentifierIds.ToList(),
                                                                                      out calculatedPropertiesIds,
                                                                                      out calculatedProperties,
                                                                                      out calculatedPropertiesAdditionalObservedEntityIds);
                // All three outputs are stored under the same uuid string.
                // GetAdditionalObservedEntityIds later reads the additional-observed ones back.
                CalculatedPropertiesResult.Add(calculatedPropertyInfo.QueryPropertyUuid.ToString(), calculatedProperties);
                CalculatedPropertiesIds.Add(calculatedPropertyInfo.QueryPropertyUuid.ToString(), calculatedPropertiesIds);
                CalculatedPropertiesAdditionalObservedEntityIds.Add(calculatedPropertyInfo.QueryPropertyUuid.ToString(), calculatedPropertiesAdditionalObservedEntityIds);
            }
        }

        /// <summary>
        /// Works like ExecuteCalculatedPropertiesQueries but for collection properties: it passes
        /// Session instead of NHibernateSession and no hierarchical owner alias. The same
        /// once-per-instance rule applies to its three dictionaries.
        /// </summary>
        protected override void ExecuteCollectionPropertiesQueries(IEnumerable<Hashtable> result)
        {
            if (CollectionPropertiesResult == null)
            {
                CollectionPropertiesResult = new Dictionary<string, Hashtable>();
            }

            if (CollectionPropertiesIds == null)
            {
                CollectionPropertiesIds = new Dictionary<string, Hashtable>();
            }

            if (CollectionPropertiesAdditionalObservedEntityIds == null)
            {
                CollectionPropertiesAdditionalObservedEntityIds = new Dictionary<string, Hashtable>();
            }

            foreach (CollectionPropertyInfo collectionPropertyInfo in PropertyInfos.Values.OfType<CollectionPropertyInfo>())
            {
                if (collectionPropertyInfo.CollectionQueryProperty == null)
                {
                    continue;
                }

                string columnName = collectionPropertyInfo.TableInfo.IdentifierAlias;
                var queriedIdentifierIds = new HashSet<string>();
                foreach (Hashtable queryResult in Result)
                {
                    object identfierIdAsObject = queryResult[columnName];
                    if (identfierIdAsObject != null)
                    {
                        queriedIdentifierIds.Add(identfierIdAsObject.ToString());
                    }
                }

                Hashtable collectionPropertiesIds;
                Hashtable collectionProperties;
                Hashtable collectionPropertiesAdditionalObservedEntityIds;

                collectionPropertyInfo.CollectionQueryProperty.GetPropertyValuesByKey(Session,
                                                                                      result,
                                                                                      queriedIdentifierIds.ToList(),
                                                                                      out collectionPropertiesIds,
                                                                                      out collectionProperties,
                                                                                      out collectionPropertiesAdditionalObservedEntityIds);
                CollectionPropertiesResult.Add(collectionPropertyInfo.QueryPropertyUuid.ToString(), collectionProperties);
                CollectionPropertiesIds.Add(collectionPropertyInfo.QueryPropertyUuid.ToString(), collectionPropertiesIds);
                CollectionPropertiesAdditionalObservedEntityIds.Add(collectionPropertyInfo.QueryPropertyUuid.ToString(), collectionPropertiesAdditionalObservedEntityIds);
            }
        }

        /// <summary>
        /// Only element types get a stereotype column. The table alias is that of the subclass
        /// table mapping the StereoType property. The row-key alias is that table alias plus
        /// StereoTypeID with no separator, and the field is the dotted SQL reference. If the
        /// generated table alias were t1, they become t1StereoTypeID and t1.StereoTypeID.
        /// </summary>
        protected static void SetStereoTypeField(TableInfo tableInfo)
        {
            if (!typeof(IElement).IsAssignableFrom(tableInfo.ContextEntityType))
            {
                return;
            }

            int tableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber("StereoType");
            string tableAlias = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);

            tableInfo.StereoTypeIdAlias = string.Format("{0}{1}", tableAlias, "StereoTypeID");
            tableInfo.StereoTypeIdField = string.Format("{0}.{1}", tableAlias, "StereoTypeID");
        }

        /// <summary>
        /// Leaves both hierarchical owner values null when the persister maps no column for the
        /// property; GetAdditionalObservedEntityIds and ExecuteUserDefinedPropertiesQuery check for
        /// that null. Unlike the stereotype helpers, the row-key alias here comes from NHibernate's
        /// own column alias generation, and only the first mapped column is used.
        /// </summary>
        protected virtual void AddHierarchicalOwnerIdColumn(TableInfo tableInfo)
        {
            string columnName = tableInfo.EntityPersister.TryGetPropertyColumnNames(HIERARCHICAL_OWNER_ID_PROPERTY).FirstOrDefault();
            if (string.IsNullOrEmpty(columnName))
            {
                return;
            }

            int tableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber(HIERARCHICAL_OWNER_ID_PROPERTY);
            string columnAlias = tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(HIERARCHICAL_OWNER_ID_PROPERTY, tableInfo.Alias).FirstOrDefault();
            string tableAlias = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);

            tableInfo.HierarchicalOwnerIdAlias = columnAlias;
            tableInfo.HierarchicalOwnerIdField = tableAlias + "." + columnName;
        }

        /// <summary>
        /// Fills the identifier alias and field like the hierarchical owner column, but with no
        /// guard. The methods above read every row through IdentifierAlias.
        /// </summary>
        protected static void SetIdentifierField(TableInfo tableInfo)
        {
            int tableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber(tableInfo.EntityPersister.IdentifierPropertyName);
            string tableAlias = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);
            string idFieldName = tableInfo.EntityPersister.TryGetPropertyColumnNames(tableInfo.EntityPersister.IdentifierPropertyName).FirstOrDefault();
            tableInfo.IdentifierAlias = tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(tableInfo.EntityPersister.IdentifierPropertyName, tableInfo.Alias).FirstOrDefault();
            tableInfo.IdentifierField = tableAlias + "." + idFieldName;
        }

        /// <summary>
        /// Takes the table through the StereoType property, so CurrentStateID is read from the same
        /// subclass table as the stereotype. Non-element types keep no alias, which
        /// GetCurrentStateIdResult answers with null.
        /// </summary>
        protected static void SetCurrentStateField(TableInfo tableInfo)
        {
            if (!typeof(IElement).IsAssignableFrom(tableInfo.ContextEntityType))
            {
                return;
            }

            int tableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber("StereoType");
            string tableAlias = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);

            tableInfo.CurrentStateIdAlias = string.Format("{0}{1}", tableAlias, "CurrentStateID");
            tableInfo.CurrentStateIdField = string.Format("{0}.{1}", tableAlias, "CurrentStateID");
        }

        /// <summary>
        /// Returns the row's current state id as text, or null when no alias is set or the row
        /// holds no value under it.
        /// </summary>
        protected static string GetCurrentStateIdResult(string currentStateIdAlias, Hashtable sqlResultRow)
        {
            if (string.IsNullOrEmpty(currentStateIdAlias))
            {
                return null;
            }

            object currentStateIdResult = sqlResultRow[currentStateIdAlias];
            if (currentStateIdResult != null)
            {
                return currentStateIdResult.ToString();
            }

            return null;
        }

        internal void SetIsQueryWithIdColumnsOnly()
        {
            IsQueryWithIdColumnsOnly = true;
        }
    }
}
