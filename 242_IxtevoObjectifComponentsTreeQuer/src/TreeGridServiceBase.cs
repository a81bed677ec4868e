/*
 * Builds tree-shaped SQL query descriptions from view type metadata and its customizations, then
 * uses them to answer requests for grid rows, refreshes and sub-trees. CreateQuery runs in a fixed
 * order: source table, joins from view type paths, column properties, a combined where condition,
 * and child queries for compositions and row extensions. Each child query is built by the service
 * registered for the child's view type. Concrete subclasses supply tables, joins, properties,
 * context wiring and view data creation. Query keys chain the parent key with a composition or
 * extension uuid, so each result can be found again by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices
{
    /// <summary>
    /// Base for view-type specific tree grid services; the static lookups below accept only
    /// services derived from it. The instance properties IgnoreWhereCondition, Context and
    /// ContextViewData hold per-request settings that are handed on to child services while a query
    /// tree is built.
    /// </summary>
    public abstract class TreeGridServiceBase : ITreeQueryService
    {
        /// <summary>
        /// SourceEntityTableName is passed to TreeQuery.CreateTableAlias to make the source alias.
        /// SourceEntityFullName is stored on the query, and its last dot segment starts every
        /// navigation path: a full name ending in .Order gives the root path Order.
        /// </summary>
        public abstract string SourceEntityTableName { get; }
        public abstract string SourceEntityFullName { get; }

        /// <summary>
        /// The second argument is true whenever a context revision point is set, so the revision
        /// variant of the source table is used. GetSelectableViewProperties always passes false.
        /// </summary>
        public abstract TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable);
        /// <summary>
        /// Receives a null customized attribute when filter columns are resolved and when
        /// selectable properties are listed. CreateQueryProperties uses the result without a null
        /// check, so for the view type's own attributes it has to return a property.
        /// </summary>
        public abstract TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute);
        /// <summary>
        /// Receives the dotted navigation path built for this path, which is empty whenever the
        /// parent path is empty. A null return makes nested paths join from the parent table. A
        /// join that is not built in is kept only when a customized path exists.
        /// </summary>
        public abstract TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath);

        /// <summary>
        /// A service whose view type takes no view type extensions rejects them, as the services
        /// that override this without extension support do.
        /// </summary>
        public virtual void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Wires the child query's context to its parent. It runs after the child query is complete
        /// and before the hierarchical id checks, which read the child's ContextProperty,
        /// ContextTreeQueryJoins and ParentQueryContextIdentifierResultAlias.
        /// </summary>
        public abstract void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition);
        /// <summary>
        /// A true result builds the child query without its own sub-queries and flags it
        /// IsLazyLoaded. During recursive building, grandchildren whose view types are not yet in
        /// the ancestor list are still attached below it.
        /// </summary>
        public abstract bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition);
        /// <summary>
        /// Loads the children below viewData. The base class passes a null SubTreeRequest to load
        /// everything up to depth, or a request to load only the requested branches, as
        /// LoadSubTreeForViewTypeExtensions does.
        /// </summary>
        public abstract void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters);

        /// <summary>
        /// Its FullName is compared with ViewDataId.ViewDataTypeId to reject or skip identifiers
        /// meant for other services. The type itself is compared with the runtime type of view data
        /// when extension sub-trees are loaded.
        /// </summary>
        public abstract Type ViewDataType { get; }

        public abstract ViewData QueryTreeGrid(RiaSession session, Object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter);

        /// <summary>
        /// Runs a built query tree for the given context, whose ElementIdentifiers restrict the
        /// root rows. Refresh, the public QueryViewData and LoadSubTrees all route through it.
        /// </summary>
        public abstract IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType);
        /// <summary>
        /// Called through InternalCreateViewDatas, which sets the session's archived-content flag
        /// to ShowArchivedContent for the length of the call.
        /// </summary>
        public abstract List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow);

        /// <summary>
        /// Compared with the session's flag in InternalCreateViewDatas; the base class returns
        /// false.
        /// </summary>
        public virtual bool ShowArchivedContent => false;

        /// <summary>
        /// The order of steps matters. Joins need SourceTable, and properties and filter columns
        /// look up their tables among the joins. Sub-queries read the parent's source table and may
        /// add hidden properties to it. The caller's parentViewTypes list is extended in place with
        /// viewType, and the same list goes down to each composition and extension child, which
        /// appends its own view type.
        /// </summary>
        public TreeQuery CreateQuery(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, Boolean withSubQueries, RevisionPoint contextRevisionPoint, List<ViewType> parentViewTypes, ConditionBase additionalCondition, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            // A customized view type, when given, becomes the query entity. GetTreeGridColumns
            // later reads it back as a CustomizedViewType to find sort settings.
            object queryEntity = (object)customizedViewType ?? viewType;
            TreeQuery query = new TreeQuery(session, queryKey, queryEntity);
            query.ContextRevisionPoint = contextRevisionPoint;
            query.SourceEntityFullTypeName = SourceEntityFullName;
            query.ContextFilters = filters;
            // A non-null revision point selects the revision variant of the source table.
            TreeQueryTable sourceTable = GetSourceTable(query.CreateTableAlias(SourceEntityTableName), contextRevisionPoint != null);
            query.SourceTable = sourceTable;
            CreateQueryJoins(session, query, viewType, customizedViewType);
            CreateQueryProperties(session, query, viewType, customizedViewType);
            
            // With IgnoreWhereCondition set, no where condition is built. Customized filters,
            // context filters and additionalCondition are then all skipped, and no filter
            // sub-queries are created either, since only CreateQueryFilter creates them.
            if (!IgnoreWhereCondition)
            {
                query.WhereCondition = CreateQueryFilter(session, query, customizedViewType, viewType, additionalCondition, filters);
            }

            if (parentViewTypes == null)
            {
                parentViewTypes = new List<ViewType>();
            }
            
            parentViewTypes.Add(viewType);

            // Hook for subclasses to derive query context from the service's ContextViewData. It
            // runs after the where condition and before the sub-queries are created.
            GetTreeQueryContext(session, customizedViewType, query, ContextViewData);

            // Without sub-queries the query covers only this level, as it does for lazily loaded
            // children.
            if (withSubQueries)
            {
                CreateSubQueries(session, query, true, viewType, customizedViewType, contextRevisionPoint, parentViewTypes, queryDepth, filters);
            }

            return query;
        }

        /// <summary>
        /// Seeds a new list with viewType and passes it on. The main overload appends viewType
        /// again, so it appears twice at the start of the list; the Contains checks that read the
        /// list are unaffected.
        /// </summary>
        public TreeQuery CreateQuery(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, Boolean withSubQueries, RevisionPoint contextRevisionPoint, ConditionBase additionalCondition, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            var parentViewTypes = new List<ViewType>();
            parentViewTypes.Add(viewType);
            return CreateQuery(session, viewType, customizedViewType, queryKey, withSubQueries, contextRevisionPoint, parentViewTypes, additionalCondition, queryDepth, filters);
        }

        /// <summary>
        /// Passes null as additionalCondition, so only the customized, subclass and context filters
        /// apply.
        /// </summary>
        public TreeQuery CreateQuery(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, Boolean withSubQueries, RevisionPoint contextRevisionPoint, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            return CreateQuery(session, viewType, customizedViewType, queryKey, withSubQueries, contextRevisionPoint, null, queryDepth, filters);
        }

        /// <summary>
        /// Uses query depth 0, which never reaches the threshold for loading complete recursive
        /// data.
        /// </summary>
        public TreeQuery CreateQuery(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, Boolean withSubQueries, RevisionPoint contextRevisionPoint, IEnumerable<Filter> filters)
        {
            return CreateQuery(session, viewType, customizedViewType, queryKey, withSubQueries, contextRevisionPoint, null, 0, filters);
        }

        /// <summary>
        /// Collects conditions from four sources in a fixed order: the customized view type's
        /// filter, the subclass's additional filter, additionalCondition, then each context filter
        /// whose ContextType equals the view type's fully qualified name. None gives null, exactly
        /// one is used as is, and two or more are wrapped in one AND combination. For example, a
        /// customized filter plus one matching context filter yields a CombinedCondition of both.
        /// The result then gets its SQL table and column names filled in.
        /// </summary>
        internal ConditionBase CreateQueryFilter(RiaSession session, TreeQuery query, CustomizedViewType customizedViewType, ViewType viewType, 
													ConditionBase additionalCondition, 
													IEnumerable<Filter> filters)
        {

            ConditionBase customizedViewTypeCondition = GetConditionFromCustomizedViewType(customizedViewType);
            ConditionBase additionalQueryConditionFromTreeGrid = CreateAdditionalQueryFilter(session, query, filters);

            var combinedConditionBases = new List<ConditionBase>();
            if (customizedViewTypeCondition != null)
            {
                combinedConditionBases.Add(customizedViewTypeCondition);
            }
            if(additionalQueryConditionFromTreeGrid != null)
            {
                combinedConditionBases.Add(additionalQueryConditionFromTreeGrid);
            }
            if(additionalCondition != null)
            {
                combinedConditionBases.Add(additionalCondition);
            }
			
				if (filters != null)
				{
					foreach (var filter in filters)
					{
						// Filters meant for other view types in the same request are left out
						// here.
						if ((filter.ContextType == viewType.FullyQualifiedName))
						{
							combinedConditionBases.Add(filter.Condition);
						}
					}
				}
			
            ConditionBase conditionBase = null;
            if (combinedConditionBases.Count > 1)
            {
                conditionBase = CreateCombinedCondition(combinedConditionBases, Operator.AND);
            }
            else
            {
                conditionBase = combinedConditionBases.FirstOrDefault();
            }
            if (conditionBase != null)
            {
                // Only the view type's own attributes are offered for resolving property names. A
                // condition naming any other property keeps its SQL info unset.
                SetFilterPropertySqlInfos(session, query, viewType, viewType.ViewAttributes.ToList(), conditionBase);
            }
            return conditionBase;
        }

        /// <summary>
        /// Every sub-condition, the first included, gets the given operator as its link to the
        /// previous one. The list order becomes the order inside the combination.
        /// </summary>
        private CombinedCondition CreateCombinedCondition(List<ConditionBase> conditions, Operator conditionOperator)
        {
            CombinedCondition combinedCondition = new CombinedCondition();
            foreach (var condition in conditions)
            {
                combinedCondition.AddSubCondition(condition);
                condition.CombinationOperatorToPreviousCondition = conditionOperator;
            }
            return combinedCondition;
        }

        /// <summary>
        /// Returns null when there is no customized view type or its stored filter is blank. The
        /// stored text is first tried as a known filter definition, and only when that fails is it
        /// parsed as a condition expression.
        /// </summary>
        protected ConditionBase GetConditionFromCustomizedViewType(CustomizedViewType customizedViewType)
        {
            if ((customizedViewType == null) || string.IsNullOrWhiteSpace(customizedViewType.Filter))
            {
                return null;
            }

            var filterDefinition = customizedViewType.Filter;

            Filter filter;
            ConditionBase condition;
            if (Filter.TryGetFilter(filterDefinition, out filter))
            {
                condition = filter.Condition;
            }
            else
            {
                condition = ConditionBase.Parse(filterDefinition);
            }
            return condition;
        }

        /// <summary>
        /// Walks the condition tree and writes SQL table and column names into it. Combined
        /// conditions recurse into their children. Simple conditions on built-in or simple-type
        /// properties are matched by name to a view attribute and resolved through CreateProperty.
        /// Sub-query conditions create a filter sub-query on the matching child composition, and
        /// other condition kinds are left unchanged.
        /// </summary>
        private void SetFilterPropertySqlInfos(RiaSession session,
                                               TreeQuery query,
                                               ViewType viewType,
                                               List<ViewAttribute> builtInViewAttributes,
                                               ConditionBase filterCondition)
        {
            if (filterCondition is CombinedCondition)
            {
                foreach (var subCondition in ((CombinedCondition)filterCondition).SubConditions)
                {
                    SetFilterPropertySqlInfos(session, query, viewType, builtInViewAttributes, subCondition);
                }
            }
            else if (filterCondition is QueryCondition)
            {
                var simpleCondition = (QueryCondition)filterCondition;
                if (simpleCondition.PropertyKind == ViewAttributeKind.BUILD_IN_PROPERTY.ToString()
                    || simpleCondition.PropertyKind == ViewAttributeKind.SimpleType.ToString())
                {
                    var viewAttribute = builtInViewAttributes.Find(va => va.Name == simpleCondition.PropertyName);
                    if (viewAttribute != null)
                    {
                        var queryTable = GetQueryTableForAttribute(query, viewAttribute);
                        var property = CreateProperty(queryTable, viewAttribute, null);
                        // A column-backed property gives both a table name and a field name. For
                        // an enum-typed condition the parameter holds a member name and is
                        // replaced by that member's numeric value as text, so a member declared
                        // with value 2 becomes "2". An unknown name makes Enum.Parse throw.
                        if ((property != null) && property is TreeQueryColumnValueProperty)
                        {
                            var treeQueryProperty = (TreeQueryColumnValueProperty)property;
                            simpleCondition.SqlTableName = treeQueryProperty.Table.TableName;
                            simpleCondition.SqlColumnName = treeQueryProperty.FieldName;
                            if(simpleCondition.PropertyTypeKind == TreeQueryPropertyTypeKind.Enum.ToString())
                            {
                                int pIndex = (int)Enum.Parse(property.PropertyType, simpleCondition.Param);
                                simpleCondition.Param = pIndex.ToString();
                            }
                        }
                        else if ((property != null) && (property is TreeQueryDomainElementProperty))
                        {
                            var treeQueryProperty = (TreeQueryDomainElementProperty)property;
                            simpleCondition.SqlColumnName = treeQueryProperty.PropertyName;
                        }
                    }
                }
                return;
            }
            else if (filterCondition is SubQueryCondition)
            {
                // The sub-query navigation path is matched against child role names. The filter
                // sub-query is built non-recursively with the condition's own where clause, a
                // fresh ancestor list and depth 0, and is stored in FilterSubQueries. For a manual
                // composition it is stored elsewhere and null comes back, so no link is set.
                var subQueryCondition = (SubQueryCondition)filterCondition;
                var childViewTypeComposition = viewType.ChildViewTypeCompositions.Where(vc => vc.ChildRoleName == subQueryCondition.SubQueryNavigationPath).FirstOrDefault();
                if (childViewTypeComposition != null)
                {
                    var childQuery = CreateSubQueryForViewComposition(session, query, false, true, viewType, null, childViewTypeComposition, new List<ViewType>(), query.ContextRevisionPoint, subQueryCondition.SubQueryWhereCondition, 0, null);
                    if (childQuery != null)
                    {
                        // Links the sub-query back to the condition that produced it.
                        childQuery.UsingSubQueryCondition = subQueryCondition;
                    }
                }
            }

        }

        /// <summary>
        /// Compositions are processed before row extensions, so composition sub-queries come first
        /// in SubQueries.
        /// </summary>
        private void CreateSubQueries(RiaSession session, TreeQuery parentQuery, Boolean recursive, ViewType parentViewType, CustomizedViewType parentCustomizedViewType, RevisionPoint contextRevisionPoint, List<ViewType> parentViewTypes, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            CreateSubQueriesForViewCompositions(session, parentQuery, recursive, parentViewType, parentCustomizedViewType, parentViewTypes, contextRevisionPoint, queryDepth, filters);
            CreateSubQueriesForViewExtensions(session, parentQuery, recursive, parentViewType, parentCustomizedViewType, parentViewTypes, contextRevisionPoint, queryDepth, filters);
        }

        /// <summary>
        /// Every child composition is tried. A composition whose child view type is not a tree
        /// query view type produces nothing.
        /// </summary>
        private void CreateSubQueriesForViewCompositions(RiaSession session, TreeQuery parentQuery, Boolean recursive, ViewType parentViewType, CustomizedViewType parentCustomizedViewType, List<ViewType> parentViewTypes, RevisionPoint contextRevisionPoint, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in parentViewType.ChildViewTypeCompositions)
            {
                CreateSubQueryForViewComposition(session, parentQuery, recursive, false, parentViewType, parentCustomizedViewType, viewTypeComposition, parentViewTypes, contextRevisionPoint, null, queryDepth, filters);
            }
        }

        /// <summary>
        /// Builds the child query with the service registered for the child view type and files it
        /// under the parent. Manual compositions go to ManualViewCompositionSubQueries and return
        /// null, filter sub-queries go to FilterSubQueries, and all others go to SubQueries. Null
        /// also comes back when the child view type is not a tree query type.
        /// </summary>
        private TreeQuery CreateSubQueryForViewComposition(RiaSession session, TreeQuery parentQuery, Boolean recursive, Boolean isFilterSubQuery, ViewType parentViewType,
            CustomizedViewType parentCustomizedViewType, ViewTypeComposition childViewTypeComposition, List<ViewType> parentViewTypes, RevisionPoint contextRevisionPoint, ConditionBase subQueryCondition, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            ViewType childViewType = childViewTypeComposition.ChildViewType;
            if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                return null;
            }

            // The child customization is derived from the parent customization and may be null,
            // which gives an uncustomized child query.
            CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(parentViewType, parentCustomizedViewType, childViewTypeComposition);

            var treeGridServiceBase = GetTreeGridQueryService(session, childViewType);
            // The flag is set on the child service so the child query makes the same
            // where-condition choice as this one.
            treeGridServiceBase.IgnoreWhereCondition = IgnoreWhereCondition;
            
            var isLazyLoadViewTypeComposition = treeGridServiceBase.IsLazyLoadViewTypeComposition(parentQuery, parentViewType, childViewTypeComposition);

            // A lazy child is built without its own sub-queries. The call appends childViewType to
            // parentViewTypes.
            var childQuery = treeGridServiceBase.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(parentQuery, childViewTypeComposition), recursive && !isLazyLoadViewTypeComposition, contextRevisionPoint, parentViewTypes, subQueryCondition, queryDepth, filters);
            childQuery.SortKey = treeGridServiceBase.GetSortKey(parentQuery, parentViewType, childViewTypeComposition);

            if (recursive && isLazyLoadViewTypeComposition)
            {
                // Recursion in queries is covered by creating a complete tree. 
                // Possible Performance drawback, hasn't been measured with huge ammounts of data
                // Prevents all recursions from loading a single tree
                foreach (var recursiveViewTypeComposition in childViewType.ChildViewTypeCompositions)
                {
                    if (!parentViewTypes.Contains(recursiveViewTypeComposition.ChildViewType))
                    {
                        var newParentViewTypes = new List<ViewType>(parentViewTypes);
                        newParentViewTypes.Add(recursiveViewTypeComposition.ChildViewType);
                        CreateSubQueryForViewComposition(session, childQuery, true, false, childViewType, childCustomizedViewType, recursiveViewTypeComposition, newParentViewTypes, contextRevisionPoint, null, queryDepth, filters);
                    }
                }
            }

            childQuery.IsLazyLoaded = isLazyLoadViewTypeComposition;

            // Manual compositions get no context wiring and no hierarchical id handling, and
            // callers receive null for them.
            if (treeGridServiceBase.IsManualViewTypeComposition(parentQuery, parentViewType, childViewTypeComposition))
            {
                parentQuery.ManualViewCompositionSubQueries.Add(childQuery);
                return null;
            }
            else
            {
                treeGridServiceBase.SetQueryContextForViewTypeComposition(parentQuery, childQuery, childViewTypeComposition);
                
                // Hierarchical id filtering applies only to a composition from a view type to
                // itself, and only when the child service reports that the relationship uses
                // hierarchical ids; the base class reports false.
                childQuery.UseHierarchicalIdForFiltering = (childViewType == parentViewType) && treeGridServiceBase.IsEntityRelationshipUsingHierarchicalId(parentQuery, childViewTypeComposition.ParentViewType, childViewTypeComposition);

                // When a self-recursive composition qualifies and the depth is at least 1000, the
                // parent query carries the recursion itself. It remembers the child query and its
                // context aliases, and gains a hidden column for the child's context property on
                // its own table of the same entity, so the parent's result also holds the child's
                // linking column. A missing table throws. SubQueryResult and
                // GetSubQueryResultRowsForParent read these fields back.
                if (IsRecursiveQueryUsingHierarchicalId(parentQuery, childQuery, treeGridServiceBase, childViewTypeComposition) && IsQueryDepthForLoadingCompleteData(queryDepth))
                {
                    parentQuery.RecursiveSubQueryForSelectByHierarchicalId = childQuery;
                    parentQuery.RecursiveSubQueryContextPropertyIsElementId = childQuery.ContextPropertyIsElementId;
                    parentQuery.RecursiveSubQueryParentQueryContextIdentifierResultAlias = childQuery.ParentQueryContextIdentifierResultAlias;
                    if (childQuery.ContextProperty != null) 
                    {
                        TreeQueryTable queryTable = parentQuery.SourceTable.BaseTableByEntityName(childQuery.ContextProperty.Table.EntityName);
                        if (queryTable == null) {
                            throw new Exception("table for context property of recursive sub query could not be found");
                        }
                        var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(queryTable, childQuery.ContextProperty.PropertyType, childQuery.ContextProperty.FieldName);
                        treeQueryColumnValueProperty.IsHidden = true;
                        parentQuery.TreeQueryProperties.Add(treeQueryColumnValueProperty);
                        parentQuery.RecursiveSubQueryContextProperty = treeQueryColumnValueProperty;
                    } 
                }

                if (isFilterSubQuery)
                {
                    parentQuery.FilterSubQueries.Add(childQuery);
                
                }
                else
                {
                    parentQuery.SubQueries.Add(childQuery);
                }
                return childQuery;
            }
        }
        
        /// <summary>
        /// Only depths of 1000 or more count. The overloads that take no depth pass 0 and so never
        /// qualify.
        /// </summary>
        bool IsQueryDepthForLoadingCompleteData(Int32 queryDepth)
        {

            return queryDepth >= 1000;
        }

        /// <summary>
        /// True only when every one of these holds: the service uses hierarchical ids for the
        /// relationship, the composition goes from a view type to itself, the parent's source table
        /// has a hierarchy path table, neither query has context joins, and the child's context
        /// property sits on the child source table's base table for that entity. Any miss leaves
        /// the child as an ordinary sub-query.
        /// </summary>
        bool IsRecursiveQueryUsingHierarchicalId(TreeQuery parentQuery, TreeQuery subQuery, TreeGridServiceBase subQueryService, 
            ViewTypeComposition childViewTypeComposition)
        {
            if (subQueryService.IsEntityRelationshipUsingHierarchicalId(parentQuery, childViewTypeComposition.ParentViewType, childViewTypeComposition)
                 && childViewTypeComposition.ParentViewType == childViewTypeComposition.ChildViewType 
                 && parentQuery.SourceTable.HierarchyIdPathTable != null 
                 && parentQuery.ContextTreeQueryJoins.Count == 0
                 && subQuery.ContextTreeQueryJoins.Count == 0
                 && subQuery.ContextProperty != null
                 && subQuery.ContextProperty.Table == subQuery.SourceTable.BaseTableByEntityName(subQuery.ContextProperty.Table.EntityName))
            {
                return true;
            }      

            return false;
        }


        /// <summary>
        /// Only extensions at the RowExtension point whose extended view type is a tree query type
        /// produce sub-queries. These are always lazy: recursive &amp;&amp; !forceLazyLoad is
        /// false, so the child query is built without its own sub-queries and is always added to
        /// SubQueries.
        /// </summary>
        private void CreateSubQueriesForViewExtensions(RiaSession session, TreeQuery parentQuery, Boolean recursive, ViewType parentViewType, CustomizedViewType parentCustomizedViewType, List<ViewType> parentViewTypes, RevisionPoint contextRevisionPoint, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeExtension viewTypeExtension in parentViewType.ExtendedViewTypes)
            {
                if (viewTypeExtension.ExtensionPointName == "RowExtension")
                {
                    var childViewType = viewTypeExtension.ExtendedViewType;

                    if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    {

                        // An extension onto the same view type reuses the parent customization.
                        // Otherwise the customization is looked up by extension uuid and may be
                        // null.
                        var childCustomizedViewType = childViewType == parentViewType
                                                        ? parentCustomizedViewType
                                                        : GetCustomizedChildViewFromViewExtension(parentCustomizedViewType, viewTypeExtension);

                        var treeGridServiceBase = GetTreeGridQueryService(session, childViewType);

                        if(treeGridServiceBase != null)
                        {
						    var forceLazyLoad = true;
                            var childQuery = treeGridServiceBase.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(parentQuery, viewTypeExtension), recursive && !forceLazyLoad, contextRevisionPoint, parentViewTypes, null, queryDepth, filters);
                            childQuery.IsLazyLoaded = forceLazyLoad;

                            // Unlike compositions, no service check decides this. Sameness of view
                            // type plus a hierarchy path table on the child source is enough.
                            childQuery.UseHierarchicalIdForFiltering = (childViewType == parentViewType) && (childQuery.SourceTable.HierarchyIdPathTable != null);

                            // The base implementation throws NotSupportedException, so the child's
                            // service must override it for every row extension it serves.
                            treeGridServiceBase.SetQueryContextForViewTypeExtension(parentQuery, childQuery, viewTypeExtension);

						    parentQuery.SubQueries.Add(childQuery);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolution order: first a subclass default. With a parent customization, the same
        /// customization is used when the composition leads back to this view type, else the
        /// customized composition with the same uuid. Failing that, the nearest customized
        /// ancestor, starting with the given one, whose ViewUuid equals the child view type's is
        /// used. For example, with customizations A→B and a composition from B back to A, B has no
        /// such child entry, so the walk climbs from B to A and reuses A's customization.
        /// </summary>
        protected CustomizedViewType GetCustomizedChildViewFromViewComposition(ViewType viewType, CustomizedViewType customizedViewType, ViewTypeComposition viewTypeComposition)
        {
            var defaultCustomizedViewType = GetDefaultCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
            if (defaultCustomizedViewType != null)
            {
                return defaultCustomizedViewType;
            }

            var viewTypeCompositionUuid = viewTypeComposition.CompositionUuid;
            CustomizedViewType childCustomizedViewType = null;
            CustomizedViewTypeComposition childCustomizedViewTypeComposition = null;
            if (customizedViewType != null)
            {
                if (viewType == viewTypeComposition.ChildViewType)
                {
                    // this case appears when a customized viewtype is directly refreshed 
                    childCustomizedViewType = customizedViewType;
                }
                else
                {
                    childCustomizedViewTypeComposition =
                        customizedViewType.ChildCustomizedViewTypeCompositions.
                        FirstOrDefault(cvtc => cvtc.CompositionUuid == viewTypeCompositionUuid);
                    if (childCustomizedViewTypeComposition != null)
                    {
                        childCustomizedViewType = childCustomizedViewTypeComposition.ChildCustomizedViewType;
                    }
                }
                if (childCustomizedViewType == null)
                {
                    childCustomizedViewType = customizedViewType;
                    // The walk stops at a customization that is not the child of a customized
                    // composition, leaving null when no match was found.
                    while(childCustomizedViewType != null)
                    {
                        if (childCustomizedViewType.ViewUuid == viewTypeComposition.ChildViewType.ViewUuid)
                        {
                            break;
                        }
                        childCustomizedViewType = childCustomizedViewType.ParentAsCustomizedViewTypeComposition == null ? null : childCustomizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType;
                    }
                }
            }
            return childCustomizedViewType;
        }

        /// <summary>
        /// Hook to supply a fixed customization; the base returns null so the lookup in the caller
        /// runs.
        /// </summary>
        protected virtual CustomizedViewType GetDefaultCustomizedChildViewFromViewComposition(ViewType viewType, CustomizedViewType customizedViewType, ViewTypeComposition viewTypeComposition)
        {
			return null;
        }

        /// <summary>
        /// Matches by extension uuid only, with no ancestor walk, so a missing entry gives null.
        /// </summary>
        protected CustomizedViewType GetCustomizedChildViewFromViewExtension(CustomizedViewType customizedViewType, ViewTypeExtension viewTypeExtension)
        {
            CustomizedViewType childCustomizedViewType = null;
            var viewTypeExtensionUuid = viewTypeExtension.ExtensionUuid;
            CustomizedViewTypeExtension childCustomizedViewTypeExtension = null;
            if (customizedViewType != null)
            {
                childCustomizedViewTypeExtension = customizedViewType.ExtendedCustomizedViewTypes.FirstOrDefault(cvte => cvte.ExtensionUuid == viewTypeExtensionUuid);
                if (childCustomizedViewTypeExtension != null)
                {
                    childCustomizedViewType = childCustomizedViewTypeExtension.ExtendedCustomizedViewType;
                }
            }
            return childCustomizedViewType;
        }

        /// <summary>
        /// Context and ContextViewData are copied onto the resolved service, so child queries and
        /// GetTreeQueryContext work with the same request context as this service.
        /// </summary>
        public TreeGridServiceBase GetTreeGridQueryService(RiaSession session, ViewType viewType)
        {
            var treeGridQueryService = GetTreeGridQueryService(session, viewType.FullyQualifiedName);

            treeGridQueryService.Context = Context;
            treeGridQueryService.ContextViewData = ContextViewData;
            
            return treeGridQueryService;
        }
        
        public static TreeGridServiceBase GetTreeGridQueryService(RiaSession session, Type viewDataType)
        {
            return GetTreeGridQueryService(session, viewDataType.FullName);
        }

        /// <summary>
        /// Any result that is not a TreeGridServiceBase, including null, raises an exception naming
        /// the requested type, so callers never receive null.
        /// </summary>
        public static TreeGridServiceBase GetTreeGridQueryService(RiaSession session, String viewDataFullyQualifiedName)
        {
            ITreeQueryService treeQueryService = TreeQueryServiceFactory.GetTreeQueryService(session, viewDataFullyQualifiedName);
            TreeGridServiceBase treeGridQueryService = treeQueryService as TreeGridServiceBase;
            if (treeGridQueryService == null)
            {
                throw new Exception(String.Format("TreeGridServiceBase {0} not found", viewDataFullyQualifiedName));
            }
            return treeGridQueryService;
        }

        /// <summary>
        /// Flattens the visible properties of the whole query tree into columns keyed by result
        /// property name. Non-built-in keys are bracketed: a non-built-in result named Weight gets
        /// the key [Weight]. When two properties share a key the first column is kept, but the
        /// later one still overwrites its date format and UTC flag, and its sort index and order
        /// when set.
        /// </summary>
        public List<GridColumnViewData> GetTreeGridColumns(TreeQuery queryInfo)
        {
            List<TreeQueryProperty> properties = new List<TreeQueryProperty>();
            List<EntityId> testedQueryIds = new List<EntityId>();

            AddAllTreeGridColumnProperties(queryInfo, testedQueryIds, properties);

            List<GridColumnViewData> columns = new List<GridColumnViewData>();
            foreach (TreeQueryProperty p in properties)
            {
                GridColumnViewData column = new GridColumnViewData();
                column.DisplayName = p.ColumnCaption;
                column.FullTypeName = p.PropertyType.AssemblyQualifiedName;
                column.LargeTextFormat = p.LargeTextFormat;
                column.ByteArrayFormat = p.ByteArrayFormat;
                column.EntityId = p.CustomizedViewAttributeId;
                column.IsBuiltInProperty = p.IsBuiltInProperty;
                column.IsReadOnly = p.IsReadOnly;
                column.IsUserDefinedProperty = p is TreeQueryElementUserDefinedProperty;
                column.Key = p.IsBuiltInProperty ? p.ResultPropertyName: "["+ p.ResultPropertyName + "]";
                column.TreeQueryPropertyTypeKind =  p is TreeQueryElementUserDefinedProperty ? TreeQueryPropertyTypeKindUtils.GetPropertyTypeKind((p as TreeQueryElementUserDefinedProperty).PropertyTypeType, p.ByteArrayFormat) :
                    TreeQueryPropertyTypeKindUtils.GetPropertyTypeKind(p.PropertyType, p.ByteArrayFormat);
                column.DateTimeFormat = p.DateTimeFormat;
                column.IsUtc = p.IsUtc;
                column.IsRevisionContext = p.IsRevisionContext;

                TreeQueryElementUserDefinedProperty userDefinedProperty = p as TreeQueryElementUserDefinedProperty;
                if (userDefinedProperty != null)
                {
                    // Enum choices are ordered by their Position and keyed by their numeric key.
                    // No values gives an empty dictionary rather than null.
                    column.EnumValues = (userDefinedProperty.EnumValues == null || !userDefinedProperty.EnumValues.Any()) ?
                            new Dictionary<Int64, String>() :
                            userDefinedProperty.EnumValues.OrderBy(enumValue => enumValue.Value.Position).ToDictionary(enumValue => enumValue.Key, enumValue => enumValue.Value.Value);
                }

                if (!columns.Any(cur => cur.Key == column.Key))
                {
                    columns.Add(column);
                }

                // Sort settings are looked up on the candidate column and then copied onto
                // whichever column holds the key.
                SetSortIndexAndOrder(column, p.CustomizedViewAttributeId, queryInfo.QueryEntity as CustomizedViewType);

                GridColumnViewData columnViewData = columns.FirstOrDefault(cur => cur.Key == column.Key);
                if (columnViewData != null)
                {
                    columnViewData.DateTimeFormat = column.DateTimeFormat;
                    columnViewData.IsUtc = column.IsUtc;
                    if(column.SortIndex.HasValue)
                    {
                        columnViewData.SortIndex = column.SortIndex;
                        columnViewData.SortOrder = column.SortOrder;
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Looks the attribute up by comparing each customized attribute's id text with the
        /// EntityId's Id. If this customization lacks it, every child customization is searched in
        /// turn, so a later match overwrites an earlier one. A match without a sort index changes
        /// nothing.
        /// </summary>
        private void SetSortIndexAndOrder(GridColumnViewData property, EntityId customizedViewAttributeId, CustomizedViewType customizedViewType)
        {
            if(property == null || customizedViewType == null || customizedViewAttributeId == null)
            {
                return;
            }

            CustomizedViewAttribute customizedViewAttribute =
                customizedViewType.CustomizedViewAttributes.FirstOrDefault(attr => attr.Id.ToString() == customizedViewAttributeId.Id);
            if(customizedViewAttribute == null)
            {
                SetSortIndexAndOrder(property, customizedViewAttributeId, customizedViewType.ChildCustomizedViewTypeCompositions);
            }
            else if (customizedViewAttribute.SortIndex.HasValue)
            {
                property.SortIndex = customizedViewAttribute.SortIndex;
                property.SortOrder = customizedViewAttribute.SortOrder;
            }
        }

        /// <summary>
        /// A null child list, or a null child customization in the next call, ends the search on
        /// that branch.
        /// </summary>
        private void SetSortIndexAndOrder(GridColumnViewData property, EntityId customizedViewAttributeId, System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeComposition> childCustomizedViewTypeCompositions)
        {
            if (property == null || childCustomizedViewTypeCompositions == null)
            {
                return;
            }
            foreach(CustomizedViewTypeComposition childCustomizedViewTyeComposition in childCustomizedViewTypeCompositions)
            {
                SetSortIndexAndOrder(property, customizedViewAttributeId, childCustomizedViewTyeComposition.ChildCustomizedViewType);
            }
        }

        /// <summary>
        /// Collects depth-first in a fixed order: a query's visible properties sorted by Position,
        /// then its normal and manual sub-queries ordered by SortKey. Query ids already visited are
        /// skipped, so a query reached twice adds its columns once. For example, properties at
        /// positions 2 and 1 are added as 1 then 2, before any sub-query columns; ties keep their
        /// list order.
        /// </summary>
        private void AddAllTreeGridColumnProperties(TreeQuery query, List<EntityId> testedQueryIds, List<TreeQueryProperty> properties)
        {
            if (testedQueryIds.Contains(query.QueryId))
            {
                return;
            }

            testedQueryIds.Add(query.QueryId);
            List<TreeQueryProperty> currentProperties = new List<TreeQueryProperty>();
            foreach (TreeQueryProperty test in query.TreeQueryProperties)
            {
                if (!test.IsHidden) 
                {
                    currentProperties.Add(test);
                }
            }
            properties.AddRange(currentProperties.OrderBy(p => p.Position));

            foreach (TreeQuery subQuery in query.SubQueries.Concat(query.ManualViewCompositionSubQueries).OrderBy(sq => sq.SortKey))
            {
                AddAllTreeGridColumnProperties(subQuery, testedQueryIds, properties);
            }
        }

		/// <summary>
		/// Starts one join chain per top-level path, pairing each path with the customized path of
		/// the same uuid; nested paths are handled by the recursive overload.
		/// </summary>
		private void CreateQueryJoins(RiaSession session, TreeQuery query, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryEntitySourceNavigationPath = GetQuerySourceEntityNavigationPath(query);
            foreach (ViewTypePath viewTypePath in viewType.ViewTypePaths.Where(path => path.ParentViewTypePath == null))
            {
                var viewTypePathUuid = viewTypePath.PathUuid;
                CustomizedViewTypePath customizedViewTypePath = null;
                if (customizedViewType != null){
                    customizedViewTypePath = customizedViewType.CustomizedViewTypePaths.FirstOrDefault(cvt => cvt.PathUuid == viewTypePathUuid);
                }
                CreateQueryJoins(session, query, query.SourceTable, queryEntitySourceNavigationPath, viewTypePath, customizedViewTypePath);
            }
        }

        private static String GetQuerySourceEntityNavigationPath(TreeQuery query)
        {
            return GetSemanticTypeName(query.SourceEntityFullTypeName);
        }

        /// <summary>
        /// Navigation paths extend the parent's by one property, so Order plus Customer gives
        /// Order.Customer. An empty parent path gives an empty path, and so do all paths below it.
        /// A join that is not built in and has no customized path is dropped together with its
        /// whole subtree, because the method returns before visiting children.
        /// </summary>
        private void CreateQueryJoins(RiaSession session, TreeQuery treeQuery, TreeQueryTable parentTable, String parentViewTypeNavigationPath, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath)
        {
            String viewTypeNavigationPath;
            if (String.IsNullOrWhiteSpace(parentViewTypeNavigationPath))
            {
                viewTypeNavigationPath = string.Empty;
            }
            else
            {
                viewTypeNavigationPath = parentViewTypeNavigationPath + "." + viewTypePath.NavigationProperty;
            }

            TreeQueryJoin join = CreateQueryJoinForViewTypePath(treeQuery, parentTable, viewTypePath, customizedViewTypePath, viewTypeNavigationPath);
            
            if (join != null)
            {
                //don't join if the customized path doesn' has anything to do with the context
                if (!join.IsBuiltIn && customizedViewTypePath == null)
                {
                    return;
                }

                join.ViewTypePathUuid = viewTypePath.PathUuid;
                if (customizedViewTypePath != null)
                {
                    join.CustomizedViewTypePathUuid = customizedViewTypePath.CustomizedPathUuid;
                }
                treeQuery.TreeQueryJoins.Add(join);
            }

            // When no join was created, the nested paths are joined from the parent table instead.
            var targetTable = (join == null) ? parentTable : join.TargetTable;

            foreach (ViewTypePath childViewTypePath in viewTypePath.ViewTypePaths)
            {
                var childViewTypePathUuid = childViewTypePath.PathUuid;
                
                CustomizedViewTypePath childCustomizedViewTypePath = null;
                if (customizedViewTypePath != null)
                {
                    childCustomizedViewTypePath = customizedViewTypePath.CustomizedViewTypePaths.FirstOrDefault(cvt => cvt.PathUuid == childViewTypePathUuid);
                }
                
                CreateQueryJoins(session, treeQuery, targetTable, viewTypeNavigationPath, childViewTypePath, childCustomizedViewTypePath);
            }
        }
        
        private static String GetSemanticTypeName(String typeFullName)
        {
            return GetTypeName(typeFullName);
        }

        /// <summary>
        /// Returns the text after the last dot. With no dot, LastIndexOf gives -1, so the whole
        /// string is returned: A.B.Order gives Order, and Order stays Order.
        /// </summary>
        private static String GetTypeName(String typeFullName)
        {
            return typeFullName.Substring(typeFullName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Every view attribute becomes a property on the table its path resolves to. Built-in
        /// attributes without a customization are added but hidden, so they are selected without
        /// being shown as columns. Customized attributes are shown with their position, id and date
        /// format. Other uncustomized attributes are dropped. Customized user-defined and
        /// calculated attributes are then appended, and an invalid one throws.
        /// </summary>
        private void CreateQueryProperties(RiaSession session, TreeQuery query, ViewType viewType, CustomizedViewType customizedViewType)
        {
            foreach (ViewAttribute viewAttribute in viewType.ViewAttributes)
            {
                TreeQueryTable attributeTable = GetQueryTableForAttribute(query, viewAttribute);

                CustomizedViewAttribute customizedViewAttribute = GetCustomizedViewAttribute(customizedViewType, viewAttribute);

                TreeQueryProperty treeQueryProperty = CreateProperty(attributeTable, viewAttribute, customizedViewAttribute);
                treeQueryProperty.ViewAttributeUuId = viewAttribute.AttributeUuid;

                if (treeQueryProperty.IsBuiltInProperty || 
                    customizedViewAttribute != null)
                {
                    if(customizedViewAttribute == null)
                    {
                        treeQueryProperty.IsHidden = true;
                    }
                    else
                    {
                        treeQueryProperty.IsHidden = false;
                        treeQueryProperty.Position = customizedViewAttribute.Position;
                        treeQueryProperty.CustomizedViewAttributeId = session.GetEntityId(customizedViewAttribute);
                        treeQueryProperty.DateTimeFormat = customizedViewAttribute.DateTimeFormat;
                    }
                    query.TreeQueryProperties.Add(treeQueryProperty);
                }
            }

            // Properties
            if (customizedViewType != null)
            {
                foreach (CustomizedViewAttribute customizedViewAttribute in customizedViewType.CustomizedViewAttributes)
                {
                    if(customizedViewAttribute.AttributeKind == ViewAttributeKind.USER_DEFINED_PROPERTY)
                    {
                        var property = CreateUserdefinedQueryProperty(session, query, customizedViewAttribute);
                        if(property != null)
                        {
                            property.Position = customizedViewAttribute.Position;
                            property.CustomizedViewAttributeId = session.GetEntityId(customizedViewAttribute);
                            property.DateTimeFormat = customizedViewAttribute.DateTimeFormat;
                            query.TreeQueryProperties.Add(property);
                        }
                    }
                    else if (customizedViewAttribute.AttributeKind == ViewAttributeKind.CALCULATED_PROPERTY)
                    {
                        var property = CreateCalculatedQueryProperty(session, query, customizedViewAttribute);
                        if (property != null)
                        {
                            property.Position = customizedViewAttribute.Position;
                            property.CustomizedViewAttributeId = session.GetEntityId(customizedViewAttribute);
                            property.DateTimeFormat = customizedViewAttribute.DateTimeFormat;
                           query.TreeQueryProperties.Add(property);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches on attribute uuid; a null customization means no customized attribute.
        /// </summary>
        private CustomizedViewAttribute GetCustomizedViewAttribute(CustomizedViewType customizedViewType, ViewAttribute viewAttribute)
        {
            if (customizedViewType == null)
                return null;
            
            return customizedViewType.CustomizedViewAttributes.FirstOrDefault(attr => attr.AttributeUuid == viewAttribute.AttributeUuid);
        }

        /// <summary>
        /// The property's key is the property type's uuid text and its caption is the display name.
        /// An attribute without a property type is rejected with an exception.
        /// </summary>
        private TreeQueryProperty CreateUserdefinedQueryProperty(RiaSession session, TreeQuery query, CustomizedViewAttribute customizedViewAttribute)
        {
            TreeQueryTable attributeTable = GetQueryTableForAttribute(session, query, customizedViewAttribute);
            if (customizedViewAttribute.StereoTypePropertyType != null)
            {
                return new TreeQueryElementUserDefinedProperty(attributeTable, customizedViewAttribute.StereoTypePropertyType, customizedViewAttribute.StereoTypePropertyType.Uuid.ToString(), customizedViewAttribute.DisplayName);
            }
            else
            {
                throw new Exception(String.Format("Invalid userdefined property {0} {1}", customizedViewAttribute.DisplayName, customizedViewAttribute.CustomizedAttributeUuid.ToString()));
            }
        }

        /// <summary>
        /// The table's EntityTypeId is resolved to a known type, which is mapped from the revision
        /// type to the entity type for revision tables. The calculated property is then picked by
        /// the runtime type name stored on the attribute. A failure at any step ends in the same
        /// exception.
        /// </summary>
        private TreeQueryProperty CreateCalculatedQueryProperty(RiaSession session, TreeQuery query, CustomizedViewAttribute customizedViewAttribute)
        {
            TreeQueryTable attributeTable = GetQueryTableForAttribute(session, query, customizedViewAttribute);
            Type attributeType;
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(attributeTable.EntityTypeId, out attributeType))
            {
                if (attributeTable.IsRevisionTable)
                {
                    attributeType = RevisionSqlUtil.GetEntityTypeFromRevisionEntityType(attributeType);
                }

                if (attributeType != null)
                {
                    ICalculatedQueryProperty calculatedQueryProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(attributeType).FirstOrDefault(p => p.GetType().FullName == customizedViewAttribute.CalculatedPropertyFullTypeName);
                    if (calculatedQueryProperty != null)
                    {
                        return new TreeQueryCalculatedProperty(attributeTable, calculatedQueryProperty, customizedViewAttribute.CalculatedPropertyFullTypeName, customizedViewAttribute.DisplayName);
                    }
                }
            }

            throw new Exception(String.Format("Invalid calculated property {0} {1}", customizedViewAttribute.DisplayName, customizedViewAttribute.CustomizedAttributeUuid.ToString()));
        }

        /// <summary>
        /// Walks from the given path up to its root, prepending each navigation property, then
        /// prefixes the source type name. For example, with root path Customer and child Address,
        /// asking for Address gives Address, then Customer.Address, then Order.Customer.Address. A
        /// null path gives just Order.
        /// </summary>
        private static String GetNavigationPath(TreeQuery query, ViewTypePath viewTypePath)
        {
            String navigationPath = String.Empty;
            for (ViewTypePath currentViewTypePath = viewTypePath; currentViewTypePath != null; currentViewTypePath = currentViewTypePath.ParentViewTypePath)
            {
                if (String.IsNullOrWhiteSpace(navigationPath))
                {
                    navigationPath = currentViewTypePath.NavigationProperty;
                }
                else
                {
                    navigationPath = currentViewTypePath.NavigationProperty + "." + navigationPath;
                }
            }
            if (!String.IsNullOrWhiteSpace(navigationPath))
            {
                navigationPath = "." + navigationPath;
            }
            navigationPath = GetQuerySourceEntityNavigationPath(query) + navigationPath;
            return navigationPath;
        }

        private TreeQueryTable GetQueryTableForAttribute(TreeQuery query, ViewAttribute viewAttribute)
        {
            return GetQueryTableForNavigationPath(query, GetNavigationPath(query, viewAttribute.ViewTypePath));
        }

        /// <summary>
        /// An attribute without a customized path resolves to the source table. One whose path
        /// cannot be found for the session throws.
        /// </summary>
        private TreeQueryTable GetQueryTableForAttribute(RiaSession session, TreeQuery query, CustomizedViewAttribute customizedViewAttribute)
        {
            CustomizedViewTypePath customizedViewTypePath = customizedViewAttribute.CustomizedViewTypePath;
            ViewTypePath viewTypePath = customizedViewTypePath == null ? null : customizedViewTypePath.GetViewTypePath(session);
            if (customizedViewTypePath != null && viewTypePath == null)
            {
                throw new Exception(String.Format("Viewtype {0} not found", customizedViewTypePath.PathUuid));
            }
            return GetQueryTableForNavigationPath(query, GetNavigationPath(query, viewTypePath));
        }

        /// <summary>
        /// Falls back to the source table when no join carries exactly this path, as for attributes
        /// without a path or whose join was dropped. The first join with a matching path wins, so a
        /// match needs the join's NavigationPath in the same dotted form.
        /// </summary>
        private static TreeQueryTable GetQueryTableForNavigationPath(TreeQuery query, String navigationPath)
        {
            TreeQueryTable attributeTable = query.SourceTable;
            TreeQueryJoin treeQueryJoin = query.TreeQueryJoins.Find(join => join.NavigationPath == navigationPath);
            if (treeQueryJoin != null)
            {
                attributeTable = treeQueryJoin.TargetTable;
            }
            return attributeTable;
        }
        
        /// <summary>
        /// Rows are narrowed only for a query that carries a hierarchical-id recursive sub-query
        /// and has a base context. Its result also serves that sub-query, so the roots are picked
        /// either by element identifiers on the entity id column or by context identifiers on the
        /// context property column. Every other case returns all rows.
        /// </summary>
        protected IEnumerable<Hashtable> GetBaseQueryResultRows(TreeQuerySqlResult queryResult)
        {
            if (queryResult.BaseTreeQueryContext != null && queryResult.TreeQuery.RecursiveSubQueryForSelectByHierarchicalId != null)
            {
                if (queryResult.BaseTreeQueryContext.ContextKind == TreeQueryContextKind.ElementIdentifiers)
                {
                    return queryResult.ResultsForContextIdentifiers(queryResult.TreeQuery.SourceTable.EntityIdentifierAlias, queryResult.BaseTreeQueryContext.ElementIdentifiers);
                } 
                else if (queryResult.BaseTreeQueryContext.ContextKind == TreeQueryContextKind.OtherContextIdentifiers 
                    && queryResult.BaseTreeQueryContext.ContextProperty != null)
                {
                    return queryResult.ResultsForContextIdentifiers(queryResult.BaseTreeQueryContext.ContextProperty.FieldAlias, queryResult.BaseTreeQueryContext.ContextConditionIdentifiers);
                }
            }
            return queryResult.ResultRows();
        }

        /// <summary>
        /// When the key names the parent's recursive hierarchical-id sub-query, the linking aliases
        /// stored on the parent query are used. Otherwise the query's own aliases are used, with
        /// the manual composition field name standing in when it has no context property.
        /// </summary>
        protected IEnumerable<Hashtable> GetSubQueryResultRowsForParent(TreeQuerySqlResult queryResult, String queryKey, Hashtable parentViewDataResultRow)
        {
            if (queryResult.TreeQuery.RecursiveSubQueryForSelectByHierarchicalId != null && queryResult.TreeQuery.RecursiveSubQueryForSelectByHierarchicalId.Key == queryKey)
            {
                return GetSubQueryResultRowsForParent(queryResult, parentViewDataResultRow,
                                          queryResult.TreeQuery.RecursiveSubQueryParentQueryContextIdentifierResultAlias,
                                          queryResult.TreeQuery.RecursiveSubQueryContextPropertyIsElementId,
                                          queryResult.TreeQuery.RecursiveSubQueryContextProperty == null ? null : queryResult.TreeQuery.RecursiveSubQueryContextProperty.FieldAlias);
            }
            return GetSubQueryResultRowsForParent(queryResult, parentViewDataResultRow,
                                          queryResult.TreeQuery.ParentQueryContextIdentifierResultAlias,
                                          queryResult.TreeQuery.ContextPropertyIsElementId,
                                          queryResult.TreeQuery.ContextProperty == null ? queryResult.TreeQuery.ManuellViewCompositionContextFieldName : queryResult.TreeQuery.ContextProperty.FieldAlias);
        }

        protected IEnumerable<Hashtable> SubQueryResultRowsForParent(TreeQuerySqlResult subQueryResult, Hashtable parentViewDataResultRow)
        {
            return GetSubQueryResultRowsForParent(subQueryResult, subQueryResult.TreeQuery.Key, parentViewDataResultRow);
        }

        /// <summary>
        /// Reads the parent row's linking value under the given alias; a missing or null value
        /// yields an empty list. Child rows are matched on their entity id column when the context
        /// property is the element id, and otherwise on the context property's column. The value is
        /// passed on as text.
        /// </summary>
        private List<Hashtable> GetSubQueryResultRowsForParent(TreeQuerySqlResult subQueryResult, Hashtable parentViewDataResultRow, String parentQueryContextIdentifierResultAlias, Boolean subQueryContextPropertyIsElementId, String subQueryContextPropertyFieldAlias)
        {
            if (parentViewDataResultRow[parentQueryContextIdentifierResultAlias] == null)
            {
                return new List<Hashtable>();
            }

            var elementId = parentViewDataResultRow[parentQueryContextIdentifierResultAlias].ToString();

            string subQueryContextPropertyFieldAliasForContextId;
            if (subQueryContextPropertyIsElementId)
            {
                subQueryContextPropertyFieldAliasForContextId = subQueryResult.TreeQuery.SourceTable.EntityIdentifierAlias;
            }
            else
            {
                subQueryContextPropertyFieldAliasForContextId = subQueryContextPropertyFieldAlias;
            }
            return subQueryResult.ResultsForContextId(elementId, subQueryContextPropertyFieldAliasForContextId);
        }

        /// <summary>
        /// Looks for a sub-result with the key. Failing that, if the key names the recursive
        /// hierarchical-id sub-query, the parent's own result is returned, since that recursion was
        /// folded into the parent query. Otherwise the result is null.
        /// </summary>
        protected TreeQuerySqlResult SubQueryResult(TreeQuerySqlResult parentResult, String subQueryKey)
        {
            var subQueryResult = parentResult.SubQueryResults.FirstOrDefault(qr => qr.TreeQuery.Key == subQueryKey);
            if ((subQueryResult == null) && (parentResult.TreeQuery.RecursiveSubQueryForSelectByHierarchicalId != null)
                && (parentResult.TreeQuery.RecursiveSubQueryForSelectByHierarchicalId.Key == subQueryKey))
            {
                subQueryResult = parentResult;
            }
            return subQueryResult;
        }

        protected LazyTreeQuerySqlResult LazySubQueryResult(TreeQuerySqlResult parentResult, String subQueryKey)
        {
            return parentResult.LazySubQueryResults.FirstOrDefault(qr => qr.TreeQuery.Key == subQueryKey);
        }

        /// <summary>
        /// Root queries are keyed by the view uuid text. Child keys append _ and a composition or
        /// extension uuid, giving a path such as root_compA_compB that includes every ancestor's
        /// key.
        /// </summary>
        protected String GetQueryKey(ViewType viewType)
        {
            return viewType.ViewUuid.ToString();
        }

        /// <summary>
        /// Loads the entity behind a query id. A customized view type yields itself and its view
        /// type; a plain view type yields a null customization. A result of any other kind, or
        /// null, throws ArgumentNullException.
        /// </summary>
        protected static void GetViewTypeInfoFromQueryId(RiaSession session, EntityId queryId, out CustomizedViewType customizedViewType, out ViewType viewType)
        {
            if (queryId == null)
            {
                throw new ArgumentNullException("queryId");
            }

            var queryEntityType = session.QueryEntity(queryId);

            customizedViewType = queryEntityType as CustomizedViewType;
            if (customizedViewType == null)
            {
                viewType = queryEntityType as ViewType;
            }
            else
            {
                viewType = customizedViewType.GetViewType(session);
            }

            if (viewType == null)
            {
                throw new ArgumentNullException("queryId", "QueryId must be from either CustomizedViewType or ViewType.");
            }
        }

        protected String GetQueryKey(TreeQuery parentQuery, ViewTypeComposition viewTypeComposition)
        {
            return parentQuery.Key + "_" + viewTypeComposition.CompositionUuid.ToString();
        }

        protected String GetQueryKey(TreeQuery parentQuery, ViewTypeExtension viewTypeExtension)
        {
            return parentQuery.Key + "_" + viewTypeExtension.ExtensionUuid.ToString();
        }

        /// <summary>
        /// Groups requests by QueryId, keeping encounter order within each group. A request without
        /// a QueryId aborts the whole grouping with an exception. For example, requests with ids
        /// Q1, Q2, Q1 give Q1 with two requests and Q2 with one.
        /// </summary>
        public static Dictionary<EntityId, List<SubTreeRequest>> GroupSubTreeRequestsByQueryId(IEnumerable<SubTreeRequest> subTreeRequests)
        {
            var subTreeRequestsByQueryId = new Dictionary<EntityId, List<SubTreeRequest>>();
            foreach (var subTreeRequest in subTreeRequests)
            {
                if (subTreeRequest.QueryId == null)
                {
                    throw new Exception("SubTreeRequest must have an QueryId.");
                }

                List<SubTreeRequest> currentSubTreeRequests;
                if (!subTreeRequestsByQueryId.TryGetValue(subTreeRequest.QueryId, out currentSubTreeRequests))
                {
                    currentSubTreeRequests = new List<SubTreeRequest>();
                    subTreeRequestsByQueryId.Add(subTreeRequest.QueryId, currentSubTreeRequests);
                }

                currentSubTreeRequests.Add(subTreeRequest);
            }
            return subTreeRequestsByQueryId;
        }

        /// <summary>
        /// Skips requests flagged DontRefresh, as well as ids that are invalid or belong to another
        /// view data type.
        /// </summary>
        protected List<EntityId> GetRequestedEntityIdsToRefresh(List<SubTreeRequest> subTreeRequests)
        {
            return GetRequestedEntityIds(subTreeRequests.Where(subTreeRequest => !subTreeRequest.DontRefresh).Select(subTreeRequest => subTreeRequest.ViewDataInstanceId), ViewDataType.FullName);
        }

        protected static List<EntityId> GetRequestedEntityIds(IEnumerable<ViewDataInstanceId> viewDataInstanceIds, String viewDataTypeId)
        {
            var entityIds = new List<EntityId>();
            foreach(var viewDataInstanceId in viewDataInstanceIds)
            {
                var entityId = GetRequestedEntityId(viewDataInstanceId, viewDataTypeId);
                if (entityId != null)
                {
                    entityIds.Add(entityId);
                }
            }
            return entityIds;
        }

        /// <summary>
        /// Null unless the id is valid and its type id equals the expected full name.
        /// </summary>
        protected static EntityId GetRequestedEntityId(ViewDataInstanceId viewDataInstanceId, String viewDataTypeId)
        {
            if (viewDataInstanceId.ViewDataId.IsValid && viewDataInstanceId.ViewDataId.ViewDataTypeId == viewDataTypeId)
            {
                return viewDataInstanceId.ViewDataId.EntityId;
            }
            return null;
        }

        /// <summary>
        /// Requires an id of this service's view data type and a customized or plain view type as
        /// context. The query is built with sub-queries at the given depth for the id's revision
        /// point, marked as a refresh, and restricted to the one original id; the context also
        /// carries IgnoreWhereCondition. Only the first view data is kept, and its sub-tree is
        /// loaded when depth is positive. The result is null when the row is not found.
        /// </summary>
        public virtual ViewData Refresh(RiaSession session, Object contextEntity, ViewDataId viewDataId, Int32 depth, ViewData contextViewData,
            IEnumerable<Filter> filter)
        {
            if (viewDataId.ViewDataTypeId != ViewDataType.FullName)
            {
                throw new ArgumentException(String.Format("Requested view data must be of type {0}", ViewDataType.Name), "viewDataId");
            }

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            CustomizedViewType customizedViewType;
            ViewType viewType;
            customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType != null)
            {
                viewType = customizedViewType.GetViewType(session);
            }
            else
            {
                viewType = contextEntity as ViewType;
            }

            if (viewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType or ViewType", "contextEntity");
            }

            // Rows are matched by the original entity id. The revision point id selects the
            // revision table, or the current table when it is 0.
            String originalId = GetOriginalId(viewDataId.EntityId);

            var revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewDataId.EntityId));
			var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, depth, filter);
			query.IsRefreshQuery = true;
			var queryContext = new TreeQueryContext{ElementIdentifiers = new List<string> {originalId}, IgnoreWhereCondition = IgnoreWhereCondition};
			ViewData refreshedViewData = QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();

            if (refreshedViewData != null)
            {
                if (depth > 0)
                {
                    LoadSubTree(session, customizedViewType, viewType, refreshedViewData, null, depth, filter);
                }
            }

            return refreshedViewData;
        }

        /// <summary>
        /// Validates the type of every id and the context entity, then runs one query per revision
        /// point. With no ids nothing is returned unless filters are given; then one unrestricted
        /// query over current data runs with those filters. For example, ids A (current) plus B and
        /// C (both revision 7) give two queries: current data for A, and revision 7 for B and C.
        /// </summary>
        public virtual IEnumerable<ViewData> QueryViewData(RiaSession session, Object contextEntity, IEnumerable<ViewDataId> viewDataIds, Int32 depth, IEnumerable<Filter> filters)
        {
            if (viewDataIds.Any(id => id.ViewDataTypeId != ViewDataType.FullName))
            {
                throw new ArgumentException(String.Format("Requested view datas must be of type {0}", ViewDataType.Name), "viewDataIds");
            }

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            CustomizedViewType customizedViewType;
            ViewType viewType;
            customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType != null)
            {
                viewType = customizedViewType.GetViewType(session);
            }
            else
            {
                viewType = contextEntity as ViewType;
            }

            if (viewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType or ViewType", "contextEntity");
            }

            List<ViewData> viewDatas = new List<ViewData>();
            List<EntityId> entityIds = viewDataIds.Select(id => id.EntityId).ToList();

            if ((!viewDataIds.Any()) && (entityIds.Count == 0))
            {
                // Without requested ids and without filters nothing is returned
                if((filters == null) || (filters.Count() == 0))
                {
                    return viewDatas;
                }
				
                // in the case filters are set, we must query all records as already existing operators are not directly at the database
                IEnumerable<ViewData> restViewDatas = QueryViewData(session, viewType, customizedViewType, new List<string>(), null, depth, filters);
                viewDatas.AddRange(restViewDatas);
                return viewDatas;
            }

			Dictionary<long, List<EntityId>> entityIdsByRevisionPointId = GetEntityIdsByRevisionPointId(entityIds);

            foreach (KeyValuePair<long, List<EntityId>> entityIdsPerRevisionPointIdValuePair in entityIdsByRevisionPointId)
            {
                RevisionPoint revisionPoint = null;
                // Key 0 stands for current data, so no revision point is loaded.
                if (entityIdsPerRevisionPointIdValuePair.Key != 0)
                {
                    revisionPoint = GetRevisionPoint(session, entityIdsPerRevisionPointIdValuePair.Key);
                }
                List<string> originalIds = entityIdsPerRevisionPointIdValuePair.Value.Select(id => GetOriginalId(id)).ToList();

                IEnumerable<ViewData> restViewDatas = QueryViewData(session, viewType, customizedViewType, originalIds, revisionPoint, depth, filters);
                viewDatas.AddRange(restViewDatas);
            }

            return viewDatas;
        }

        /// <summary>
        /// Element ids restrict the root rows; the filter-only case passes an empty list. Sub-trees
        /// are loaded for each returned view data when depth is positive.
        /// </summary>
        private IEnumerable<ViewData> QueryViewData(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, List<String> elementIds, RevisionPoint contextRevisionPoint, Int32 depth, IEnumerable<Filter> filters)
        {
            var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, contextRevisionPoint, depth, filters);
			var queryContext = new TreeQueryContext { ElementIdentifiers = elementIds};
            var viewDatas = QueryViewData(session, query, queryContext, viewType, customizedViewType);

			if (depth > 0)
            {
                foreach (ViewData viewData in viewDatas)
                {
                    LoadSubTree(session, customizedViewType, viewType, viewData, null, depth, filters);
                }
            }

            return viewDatas;
        }
        
        /// <summary>
        /// Revision ids carry the original entity id separately; plain ids return their own Id.
        /// </summary>
        public static String GetOriginalId(EntityId entityId)
        {
            RevisionEntityId revisionEntityId = entityId as RevisionEntityId;
            if (revisionEntityId != null)
            {
                return revisionEntityId.OriginalId;
            }
            else
            {
                return entityId.Id;
            }
        }

        /// <summary>
        /// Id 0 means current data and gives null without a database call. Otherwise the revision
        /// point is fetched by Id through an NHibernate criteria query, whose UniqueResult gives
        /// null when nothing matches and throws when several rows do.
        /// </summary>
        protected RevisionPoint GetRevisionPoint(RiaSession session, Int64 revisionPointId)
        {
            if (revisionPointId == 0)
            {
                return null;
            }
			return (RevisionPoint)session.GetNHibernateSession().CreateCriteria(typeof(RevisionPoint)).Add(Restrictions.Eq("Id", revisionPointId)).UniqueResult();
        }

        /// <summary>
        /// Returns 0 for any id that is not a revision id, which GetRevisionPoint and the grouping
        /// by revision point treat as current data.
        /// </summary>
        public static Int64 GetRevisionPointId(EntityId entityId)
        {
            if(entityId is RevisionEntityId)
            {
                return ((RevisionEntityId)entityId).RevisionPointId;
            }
            return 0;
        }

        /// <summary>
        /// Groups requests by query id and resolves each id to its view type and customization. For
        /// every request not flagged DontRefresh, it re-queries that one row at depth 0 with the
        /// request's own filter and revision point. LoadSubTree then follows the request to load
        /// only the branches asked for. Empty input returns an empty list, and a query id that is
        /// neither kind of view type throws.
        /// </summary>
        public virtual IEnumerable<ViewData> LoadSubTrees(RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            if (!subTreeRequests.Any())
            {
                return viewDatas;
            }

            var subTreeRequestsByQueryId = GroupSubTreeRequestsByQueryId(subTreeRequests);

            foreach (var subTreeRequestsByQueryIdPair in subTreeRequestsByQueryId)
            {
                //Fetch view and query 
                
                var queryId = subTreeRequestsByQueryIdPair.Key;
                CustomizedViewType customizedViewType;
                ViewType viewType;
                GetViewTypeInfoFromQueryId(session, queryId, out customizedViewType, out viewType);

                //Iterate over all rows
                List<SubTreeRequest> currentSubTreeRequests = subTreeRequestsByQueryIdPair.Value;
                foreach (var subTreeRequest in currentSubTreeRequests.Where(rq => !rq.DontRefresh))
                {
                    var entityId = GetRequestedEntityId(subTreeRequest.ViewDataInstanceId, ViewDataType.FullName);
                    if (entityId == null)
                    {
                        //don't query if the connection is for another service
                        continue;
                    }
                    var subFilter = RiaService.GetFilter(subTreeRequest.Filter);
                    Int64 revisionPointId = GetRevisionPointId(entityId);
                    RevisionPoint revisionPoint = null;
                    if (revisionPointId != 0)
                    {
                        revisionPoint = GetRevisionPoint(session, revisionPointId);
                    }

                    // Depth 0 keeps this query from qualifying for complete recursive loading; the
                    // request handed to LoadSubTree decides which children are loaded.
                    var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, subFilter);
					var queryContext = new TreeQueryContext { ElementIdentifiers = new List<string> { GetOriginalId(entityId) } };
					IEnumerable<ViewData> refreshedViewDatas = QueryViewData(session, query, queryContext, viewType, customizedViewType);

                    //Fetch sub tree request for all rows with update depth
                    foreach (ViewData refreshedViewData in refreshedViewDatas)
                    {
                        LoadSubTree(session, customizedViewType, viewType, refreshedViewData, subTreeRequest, 0, subFilter);
                    }
                    viewDatas.AddRange(refreshedViewDatas);
                }
            }
            return viewDatas;
        }

        /// <summary>
        /// Plain ids fall under key 0, and each list keeps the input order.
        /// </summary>
        private Dictionary<long, List<EntityId>> GetEntityIdsByRevisionPointId(IEnumerable<EntityId> entityIds)
        {
            Dictionary<long, List<EntityId>> entityIdsByRevisionPointId = new Dictionary<long, List<EntityId>>();
            foreach (var entityId in entityIds)
            {
                long revisionPointId;
                if (entityId is RevisionEntityId)
                {
                    revisionPointId = ((RevisionEntityId)entityId).RevisionPointId;
                }
                else
                {
                    revisionPointId = 0;
                }

                List<EntityId> entityIdsPerRevisionPointId;
                if (!entityIdsByRevisionPointId.TryGetValue(revisionPointId, out entityIdsPerRevisionPointId))
                {
                    entityIdsPerRevisionPointId = new List<EntityId>();
                    entityIdsByRevisionPointId.Add(revisionPointId, entityIdsPerRevisionPointId);
                }

                entityIdsPerRevisionPointId.Add(entityId);
            }
            return entityIdsByRevisionPointId;
        }

        /// <summary>
        /// Passes loading down to the services of row extensions. Each extension view data is
        /// handled only by the service whose ViewDataType equals its runtime type, with one level
        /// less: depth 2 here loads the extension rows' children at depth 1. Without a request
        /// every matching row is loaded; with one, only the rows the request lists as sub-requests,
        /// each with its own sub-request. Null input does nothing.
        /// </summary>
        protected void LoadSubTreeForViewTypeExtensions(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, IEnumerable<ViewData> additionalChildRowViewDatas, SubTreeRequest subTreeRequest, Int32 depth, IEnumerable<Filter> filters)
        {
            if (additionalChildRowViewDatas == null)
            {
                return;
            }

            foreach (ViewTypeExtension viewTypeExtension in viewType.ExtendedViewTypes)
            {
                if (viewTypeExtension.ExtensionPointName == "RowExtension")
                {
                    var childViewType = viewTypeExtension.ExtendedViewType;

                    if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    {
                        var childCustomizedViewType = GetCustomizedChildViewFromViewExtension(customizedViewType, viewTypeExtension);

                        var treeGridServiceBase = GetTreeGridQueryService(session, childViewType);
                        foreach (ViewData viewData in additionalChildRowViewDatas)
                        {
                            if (treeGridServiceBase.ViewDataType == viewData.GetType())
                            {
                                //Should always be true, cause the additional child row view data have come from the matching service
                                if (subTreeRequest == null)
                                {
                                    // no filtering subTree requests
                                    treeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, viewData, null, depth - 1, filters);
                                }
                                else
                                {
                                    //subTreeRequests are used to filtering subTrees and do an update only on specific subTree requests
                                    SubTreeRequest nextSubTreeRequest;
                                    if (subTreeRequest.TryGetSubTreeSubRequest(viewData.ViewDataId, out nextSubTreeRequest))
                                    {
                                        treeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, viewData, nextSubTreeRequest, depth - 1, filters);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// By default a service takes part in no manual compositions, either as source or, below,
        /// as target.
        /// </summary>
        public virtual bool ManualViewTypeCompositionCanBeSource(ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public virtual bool ManualViewTypeCompositionCanBeTarget(ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// False keeps every composition on the normal path in CreateSubQueryForViewComposition.
        /// </summary>
        public virtual bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// False turns off both hierarchical id filtering and the folded recursive sub-query for
        /// this service's children.
        /// </summary>
        public virtual bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// The base service has no manual sub-queries, so nothing runs.
        /// </summary>
        public virtual void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService queryService, TreeQuery parentQuery, TreeQueryContext queryContext, ViewType parentViewType, CustomizedViewType parentCustomizedViewType)
        {
        }

        /// <summary>
        /// The session flag is switched to this service's value only when session info exists and
        /// the two values differ. It is restored in the finally block even when view data creation
        /// throws, so later work in the session sees the caller's setting.
        /// </summary>
        public virtual List<ViewData> InternalCreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			if ((session.SessionInfo == null) || (ShowArchivedContent == session.SessionInfo.ShowArchivedContent))
			{
				return CreateViewDatas(session, viewType, customizedViewType, queryKey, queryResult, parentViewDataResultRow);
			}
			else
			{
				var isArchived = session.SessionInfo.ShowArchivedContent;
				try
				{
					session.SessionInfo.ShowArchivedContent = ShowArchivedContent;
					return CreateViewDatas(session, viewType, customizedViewType, queryKey, queryResult, parentViewDataResultRow);
				}
				catch
				{
					throw;
				}
				finally
				{
					session.SessionInfo.ShowArchivedContent = isArchived;
				}
			}
		}

        /// <summary>
        /// Returns null without a customization. The user is the session user or, failing that, the
        /// project user's user. Stored settings for the customization's uuid are turned into view
        /// data. Otherwise fresh settings are initialised, also when no user is found, and tagged
        /// with the uuid. If a step throws, the exception is discarded and whatever settings held
        /// at that point is returned.
        /// </summary>
        protected CustomizedViewTypeSettingsViewData GetSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<GridColumnViewData> columnViewDatas)
        {
            if (customizedViewType == null)
            {
                return null;
            }

            CustomizedViewTypeSettingsViewData settings = null;
            try
            {
                User user = session.GetSessionUserOrDefault();
                if (user == null)
                {
                    ProjectUser projectUser = session.GetSessionProjectUserOrDefault();
                    if (projectUser != null)
                    {
                        user = projectUser.User;
                    }
                }
                CustomizedViewTypeSettings customizedSettings = user == null ? null : user.GetCustomizedViewTypeSettings(session, customizedViewType.Uuid);
                if (customizedSettings != null)
                {
                    settings = ViewDataServiceFactory.QueryViewData<CustomizedViewTypeSettingsViewData>(session, customizedSettings);
                }
                else
                {
                    settings = ViewDataServiceFactory.InitViewData<CustomizedViewTypeSettingsViewData>(session, user, 0, Enumerable.Empty<Filter>());
                    settings.CustomizedViewTypeUuid = customizedViewType.Uuid.ToString();
                }
            }
            catch (Exception) { }

            return settings;
        }

	    /// <summary>
	    /// Hook for a service-specific condition, which CreateQueryFilter places after the
	    /// customized filter; null adds nothing.
	    /// </summary>
	    protected virtual ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters)
	    {
		    return null;
	    }

        /// <summary>
        /// A null path lists the properties of the view type's own rows.
        /// </summary>
        public List<object> GetSelectableViewProperties(RiaSession session, ViewType viewType)
        {
            return GetSelectableViewProperties(session, viewType, null);
        }


        /// <summary>
        /// Builds a bare query over current data without customization, only so attribute tables
        /// can be resolved. It returns the built-in, user-defined and calculated properties offered
        /// for selection.
        /// </summary>
        public List<object> GetSelectableViewProperties(RiaSession session, ViewType viewType, ViewTypePath viewTypePath)
        {
            var query = new TreeQuery(session, viewType.ViewUuid.ToString(), viewType);
            query.SourceEntityFullTypeName = SourceEntityFullName;
            TreeQueryTable sourceTable = GetSourceTable(query.CreateTableAlias(SourceEntityTableName), false);
            query.SourceTable = sourceTable;

            CreateQueryJoins(session, query, viewType, null);
            var queryEntityNavigationPath = GetQuerySourceEntityNavigationPath(query);

            foreach (ViewTypePath rViewTypePath in viewType.ViewTypePaths)
            {
                CreateQueryJoins(session, query, query.SourceTable, queryEntityNavigationPath, rViewTypePath, null);
            }

            var propertyBag = new List<object>();
            propertyBag.AddRange(GetSelectableViewProperties(session, query, viewType, viewTypePath));
            return propertyBag;
        }

        

        /// <summary>
        /// Only view types of type TreeGridRowView give results. Without a path, the source table,
        /// the attributes with no path and the source entity type are used; with one, the path's
        /// table, attributes and target type are used. User-defined and calculated properties are
        /// added only when that type name resolves to a known type.
        /// </summary>
        private IEnumerable<object> GetSelectableViewProperties(RiaSession session, TreeQuery query, ViewType viewType, ViewTypePath viewTypePath)
        {
            List<object> pbag = new List<object>();

            if (IsViewTypeForSelectProperties(viewType))
            {
                TreeQueryTable queryTable;
                IEnumerable<ViewAttribute> viewAttributes;
                string targetElementTypeFullName;
                
                if(viewTypePath == null)
                {
                    queryTable = query.SourceTable;
                    viewAttributes = viewType.ViewAttributes.Where(va => va.ViewTypePath == null);
                    targetElementTypeFullName = SourceEntityFullName;
                }
                else
                {
                    queryTable = GetQueryTableForNavigationPath(query, GetNavigationPath(query, viewTypePath));
                    viewAttributes = viewTypePath.ViewAttributes;
                    targetElementTypeFullName = viewTypePath.TargetElementFullName;
                }

                pbag.AddRange(GetSelectableBuildInProperties(session, query, viewAttributes));

                Type elementType;
                if (!string.IsNullOrWhiteSpace( targetElementTypeFullName) && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(targetElementTypeFullName, out elementType))
                {
                    pbag.AddRange(GetUserDefinedProperties(session, queryTable, elementType));
                    pbag.AddRange(GetCalculatedQueryProperties(session, queryTable, elementType, viewType));
                }
            }
            
            return pbag;
        }
        

        private static bool IsViewTypeForSelectProperties(ViewType viewType)
        {
            return (viewType.Type == "TreeGridRowView");
        }

        /// <summary>
        /// Offers the user-defined properties of the element's stereo type whose type is one of the
        /// twelve listed kinds; all others are left out. Nothing is yielded when no stereo type is
        /// found. The body runs lazily, when the result is enumerated.
        /// </summary>
        private IEnumerable<TreeQueryProperty> GetUserDefinedProperties(RiaSession session, TreeQueryTable attributeTable, Type elementType)
        {
            IStereoType stereoType = null;
            IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, elementType.FullName, out stereoType);
            if (stereoType != null)
            {
                foreach (IPropertyType propertyType in IStereoTypeExtension.GetPropertyTypes(stereoType, session.GetContext()))
                {
                    if (propertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY
                        || propertyType.Type == PropertyTypeType.ImmutableDecimal
                        || propertyType.Type == PropertyTypeType.PTT_INTPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY
                        || propertyType.Type == PropertyTypeType.Decimal
                        || propertyType.Type == PropertyTypeType.PTT_BYTEPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_DATEPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY
                        || propertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY)
                    {
                        yield return new TreeQueryElementUserDefinedProperty(attributeTable, propertyType, propertyType.Uuid.ToString(), propertyType.Name);
                    }

                }
            }
        }

        /// <summary>
        /// Yields the calculated properties marked available in tree queries, except those that
        /// list this view type's fully qualified name as unsupported. Each is keyed by its runtime
        /// type name, which CreateCalculatedQueryProperty later matches.
        /// </summary>
        private IEnumerable<TreeQueryProperty> GetCalculatedQueryProperties(RiaSession session, TreeQueryTable attributeTable, Type elementType, ViewType viewType)
        {
            var calculatedQueryProperties = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(elementType);
            foreach (var calculatedQueryProperty in calculatedQueryProperties)
            {
                if (calculatedQueryProperty.IsAvailableInTreeQueries)
                {
                    if(calculatedQueryProperty.UnsupportedViewTypes != null 
                        && calculatedQueryProperty.UnsupportedViewTypes.Any(vt => vt == viewType.FullyQualifiedName))
                    {
                        continue;
                    }
                    yield return new TreeQueryCalculatedProperty(attributeTable, calculatedQueryProperty, calculatedQueryProperty.GetType().FullName, calculatedQueryProperty.PropertyName);
                }
            }
        }


        /// <summary>
        /// Attributes whose property cannot be created, or is not selectable, are left out. An
        /// exception from CreateProperty is caught and only drops that attribute.
        /// </summary>
        private IEnumerable<TreeQueryProperty> GetSelectableBuildInProperties(RiaSession session, TreeQuery query, IEnumerable<ViewAttribute> viewAttributes)
        {
            List<TreeQueryProperty> viewAttributeProperties = new List<TreeQueryProperty>();
            foreach (ViewAttribute viewAttribute in viewAttributes)
            {
                TreeQueryTable attributeTable = GetQueryTableForAttribute(query, viewAttribute);

                TreeQueryProperty pbagItem = null;
                try
                {
                    pbagItem = CreateProperty(attributeTable, viewAttribute, null);
                }
                catch (Exception) { }

                if (pbagItem != null && pbagItem.IsSelectable)
                {
                    pbagItem.ViewAttributeUuId = viewAttribute.AttributeUuid;
                    viewAttributeProperties.Add(pbagItem);
                }
            }
            return viewAttributeProperties;
        }

        /// <summary>
        /// The customization must not be null. Columns come from a full query tree built at depth 0
        /// without a revision point or filters.
        /// </summary>
        public List<GridColumnViewData> GetTreeGridColumns(RiaSession session, CustomizedViewType customizedViewType)
        {
			var viewType = customizedViewType.GetViewType(session);
            var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, contextRevisionPoint: null, queryDepth: 0, filters: null);
            return GetTreeGridColumns(query);
        }

        /// <summary>
        /// When set, CreateQuery builds no where condition. Child services for compositions receive
        /// the same value, and Refresh also puts it into the query context.
        /// </summary>
        public Boolean IgnoreWhereCondition { get; set; }

        /// <summary>
        /// Empty hook that CreateQuery calls with the service's ContextViewData after the where
        /// condition is set.
        /// </summary>
        public virtual void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType, TreeQuery treeQuery, ViewData contextViewData = null)
        {
            
        }

        /// <summary>
        /// Request-wide values copied onto each service fetched through the instance
        /// GetTreeGridQueryService.
        /// </summary>
        public Object Context { get; set; }
        public ViewData ContextViewData { get; set; }

        /// <summary>
        /// Sort key of a child query. GetTreeGridColumns orders sub-query columns by it, and the
        /// default of 0 for all children keeps their insertion order.
        /// </summary>
        public virtual Int64 GetSortKey(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return 0;
        }

    }
}
