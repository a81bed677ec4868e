/*
 * Builds the tree-grid query for a product hierarchy view and turns its SQL results into
 * ProductHierarchyViewData objects. The root rows come from the IPackage table, chained to its
 * IElement base table. QueryTreeGrid is the entry point: it gets the view type from a
 * CustomizedViewType context entity and builds a TreeQuery limited to one context element id. It
 * then calls QueryViewData, which runs the base query, then the sub-queries, then the manual
 * composition sub-queries, before CreateViewDatas maps the rows. Child compositions with the role
 * DirectoryProducts go to DirectoryProductTreeViewTreeGridService, both when view data is created
 * and in LoadSubTree, which passes depth minus one to each child. The only view attribute accepted
 * is StereoTypeHierarchy, which becomes a built-in string property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{

	#region Tree query methods

	public partial class ProductHierarchyViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// CreateViewDatas creates instances of exactly this class, so the two must stay in step.
		/// </summary>
		public override Type ViewDataType
		{
			get { return typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData); }
		}

		/// <summary>
		/// Hands off to GetQueryTable_IPackage, so the source table and its IElement base table are
		/// built in one place; getRevisionTable selects the revision tables instead.
		/// </summary>
		public override TreeQueryTable GetSourceTable(String aliasName, Boolean getRevisionTable)
		{
			return GetQueryTable_IPackage(aliasName, getRevisionTable);
		}

		/// <summary>
		/// Matches the EntityTypeId that GetQueryTable_IPackage sets on the non-revision table.
		/// </summary>
		public override String SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
		}

		/// <summary>
		/// Matches the plain table name GetQueryTable_IPackage uses when getRevisionTable is false.
		/// </summary>
		public override String SourceEntityTableName
		{
			get { return "IPackage"; }
		}
	}

	#endregion

	#region Query join methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// Returns null for every view type path, so this service builds no join of its own for
		/// such paths.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, String viewTypeNavigationPath)
		{
            return null;
		}
	}

	#endregion

	#region Property methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// Takes the display name from the customized attribute when there is one, else from the
		/// view attribute's name. Only the name StereoTypeHierarchy, compared ordinally and so
		/// case-sensitively, yields a property; any other attribute throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			System.String displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (String.CompareOrdinal(viewAttribute.Name,"StereoTypeHierarchy") == 0) return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);

			throw new Exception("Invalid property name");
		}
	}

	#endregion

	#region View data methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// With no parent row, the base query rows are mapped, giving the top level. With a parent
		/// row, only the sub-query rows tied to that row under queryKey are mapped. Null rows give
		/// an empty list. Each row gets the same QueryId and Name, plus its own GridColumns
		/// collection built from the shared query's columns.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> resultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult) : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			if (resultRows == null) return viewDatas;
			foreach (Hashtable sqlResultRow in resultRows)
			{
				var viewData = new Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData();
				// Uses the entity id of the customized view type when one is given, else that of
				// the plain view type.
				viewData.QueryId = EntityService.GetEntityId(session, (Object)customizedViewType ?? viewType);
				viewData.Name = customizedViewType != null ? customizedViewType.Name : String.Empty; ;
				viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(base.GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);
				// The current result row is passed on so that child sub-query rows are matched to
				// this parent only.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);
				viewDatas.Add(viewData);
			}
			// Runs as a second pass, after every row is built, so settings are computed from each
			// view data's finished grid columns.
			foreach (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData viewData in viewDatas)
			{
				viewData.Settings = base.GetSettings(session, customizedViewType, viewData.GridColumns.Items);
				
				if (customizedViewType != null)
				{
					// Depends only on customizedViewType, so every row gets the same hierarchy;
					// without a customized view type it is left unset.
					viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
				}
			}

			return viewDatas;
		}

		/// <summary>
		/// Skips child compositions whose view type is not a tree-query view type. Only the
		/// DirectoryProducts role fills anything, and only when a sub-query result exists for the
		/// composition's query key.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType customizedChildViewType = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				var childQueryKey = base.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				if (viewTypeComposition.ChildRoleName == "DirectoryProducts")
				{
					TreeQuerySqlResult childSubQueryResult = base.SubQueryResult(queryResult, childQueryKey);
					if (childSubQueryResult != null)
					{
						// The cast throws InvalidCastException if the service registered for the
						// child view type is not a DirectoryProductTreeViewTreeGridService. The
						// parent's result row narrows the child rows to this product hierarchy
						// entry.
						List<ViewData> items = ((DirectoryProductTreeViewTreeGridService)this.GetTreeGridQueryService(
							session,
							viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
							session,
							childViewType,
							customizedChildViewType,
							childQueryKey,
							childSubQueryResult,
							viewDataSqlResultRow);
						// Cast throws if any returned item is not a DirectoryProductTreeViewData.
						viewData.DirectoryProducts = new ViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData>(items.Cast<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData>().ToList());
					}
						
				}
			}
		}
	}

	#endregion

	#region Query methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// The order matters: sub-queries use the base query's result, and CreateViewDatas gets a
		/// null parent row so it maps the top-level rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var sqlService = new TreeQuerySqlService(session, query);
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}

		/// <summary>
		/// Ends by marking the view data's lazy children as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{

			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Cases: with no request, depth 0 stops at once; otherwise lazy children are marked loaded
		/// and every DirectoryProducts child recurses. With a request, DontRefresh stops;
		/// AreLazyChildrenLoaded triggers the marking; a child recurses only when the request holds
		/// a sub-request for its ViewDataId. Example: depth 2 passes 1 to each child, and a child
		/// at 1 passes 0 to its own children.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{

			var areaViewData = viewData as Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ProductHierarchyViewData;
			// Only ProductHierarchyViewData is accepted, because only it carries
			// DirectoryProducts.
			if (areaViewData == null)
				throw new ArgumentException("view data must be of type ProductHierarchyViewData", "viewData");

			if (subTreeRequest == null)
			{
				if (depth == 0) return;
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, areaViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh) return;
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, areaViewData, subTreeRequest, depth, filters);
				}
			}

			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType customizedChildViewType = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				// The child service is resolved per composition, before checking whether there are
				// any children to load.
				TreeGridServiceBase treeGridServiceBase = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

				IEnumerable<ViewData> childViewDatas = null;
				if (viewTypeComposition.ChildRoleName == "DirectoryProducts" && areaViewData.DirectoryProducts != null)
				{
					childViewDatas = areaViewData.DirectoryProducts.Items;
				}
				
				if (childViewDatas != null)
				{
					foreach (ViewData childViewData in childViewDatas)
					{
						if (subTreeRequest == null)
						{
							treeGridServiceBase.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest childSubTreeRequest;
							// Children without a matching sub-request are left untouched.
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								treeGridServiceBase.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}
		}
	}

	#endregion

	#region Query context methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// Sets no query context for child compositions.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{

		}

		/// <summary>
		/// View type extensions are rejected outright for this view.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
            throw new NotSupportedException();
		}
	}

	#endregion

	#region Lazy load methods

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// Reports every composition as not lazy-loaded.
		/// </summary>
		public override Boolean IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
	}

	#endregion

	#region GetViewData

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// contextEntity must be a CustomizedViewType. Only the first view data is returned, or
		/// null when the query yields none.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
				throw new ArgumentNullException("contextEntity");

			ViewType viewType;
			CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
			viewType = customizedViewType.GetViewType(session);
			if (customizedViewType == null)
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");

			// The revision point is resolved from the id and passed into the query, so rows are
			// read as of that point.
			RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
			TreeQuery treeQuery = this.CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

			// Falls back to the customized view type's package when no context element is set.
			// With neither, the thrown message carries a resource key and the view name in the
			// _MESSAGE_|key|argument form.
			var contextElement = customizedViewType.ContextElement ?? customizedViewType.GetPackage(session);
			if (contextElement == null)
				throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
			// A single identifier, the context element's id as a string, so the base query is
			// anchored at that one element.
			var identifiers = new List<String> { contextElement.Id.ToString() };
			TreeQueryContext treeQueryContext = new TreeQueryContext{
				ElementIdentifiers = identifiers,
			IgnoreWhereCondition = this.IgnoreWhereCondition
			};
			return this.QueryViewData(session, treeQuery, treeQueryContext, viewType, customizedViewType).FirstOrDefault();
		}
	}

	#endregion

	#region GetEntities

	public partial class ProductHierarchyViewTreeGridService
	{
		/// <summary>
		/// Revision mode uses IPackageRevision, with separate row, entity and revision point id
		/// fields. Plain mode uses IPackage, where the row id and the entity id are the same field.
		/// </summary>
		public TreeQueryTable GetQueryTable_IPackage(String tableAlias, Boolean getRevisionTable)
		{
			TreeQueryTable entityTable = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				entityTable.TableIdentifierField = "IPackageRevisionID";
				entityTable.EntityIdentifierField = "IPackageID";
				entityTable.RevisionPointIdentifierField = "IPackageRevisionPointID";
				entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
				entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				entityTable.TableIdentifierField = "IPackageID";
				entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
				entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
				entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// Chains the IElement base table under a derived alias. Example: alias "p" gives the
			// base alias "p_IElement".
			entityTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return entityTable;
		}

		/// <summary>
		/// Both modes share the Version field. Only revision mode adds the revision kind and
		/// deleted-stub fields.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(String tableAlias, Boolean getRevisionTable)
		{
			TreeQueryTable entityTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				entityTable.TableIdentifierField = "IElementRevisionID";
				entityTable.EntityIdentifierField = "IElementID";
				entityTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				entityTable.RevisionKindField = "RevisionKind";
				entityTable.DeletedRevisionStubField = "DeletedRevisionStub";
				entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				entityTable.VersionField = "Version";
			}
			else
			{
				entityTable.TableIdentifierField = "IElementID";
				entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
				entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				entityTable.VersionField = "Version";
			}
			// Set in both modes: the hierarchy path field, and the stereotype field used to own
			// user-defined element properties.
			entityTable.HierarchyIdPathField = "HierarchicalOwnerId";
			entityTable.IsElementUserdefinedPropertiesOwner = true;
			entityTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return entityTable;
		}
	}

	#endregion

	#region IManualTreeGridService

	public partial class ProductHierarchyViewTreeGridService
	{

		/// <summary>
		/// No composition is treated as manual.
		/// </summary>
		public override Boolean IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// No composition relationship is resolved through the hierarchical id.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
	}

	#endregion

	#region Other methods

	public partial class ProductHierarchyViewTreeGridService
    {
		/// <summary>
		/// Creates a String-typed custom property marked built-in as StereoTypeHierarchy. This
		/// matches the value CreateViewDatas sets from the customized view type's stereotype rather
		/// than from a result row.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
		{
			var columnsProperty = new TreeQueryCustomProperty(attributeTable, typeof(String), viewAttribute.Name, displayName);
			columnsProperty.BuiltInPropertyName = "StereoTypeHierarchy";
			columnsProperty.IsBuiltInProperty = true;

			return columnsProperty;
		}
	}

	#endregion

}
