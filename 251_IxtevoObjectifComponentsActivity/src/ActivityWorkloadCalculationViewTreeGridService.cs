/*
 * Serves activity rows for a workload-calculation tree grid. It describes the ACTIVITY table and
 * its IElement base table, in either live or revision form, maps five built-in view attributes to
 * columns, and turns SQL result rows into ActivityWorkloadCalculationViewData objects.
 * QueryViewData runs the base query, the sub-queries and the manual composition sub-queries on one
 * TreeQuerySqlService, and only then calls CreateViewDatas, because that method reads the finished
 * sub-query results to fill ActivityResources and ChildActivities. ChildActivities may first hold
 * only a counted placeholder; LoadSubTree later fills it through
 * LoadViewDataForLazyChildCollections and recurses into the child rows with the depth reduced by
 * one. The composition overrides tell the query builder which parents link by OwnerID, which
 * compositions are lazy and which use the hierarchical id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ActivityWorkloadCalculationViewTreeGridService : TreeGridServiceBase
    {
        #region CreateProperty for TreegridService
        
        /// <summary>
        /// Builds the boolean property read from the ISSTARTED column of the given table. The view
        /// attribute name and the display name are carried on the property. BuiltInPropertyName is
        /// the same string, "IsStarted", that CreateViewDatas looks up in
        /// BuiltInPropertyQueryResultAliases.
        /// </summary>
        private TreeQueryProperty CreateIsStartedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISSTARTED");
            property.BuiltInPropertyName = "IsStarted";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Same pattern for the ISFINISHED column, typed bool; its built-in name matches the
        /// "IsFinished" alias key read in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateIsFinishedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISFINISHED");
            property.BuiltInPropertyName = "IsFinished";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Same pattern for the IGNORECHILDREN column, typed bool, paired with the "IgnoreChildren"
        /// alias key.
        /// </summary>
        private TreeQueryProperty CreateIgnoreChildrenProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "IGNORECHILDREN");
            property.BuiltInPropertyName = "IgnoreChildren";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Same pattern for the STARTDATE column, typed DateTime, so CreateViewDatas casts this
        /// value to DateTime.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE");
            property.BuiltInPropertyName = "StartDate";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Same pattern for the ENDDATE column, typed DateTime, paired with the "EndDate" alias
        /// key.
        /// </summary>
        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE");
            property.BuiltInPropertyName = "EndDate";
            property.IsBuiltInProperty = true;
            return property;
        }
        

        #endregion Generated Create* methods for properties

        /// <summary>
        /// CreateViewDatas builds only this type. LoadViewDataForLazyChildCollections uses the
        /// child service's FullName of this type to pick requested ids.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ActivityWorkloadCalculationViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_Activity. The source is therefore ACTIVITY, or
        /// ActivityRevision when getRevisionTable is true, with the matching IElement base table
        /// attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Matches the EntityTypeId that GetQueryTable_Activity sets on the live table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }

        /// <summary>
        /// Matches the entity name passed for both the live and the revision table in
        /// GetQueryTable_Activity.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }
        #region Generated QueryJoin method
        
        /// <summary>
        /// Returns null for every view type path, so this service adds no join for navigation
        /// paths.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQueryMetaData.TreeQuery treeQuery,
                                                                     TreeQueryTable parentTable,
                                                                     ViewTypePath viewTypePath,
                                                                     CustomizedViewTypePath customizedViewTypePath,
                                                                     string viewTypeNavigationPath)
        {
			return null;
        }
        #endregion Generated methods for joins

        #region Generated Create* methods for properties

        /// <summary>
        /// Maps a view attribute to its column property by exact, case-sensitive comparison with
        /// the five built-in names. The display name comes from the customized attribute when one
        /// is given, otherwise from the attribute name itself.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,
                                                         ViewAttribute viewAttribute,
                                                         CustomizedViewAttribute customizedViewAttribute)
        {
            // For example, attribute StartDate with no customization gets the display name
            // "StartDate", while a customized one takes its DisplayName, even if that is null.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "IsStarted")
            {
                return CreateIsStartedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "IsFinished")
            {
                return CreateIsFinishedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "IgnoreChildren")
            {
                return CreateIgnoreChildrenProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StartDate")
            {
                return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "EndDate")
            {
                return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            // Any other name throws, including a different casing such as "startdate", so no
            // property exists for names outside the five.
            throw new Exception("Invalid property name");
        }
        #endregion Generated Create* methods for properties

        #region Generated method CreateViewDatas for TreegridService

        /// <summary>
        /// Turns the rows of a SQL result into view data. With no parent row it reads the base
        /// query rows. With a parent row it reads only the sub-query rows for that parent under
        /// queryKey, which is how a child service called from
        /// CreateChildViewDatasForViewCompositions receives just the children of one row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
                                                       ViewType viewType,
                                                       CustomizedViewType customizedViewType,
                                                       string queryKey,
                                                       TreeQuerySqlResult queryResult,
                                                       Hashtable parentViewDataResultRow)
        {
            var resultViewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;

            if (parentViewDataResultRow == null)
            {
                resultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set yields an empty list rather than null, so callers can always
            // enumerate the result.
            if (resultRows == null)
            {
                return resultViewDatas;
            }

            foreach (Hashtable viewDataSqlResultRow in resultRows)
            {
                // QueryId comes from the customized view type when present, otherwise from the
                // view type. EntityId is built from the row at the query's context revision point.
                // Each built-in value is fetched through the alias recorded under its name and
                // unboxed directly, so a DBNull or a differently typed value in a row throws
                // InvalidCastException.
                var resultViewData = new ActivityWorkloadCalculationViewData
                                     {
                                         QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
                                         DataServiceKind = DataServiceKind.TreeQueryService,
                                         EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow,
                                                                                                     queryResult.TreeQuery.ContextRevisionPoint),
                                         IsStarted =
                                             (bool)
                                             viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsStarted"]],
                                         IsFinished =
                                             (bool)
                                             viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsFinished"]],
                                         IgnoreChildren =
                                             (bool)
                                             viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IgnoreChildren"]],
                                         StartDate =
                                             (DateTime)
                                             viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]],
                                         EndDate =
                                             (DateTime)
                                             viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]],
                                         AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow),
                                         
                                     };

                // Children are attached from sub-query results that QueryViewData has already put
                // into queryResult. For ChildActivities this may be only a counted placeholder.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, resultViewData, viewDataSqlResultRow);
                // The count 0 is the same value CreateChildViewDatasForViewCompositions uses for
                // an activity without lazy children.
                resultViewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                resultViewDatas.Add(resultViewData);
            }

            return resultViewDatas;
        }

        /// <summary>
        /// For each tree-query child composition, fills the matching collection on viewData from
        /// the sub-query results. ActivityResources is filled by the resource service and
        /// ChildActivities by a service of this type, each through InternalCreateViewDatas with the
        /// current row passed as the parent row.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session,
                                                             ViewType viewType,
                                                             CustomizedViewType customizedViewType,
                                                             TreeQuerySqlResult queryResult,
                                                             ActivityWorkloadCalculationViewData viewData,
                                                                 Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                // only consider tree grid child view types, treat list view childs as part of parent view,
                // e.g. value query of embedded list view will be included in sql query for parent
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                // The customized child view is resolved per composition. The child query key
                // locates this composition's sub-query result inside queryResult.
                var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

            // Role names are compared as exact strings; a composition with any other role name
            // leaves viewData unchanged.
            if (viewTypeComposition.ChildRoleName == "ActivityResources")
            {
                // A null sub-result leaves ActivityResources as it was; this role has no lazy
                // fallback.
                var childQueryResult = SubQueryResult(queryResult, childQueryKey);

                if (childQueryResult != null)
                {
                    // The service found for the child view type is cast to the resource service,
                    // so any other service type throws InvalidCastException here.
                    var childViewDatas = ((ActivityResourceWorkloadCalculationViewTreeGridService) GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                        .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);

                    viewData.ActivityResources = new ViewDataCollection<ActivityResourceWorkloadCalculationViewData>(childViewDatas.Cast<ActivityResourceWorkloadCalculationViewData>().ToList());
                }               
            }
            if (viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                var childQueryResult = SubQueryResult(queryResult, childQueryKey);

                if (childQueryResult != null)
                {
                    // Recursion through a service of this same type builds each child activity
                    // with its own children, in the same way as this row.
                    var childViewDatas = ((ActivityWorkloadCalculationViewTreeGridService) GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                        .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);

                    // Rows fetched eagerly are wrapped as an already filled collection.
                    viewData.ChildActivities = new LazyViewDataCollection<ActivityWorkloadCalculationViewData>(childViewDatas.Cast<ActivityWorkloadCalculationViewData>().ToList());
                }               
                else
                {
                    // When no eager sub-result exists, the lazy sub-result only records whether
                    // this activity has children. Count 1 marks that children exist, count 0 marks
                    // none. If both sub-results are null, ChildActivities stays unset.
                    var lazyChildQueryResult = LazySubQueryResult(queryResult, childQueryKey);

                    if (lazyChildQueryResult != null)
                    {
                        // The lookup is keyed by GetOriginalId of the row's EntityId rather than
                        // by the EntityId itself.
                        if (lazyChildQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                        {
                            viewData.ChildActivities = new LazyViewDataCollection<ActivityWorkloadCalculationViewData>(1);
                        }
                        else
                        {
                            viewData.ChildActivities = new LazyViewDataCollection<ActivityWorkloadCalculationViewData>(0);
                        }
                    }
                }
            }
        }
            }
        #endregion Generated method CreateViewDatas for TreegridService

        #region Generated QueryViewData method

        /// <summary>
        /// Executes sql for both build-in and non build-in (value) properties.
        /// sql for base type and sub types executed in separate sql queries
        /// </summary>
        /// <param name="session"> The session.</param>
        /// <returns></returns>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session,
                                                            TreeQuery query, 
                                                            TreeQueryContext queryContext,
                                                            ViewType viewType,
                                                            CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            // Sub-queries run after the base query on the same service. CreateViewDatas is called
            // last because it reads every child result from sqlService.Result.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            // The null parent row makes CreateViewDatas read the base rows under the top-level
            // query key.
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        
        #endregion Generated QueryViewData method

        #region Generated LoadViewDataForLazyChildCollections
        
        /// <summary>
        /// Loads the ChildActivities collection of one activity on demand by running a fresh child
        /// query scoped to that activity as owner. Only the ChildActivities role is queried here;
        /// other tree-query compositions, such as ActivityResources, pass through the loop
        /// unchanged.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
                                                        CustomizedViewType customizedViewType,
                                                        ViewType viewType,
                                                        ActivityWorkloadCalculationViewData viewData,
                                                        SubTreeRequest subTreeRequest,
                                                        int queryDepth,
                                                        IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
            if (viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                // An already loaded collection is kept and not queried again; a null collection or
                // an unloaded placeholder triggers the query.
                if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
                {
                    var childTreeGridQueryService = (ActivityWorkloadCalculationViewTreeGridService) GetTreeGridQueryService(session, childViewType);

                    // The owner id and revision point both come from the parent's EntityId, so the
                    // children are read at the parent's revision.
                    var ownerId = GetOriginalId(viewData.EntityId);
                    var ownerRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));

                    // The child query is built by the child service under the key of the child
                    // view type. The caller's depth and filters are passed through.
                    var childQuery = childTreeGridQueryService.CreateQuery(session, childViewType, childCustomizedViewType,
                                                                           GetQueryKey(childViewType),
                                                                           true,
                                                                           ownerRevisionPoint,
                                                                           queryDepth,
                                                                           filters);

                    // Restricts the child query to rows whose IElement OwnerID is one of the
                    // listed ids, here only this activity's original id. IgnoreWhereCondition is
                    // carried over from this service.
                    var queryContext = new TreeQueryContext
                                       {
                                           ContextProperty =
                                               new TreeQueryColumnValueProperty(
                                               childQuery.SourceTable.BaseTableByEntityName("IElement"),
                                               typeof (long), "OwnerID"),
                                           ContextConditionIdentifiers = new List<string> {ownerId},
                                           IgnoreWhereCondition = IgnoreWhereCondition
                                       };

                
                    List<ActivityWorkloadCalculationViewData> childViewDatas;
                    // With a request that does not refresh all lazy children, only the child ids
                    // the request names for the child view data type are fetched. With no request,
                    // with RefreshAllLazyChildren set, or when no ids match, every child of the
                    // owner is queried.
                    if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                    {
                        var requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridQueryService.ViewDataType.FullName);
                        if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                        {
                            // Requested ids are reduced with GetOriginalId, the same form used for
                            // the owner id.
                            queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                        } 
                    }

                    childViewDatas = childTreeGridQueryService.QueryViewData(session, childQuery, queryContext, childViewType, childCustomizedViewType)
                        .Cast<ActivityWorkloadCalculationViewData>().ToList();

                    // Replaces any placeholder with the loaded rows.
                    viewData.ChildActivities = new LazyViewDataCollection<ActivityWorkloadCalculationViewData>(childViewDatas);
                }
            }
            }
            // These two lines run whether or not any composition matched. After the call, the
            // activity always reports its lazy children as loaded and holds an empty collection of
            // extra rows.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }
        #endregion

        #region Generated LoadSubTree

        /// <summary>
        /// Loads the sub-tree below one activity row, then recurses. Without a request, depth 0
        /// stops at once and any other depth loads the lazy children. With a request, DontRefresh
        /// stops at once and AreLazyChildrenLoaded decides whether to load. For example, depth 2
        /// with no request loads this row's children, each child is called with depth 1 and loads
        /// its own, and the grandchildren are called with depth 0 and return.
        /// </summary>
        public override void LoadSubTree(RiaSession session,
                                         CustomizedViewType customizedViewType,
                                         ViewType viewType,
                                         ViewData viewData,
                                         SubTreeRequest subTreeRequest,
                                         int depth, IEnumerable<Filter> filters)
        {

            var dataGridViewData = viewData as ActivityWorkloadCalculationViewData;

            // Null input or view data of any other type throws ArgumentException before anything
            // is loaded.
            if (dataGridViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityWorkloadCalculationViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType,viewType, dataGridViewData,
                                                    subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh skips both the loading and the recursion below, so children keep
                // whatever they hold.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, dataGridViewData,
                                                        subTreeRequest, depth, filters);
                }
            }

        // The child loop runs on every path that did not return early. With a request whose
        // AreLazyChildrenLoaded is false, the children already present are still visited.
        foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
        {
            var childViewType = viewTypeComposition.ChildViewType;

            if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                continue;
            }

            var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
            // Each child is handled by the service registered for its own view type, which may
            // differ from this service.
            var childGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

            IEnumerable<ViewData> childViewDatas = null;
            // The collection is taken by role name, and null collections are skipped. Items may be
            // empty for an unloaded placeholder.
            if (viewTypeComposition.ChildRoleName == "ActivityResources" && dataGridViewData.ActivityResources != null)
            {
                childViewDatas = dataGridViewData.ActivityResources.Items;
            }
            if (viewTypeComposition.ChildRoleName == "ChildActivities" && dataGridViewData.ChildActivities != null)
            {
                childViewDatas = dataGridViewData.ChildActivities.Items;
            }

            if (childViewDatas != null)
            {
                foreach (var childViewData in childViewDatas)
                {
                    // Without a request, every child is recursed into with null again. With a
                    // request, only children that have their own sub-request under their
                    // ViewDataId are visited; the others are left as they are.
                    if (subTreeRequest == null)
                    {
                        childGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        
                    }
                    else
                    {
                        SubTreeRequest childSubTreeRequest;
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            childGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                                                         childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }
        }

        // View type extension rows get the same request and depth minus one. After a lazy load
        // this collection is the empty one set there.
        if (dataGridViewData.AdditionalChildRows != null)
        {
            LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, dataGridViewData.AdditionalChildRows.Items, subTreeRequest, depth-1, filters);
        }
        }

        #endregion

        #region Generated SetQueryContextForViewType*
        
        /// <summary>
        /// When this query is a child of the project resource workload view over PROJECT, or of
        /// this activity view over ACTIVITY, it is linked to its parent. The parent's source table,
        /// identifier alias and entity identifier field become the context identifier, and a hidden
        /// OwnerID property on this query's IElement base table is added and set as the context
        /// property. Any other parent leaves thisQuery untouched.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, TreeQueryMetaData.TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadCalculationViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
            // The entity names differ between the two cases, so at most one of them applies to a
            // given parent. This case covers compositions under the activity view itself.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkloadCalculationViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }
        #endregion

        #region Generated IsLazyLoad*ViewType*

        /// <summary>
        /// Reports a composition as lazy only when its parent is this activity view over ACTIVITY.
        /// The role name is not tested, so every composition under that parent counts as lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkloadCalculationViewData")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the ChildActivities role under this activity view over ACTIVITY is reported as
        /// using the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkloadCalculationViewData" && viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Generated entity query

        /// <summary>
        /// Returns null for any input; this service builds no tree grid from a context entity.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        #endregion

        #region Settings and methods for the query tables

        /// <summary>
        /// Describes the activity table. The live ACTIVITY table is keyed by ID. The
        /// ActivityRevision table is keyed by ActivityRevisionID, with ActivityID as the entity id
        /// and ActivityRevisionPointID as the revision point.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var result =  new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                            "ACTIVITY",
                            tableAlias,
                            getRevisionTable);

            if (getRevisionTable)
            {
				result.TableIdentifierField = "ActivityRevisionID";
				result.EntityIdentifierField = "ActivityID";
				result.RevisionPointIdentifierField = "ActivityRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
				result.TableIdentifierField = "ID";
				// In the live table the table key also serves as the entity id.
				result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table gets the alias with the suffix "_IElement"; for example, alias a0
            // gives the base alias a0_IElement. It uses the same live or revision choice as this
            // table.
            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Describes the IElement base table shared by activities, in live or revision form. Only
        /// the revision form sets the revision kind and deleted-stub fields. Both forms set
        /// Version, the HierarchicalOwnerId path and StereoTypeID as the stereotype field for
        /// user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var result =  new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement",
                            "IElement",
                            tableAlias,
                            getRevisionTable);

            if (getRevisionTable)
            {
				result.TableIdentifierField = "IElementRevisionID";
				result.EntityIdentifierField = "IElementID";
				result.RevisionPointIdentifierField = "IElementRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.VersionField = "Version";
            }
            else
            {
				result.TableIdentifierField = "IElementID";
				// As with ACTIVITY, the live table key is also the entity id.
				result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.VersionField = "Version";
            }
            // These settings apply to both the live and the revision form.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }
        #endregion

    }
}
