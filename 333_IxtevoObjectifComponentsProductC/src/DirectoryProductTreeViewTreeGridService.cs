/*
 * Tree-grid query service that maps three built-in view attributes (CreationDate, Name, TimeStamp)
 * onto the DirectoryProduct table and its IElement base table, and turns the SQL result rows into
 * DirectoryProductTreeViewData objects. QueryViewData runs the base query, then the sub-queries,
 * then the manual composition sub-queries, and passes the combined result to CreateViewDatas.
 * CreateViewDatas fills the FileProducts and SubDirectoryProducts children of each row by handing
 * the matching sub-result to the child view type's service. Sub-directories that were not queried
 * eagerly are left as lazy collections. LoadSubTree later fills them through a fresh query
 * filtered on OwnerID, then walks into the children with a reduced depth.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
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

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{
	/// <summary>
	/// Serves DirectoryProduct rows for tree grids; a directory can contain file products and
	/// nested sub-directories, which this class resolves through other tree-grid services.
	/// </summary>
	public class DirectoryProductTreeViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// CreationDate is read from the attribute table itself, whereas Name and TimeStamp are
		/// read from its IElement base table; BuiltInPropertyName is the key CreateViewDatas later
		/// looks up in BuiltInPropertyQueryResultAliases.
		/// </summary>
		private TreeQueryProperty CreateCreationDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
			string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof (DateTime), viewAttribute.Name,
				displayName, "CreationDate") {BuiltInPropertyName = "CreationDate"};

			property.IsBuiltInProperty = true;

			return property;
		}

		/// <summary>
		/// Name is taken from the IElement base table of the given table, so the attribute table
		/// must have an IElement base, as GetQueryTable_DirectoryProduct provides.
		/// </summary>
		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
			string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (string),
				viewAttribute.Name, displayName, "Name") {BuiltInPropertyName = "Name"};

			property.IsBuiltInProperty = true;

			return property;
		}

		/// <summary>
		/// LoadViewDataForLazyChildCollections uses this type's FullName to pick out the requested
		/// ids that belong to directory rows.
		/// </summary>
		public override Type ViewDataType => typeof (DirectoryProductTreeViewData);

		/// <summary>
		/// Builds the table pair from GetQueryTable_DirectoryProduct, so the alias and revision
		/// choice pass straight through.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_DirectoryProduct(aliasName, getRevisionTable);
		}

		/// <summary>
		/// The display name comes from the customized attribute when there is one, else from the
		/// raw attribute name; only the three built-in names are accepted.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
			CustomizedViewAttribute customizedViewAttribute)
		{
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "CreationDate")
			{
				return CreateCreationDateProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "Name")
			{
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}

			// Any attribute other than CreationDate, Name or TimeStamp ends the query build with
			// an exception rather than being skipped.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// With no parent row, this method uses the base query's rows; with a parent row, it uses
		/// only the sub-query rows that belong to that parent. A null row set gives an empty list
		/// rather than null.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
			string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();
			IEnumerable<Hashtable> queryResultRows;
			if (parentViewDataResultRow == null)
				queryResultRows = GetBaseQueryResultRows(queryResult);
			else
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

			if (queryResultRows == null)
				return viewDatas;

			foreach (var sqlResultRow in queryResultRows)
			{
				// QueryId prefers the customized view type and falls back to the plain view type.
				// The three built-in columns are cast directly, so a row whose CreationDate, Name
				// or TimeStamp is database null would fail the cast.
				var viewData = new DirectoryProductTreeViewData
				{
					QueryId = EntityService.GetEntityId(session, (object) customizedViewType ?? viewType),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow,
						queryResult.TreeQuery.ContextRevisionPoint),
					CreationDate = (DateTime) sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CreationDate"]],
					Name = (string) sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
					TimeStamp = (DateTime) sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
					AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow)
				};

				// Children are attached before the row is added, so each returned item already
				// carries whatever child collections its sub-results allowed.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
					sqlResultRow);

				// No extension rows are loaded here, so this collection is set up empty with 0
				// rather than left null.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

				viewDatas.Add(viewData);
			}

			return viewDatas;
		}

		/// <summary>
		/// For each tree-query child composition, this method fills FileProducts eagerly when a
		/// sub-result exists. SubDirectoryProducts is filled eagerly from its sub-result when there
		/// is one, and otherwise gets a lazy marker taken from the lazy sub-query result.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
			CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, DirectoryProductTreeViewData viewData,
			Hashtable viewDataSqlResultRow)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				// Compositions whose child view type is not a tree-query type are not handled by
				// this service and are skipped.
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
					viewTypeComposition);
				var viewTypeQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				// The child service is cast to the file-product service, and the parent's SQL row
				// is passed so the child builds only the rows belonging to this directory.
				if (viewTypeComposition.ChildRoleName == "FileProducts")
				{
					var childResult = SubQueryResult(queryResult, viewTypeQueryKey);
					if (childResult != null)
					{
						var childTreeViewDatas = ((FileProductTreeViewTreeGridService)
								GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
							.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, viewTypeQueryKey,
								childResult, viewDataSqlResultRow);

						viewData.FileProducts =
							new ViewDataCollection<FileProductTreeViewData>(childTreeViewDatas.Cast<FileProductTreeViewData>().ToList());
					}
				}

				else if (viewTypeComposition.ChildRoleName == "SubDirectoryProducts")
				{
					// An eager sub-directory result reuses the same recursion, so nested
					// directories already in the result get their own children filled too.
					var childResult = SubQueryResult(queryResult, viewTypeQueryKey);
					if (childResult != null)
					{
						var childTreeViewDatas = ((DirectoryProductTreeViewTreeGridService)
								GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
							.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, viewTypeQueryKey,
								childResult, viewDataSqlResultRow);

						viewData.SubDirectoryProducts = new LazyViewDataCollection<DirectoryProductTreeViewData>(
							childTreeViewDatas.Cast<DirectoryProductTreeViewData>().ToList());
					}
					else
					{
						// The lazy result is keyed by the directory's original id. The collection
						// is built with 1 when HasLazyLoadChildren reports children and with 0
						// when it does not; with no lazy result at all, the property is left
						// unset.
						var childResultLazy = LazySubQueryResult(queryResult, viewTypeQueryKey);
						if (childResultLazy != null)
						{
							if (childResultLazy.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
								viewData.SubDirectoryProducts = new LazyViewDataCollection<DirectoryProductTreeViewData>(1);
							else
								viewData.SubDirectoryProducts = new LazyViewDataCollection<DirectoryProductTreeViewData>(0);
						}
					}
				}
			}
		}

		/// <summary>
		/// The order matters: sub-queries work from the base query's result, and the manual
		/// composition queries run after both. The null parent row makes CreateViewDatas use the
		/// base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext,
			ViewType viewType, CustomizedViewType customizedViewType)
		{
			var treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

			treeQuerySqlService.ExecuteSqlSubQueries();

			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Fills SubDirectoryProducts when it is null or not yet loaded. It queries the child
		/// service for rows whose OwnerID equals this directory's original id, at the revision
		/// point taken from the directory's entity id.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
			ViewType viewType, DirectoryProductTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth,
			IEnumerable<Filter> filters)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
					viewTypeComposition);

				if (viewTypeComposition.ChildRoleName == "SubDirectoryProducts")
				{
					// An already loaded collection is kept as it is, so calling this again does
					// not re-query those children.
					if (viewData.SubDirectoryProducts == null || !viewData.SubDirectoryProducts.IsLoaded)
					{
						var rowProvider = (DirectoryProductTreeViewTreeGridService) GetTreeGridQueryService(session, childViewType);

						var contextElementId = GetOriginalId(viewData.EntityId);

						var contextRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
						var query = rowProvider.CreateQuery(session, childViewType, childCustomizedViewType,
							GetQueryKey(childViewType), true , contextRevisionPoint, queryDepth, filters);

						// The context restricts the child query to rows whose IElement OwnerID
						// equals this directory, and it carries the service's IgnoreWhereCondition
						// setting across.
						var queryContext = new TreeQueryContext
						{
							ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"),
								typeof (long), "OwnerID"),
							ContextConditionIdentifiers = new List<string> {contextElementId},
							IgnoreWhereCondition = IgnoreWhereCondition

						};

						List<DirectoryProductTreeViewData> childViewDatas;
						// When there is a request that does not ask to refresh all lazy children,
						// only the requested child ids of the directory view data type are
						// fetched; an empty or null id list leaves the query unrestricted.
						if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
						{
							var requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds,
								rowProvider.ViewDataType.FullName);

							if (requestedEntityIds != null && requestedEntityIds.Count > 0)
								queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
						}

						// The child service runs the full QueryViewData pipeline, so each fetched
						// sub-directory gets its own file products and lazy sub-directory markers
						// in turn.
						childViewDatas =
							rowProvider.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType)
								.Cast<DirectoryProductTreeViewData>()
								.ToList();
						viewData.SubDirectoryProducts = new LazyViewDataCollection<DirectoryProductTreeViewData>(childViewDatas);
					}
				}
			}

			// Set whatever the compositions held, and the flag is raised even when no
			// SubDirectoryProducts composition exists.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

			viewData.AreLazyChildrenLoaded = true;

		}

		/// <summary>
		/// Without a request, depth limits the walk: for example, depth 2 loads this node's lazy
		/// children and calls each child with 1, whose children are then called with 0 and return
		/// at once. With a request, the walk instead follows the request tree.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
			ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// Only directory view data is accepted, because the child collections are read from
			// its typed properties.
			var directoryProductTreeViewData = viewData as DirectoryProductTreeViewData;
			if (directoryProductTreeViewData == null)
				throw new ArgumentException("view data must be of type DirectoryProductTreeViewData", nameof(viewData));

			if (subTreeRequest == null)
			{
				if (depth == 0)
					return;

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, directoryProductTreeViewData,
					subTreeRequest, depth, filters);
			}
			else
			{
				// A request marked DontRefresh stops the whole branch, child collections included.
				if (subTreeRequest.DontRefresh)
					return;

				if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, directoryProductTreeViewData,
						subTreeRequest, depth, filters);
			}

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
					viewTypeComposition);
				var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

				IEnumerable<ViewData> childViewDatas = null;
				// Only one of these role names can match a given composition, so at most one
				// collection supplies childViewDatas.
				if (viewTypeComposition.ChildRoleName == "FileProducts" && directoryProductTreeViewData.FileProducts != null)
					childViewDatas = directoryProductTreeViewData.FileProducts.Items;
				if (viewTypeComposition.ChildRoleName == "SubDirectoryProducts" &&
				    directoryProductTreeViewData.SubDirectoryProducts != null)
					childViewDatas = directoryProductTreeViewData.SubDirectoryProducts.Items;

				if (childViewDatas != null)
				{
					foreach (var childViewData in childViewDatas)
					{
						if (subTreeRequest == null)
							childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null,
								depth - 1, filters);
						else
						{
							SubTreeRequest childSubTreeRequest;
							// With a request, only children that have their own sub-request, keyed
							// by ViewDataId, are walked into; the rest are left untouched.
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
									childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}

			// Extension rows are passed the same request and the reduced depth.
			if (directoryProductTreeViewData.AdditionalChildRows != null)
			{
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
					directoryProductTreeViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Links a child query to its parent for three parent setups: a directory under a directory
		/// tree, and IPackage parents of the two product hierarchy view datas. The child's hidden
		/// OwnerID column becomes its context and is matched against the parent's entity
		/// identifier; for any other parent setup, thisQuery is left unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery,
			ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "DirectoryProduct" &&
			    viewTypeComposition.ParentViewType.FullyQualifiedName ==
			    "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
											typeof(long), "OwnerID") {IsHidden = true};

				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}

			else if (parentQuery.SourceTable.EntityName == "IPackage" &&
			         viewTypeComposition.ParentViewType.FullyQualifiedName ==
			         "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
			

				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
												typeof(long), "OwnerID") {IsHidden = true};

				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}

			else if (parentQuery.SourceTable.EntityName == "IPackage" &&
			    viewTypeComposition.ParentViewType.FullyQualifiedName ==
			    "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.OrganizationProductHierarchyViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
												typeof(long), "OwnerID") {IsHidden = true};

				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}

		}

		/// <summary>
		/// Directory view types support no extension context, so this call always throws.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery,
			ViewTypeExtension viewTypeExtension)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// These names identify the source entity and table for the base class.
		/// </summary>
		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";

		public override string SourceEntityTableName => "DirectoryProduct";

		/// <summary>
		/// Compositions under a directory tree whose parent query reads DirectoryProduct are lazy
		/// whatever their role name; all others load eagerly.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "DirectoryProduct" &&
			    viewTypeComposition.ParentViewType.FullyQualifiedName ==
			    "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// No join is provided for view type paths; callers get null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
			ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		/// <summary>
		/// No direct tree-grid query is provided here; callers get null.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData,
			IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// Selects the revision or current DirectoryProduct table and sets its identifier fields;
		/// only the revision table has a revision point field. The IElement base table alias gets
		/// the suffix "_IElement", so "d" becomes "d_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_DirectoryProduct(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "DirectoryProductRevision" : "DirectoryProduct",
				"DirectoryProduct", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "DirectoryProductRevisionID";
				queryTable.EntityIdentifierField = "DirectoryProductID";
				queryTable.RevisionPointIdentifierField = "DirectoryProductRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "DirectoryProductID";
				// On the current table the entity id and the row id are the same column.
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return queryTable;
		}

		/// <summary>
		/// Builds the IElement table that Name, TimeStamp and OwnerID are read from; the revision
		/// variant also tracks revision kind and deleted stubs.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias,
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
			// Both variants share the hierarchy path field that the hierarchical-id relationship
			// relies on, along with the stereotype field for user-defined properties.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return queryTable;
		}

		/// <summary>
		/// No composition of this service is treated as manual.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Only the SubDirectoryProducts composition of a directory tree is linked through the
		/// hierarchical id path; file products and the hierarchy parents use the plain OwnerID
		/// link.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "DirectoryProduct" &&
			    viewTypeComposition.ParentViewType.FullyQualifiedName ==
			    "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData" &&
			    viewTypeComposition.ChildRoleName == "SubDirectoryProducts")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// TimeStamp, like Name, is read from the IElement base table and is stored as a DateTime.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
			string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (DateTime),
				viewAttribute.Name, displayName, "TimeStamp") {BuiltInPropertyName = "TimeStamp"};

			property.IsBuiltInProperty = true;

			return property;
		}
	}
}
