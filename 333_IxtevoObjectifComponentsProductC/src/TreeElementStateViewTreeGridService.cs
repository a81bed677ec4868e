/*
 * Serves tree-grid queries whose rows are TreeElementStateViewData built from the IElement table,
 * or from its revision table when revisions are requested. QueryViewData runs the SQL base query,
 * then the subqueries, then the manual composition subqueries, and only after that turns the
 * result rows into view datas. Each row's OutgoingTransitions child collection is filled from the
 * subquery result stored under that composition's query key, and the transitions grid service
 * builds the child view datas. LoadSubTree then walks the attached OutgoingTransitions children
 * recursively, lowering the depth by one per level and following an optional SubTreeRequest.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;

	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;


	public class TreeElementStateViewTreeGridService : TreeGridServiceBase
	{
	 
		#region Properties
		
		public override Type ViewDataType
		{
			get
			{
				return typeof(TreeElementStateViewData);
			}
		}
		
		/// <summary>
		/// Delegates to GetQueryTable_IElement, so the revision flag alone decides which physical
		/// table and identifier fields are used.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_IElement(aliasName, getRevisionTable); 
		}

		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"; }
		}

		public override string SourceEntityTableName
		{
			get { return "IElement"; }
		}
		#endregion

		#region Joins creation

		/// <summary>
		/// Builds no join for any view type path.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// Switches on the customized display name when a customization is given and on the
			// view attribute name otherwise; with only a default case, any name throws.
			switch (customizedViewAttribute == null ? viewAttribute.Name : customizedViewAttribute.DisplayName)
			{
				default:
				{
					throw new Exception("Invalid property name");
				}
			}
		}
		#endregion

		#region View Data Creation
	
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();

			IEnumerable<System.Collections.Hashtable> resultRows;
			// A null parent row means a top-level call that reads base query rows; otherwise only
			// the subquery rows under queryKey that belong to the parent row are read.
			if (parentViewDataResultRow == null)
			{
				resultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			
			// Returns an empty list, not null, when there are no rows.
			if (resultRows == null)
			{
				return viewDatas;
			}

			foreach (System.Collections.Hashtable row in resultRows)
			{
				// QueryId comes from the customized view type when present and from the view type
				// otherwise; EntityId is built from the row and the query's context revision
				// point, so revision rows resolve against that point.
				var viewData = new TreeElementStateViewData(){ QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType), DataServiceKind = DataServiceKind.TreeQueryService,
																 EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint), 
																 AdditionalValues = queryResult.GetAdditionalColumnValues(row) }; 

				// Children are attached before the view data is added, so every returned item
				// already carries its child collections.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
				
				viewDatas.Add(viewData);
			}
			
			return viewDatas;
		}

		
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, TreeElementStateViewData viewData,  System.Collections.Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
			  {
				  ViewType childViewType = childViewTypeComposition.ChildViewType;
				  // Child view types that are not tree-query view types are skipped.
				  if (childViewType.IsTreeQueryViewType())
				  {
					  CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					  string subQueryKey;
					 // The key combines the parent query and the composition and must match the
					 // key the subquery result was stored under.
					 subQueryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
					 
						  // Only the OutgoingTransitions role is filled; other tree-query
						  // compositions leave the view data unchanged.
						  if (childViewTypeComposition.ChildRoleName == "OutgoingTransitions")
						  {
							  TreeQuerySqlResult childSqlResult = SubQueryResult(queryResult, subQueryKey);
							  // With no subquery result for the key, OutgoingTransitions stays
							  // unset, and LoadSubTree checks for that.
							  if (childSqlResult != null)
							  {
								   // The service returned for the child view type must be a
								   // TreeElementTransitionsViewTreeGridService, or the cast throws
								   // InvalidCastException; passing this row as the parent row
								   // limits the children to those belonging to this element.
								   var childViewDatas = ((TreeElementTransitionsViewTreeGridService)GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, childSqlResult, viewDataSqlResultRow);
								  viewData.OutgoingTransitions = new ViewDataCollection<TreeElementTransitionsViewData>(childViewDatas.Cast<TreeElementTransitionsViewData>().ToList());
							  }
						  }
				  } 
			  }
		}

		#endregion
		
		#region Query View Data

		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			// Order matters: the subqueries depend on the base query having run, and
			// CreateViewDatas reads the results by query key afterwards.
			TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();

			ExecuteSqlManualViewCompositionSubQueries(session, sqlService,query, queryContext, viewType, customizedViewType);

			// A null parent row makes CreateViewDatas start from the base query rows.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}
		
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, TreeElementStateViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
		   {
		   }
			// The flag is set once the compositions have been iterated, whatever their kind.
			viewData.AreLazyChildrenLoaded = true;
		}

		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
		   var treeElementViewData = viewData as TreeElementStateViewData;
		   // The as-cast yields null for any other view data type, which is rejected here.
		   if (treeElementViewData == null)
		   {
			   throw new ArgumentException("view data must be of type TreeElementStateViewData", "viewData");
		   }

		   if (subTreeRequest == null)
		   {
			   // Without a request, depth bounds the recursion. For example, depth 2 loads this
			   // node, its children get depth 1, and grandchildren get depth 0 and return here.
			   if (depth == 0)
			   {
				   return ;
			   }

			   //Load view data for lazy collections
			   LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeElementViewData, subTreeRequest, depth, filters);     
		   }
		   else
		   {
			   // DontRefresh stops the whole subtree, so no child below this node is visited
			   // either.
			   if (subTreeRequest.DontRefresh)
			   {
				   return ;
			   }

			   // Lazy collections are reloaded only when the request says they were already
			   // loaded.
			   if (subTreeRequest.AreLazyChildrenLoaded)
			   {
				   //Load view data for lazy collections
				   LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeElementViewData, subTreeRequest, depth, filters);   
			   }
		   }
			
		   foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
			  {
				  ViewType childViewType = childViewTypeComposition.ChildViewType;
				  if (childViewType.IsTreeQueryViewType())
				  {
						  CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
						  TreeGridServiceBase childTreeGridQueryService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
						  IEnumerable<ViewData> childViewDatas = null;

						  // Walks only OutgoingTransitions children already attached by
						  // CreateViewDatas; no new query is run here.
						  if (childViewTypeComposition.ChildRoleName == "OutgoingTransitions" && treeElementViewData.OutgoingTransitions != null)
						  {
						  childViewDatas = treeElementViewData.OutgoingTransitions.Items;
						  }
				   
						  if (childViewDatas != null)
						  {
							  foreach (ViewData childViewData in childViewDatas)
							  {
								  SubTreeRequest childSubTreeRequest;
								  // With no request, every child is visited at depth - 1; with a
								  // request, only children whose ViewDataId has a sub-request are
								  // visited.
								  if (subTreeRequest == null)
								  {
									  childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
								  }
								  else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								  {
									  childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								  }
							  }
						  }
				  }
			  }
		}
	  
		#endregion

		#region Required Abstract Methods

		/// <summary>
		/// Sets no query context for compositions.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// View type extensions are not supported by this service.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
		   throw new NotSupportedException();
		}

		/// <summary>
		/// Reports no composition as lazy-loaded.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
		   return false;
		}

		/// <summary>
		/// Reports no composition as manual.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Provides no tree-grid query from a context entity and always returns null.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}
		#endregion

		#region Metadata

		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			// The revision flag picks the physical table name, while the entity name stays
			// IElement in both cases.
			TreeQueryTable treeQueryTable =
				new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			
			// The revision table has its own row id, IElementRevisionID, separate from the entity
			// id, IElementID, plus revision point, revision kind and deleted-stub columns; the
			// plain table uses IElementID for both ids.
			if (getRevisionTable)
			{
				treeQueryTable.TableIdentifierField = "IElementRevisionID";
				treeQueryTable.EntityIdentifierField = "IElementID";
				treeQueryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				treeQueryTable.RevisionKindField = "RevisionKind";
				treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				treeQueryTable.VersionField = "Version";
			}
			else
			{
				treeQueryTable.TableIdentifierField = "IElementID";
				treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				treeQueryTable.VersionField = "Version";
			}

			// These fields are shared by both table kinds: the hierarchical owner path and the
			// stereotype column for user-defined properties.
			treeQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			
			treeQueryTable.IsElementUserdefinedPropertiesOwner = true;
			treeQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return treeQueryTable;
		}

		/// <summary>
		/// Relationships from this view type are not resolved through the hierarchical id.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		#endregion

	}

	
}
#pragma warning restore 1591
