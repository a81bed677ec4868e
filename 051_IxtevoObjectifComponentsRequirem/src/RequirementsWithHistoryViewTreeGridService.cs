/*
 * Serves a tree grid of RequirementsWithHistoryViewData rooted at IPackage tables. QueryTreeGrid
 * resolves the customized view type and its context element into a TreeQuery. QueryViewData then
 * runs the base query, the subqueries and the manual composition subqueries before CreateViewDatas
 * turns each result row into one view data. For each row, the child composition with role
 * "Package" is handed to RequirementsWithHistoryPackageViewTreeGridService, and its first result
 * is stored on viewData.Package. LoadSubTree later walks that same Package node recursively,
 * lowering the depth by one per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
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
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	public partial class RequirementsWithHistoryViewTreeGridService : TreeGridServiceBase
	{
		public override Type ViewDataType { get { return typeof(RequirementsWithHistoryViewData); } }

		/// <summary>
		/// The source table is the IPackage/IElement chain built in the query partial, and the
		/// alias is passed through unchanged.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_IPackage(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; } }

		public override string SourceEntityTableName { get { return "IPackage"; } }

		/// <summary>
		/// Returns no join for any view type path.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		/// <summary>
		/// The display name comes from the customized attribute when there is one, otherwise from
		/// the attribute name. Only "StereoTypeHierarchy" and "WorkloadUnit" are accepted; any
		/// other name throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "WorkloadUnit")
			{
				return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
			}

			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// A null parent row means top-level rows from the base query. Otherwise the rows come from
		/// the subquery stored under queryKey that belong to that parent row. If no rows are found,
		/// an empty list is returned.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> queryResultViewDatas = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			if (parentViewDataResultRow == null)
			{
				queryResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			if (queryResultRows == null)
			{
				return queryResultViewDatas;
			}

			foreach (var viewDataSqlResultRow in queryResultRows)
			{
				RequirementsWithHistoryViewData viewData = new RequirementsWithHistoryViewData();
				// QueryId is the entity id of the customized view type when there is one,
				// otherwise the id of the plain view type.
				viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
				viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
				// Each view data gets its own column collection built from the tree query's grid
				// columns.
				viewData.GridColumns = new ViewDataCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is built from the source table's columns in this row, in the
				// query's context revision point.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
				// The Package child is attached before the view data is added to the list.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

				queryResultViewDatas.Add(viewData);
			}

			// A second pass runs after all rows are built. Only RequirementsWithHistoryViewData
			// items are ever added above, so every item is visited.
			foreach (RequirementsWithHistoryViewData viewData in queryResultViewDatas.OfType<RequirementsWithHistoryViewData>())
			{
				viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);
				if (customizedViewType != null)
				{
					// StereoTypeHierarchy is filled only when a customized view type exists;
					// otherwise it keeps its default.
					viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
				}

				// Without a customized view type, the workload unit falls back to ManHours.
				viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManHours;
			}


			return queryResultViewDatas;
		}

		/// <summary>
		/// Visits each child composition and skips child view types that are not tree-query view
		/// types. Only the "Package" role is filled in. When no subquery result exists under the
		/// computed key, Package stays unset. The service returned for the child view type is cast
		/// to RequirementsWithHistoryPackageViewTreeGridService, so a service of any other type
		/// throws InvalidCastException.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
															 TreeQuerySqlResult queryResult, RequirementsWithHistoryViewData viewData,
															 Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var subViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(subViewType))
					continue;
				var subCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
				if (viewTypeComposition.ChildRoleName == "Package")
				{
					var subQueryResult = SubQueryResult(queryResult, subQueryKey);
					if (subQueryResult != null)
					{
						var subQueryResults = ((RequirementsWithHistoryPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, subViewType, subCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
						// Takes the first package view data for this row, or null when the
						// subquery yields none for it.
						viewData.Package = subQueryResults.Cast<RequirementsWithHistoryPackageViewData>().ToList().FirstOrDefault();
					}
				}
			}
		}

		/// <summary>
		/// The three query steps run in order on one TreeQuerySqlService, whose Result holds the
		/// base rows and the keyed subquery rows. CreateViewDatas then reads that Result with a
		/// null parent row, so it starts from the base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{

			TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key,
				treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Called from LoadSubTree with no request and a depth above zero, or when the request has
		/// AreLazyChildrenLoaded set.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithHistoryViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Throws unless viewData is a RequirementsWithHistoryViewData. With no request, depth 0
		/// stops at once. Otherwise it recurses into Package with depth - 1 and a null request, so
		/// depth 2 loads this node and one Package level. With a request, DontRefresh stops it.
		/// Recursion into Package then happens only when the request holds a sub-request for the
		/// Package's ViewDataId.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
										 SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var requirementsViewData = viewData as RequirementsWithHistoryViewData;
			if (requirementsViewData == null)
				throw new ArgumentException("view data must be of type RequirementsWithHistoryViewData", "viewData");

			if (subTreeRequest == null)//all nodes are collapsed, get at least the first level
			{
				if (depth == 0)
					return;

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
					return;

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsViewData, subTreeRequest, depth, filters);
				}
			}

			//load nodes for viewtypecompositions
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType subViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(subViewType))
					continue;

				CustomizedViewType subCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				TreeGridServiceBase subTreeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

				IEnumerable<ViewData> subViewDatas = null;
				// Only the "Package" role produces child view data. Any other composition leaves
				// subViewDatas null and is skipped.
				if (viewTypeComposition.ChildRoleName == "Package")
				{
					if (requirementsViewData.Package != null)
					{
						subViewDatas = new List<ViewData>
						{
							requirementsViewData.Package
                        };
					}
				}

				if (subViewDatas != null)
				{
					foreach (var loadSubViewData in subViewDatas)
					{
						// Each level passes depth - 1, so a call with depth 3 loads the Package
						// with depth 2.
						if (subTreeRequest == null)
							subTreeGridQueryService.LoadSubTree(session, subCustomizedViewType, subViewType, loadSubViewData, null, depth - 1, filters);
						else
						{
							SubTreeRequest subSubTreeRequest;
							// When there is no sub-request for this child id, the child is left
							// unloaded.
							if (subTreeRequest.TryGetSubTreeSubRequest(loadSubViewData.ViewDataId, out subSubTreeRequest))
							{
								subTreeGridQueryService.LoadSubTree(session, subCustomizedViewType, subViewType, loadSubViewData, subSubTreeRequest,
									depth - 1, filters);
							}
						}
					}
				}


			}
		}

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// View type extensions are not supported by this service and always throw.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returning false from this method and the next two means compositions are neither lazy
		/// nor manual, and do not relate entities through a hierarchical id.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
														   ViewType parentViewType,
														   ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
																	 ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// contextEntity must be a CustomizedViewType. The revision point is looked up from
		/// revisionPointId and passed into CreateQuery together with the root query key of the view
		/// type.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				throw new ArgumentNullException("contextEntity");
			}


			ViewType viewType;
			CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;

			viewType = customizedViewType.GetViewType(session);
			if (customizedViewType == null)
			{
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
			}

			RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
			TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint,
				0, filter);

			// Falls back to the package of the customized view type when no context element is
			// set. If both are missing, it throws a message key carrying the view type name.
			IElement contextElement = customizedViewType.ContextElement;
			if (contextElement == null)
			{
				contextElement = customizedViewType.GetPackage(session);
			}
			if (contextElement == null)
			{
				throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}",
					customizedViewType.Name));
			}

			// The base query is limited to the single context element, passed by its id as a
			// string.
			var elementIdentifiers = new List<string> { contextElement.Id.ToString() };

			TreeQueryContext context = new TreeQueryContext
			{
				ElementIdentifiers = elementIdentifiers,
				IgnoreWhereCondition = IgnoreWhereCondition
			};

			// Returns the first view data, or null when the base query finds no row.
			return QueryViewData(session, query, context, viewType, customizedViewType).FirstOrDefault();
		}
    }
}
