/*
 * Builds organization user rows from USER query results and fills each row's ProjectUsers and
 * UserCalendar children. QueryViewData runs the base query, the SQL sub queries and the manual
 * composition sub queries, then hands the combined result to CreateViewDatas. CreateViewDatas
 * walks either the base rows or one parent's sub-query rows. For each row it takes ProjectUsers
 * from the matching sub-query result and UserCalendar from a separate calendar query keyed on the
 * row's id. LoadSubTree later walks these already-built children recursively, one depth level at a
 * time. SetQueryContextForViewTypeComposition ties the user query to a parent organization row.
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
using Filter = Ixtevo.RiaFramework.RiaFilter.Filter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// TreeGridService for View type "OrganizationUserDataViewData": the users of an organization
	/// (USER rows owned by it), each with its project users and, through the manual UserCalendar
	/// composition, its own calendar row.
	/// </summary>
	public class OrganizationUserDataViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Type of the rows CreateViewDatas produces; LoadSubTree rejects view data of any other
		/// type.
		/// </summary>
		public override System.Type ViewDataType => typeof(OrganizationUserDataViewData);

		/// <summary>
		/// The user table is the one the user calendar service reads.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) => new UserCalendarViewTreeGridService().GetQueryTable_User(aliasName, getRevisionTable);

		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.User";

		public override string SourceEntityTableName => "USER";

		/// <summary>
		/// No navigation path of this view type is joined, so every view type path gets a null join
		/// from this service.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) => null;

		/// <summary>
		/// The view data has no built-in columns, so no attribute of its own is supported.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			throw new System.Exception("Invalid property name");
		}

		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var result = new List<ViewData>();
			// A null parent row means top-level rows from the base query; otherwise only the
			// sub-query rows that belong to that parent row under queryKey are taken.
			IEnumerable<Hashtable> resultRows = parentViewDataResultRow == null
				? GetBaseQueryResultRows(queryResult)
				: GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			// A query with no rows gives an empty list, never null.
			if (resultRows == null)
			{
				return result;
			}

			foreach (Hashtable row in resultRows)
			{
				// QueryId comes from the customized view type when there is one and from the plain
				// view type otherwise; EntityId is built from the row at the query's context
				// revision point, and the calendar lookup later reads the original id back from
				// it.
				var viewData = new OrganizationUserDataViewData
				{
					QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
					AdditionalValues = queryResult.GetAdditionalColumnValues(row)
				};
				// EntityId is already set by the initializer, which the UserCalendar branch needs
				// because it queries by GetOriginalId(viewData.EntityId).
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
				// Extension rows start as an empty lazy collection (count 0); LoadSubTree passes
				// its items on to LoadSubTreeForViewTypeExtensions.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				result.Add(viewData);
			}

			return result;
		}

		/// <summary>
		/// Fills ProjectUsers and UserCalendar for one user row; compositions whose child view type
		/// is not a tree query view type, and any other role name, are skipped.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationUserDataViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;
				if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
				string queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
				if (viewComposition.ChildRoleName == "ProjectUsers")
				{
					// When the sub queries produced no result for this key, ProjectUsers stays
					// null and LoadSubTree skips that role.
					TreeQuerySqlResult childSqlResult = SubQueryResult(queryResult, queryKey);
					if (childSqlResult != null)
					{
						// The cast requires the ProjectUsers composition to be served by
						// OrganizationUserProjectUserDataViewTreeGridService; any other service
						// type throws InvalidCastException here.
						var treeGridQueryService = (OrganizationUserProjectUserDataViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType);
						// Passing the current row as the parent row restricts the child rows to
						// this user's own project users.
						List<ViewData> childViewDatas = treeGridQueryService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, childSqlResult, viewDataSqlResultRow);
						viewData.ProjectUsers = new ViewDataCollection<OrganizationUserProjectUserDataViewData>(childViewDatas.Cast<OrganizationUserProjectUserDataViewData>().ToList());
					}
				}
				else if (viewComposition.ChildRoleName == "UserCalendar")
				{
					// The calendar composition is manual (no sub query): the calendar row is the
					// same user, read by the calendar service at the row's revision point.
					var calendarService = (UserCalendarViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType);
					// A new calendar query is built for every user row, with depth 0 and no
					// filters, so each row runs one calendar query of its own.
					TreeQuery calendarQuery = calendarService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, queryResult.TreeQuery.ContextRevisionPoint, 0, null);
					// ElementIdentifiers narrows the calendar query to this one user id;
					// IgnoreWhereCondition is passed through unchanged from this service.
					var calendarContext = new TreeQueryContext { ElementIdentifiers = new List<string> { GetOriginalId(viewData.EntityId) }, IgnoreWhereCondition = IgnoreWhereCondition };
					// Only the first calendar row is kept; if the query yields none, UserCalendar
					// stays null and LoadSubTree skips it.
					viewData.UserCalendar = calendarService.QueryViewData(session, calendarQuery, calendarContext, childViewType, customizedChildViewType).OfType<UserCalendarViewData>().FirstOrDefault();
				}
			}
		}

		/// <summary>
		/// The order matters: the base query must run before the sub queries, whose rows are
		/// matched to base rows, and all results must be in queryService.Result before view datas
		/// are built with no parent row.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService queryService = new TreeQuerySqlService(session, query);
			queryService.ExecuteSqlBaseQuery(queryContext);
			queryService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}

		/// <summary>
		/// Users have no lazy child collections of their own, so loading them only resets the
		/// extension rows to empty and marks the row as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(OrganizationUserDataViewData viewData)
		{
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest,
			int depth, IEnumerable<Filter> filters)
		{
			// Depth counts the levels still to load; every call to a child or extension passes
			// depth - 1.
			var typedViewData = viewData as OrganizationUserDataViewData;
			if (typedViewData == null)
			{
				throw new System.ArgumentException("view data must be of type OrganizationUserDataViewData", nameof(viewData));
			}

			// Without a request, depth 0 ends the walk, and otherwise the lazy collections are
			// reset. With a request, DontRefresh ends it, and the reset happens only when the
			// request marks lazy children as loaded.
			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}
				LoadViewDataForLazyChildCollections(typedViewData);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
				{
					return;
				}
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(typedViewData);
				}
			}

			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;
				if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				IEnumerable<ViewData> childViewDatas = null;
				// Children come only from what CreateViewDatas already built; nothing is queried
				// here, and a null collection skips the role.
				if (viewComposition.ChildRoleName == "ProjectUsers" && typedViewData.ProjectUsers != null)
				{
					childViewDatas = typedViewData.ProjectUsers.Items;
				}
				else if (viewComposition.ChildRoleName == "UserCalendar" && typedViewData.UserCalendar != null)
				{
					childViewDatas = new List<ViewData> { typedViewData.UserCalendar };
				}
				if (childViewDatas == null)
				{
					continue;
				}

				CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
				TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);
				foreach (ViewData childRow in childViewDatas)
				{
					// Without a request every child is descended into; with one, only the children
					// the request names by ViewDataId, each with its own sub request.
					if (subTreeRequest == null)
					{
						treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, null, depth - 1, filters);
						continue;
					}

					SubTreeRequest childSubTreeRequest;
					if (subTreeRequest.TryGetSubTreeSubRequest(childRow.ViewDataId, out childSubTreeRequest))
					{
						treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, childSubTreeRequest, depth - 1, filters);
					}
				}
			}

			// Extension rows are walked with the same request and one level less depth.
			if (typedViewData.AdditionalChildRows != null)
			{
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			// Under an organization resource row the users are those the organization owns: the
			// hidden OwnerID of the user's IElement base is matched against the organization id.
			if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(OrganizationResourceDataViewData).FullName)
			{
				// For any other parent nothing is set, so this method does not tie the user query
				// to a parent row.
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}

		/// <summary>
		/// Compositions under this view are never lazy and never manual, and none use hierarchical
		/// ids.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) => false;

		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) => false;

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) => false;

		/// <summary>
		/// Returns null, so this service yields no tree grid row from a context entity.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}
	}
}
