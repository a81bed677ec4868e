/*
 * Builds the tree-grid rows for users in a resource assignment view. The code describes the user
 * table, with its IElement base table and its joins to stereotype and database-user tables, maps
 * each requested view attribute to a query property, and turns SQL result rows into
 * UserResourceAssignmentUserTreeViewData objects. QueryViewData runs the base query and the
 * subqueries, then CreateViewDatas builds each user row, has the project-user service build its
 * child rows, fills stereotype hierarchies and finally attaches per-day workloads. LoadSubTree
 * later walks the same compositions to load deeper levels on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices {

#pragma warning restore 436
public class UserResourceAssignmentUserTreeViewTreeGridService : TreeGridServiceBase {
	internal const bool GetResourceActivityAssignedOnly = false;
	/// <summary>
	/// The tree query engine creates rows of this type for this service; CreateViewDatas builds
	/// exactly this class.
	/// </summary>
	public override Type ViewDataType {
		get {
			return typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserResourceAssignmentUserTreeViewData);
		}
	}
	/// <summary>
	/// The revision flag picks the UserRevision table instead of USER; the alias is passed through
	/// unchanged.
	/// </summary>
	public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable){
		return GetQueryTable_User(aliasName, getRevisionTable); 
	}
	public override string SourceEntityFullName {
		get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.User"; }
	}
	/// <summary>
	/// The table name "USER" is also the EntityName that CreateQueryJoinForViewTypePath checks
	/// before adding the database-user join.
	/// </summary>
	public override string SourceEntityTableName {
		get { return "USER"; }
	}
	/// <summary>
	/// Only two navigations get a built-in join. StereoType joins the parent's IElement base column
	/// StereoTypeID to IStereoTypeID. DatabaseUser joins USER.DatabaseUserID to the DatabaseUser
	/// table. Each joined table gets a fresh alias and uses the parent's revision mode. Any other
	/// path returns null.
	/// </summary>
	public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
		if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType") {
			return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
		}
		if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser") {
			return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID") { IsBuiltIn = true };
		}
		return null;
	}
	public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute){
		// A customized attribute's display name wins over the attribute's own name; the attribute
		// name alone still selects which builder runs.
		var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
		if (viewAttribute.Name == "StereoType Name") {
			return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
		}
		if (viewAttribute.Name == "StereoType Id") {
			return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
		}
		if (viewAttribute.Name == "StereoTypeHierarchy") {
			return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
		}
		if (viewAttribute.Name == "Name") {
			return CreateNameProperty(attributeTable, viewAttribute, displayName);
		}
		if (viewAttribute.Name == "DatabaseUser Id") {
			return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, displayName);
		}
		if (viewAttribute.Name == "TimeStamp") {
			return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
		}
		// Every attribute name outside the six handled above ends here, so a new attribute needs
		// its own branch.
		throw new Exception("Invalid property name");
	}
	public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow) {
		var resultViewDatas = new List<ViewData>();
		IEnumerable<Hashtable> queryResultRows;
		// With no parent row these are the top-level rows; with a parent row only the subquery
		// rows that belong to that parent are taken.
		if (parentViewDataResultRow == null)
			queryResultRows = GetBaseQueryResultRows(queryResult);
		else
			queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
		// A missing result yields an empty list, so the stereotype and workload steps below never
		// run for it.
		if (queryResultRows == null)
			return resultViewDatas;
		foreach (Hashtable result in queryResultRows) {
			var viewData = new UserResourceAssignmentUserTreeViewData();
		 	// The query id is taken from the customized view type when one is given, otherwise
		 	// from the plain view type.
		 	viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
			viewData.DataServiceKind = DataServiceKind.TreeQueryService;
			viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, result, queryResult.TreeQuery.ContextRevisionPoint);
			// Built-in values are looked up through the alias map keyed by BuiltInPropertyName, so
			// those names must match the ones set in the Create...Property methods. The direct
			// casts, including the DateTime cast for TimeStamp below, need the column to hold that
			// exact type.
			viewData.StereoTypeName = (string)result[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
			viewData.StereoTypeId = queryResult.GetResultEntityId(result, "StereoTypeId", "IStereoType");
			viewData.Name = (string)result[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
			viewData.DatabaseUserId = queryResult.GetResultEntityId(result, "DatabaseUserId", "DatabaseUser");
			viewData.TimeStamp = (DateTime)result[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
			viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(result);
			// Child project-user rows must exist before the workload step, because
			// CalculateResourceWorkloads reads ProjectUsers and their ActivityResources.
			CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, result);
			// Rows start with an empty lazy collection of extra child rows; LoadSubTree only
			// descends into these when the collection is not null.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			resultViewDatas.Add(viewData);
		}
		// The stereotype hierarchy is filled in one call for all rows, reading StereoTypeId and
		// writing StereoTypeHierarchy, after every row has its id.
		var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
		stereoTypeSqlService.SetStereotypeHierarchy(resultViewDatas, "StereoTypeId", "StereoTypeHierarchy");
		var userViewDatas = resultViewDatas.OfType<UserResourceAssignmentUserTreeViewData>();
		// Workloads are computed once for the whole batch rather than per row.
		CalculateResourceWorkloads(session, userViewDatas);
		return resultViewDatas;
	}
	/// <summary>
	/// Finds one date range that covers every user in the batch, asks the calculation service for
	/// daily workloads over that range, then copies the results onto the rows. An empty batch
	/// returns before any entity is loaded.
	/// </summary>
	private void CalculateResourceWorkloads(RiaSession session, IEnumerable<UserResourceAssignmentUserTreeViewData> userViewDatas) {
		if (!userViewDatas.Any()) {
			return;
		}
		var resourceIds = userViewDatas.Select(user => user.EntityId).ToList();
		// Flattens every activity resource of every project user; project users whose
		// ActivityResources is null are skipped.
		var resources = userViewDatas.SelectMany(user => user.ProjectUsers.Items.Where(pu => pu.ActivityResources != null).SelectMany(pu => pu.ActivityResources.Items));
		// With no resources the range starts inverted, MaxValue to MinValue, so the first real
		// date found below replaces each bound through Math.Min and Math.Max.
		var workloadCalculationStart = resources.Any() ? resources.Min(resource => resource.ActivityStartDate) : DateTime.MaxValue;
		var workloadCalculationEnd = resources.Any() ? resources.Max(resource => resource.ActivityEndDate) : DateTime.MinValue;
		// Each user entity is loaded again to reach its project users' calendars and project root
		// activities, which widen the range.
		foreach (var resourceId in resourceIds) {
			var user = session.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.User>(resourceId);
			foreach (var projectUser in user.ProjectUsers) {
				var validFromCalendars = projectUser.Calendars.Where(cal => cal.ValidFromDate.HasValue);
				var validToCalendars = projectUser.Calendars.Where(cal => cal.ValidToDate.HasValue);
				if (validFromCalendars.Any()) {
					// Example: a start of 10 Mar and an earliest calendar ValidFromDate of 1 Mar
					// give 1 Mar. Rebuilding a DateTime from ticks gives it Kind Unspecified.
					workloadCalculationStart = new DateTime(Math.Min(workloadCalculationStart.Ticks, validFromCalendars.Min(cal => cal.ValidFromDate.Value.Ticks)));
				}
				if (validToCalendars.Any()) {
					workloadCalculationEnd = new DateTime(Math.Max(workloadCalculationEnd.Ticks, validToCalendars.Max(cal => cal.ValidToDate.Value.Ticks)));
				}
				// A project with root activities widens the range to its earliest StartDate and
				// latest EndDate.
				if (projectUser.Project.RootActivities.Any()) {
					workloadCalculationStart = new DateTime(Math.Min(workloadCalculationStart.Ticks, projectUser.Project.RootActivities.Min(act => act.StartDate).Ticks));
					workloadCalculationEnd = new DateTime(Math.Max(workloadCalculationEnd.Ticks, projectUser.Project.RootActivities.Max(act => act.EndDate).Ticks));
				}
			}
		}
		var workloadCalculationService = new ProjectResourceCalculationService();
		// One call covers all users, in whole days.
		var workloads = workloadCalculationService.CalculateUserWorkloads(session, resourceIds, workloadCalculationStart, workloadCalculationEnd, TimeUnit.Day);
		SetResourceWorkloads(session, userViewDatas, workloads);
	}
	/// <summary>
	/// Matches each row to its workload by entity id, ignoring version, and takes the first match.
	/// Rows without a match keep their existing workload collections.
	/// </summary>
	private void SetResourceWorkloads(RiaSession session, IEnumerable<UserResourceAssignmentUserTreeViewData> resultViewDatas, UsersWorkloadViewData workloads) {
		foreach (var resultViewData in resultViewDatas) {
			var userEntityId = resultViewData.EntityId;
			var workload = workloads.Users.Items.FirstOrDefault(userWorkload => userEntityId.EqualsIgnoreVersion(userWorkload.EntityId));
			if (workload != null) {
				var workloadPerDay = CreateUserWorkloadPerDayValues(session, resultViewData, workload);
				resultViewData.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(workloadPerDay);
				// Project users without activity resources get no per-day values. The others are
				// computed from the workload's project-user entries for that project user's id.
				foreach (var projectUser in resultViewData.ProjectUsers.Items.Where(pu => pu.ActivityResources != null)) {
					var projectUserWorkloadPerDay = ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(session, workload.ProjectUsers.Items, projectUser.EntityId, projectUser.ActivityResources.Items);
					projectUser.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(projectUserWorkloadPerDay);
				}
			}
		}
	}
	/// <summary>
	/// Collects the report dates first and then looks up a workload for each one. The dates are the
	/// distinct working-time days of the user's activity resources, plus every day of each project
	/// user's interval from calendar validity and root activities. Dates with no workload entry for
	/// that day are left out.
	/// </summary>
	private static List<ActivityResourceWorkloadPerDayViewData> CreateUserWorkloadPerDayValues(RiaSession session, UserResourceAssignmentUserTreeViewData user, UserWorkloadViewData userWorkload) {
		var allDates = user.ProjectUsers.Items.Where(pu => pu.ActivityResources != null).SelectMany(pu => pu.ActivityResources.Items).SelectMany(res => res.ActivityResourceWorkingTimesPerDay.Items.Select(cur => cur.Date.Date)).Distinct().ToList();
		foreach (var projectUser in session.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.User>(user.EntityId).ProjectUsers) {
			var validFromCalendars = projectUser.Calendars.Where(cal => cal.ValidFromDate.HasValue);
			var validToCalendars = projectUser.Calendars.Where(cal => cal.ValidToDate.HasValue);
			// The interval starts inverted. If a project user has no calendar bounds and no root
			// activities, the loop below adds nothing, since MaxValue.Date is after MinValue.
			DateTime dateIntervalStart = DateTime.MaxValue;
			DateTime dateIntervalEnd = DateTime.MinValue;
			if (validFromCalendars.Any()) {
				dateIntervalStart = validFromCalendars.Min(cal => cal.ValidFromDate.Value);
			}
			if (validToCalendars.Any()) {
				dateIntervalEnd = validToCalendars.Max(cal => cal.ValidToDate.Value);
			}
			if (projectUser.Project.RootActivities.Any()) {
				dateIntervalStart = new DateTime(Math.Min(dateIntervalStart.Ticks, projectUser.Project.RootActivities.Min(act => act.StartDate).Ticks));
				dateIntervalEnd = new DateTime(Math.Max(dateIntervalEnd.Ticks, projectUser.Project.RootActivities.Max(act => act.EndDate).Ticks));
			}
			// This adds every day in the project user's interval, in steps of one day from the
			// start day. A 3 Jan to 5 Jan interval adds 3, 4 and 5 Jan.
			for (DateTime workloadDate = dateIntervalStart.Date; workloadDate <= dateIntervalEnd; workloadDate = workloadDate.AddDays(1)) {
				// Both sides are midnight values, so this check keeps each day once; it scans the
				// list linearly.
				if (!allDates.Contains(workloadDate)) {
					allDates.Add(workloadDate);
				}
			}
		}
		var workload = new List<ActivityResourceWorkloadPerDayViewData>();
		// Output follows the order of allDates: resource working days in the order met, then the
		// interval days appended. The list is not sorted.
		foreach (var reportDate in allDates) {
			// Only the date part is kept; no time zone conversion happens here.
			var reportDateUtc = reportDate.Date;
			var workloadForReportDate = userWorkload.ResourceWorkloadsPerDay.Items.FirstOrDefault(dayWorkload => dayWorkload.ReportDateTime.Date == reportDateUtc.Date);
			if (workloadForReportDate != null) {
				// TotalPlannedWorkingTime is filled from the day's CalendarAvailableWorkingTime,
				// and AvailableWorkingTime from the day's AvailableWorkingTime.
				workload.Add(new ActivityResourceWorkloadPerDayViewData { Date = reportDateUtc, AvailableWorkingTime = workloadForReportDate.AvailableWorkingTime, TotalPlannedWorkingTime = workloadForReportDate.CalendarAvailableWorkingTime });
			}
		}
		return workload;
	}
	/// <summary>
	/// Only a tree-query composition with role "ProjectUsers" produces children here. The
	/// project-user service builds them, with this user's SQL row passed as the parent row. The
	/// cast requires that service type. If the subquery result is null, ProjectUsers keeps its
	/// previous value.
	/// </summary>
	private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, UserResourceAssignmentUserTreeViewData viewData, Hashtable viewDataSqlResultRow) {
		foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
			var childViewType = viewTypeComposition.ChildViewType;
			if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
				var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
				if (viewTypeComposition.ChildRoleName == "ProjectUsers") {
					var childQueryResult = SubQueryResult(queryResult, childQueryKey);
					if (childQueryResult != null) {
						var childViewData = ((UserResourceAssignmentProjectUserTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
						viewData.ProjectUsers = new ViewDataCollection<UserResourceAssignmentProjectUserTreeViewData>(childViewData.Cast<UserResourceAssignmentProjectUserTreeViewData>().ToList());
					}
				}
			}
		}
	}
	/// <summary>
	/// Order matters: the base query must run before its subqueries, and the manual composition
	/// step is empty in this class. A null parent row makes CreateViewDatas read the base rows.
	/// </summary>
	public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
		var treeQuerySqlService = new TreeQuerySqlService(session, query);
		treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
		treeQuerySqlService.ExecuteSqlSubQueries();
		ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
		return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
	}
	/// <summary>
	/// Replaces the extra child rows with an empty lazy collection and flags the row's lazy
	/// children as loaded.
	/// </summary>
	public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, UserResourceAssignmentUserTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters) {
		foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
		}
		viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
		viewData.AreLazyChildrenLoaded = true;
	}
	/// <summary>
	/// Without a request, depth 0 stops at once. Otherwise lazy children are reset and every
	/// project user is loaded with depth minus one, so a depth of 2 reaches project users with
	/// depth 1. With a request, DontRefresh stops at once, the lazy reset runs only when the
	/// request says so, and only children with a sub-request keyed by their ViewDataId are
	/// descended.
	/// </summary>
	public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,  ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters) {
		var treeGridViewData = viewData as UserResourceAssignmentUserTreeViewData;
		if (treeGridViewData == null) {
			// Only rows built by this service can be expanded here; other view data types are
			// rejected.
			throw new ArgumentException("view data must be of type UserResourceAssignmentUserTreeViewData", "viewData");
		}
		if (subTreeRequest == null) {
			if (depth == 0)
				return;
			LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData, subTreeRequest, depth, filters);		
		} else {
			if (subTreeRequest.DontRefresh) 
				return;
			if (subTreeRequest.AreLazyChildrenLoaded)
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData, subTreeRequest, depth, filters);
		}
		foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
			var childViewType = viewTypeComposition.ChildViewType;
			if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
				var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;
				// Project users that were never loaded leave childViewDatas null, so that
				// composition is skipped.
				if (viewTypeComposition.ChildRoleName == "ProjectUsers" && treeGridViewData.ProjectUsers != null) {
					childViewDatas = treeGridViewData.ProjectUsers.Items;
				}
				if (childViewDatas != null) {
					foreach (var childViewData in childViewDatas) {
						if (subTreeRequest == null) {
							childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
						} else {
							SubTreeRequest childSubTreeRequest;
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest)) {
								childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
							}
						}
					}
				}
			}
		}
		// Extra child rows are handed to the view-type extension loader with the same reduced
		// depth.
		if (treeGridViewData.AdditionalChildRows != null) {
			LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, treeGridViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
		}
	}
	/// <summary>
	/// Applies only under an Organization query for the UserResourceAssignmentViewData parent. It
	/// pairs the parent's identifier table, alias and field with a hidden long OwnerID column on
	/// the user's IElement base table, and sets that column as this query's context property.
	/// </summary>
	public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {
		if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserResourceAssignmentViewData") {
			thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
			thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
			thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
			var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
			thisQuery.TreeQueryProperties.Add(contextProperty);
			thisQuery.ContextProperty = contextProperty;
		}
	}
	/// <summary>
	/// Child compositions of this view are always loaded eagerly, never lazily.
	/// </summary>
	public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
		return false;
	}
	/// <summary>
	/// No composition is treated as manual, so no manual composition subqueries are expected.
	/// </summary>
	public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
		return false;
	}
	/// <summary>
	/// Relationships are never resolved through hierarchical ids here.
	/// </summary>
	public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
		return false;
	}
	/// <summary>
	/// Always returns null.
	/// </summary>
	public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter) {
		return null;
	}
	/// <summary>
	/// The revision table has separate fields for the revision row id, the entity id and the
	/// revision point; the live table uses "ID" for both row and entity. Both get an IElement base
	/// table whose alias has "_IElement" appended, for example "u" becomes "u_IElement", in the
	/// same revision mode.
	/// </summary>
	public TreeQueryTable GetQueryTable_User(string tableAlias,bool getRevisionTable) {
		var table = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
		if (getRevisionTable) {
			table.TableIdentifierField = "UserRevisionID";
			table.EntityIdentifierField = "UserID";
			table.RevisionPointIdentifierField = "UserRevisionPointID";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
		}
		else {
			table.TableIdentifierField = "ID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
		}
		table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
		return table;
	}
	/// <summary>
	/// In both modes this table carries the Version field, the HierarchicalOwnerId path and the
	/// StereoTypeID column used for user-defined properties. Revision rows also have a revision
	/// kind and a deleted-revision stub.
	/// </summary>
	public TreeQueryTable GetQueryTable_IElement(string tableAlias,bool getRevisionTable) {
		var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
		if (getRevisionTable) {
			table.TableIdentifierField = "IElementRevisionID";
			table.EntityIdentifierField = "IElementID";
			table.RevisionPointIdentifierField = "IElementRevisionPointID";
			table.RevisionKindField = "RevisionKind";
			table.DeletedRevisionStubField = "DeletedRevisionStub";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			table.VersionField = "Version";
		}
		else {
			table.TableIdentifierField = "IElementID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			table.VersionField = "Version";
		}
		table.HierarchyIdPathField = "HierarchicalOwnerId";
		table.IsElementUserdefinedPropertiesOwner = true;
		table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
		return table;
	}
	/// <summary>
	/// This property has no column and cannot be selected; its value is written later by
	/// StereoTypeSqlService in CreateViewDatas.
	/// </summary>
	private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
		property.BuiltInPropertyName = "StereoTypeHierarchy";
		property.IsBuiltInProperty = true;
		property.IsSelectable = false;
		return property;
	}
	/// <summary>
	/// Reads the Name column of the table it is given; its BuiltInPropertyName "StereoTypeName" is
	/// the key CreateViewDatas uses.
	/// </summary>
	private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		var property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");
		property.BuiltInPropertyName = "StereoTypeName";
		property.IsBuiltInProperty = true;
		return property;
	}
	/// <summary>
	/// Not selectable. CreateViewDatas reads it through GetResultEntityId under entity name
	/// "IStereoType", and the hierarchy lookup uses it.
	/// </summary>
	private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
		property.BuiltInPropertyName = "StereoTypeId";
		property.IsBuiltInProperty = true;
		property.IsSelectable = false;
		return property;
	}
	/// <summary>
	/// Unlike the user and database-user tables, the stereotype table gets no base table.
	/// </summary>
	public TreeQueryTable GetQueryTable_IStereoType(string tableAlias,bool getRevisionTable) {
		var table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
		if (getRevisionTable) {
			table.TableIdentifierField = "IStereoTypeRevisionID";
			table.EntityIdentifierField = "IStereoTypeID";
			table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
			table.RevisionKindField = "RevisionKind";
			table.DeletedRevisionStubField = "DeletedRevisionStub";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
			table.VersionField = "Version";
		}
		else {
			table.TableIdentifierField = "IStereoTypeID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
			table.VersionField = "Version";
		}
		return table;
	}
	/// <summary>
	/// The Name attribute is read from the FullName column.
	/// </summary>
	private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		var property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "FullName");
		property.BuiltInPropertyName = "Name";
		property.IsBuiltInProperty = true;
		return property;
	}
	/// <summary>
	/// Hidden from selection; CreateViewDatas turns it into an entity id under entity name
	/// "DatabaseUser".
	/// </summary>
	private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DatabaseUserID");
		property.BuiltInPropertyName = "DatabaseUserId";
		property.IsBuiltInProperty = true;
		property.IsSelectable = false;
		return property;
	}
	/// <summary>
	/// Built like the user table, with its own IElement base table under the alias plus
	/// "_IElement".
	/// </summary>
	public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias,bool getRevisionTable) {
		var table = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);
		if (getRevisionTable) {
			table.TableIdentifierField = "DatabaseUserRevisionID";
			table.EntityIdentifierField = "DatabaseUserID";
			table.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
		}
		else {
			table.TableIdentifierField = "DatabaseUserID";
			table.EntityIdentifierField = table.TableIdentifierField;
			table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
			table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
		}
		table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
		return table;
	}
	/// <summary>
	/// Runs no extra subqueries; QueryViewData still calls it between the regular subqueries and
	/// row creation.
	/// </summary>
	public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
	}
	private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
		// TimeStamp comes from the IElement base table of the given table, not from the table
		// itself.
		var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
		property.BuiltInPropertyName = "TimeStamp";
		property.IsBuiltInProperty = true;
		return property;
	}
	/// <summary>
	/// Archived content is shown in this view.
	/// </summary>
	public override bool ShowArchivedContent {
		get {
			return true;
		}
	}
}
#pragma warning restore 436

}
