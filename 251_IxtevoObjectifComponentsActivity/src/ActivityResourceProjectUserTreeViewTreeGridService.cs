/*
 * Serves activity resource rows to a tree grid. It describes the SQL tables behind each entity,
 * either a plain table or a revision table, with an IElement base table attached. It maps view
 * attribute names to query columns and defines the joins from an activity resource to its project
 * group, resource request and project, and from the resource request on to its resource pool.
 * QueryViewData runs the SQL base query and its sub queries, then CreateViewDatas turns each
 * result row into an ActivityResourceProjectUserTreeViewData and fills the working-time and
 * project-user children from the sub query results. LoadSubTree later walks those children
 * recursively, one depth level at a time.
 */
#pragma warning disable
#region
// ReSharper disable CheckNamespace
// ReSharper disable RedundantNameQualifier
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System;
using System.Collections;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
// ReSharper restore CheckNamespace
#endregion
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree grid service whose source entity is ACTIVITYRESOURCE; the base class drives it through
    /// the overrides below, asking it for tables, joins and properties and then for view data built
    /// from the SQL results.
    /// </summary>
    public class ActivityResourceProjectUserTreeViewTreeGridService : TreeGridServiceBase
    {
		#region ViewType specific property name converter
		/// <summary>
		/// Each factory in this region builds a query property for one view attribute and marks it
		/// built-in; its BuiltInPropertyName is the key CreateViewDatas later uses in
		/// BuiltInPropertyQueryResultAliases to find the result column, so the two sets of names
		/// must match exactly.
		/// </summary>
		private TreeQueryProperty CreatePlannedWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			// Typed as TimeUnit so the value can be cast straight to that enum in CreateViewDatas.
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEUNIT");
			property.BuiltInPropertyName = "PlannedWorkingTimeUnit";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Planned working time as a long read from the PLANNEDWORKINGTIME column of the table the
		/// attribute belongs to.
		/// </summary>
		private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME");
			property.BuiltInPropertyName = "PlannedWorkingTime";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Total planned working time, a long read from TOTALPLANNEDWORKINGTIME.
		/// </summary>
		private TreeQueryProperty CreateTotalPlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "TOTALPLANNEDWORKINGTIME");
			property.BuiltInPropertyName = "TotalPlannedWorkingTime";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Unit that goes with the remaining working time, typed as TimeUnit like the planned unit.
		/// </summary>
		private TreeQueryProperty CreateRemainingWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "REMAININGWORKINGTIMEUNIT");
			property.BuiltInPropertyName = "RemainingWorkingTimeUnit";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Remaining working time as a long from REMAININGWORKINGTIME.
		/// </summary>
		private TreeQueryProperty CreateRemainingWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "REMAININGWORKINGTIME");
			property.BuiltInPropertyName = "RemainingWorkingTime";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Planned working time for the first day, a long from PLANNEDWORKINGTIMEONFIRSTDAY.
		/// </summary>
		private TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONFIRSTDAY");
			property.BuiltInPropertyName = "PlannedWorkingTimeOnFirstDay";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Planned working time for the last day, a long from PLANNEDWORKINGTIMEONLASTDAY.
		/// </summary>
		private TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONLASTDAY");
			property.BuiltInPropertyName = "PlannedWorkingTimeOnLastDay";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// The name is read from the IElement base table of the joined project group table rather
		/// than from the table itself, because each entity table gets its Name column through the
		/// IElement table attached as BaseTable; IsSelectable is false.
		/// </summary>
		private TreeQueryProperty CreateProjectGroupNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
			property.BuiltInPropertyName = "ProjectGroupName";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// The identifier column depends on the table kind, matching GetQueryTable_ProjectGroup: a
		/// revision table carries the entity id in ProjectGroupID, while a plain table keeps it in
		/// ID.
		/// </summary>
		private TreeQueryProperty CreateProjectGroupIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable == true ? "ProjectGroupID" : "ID");
			property.BuiltInPropertyName = "ProjectGroupId";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}
        #endregion
        /// <summary>
        /// Concrete view data type this service produces; CreateViewDatas and LoadSubTree both cast
        /// to it.
        /// </summary>
        public override System.Type ViewDataType { get { return typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData);}}

        /// <summary>
        /// The source table is the activity resource table, plain or revision depending on
        /// getRevisionTable, together with its IElement base table.
        /// </summary>
        public override global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
			return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource"; } }
        public override string SourceEntityTableName { get { return "ACTIVITYRESOURCE"; } }
        /// <summary>
        /// Returns the built-in join for one navigation step, or null when the step is not one of
        /// the four handled here. A step matches only when the parent table's entity name, the
        /// navigation property and the target type name all agree. The target table is built with
        /// the parent's revision flag, and the join column is chosen from the same flag, so both
        /// sides of the join are either plain or revision tables.
        /// </summary>
        public override global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
			// For example, a plain ACTIVITYRESOURCE parent joins PROJECTGROUP on ID, while a
			// revision parent joins on ProjectGroupID; the alias comes from
			// treeQuery.CreateTableAlias("ProjectGroup").
			if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "ProjectGroup" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTGROUP", GetQueryTable_ProjectGroup(treeQuery.CreateTableAlias("ProjectGroup"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable == true) ? "ProjectGroupID" : "ID") { IsBuiltIn = true };
			if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "ResourceRequest" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest")
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "RESOURCEREQUEST", GetQueryTable_ResourceRequest(treeQuery.CreateTableAlias("ResourceRequest"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable == true) ? "ResourceRequestID" : "ID") { IsBuiltIn = true };
			// This join hangs off a RESOURCEREQUEST parent, so it applies only as the second step
			// of the path from the activity resource through its resource request to the resource
			// pool.
			if (parentTable.EntityName == "RESOURCEREQUEST" && viewTypePath.NavigationProperty == "ResourcePool" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "RESOURCEPOOL", GetQueryTable_ResourcePool(treeQuery.CreateTableAlias("ResourcePool"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable == true) ? "ResourcePoolID" : "ID") { IsBuiltIn = true };
			if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECT", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable == true) ? "ProjectID" : "ID") { IsBuiltIn = true };
			return null;
		}
        /// <summary>
        /// Maps a view attribute name to its query property. Names with a space, such as
        /// "ProjectGroup Name", are attributes reached through a navigation and read from the
        /// joined table passed in as attributeTable. Any name not listed throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// With no customized attribute, the display name falls back to the attribute's own
			// name; for example, "PlannedWorkingTime" is then shown as "PlannedWorkingTime".
			var displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			if (viewAttribute.Name == "PlannedWorkingTimeUnit")
				return CreatePlannedWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "PlannedWorkingTime")
				return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TotalPlannedWorkingTime")
				return CreateTotalPlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingWorkingTimeUnit")
				return CreateRemainingWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingWorkingTime")
				return CreateRemainingWorkingTimeProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "PlannedWorkingTimeOnFirstDay")
				return CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "PlannedWorkingTimeOnLastDay")
				return CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ProjectGroup Name")
				return CreateProjectGroupNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ProjectGroup Id")
				return CreateProjectGroupIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ResourcePool Name")
				return CreateResourcePoolNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ResourcePool Id")
				return CreateResourcePoolIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Project Name")
				return CreateProjectNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Project Id")
				return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ResourceRequest DateFrom")
				return CreateResourceRequestDateFromProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ResourceRequest DateTo")
				return CreateResourceRequestDateToProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ResourceRequest Id")
				return CreateResourceRequestIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Name")
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TimeStamp")
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TotalInternalPersonalPlannedCosts")
				return CreateTotalInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TotalExternalPersonalPlannedCosts")
				return CreateTotalExternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			// Reached for any attribute name this view type does not know, including names that
			// differ only in spacing or case.
			throw new Exception("Invalid property name");
		}
        /// <summary>
        /// Builds one view data object per result row. A null parent row selects the rows of the
        /// base query; otherwise only the sub query rows for queryKey that belong to that parent
        /// row are used. If no row set is found, the result is an empty list rather than null.
        /// </summary>
        public override System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewData.ViewData> CreateViewDatas(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            var viewDatas = new System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewData.ViewData>();
			var resultRowQuery = (parentViewDataResultRow == null) ? GetBaseQueryResultRows(queryResult) :  GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            if (resultRowQuery == null)
				return viewDatas;

            foreach (var resultRow in resultRowQuery)
            {
                // QueryId comes from the customized view type when one is given, else from the
                // view type. EntityId is built by the source table from the row and the query's
                // context revision point. Built-in columns are read through their result aliases,
                // and the related ids through GetResultEntityId with the joined table's name. The
                // casts to long, double, DateTime and TimeUnit unbox the row value, so a null
                // there throws; only the DateTime? casts for the request dates accept null.
                var viewData = new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData { QueryId = global::Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, customizedViewType ?? (object)viewType), DataServiceKind = global::Ixtevo.RiaFramework.RiaViewData.DataServiceKind.TreeQueryService, EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),PlannedWorkingTimeUnit = (global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeUnit"]], PlannedWorkingTime = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTime"]], TotalPlannedWorkingTime = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TotalPlannedWorkingTime"]], RemainingWorkingTimeUnit = (global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)resultRow[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTimeUnit"]], RemainingWorkingTime = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTime"]], PlannedWorkingTimeOnFirstDay = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnFirstDay"]], PlannedWorkingTimeOnLastDay = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnLastDay"]], ProjectGroupName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectGroupName"]], ProjectGroupId = queryResult.GetResultEntityId(resultRow, "ProjectGroupId", "PROJECTGROUP"), ResourcePoolName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ResourcePoolName"]], ResourcePoolId = queryResult.GetResultEntityId(resultRow, "ResourcePoolId", "RESOURCEPOOL"), ProjectName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectName"]], ProjectId = queryResult.GetResultEntityId(resultRow, "ProjectId", "PROJECT"), ResourceRequestDateFrom = (DateTime?)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ResourceRequestDateFrom"]], ResourceRequestDateTo = (DateTime?)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ResourceRequestDateTo"]], ResourceRequestId = queryResult.GetResultEntityId(resultRow, "ResourceRequestId", "RESOURCEREQUEST"), TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]], TotalInternalPersonalPlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TotalInternalPersonalPlannedCosts"]], TotalExternalPersonalPlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TotalExternalPersonalPlannedCosts"]], AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow) };
                // Children are attached from the sub query results before the view data is added,
                // using this row as the parent row for the child services.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                // Extension rows start as an empty lazy collection with a count of 0.
                viewData.AdditionalChildRows = new global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData>(0L);
                viewDatas.Add(viewData);
            }

            // After all rows are built, every result gets an empty per-day working time
            // collection; nothing in this method fills it.
            foreach (var viewData in viewDatas)
				((global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData)viewData).ActivityResourceWorkingTimesPerDay = new ViewDataCollection<ActivityResourceWorkingTimePerDayViewData>();

            return viewDatas;
		}
        /// <summary>
        /// Fills the child properties of one view data from the sub query results already in
        /// queryResult. Only child view types that are tree-query view types are handled, and of
        /// those only the roles "ActivityResourceWorkingTimes" and "ProjectUser"; any other
        /// composition is skipped. The child service must be of the concrete type named in each
        /// cast, or the cast throws InvalidCastException.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // The query key identifies which sub query result belongs to this composition.
                    var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					if (viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes")
					{
                        // When no sub query result exists for the key, the child property is left
                        // as it was.
                        var subQueryResultForChildViewType = SubQueryResult(queryResult, queryKey);
                        if (subQueryResultForChildViewType != null)
						{
							// The parent row is passed on so that the child service returns only
							// the working time rows belonging to this activity resource.
							var childViewDatas = ((ActivityResourceWorkingTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResultForChildViewType, viewDataSqlResultRow);
							viewData.ActivityResourceWorkingTimes = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>( childViewDatas.Cast<ActivityResourceWorkingTimeRecordingViewData>().ToList());
						}
					}
					else if (viewTypeComposition.ChildRoleName == "ProjectUser")
					{
                        var subQueryResultForChildViewType = SubQueryResult(queryResult, queryKey);
                        if (subQueryResultForChildViewType != null)
						{
							var childViewDatas = ((ActivityResourceProjectUserDetailViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResultForChildViewType, viewDataSqlResultRow);
							// A single project user is expected; the first child is taken, and the
							// property becomes null when the sub query gave no row for this
							// parent.
							viewData.ProjectUser = childViewDatas.Cast<ActivityResourceProjectUserDetailViewData>().ToList().FirstOrDefault();
						}
					}
                }
            }
        }
        /// <summary>
        /// Order matters here: the base query, its sub queries and then
        /// ExecuteSqlManualViewCompositionSubQueries all write into querySqlService.Result, and
        /// CreateViewDatas reads both base and sub query rows from it. A null parent row makes it
        /// start from the base rows.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.ViewData> QueryViewData(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType)
        {
            var querySqlService = new global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }


        /// <summary>
        /// Called from LoadSubTree when lazy children must be (re)loaded; it leaves the view data
        /// with an empty extension row collection and marks its lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData viewData, global::Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int queryDepth, System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            
			
			}
			viewData.AdditionalChildRows = new global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData>(0L);
			viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Refreshes the subtree under one view data. With no sub tree request, depth limits the
        /// walk: depth 0 stops at once, and otherwise each child is visited with depth - 1, so
        /// depth 2 reaches children at 1 and grandchildren at 0. With a request, DontRefresh stops
        /// the walk, and only children that have their own sub request are visited; depth is not
        /// checked on this path.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest,
            int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
        {
            // Throws ArgumentException when the view data is not an
            // ActivityResourceProjectUserTreeViewData, since the child properties read below exist
            // only on that type.
            var asThisViewDataType = viewData as global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData;
            if (asThisViewDataType == null)
                throw new ArgumentException("view data must be of type ActivityResourceProjectUserTreeViewData", "viewData");

            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, asThisViewDataType, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;
                // With a request, lazy children are reloaded only when the request says they had
                // been loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, asThisViewDataType, subTreeRequest, depth, filters);
            }

            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    // The two role checks are separate ifs, but because the role names differ, at
                    // most one of them sets childViewDatas; a null child property leaves it null
                    // and the composition is skipped.
                    if (viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes" && asThisViewDataType.ActivityResourceWorkingTimes != null)
						childViewDatas = asThisViewDataType.ActivityResourceWorkingTimes.Items;
					// The single project user is wrapped in a one-element list so it can go
					// through the same loop as the working times.
					if (viewTypeComposition.ChildRoleName == "ProjectUser" && asThisViewDataType.ProjectUser != null)
						childViewDatas = new List<ViewData>() { asThisViewDataType.ProjectUser };
					if (childViewDatas != null)
						foreach (var childViewData in childViewDatas)
						{
							if (subTreeRequest == null)
							{
								childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubTreeRequest;
								// Children whose ViewDataId has no matching sub request are left
								// untouched.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
									childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
							}
						}
				}
			}
		
			// Extension rows are walked one level deeper as well; after
			// LoadViewDataForLazyChildCollections or CreateViewDatas this collection is empty, so
			// usually nothing is visited.
			if (asThisViewDataType.AdditionalChildRows != null)
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, asThisViewDataType.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
        }
        #region Manual code

        /// <summary>
        /// When this query is a child of an ACTIVITY query shown as
        /// ActivityProjectUserTreeViewData, the activity resource rows are linked to their parent
        /// row through the OwnerID column of their IElement base table. That column is added as a
        /// hidden long property and set as the context property, and it is matched against the
        /// parent source table's entity identifier. Any other parent leaves the query unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserTreeViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
				contextIdProperty.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(contextIdProperty);
				thisQuery.ContextProperty = contextIdProperty;
			}
		}
        #endregion


        /// <summary>
        /// No composition under this view type is lazy, so children are loaded together with their
        /// parents in CreateViewDatas.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// No composition is treated as manual; every child is served by its own tree grid service.
        /// </summary>
        public override bool IsManualViewTypeComposition(global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override global::Ixtevo.RiaFramework.RiaViewData.ViewData QueryTreeGrid(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, long revisionPointId, global::Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData, System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            return null; // Manual code yet not supported
        }

		#region Entity table specific properties
		/// <summary>
		/// The plain table is ACTIVITYRESOURCE and the revision table is ActivityResourceRevision;
		/// both report the entity name ACTIVITYRESOURCE. The IElement base table takes the alias
		/// with "_IElement" appended, so "ActivityResource" gives "ActivityResource_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "ActivityResourceRevision" : "ACTIVITYRESOURCE", "ACTIVITYRESOURCE", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				// A revision table has three keys: its own row id, the entity id shared by all
				// revisions of an entity, and the revision point the row belongs to.
				queryTable.TableIdentifierField = "ActivityResourceRevisionID"; queryTable.EntityIdentifierField = "ActivityResourceID"; queryTable.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				// A plain table holds one row per entity, so its row id and entity id are the same
				// ID column.
				queryTable.TableIdentifierField = "ID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return queryTable;
		}

        /// <summary>
        /// Shared base table that every entity table here attaches as BaseTable; it carries Name,
        /// TimeStamp and OwnerID and has no base table of its own. Unlike the other plain tables,
        /// its identifier is IElementID rather than ID. Only the revision variant names the
        /// RevisionKind and DeletedRevisionStub fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IElementRevisionID"; queryTable.EntityIdentifierField = "IElementID"; queryTable.RevisionPointIdentifierField = "IElementRevisionPointID"; queryTable.RevisionKindField = "RevisionKind"; queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.VersionField = "Version";
			}
			else
			{
				queryTable.TableIdentifierField = "IElementID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.VersionField = "Version";
			}

			// HierarchicalOwnerId and the StereoTypeID field are set for both table kinds, since
			// both describe the same owner hierarchy and user-defined properties.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true; queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return queryTable;
		}

        /// <summary>
        /// Project group table, plain or revision, built the same way as the activity resource
        /// table, including its own IElement base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "ProjectGroupRevision" : "PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "ProjectGroupRevisionID"; queryTable.EntityIdentifierField = "ProjectGroupID"; queryTable.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "ID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return queryTable;
		}

		/// <summary>
		/// Resource pool name, read like the project group name from the IElement base table of the
		/// joined resource pool table; IsSelectable is false.
		/// </summary>
		private TreeQueryProperty CreateResourcePoolNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
			property.BuiltInPropertyName = "ResourcePoolName";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// Resource pool id: ResourcePoolID on a revision table, ID on a plain table, matching
		/// GetQueryTable_ResourcePool.
		/// </summary>
		private TreeQueryProperty CreateResourcePoolIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable == true ? "ResourcePoolID" : "ID");
			property.BuiltInPropertyName = "ResourcePoolId";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}
		/// <summary>
		/// Relationships under this view type are joined by identifier columns, not by the
		/// hierarchical id path.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		/// <summary>
		/// Resource request table, plain or revision, with its IElement base table; the
		/// ResourceRequest join in CreateQueryJoinForViewTypePath uses it.
		/// </summary>
		public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "ResourceRequestRevisionID"; queryTable.EntityIdentifierField = "ResourceRequestID"; queryTable.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "ID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return queryTable;
		}
        /// <summary>
        /// Resource pool table, plain or revision, with its IElement base table; it is joined from
        /// the resource request table.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourcePool(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "ResourcePoolRevision" : "RESOURCEPOOL", "RESOURCEPOOL", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "ResourcePoolRevisionID"; queryTable.EntityIdentifierField = "ResourcePoolID"; queryTable.RevisionPointIdentifierField = "ResourcePoolRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "ID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return queryTable;
		}

		/// <summary>
		/// Returns the same condition for every call, limiting results to activity resources of
		/// leaf activities; the session, query and filters arguments are not read, and the table
		/// name "ActivityResource" is passed as a fixed string.
		/// </summary>
		protected override global::Ixtevo.RiaFramework.RiaFilter.ConditionBase CreateAdditionalQueryFilter(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
		  return ActivityResourceQueryConditionFactory.CreateIsActivityResourceOfLeafActivityFilter("ActivityResource");
		}
		/// <summary>
		/// Project name from the IElement base table of the joined project table; IsSelectable is
		/// false.
		/// </summary>
		private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
			property.BuiltInPropertyName = "ProjectName";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// Project id: ProjectID on a revision table, ID on a plain table, matching
		/// GetQueryTable_Project.
		/// </summary>
		private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable == true ? "ProjectID" : "ID");
			property.BuiltInPropertyName = "ProjectId";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// Typed DateTime? because CreateViewDatas casts this value to a nullable date, so a
		/// missing start date stays null.
		/// </summary>
		private TreeQueryProperty CreateResourceRequestDateFromProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATEFROM");
			property.BuiltInPropertyName = "ResourceRequestDateFrom";
			property.IsBuiltInProperty = true;
			return property;
		}
        /// <summary>
        /// Project table, plain or revision, with its IElement base table; the Project join in
        /// CreateQueryJoinForViewTypePath uses it.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable == true ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "ProjectRevisionID"; queryTable.EntityIdentifierField = "ProjectID"; queryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "ID"; queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return queryTable;
		}

		/// <summary>
		/// End date of the resource request, nullable like the start date and read from DATETO.
		/// </summary>
		private TreeQueryProperty CreateResourceRequestDateToProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATETO");
			property.BuiltInPropertyName = "ResourceRequestDateTo";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Resource request id: ResourceRequestID on a revision table, ID on a plain table;
		/// IsSelectable is false.
		/// </summary>
		private TreeQueryProperty CreateResourceRequestIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable == true ? "ResourceRequestID" : "ID");
			property.BuiltInPropertyName = "ResourceRequestId";
			property.IsBuiltInProperty = true;
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// Unlike the other factories, this one builds a custom property and passes no column name;
		/// CreateViewDatas reads no "Name" alias.
		/// </summary>
		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "Name";
			property.IsBuiltInProperty = true;
			return property;
		}
		#endregion
		public override void ExecuteSqlManualViewCompositionSubQueries(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService treeQuerySqlService, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, global::Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType)
		{
		}

		/// <summary>
		/// TimeStamp is read from the IElement base table and typed as a non-nullable DateTime, so
		/// CreateViewDatas expects a value in every row.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
			property.BuiltInPropertyName = "TimeStamp";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Internal planned personnel costs as a double; CreateViewDatas unboxes it with a double
		/// cast, so the column must hold a double.
		/// </summary>
		private TreeQueryProperty CreateTotalInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "TOTALINTERNALPERSONALPLANNEDCOSTS");
			property.BuiltInPropertyName = "TotalInternalPersonalPlannedCosts";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// External counterpart of the internal costs, read the same way from
		/// TOTALEXTERNALPERSONALPLANNEDCOSTS.
		/// </summary>
		private TreeQueryProperty CreateTotalExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "TOTALEXTERNALPERSONALPLANNEDCOSTS");
			property.BuiltInPropertyName = "TotalExternalPersonalPlannedCosts";
			property.IsBuiltInProperty = true;
			return property;
		}
    }
}
