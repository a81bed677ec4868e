/*
 * Builds tree-grid view data for resource pools and their resource requests. QueryViewData runs
 * the SQL base query and its sub-queries through a TreeQuerySqlService. CreateViewDatas then turns
 * each root row into an OrganizationResourcePoolDataViewData. The ResourceRequests child
 * collection of each row is filled eagerly by the resource request service from the matching
 * sub-query result. LoadSubTree later walks those stored children recursively, lowering the depth
 * by one per level. GetQueryTable_ResourcePool and GetQueryTable_IElement describe the SQL tables,
 * either current or revision, with ResourcePool layered on an IElement base table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using CustomizedViewType = Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType;
using SubTreeRequest = Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest;
using ViewType = Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType;
using Filter = Ixtevo.RiaFramework.RiaFilter.Filter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// TreeGridService for View type "OrganizationResourcePoolDataViewData"
	/// <para>This class is used by the Ria framework to query the database and create view data for the resource pool of an organization.</para>
	/// </summary>
	public class OrganizationResourcePoolDataViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Tells the base class which view data type this service produces; CreateViewDatas builds
		/// instances of exactly this type.
		/// </summary>
		public override System.Type ViewDataType => typeof(OrganizationResourcePoolDataViewData);

		/// <summary>
		/// Gets the query table that represents the source of a ResourcePool.
		/// </summary>
		/// <param name="aliasName">Alias name of the source table.</param>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) => GetQueryTable_ResourcePool(aliasName, getRevisionTable);

		/// <summary>
		/// Gets the entity full name for a ResourcePool.
		/// </summary>
		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";

		/// <summary>
		/// Gets the database table name for a ResourcePool.
		/// </summary>
		public override string SourceEntityTableName => "RESOURCEPOOL";

		/// <summary>
		/// Creates the query join for the given view type path.
		/// </summary>
		/// <param name="treeQuery">The tree query.</param>
		/// <param name="parentTable">The parent table.</param>
		/// <param name="viewTypePath">The view type path.</param>
		/// <param name="viewTypeNavigationPath">The view type navigation path.</param>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) => null;

		/// <summary>
		/// Creates the attribute property.
		/// </summary>
		/// <param name="attributeTable">The table where the attribute is located.</param>
		/// <param name="viewAttribute">The attribute.</param>
		public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string attributeName = customizedViewAttribute == null ? viewAttribute.Name : customizedViewAttribute.DisplayName;
			throw new System.Exception("Invalid property name");
		}

		/// <summary>
		/// A null parent row marks a root query; otherwise only the sub-query rows belonging to
		/// that parent row are used. Each selected row yields one view data, in row order.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> result = new List<ViewData>();
			IEnumerable<Hashtable> resultRows;

			if (parentViewDataResultRow == null)
			{
				// the query is a root query
				resultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				// the query is a sub query, get the result rows related to the parent result row
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// Returns an empty list rather than null, so callers can always iterate the result.
			if (resultRows == null)
			{
				return result;
			}

			foreach (Hashtable row in resultRows)
			{
				// QueryId comes from the customized view type when one is given, else from the
				// plain view type. EntityId is built by the query's source table from the row and
				// the context revision point, so revision queries produce revision-aware ids.
				var viewData = new OrganizationResourcePoolDataViewData
				{
					QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
					AdditionalValues = queryResult.GetAdditionalColumnValues(row)
				};

				// Create the child view datas for each view type composition
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

				// Every view data built here gets a non-null AdditionalChildRows, so the
				// additional-rows step in LoadSubTree always runs for them.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				result.Add(viewData);
			}

			return result;
		}

		/// <summary>
		/// Fills child collections for one pool row. Only the composition with role
		/// "ResourceRequests" is handled. If no sub-query result exists for it, ResourceRequests
		/// stays null, which LoadSubTree checks for.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationResourcePoolDataViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;
				// Compositions whose child view type is outside the tree query component are
				// skipped entirely, with no collection created.
				if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					// only support views from the tree query component
					continue;
				}

				CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
				// The key links this composition to the sub-query result produced during
				// QueryViewData, so both sides must derive it from the same tree query and
				// composition.
				string queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
				if (viewComposition.ChildRoleName == "ResourceRequests")
				{
					TreeQuerySqlResult childSqlResult = SubQueryResult(queryResult, queryKey);
					if (childSqlResult != null)
					{
						// The cast requires the service registered for the child view type to be
						// OrganizationResourceRequestDataViewTreeGridService; any other service
						// type throws InvalidCastException here.
						var treeGridQueryService = (OrganizationResourceRequestDataViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType);
						// This pool's SQL row is passed as the parent row so the child service can
						// match request rows to this pool rather than returning all requests.
						List<ViewData> childViewDatas = treeGridQueryService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, childSqlResult, viewDataSqlResultRow);
						// The cast to OrganizationResourceRequestDataViewData fails if the child
						// service returns any other view data type.
						viewData.ResourceRequests = new ViewDataCollection<OrganizationResourceRequestDataViewData>(childViewDatas.Cast<OrganizationResourceRequestDataViewData>().ToList());
					}
				}
			}
		}

		/// <summary>
		/// Queries all view data.
		/// </summary>
		/// <param name="session">RIA session</param>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			// The steps run in this order: base query, generated sub-queries, manual composition
			// sub-queries. Only then are view datas built from queryService.Result.
			TreeQuerySqlService queryService = new TreeQuerySqlService(session, query);
			queryService.ExecuteSqlBaseQuery(queryContext);
			queryService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);

			// The null parent row sends CreateViewDatas down its root-query path.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}

		/// <summary>
		/// Ignores the request, depth and filters. It resets AdditionalChildRows to an empty lazy
		/// collection and marks lazy children as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationResourcePoolDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Recursively refreshes a pool node and its resource requests. Example with no sub-tree
		/// request and depth 2: the children are loaded with depth 1, then their children with
		/// depth 0.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest,
			int depth, IEnumerable<Filter> filters)
		{
			OrganizationResourcePoolDataViewData typedViewData = viewData as OrganizationResourcePoolDataViewData;
			if (typedViewData == null)
			{
				// Rejects any view data that was not built by this service, before any loading is
				// attempted.
				throw new System.ArgumentException("view data must be of type OrganizationResourcePoolDataViewData", nameof(viewData));
			}

			if (subTreeRequest == null)
			{
				// Depth is only tested when no sub-tree request is given. With a request, the walk
				// is bounded by the request's nested entries instead.
				if (depth == 0)
				{
					// no more depth left to load
					return;
				}

				// this is a refresh of the tree node. Must also reload existing lazy children
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// A request flagged DontRefresh ends the walk for this node and everything below
				// it.
				if (subTreeRequest.DontRefresh)
				{
					// nothing to load
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					// this is a refresh of the tree node. Must also reload existing lazy children
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, null);
				}
			}

			// Load child viewdatas based on view type compositions
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;
				// Same component check as in CreateChildViewDatasForViewCompositions, so the
				// compositions skipped here match those skipped when building.
				if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType) == false)
				{
					// only support views from the tree query component
					continue;
				}

				CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
				TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;
				// Only the ResourceRequests role supplies children. They come from the collection
				// already built in CreateViewDatas, with no new query.
				if (viewComposition.ChildRoleName == "ResourceRequests" && typedViewData.ResourceRequests != null)
				{
					childViewDatas = typedViewData.ResourceRequests.Items;
				}

				if (childViewDatas != null)
				{
					foreach (ViewData childRow in childViewDatas)
					{
						// Without a request, every child is refreshed with one less level of
						// depth.
						if (subTreeRequest == null)
						{
							// use the default depth
							treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, null, depth - 1, filters);
							continue;
						}

						SubTreeRequest childSubTreeRequest;
						// With a request, only children whose ViewDataId appears in it are
						// refreshed. Other children are left untouched.
						if (subTreeRequest.TryGetSubTreeSubRequest(childRow.ViewDataId, out childSubTreeRequest))
						{
							treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}

			//Load additional rows
			if (typedViewData.AdditionalChildRows != null)
			{
				// Extension rows are handed to the base class at the same reduced depth as the
				// composition children.
				base.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Applies only when the parent query's source is an Organization shown through
		/// OrganizationResourceDataViewData. Pool rows are then tied to the parent organization's
		/// identifier through the OwnerID column of the IElement base table.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationResourceDataViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				// The context column is typed long and marked hidden. It is both added to the
				// query's properties and set as the context property.
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };

				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Compositions are never lazy; their children are always built eagerly in CreateViewDatas.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// Picks the revision table name when getRevisionTable is true, while the logical name
		/// stays RESOURCEPOOL. Example: alias "rp" yields a base table aliased "rp_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_ResourcePool(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ResourcePoolRevision" : "RESOURCEPOOL", "RESOURCEPOOL", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				// Revision rows have their own row id, the pooled entity id and a revision point
				// id in separate columns.
				result.TableIdentifierField = "ResourcePoolRevisionID";
				result.EntityIdentifierField = "ResourcePoolID";
				result.RevisionPointIdentifierField = "ResourcePoolRevisionPointID";

				result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision";
				result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				result.TableIdentifierField = "ID";
				// In the current table the row id is also the entity id.
				result.EntityIdentifierField = result.TableIdentifierField;

				result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";
				result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			// Links the IElement table as base table, so shared columns such as OwnerID resolve
			// through it.
			result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return result;
		}

		/// <summary>
		/// Describes the shared IElement table. Only the revision variant adds revision kind and
		/// deleted-stub columns; both variants use Version, HierarchicalOwnerId and StereoTypeID.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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
				result.EntityIdentifierField = result.TableIdentifierField;

				result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				result.VersionField = "Version";
			}

			// Set for both variants, so the hierarchy path and user-defined property ownership are
			// read from IElement regardless of revision mode.
			result.HierarchyIdPathField = "HierarchicalOwnerId";
			result.IsElementUserdefinedPropertiesOwner = true;

			result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return result;
		}

		/// <summary>
		/// Both methods return false for every composition, whatever the arguments.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) => false;
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) => false;
	}
}
