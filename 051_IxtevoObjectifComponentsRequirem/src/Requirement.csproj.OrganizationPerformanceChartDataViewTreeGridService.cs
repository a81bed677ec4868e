/*
 * Builds hierarchical chart view data for organizations from tree queries over the Organization
 * table, which is joined to its IElement base table or to their revision tables. QueryViewData
 * runs the base SQL query and its sub-queries. CreateViewDatas then turns each result row into an
 * OrganizationPerformanceChartDataViewData and attaches Projects and ChildOrganizations children
 * from the sub-query results. When child organizations were not queried eagerly, only a marker
 * collection is set; LoadSubTree later calls LoadViewDataForLazyChildCollections to query them by
 * OwnerID and recurses with a decreasing depth. The lazy-load and hierarchical-id overrides tell
 * the framework how child queries link to parent rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	/// <summary>
	/// Tree grid query service for Organization rows; the framework calls its overrides to build
	/// queries, link child queries and convert SQL results into view data.
	/// </summary>
	public class OrganizationPerformanceChartDataViewTreeGridService : TreeGridServiceBase
	{
		#region automatically generated code section A

		/// <summary>
		/// Specifies the full name of the view data which is created by the query service.
		/// </summary>
		/// <value>Property created by the class generator.</value>
		public override Type ViewDataType
		{
			// Its full name also filters the requested child ids in
			// LoadViewDataForLazyChildCollections.
			get { return typeof(OrganizationPerformanceChartDataViewData); }
		}

		

		#region automatically generated code section CreateQueryInitialization

		         /* 
		         
		            This section contains code for generated query creation procedure
		            Move code to manual section if any change on query is required.
		         
		         */
			
			public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
			{
				// Both the live and the revision variant go through GetQueryTable_Organization, so
				// the IElement base table is attached in either case.
				return GetQueryTable_Organization(aliasName, getRevisionTable);
			}
		#endregion

		#endregion automatically generated code section A




		#region automatically generated code section B

		public override string SourceEntityFullName
		{
			// The same string as the EntityTypeId of the non-revision table built in
			// GetQueryTable_Organization.
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"; }
		}

		#endregion automatically generated code section B
		
		
		#region automatically generated code section C4

		#region automatically generated code section JoinBaseEntitiesInQuery

		public override string SourceEntityTableName
		{
			// Matches the entity name given to the TreeQueryTable constructor and the name tested
			// by the lazy-load and hierarchical-id overrides below.
			get { return "Organization"; }
		}
		#endregion
		
		
		#endregion automatically generated code section C4
		
		#region automatically generated code section CreateQueryJoinForViewTypePath
		         /* 
		         
		            This section contains code for generated query creation procedure
		            Move code to manual section if any change on query is required.
		         
		         */
			
		
			
		#region automatically generated code section XXJoinEntitiesInQueryX
		     
			public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
			{
			// Returns null for every path, so this service adds no joins for view type paths.
			return null;
			}
		#endregion
		#endregion

		#region automatically generated code section CreateProperty
		         /* 
		         
		            This section contains code for generated query creation procedure
		            Move code to manual section if any change on query is required.
		         
		         */

		// --> Attribute
		#region automatically generated code section XXAddAttributePropertyToQueryX     
            public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,  ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
            {

                // Without a customization the attribute is matched by its Name, otherwise by the
                // customized DisplayName; neither switch has a case, so every call reaches the
                // throw below.
                if (customizedViewAttribute == null)
                {
					#region "switch (viewAttribute.Name)" {Ixtevo.Objectif.Components.EntityComponent.Entities.Organization}
					switch (viewAttribute.Name)
					{
					default:
						break; // if all fine, we should never reach here
					}
					#endregion "switch (viewAttribute.Name)" {Ixtevo.Objectif.Components.EntityComponent.Entities.Organization}
                }
                else
                {
					#region "switch (customizedViewAttribute.DisplayName) {Ixtevo.Objectif.Components.EntityComponent.Entities.Organization}"
					switch (customizedViewAttribute.DisplayName)
					{
					default:
						break; // if all fine, we should never reach here
					}
					#endregion "switch (customizedViewAttribute.DisplayName) {Ixtevo.Objectif.Components.EntityComponent.Entities.Organization}
                }

                // Any attribute requested from this view, customized or not, ends here with a
                // generic exception.
                throw new Exception("Invalid property name");
            }
		#endregion
		#endregion # End of automatically generated code section CreateQueryProperty            // Do not remove this line

		#region automatically generated code section ConvertRowsToViewData

		//    UsingHierarchicalId = False

			public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
			{
				// Returned empty rather than null when no rows are found.
				var result = new List<ViewData>();

				IEnumerable<Hashtable> rows;
				
				// A null parent row means a top-level call from QueryViewData; otherwise only the
				// sub-query rows that belong to that parent row are converted, as when a parent
				// service converts its child compositions.
				if (parentViewDataResultRow == null)
				{
					rows = GetBaseQueryResultRows(queryResult);
				}
				else
				{
					rows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
				}
				
				if (rows == null)
				{
					return result;
				}

				foreach (Hashtable viewDataResultRow in rows)
				{
					
					OrganizationPerformanceChartDataViewData viewData = new OrganizationPerformanceChartDataViewData();
					// The customized view type, when present, identifies the query instead of the
					// base view type.
					viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
					viewData.DataServiceKind = DataServiceKind.TreeQueryService;
					// Built from the source table's identifier columns in this row and the query's
					// context revision point; lazy loading later reads the original id and the
					// revision point id back from it.
					viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
			
					viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

					// Children are attached before the item is added, so callers receive fully
					// composed view data.
					CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
					
					
					// Every row gets an empty additional-children collection, whose items
					// LoadSubTree passes on to LoadSubTreeForViewTypeExtensions.
					viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

					result.Add(viewData);
				}

				return result;
			}

		#region automatically generated code section ViewTypeComposition

		/// <summary>
		/// Fills Projects and ChildOrganizations of one view data by handing each composition's
		/// sub-query result to the child view type's service, together with this row as the parent.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationPerformanceChartDataViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				// Compositions whose child view type is not a tree query view type are skipped
				// here and in both loading methods below.
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				
				string childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				// Projects has no lazy fallback: without a sub-query result for its key the
				// property is left as it is.
				if(viewTypeComposition.ChildRoleName == "Projects")
				{
					
					var childSubQueryResult = SubQueryResult(queryResult, childQueryKey);
					if (childSubQueryResult != null)
					{
						var projectsResult = ((OrganizationPerformanceChartProjectDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
								.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childSubQueryResult, viewDataSqlResultRow);
						viewData.Projects = new ViewDataCollection<OrganizationPerformanceChartProjectDataViewData>((projectsResult.Cast<OrganizationPerformanceChartProjectDataViewData>().ToList()));
					}
					

				}
				// Child organizations are converted recursively by a service of this same type,
				// which takes this row as the parent.
				if(viewTypeComposition.ChildRoleName == "ChildOrganizations")
				{
					
					var childSubQueryResult = SubQueryResult(queryResult, childQueryKey);
					if (childSubQueryResult != null)
					{
						var childrenResult = ((OrganizationPerformanceChartDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
								.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childSubQueryResult, viewDataSqlResultRow);
						viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationPerformanceChartDataViewData>(childrenResult.Cast<OrganizationPerformanceChartDataViewData>().ToList());
					}
					else
					{
						// Without eager child results, the lazy result only reports whether this
						// organization has children, keyed by the original id from its entity id;
						// the collection is built with 1 or 0 accordingly and is replaced once
						// LoadViewDataForLazyChildCollections runs. If no lazy result exists
						// either, ChildOrganizations is left untouched.
						var lazySubQueryResult = LazySubQueryResult(queryResult, childQueryKey);
						if (lazySubQueryResult != null)
						{
							if (lazySubQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
							{
								viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationPerformanceChartDataViewData>(1); 
							}
							else
							{
								viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationPerformanceChartDataViewData>(0); 
							}
						}
					}
				}
				
			}
		}
		#endregion
		#endregion automatically generated code section ConvertRowsToViewData

		
		
        #region automatically generated code section XXXQueryViewData


            //	UsingHierarchicalId = False

        /// <summary>
        /// Queries for the tree grid view data.
        /// </summary>
        /// <param name="session">Session object.</param>
        /// <param name="query">TreeQuery</param>
        /// <param name="queryContext">Query context</param>
        /// <param name="viewType">viewType of the tree grid to query</param>
        /// <param name="customizedViewType">The view type's customized representation to query</param>
        /// <returns></returns>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
            {
                // The base query runs first, then the generated sub-queries, then the manual
                // composition sub-queries; CreateViewDatas reads all of them from
                // sqlService.Result, so every execution must finish before conversion starts.
                var sqlService = new TreeQuerySqlService(session, query);
				
              sqlService.ExecuteSqlBaseQuery( queryContext );
              sqlService.ExecuteSqlSubQueries();
              ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
				
              return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
            }

		#endregion automatically generated code section XXXQueryViewData
		
		#region automatically generated code section ContextLazyLoad
	
		
		/// <summary>
		/// Queries the ChildOrganizations of one view data on demand through a fresh child query,
		/// then replaces its child collection and marks the lazy children as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationPerformanceChartDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}


				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				
				if(viewTypeComposition.ChildRoleName == "ChildOrganizations")
				{
					// Only a non-null collection that reports IsLoaded skips the query, so
					// repeated calls do not query again.
					if (viewData.ChildOrganizations!=null && viewData.ChildOrganizations.IsLoaded)
					{
						continue;
					}
					var childTreeGridQueryService = (OrganizationPerformanceChartDataViewTreeGridService) GetTreeGridQueryService(session, childViewType);
					string originalId = GetOriginalId(viewData.EntityId);
					
					// The child query uses the revision point taken from the parent's entity id,
					// so children are read at the parent's revision.
					var revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
					var childTreeQuery = childTreeGridQueryService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);

					var childQueryContext = new TreeQueryContext();
					// Children are selected by matching the OwnerID column of their IElement base
					// table against the parent's original id, the same link that
					// SetQueryContextForViewTypeComposition sets up.
					childQueryContext.ContextProperty = new TreeQueryColumnValueProperty(childTreeQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID");
					childQueryContext.ContextConditionIdentifiers = new List<string>(new[] { originalId });
					childQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;
					
					List<OrganizationPerformanceChartDataViewData> childViewDatas;
					// With a request that does not ask to refresh all lazy children, only the
					// requested instances of the child service's view data type are queried. If
					// none are requested, or there is no request at all, all children of the
					// parent are loaded.
					if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
					{
						List<EntityId> subViewDataInstanceIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridQueryService.ViewDataType.FullName);
						if (subViewDataInstanceIds != null && subViewDataInstanceIds.Count > 0)
						{
							childQueryContext.ElementIdentifiers = subViewDataInstanceIds.Select(GetOriginalId).ToList();
						}
					}
					childViewDatas = childTreeGridQueryService.QueryViewData(session, childTreeQuery, childQueryContext, childViewType, childCustomizedViewType).Cast<OrganizationPerformanceChartDataViewData>().ToList();
					
					// The loaded list replaces any marker collection set in CreateViewDatas.
					viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationPerformanceChartDataViewData>(childViewDatas);
					

				}
				
			}

			// Only the ChildOrganizations role is queried in the loop; afterwards the additional
			// rows are reset to empty and the flag is set, even when no composition was loaded.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				
			viewData.AreLazyChildrenLoaded = true;
		}
	
		#endregion
		#region automatically generated code section LoadSubTree
	
		//    UsingHierarchicalId = False
		
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// Only this service's view data type is accepted; any other type, and null, leads to
			// an ArgumentException.
			OrganizationPerformanceChartDataViewData typedViewData = viewData as OrganizationPerformanceChartDataViewData;
			
			if (typedViewData == null)
			{
				throw new ArgumentException("view data must be of type OrganizationPerformanceChartDataViewData", "viewData");
			}
			
			// Without a request, depth counts the levels still to load, and 0 stops. For example,
			// depth 2 loads this organization's children, each child is then called with depth 1
			// and loads its own children, and the grandchildren are called with depth 0 and stop.
			if (subTreeRequest == null)
			{
			    if (depth == 0)
			    {
			        return;
			    }
			    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// With a request, DontRefresh stops this node and its whole subtree; lazy children
				// are queried only when the request's AreLazyChildrenLoaded flag is set.
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
				}

			}
			
			// Whatever was loaded above, the recursion descends into the current Projects or
			// ChildOrganizations items, each through the service registered for its child view
			// type.
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				var childTreeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

				IEnumerable<ViewData> childViewDatas = null;
				if (viewTypeComposition.ChildRoleName == "Projects" && typedViewData.Projects != null)
				{
              childViewDatas = typedViewData.Projects.Items;
				}
				if (viewTypeComposition.ChildRoleName == "ChildOrganizations" && typedViewData.ChildOrganizations != null)
				{
              childViewDatas = typedViewData.ChildOrganizations.Items;
				}
				

				if (childViewDatas != null)
				{
					foreach (ViewData cdata in childViewDatas)
					{
						if (subTreeRequest == null)
						{
							childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, cdata, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest childSubTreeRequest;
							// With a request, a child is descended into only when the request
							// holds a sub-request for its ViewDataId; the other children are left
							// unchanged.
							if (subTreeRequest.TryGetSubTreeSubRequest(cdata.ViewDataId, out childSubTreeRequest))
							{
								childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, cdata, childSubTreeRequest, depth - 1, filters);
							}
						}
					}
				}
			}
		    // Additional rows are descended with depth reduced by one, like the compositions.
		    if (typedViewData.AdditionalChildRows != null)
		    {
          LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
		    }
		}

		#endregion

		#region automatically generated code section LazyLoad

		/// <summary>
		/// For a parent query on Organization built for this view data type, the child query is
		/// tied to the parent's entity identifier column and gets a hidden OwnerID context property
		/// on its IElement base table, so child rows can be matched to parent rows by owner.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "Organization"
				&& viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartDataViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;

				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
				contextProperty.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}


		/// <summary>
		/// Every composition of this view data under an Organization parent query counts as lazy,
		/// whatever its child role; all other cases are not lazy.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "Organization"
				&& viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartDataViewData")
			{
				return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// No composition is treated as manual by this service.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		#endregion

		#region automatically generated code section XXQueryTreeGridX

		/// <summary>
		/// Returns null for any context entity, revision point and filter.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}
		#endregion
		
		
		#region automatically generated code section CreateTables
		/// <summary>
		/// Builds the Organization table or its revision table under the given alias and chains the
		/// IElement base table under the alias plus "_IElement"; for alias "o" the base alias is
		/// "o_IElement". The revision variant identifies rows by OrganizationRevisionID, entities
		/// by OrganizationID and revision points by OrganizationRevisionPointID, while the live
		/// variant uses OrganizationID for both rows and entities.
		/// </summary>
		public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(
				getRevisionTable ? "OrganizationRevision" : "Organization",
				"Organization",
				tableAlias,
				getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "OrganizationRevisionID";
				queryTable.EntityIdentifierField = "OrganizationID";
				queryTable.RevisionPointIdentifierField = "OrganizationRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "OrganizationID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return queryTable;
		}
		
		/// <summary>
		/// Builds the IElement base table. Both variants carry the Version field, the hierarchical
		/// owner path and the stereotype field, and only the revision variant adds the revision
		/// kind and deleted-stub columns.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(
				getRevisionTable ? "IElementRevision" : "IElement",
				"IElement",
				tableAlias,
				getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IElementRevisionID";
				queryTable.EntityIdentifierField = "IElementID";
				queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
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
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return queryTable;
		}
		
		#endregion

		/// <summary>
		/// Only the ChildOrganizations composition under an Organization parent query of this view
		/// data type uses the hierarchical id relation; Projects and any other composition do not.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "Organization"
				&& viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartDataViewData"
				&& viewTypeComposition.ChildRoleName == "ChildOrganizations")
			{
				return true;
			}
			return false;
		}
	}
}
