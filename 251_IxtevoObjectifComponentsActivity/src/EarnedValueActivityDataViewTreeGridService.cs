/*
 * Serves earned-value activity rows for a tree grid. It turns view attributes into tree-query
 * properties over the ACTIVITY table, or its revision table, joined to an IElement base table,
 * then runs the query and maps each result row into an EarnedValueActivityDataViewData.
 * QueryViewData runs the base query and its sub-queries; CreateViewDatas then walks the rows and,
 * through CreateChildViewDatasForViewCompositions, fills child activities, costs and working times
 * from the sub-query results kept for each composition. Child activities under an activity row are
 * lazy: the first load gives only a placeholder, and LoadSubTree with
 * LoadViewDataForLazyChildCollections later runs a separate query filtered by OwnerID equal to the
 * parent's id. SetQueryContextForViewTypeComposition ties child queries to an activity or project
 * parent through a hidden OwnerID context property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree grid query service whose rows are EarnedValueActivityDataViewData; the base class
    /// drives it through the overrides below. The ChildActivities branches cast the child service
    /// to this same class, so a child view type in that role must be served by this class or the
    /// cast throws.
    /// </summary>
    public class EarnedValueActivityDataViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Builds a nullable-double custom property that is not tied to a named column and is
        /// flagged as the built-in CalculatedEarnedValue; its name is the view attribute name and
        /// its caption is displayName. The planned value and actual cost builders below have the
        /// same shape, each with its own built-in name.
        /// </summary>
        private TreeQueryProperty CreateCalculatedEarnedValueProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double?),
                viewAttribute.Name,
                displayName
            ) {
                BuiltInPropertyName = "CalculatedEarnedValue",
                IsBuiltInProperty = true
            };
            return property;
        }

        private TreeQueryProperty CreateCalculatedPlannedValueProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double?),
                viewAttribute.Name,
                displayName
            ) {
                BuiltInPropertyName = "CalculatedPlannedValue",
                IsBuiltInProperty = true
            };
            return property;
        }

        private TreeQueryProperty CreateCalculatedActualCostProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double?),
                viewAttribute.Name,
                displayName
            ) {
                BuiltInPropertyName = "CalculatedActualCost",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Maps PercentageDone to the PERCENTAGEDONE column read as a long; CreateViewDatas unboxes
        /// that result with an Int64 cast, so the type given here and that cast must stay in step.
        /// </summary>
        private TreeQueryProperty CreatePercentageDoneProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "PERCENTAGEDONE"
            ) {
                BuiltInPropertyName = "PercentageDone",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Reads ISSTARTED as bool; IsFinished and IgnoreChildren below follow the same bool
        /// pattern, and CreateViewDatas unboxes each with a Boolean cast.
        /// </summary>
        private TreeQueryProperty CreateIsStartedProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(bool),
                viewAttribute.Name,
                displayName,
                "ISSTARTED"
            ) {
                BuiltInPropertyName = "IsStarted",
                IsBuiltInProperty = true
            };
            return property;
        }

        private TreeQueryProperty CreateIsFinishedProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(bool),
                viewAttribute.Name,
                displayName,
                "ISFINISHED"
            ) {
                BuiltInPropertyName = "IsFinished",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Reads INTERNALPERSONALPLANNEDCOSTS as a non-nullable double under the built-in name
        /// PersonalCostsPlanned, which is the key CreateViewDatas uses to find the result alias.
        /// </summary>
        private TreeQueryProperty CreatePersonalCostsPlannedProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALPLANNEDCOSTS"
            ) {
                BuiltInPropertyName = "PersonalCostsPlanned",
                IsBuiltInProperty = true
            };
            return property;
        }

        private TreeQueryProperty CreateIgnoreChildrenProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(bool),
                viewAttribute.Name,
                displayName,
                "IGNORECHILDREN"
            ) {
                BuiltInPropertyName = "IgnoreChildren",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Same shape for the actual personal costs column, keyed by the built-in name
        /// PersonalCostsActual.
        /// </summary>
        private TreeQueryProperty CreatePersonalCostsActualProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALACTUALCOSTS"
            ) {
                BuiltInPropertyName = "PersonalCostsActual",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Start and end dates are read as non-nullable DateTime; CreateViewDatas unboxes them
        /// directly, so every row needs a value in both columns.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "STARTDATE"
            ) {
                BuiltInPropertyName = "StartDate",
                IsBuiltInProperty = true
            };
            return property;
        }

        private TreeQueryProperty CreateEndDateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName
        )
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "ENDDATE"
            ) {
                BuiltInPropertyName = "EndDate",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// LoadViewDataForLazyChildCollections uses this type's FullName to pick, out of a sub-tree
        /// request, the instance ids that belong to this view level.
        /// </summary>
        public override Type ViewDataType => typeof(EarnedValueActivityDataViewData);

        /// <summary>
        /// Both the live table and its revision form come from GetQueryTable_Activity; the flag
        /// picks ActivityRevision over ACTIVITY.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public override string SourceEntityTableName => "ACTIVITY";

        /// <summary>
        /// Returns null for every view type path, so this service adds no joins for paths.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery,
            TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath
        )
        {
            return null;
        }

        /// <summary>
        /// Picks a builder by exact, case-sensitive match on the attribute name. Each of the eleven
        /// names maps to one property, and any other name throws, so a new attribute on the view
        /// data needs its own branch here and a matching builder.
        /// </summary>
        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            CustomizedViewAttribute customizedViewAttribute
        )
        {
            // A customized attribute supplies the caption: with DisplayName "Done %" the caption
            // is "Done %", and with no customization it falls back to the raw name, such as
            // "PercentageDone".
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "PercentageDone")
            {
                return CreatePercentageDoneProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "IsStarted")
            {
                return CreateIsStartedProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "IsFinished")
            {
                return CreateIsFinishedProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "PersonalCostsPlanned")
            {
                return CreatePersonalCostsPlannedProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "IgnoreChildren")
            {
                return CreateIgnoreChildrenProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "PersonalCostsActual")
            {
                return CreatePersonalCostsActualProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "StartDate")
            {
                return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "EndDate")
            {
                return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CalculatedEarnedValue")
            {
                return CreateCalculatedEarnedValueProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CalculatedPlannedValue")
            {
                return CreateCalculatedPlannedValueProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CalculatedActualCost")
            {
                return CreateCalculatedActualCostProperty(attributeTable, viewAttribute, displayName);
            }

            // Reached only when no branch matched, for example a name that differs only in casing.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Turns one level of SQL result rows into view datas. With no parent row it takes the base
        /// query rows. With a parent row it takes only the sub-query rows under queryKey that
        /// belong to that parent, which is how each nested level is built per parent.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new System.Collections.Generic.List<ViewData>();

            IEnumerable<Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A level with no rows gives an empty list rather than null.
            if (queryResultRows == null)
                return viewDatas;

            foreach (var viewDataSqlResultRow in queryResultRows)
            {
                var viewData = new EarnedValueActivityDataViewData();

                // QueryId names the customized view type when one is given, else the base view
                // type; the object cast lets the null-coalescing operator join the two different
                // types.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built by the source table from the row together with the
                // query's context revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(
                    session,
                    viewDataSqlResultRow,
                    queryResult.TreeQuery.ContextRevisionPoint
                );

                // Each built-in value is found through the result alias the SQL service gave to
                // its BuiltInPropertyName, so these keys must match the names set by the builders
                // above. The casts unbox, so each column must hold a non-null value of exactly the
                // boxed type (a long here, then bool, double or DateTime) or an
                // InvalidCastException is thrown.
                viewData.PercentageDone = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PercentageDone"]];
                viewData.IsStarted = (Boolean)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsStarted"]];
                viewData.IsFinished = (Boolean)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsFinished"]];
                viewData.PersonalCostsPlanned = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PersonalCostsPlanned"]];
                viewData.IgnoreChildren = (Boolean)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IgnoreChildren"]];
                viewData.PersonalCostsActual = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PersonalCostsActual"]];
                viewData.StartDate = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
                viewData.EndDate = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
                // Result columns other than the built-in ones are carried along in
                // AdditionalValues.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

                // Children are attached before the row is added, and this row is passed down as
                // the parent row so that child sub-results can be narrowed to it.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// For each child composition of a tree-query view type, looks up the sub-query result kept
        /// for it and builds that level through the child service, passing the current row as
        /// parent so that only this activity's children are taken. The role name decides which
        /// collection is filled; compositions with other role names are passed over without error.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, EarnedValueActivityDataViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);

                // The sub-result for this composition is looked up by a key made from the parent
                // query and the composition.
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
                // ChildActivities is the only role handled lazily here: if its sub-query was run
                // eagerly its rows are used; otherwise a lazy sub-query result, if one exists,
                // only tells whether children exist.
                if (childViewTypeComposition.ChildRoleName == "ChildActivities")
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                    if (subQueryResult != null)
                    {
                        // The child service is cast to this same class, and its
                        // InternalCreateViewDatas builds the child level from the sub-result for
                        // this parent row.
                        var subViewDatas = ((EarnedValueActivityDataViewTreeGridService)GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        // An eagerly loaded list goes into a LazyViewDataCollection built from its
                        // items, the same type a later lazy load fills.
                        viewData.ChildActivities =
                            new LazyViewDataCollection<EarnedValueActivityDataViewData>(subViewDatas.Cast<EarnedValueActivityDataViewData>().ToList());
                    }
                    else
                    {
                        // When neither an eager nor a lazy result exists, ChildActivities stays
                        // null, and LoadViewDataForLazyChildCollections treats null the same as
                        // not loaded.
                        var lazySubQueryResult = LazySubQueryResult(queryResult, subQueryKey);
                        if (lazySubQueryResult != null)
                        {
                            // Checks the parent by its original id. If lazy children are reported,
                            // the collection is created from 1L, otherwise from 0L; either way no
                            // child rows are fetched here, and LoadViewDataForLazyChildCollections
                            // loads them later.
                            if (lazySubQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<EarnedValueActivityDataViewData>(1L);
                            }
                            else
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<EarnedValueActivityDataViewData>(0L);
                            }
                        }
                    }
                }
                // Costs and working times are filled only from an eager sub-result, use a plain
                // ViewDataCollection, and stay null when no sub-result exists.
                if (childViewTypeComposition.ChildRoleName == "ActivityCosts")
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                    if (subQueryResult != null)
                    {
                        // The cast expects the child view type in this role to be served by
                        // EarnedValueActivityCostDataViewTreeGridService; working times below
                        // expect their own matching service in the same way.
                        var subViewDatas = ((EarnedValueActivityCostDataViewTreeGridService)GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        viewData.ActivityCosts =
                            new ViewDataCollection<EarnedValueActivityCostDataViewData>(subViewDatas.Cast<EarnedValueActivityCostDataViewData>().ToList());
                    }
                }
                if (childViewTypeComposition.ChildRoleName == "ActivityWorkingTimes")
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                    if (subQueryResult != null)
                    {
                        var subViewDatas = ((EarnedValueActivityWorkingTimeDataViewTreeGridService)GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        viewData.ActivityWorkingTimes =
                            new ViewDataCollection<EarnedValueActivityWorkingTimeDataViewData>(subViewDatas.Cast<EarnedValueActivityWorkingTimeDataViewData>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base query first, then its sub-queries, then the manual composition
        /// sub-queries. CreateViewDatas then reads all of them from the one sqlService.Result,
        /// starting at the base rows because no parent row is passed.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // execute base query
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // create view datas from query results

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Loads the ChildActivities of one view data on demand. This runs only when the collection
        /// is null or not yet loaded. It builds a fresh query for the child view type at the
        /// parent's revision point, restricted to elements whose OwnerID is the parent's original
        /// id, and replaces the collection with the result. Other roles are left alone, and
        /// AreLazyChildrenLoaded is set at the end whether or not anything was queried.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, EarnedValueActivityDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);

                if (childViewTypeComposition.ChildRoleName == "ChildActivities")
                {
                    if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
                    {
                        var childViewTypeTreeGridService = (EarnedValueActivityDataViewTreeGridService)GetTreeGridQueryService(session, childViewType);

                        var contextElementId = GetOriginalId(viewData.EntityId);
                        // The revision point is taken from the parent's entity id, so children are
                        // read at the same revision as the parent.
                        var queryRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
                        // Builds the child query with the child view type's own query key, the
                        // parent's revision point, the remaining depth and the caller's filters.
                        var subQuery = childViewTypeTreeGridService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, queryRevisionPoint, queryDepth, filters);

                        var queryContext = new TreeQueryContext();
                        // OwnerID is on the IElement base table, so the context filter is placed
                        // there; with contextElementId "42" the query returns the activities whose
                        // OwnerID is 42.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(subQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(Int64), "OwnerID");
                        queryContext.ContextConditionIdentifiers = new System.Collections.Generic.List<String>{ contextElementId };
                        // The where-condition setting is copied from this service onto the new
                        // context.
                        queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        List<EarnedValueActivityDataViewData> subViewDatas;
                        // For a targeted request that does not refresh all lazy children, the
                        // request's instance ids of this view data type narrow the query to those
                        // elements; a null or empty set leaves the element filter off.
                        if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            var requestedIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childViewTypeTreeGridService.ViewDataType.FullName);
                            if ((requestedIds != null) && (requestedIds.Count > 0))
                            {
                                // Requested ids are reduced with GetOriginalId, the same form used
                                // for the context id above.
                                queryContext.ElementIdentifiers = requestedIds.Select(GetOriginalId).ToList();
                            }

                            subViewDatas = childViewTypeTreeGridService.QueryViewData(session, subQuery, queryContext, childViewType, childCustomizedViewType).Cast<EarnedValueActivityDataViewData>().ToList();
                        }
                        else
                        {
                            subViewDatas = childViewTypeTreeGridService.QueryViewData(session, subQuery, queryContext, childViewType, childCustomizedViewType).Cast<EarnedValueActivityDataViewData>().ToList();
                        }

                        // The loaded list replaces whatever placeholder or null CreateViewDatas
                        // left.
                        viewData.ChildActivities = new LazyViewDataCollection<EarnedValueActivityDataViewData>(subViewDatas);
                    }
                }
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Walks down a view data's subtree and loads lazy children. Without a sub-tree request,
        /// depth counts the levels left: depth 2 loads this item's children and calls each with 1,
        /// which loads its own children and calls the grandchildren with 0, where the walk stops.
        /// With a request, depth does not stop the walk; DontRefresh ends it, AreLazyChildrenLoaded
        /// triggers a reload, and only children with a matching sub-request are visited.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Any other view data type is rejected up front, because the child collections read
            // below are typed.
            var earnedValueActivityDataViewData = viewData as EarnedValueActivityDataViewData;
            if (earnedValueActivityDataViewData == null)
                throw new ArgumentException("view data must be of type EarnedValueActivityDataViewData", "viewData");

            if (subTreeRequest == null)
            {
                // With no request and no depth left, nothing is loaded and no children are
                // visited.
                if (depth == 0)
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, earnedValueActivityDataViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the walk here, so none of this item's children are visited
                // either.
                if (subTreeRequest.DontRefresh)
                    return;

                // Without AreLazyChildrenLoaded no reload happens, but children already present
                // are still visited below with their own sub-requests.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, earnedValueActivityDataViewData, subTreeRequest, depth, filters);
                }
            }

            // Traverse into the child views and do the same for them
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);

                // Each child level is handled by its own service, so costs and working times
                // recurse through their services rather than this one.
                var childViewTypeTreeGridService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
                IEnumerable<ViewData> listOfViewDatas = null;

                // Children in all three roles are visited, however they were loaded; a null
                // collection leaves listOfViewDatas null and nothing is visited.
                if (childViewTypeComposition.ChildRoleName == "ChildActivities" && earnedValueActivityDataViewData.ChildActivities != null)
                {
                    listOfViewDatas = earnedValueActivityDataViewData.ChildActivities.Items;
                }

                if (childViewTypeComposition.ChildRoleName == "ActivityCosts" && earnedValueActivityDataViewData.ActivityCosts != null)
                {
                    listOfViewDatas = earnedValueActivityDataViewData.ActivityCosts.Items;
                }

                if (childViewTypeComposition.ChildRoleName == "ActivityWorkingTimes" && earnedValueActivityDataViewData.ActivityWorkingTimes != null)
                {
                    listOfViewDatas = earnedValueActivityDataViewData.ActivityWorkingTimes.Items;
                }

                if (listOfViewDatas != null)
                {
                    foreach (var childViewData in listOfViewDatas)
                    {
                        // Depth drops by one on each level.
                        if (subTreeRequest == null)
                            childViewTypeTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // Children with no entry in the request, looked up by ViewDataId, are
                            // skipped.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                childViewTypeTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ties a child query to its parent query. For activities under an activity, and for
        /// activities under a project, the child query gets an OwnerID property from its IElement
        /// base table as its context property, and the parent's entity identifier field and result
        /// alias are set as the values to match. For any other parent the query is left unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueActivityDataViewData")
            {
                // Filter activities by ownerId of parentActivity
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // The property is marked hidden and added to the query's properties so that
                // OwnerID is selected; it also becomes the context property compared with the
                // parent's id.
                var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(Int64), "OwnerID");
                ownerIdProperty.IsHidden = true;

                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                thisQuery.ContextProperty = ownerIdProperty;
            }

            // Same wiring when the parent rows come from the PROJECT table under
            // EarnedValueProjectDataViewData.
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueProjectDataViewData")
            {
                // Filter activities by ownerId of parent project
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(Int64), "OwnerID");
                ownerIdProperty.IsHidden = true;

                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                thisQuery.ContextProperty = ownerIdProperty;
            }
        }

        /// <summary>
        /// View type extensions are not supported and always throw.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compositions below an ACTIVITY query of EarnedValueActivityDataViewData are reported as
        /// lazy; every other parent is loaded eagerly.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueActivityDataViewData")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null whatever the arguments.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Describes the activity table for the query builder. With alias "a" and no revision it is
        /// ACTIVITY keyed by ID, with base table IElement aliased "a_IElement". With revisions it
        /// is ActivityRevision keyed by ActivityRevisionID, with ActivityID as the entity id and
        /// ActivityRevisionPointID as the revision point field.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(
            string tableAlias,
            bool getRevisionTable
        )
        {
            var activityTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                activityTable.TableIdentifierField = "ActivityRevisionID";
                activityTable.EntityIdentifierField = "ActivityID";
                activityTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
                activityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                activityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                activityTable.TableIdentifierField = "ID";
                // In the live table, the row id and the entity id are the same column.
                activityTable.EntityIdentifierField = activityTable.TableIdentifierField;
                activityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                activityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table holds the shared IElement columns such as OwnerID, which the context
            // filters reach through BaseTableByEntityName("IElement").
            activityTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return activityTable;
        }
        /// <summary>
        /// Describes the IElement table that activities share. The revision form adds revision
        /// kind, deleted-stub and revision point fields. Both forms set the version field and the
        /// hierarchical owner path field, and mark the table as owner of user-defined element
        /// properties keyed by StereoTypeID.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(
            string tableAlias,
            bool getRevisionTable
        )
        {
            var iElementTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                iElementTable.TableIdentifierField = "IElementRevisionID";
                iElementTable.EntityIdentifierField = "IElementID";
                iElementTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                iElementTable.RevisionKindField = "RevisionKind";
                iElementTable.DeletedRevisionStubField = "DeletedRevisionStub";
                iElementTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                iElementTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                iElementTable.VersionField = "Version";
            }
            else
            {
                iElementTable.TableIdentifierField = "IElementID";
                iElementTable.EntityIdentifierField = iElementTable.TableIdentifierField;
                iElementTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                iElementTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                iElementTable.VersionField = "Version";
            }
            iElementTable.HierarchyIdPathField = "HierarchicalOwnerId";
            iElementTable.IsElementUserdefinedPropertiesOwner = true;
            iElementTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return iElementTable;
        }

        /// <summary>
        /// No composition is reported as manual, whatever the input.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the ChildActivities role below an ACTIVITY query of EarnedValueActivityDataViewData
        /// is flagged as a relationship that uses the hierarchical id; every other composition
        /// returns false.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueActivityDataViewData" && viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                return true;
            }

            return false;
        }

    }
}
