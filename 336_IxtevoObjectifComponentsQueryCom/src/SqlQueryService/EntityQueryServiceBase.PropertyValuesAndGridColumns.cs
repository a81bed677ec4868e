/*
 * Turns rows of a raw SQL result, each a Hashtable keyed by column alias, into display values for
 * each kind of query property, and describes the grid columns for the query. User-defined, domain
 * entity, calculated and collection values are not read from the row itself. Instead, the row's
 * entity id is used to look them up in result dictionaries (UserDefinedPropertiesResult,
 * DomainEntityPropertiesResult, CalculatedPropertiesResult, CollectionPropertiesResult and the id
 * dictionaries), which must be filled before these methods run. Unit converters are cached per
 * query property uuid in ConvertersByPropertyUuid and are initialized with Session before every
 * conversion. QueryEntityWrapperSubtypeNames runs batched follow-up SQL queries for subtype names,
 * and GetGridColumns yields one column description per resolvable query property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

using log4net;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        /// <summary>
        /// Extracts the context id from a hierarchicalOwnerId string.
        /// Returns 0L if no context id was found.
        /// Returns the found context id otherwise.
        /// </summary>
        private long GetEntityContextId(string hierarchicalOwnerId, out Ixtevo.RiaFramework.RiaViewData.ContextKind contextKind)
        {
            // The out parameter must be assigned on every path, including the early returns below,
            // so it starts at the enum's default.
            contextKind = default;
            // A null or blank owner id gives 0 without asking the context service; callers treat 0
            // as "no context".
            if (string.IsNullOrWhiteSpace(hierarchicalOwnerId))
            {
                return 0L;
            }

            long contextId = 0L;
            // When the service cannot parse the id, 0 is returned, so 0 doubles as the "not found"
            // marker and a real context id of 0 could not be told apart.
            if (Ixtevo.RiaFramework.RiaServices.ContextServices.RiaContextService.TryGetContextId(hierarchicalOwnerId, out contextId, out contextKind))
            {
                return contextId;
            }

            return 0L;
        }

        /// <summary>
        /// Chooses the property type per row from the row's stereotype id, reads the stored value
        /// from UserDefinedPropertiesResult[entityId][propertyTypeId], and falls back to the
        /// property type's default when no stored row exists.
        /// </summary>
        private object GetUserDefinedPropertyValueOrDefault(Hashtable sqlResultRow,
            UserDefinedPropertyInfo userDefinedPropertyInfo)
        {
            var idAlias = userDefinedPropertyInfo.TableInfo.IdentifierAlias;

            var stereoTypeIdAlias = userDefinedPropertyInfo.TableInfo.StereoTypeIdAlias;

            object sqlEntityId = sqlResultRow[idAlias];

            object sqlStereoTypeId = sqlResultRow[stereoTypeIdAlias];
            IPropertyType propertyType = null;
            // In multi-project queries the property type also depends on the row's project
            // context. If the owner id cell is null or does not resolve, propertyType stays null
            // and the method ends up returning null.
            if (IsMultiProjectQuery)
            {
                object hierarchicalOwnerId = sqlResultRow[userDefinedPropertyInfo.TableInfo.HierarchicalOwnerIdAlias];
                if (hierarchicalOwnerId != null)
                {
                    long contextId = GetEntityContextId(hierarchicalOwnerId.ToString(), out var contextKind);
                    if (contextId != 0L)
                    {
                        propertyType = userDefinedPropertyInfo.GetPropertyType(sqlStereoTypeId, contextId);
                    }
                }
            }
            else
            {
                propertyType = userDefinedPropertyInfo.GetPropertyType(sqlStereoTypeId);
            }

            // The stored-value path needs four things: an entity id cell, an entry for that
            // entity, a resolved property type, and a row for that property type's id. If any is
            // missing, control falls through to the default handling below.
            if (sqlEntityId != null)
            {
                var entityId = sqlEntityId.ToString();
                if (UserDefinedPropertiesResult.TryGetValue(entityId, out var specificResult))
                {
                    if (propertyType != null)
                    {
                        if (specificResult.TryGetValue(propertyType.Id.ToString(), out var row))
                        {
                            // The value column differs per property type, so its name is asked of
                            // GetValueColumnName rather than fixed.
                            var valueAlias = GetValueColumnName(Session, propertyType);
                            object sqlResult = row[valueAlias];

                            // An enum property shown in a column that is not of Enum kind gets its
                            // stored long id mapped to the enum value object. If the cell is not a
                            // long or the id is unknown, the raw cell is returned unchanged.
                            if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY &&
                                userDefinedPropertyInfo.PropertyTypeKind != PropertyTypeKind.Enum)
                            {
                                if (sqlResult is long enumId &&
                                    userDefinedPropertyInfo.EnumValues.TryGetValue(enumId, out var enumValue))
                                {
                                    return enumValue;
                                }
                            }

                            // Only text starting with "{\rtf1" is converted to plain text, and
                            // only when a LargeTextFormat is configured. Any other text is
                            // returned as stored.
                            if (propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY &&
                                userDefinedPropertyInfo.LargeTextFormat != LargeTextFormat.Undefined)
                            {
                                var largeText = sqlResult as string;
                                if (!string.IsNullOrWhiteSpace(largeText) && largeText.StartsWith(@"{\rtf1"))
                                {
                                    sqlResult = RtfConverter.ConvertToText(largeText);
                                }
                            }

                            // A stored null is returned as null here; the property type default is
                            // used only when no stored row was found at all.
                            return sqlResult;
                        }
                    }
                }
            }

            // With no stored row and no property type, there is nothing to derive a default from.
            if (propertyType == null)
            {
                return null;
            }

            // For Enum-kind columns the default is returned as the Id of the default enum value,
            // not the value object; with no default value the result is null.
            if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY &&
                userDefinedPropertyInfo.PropertyTypeKind == PropertyTypeKind.Enum)
            {
                var enumProperty = propertyType.DefaultValue;
                if (enumProperty == null)
                {
                    return null;
                }

                return enumProperty.ValueAsEnumValue.Id;
            }

            return propertyType.GetPropertyTypeDefaultValue();
        }

        /// <summary>
        /// Looks up DomainEntityPropertiesResult[entityId][PropertyName]. A missing id cell, entity
        /// entry or property entry each yields null. Unit-typed values are converted to strings
        /// through a cached converter.
        /// </summary>
        private object GetDomainEntityPropertyValue(Hashtable sqlResultRow, DomainEntityPropertyInfo domainEntityPropertyInfo)
        {
            object id = sqlResultRow[domainEntityPropertyInfo.TableInfo.IdentifierAlias];
            if (id == null)
            {
                return null;
            }

            string entityId = id.ToString();
            if (!DomainEntityPropertiesResult.TryGetValue(entityId, out var specificResult))
            {
                return null;
            }

            if (!specificResult.TryGetValue(domainEntityPropertyInfo.PropertyName, out var row))
            {
                return null;
            }

            // Without a related unit type, the raw cell from the stored row is returned with no
            // conversion.
            if (domainEntityPropertyInfo.RelatedUnitType == null)
            {
                return row[domainEntityPropertyInfo.ValueColumnName];
            }

            // A converter is cached only when none is cached yet and the factory supplies one. If
            // the factory fails, unitConverter stays null and nothing is stored, so the factory is
            // asked again for the next row.
            if (!ConvertersByPropertyUuid.TryGetValue(domainEntityPropertyInfo.QueryPropertyUuid, out var unitConverter) &&
                UnitConverterFactory.TryGetConverter(domainEntityPropertyInfo.RelatedUnitType, out unitConverter))
            {
                ConvertersByPropertyUuid.Add(domainEntityPropertyInfo.QueryPropertyUuid, unitConverter);
            }

            if (unitConverter == null)
            {
                return row[domainEntityPropertyInfo.ValueColumnName];
            }

            // Init runs before each conversion, with the current Session.
            unitConverter.Init(Session);
            return unitConverter.ConvertToString(Session, row[domainEntityPropertyInfo.ValueColumnName]);
        }

        /// <summary>
        /// Builds a state view value holding the state id, a sort position and the entity id of the
        /// row's entity. When the property has a context element table, it also builds that
        /// element's entity id from the same row.
        /// </summary>
        private object GetBuildInStatePropertyValue(Hashtable sqlResultRow, BuildInStatePropertyInfo buildInStatePropertyInfo, long rowContextId, Ixtevo.RiaFramework.RiaViewData.ContextKind rowContextKind)
        {
            // A row without a state yields null, and no entity id is built.
            object sqlResult = sqlResultRow[buildInStatePropertyInfo.ColumnAlias];
            if (sqlResult == null)
            {
                return null;
            }

            string stateId = sqlResult.ToString();

            // A missing or unparsable position is replaced with 32767, which sorts the state after
            // any state with a real position. A null position cell counts as missing.
            if (!long.TryParse(sqlResultRow[buildInStatePropertyInfo.PositionColumnAlias]?.ToString(), out long position))
            {
                position = 32767;
            }

            var stateWithPositionViewData = new StateWithPositionViewData(stateId, position);

            // The id and version cells are expected to be filled for a row that has a state. The
            // version must be a boxed long for the cast below to succeed.
            object sqlEntityId = sqlResultRow[buildInStatePropertyInfo.TableInfo.IdentifierAlias];
            object sqlVersion = sqlResultRow[buildInStatePropertyInfo.TableInfo.VersionAlias];

            string contextType = buildInStatePropertyInfo.TableInfo.ContextType.FullName;
            // The entity type is normalized to its top-most super type before it goes into the
            // entity id.
            string contextEntityType = EntityService.GetTopMostSuperType(buildInStatePropertyInfo.TableInfo.ContextEntityType).FullName;

            // StereoType is only available if the row represents an InputObject
            string sqlStereoTypeId = !string.IsNullOrEmpty(buildInStatePropertyInfo.TableInfo.StereoTypeIdAlias) ? sqlResultRow[buildInStatePropertyInfo.TableInfo.StereoTypeIdAlias].ToString() : null;

            string currentStateId = GetCurrentStateIdResult(buildInStatePropertyInfo.TableInfo.CurrentStateIdAlias, sqlResultRow);

            // The owner id is read only when the table defines an alias for it; otherwise null is
            // passed on.
            string hierarchicalOwnerId = !string.IsNullOrEmpty(buildInStatePropertyInfo.TableInfo.HierarchicalOwnerIdAlias) ? sqlResultRow[buildInStatePropertyInfo.TableInfo.HierarchicalOwnerIdAlias].ToString() : null;

            // rowContextId and rowContextKind come from the caller and are shared by both ids
            // built here.
            stateWithPositionViewData.EntityId = Session.CreateEntityId(contextType, contextEntityType, sqlEntityId.ToString(), (long)sqlVersion, sqlStereoTypeId, currentStateId, hierarchicalOwnerId, rowContextId, rowContextKind);

            // The optional context element id is built exactly like the entity id above, but from
            // the context element table's own aliases in the same row.
            if (buildInStatePropertyInfo.ContextElementTableInfo != null)
            {
                object contextElementSqlEntityId = sqlResultRow[buildInStatePropertyInfo.ContextElementTableInfo.IdentifierAlias];
                object contextElementSqlVersion = sqlResultRow[buildInStatePropertyInfo.ContextElementTableInfo.VersionAlias];

                string contextElementContextType = buildInStatePropertyInfo.ContextElementTableInfo.ContextType.FullName;
                string contextElementContextEntityType = EntityService.GetTopMostSuperType(buildInStatePropertyInfo.ContextElementTableInfo.ContextEntityType).FullName;

                // StereoType is only available if the row represents an InputObject
                string contextElementSqlStereoTypeId = !string.IsNullOrEmpty(buildInStatePropertyInfo.ContextElementTableInfo.StereoTypeIdAlias) ? sqlResultRow[buildInStatePropertyInfo.ContextElementTableInfo.StereoTypeIdAlias].ToString() : null;

                string contextElementCurrentStateId = GetCurrentStateIdResult(buildInStatePropertyInfo.ContextElementTableInfo.CurrentStateIdAlias, sqlResultRow);

                string contextElementHierarchicalOwnerId = !string.IsNullOrEmpty(buildInStatePropertyInfo.ContextElementTableInfo.HierarchicalOwnerIdAlias) ? sqlResultRow[buildInStatePropertyInfo.ContextElementTableInfo.HierarchicalOwnerIdAlias].ToString() : null;

                stateWithPositionViewData.ContextElementId = Session.CreateEntityId(contextElementContextType, contextElementContextEntityType, contextElementSqlEntityId.ToString(), (long)contextElementSqlVersion, contextElementSqlStereoTypeId, contextElementCurrentStateId, contextElementHierarchicalOwnerId, rowContextId, rowContextKind);
            }
            return stateWithPositionViewData;
        }

        /// <summary>
        /// Unlike domain entity values, built-in values come straight from the main result row. A
        /// unit-typed value is converted to a string with the same cache-or-factory scheme.
        /// </summary>
        private object GetBuildInPropertyValue(Hashtable sqlResultRow, BuildInPropertyInfo buildInPropertyInfo)
        {
            if (buildInPropertyInfo.RelatedUnitType == null)
            {
                return sqlResultRow[buildInPropertyInfo.ColumnAlias];
            }

            if (!ConvertersByPropertyUuid.TryGetValue(buildInPropertyInfo.QueryPropertyUuid, out var unitConverter) &&
                UnitConverterFactory.TryGetConverter(buildInPropertyInfo.RelatedUnitType, out unitConverter))
            {
                ConvertersByPropertyUuid.Add(buildInPropertyInfo.QueryPropertyUuid, unitConverter);
            }

            if (unitConverter == null)
            {
                return sqlResultRow[buildInPropertyInfo.ColumnAlias];
            }

            unitConverter.Init(Session);
            return unitConverter.ConvertToString(Session, sqlResultRow[buildInPropertyInfo.ColumnAlias]);
        }

        /// <summary>
        /// Reads CalculatedPropertiesResult keyed by the query property uuid string, then by entity
        /// id. A property with no result entry yields null. Here the converter lookup runs without
        /// first checking RelatedUnitType, so the factory's answer alone decides whether a
        /// converter applies.
        /// </summary>
        private object GetCalculatedPropertyValue(Hashtable sqlResultRow,
            CalculatedPropertyInfo calculatedPropertyInfo)
        {
            if (!CalculatedPropertiesResult.TryGetValue(calculatedPropertyInfo.QueryPropertyUuid.ToString(), out var specificResult))
            {
                return null;
            }

            object valueResult = null;
            var entityIdAlias = calculatedPropertyInfo.TableInfo.IdentifierAlias;
            object sqlEntityId = sqlResultRow[entityIdAlias];

            // When the entity id cell is null, valueResult stays null and goes through the
            // empty-value handling below.
            if (sqlEntityId != null)
            {
                var entityId = sqlEntityId.ToString();
                valueResult = specificResult[entityId];
            }

            if (!ConvertersByPropertyUuid.TryGetValue(calculatedPropertyInfo.QueryPropertyUuid, out var unitConverter) &&
                UnitConverterFactory.TryGetConverter(calculatedPropertyInfo.RelatedUnitType, out unitConverter))
            {
                ConvertersByPropertyUuid.Add(calculatedPropertyInfo.QueryPropertyUuid, unitConverter);
            }

            if (unitConverter == null)
            {
                // Without a converter, a present value is returned as is. A missing value stays
                // null for Picture and Binary columns; for example, a null in a text column
                // becomes "", while a null Picture value stays null.
                if (valueResult != null ||
                    calculatedPropertyInfo.PropertyTypeKind == PropertyTypeKind.Picture ||
                    calculatedPropertyInfo.PropertyTypeKind == PropertyTypeKind.Binary)
                {
                    return valueResult;
                }

                return valueResult ?? string.Empty;
            }

            // With a converter, even a null value is passed to ConvertToString, and the converter
            // decides what it shows.
            unitConverter.Init(Session);
            return unitConverter.ConvertToString(Session, valueResult);
        }

        /// <summary>
        /// Reads CollectionPropertiesResult[uuid][entityId] and turns a null entry into "". The
        /// row's identifier cell is expected to be filled, because ToString is called on it
        /// directly.
        /// </summary>
        private object GetCollectionPropertyValue(Hashtable sqlResultRow, CollectionPropertyInfo collectionPropertyInfo)
        {
            if (!CollectionPropertiesResult.TryGetValue(collectionPropertyInfo.QueryPropertyUuid.ToString(), out var specificResult))
            {
                return null;
            }

            string identifierAlias = collectionPropertyInfo.TableInfo.IdentifierAlias;
            string sqlEntityId = sqlResultRow[identifierAlias].ToString();

            return specificResult[sqlEntityId] ?? string.Empty;
        }

        /// <summary>
        /// Same lookup as GetCollectionPropertyValue, but reads the id dictionary
        /// CollectionPropertiesIds.
        /// </summary>
        private object GetCollectionPropertyIds(Hashtable sqlResultRow, CollectionPropertyInfo collectionPropertyInfo)
        {
            if (!CollectionPropertiesIds.TryGetValue(collectionPropertyInfo.QueryPropertyUuid.ToString(), out var specificResult))
            {
                return null;
            }

            string identifierAlias = collectionPropertyInfo.TableInfo.IdentifierAlias;
            string sqlEntityId = sqlResultRow[identifierAlias].ToString();

            return specificResult[sqlEntityId] ?? string.Empty;
        }

        /// <summary>
        /// Same lookup shape as the collection id method, but reads CalculatedPropertiesIds.
        /// </summary>
        private object GetCalculatedPropertyIds(Hashtable sqlResultRow, CalculatedPropertyInfo calculatedPropertyInfo)
        {
            if (!CalculatedPropertiesIds.TryGetValue(calculatedPropertyInfo.QueryPropertyUuid.ToString(), out var specificResult))
            {
                return null;
            }

            string identifierAlias = calculatedPropertyInfo.TableInfo.IdentifierAlias;
            string sqlEntityId = sqlResultRow[identifierAlias].ToString();

            return specificResult[sqlEntityId] ?? string.Empty;
        }

        /// <summary>
        /// Collects the distinct ids of row entities whose type name column resolves to a known
        /// type implementing IDomainElement, IDomainDependency or IDiagramElement. It then queries
        /// their SubtypeName values in batches and returns the combined rows.
        /// </summary>
        private IEnumerable<Hashtable> QueryEntityWrapperSubtypeNames(IEnumerable<Hashtable> sqlMainQueryResult)
        {
            var idList = new List<string>();

            foreach (Hashtable sqlResultRow in sqlMainQueryResult)
            {
                foreach (var tableInfo in TableInfos)
                {
                    // Tables whose context type is a domain entity wrapper are skipped, so only
                    // directly queried entities contribute ids.
                    if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(tableInfo.Value.ContextType))
                    {
                        continue;
                    }

                    // Tables without a type name alias, or rows that lack that column, give no
                    // type to test.
                    if (tableInfo.Value.EntityTypeNameAlias == null || sqlResultRow.ContainsKey(tableInfo.Value.EntityTypeNameAlias) == false)
                    {
                        continue;
                    }

                    var entityTypeNameAlias = tableInfo.Value.EntityTypeNameAlias;
                    var entityTypeNameResult = sqlResultRow[entityTypeNameAlias];
                    if (entityTypeNameResult == null)
                    {
                        continue;
                    }

                    var entityTypeName = entityTypeNameResult.ToString();
                    // Types are matched by short Name, and the first match wins. When none
                    // matches, result is null, and IsAssignableFrom(null) is false, so the row is
                    // skipped by the check below.
                    var result = EntityService.GetKnownEntityTypes().FirstOrDefault(t => t.Name == entityTypeName);

                    if (!typeof(IDomainElement).IsAssignableFrom(result)
                        && !typeof(IDomainDependency).IsAssignableFrom(result)
                        && !typeof(IDiagramElement).IsAssignableFrom(result)) continue;

                    var idAlias = tableInfo.Value.IdentifierAlias;
                    var idResult = sqlResultRow[idAlias];

                    if (idResult == null)
                    {
                        continue;
                    }

                    var id = idResult.ToString();
                    // The list keeps the first-seen order and holds each id once, even when
                    // several tables or rows carry the same id.
                    if (!idList.Contains(id))
                    {
                        idList.Add(id);
                    }
                }
            }

            // Splits the ids into blocks of at most WHERE_IN_ID_BLOCK_SIZE joined by SEPERATOR.
            // For instance, with a block size of 1000, 2500 ids would become blocks of 1000, 1000
            // and 500.
            var idStringQueue = new Queue<string>();
            while (idList.Count > 0)
            {
                var count = Math.Min(WHERE_IN_ID_BLOCK_SIZE, idList.Count);
                idStringQueue.Enqueue(string.Join(SEPERATOR, idList.GetRange(0, count)));
                idList.RemoveRange(0, count);
            }

            // With no collected ids, the queue is empty, no SQL is run, and an empty list is
            // returned.
            var newSqlResult = new List<Hashtable>();
            // The union maps each of the three tables' own id columns to a common Id column next
            // to SubtypeName, so one filter covers all three.
            var sqlSubQuery = "Select * FROM(Select IDomainElementID as Id, SubtypeName from IDomainElement UNION Select IDomainDependencyID as Id, SubtypeName from IDomainDependency UNION Select IDiagramElementID as Id, SubtypeName from IDiagramElement) as tblSubTypeNames Where ";
            while (idStringQueue.Count > 0)
            {
                var subTypeNameCriterions = new List<string>();
                // Each query OR-combines up to WHERE_IN_ID_BLOCK_COUNT_PER_QUERY blocks. For
                // example, three blocks with a count of 2 give two queries, the second holding one
                // block.
                for (int i = 0; i < WHERE_IN_ID_BLOCK_COUNT_PER_QUERY; i++)
                {
                    if (idStringQueue.Count > 0)
                    {
                        subTypeNameCriterions.Add(
                            $"tblSubTypeNames.Id in ({idStringQueue.Dequeue()})");
                    }
                }

                var entityWrapperQuery = $"{sqlSubQuery} {string.Join(" OR ", subTypeNameCriterions)}";

                // AliasToEntityMapResultTransformer returns each row as a map keyed by column
                // alias (Id, SubtypeName), matching the Hashtable shape of the main result.
                var subTypeNameQuery = NHibernateSession.CreateSQLQuery(entityWrapperQuery)
                    .SetResultTransformer(new AliasToEntityMapResultTransformer());
                newSqlResult.AddRange(subTypeNameQuery.List().Cast<Hashtable>());
            }
            return newSqlResult;
        }

        /// <summary>
        /// Lazily yields one column per query property, ordered by element position, with a missing
        /// position treated as 32767 so such properties come last. Properties without an entry in
        /// PropertyInfos are skipped. Each enumeration runs all lookups again.
        /// </summary>
        internal IEnumerable<ColumnViewData> GetGridColumns()
        {
            foreach (var queryProperty in QueryInstance.QueryProperties.OrderBy(p => p.ElementPosition == null ? 32767 : p.ElementPosition.Position).ToList())
            {
                if (!PropertyInfos.TryGetValue(queryProperty.Uuid, out var propertyInfo))
                {
                    continue;
                }

                var column = new ColumnViewData
                {
                    EntityId = EntityService.GetEntityId(Session, queryProperty),
                    Key = queryProperty.Uuid.ToString(),
                    DisplayName = queryProperty.DisplayName,
                    DataServiceKind = DataServiceKind.QueryDataService,
                    QueryId = EntityService.GetEntityId(Session, QueryInstance),
                    SortIndex = queryProperty.SortIndex,
                    SortOrder = queryProperty.SortOrder,
                    DateTimeFormat = queryProperty.DateTimeFormat
                };

                if (propertyInfo is UserDefinedPropertyInfo userDefinedPropertyInfo)
                {
                    // A user-defined column is read-only when the query has no QueryType, when the
                    // property is not on the artefact default stereotype, or when any of its
                    // property types is a link or formula type.
                    column.ReadOnly = queryProperty.QueryType == null || !userDefinedPropertyInfo.IsPropertyTypeOnArtefactDefaultStereoType || userDefinedPropertyInfo.PropertyTypes.Any(pt => pt.Type == PropertyTypeType.PTT_LINKPROPERTY || pt.Type.IsFormulaPropertyTypeType());
                }
                else if (propertyInfo is BuildInPropertyInfo buildInPropertyInfo)
                {
                    column.ReadOnly = queryProperty.QueryType == null || buildInPropertyInfo.IsReadOnly;

                    if (propertyInfo.PropertyTypeKind == PropertyTypeKind.Enum)
                    {
                        // The default of an enum type is its zero value, so DefaultValue becomes
                        // 0L here.
                        column.DefaultValue = Convert.ToInt64(Activator.CreateInstance(buildInPropertyInfo.PropertyInfo.PropertyType));
                        column.EnumTypeName = buildInPropertyInfo.PropertyInfo.PropertyType.Name;
                    }
                    else if (propertyInfo.PropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                    {
                        column.EnumTypeName = buildInPropertyInfo.RelatedUnitType.Name;
                    }
                    else if (propertyInfo.PropertyTypeKind == PropertyTypeKind.Collection
                        || propertyInfo.PropertyTypeKind == PropertyTypeKind.RelationAsReactionState)
                    {
                        // Collection and RelationAsReactionState columns are made editable even if
                        // marked read-only above. The unit-type check and the Link/FormulaNumeric
                        // check that follow can still set them back to read-only, so this step
                        // must stay before those checks.
                        column.ReadOnly = false;
                    }

                    if (buildInPropertyInfo.RelatedUnitType != null)
                    {
                        // To receive filterlist instead of textbox for value converted columns
                        column.ReadOnly = true;
                    }

                    // IsUtc is only ever switched on here; otherwise it keeps the column's initial
                    // value.
                    if (buildInPropertyInfo.IsUtc)
                    {
                        column.IsUtc = true;
                    }
                }
                else if (propertyInfo is DomainEntityPropertyInfo domainEntityPropertyInfo)
                {
                    // Domain entity columns follow the built-in rules, without the Collection and
                    // RelationAsReactionState override.
                    column.ReadOnly = queryProperty.QueryType == null || domainEntityPropertyInfo.IsReadOnly;

                    if (propertyInfo.PropertyTypeKind == PropertyTypeKind.Enum)
                    {
                        column.DefaultValue = Convert.ToInt64(Activator.CreateInstance(domainEntityPropertyInfo.PropertyInfo.PropertyType));
                        column.EnumTypeName = domainEntityPropertyInfo.PropertyInfo.PropertyType.Name;
                    }
                    else if (propertyInfo.PropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                    {
                        column.EnumTypeName = domainEntityPropertyInfo.RelatedUnitType.Name;
                    }

                    if (domainEntityPropertyInfo.RelatedUnitType != null)
                    {
                        // To receive filterlist instead of textbox for value converted columns
                        column.ReadOnly = true;
                    }
                }
                else if (propertyInfo is CalculatedPropertyInfo calculatedPropertyInfo)
                {
                    // Calculated columns take their read-only flag from the property info alone,
                    // regardless of QueryType.
                    column.ReadOnly = calculatedPropertyInfo.IsReadOnly;
                    column.IsRevisionContext = calculatedPropertyInfo.IsRevisionContext;
                    column.IsUtc = calculatedPropertyInfo.IsUtcTime;

                    if (propertyInfo.PropertyTypeKind == PropertyTypeKind.Enum ||
                        propertyInfo.PropertyTypeKind == PropertyTypeKind.Icon ||
                        propertyInfo.PropertyTypeKind == PropertyTypeKind.Color)
                    {
                        // Unlike the built-in and domain cases, DefaultValue here is the default
                        // instance itself, not converted to long, and it applies to Icon and Color
                        // kinds as well.
                        column.DefaultValue = Activator.CreateInstance(calculatedPropertyInfo.CalculatedQueryProperty.PropertyType);
                        column.EnumTypeName = calculatedPropertyInfo.CalculatedQueryProperty.PropertyType.Name;
                    }
                    else if (propertyInfo.PropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                    {
                        column.EnumTypeName = calculatedPropertyInfo.RelatedUnitType.Name;
                    }
                }
                else if (propertyInfo is CollectionPropertyInfo collectionPropertyInfo)
                {
                    column.ReadOnly = collectionPropertyInfo.IsReadOnly;
                }

                var propertyTypeKind = propertyInfo.PropertyTypeKind;

                // This runs after all type-specific settings, so Link and FormulaNumeric columns
                // end up read-only whatever was set above.
                if (propertyTypeKind == PropertyTypeKind.Link ||
                    propertyTypeKind == PropertyTypeKind.FormulaNumeric)
                {
                    column.ReadOnly = true;
                }

                column.PropertyTypeKind = propertyTypeKind;
                column.IsUserDefinedProperty = propertyInfo is UserDefinedPropertyInfo;
                column.LargeTextFormat = propertyInfo.LargeTextFormat;

                // Enum, Icon and Color columns carry the allowed values, so the grid can offer a
                // choice list for them.
                if (propertyTypeKind == PropertyTypeKind.Enum ||
                    propertyInfo.PropertyTypeKind == PropertyTypeKind.Icon ||
                    propertyInfo.PropertyTypeKind == PropertyTypeKind.Color)
                {
                    column.EnumValues = propertyInfo.EnumValues;
                }

                yield return column;
            }
        }
    }
}
