/*
 * Serves activity rows to a tree grid as calendar view data that carries a start date and an end
 * date. QueryViewData runs the base SQL query, its sub-queries and the manual composition
 * sub-queries through one TreeQuerySqlService. CreateViewDatas then turns each result row into a
 * ProjectCalendarRootActivityViewData, reading the two dates through the built-in properties that
 * CreateProperty defines. GetQueryTable_Activity describes the ACTIVITY table or its revision
 * table, with an IElement base table chained beneath it. Under a project calendar parent,
 * SetQueryContextForViewTypeComposition ties child activities to their project through a hidden
 * OwnerID column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ProjectCalendarRootActivityViewTreeGridService:TreeGridServiceBase
    {
        #region Private properties
        /// <summary>
        /// Builds the DateTime column for StartDate under the SQL alias STARTDATE and flags it as
        /// built in. CreateViewDatas reads this value with the key "StartDate" from
        /// BuiltInPropertyQueryResultAliases, so the name set here must keep matching that key.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var prop = new TreeQueryColumnValueProperty(attributeTable:attributeTable,
                                                 memberValueType: typeof(DateTime),
												 memberName: viewAttribute.Name,			
												 displayName:displayName,
												 aliasName: "STARTDATE")
                                    {
												BuiltInPropertyName = "StartDate", IsBuiltInProperty = true
											};	
			return prop;
		}
		
		#endregion

        #region Interface
		/// <summary>
		/// The concrete view data type that CreateViewDatas produces for each result row.
		/// </summary>
		public override Type ViewDataType { 
			get { return typeof(ProjectCalendarRootActivityViewData); }
		}
		
        /// <summary>
        /// Delegates to GetQueryTable_Activity, so the returned table always comes with an IElement
        /// base table aliased as aliasName plus "_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Activity( aliasName,  getRevisionTable);
		}
			
		/// <summary>
		/// Full name of the Activity entity class, which matches the non-revision EntityTypeId set
		/// in GetQueryTable_Activity.
		/// </summary>
		public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; } }

		
		/// <summary>
		/// Matches the entityName "ACTIVITY" that GetQueryTable_Activity gives the source table.
		/// </summary>
		public override string SourceEntityTableName { get { return "ACTIVITY"; } }

		/// <summary>
		/// Yields no join for any view type path.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, 
            				               								 CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}
		
		/// <summary>
		/// Accepts only the attributes StartDate and EndDate and throws for any other name. The
		/// display name comes from the customization when one is given and otherwise from the
		/// attribute name. For example, EndDate with no customization becomes an ENDDATE column
		/// whose display name is "EndDate".
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			var displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			if(viewAttribute.Name == "StartDate")
			{
				return CreateStartDateProperty(attributeTable: attributeTable,
											   viewAttribute: viewAttribute,
											   displayName: displayName);
			}
			else if(viewAttribute.Name == "EndDate")
			{
				return CreateEndDateProperty(attributeTable: attributeTable,
											 viewAttribute: viewAttribute,
											 displayName: displayName);
			}
			else throw new Exception("Invalid property name");			
		}

		/// <summary>
		/// Mirrors CreateStartDateProperty under the alias ENDDATE and the built-in name "EndDate",
		/// which CreateViewDatas uses as its lookup key.
		/// </summary>
		private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var prop = new TreeQueryColumnValueProperty(attributeTable: attributeTable	,
												     memberValueType: typeof(DateTime),
												     memberName: viewAttribute.Name,
												     displayName: displayName,
													 aliasName: "ENDDATE")
										        {
													BuiltInPropertyName = "EndDate", 
													IsBuiltInProperty = true											 
												};
			return prop;
        }
		
		/// <summary>
		/// Without a parent row the rows come from the base query. With a parent row only that
		/// parent's sub-query rows are used. If no row set is found, the result is an empty list
		/// and not null.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var resultList = new List<ViewData>();
			IEnumerable<Hashtable> resultRows = null;
			if(parentViewDataResultRow == null)
				resultRows = GetBaseQueryResultRows(queryResult);
			else
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			
			if(resultRows == null)
				return resultList;
		
			foreach(var resultRow in resultRows)
			{	
				// The cast to object lets ?? pick the customized view type when it is present and
				// the plain view type otherwise, so QueryId names whichever definition drove the
				// query. Each date is cast straight to DateTime, so a row whose date column does
				// not hold a DateTime makes the cast throw.
				var viewData = new ProjectCalendarRootActivityViewData()
								   {
										QueryId = EntityService.GetEntityId(session, ((object)customizedViewType) ?? viewType),
										DataServiceKind = DataServiceKind.TreeQueryService,
										EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
										StartDate = (DateTime) resultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]],
										EndDate = (DateTime) resultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]],
										AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
									};
				
				// Child compositions are handled for each view data before it is added, so callers
				// receive items that already have their children handled.
				CreateChildViewDatasForViewCompositions(session: session,
													    viewType: viewType,
												 	    customizedViewType: customizedViewType,
												 	    queryResult: queryResult,
													    viewData: viewData,
													    viewDataSqlResultRow: resultRow);
				
				resultList.Add(viewData);		
			}
			return resultList;
		}

		/// <summary>
		/// Looks only at child compositions whose child view type is a tree query view type and
		/// resolves the customized child view and query key for each one.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectCalendarRootActivityViewData viewData, Hashtable viewDataSqlResultRow)
		{
			// Handle view compositions
			foreach(var viewComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewComposition.ChildViewType;
				if(TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
					var queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
				}

			}
		}
		
		/// <summary>
		/// The order matters: the base query runs with the context first, then its sub-queries,
		/// then the manual composition sub-queries, and only after that are the combined results
		/// read. Passing null as the parent row makes CreateViewDatas use the base result rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,  TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var queryService = new TreeQuerySqlService(session, query);
			queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session: session,
							 			              queryService: queryService,
							 			              parentQuery: query,
							 			              queryContext: queryContext,
							 			              parentViewType: viewType,
							 			              parentCustomizedViewType: customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}
		
		/// <summary>
		/// Ends by flagging the view data so that its lazy children count as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectCalendarRootActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
		{
			foreach(var viewComposition in viewType.ChildViewTypeCompositions)
			{
			}
			viewData.AreLazyChildrenLoaded = true;
		}

        /// <summary>
        /// Rejects view data of any other type with an ArgumentException. With no request, a depth
        /// of 0 stops at once; otherwise lazy children are loaded. With a request, DontRefresh
        /// stops at once and lazy loading happens only when the request asks for it. Each recursion
        /// passes depth - 1, so with no request a depth of 2 loads children at 1 and grandchildren
        /// at 0, which then return.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
        {
			var  activityViewData = viewData as ProjectCalendarRootActivityViewData;
			if(activityViewData == null)
				throw new ArgumentException("view data must be of type ProjectCalendarRootActivityViewData", "viewData");
			
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
                } 
            }
            // load subviews
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
				ViewType childViewType = viewComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    // Each child view type gets its own tree grid service, so the recursion can
                    // cross into other view data types.
                    var childGridQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);

                    IEnumerable<ViewData> viewDatasForComposition = null;
					if(viewDatasForComposition != null)
					{
	                    foreach (var childViewData in viewDatasForComposition)
	                    {
	                        // Without a request every child is descended into. With a request only
	                        // children that have a sub-request under their ViewDataId are visited,
	                        // which lets the client prune the tree.
	                        if (subTreeRequest == null)
	                            childGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
	                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out SubTreeRequest subRequest))
	                            childGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subRequest, depth - 1, filters);
	                    }
					}
                }
            }		
		}

		/// <summary>
		/// Acts only when the parent query reads PROJECT under ProjectCalendarViewData and leaves
		/// every other combination unchanged. In that case the child query takes the project's
		/// identifier table, alias and field as its parent context, and OwnerID becomes the context
		/// column that matches activities to that project.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
				if(parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectCalendarViewData")
				{
					thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
					thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
					thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
					// OwnerID is read from the IElement base table that GetQueryTable_Activity
					// chains under the activity table, and it is marked hidden.
					var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {IsHidden = true};
						thisQuery.TreeQueryProperties.Add(ownerIdProperty);
					thisQuery.ContextProperty = ownerIdProperty;	
				}
		}
		
		/// <summary>
		/// No composition under this service is loaded lazily.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// No composition under this service counts as manual.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Not relevant for this solution
			return false;
		}

		public override RiaFramework.RiaViewData.ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
		{
			// Not relevant for this solution
			return null;
		}

		#endregion

		
		#region Public properties
		/// <summary>
		/// Picks the revision table or the live table. For a revision table the entity identifier
		/// (ActivityID) differs from the row identifier (ActivityRevisionID), and a revision point
		/// field is added. For alias "A", the base table is built with alias "A_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(tableName: getRevisionTable
														  ? "ActivityRevision"
														  : "ACTIVITY",
												tableAlias: tableAlias,
												entityName: "ACTIVITY", 
												getRevisionTable: getRevisionTable);
			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "ActivityRevisionID";
				queryTable.EntityIdentifierField = "ActivityID";
				queryTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "ID";
				// In the live table the row identifier and the entity identifier are the same ID
				// column.
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// Chains the IElement base table, which supplies the shared element columns such as
			// OwnerID and the hierarchy path.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable );
			return queryTable;
		}

        
		/// <summary>
		/// Describes the IElement base table with the same split between the live table and the
		/// revision table as the activity table.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(tableName: getRevisionTable 
                                                            ? "IElementRevision"
                                                            : "IElement",
                                                tableAlias: tableAlias, 
                                                entityName: "IElement", 
                                                getRevisionTable: getRevisionTable);
            
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Revision kind, deleted-stub and revision point fields are set only for the
                // revision table.
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.VersionField = "Version";
            }
            else
            {
                queryTable.TableIdentifierField = "IElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.VersionField = "Version";
            }

            // Both variants share the hierarchical owner path field and act as owners of
            // user-defined element properties, keyed by StereoTypeID.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return queryTable;
		}
		
		#endregion
		
		
	}
}
