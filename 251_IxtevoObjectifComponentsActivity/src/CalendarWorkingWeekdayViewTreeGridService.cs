/*
 * Serves tree-grid queries over working weekday rows and turns their SQL results into
 * CalendarWorkingWeekdayViewData objects. GetQueryTable_WorkingWeekday describes the source table,
 * either live or revision. CreateProperty exposes the single "Weekday" column. QueryViewData runs
 * the base query, then the sub queries, then the manual composition sub queries, and hands the
 * combined result to CreateViewDatas. CreateViewDatas builds one view data per row and attaches
 * its WorkingDayTimeIntervals children through the child service. LoadSubTree later walks those
 * children again, passing each child one less level of depth.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Constants = TreeQueryComponent.TreeQueryServices.Constants;
    using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using TreeQueryColumnValueProperty = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty;
    using TreeQueryProperty = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty;
    using TreeQuerySqlResult = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult;
    using TreeQuerySqlService = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService;

    /// <summary>
    /// Query service for the weekday level of a calendar tree, nested under a calendar query and
    /// parent to the time interval level.
    /// </summary>
    public class CalendarWorkingWeekdayViewTreeGridService : TreeGridServiceBase
    {
        #region Create property methods

        /// <summary>
        /// Builds a hidden-type column property typed as Weekday that reads the column named by the
        /// view attribute. It is registered as the built-in "Weekday" property, the same key
        /// CreateViewDatas uses to find the column alias in the query result.
        /// </summary>
        private TreeQueryProperty CreateWeekdayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var queryPropertyWeekday = new TreeQueryColumnValueProperty(attributeTable, typeof(Weekday), viewAttribute.Name, displayName, "Weekday")
                                       {
                                           BuiltInPropertyName = "Weekday",
                                           IsBuiltInProperty = true
                                       };

            return queryPropertyWeekday;
        }

        #endregion

        #region ViewDataType, GetSourceTable, CreateQueryJoinForViewTypePath, CreateProperty, CreateViewDatas

        public override System.Type ViewDataType
        {
            get { return typeof(CalendarWorkingWeekdayViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_WorkingWeekday, so the alias and the choice between the
        /// revision and live table come from the caller unchanged.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_WorkingWeekday(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Must match the EntityTypeId that GetQueryTable_WorkingWeekday sets on the live table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday"; }
        }

        /// <summary>
        /// Same name as the live table built by GetQueryTable_WorkingWeekday.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "WorkingWeekday"; }
        }

        /// <summary>
        /// Returns no join, so no view type path adds a joined table to this query.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQueryMetaData.TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; otherwise the raw attribute
            // name is shown.
            var displayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            // "Weekday" is the only attribute this service can map; any other name, for example
            // "Name", reaches the exception below.
            if (viewAttribute.Name == "Weekday")
            {
                return CreateWeekdayProperty(attributeTable, viewAttribute, displayName);
            }

            throw new System.Exception("Invalid property name");
        }

        /// <summary>
        /// Turns either the top-level rows or one parent's sub query rows into view data, building
        /// each row's child collections in the same pass.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
            RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
            TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var results = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;

            // No parent row means this is the top-level query, so all base result rows are used;
            // otherwise only the sub query rows under queryKey that belong to the given parent row
            // are used.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // Returns an empty list rather than null when there are no rows, so callers can
            // enumerate the result directly.
            if (queryResultRows == null)
            {
                return results;
            }

            foreach (var row in queryResultRows)
            {
                CalendarWorkingWeekdayViewData viewData = new CalendarWorkingWeekdayViewData();
                // QueryId identifies the customized view type when one is given, else the plain
                // view type.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;

                // The entity id is taken from the row through the source table and the query's
                // context revision point, so revision queries yield ids at that point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
                // The value is read from the result column whose alias was registered for the
                // built-in "Weekday" property.
                viewData.Weekday = ((Weekday)row[queryResult.BuiltInPropertyQueryResultAliases["Weekday"]]);

                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

                // The current row is passed on so the child sub query rows can be narrowed to
                // those belonging to this weekday.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

                results.Add(viewData);
            }

            return results;
        }

        /// <summary>
        /// For each child composition queried together with this view type, fills the matching
        /// child collection on viewData from the already executed sub query results.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            CalendarWorkingWeekdayViewData viewData, Hashtable viewDataSqlResultRow)
        {
            #region for (loop through all viewTypeCompositions [ChildViewTypeCompositions] for parent type)

            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                #region if (if viewTypeComposition IsTreeQueryViewType [if viewTypeComposition should be queried together with parent viewType])

                // Compositions whose child is not a tree-query view type are skipped, because no
                // sub query result exists for them.
                if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    #region if (if childRoleName is "WorkingDayTimeIntervals")

                    // Only the "WorkingDayTimeIntervals" role is mapped; any other role leaves
                    // viewData unchanged.
                    if (viewTypeComposition.ChildRoleName == "WorkingDayTimeIntervals")
                    {
                        var subQueryResult = SubQueryResult(queryResult, queryKey);

                        // Without a sub query result the collection stays unset; LoadSubTree
                        // checks for that null before descending.
                        if (subQueryResult != null)
                        {
                            // The service returned for the child view type is cast through object
                            // to the interval service so that its InternalCreateViewDatas can be
                            // called with this row as the parent.
                            var WorkingDayTimeIntervals = ((CalendarWorkingDayTimeIntervalViewTreeGridService)(object)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);

                            // Cast throws if any returned item is not a
                            // CalendarWorkingDayTimeIntervalViewData; the typed list is wrapped in
                            // a new ViewDataCollection.
                            viewData.WorkingDayTimeIntervals = new ViewDataCollection<CalendarWorkingDayTimeIntervalViewData>(WorkingDayTimeIntervals.Cast<CalendarWorkingDayTimeIntervalViewData>().ToList());
                        }

                    }

                    #endregion if

                }
                #endregion if

            }

            #endregion
        }

        #endregion

        #region QueryViewData, LoadViewDataForLazyChildCollections, LoadSubTree, SetQueryContextForViewTypeComposition, SetQueryContextForViewTypeExtension, IsLazyLoadViewTypeComposition, QueryTreeGrid

        /// <summary>
        /// Runs the full query in one pass and returns the top-level view data with child intervals
        /// already attached.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session, TreeQueryMetaData.TreeQuery query, TreeQueryContext queryContext, ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);

            // The base query runs first, then the generated sub queries, then the manual
            // composition sub queries. All of their results are gathered in sqlService.Result,
            // which CreateViewDatas reads.
            sqlService.ExecuteSqlBaseQuery(queryContext);

            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);


            // A null parent row makes CreateViewDatas read the base rows.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);

        }

        /// <summary>
        /// Loads nothing itself, because the loop body is empty; its only effect is setting
        /// AreLazyChildrenLoaded on viewData.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, CalendarWorkingWeekdayViewData viewData, SubTreeRequest subTreeRequest,
            int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Walks the already built child collections and asks each child's service to load its own
        /// subtree with depth reduced by one.
        /// </summary>
        public override void LoadSubTree(
            RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
            SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var weeklyIntervalViewData = viewData as CalendarWorkingWeekdayViewData;

            // Any other view data type is rejected with an ArgumentException naming the viewData
            // parameter.
            if (weeklyIntervalViewData == null)
            {
                throw new System.ArgumentException("view data must be of type CalendarWorkingWeekdayViewData", "viewData");
            }

            // With no sub tree request, depth alone decides: at 0 nothing is loaded. Otherwise the
            // lazy flag is set and the walk goes one level down, so depth 2 reaches the intervals
            // with depth 1.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, weeklyIntervalViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh stops the whole subtree here, including all children.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // The lazy flag is set again only when the request says lazy children were loaded;
                // the children below are visited either way.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, weeklyIntervalViewData, subTreeRequest, depth, filters);
                }
            }

            #region foreach (viewType.ChildViewTypeCompositions as loop for all child types)

            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewTypeComposition.ChildViewType;

                // Child view types that are not tree-query types have no service to descend into.
                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);

                TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                #region if (if childRoleName is "WorkingDayTimeIntervals")

                // The interval collection is used only when the role matches and CreateViewDatas
                // actually filled it.
                if (childViewTypeComposition.ChildRoleName == "WorkingDayTimeIntervals" &&
                    weeklyIntervalViewData.WorkingDayTimeIntervals != null)
                {
                    childViewDatas = weeklyIntervalViewData.WorkingDayTimeIntervals.Items;
                }

                #endregion if

                if (childViewDatas == null)
                {
                    continue;
                }

                foreach (var childViewData in childViewDatas)
                {
                    // Without a request every child is visited with a null request, so depth alone
                    // limits how far the walk goes down.
                    if (subTreeRequest == null)
                    {
                        treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                    }
                    else
                    {
                        SubTreeRequest childSubTreeRequest;
                        // With a request, only children that have their own sub request under
                        // their ViewDataId are descended into; the others are left untouched.
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }

            #endregion foreach
        }

        /// <summary>
        /// Set new query context on this query for the view type composition and the parent query.
        /// </summary>
        /// <param name="parentQuery">Parent query that is about to have a subquery of this query (target) added to it.</param>
        /// <param name="thisQuery">Child query that should be refreshed with right ParentQueryContext</param>
        /// <param name="viewTypeComposition">ViewTypeComposition that is used to add new subquery to parentQuery</param>
        public override void SetQueryContextForViewTypeComposition(
            TreeQueryMetaData.TreeQuery parentQuery, TreeQueryMetaData.TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Context is set only when this query hangs under a Calendar query for the
            // CalendarDataViewData view type; for any other parent the child query is left as it
            // was.
            if (parentQuery.SourceTable.EntityName == "Calendar"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.CalendarDataViewData")
            {
                // The parent's table and its entity identifier alias and field become the context
                // identifier, so sub query rows can be matched to parent calendar rows.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                
                // A hidden long column named CalendarID is read from the weekday table so that
                // each weekday row carries its calendar id.
                var queryProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "CalendarID") 
                                              { IsHidden = true};
                               
                                           
                thisQuery.TreeQueryProperties.Add(queryProperty);
                // Making it the context property lets this column be compared with the parent's
                // entity identifier when sub rows are grouped by parent.
                thisQuery.ContextProperty = queryProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQueryMetaData.TreeQuery parentQuery, TreeQueryMetaData.TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returning false means the weekday level never loads compositions lazily; its children
        /// are always queried together with it.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #endregion



        /// <summary>
        /// Create Query Table for WorkingWeekday.
        /// </summary>
        public TreeQueryTable GetQueryTable_WorkingWeekday(string tableAlias, bool getRevisionTable)
        {
            // The revision table is chosen by name when getRevisionTable is set; both variants
            // share the logical name "WorkingWeekday" and the caller's alias.
            var table = new TreeQueryTable(getRevisionTable ? "WorkingWeekdayRevision" : "WorkingWeekday", "WorkingWeekday",
                                           tableAlias, getRevisionTable);

            if (getRevisionTable == true) // Revision table
            {
                // In the revision table each row has its own id, while WorkingWeekdayID holds the
                // entity id shared by all revisions of one weekday.
                table.TableIdentifierField = "WorkingWeekdayRevisionID";
                table.EntityIdentifierField = "WorkingWeekdayID";
                table.RevisionPointIdentifierField = "WorkingWeekdayRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingWeekdayRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingWeekdayRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "WorkingWeekdayID";
                // In the live table one row is one entity, so the table id also serves as the
                // entity id.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday";
                table.VersionField = "Version";
            }

            return table;
        }

        /// <summary>
        /// Returning false means no composition from this view type is treated as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returning false means parent and child rows are not related through a hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
    }
}
