/*
 * Maps organization rows from a tree query into OrganizationResourceDataViewData objects for a
 * tree grid, and describes the Organization source table with IElement as its base table, in plain
 * or revision form. QueryViewData runs the base SQL query and its subqueries, then hands the
 * result to CreateViewDatas. CreateViewDatas turns each result row into one view data and fills
 * the Users, ResourcePools and UserCalendars collections by passing the matching subquery results
 * to the child services. LoadSubTree later walks the same child collections and recurses into each
 * child's service with one less level of depth.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	using System;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Collections.Generic;
	using System.Collections;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;


	public class OrganizationResourceDataViewTreeGridService : TreeGridServiceBase
	{
		public override System.Type ViewDataType
		{
			get
			{
				return typeof(OrganizationResourceDataViewData);
			}
		}

		/// <summary>
		/// Delegates to GetQueryTable_Organization, so the returned table already has its IElement
		/// base table attached.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Organization(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
			}
		}

		public override string SourceEntityTableName
		{
			get
			{
				return "Organization";
			}
		}

		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			var attName = customizedViewAttribute == null ? viewAttribute.Name : customizedViewAttribute.DisplayName;
			throw new System.Exception("Invalid property name");
		}

		/// <summary>
		/// With a parent row, only the subquery rows linked to that parent are mapped; with a null
		/// parent, the base query rows are used. A null row set gives an empty list, not null.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var mappedViewDataInstances = new List<ViewData>();
			IEnumerable<Hashtable> rows;

			if (parentViewDataResultRow != null)
			{
				rows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			else
			{
				rows = GetBaseQueryResultRows(queryResult);
			}

			if (rows == null)
			{
				return mappedViewDataInstances;
			}

			foreach (var row in rows)
			{

				// QueryId comes from the customized view type when one is given and from the plain
				// view type otherwise. The entity id is built from the row at the query's context
				// revision point.
				var viewDataObject = new OrganizationResourceDataViewData()
				{
					QueryId = EntityService.GetEntityId(session, (customizedViewType ?? (object)viewType)),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
					AdditionalValues = queryResult.GetAdditionalColumnValues(row)
				};

				// Child collections are filled from the same row before the object is added, so
				// callers always receive fully composed view data.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewDataObject, row);
				viewDataObject.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

				mappedViewDataInstances.Add(viewDataObject);
			}

			return mappedViewDataInstances;
		}


		/// <summary>
		/// Only child view types that are tree query view types are handled, and each is matched to
		/// a collection by its role name. A role whose subquery result is null leaves that
		/// collection unassigned.
		/// </summary>
		void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationResourceDataViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

if (
(viewTypeComposition.ChildRoleName == "Users"))
				{
 					var subQueryResult = SubQueryResult(queryResult, subQueryKey);
					if ( subQueryResult != null)
					{
						// The child service is cast to its concrete type to reach
						// InternalCreateViewDatas; if the registry returned a different service
						// type, the cast throws InvalidCastException. The current row is passed as
						// the parent row, so the child service keeps only this organization's
						// rows.
						var value = ((OrganizationUserDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
						viewData.Users = new ViewDataCollection<OrganizationUserDataViewData>(value.Cast<OrganizationUserDataViewData>().ToList());
					}
				}
				else if (
(viewTypeComposition.ChildRoleName == "ResourcePools"))
				{
 					var subQueryResult = SubQueryResult(queryResult, subQueryKey);
					if ( subQueryResult != null)
					{
						var value = ((OrganizationResourcePoolDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
						viewData.ResourcePools = new ViewDataCollection<OrganizationResourcePoolDataViewData>(value.Cast<OrganizationResourcePoolDataViewData>().ToList());
					}
				}
				else if (
(viewTypeComposition.ChildRoleName == "UserCalendars"))
				{
 					var subQueryResult = SubQueryResult(queryResult, subQueryKey);
					if ( subQueryResult != null)
					{
						var value = ((UserCalendarViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
						viewData.UserCalendars = new ViewDataCollection<UserCalendarViewData>(value.Cast<UserCalendarViewData>().ToList());
					}
				}
				}
			 }

			// Runs after the loop on every call, so ProjectCalendars is always an empty
			// collection, and LoadSubTree finds no project calendar children to recurse into.
			viewData.ProjectCalendars = new ViewDataCollection<ProjectCalendarViewData>();
		}

		/// <summary>
		/// The order matters: the base query must run before the subqueries, and both must run
		/// before mapping, because CreateViewDatas reads subquery results from the same
		/// TreeQuerySqlService result. The null parent row makes the top level map the base query
		/// rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}


		/// <summary>
		/// Resets AdditionalChildRows to an empty lazy collection and marks the lazy children as
		/// loaded, so later requests see the node as complete.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationResourceDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}
		/// <summary>
		/// Passing view data of any other type throws ArgumentException before anything is loaded.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var viewDataObject = viewData as OrganizationResourceDataViewData ;
			if(viewDataObject == null)
				throw new ArgumentException("view data must be of type OrganizationResourceDataViewData", nameof(viewData));

			// With a request, DontRefresh stops at once and the depth is not checked. Without a
			// request, depth alone decides how far the load goes.
			if (subTreeRequest != null)
			{
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataObject, subTreeRequest, depth, filters);
				}
			}
			else
			{
				// Depth 0 ends the recursion without a request. For example, depth 2 loads this
				// node, calls each child with 1, and those children call their own children with
				// 0, which return here.
				if (depth == 0)
				{
					return;
				}
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataObject, subTreeRequest, depth, filters);
			}
			// Child view data is taken from the collections already filled by
			// CreateChildViewDatasForViewCompositions; no new query is run here.
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

						var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
				var childViewDataList = new List<ViewData>();
if (viewTypeComposition.ChildRoleName == "Users" && viewDataObject.Users != null) childViewDataList.AddRange(viewDataObject.Users.Items);
if (viewTypeComposition.ChildRoleName == "ResourcePools" && viewDataObject.ResourcePools != null) childViewDataList.AddRange(viewDataObject.ResourcePools.Items);
if (viewTypeComposition.ChildRoleName == "ProjectCalendars" && viewDataObject.ProjectCalendars != null) childViewDataList.AddRange(viewDataObject.ProjectCalendars.Items);
if (viewTypeComposition.ChildRoleName == "UserCalendars" && viewDataObject.UserCalendars != null) childViewDataList.AddRange(viewDataObject.UserCalendars.Items);
if (childViewDataList != null)
{
						foreach (var childViewData in childViewDataList)
						{
							// Without a request, every child is loaded. With a request, only
							// children whose ViewDataId has a sub-request are loaded, and each
							// receives that sub-request.
							if (subTreeRequest == null  )
							{
								treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubTreeRequest))
							{
								treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
							}
						}
}
					}
				}
			// View type extensions are loaded one level deeper, using the same depth - 1 as the
			// composition children.
			if (viewDataObject.AdditionalChildRows != null)
			{
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataObject.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		public override void SetQueryContextForViewTypeComposition( TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		public override void SetQueryContextForViewTypeExtension( TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returning false means no child composition of this view type is treated as lazily
		/// loaded.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// The flag picks the physical table, OrganizationRevision or Organization, while the
		/// logical name stays Organization. The base table alias adds a suffix, so alias "o" gives
		/// "o_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
		{
			var qt = new TreeQueryTable(getRevisionTable ? "OrganizationRevision" : "Organization", "Organization", tableAlias, getRevisionTable);

			// Revision rows have their own row id, separate from the organization id they belong
			// to, plus a revision point field used to choose the revision.
			if(getRevisionTable)
			{
				qt.TableIdentifierField = "OrganizationRevisionID";
				qt.EntityIdentifierField = "OrganizationID";
				qt.RevisionPointIdentifierField = "OrganizationRevisionPointID";

				qt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
				qt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				// In the plain table the row id and the entity id are the same column.
				qt.TableIdentifierField = "OrganizationID";
				qt.EntityIdentifierField = qt.TableIdentifierField;

				qt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
				qt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			// Linking IElement as the base table lets queries reach the common element columns,
			// such as version and hierarchy path, through the organization table.
			qt.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
			return qt;
		}

		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var qt = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

			// Only the revision form sets revision kind and deleted stub fields; the version field
			// is set in both forms.
			if(getRevisionTable)
			{
				qt.TableIdentifierField = "IElementRevisionID";
				qt.EntityIdentifierField = "IElementID";
				qt.RevisionPointIdentifierField = "IElementRevisionPointID";
				qt.RevisionKindField = "RevisionKind";
				qt.DeletedRevisionStubField = "DeletedRevisionStub";

				qt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				qt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				qt.VersionField = "Version";
			}
			else
			{
				qt.TableIdentifierField = "IElementID";
				qt.EntityIdentifierField = qt.TableIdentifierField;

				qt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				qt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				qt.VersionField = "Version";
			}
			// The hierarchy path and the stereotype-based user-defined properties are set for both
			// the plain and the revision table.
			qt.HierarchyIdPathField = "HierarchicalOwnerId";
qt.IsElementUserdefinedPropertiesOwner = true;
qt.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return qt;
		}


		/// <summary>
		/// Returning false marks no composition as manual, so the manual subquery step run by
		/// QueryViewData has nothing to do.
		/// </summary>
		public override bool IsManualViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
		}

	}
}
