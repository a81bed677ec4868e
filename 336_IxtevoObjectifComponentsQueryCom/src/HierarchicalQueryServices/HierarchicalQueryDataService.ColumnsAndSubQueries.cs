/*
 * Builds the grid columns and the row data for a hierarchical query, where each query can lead to
 * sub-queries through navigation infos. CreateColumns walks the query tree depth-first and calls
 * AddColumn for each property of every query that is a row with properties; columns from different
 * levels that share a key are merged into one. QueryRowData reloads a single row: it re-reads the
 * entity, builds a new row, fills its calculated cells, then LoadSubQueryData follows the
 * navigation infos recursively to build child rows. A depth counter or a SubTreeRequest decides
 * which children are loaded now and which stay lazy with only a child count, while a stack of
 * (query id, entity id) pairs stops cycles. Property info collectors and property infos are cached
 * per query id and per property id in dictionaries that all these calls share.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.XPath;
using DateTime = System.DateTime;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    #region Using Directives

    using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

    #endregion

    internal partial class HierarchicalQueryDataService
    {
        #region Private Methods
        /// <summary>
        /// Fills the calculated-property cells for a batch of rows in one call to each calculator,
        /// so a property costs one request for the whole batch rather than one per row. A row whose
        /// source entity resolves to null gets no cell for that property.
        /// </summary>
        private void SetCalculatedColumnPropertyValues(Entities.HierarchicalQuery hierarchicalQuery, Dictionary<HierarchicalQueryRowViewData, object> resultRowsWithEntities)
        {
            // Other property kinds are skipped by this method.
            foreach (HierarchicalQueryProperty property in hierarchicalQuery.QueryProperties.Where(p => p.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY))
            {
                // The calculator is looked up from the property's context entity or wrapper type
                // name plus the calculator type name; when none is found the property produces no
                // cells at all.
                ICalculatedQueryProperty calculatedPropertyDefinition = EntityPropertyInfoUtil.GetCalculatedColumnProperty(EntityPropertyInfoUtil.GetContextEntityOrWrapperFullTypeName(property), property.CalculatedPropertyFullTypeName);

                if (calculatedPropertyDefinition != null)
                {
                    // Maps each row to the id of the entity the property actually reads from,
                    // which can differ from the row's own entity.
                    var rowKeysWithEntityIds = new Dictionary<HierarchicalQueryRowViewData, EntityId>();

                    foreach (var row in resultRowsWithEntities)
                    {
                        object filterEntity;
                        object filterContexts;
                        // Only the source entity is used here; the two filter outputs are
                        // discarded.
                        object sourceEntity = GetQueryPropertySourceEntity(property, row.Value, null, out filterEntity, out filterContexts);

                        if (sourceEntity != null)
                        {
                            rowKeysWithEntityIds.Add(row.Key, EntityService.GetEntityId(Session, sourceEntity));
                        }
                    }

                    // Skips the calculator call when no row had a source entity.
                    if (rowKeysWithEntityIds.Any())
                    {
                        // Same arguments as the key built in AddColumn for a calculated column, so
                        // these cells land under that column's key.
                        string propertyKey = GetPropertyKey(property, calculatedPropertyDefinition.PropertyTypeKind, null, calculatedPropertyDefinition, false);

                        // Several rows can point at the same source entity, so ids are made
                        // distinct: rows on entities A, A and B give the list [A, B], and both A
                        // rows later read the same value from the result hashtable.
                        List<string> entityIdsAsString = rowKeysWithEntityIds.Select(e => e.Value.Id).Distinct().ToList();

                        Hashtable nullComparisons = null;
                        Hashtable entityValuesAsHashtable = null;
                        Hashtable additionalObservedEntities = null;

                        // The calculator is driven only by the id list, so the main query result
                        // is empty and the aliases are null. Its results come back as hashtables
                        // keyed by entity id string.
                        calculatedPropertyDefinition.GetPropertyValuesByKey(Session.GetNHibernateSession(), mainQueryResult: new List<Hashtable>(), idResultAlias: null, hierarchicalOwnerIdResultAlias: null, ids: entityIdsAsString,
                            propertyValuesByKey: out entityValuesAsHashtable, propertyIdsByKey: out nullComparisons, additionalObservedEntityIds: out additionalObservedEntities);

                        foreach (var row in rowKeysWithEntityIds)
                        {
                            // An id the calculator did not return yields null, so every row in the
                            // map still gets a cell.
                            object propertyValue = entityValuesAsHashtable != null && entityValuesAsHashtable.ContainsKey(row.Value.Id) ? entityValuesAsHashtable[row.Value.Id] : null;
                            // Number-with-unit values are converted using the calculator's related
                            // unit type before being stored.
                            if (calculatedPropertyDefinition.PropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                            {
                                propertyValue = GetPropertyValueWithUnit(HierarchicalQueryElementContext, propertyValue, calculatedPropertyDefinition.RelatedUnitType, true);
                            }
                            // The cell carries the source entity id, not the row's entity id, so
                            // it refers to the entity that owns the value.
                            row.Key.CellValues.Add(CreateResultCellValueWithEntityId(row.Value, propertyKey, propertyValue));

                            // Adds the extra entity the calculator reports for this id, if any, to
                            // the row's observed entities.
                            object additionalObservedEntityId = additionalObservedEntities != null && additionalObservedEntities.ContainsKey(row.Value.Id) ? additionalObservedEntities[row.Value.Id] : null;
                            // The value must be an EntityId and not already present when versions
                            // are ignored, so the list never holds two ids that differ only by
                            // version.
                            if (additionalObservedEntityId != null && additionalObservedEntityId is EntityId && !row.Key.AdditionalObservedEntityIds.Any(e => e.EqualsIgnoreVersion((EntityId)additionalObservedEntityId)))
                            {
                                row.Key.AdditionalObservedEntityIds.Add((EntityId)additionalObservedEntityId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for any type that implements IDomainEntityWrapper, including classes that inherit
        /// it.
        /// </summary>
        private bool IsEntityWrapperType(Type entityOrWrapperType)
        {
            return typeof(IDomainEntityWrapper).IsAssignableFrom(entityOrWrapperType);
        }

        /// <summary>
        /// Querier l'ensemble des données de chaque ligne du résultat
        /// </summary>
        internal HierarchicalQueryRowViewData QueryRowData(HierarchicalQueryRowViewData rowToRefresh, HierarchicalQueryNavigationInfo parentNavigationInfo,
            SubTreeRequest subTreeRequest = null, int depth = 0)
        {
            // Refreshes one row and rebuilds its subtree; the returned row replaces rowToRefresh
            // rather than updating it.
            object entityToRefresh = null;
            EntityId parentEntityId = null;

            // The entity is read again from the session, so the new row reflects the current
            // stored data.
            entityToRefresh = EntityService.QueryEntity(Session, rowToRefresh.EntityId);

            // The id is taken from the loaded entity rather than copied from the incoming row.
            parentEntityId = EntityService.GetEntityId(Session, entityToRefresh);

            bool isMultiProjectQuery = IsMultiProjectQuery;
            // The row is built against the service's root HierarchicalQuery, under the navigation
            // info passed in by the caller.
            HierarchicalQueryRowViewData rowViewData = CreateResultRow(HierarchicalQuery, entityToRefresh, parentEntityId, parentNavigationInfo, isMultiProjectQuery);
            // Children are marked as loaded, and the empty collection is filled by
            // LoadSubQueryData below.
            rowViewData.AreLazyChildrenLoaded = true;
            rowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(new List<HierarchicalQueryRowViewData>());
            //comme on refresh depuis une ligne parente, la ligne raffraichie sera toujours de type row
            var resultRowsWithEntities = new Dictionary<HierarchicalQueryRowViewData, object>();
            resultRowsWithEntities.Add(rowViewData, entityToRefresh);
            // Calculated cells must be set for this single row here, because LoadSubQueryData only
            // fills them for the child rows it creates.
            SetCalculatedColumnPropertyValues(HierarchicalQuery, resultRowsWithEntities);

            // depth - 1 controls how far loading goes: depth 2 passes 1, so the direct children
            // load their own children at depth 0 and the grandchildren stay lazy; the default
            // depth 0 passes -1, so the direct children are added but stay lazy. A fresh stack
            // starts a new cycle check.
            LoadSubQueryData(HierarchicalQuery, entityToRefresh, rowViewData, isMultiProjectQuery, new Stack<Tuple<EntityId, EntityId>>(),
                subTreeRequest, depth - 1);

            return rowViewData;
        }

        /// <summary>
        /// Queries that are not rows, or have no properties, add no columns of their own, but their
        /// sub-queries are still visited. Every column added below the first call is flagged as a
        /// sub-query column, which AddColumn uses when merging keys.
        /// </summary>
        private void CreateColumns(HierarchicalQueryGridViewData gridViewData, Entities.HierarchicalQuery query, bool isSubQuery, bool isMultiProjectQuery, List<IElement> contextElementsOfRootObjects)
        {
            if (IsRow(query, true))
            {
                // Columns follow each query's Position order, and a query's columns come before
                // those of its sub-queries.
                foreach (Entities.HierarchicalQueryProperty property in query.QueryProperties.OrderBy(p => p.Position).ToList())
                {
                    AddColumn(gridViewData, property, isSubQuery, isMultiProjectQuery, contextElementsOfRootObjects);
                }
            }

            foreach (Entities.HierarchicalQuery subQuery in query.SubQueries)
            {
                CreateColumns(gridViewData, subQuery, true, isMultiProjectQuery, contextElementsOfRootObjects);
            }
        }

        /// <summary>
        /// With checkProperties set, a row query without properties counts as not a row; every call
        /// in this class passes true.
        /// </summary>
        private bool IsRow(Entities.HierarchicalQuery query, bool checkProperties)
        {
            return query.IsRow && (!checkProperties || query.QueryProperties.Any());
        }

        /// <summary>
        /// Builds one column, takes its kind and flags from the calculator or from the entity
        /// property info, and then merges it into any existing column with the same key. It returns
        /// without adding anything when neither source can be resolved.
        /// </summary>
        private void AddColumn(HierarchicalQueryGridViewData gridViewData, Entities.HierarchicalQueryProperty property, bool isSubQueryColumn, bool isMultiProjectQuery, List<IElement> contextElementsOfRootObjects)
        {
            // ReadOnly starts false; the checks below set it to true, and one of them sets it back
            // to false.
            ColumnViewData columnViewData = new ColumnViewData()
            {
                EntityId = EntityService.GetEntityId(Session, property),
                DisplayName = property.DisplayName,
                DataServiceKind = DataServiceKind.ViewDataService,
                QueryId = EntityService.GetEntityId(Session, property.HierarchicalQuery),
                DynamicQueryContextEntityId = DynamicQueryContextEntity == null ? null : EntityService.GetEntityId(Session, DynamicQueryContextEntity),
                SortIndex = property.SortIndex,
                SortOrder = property.SortOrder,
                DateTimeFormat = property.DateTimeFormat,

                ReadOnly = false,
            };

            // Calculated columns take their kind, UTC flag, enum values and writability from the
            // calculator instead of from entity metadata.
            if (property.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
            {
                ICalculatedQueryProperty calculatedPropertyDefinition = EntityPropertyInfoUtil.GetCalculatedColumnProperty(EntityPropertyInfoUtil.GetContextEntityOrWrapperFullTypeName(property), property.CalculatedPropertyFullTypeName);

                // No calculator means no column is added, matching
                // SetCalculatedColumnPropertyValues, which then writes no cells for this property.
                if (calculatedPropertyDefinition == null)
                {
                    return;
                }

                columnViewData.Key = GetPropertyKey(property, calculatedPropertyDefinition.PropertyTypeKind, null, calculatedPropertyDefinition, false);
                columnViewData.IsUserDefinedProperty = false;
                columnViewData.PropertyTypeKind = calculatedPropertyDefinition.PropertyTypeKind;
                columnViewData.IsUtc = calculatedPropertyDefinition.IsUtcTime;
                columnViewData.IsRevisionContext = calculatedPropertyDefinition.IsRevisionContext;
                columnViewData.EnumValues = calculatedPropertyDefinition.EnumValues;
                //un calculated est readonly seulement si le calculateur n'a pas de setter.
                columnViewData.ReadOnly = calculatedPropertyDefinition.IsReadonly;

                // The unit type's name is passed to the client as the column's enum type name.
                if (calculatedPropertyDefinition.PropertyTypeKind == PropertyTypeKind.NumberWithUnit && calculatedPropertyDefinition.RelatedUnitType != null)
                {
                    columnViewData.EnumTypeName = calculatedPropertyDefinition.RelatedUnitType.Name;
                }
            }
            else
            {
                // Comes from the per-property cache, which may hold null for a property that
                // cannot be resolved.
                EntityPropertyInfo propertyInfo = GetEntityPropertyInfoForQueryProperty(property);

                if (propertyInfo == null)
                {
                    return;
                }

                HierarchicalQueryPropertyLayoutSettingsViewData layoutSettings = EntityPropertyInfoUtil.GetLayoutSettingsForProperty(property);
                var propertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKind(property, propertyInfo);

                // The WithIcon layout setting turns Text into StringWithIcon and DateTime into
                // DateTimeWithIcon; other kinds are left as they are.
                if (propertyTypeKind == PropertyTypeKind.Text && layoutSettings != null && layoutSettings.WithIcon)
                {
                    propertyTypeKind = PropertyTypeKind.StringWithIcon;
                }
                else if (propertyTypeKind == PropertyTypeKind.DateTime && layoutSettings != null && layoutSettings.WithIcon)
                {
                    propertyTypeKind = PropertyTypeKind.DateTimeWithIcon;
                }
                bool isContextSpecific = IsContextSpecificUserDefinedProperty(property, propertyInfo, isMultiProjectQuery, null);
                // When this returns true the column is shown as read-only text, whatever kind it
                // had before.
                if (GetUserDefinedPropertyValuesAsText(property, propertyInfo, isMultiProjectQuery, contextElementsOfRootObjects, isContextSpecific))
                {
                    propertyTypeKind = PropertyTypeKind.Text;
                    columnViewData.ReadOnly = true;
                }

                // The key is computed after the kind changes above, so it reflects the final kind
                // and the context-specific flag.
                columnViewData.Key = GetPropertyKey(property, propertyTypeKind, propertyInfo, null, isContextSpecific);
                columnViewData.PropertyTypeKind = propertyTypeKind;
                columnViewData.IsUserDefinedProperty = propertyInfo.IsUserDefinedProperty;
                columnViewData.IsUtc = IsUtcColumn(propertyInfo, null);

                // Enum values come from the user-defined enum type (id to name, in sorted order)
                // or, for a normal property, from the CLR enum type of the context property; any
                // other case leaves them unset.
                if (propertyTypeKind == PropertyTypeKind.Enum)
                {
                    if (propertyInfo.IsUserDefinedProperty)
                    {
                        if (propertyInfo.UserDefinedPropertyType != null
                            && propertyInfo.UserDefinedPropertyType is IEnumPropertyType)
                        {
                            columnViewData.EnumValues = new Dictionary<long, string>();
                            // Dictionary.Add throws if the sorted values hold the same id twice.
                            foreach (IEnumPropertyTypeValue value in ((IEnumPropertyType)propertyInfo.UserDefinedPropertyType).GetSortedValues())
                            {
                                columnViewData.EnumValues.Add(value.Id, value.Name);
                            }
                        }
                    }
                    else
                    {
                        if (propertyInfo.ContextPropertyInfo != null)
                        {
                            Type contextPropType = propertyInfo.ContextPropertyInfo.PropertyType;
                            if (contextPropType != null && contextPropType.IsEnum)
                            {
                                columnViewData.EnumTypeName = contextPropType.Name;
                                columnViewData.EnumValues = EnumUtils.EnumToDictionary(contextPropType);
                            }
                        }
                    }
                }
                // When both checks match, the format from the context property's attribute wins
                // because it is assigned second.
                if (propertyTypeKind == PropertyTypeKind.Text)
                {
                    if (propertyInfo.IsUserDefinedProperty && propertyInfo.UserDefinedPropertyType != null)
                    {
                        columnViewData.LargeTextFormat = propertyInfo.UserDefinedPropertyType.LargeTextFormat;
                    }
                    if (propertyInfo.IsLargeText && propertyInfo.ContextPropertyInfo != null)
                    {
                        columnViewData.LargeTextFormat = GetLargeTextFormat(propertyInfo.ContextPropertyInfo);
                    }
                }

                // Number-with-unit columns that have a unit type are read-only.
                if (propertyTypeKind == PropertyTypeKind.NumberWithUnit && propertyInfo.RelatedUnitType != null)
                {
                    columnViewData.EnumTypeName = propertyInfo.RelatedUnitType.Name;
                    columnViewData.ReadOnly = true;
                }
                // The order of these checks matters: DateTime kinds are made writable, Void is
                // made read-only, and the setter and access check below runs last. So a DateTime
                // property without a setter still ends up read-only.
                if (propertyTypeKind == PropertyTypeKind.DateTime || propertyTypeKind == PropertyTypeKind.DateTimeWithIcon)
                {
                    columnViewData.ReadOnly = false;
                }
                //Les formules de calcul pures sans valeur de retour sont readonly.
                if (propertyTypeKind == PropertyTypeKind.Void)
                {
                    columnViewData.ReadOnly = true;
                }

                //Bug#15325, regarder si la property a un setter et un readonly en false alors on met la readonly a false, sinon on met a true, car on ne peut pas faire le set quoi qu'il arrive
                if (propertyInfo != null)
                {
                    // la colonne est in readonly si il n'y a pas de setteur OU
                    // si la valeur de l'attribut QueryAccessRestriction est différente de WriteAllowed
                    if (!propertyInfo.HasSetter || propertyInfo.QueryAccessRestriction != QueryAccessRestrictionKind.ReadWrite)
                    {
                        // Any property without a setter, or whose access restriction is not
                        // ReadWrite, is read-only, whatever the earlier checks set.
                        columnViewData.ReadOnly = true;
                    }
                }
            }

            //#2045 #2044 : Rapprochement de colonnes pour requete parente via les node expand
            ColumnViewData existingColumn = gridViewData.Columns.Items.FirstOrDefault(c => c.Key == columnViewData.Key);
            // Columns are matched by key. A sub-query column can give a sort to an existing column
            // that has none: the existing column takes its sort order and the next free index. For
            // example, with other indexes 0 and 2 it gets 3; when no column has an index, it takes
            // the new column's index as it is.
            if (isSubQueryColumn && existingColumn != null)
            {
                //Si l'index est null dans le columnViewData on continu pas
                if (existingColumn.SortIndex == null)
                {
                    if (columnViewData.SortIndex != null)
                    {
                        existingColumn.SortOrder = columnViewData.SortOrder;
                        IEnumerable<ColumnViewData> columnsWithSortIndex = gridViewData.Columns.Items.Where(c => c.SortIndex != null);
                        if (columnsWithSortIndex.Any())
                        {
                            existingColumn.SortIndex = columnsWithSortIndex.Max(c => c.SortIndex.Value) + 1;
                        }
                        else
                        {
                            existingColumn.SortIndex = columnViewData.SortIndex;
                        }
                    }
                }
            }

            // A new key is appended. For a key that already exists, only the kind can change, from
            // Text to StringWithIcon or from DateTime to DateTimeWithIcon, and never back; the
            // existing column's other settings are kept.
            if (existingColumn == null)
            {
                gridViewData.Columns.Add(columnViewData);
            }
            else
            {
                // les remontés de liste de colonnes par les requetes enfants nous donnent les 2 mêtéos, il va faloir trouver le plus guid :-/
                if (columnViewData.PropertyTypeKind == PropertyTypeKind.StringWithIcon && existingColumn.PropertyTypeKind == PropertyTypeKind.Text)
                {
                    existingColumn.PropertyTypeKind = PropertyTypeKind.StringWithIcon;
                }
                else if (columnViewData.PropertyTypeKind == PropertyTypeKind.DateTimeWithIcon && existingColumn.PropertyTypeKind == PropertyTypeKind.DateTime)
                {
                    existingColumn.PropertyTypeKind = PropertyTypeKind.DateTimeWithIcon;
                }
            }
        }

        /// <summary>
        /// Returns Undefined when the property has no attribute or its Format string does not
        /// parse. Enum.TryParse without ignoreCase is case-sensitive and also accepts numeric
        /// strings.
        /// </summary>
        internal LargeTextFormat GetLargeTextFormat(PropertyInfo propertyInfo)
        {
            var attribute = LargeTextFormatAttribute.GetFromType(propertyInfo);
            if (attribute == null)
            {
                return LargeTextFormat.Undefined;
            }

            LargeTextFormat result;
            return Enum.TryParse<LargeTextFormat>(attribute.Format, out result) ? result : LargeTextFormat.Undefined;
        }

        /// <summary>
        /// Caches one collector per query id in the shared dictionary; it is built from the query's
        /// entity or derived type name and stereotype on first use only.
        /// </summary>
        private EntityPropertyInfoCollector GetPropertyInfoCollectorForQuery(Entities.HierarchicalQuery query)
        {
            EntityPropertyInfoCollector collector;
            if (!PropertyInfoCollectorsByQueryId.TryGetValue(query.Id, out collector))
            {
                collector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(Session, HierarchicalQueryElementContext, query.GetEntityOrDerivedTypeFullName(), query.GetEntityOrDerivedStereoType());
                PropertyInfoCollectorsByQueryId.Add(query.Id, collector);
            }
            return collector;
        }

        /// <summary>
        /// Caches per property id. A null result is stored too, so a property that cannot be
        /// resolved is not looked up again.
        /// </summary>
        private EntityPropertyInfo GetEntityPropertyInfoForQueryProperty(Entities.HierarchicalQueryProperty property)
        {
            EntityPropertyInfo propertyInfo;
            if (!PropertyInfosByQueryPropertyId.TryGetValue(property.Id, out propertyInfo))
            {
                EntityPropertyInfoCollector collector = GetPropertyInfoCollectorForQuery(property.HierarchicalQuery);
                // The property's own collector is derived from its query's collector, with
                // PropertyInfoCollectorsByQueryJoinId passed in as a further shared cache.
                EntityPropertyInfoCollector joinedCollector = EntityPropertyInfoUtil.GetPropertyInfoCollectorForQueryProperty(Session, HierarchicalQueryElementContext, property, collector, PropertyInfoCollectorsByQueryJoinId, null, null);
                propertyInfo = EntityPropertyInfoUtil.GetEntityPropertyInfoForQueryProperty(joinedCollector, property);
                PropertyInfosByQueryPropertyId.Add(property.Id, propertyInfo);
            }
            return propertyInfo;
        }

        /// <summary>
        /// Adds the rows found through each navigation info of parentQuery under parentRowViewData,
        /// recursing into them as depth and parentSubTreeRequest allow.
        /// </summary>
        private void LoadSubQueryData(Entities.HierarchicalQuery parentQuery, object parentEntity, HierarchicalQueryRowViewData parentRowViewData, bool isMultiProjectQuery,
            Stack<Tuple<EntityId, EntityId>> currentHierarchy, SubTreeRequest parentSubTreeRequest = null, int depth = 0)
        {
            // A (query id, entity id) pair marks a node on the current path. Tuple equality
            // compares the two EntityIds, so finding the same query on the same entity again, for
            // example A leading to B and B leading back to A, stops the recursion there.
            var parentEntityIds = new Tuple<EntityId, EntityId>(EntityService.GetEntityId(Session, parentQuery), EntityService.GetEntityId(Session, parentEntity));

            if (currentHierarchy.Contains(parentEntityIds))
            {
                return;
            }
            
            // The pair is popped at the end, so it only blocks repeats on the current path;
            // sibling branches may still visit the same pair.
            currentHierarchy.Push(parentEntityIds);

            foreach (Entities.HierarchicalQueryNavigationInfo navigationInfo in parentQuery.QueryNavigationInfos)
            {
                // Each navigation info fetches its sub-elements separately, starting with an empty
                // filter key set.
                IEnumerable<object> subEntities = GetSubElements(parentEntity, parentQuery, navigationInfo, parentQueryEntityKeysForFilter: new HashSet<string>());
                if (subEntities != null && subEntities.Any())
                {
                    //permet de relier l'entité au résultat
                    Dictionary<HierarchicalQueryRowViewData, object> resultRowsWithEntities = new Dictionary<HierarchicalQueryRowViewData, object>();
                    foreach (object subEntity in subEntities)
                    {
                        EntityId subEntityId = EntityService.GetEntityId(Session, subEntity);
                        // Entities without list access are skipped entirely, and so is their whole
                        // subtree.
                        if(subEntityId.HasListAccessKind())
                        {
                            HierarchicalQueryRowViewData rowViewData = null;
                            //comme on refresh depuis une ligne parente, la ligne raffraichie sera toujours de type row
                            if (IsRow(navigationInfo.TargetQuery, true))
                            {
                                rowViewData = CreateResultRow(navigationInfo.TargetQuery, subEntity, subEntityId, navigationInfo, isMultiProjectQuery);
                                resultRowsWithEntities.Add(rowViewData, subEntity);
                                parentRowViewData.Rows.Add(rowViewData);
                            }
                            else
                            {
                                rowViewData = parentRowViewData;
                            }

                            // Non-row levels pass on the same depth and sub-tree request, so they
                            // do not use up a level of depth.
                            if (!IsRow(navigationInfo.TargetQuery, true))
                            {
                                LoadSubQueryData(navigationInfo.TargetQuery, subEntity, rowViewData, isMultiProjectQuery, currentHierarchy, parentSubTreeRequest, depth);
                            }
                            else
                            {
                                // An explicit request to load this child's children wins: it loads
                                // them at depth 0 and passes on its own sub-request, so deeper
                                // explicit requests still apply. Otherwise, a positive depth loads
                                // the children one level shallower, and anything else leaves the
                                // row lazy.
                                SubTreeRequest rowSubTreeRequest = GetChildSubTreeRequest(parentSubTreeRequest, subEntityId);
                                if (rowSubTreeRequest != null && rowSubTreeRequest.AreLazyChildrenLoaded)
                                {
                                    rowViewData.AreLazyChildrenLoaded = true;
                                    rowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(new List<HierarchicalQueryRowViewData>());
                                    LoadSubQueryData(navigationInfo.TargetQuery, subEntity, rowViewData, isMultiProjectQuery, currentHierarchy, rowSubTreeRequest, 0);
                                }
                                else if (depth > 0)
                                {
                                    rowViewData.AreLazyChildrenLoaded = true;
                                    rowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(new List<HierarchicalQueryRowViewData>());
                                    LoadSubQueryData(navigationInfo.TargetQuery, subEntity, rowViewData, isMultiProjectQuery, currentHierarchy, null, depth - 1);
                                }
                                else
                                {
                                    rowViewData.AreLazyChildrenLoaded = false;
                                    // A lazy row gets a collection built from 1 when HasChildRows
                                    // finds any child and 0 otherwise, without loading those
                                    // children.
                                    rowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(HasChildRows(navigationInfo.TargetQuery, subEntity, new HashSet<string>()) ? 1 : 0);
                                }
                            }
                        }
                    }

                    // Calculated cells are filled once per navigation info for all the rows it
                    // created, after their subtrees are built.
                    if (IsRow(navigationInfo.TargetQuery, true))
                    {
                        SetCalculatedColumnPropertyValues(navigationInfo.TargetQuery, resultRowsWithEntities);
                    }
                }
            }
            // Popping keeps the stack equal to the path from the root to the current node.
            currentHierarchy.Pop();
        }

        private bool HasChildRows(Entities.HierarchicalQuery parentQuery, object parentEntity, HashSet<string> parentQueryEntityKeysForFilter)
        {
            // Checks only whether the count is above zero; the true flag is passed through to
            // GetSubElementCount.
            return GetSubElementCount(parentQuery, parentEntity, true, parentQueryEntityKeysForFilter) > 0;
        }
        #endregion
    }
}
