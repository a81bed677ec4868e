/*
 * Serves a tree-grid query over working-day time intervals. It describes the live or revision
 * source table and maps the StartTime and EndTime view attributes to built-in DateTime columns. It
 * runs the base SQL query and then its sub queries, and turns each result row into a
 * CalendarWorkingDayTimeIntervalViewData. When the query is nested under a working weekday or
 * working day view, a hidden parent-ID column ties each interval row to its parent. LoadSubTree
 * passes sub-tree loading down the child compositions, lowering the depth by one per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid service for the calendar working-day time interval view. Nearly every member
    /// overrides a TreeGridServiceBase hook, and most of the non-query hooks return fixed answers.
    /// </summary>
    public class CalendarWorkingDayTimeIntervalViewTreeGridService : TreeGridServiceBase
    {
        #region View data type

        /// <summary>
        /// Type of view data this service builds, matching the objects created in CreateViewDatas.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(CalendarWorkingDayTimeIntervalViewData); }
        }

        #endregion
        #region Source table

        /// <summary>
        /// Hands off to GetQueryTable_WorkingDayTimeInterval, so the base class gets the same table
        /// description as direct callers do.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_WorkingDayTimeInterval(aliasName, getRevisionTable);
        }

        #endregion

        #region Tree query setup

        /// <summary>
        /// Full entity type name of the rows; it is the same string that
        /// GetQueryTable_WorkingDayTimeInterval sets as the live table's EntityTypeId.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDayTimeInterval"; }
        }

        public override string SourceEntityTableName
        {
            get { return "WorkingDayTimeInterval"; }
        }

        /// <summary>
        /// Adds no join for view type paths: returns null for any path, so the query reads only the
        /// interval table itself.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }
        /// <summary>
        /// Builds a DateTime column property on the "StartTime" column, named after the view
        /// attribute and labelled with the given display name.
        /// </summary>
        private TreeQueryProperty CreateStartTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable, 
                typeof(DateTime),
                viewAttribute.Name, 
                displayName,
                "StartTime");
            // Registering it as the built-in "StartTime" property is what lets CreateViewDatas
            // find its result alias through BuiltInPropertyQueryResultAliases["StartTime"].
            property.BuiltInPropertyName = "StartTime";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Mirror of CreateStartTimeProperty for the "EndTime" column; its built-in name feeds the
        /// EndTime lookup in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateEndTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "EndTime");
            property.BuiltInPropertyName = "EndTime";
            property.IsBuiltInProperty = true;

            return property;
        }
        /// <summary>
        /// Maps a view attribute to its query property by exact, case-sensitive name; only
        /// "StartTime" and "EndTime" are accepted.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customization's display name takes precedence: with a customized attribute showing
            // "Begin", the label is "Begin", and without one it falls back to the attribute name,
            // such as "StartTime".
            string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "StartTime")
            {
                return CreateStartTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "EndTime")
            {
                return CreateEndTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any other attribute name, for example "Duration" or "starttime", ends the
                // property setup with a plain Exception.
                throw new Exception("Invalid property name");
            }
        }
        #endregion

        #region View data createion

        /// <summary>
        /// Turns SQL result rows into view data objects. Without a parent row it reads the base
        /// query's rows; with one it reads only the sub query rows keyed by queryKey for that
        /// parent.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
            ViewType viewType, CustomizedViewType customizedViewType,
            string queryKey, TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataResultRows = null;

            // A null parent row marks a top-level call, which is how QueryViewData invokes this
            // method.
            if (parentViewDataResultRow == null)
            {
                viewDataResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                //  Get the sub query result rows associated with this parent view data
                viewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no row set comes back, the result is an empty list rather than null.
            if (viewDataResultRows == null)
                return viewDatas;

            foreach (Hashtable viewDataResultRow in viewDataResultRows)
            {
                // Each row becomes one view data. Its QueryId comes from the customized view type
                // when one is given, and from the base view type otherwise. The entity ID is built
                // from the row at the query's context revision point. A null or DBNull StartTime
                // or EndTime cell makes the DateTime unboxing cast throw. Columns outside the
                // built-ins travel in AdditionalValues.
                CalendarWorkingDayTimeIntervalViewData linkedViewData = new CalendarWorkingDayTimeIntervalViewData
                {
                    QueryId = EntityService.GetEntityId(session, (customizedViewType != null) ? customizedViewType : viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    StartTime = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartTime"]],
                    EndTime = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndTime"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow)
                };

                // Children are handled before the parent is added, so the list holds parents in
                // result-row order.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult,
                    linkedViewData, viewDataResultRow);

                viewDatas.Add(linkedViewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Walks the child view type compositions for one row. Compositions whose child is not a
        /// tree-query view type are skipped, and the customized child view and the sub query key
        /// are resolved for the others.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session,
            ViewType viewType, CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            CalendarWorkingDayTimeIntervalViewData viewData,
            Hashtable viewDataSqlResultRow)
        {
            var childViewTypeCompositions = viewType.ChildViewTypeCompositions;

            foreach (ViewTypeComposition vtComposition in childViewTypeCompositions)
            {
                if (!TreeQueryViewType.IsTreeQueryViewType(vtComposition.ChildViewType))
                    continue;

                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(
                   viewType, customizedViewType,
                   vtComposition);

                //  Get the query key for this child view type composition
                string queryKey = GetQueryKey(queryResult.TreeQuery, vtComposition);
            }
        }

        /// <summary>
        /// Entry point for a top-level query: it executes the SQL and then builds view data from
        /// the service's result.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session,
            TreeQuery query, TreeQueryContext queryContext,
            ViewType viewType, CustomizedViewType customizedViewType)
        {
            // A fresh SQL service is created for each call and bound to this session and query, so
            // results do not carry over between calls.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            // The base query must run first; the sub queries that follow read their parent rows
            // from its result.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            //  Execute the SQL sub queries for any manual view type compositions in the current query
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService,
                query, queryContext, viewType, customizedViewType);

            // The final null parent row selects the base query rows in CreateViewDatas.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        #endregion

        #region lazy loading
        /// <summary>
        /// Sets AreLazyChildrenLoaded on the view data. LoadSubTree calls it when no request is
        /// given at a nonzero depth, or when the request reports lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            CalendarWorkingDayTimeIntervalViewData viewData,
            SubTreeRequest subTreeRequest, int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the sub tree below one view data and then recurses into the child services, with
        /// the depth reduced by one at each level.
        /// </summary>
        public override void LoadSubTree(RiaSession session,
            CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
            SubTreeRequest subTreeRequest, int depth,
            IEnumerable<Filter> filters)
        {
            // Only this service's own view data type is accepted; any other type, or null, raises
            // ArgumentException naming the viewData parameter.
            CalendarWorkingDayTimeIntervalViewData treeGridViewData = viewData as CalendarWorkingDayTimeIntervalViewData;

            if (treeGridViewData == null)
                throw new ArgumentException("view data must be of type CalendarWorkingDayTimeIntervalViewData", "viewData");

            if (subTreeRequest == null)
            {
                // With no request and depth 0, the method returns before any child composition is
                // visited.
                if (depth == 0) //  depth 0 indicates no sub tree request
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData,
                    subTreeRequest, depth, filters);

            }
            else
            {
                // A request marked DontRefresh stops here as well, leaving this view data and its
                // children unchanged.
                if (subTreeRequest.DontRefresh)
                    return;

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData,
                        subTreeRequest, depth, filters);
                }
            }

            // Each child composition whose child is a tree-query view type gets its own service,
            // resolved from the session, to load its rows.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;
                
                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(
                    viewType, customizedViewType,
                    viewTypeComposition);

                TreeGridServiceBase childTreeGridService =
                    GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                    
                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        SubTreeRequest childSubTreeRequest;

                        // Without a request, every child recurses with a null request at depth -
                        // 1, so a depth of 2 loads children at 1 and grandchildren at 0, where
                        // recursion stops. With a request, only children that have a sub request
                        // keyed by their ViewDataId are loaded.
                        if (subTreeRequest == null)
                        {
                            childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType,
                                childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType,
                                childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }
        }

        #endregion

        #region Query context

        /// <summary>
        /// Links a child interval query to its parent query's rows. The weekday and working day
        /// branches check different entity names, so at most one of them applies; any other parent
        /// leaves thisQuery unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "WorkingWeekday" && 
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.CalendarWorkingWeekdayViewData")
            {
                // The parent's source table and its entity identifier alias and field tell the
                // child query which parent key to match against.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // A hidden long column WorkingWeekdayID is added to this query and becomes its
                // ContextProperty, so each interval row carries the ID of the weekday it belongs
                // to.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "WorkingWeekdayID");
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;
            }

            // Same linking for a working day parent, using the WorkingDayID column as the context
            // property.
            if (parentQuery.SourceTable.EntityName == "WorkingDay" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.CalendarWorkingDayViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "WorkingDayID");
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;
            }
            
        }
        #endregion

        /// <summary>
        /// Returns false for every composition, so no composition under this view is reported as
        /// lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
            ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null whatever the context entity, revision point, context view data or filters
        /// are.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session,
            object contextEntity, long revisionPointId,
            ViewData contextViewData,
            IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Describes the interval table for queries. The first constructor argument picks the
        /// physical table, so true gives "WorkingDayTimeIntervalRevision" and false gives
        /// "WorkingDayTimeInterval"; the second argument is the same for both, and the caller's
        /// alias is passed through.
        /// </summary>
        public  TreeQueryTable GetQueryTable_WorkingDayTimeInterval(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "WorkingDayTimeIntervalRevision" : "WorkingDayTimeInterval",
                "WorkingDayTimeInterval", tableAlias, getRevisionTable);

            // Revision rows have their own row ID. They keep the entity ID in a separate field,
            // alongside revision point, revision kind and deleted-stub fields that the live table
            // lacks.
            if (getRevisionTable)
            {
                table.TableIdentifierField = "WorkingDayTimeIntervalRevisionID";
                table.EntityIdentifierField = "WorkingDayTimeIntervalID";
                table.RevisionPointIdentifierField = "WorkingDayTimeIntervalRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayTimeIntervalRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayTimeIntervalRevision";

                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "WorkingDayTimeIntervalID";
                // In the live table the row ID and the entity ID are the same column,
                // WorkingDayTimeIntervalID.
                table.EntityIdentifierField = table.TableIdentifierField;

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDayTimeInterval";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDayTimeInterval";

                table.VersionField = "Version";
            }

            return table;
        }

        /// <summary>
        /// Returns false for every composition, so this service reports none of them as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery,
            ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
           return false;
        }

        /// <summary>
        /// Returns false for every composition, so relationships below this view are not reported
        /// as using hierarchical IDs.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, 
            ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

    }
}
