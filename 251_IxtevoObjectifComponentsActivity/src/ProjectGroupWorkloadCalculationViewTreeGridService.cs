namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;

	public class ProjectGroupWorkloadCalculationViewTreeGridService : Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
	{
		/// <summary>
		/// The view data type handled by this service.
		/// </summary>
		public override System.Type ViewDataType
		{
			get
			{
				// Items built by CreateViewDatas are of this type, and LoadSubTree accepts only
				// view data of this type.
				return typeof(Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupWorkloadCalculationViewData);
			}
		}

		/// <summary>
		/// Returns the source table that must be used for this query.
		/// </summary>
		/// <param name="aliasName">The alias name to be used for this table in the query.</param>
		/// <param name="getRevisionTable">Indicates whether the quere is done for a revision-node <see cref="IElementRevision"/> or not.</param>
		/// <returns>The source table of the query of the ProjectGroup.</returns>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			// The revision flag selects between the live ProjectGroup table and its revision
			// table; the column names used by the query change with it.
			return GetQueryTable_ProjectGroup(aliasName, getRevisionTable);
		}

		/// <summary>
		/// The full name of the source entity type of this query.
		/// </summary>
		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";

		/// <summary>
		/// The table name of the mapped database table of this query.
		/// </summary>
		public override string SourceEntityTableName => "PROJECTGROUP";

		/// <summary>
		/// This method will create a <see cref="TreeQueryJoin"/> for specific viewTypePath-types for this query.
		/// It must create the join on the parent table and these types:
		/// - LinkedEntityViewTypePath
		/// - RelationshipViewTypePath
		/// - HierarchyInformationViewTypePath
		/// - RelationshipInformationViewTypePath.
		/// </summary>
		/// <param name="treeQuery">The current query.</param>
		/// <param name="parentTable">The table on which the join must be created.</param>
		/// <param name="viewTypePath">The viewTypePath to use to create the join.</param>
		/// <param name="customizedViewTypePath">The customized viewTypePath to use to create the join.</param>
		/// <param name="viewTypeNavigationPath">The view type navigation path used to navigate to the reffered type.</param>
		/// <returns>The TreeQueryJoin between the source table and the parent table.</returns>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		/// <summary>
		/// This method must create a <see cref="TreeQueryProperty"/> for a given view-attribute.
		/// </summary>
		/// <param name="attributeTable">The table that contains the view-attributes column to be queried.</param>
		/// <param name="viewAttribute">The view-attribute to use to create the property.</param>
		/// <param name="customizedViewAttribute">The customized view-attribute to use to create the property.</param>
		/// <returns>The TreeQueryProperty-object created.</returns>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			if (customizedViewAttribute != null)
			{
				switch (customizedViewAttribute.DisplayName)
				{
				}
			}
			else
			{
				switch (viewAttribute.Name)
				{
				}
			}

			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// This method must transform the query result containenr <paramref name="queryResult"/> to
		/// the list of view data objects representing the created tree view.
		/// </summary>
		/// <param name="session">The session context to be used for the method.</param>
		/// <param name="viewType">The view type to use to create the view data objects.</param>
		/// <param name="customizedViewType">The customized view type to use to create the view data objects.</param>
		/// <param name="queryKey">The query key of the query that this result belongs to.</param>
		/// <param name="queryResult">The query result to be transformed to view data objects.</param>
		/// <param name="parentViewDataResultRow">The parent row that this view data collection result row belongs to.</param>
		/// <returns>The list of view data objects.</returns>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> result = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			// Without a parent row these are the top-level rows; with one, only the sub-query rows
			// that belong to that parent under the given query key are taken, so the same method
			// builds both root items and nested items.
			if (parentViewDataResultRow == null)
				queryResultRows = this.GetBaseQueryResultRows(queryResult);
			else
				queryResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

			// No matching rows gives an empty list, never null, so callers can always enumerate
			// the result.
			if (queryResultRows == null)
				return result;

			foreach (Hashtable resultRow in queryResultRows)
			{
				ProjectGroupWorkloadCalculationViewData viewData = new ProjectGroupWorkloadCalculationViewData();
				// The query id comes from the customized view type when one is given, and from the
				// plain view type otherwise, so customized and standard views of the same data get
				// distinct ids.
				viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The context revision point is passed so that rows read from the revision table
				// produce ids of the revision at that point, not of the live entity.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);

				// Child collections are filled while the parent result row is still at hand,
				// because the child rows are looked up by that row.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);

				// An empty additional-rows collection is set on every item so that LoadSubTree
				// always finds a collection to pass to the view type extensions.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				result.Add(viewData);
			}

			return result;
		}

		/// <summary>
		/// Fills the child collections of one project group from the sub-query results already
		/// fetched, without a further database call. Compositions whose child view type is not a
		/// tree query view type are skipped.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectGroupWorkloadCalculationViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				switch (viewTypeComposition.ChildRoleName)
				{
					case "ActivityResources":
					{
                        // A missing sub-query result leaves ActivityResources unset (null), which
                        // LoadSubTree checks before walking the children.
                        TreeQuerySqlResult childQueryResult = this.SubQueryResult(queryResult, childQueryKey);
                        if (childQueryResult != null)
                        {
                            // The child service is cast to the resource activity service so that
                            // its view data builder can be called with this group's result row as
                            // the parent row; the cast fails if another service is registered for
                            // this child view type.
                            List<ViewData> childViewDatas = ((ResourceActivityCalculationViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                            // Every child item is cast to ResourceActivityCalculationViewData; an
                            // item of another type throws here.
                            viewData.ActivityResources = new ViewDataCollection<ResourceActivityCalculationViewData>(childViewDatas.Cast<ResourceActivityCalculationViewData>().ToList());
                        }

                        break;
					}
				}
			}
		}

		/// <summary>
		/// Executes the database query for this query service object. Note, this does not
		/// include the manualViewTypeComposition queries.
		/// </summary>
		/// <param name="session">The session context to be used.</param>
		/// <param name="query">The query to be executed.</param>
		/// <param name="queryContext">The context to use for the query,</param>
		/// <param name="viewType">The view type.</param>
		/// <param name="customizedViewType">The customized view type.</param>
		/// <returns>The query result of the query.</returns>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService queryService = new TreeQuerySqlService(session, query);

			// The base query must run before the sub-queries, because sub-query rows are matched
			// to their parent rows by the base result; the manual composition queries come last
			// and add their results to the same service result.
			queryService.ExecuteSqlBaseQuery(queryContext);
			queryService.ExecuteSqlSubQueries();
			this.ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);

			// A null parent row makes CreateViewDatas read the top-level rows of the base query
			// rather than the rows of a sub-query.
			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}

		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectGroupWorkloadCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Refreshes this node and then walks into its children, passing one less depth level at
		/// each step.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType /* Can be null! */, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			ProjectGroupWorkloadCalculationViewData thisViewData = viewData as ProjectGroupWorkloadCalculationViewData;

			// Any other view data type is rejected before any child work is done.
			if (thisViewData == null)
				throw new ArgumentException("view data must be of type ProjectGroupWorkloadCalculationViewData", nameof(viewData));

			    // In this branch we don't have a subTreeRequest so it means that the 
			// "intersting nodes" are the expanded lazy collections and we must query the full 
			// tree from these nodes.
			if (subTreeRequest == null)
			{
				// A depth of zero means the caller needs nothing below this point, so the database
				// is not queried.
				if (depth == 0) // We use the query depth to make sure that we do not need to go to database if the calling location doesn't need the new information.
                    return;

				// Here subTreeRequest is always null, so the lazy children are reloaded for the
				// whole sub-tree.
				this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// dont refresh branch is don't refresh this node or any sub nodes, so we can 
				// return immediately.
				if (subTreeRequest.DontRefresh)
					return;

				// Load new data for the lazy children just when the viewData says that they are
				// loaded and this node is an "interesting node" or there are lazy children loaded.
				// If the viewData says that they weren't loaded, so we can leave it to the 
				// calling code to ignore this node and any sub-node.
				// If the node is loaded and we are an "interesting node", we should query the
				// tree again and look for changes.
				if (subTreeRequest.AreLazyChildrenLoaded)
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
			}

			// Children are walked in both branches: without a request every child is refreshed,
			// and with a request only the children that the request names are.
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				TreeGridServiceBase childTreeGridQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;

				switch (viewTypeComposition.ChildRoleName)
                {
					case "ActivityResources":
					{
						// A null ActivityResources collection means nothing was loaded for this
						// role, so there are no children to refresh.
						if (thisViewData.ActivityResources != null)
							childViewDatas = thisViewData.ActivityResources.Items;

						break;
					}
				}

				if (childViewDatas == null)
					continue;

				foreach (ViewData childViewData in childViewDatas)
				{
					if (subTreeRequest == null)
					{
						// Without a request every child is refreshed with a null request, so the
						// full tree below it is queried again.
						childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
						continue;
					}

					SubTreeRequest childTreeRequest;
					// Children that have no entry in the request are left as they are.
					if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childTreeRequest))
						childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childTreeRequest, depth - 1, filters);
				}
			}

			if (thisViewData.AdditionalChildRows != null)
			{
				// View type extension rows are refreshed with the same request and one less depth
				// level, like the composed children.
				base.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, thisViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// Set query context for a view type extension on this query
		/// </summary>
		/// <param name="parentQuery">The parent of this query</param>
		/// <param name="thisQuery">The current query</param>
		/// <param name="viewTypeExtension">The view type extension</param>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			// View type extensions cannot set a query context through this service; calling this
			// always throws.
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Check if a given view type composition should be lazy loaded.
		/// </summary>
		/// <param name="parentQuery">The parent query.</param>
		/// <param name="parentViewType">The parent view type.</param>
		/// <param name="viewTypeComposition">The viewTypeComposition to validate lazy load for.</param>
		/// <returns>true if the viewTypeComposition parameter is lazy loaded.</returns>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			switch (viewTypeComposition.ChildRoleName)
			{
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks if the view type composition has a manual query.
		/// </summary>
		/// <param name="parentQuery">The parent query.</param>
		/// <param name="parentViewType">The parent view type.</param>
		/// <param name="viewTypeComposition">The viewTypeComposition to validate manual view type query for.</param>
		/// <returns>true if the viewTypeComposition parameter has a manual query.</returns>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			switch (viewTypeComposition.ChildRoleName)
			{
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks if the view type composition uses hierarchy ids to define it's relationship.
		/// </summary>
		/// <param name="parentQuery">The parent query.</param>
		/// <param name="parentViewType">The parent view type.</param>
		/// <param name="viewTypeComposition">The viewTypeComposition to validate hierarchy id usage for.</param>
		/// <returns>true if the viewTypeComposition parameter uses hierarchy ids to define it's relationship.</returns>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			switch (viewTypeComposition.ChildRoleName)
			{
				default:
					return false;
			}
		}

		/// <summary>
		/// Performs the tree grid query for the service.
		/// </summary>
		/// <param name="session">The session to use when performing the query.</param>
		/// <param name="contextEntity">The entity to use as the main entity to query by the query service.</param>
		/// <param name="revisionPointId">The revison point to use when quering th etree.</param>
		/// <param name="contextViewData">The context view data container to use for the query.</param>
		/// <param name="filter">The filters to use when querying this data.</param>
		/// <returns>The result of the query, or null if the query couldn't be performed.</returns>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			// NOTE: If this query service has no tree grid queries, this method should return null.
			return null;
		}

		#region QueryTable methods

		/// <summary>Get query table for ProjectGroup</summary>
		/// <param name="tableAlias">The table alias</param>
		/// <param name="getRevisionTable">Indicates whether the quere is for revision or not</param>
		/// <returns>The query table</returns>
		public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
		{
			// The table name depends on the revision flag, while the mapped name stays
			// PROJECTGROUP, so a query can switch between live rows and saved revisions without
			// changing its column mapping.
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable?"ProjectGroupRevision":"PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				// In the revision table each revision has its own id, and the project group id is
				// a separate column, so the row identity and the entity identity differ here.
				queryTable.TableIdentifierField = "ProjectGroupRevisionID";
				queryTable.EntityIdentifierField = "ProjectGroupID";
				queryTable.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
				queryTable.EntityTypeId  = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				// For live rows the row id and the entity id are the same column.
				queryTable.TableIdentifierField = "ID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId  = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// The IElement base table gets an alias derived from this one, for example "pg" gives
			// "pg_IElement", so that several project group tables in one query keep distinct base
			// aliases. It gets the same revision flag, so both levels read either live data or
			// revision data.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return queryTable;
		}

		/// <summary>Get query table for IElement</summary>
		/// <param name="tableAlias">The table alias</param>
		/// <param name="getRevisionTable">Indicates whether the quere is for revision or not</param>
		/// <returns>The query table</returns>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			// IElement is the shared base table; its revision form also holds the revision kind
			// and the deleted-revision stub columns, which the live table does not have.
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable?"IElementRevision":"IElement", "IElement", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IElementRevisionID";
				queryTable.EntityIdentifierField = "IElementID";
				queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				queryTable.RevisionKindField = "RevisionKind";
				queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
				queryTable.EntityTypeId  = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.VersionField = "Version";
			}
			else
			{
				queryTable.TableIdentifierField = "IElementID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId  = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.VersionField = "Version";
			}
			// The hierarchy path and the user-defined property settings are set for both the live
			// and the revision table.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return queryTable;
		}

		#endregion
	}
}
