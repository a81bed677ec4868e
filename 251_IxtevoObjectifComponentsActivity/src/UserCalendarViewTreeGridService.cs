/*
 * Builds tree-grid view data for users and their calendar children on top of TreeGridServiceBase,
 * using the User table joined to its IElement base table. QueryViewData runs the base query, its
 * sub-queries and manual composition sub-queries, then CreateViewDatas turns each result row into
 * a UserCalendarViewData. For each row, child services for the "Calendars" and "WorkingDays" roles
 * build the child collections from their sub-query results. LoadSubTree walks those already built
 * children to load deeper levels, either by depth alone or guided by a SubTreeRequest tree.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	
	/// <summary>
	/// Query service whose rows come from the User table and whose view data type is
	/// UserCalendarViewData; child compositions are resolved by role name rather than by generic
	/// joins.
	/// </summary>
	public class UserCalendarViewTreeGridService : TreeGridServiceBase
	{
		public override Type ViewDataType
		{
			// CreateViewDatas builds only this type, and LoadSubTree rejects any other.
			get { return typeof(UserCalendarViewData); }
		}
		
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			// Delegates to GetQueryTable_User, so the source always carries the IElement base
			// table chained beneath it.
			return GetQueryTable_User(aliasName, getRevisionTable);
		}
		
		public override string SourceEntityFullName
		{
			// Must name the same entity the table built by GetSourceTable describes (its
			// non-revision EntityTypeId).
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.User"; }
		}
		
		public override string SourceEntityTableName
		{
			get { return "USER"; }
		}
		
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, 
			TreeQueryTable parentTable, ViewTypePath viewTypePath, 
			CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// No join is produced for view type paths, so any navigation path through this view
			// type contributes nothing to the query.
			return null;	
		}		
		
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, 
			ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string viewAttributeName = customizedViewAttribute == null ? viewAttribute.Name
				: customizedViewAttribute.DisplayName;
			// Every call ends in this exception whatever the attribute, so this service supplies
			// no query properties of its own.
			throw new Exception("Invalid property name");
		}

		public override List<ViewData> CreateViewDatas(RiaSession session,
			ViewType viewType, CustomizedViewType customizedViewType, 
			string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDataList = new List<ViewData>();

			IEnumerable<Hashtable> viewDataResultRows;
			
			// A null parent row means top-level rows from the base query; otherwise only the
			// sub-query rows belonging to that parent row are used.
			if (parentViewDataResultRow == null)
				viewDataResultRows = GetBaseQueryResultRows(queryResult);
			else
				viewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			
			
			// A missing row set yields an empty list rather than null, so callers can always
			// enumerate the result.
			if (viewDataResultRows == null)
				return viewDataList;

			foreach (Hashtable viewDataResultRow in viewDataResultRows)
			{
				UserCalendarViewData viewData = new UserCalendarViewData();
				// The query id is the id of the customized view type when one is given, and of the
				// plain view type otherwise.
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is derived from the row and the query's context revision point, so
				// revision queries identify the revision-specific entity.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);
				// Children are filled before the view data is added, so every returned item
				// already holds whatever Calendars and WorkingDays the sub-queries returned.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
				// Starts with an empty lazy collection of zero rows, which LoadSubTree later
				// passes to LoadSubTreeForViewTypeExtensions.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
				viewDataList.Add(viewData);
			}
			return viewDataList;
		}
		
		/// <summary>
		/// Fills the Calendars and WorkingDays collections of one view data by handing the matching
		/// sub-query result and the parent row to the child service. Compositions whose child view
		/// type is not a tree query type are skipped, and roles with other names are ignored.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
			CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, UserCalendarViewData viewData, 
			Hashtable viewDataSqlResultRow)
		{
			foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					// The sub-query key is derived from the parent query and the composition, and
					// also keys the child rows passed to the child service.
					string subQueryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);							
				if (childViewTypeComposition.ChildRoleName == "Calendars")
			{
					// When no sub-query result exists for the key, Calendars stays unset (null)
					// rather than becoming an empty collection.
					TreeQuerySqlResult subQueryResultForComposition = SubQueryResult(queryResult, subQueryKey);
					if (subQueryResultForComposition != null)
					{
						// The child service is cast to its concrete type to reach
						// InternalCreateViewDatas; its items are then cast to
						// CalendarDataViewData, which assumes that service builds only that type.
						List<ViewData> childViewDatas = ((CalendarDataViewTreeGridService)GetTreeGridQueryService(session, childViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, subQueryKey, subQueryResultForComposition, viewDataSqlResultRow);
						viewData.Calendars = new ViewDataCollection<CalendarDataViewData>(childViewDatas.Cast<CalendarDataViewData>().ToList());
					}
				}

				if (childViewTypeComposition.ChildRoleName == "WorkingDays")
			{
					// Same pattern as Calendars: a missing sub-query result leaves WorkingDays
					// null.
					TreeQuerySqlResult subQueryResultForComposition = SubQueryResult(queryResult, subQueryKey);
					if (subQueryResultForComposition != null)
					{
						List<ViewData> childViewDatas = ((CalendarWorkingDayViewTreeGridService)GetTreeGridQueryService(session, childViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, subQueryKey, subQueryResultForComposition, viewDataSqlResultRow);
						viewData.WorkingDays = new ViewDataCollection<CalendarWorkingDayViewData>(childViewDatas.Cast<CalendarWorkingDayViewData>().ToList());
					}
				}
				}
			}
		}
		
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, 
			TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			// The order matters: sub-queries and manual composition queries need the base query
			// result, and CreateViewDatas reads all of them from sqlService.Result.
			var sqlService = new TreeQuerySqlService(session, query);
			// Execute the main query
			sqlService.ExecuteSqlBaseQuery(queryContext);

			// Execute possible sub queries
			sqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
						
			// A null parent row makes CreateViewDatas take the base query rows as top-level items.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}
		
		/// <summary>
		/// Resets the lazy child state of one view data: AdditionalChildRows becomes an empty lazy
		/// collection and the children are marked as loaded. The compositions are iterated, but no
		/// loading happens inside the loop.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session,
			CustomizedViewType customizedViewType, ViewType viewType,
			UserCalendarViewData viewData, SubTreeRequest subTreeRequest, 
			int queryDepth, IEnumerable<Filter> filters)
		{
			// Make sure that all required child viewdatas are loaded. 
			// This is done both for client lazy loading and for 
			// new collection members. If there is a subTreeRequest object
			// it is used to load new rows, for other cases the subTreeRequest
			// is just empty and everything is queried.
			foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}
			
			// This has to do with client lazy loading
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
			// Marking as loaded tells later requests that this node's lazy children are in place.
			viewData.AreLazyChildrenLoaded = true;
		}

		/// Used for subtree queries
		public override void LoadSubTree(RiaSession session,
			CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, 
			SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// Any other view data type is rejected, since the child collections are read from
			// UserCalendarViewData properties.
			UserCalendarViewData castViewData = viewData as UserCalendarViewData;
			if (castViewData == null)
				throw new ArgumentException("view data must be of type UserCalendarViewData", "viewData");
			
			// Without a request the depth alone drives loading: depth 0 stops here, so a call with
			// depth 2 loads children at depth 1 and grandchildren return immediately at depth 0.
			if (subTreeRequest == null)
			{
				if (depth == 0)
					return;
				
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, castViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// With a request, DontRefresh ends the walk for this node and its whole subtree;
				// depth is not checked on this path.
				if (subTreeRequest.DontRefresh)
					return;
				
				if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, castViewData, subTreeRequest, depth, filters);
			}
					
			// Collect all child view datas from the TreeGrid subqueries and let those
			// sub queries load children
			foreach (var childCompostion in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childCompostion.ChildViewType;
				
				// A collection view is replaced by its level view type for the tree-query check
				// and the child call, while the child service is still looked up from the
				// composition's original child view type.
				if (childViewType.ExtensionType == ViewTypeExtensionType.CollectionView)
					childViewType = childCompostion.ChildViewType.CollectionViewLevelViewType;
				
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;
				
				Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childCompostion);
				
				TreeGridServiceBase childTreeGridQueryService = GetTreeGridQueryService(session, childCompostion.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;
						
				// Only the two known roles yield children; any other role leaves childViewDatas
				// null and the composition is skipped.
				if (childCompostion.ChildRoleName == "Calendars" && castViewData.Calendars != null)
					childViewDatas = castViewData.Calendars.Items;
				if (childCompostion.ChildRoleName == "WorkingDays" && castViewData.WorkingDays != null)
					childViewDatas = castViewData.WorkingDays.Items;
				
				if (childViewDatas != null)
				{
					foreach (var childViewData in childViewDatas)
					{

						if (subTreeRequest == null)
						{
							// Without a request every child is descended with one less depth.
							childTreeGridQueryService.LoadSubTree(session, customizedChildView, childViewType, 
								childViewData, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest childRequest;
							// With a request only children that have a sub-request under their
							// ViewDataId are visited, so the request tree limits which branches
							// reload.
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childRequest))
							{
								childTreeGridQueryService.LoadSubTree(session, customizedChildView, childViewType, 
									childViewData, childRequest, depth - 1, filters);
							}
						}
					}
				}
			}
			
			// Extension rows are loaded one level down, with the same request and filters as the
			// children.
			if (castViewData.AdditionalChildRows != null)
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, 
					castViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
		}
		
		/// Create query context for tree query queries that execute further queries for the viewTypeComposition, 
		/// in this case for new collection member queries
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, 
				TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			// Context is set only when the parent query reads Organization for that organization
			// resource view type; for all other compositions the query is left unchanged.
			if (parentQuery.SourceTable.EntityName == "Organization"
			    && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationResourceDataViewData")
			{
				// Use the parent query table information to create context for this one
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				// Child rows are tied to the parent through the parent's entity identifier column
				// and result alias.
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
	
				// A hidden long OwnerID column on the IElement base table of this query's source
				// table serves as the context value matched against the parent identifier.
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
				contextProperty.IsHidden = true;  
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}

		/// <summary>
		/// No composition of this view type is treated as lazy, so children are queried together
		/// with their parents.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		/// <summary>
		/// Only one composition is manual: the UserCalendar role under the organization user view
		/// type when the parent query reads USER. QueryViewData runs it through
		/// ExecuteSqlManualViewCompositionSubQueries.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Add all view type compositions not supported by a TreeGrid query directly here (manual)

			if (parentQuery.SourceTable.EntityName == "USER"
				&& viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationUserDataViewData"
				&& viewTypeComposition.ChildRoleName == "UserCalendar")
				return true;

			return false;
		}
		
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
				long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			// Direct tree-grid queries from a context entity return no view data in this service.
			return null;
		}		
		
		/// <summary>
		/// Describes the User table for the query engine, in either current or revision form, with
		/// the IElement table attached as its base table.
		/// </summary>
		public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
		{
			// The table name switches to UserRevision for revision queries, while the second name
			// stays USER in both modes.
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				// In revision mode each row has its own UserRevisionID, while UserID names the
				// entity and UserRevisionPointID selects the revision point.
				queryTable.TableIdentifierField = "UserRevisionID";
				queryTable.EntityIdentifierField = "UserID";
				queryTable.RevisionPointIdentifierField = "UserRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				
			}
			else
			{
				queryTable.TableIdentifierField = "ID";
				// For current data the table key and the entity key are the same ID column.
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			
			#region base tables
			// The base alias extends the caller's alias, so alias "u" yields "u_IElement", keeping
			// aliases distinct when several user tables appear in one query.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable); 
			#endregion base tables
			return queryTable;
		}

/// <summary>
/// Describes the IElement base table shared by element entities, in current or revision form.
/// </summary>
public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IElementRevisionID";
				queryTable.EntityIdentifierField = "IElementID";
				queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				// Only revision rows carry a revision kind and a deleted-revision stub column.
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
			
			// The hierarchy path and user-defined property settings are set in both modes, so they
			// are available whichever form the query uses.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId"; 
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			
			return queryTable;
		}
		
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Relationships from this view type are never resolved through hierarchical ids.
			return false;
		}
		
	}
}
