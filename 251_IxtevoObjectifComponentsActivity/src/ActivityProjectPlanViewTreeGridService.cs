/*
 * Builds the project-plan tree-grid view: one root row per activity, joined to its project, with
 * the project's scheduling defaults, the activity itself as a child view, and Gantt settings taken
 * from the customized view. QueryTreeGrid builds the query, QueryViewData runs the base SQL query
 * and then its subqueries, and CreateViewDatas turns each result row into an
 * ActivityProjectPlanViewData. Seven attributes are read from SQL columns; the rest are custom
 * properties with no column, filled in by code in the second loop of CreateViewDatas. The same
 * BuiltInPropertyName strings link CreateProperty, the result aliases and CreateViewDatas, so they
 * must stay in step. LoadSubTree later walks from each root into its Activity child without
 * querying again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ActivityProjectPlanViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Reads column DEFAULTWORKINGDAYSTARTTIME from the attribute table as a DateTime;
        /// CreateViewDatas finds its value through
        /// BuiltInPropertyQueryResultAliases["DefaultWorkingDayStartTime"], so renaming
        /// BuiltInPropertyName here breaks that lookup.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingDayStartTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "DEFAULTWORKINGDAYSTARTTIME") { BuiltInPropertyName = "DefaultWorkingDayStartTime", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateDefaultWorkingDayEndTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "DEFAULTWORKINGDAYENDTIME") { BuiltInPropertyName = "DefaultWorkingDayEndTime", IsBuiltInProperty = true };
        }
        /// <summary>
        /// The type given here is the enum SchedulingPrecision, and CreateViewDatas unboxes the
        /// column value straight into that enum.
        /// </summary>
        private TreeQueryProperty CreateSchedulingPrecisionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(SchedulingPrecision), viewAttribute.Name, displayName, "SCHEDULINGPRECISION") { BuiltInPropertyName = "SchedulingPrecision", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateDefaultWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEUNIT") { BuiltInPropertyName = "DefaultWorkingTimeUnit", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Typed long; CreateViewDatas reads it with "as long?", so a missing value becomes 0.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEPERDAY") { BuiltInPropertyName = "DefaultWorkingTimePerDay", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Name is not a column of the attribute table itself but of its IElement base table, found
        /// by entity name through the BaseTable chain that GetQueryTable_Project and
        /// GetQueryTable_Activity set up.
        /// </summary>
        private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "ProjectName", IsBuiltInProperty = true };
        }
        /// <summary>
        /// On a revision table the project's entity id lives in "ProjectID", while on the live
        /// table the row key "ID" is the entity id, the same split that GetQueryTable_Project sets
        /// as EntityIdentifierField.
        /// </summary>
        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID") { BuiltInPropertyName = "ProjectId", IsBuiltInProperty = true };
        }

		public override Type ViewDataType
		{
			get { return typeof(ActivityProjectPlanViewData); }
		}

		/// <summary>
		/// The root table is always the activity table; with getRevisionTable true it maps to
		/// ActivityRevision, and aliasName is reused with an "_IElement" suffix for its base table.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Activity(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
		}

		public override string SourceEntityTableName
		{
			get { return "ACTIVITY"; }
		}

		/// <summary>
		/// Only one navigation is recognised: ACTIVITY to Project through the "Project" property;
		/// any other path gets null. The joined project table takes the parent's revision flag, so
		/// a revision query joins ProjectRevision and a live query joins PROJECT, and the key
		/// column follows the same choice ("ProjectID" or "ID").
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			if (parentTable.EntityName == "ACTIVITY" && viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECT", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectID" : "ID") { IsBuiltIn = true };
			}
			return null;
		}

		/// <summary>
		/// Maps each attribute name to its property builder; an attribute added to the view type
		/// needs a branch here and, in CreateViewDatas, code that sets its value, or the query
		/// throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// The customized attribute's DisplayName wins when present; otherwise the raw name,
			// for example "DefaultWorkingDayStartTime", is shown.
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "DefaultWorkingDayStartTime")
			{
				return CreateDefaultWorkingDayStartTimeProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "DefaultWorkingDayEndTime")
			{
				return CreateDefaultWorkingDayEndTimeProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "SchedulingPrecision")
			{
				return CreateSchedulingPrecisionProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "DefaultWorkingTimeUnit")
			{
				return CreateDefaultWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "DefaultWorkingTimePerDay")
			{
				return CreateDefaultWorkingTimePerDayProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ProjectName")
			{
				return CreateProjectNameProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ProjectId")
			{
				return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
			}

			// From here on every property is a TreeQueryCustomProperty: no SQL column, its value
			// is set in code in CreateViewDatas.
			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "WorkloadUnit")
			{
				return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "TimeUnit")
			{
				return CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ActivityLabelSettings")
			{
				return CreateActivityLabelSettingsProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ShowCriticalPath")
			{
				return CreateShowCriticalPathProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "InlineCreationOfActivitiesEnabled")
			{
				return CreateInlineCreationOfActivitiesEnabledProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "IsCalendarExportPossible")
			{
				return CreateIsCalendarExportPossibleProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ActivityStereoTypeIdsWithCreateRights")
			{
				return CreateActivityStereoTypeIdsWithCreateRightsProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "ActivityStereoTypeIdsWithEditRights")
			{
				return CreateActivityStereoTypeIdsWithEditRightsProperty(attributeTable, viewAttribute, displayName);
			}

			if (viewAttribute.Name == "HideExpanderButton")
			{
				return CreateHideExpanderButtonProperty(attributeTable, viewAttribute, displayName);
			}

			// Reached for any name not listed above, including a name differing only in case,
			// since the comparisons are exact.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// Works in two passes: the first builds one view data per result row from SQL values and
		/// child views; the second fills values that need entity lookups or the customized view's
		/// settings.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
			string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();
			IEnumerable<Hashtable> resultRows;
			// A root call (no parent row) takes the base query rows; a nested call from a parent
			// composition takes only the subquery rows that belong to that parent row.
			if (parentViewDataResultRow == null)
			{
				resultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			// No rows give an empty list rather than null.
			if (resultRows == null) return viewDatas;

			foreach (Hashtable viewDataSqlResultRow in resultRows)
			{
				ActivityProjectPlanViewData viewData = new ActivityProjectPlanViewData();
				// The cast to object lets ?? pick between the two different types: the customized
				// view type's id when one is given, else the view type's.
				viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
				viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
				// Each view data gets its own column collection, built from the same tree query's
				// columns.
				viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.QueryDataService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				// The "as DateTime?" read turns a missing or non-DateTime value into null, and
				// GetValueOrDefault then yields DateTime.MinValue instead of throwing.
				viewData.DefaultWorkingDayStartTime = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayStartTime"]] as DateTime?).GetValueOrDefault();
				viewData.DefaultWorkingDayEndTime = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayEndTime"]] as DateTime?).GetValueOrDefault();
				// Unlike the nullable reads, these two are direct unboxing casts, so they expect a
				// non-null value of the enum's underlying type in the row.
				viewData.SchedulingPrecision = (SchedulingPrecision)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["SchedulingPrecision"]];
				viewData.DefaultWorkingTimeUnit = (TimeUnit)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimeUnit"]];
				// Same nullable pattern as the times: a missing value becomes 0.
				viewData.DefaultWorkingTimePerDay = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimePerDay"]] as long?).GetValueOrDefault();
				viewData.ProjectName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectName"]];
				// The project id is rebuilt as an entity id from the "ProjectId" alias for entity
				// "PROJECT", the table name used by the join in CreateQueryJoinForViewTypePath.
				viewData.ProjectId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ProjectId", "PROJECT");
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

				// Child views must be built here, while this row is at hand, because the Activity
				// subquery rows are matched to it.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

				viewDatas.Add(viewData);
			}

			// LoadSettings runs once for the whole list after all rows are built; Cast is needed
			// because the list is typed as ViewData.
			LoadSettings(session, customizedViewType, viewDatas.Cast<ActivityProjectPlanViewData>());
			foreach (ActivityProjectPlanViewData viewData in viewDatas)
			{
				// Each view data costs entity queries here, one pass per row.
				viewData.IsCalendarExportPossible = GetIsCalendarExportPossible(session, viewData);
				viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);

				if (customizedViewType != null)
				{
					viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
				}
				// Without a customized view these fall back to default(WorkloadUnit), TimeUnit.Day
				// and fresh label settings, and the Gantt flags keep their defaults.
				viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : default(WorkloadUnit);
				viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
				viewData.ActivityLabelSettings = new GanttActivityLabelSettings();

				if (customizedViewType != null)
				{
					// Settings apply only when deserialisation gives an object with non-null
					// Extensions; otherwise ShowCriticalPath, the rights lists and
					// HideExpanderButton stay unset.
					CvtAdditionalSettings cvtAdditionalSettings = CvtAdditionalSettings.Deserialize(customizedViewType.AdditionalSettings);
					if (cvtAdditionalSettings?.Extensions != null)
					{
						viewData.ShowCriticalPath = cvtAdditionalSettings.IsBoolSettingSet("GanttShowCriticalPath");
						viewData.InlineCreationOfActivitiesEnabled = cvtAdditionalSettings.IsBoolSettingSet("GanttInlineCreationOfActivitiesEnabled");
						// The label settings built above are replaced only when the key is
						// present, so a missing key keeps the fresh default object.
						if (cvtAdditionalSettings.Extensions.ContainsKey("GanttActivityLabelSettings"))
						{
							viewData.ActivityLabelSettings = GanttActivityLabelSettings.Deserialize(cvtAdditionalSettings.Extensions["GanttActivityLabelSettings"]);
						}
						// The true call gives the stereotype ids with create rights, the false
						// call those with edit rights.
						viewData.ActivityStereoTypeIdsWithCreateRights = ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, true);
						viewData.ActivityStereoTypeIdsWithEditRights = ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, false);
						viewData.HideExpanderButton = cvtAdditionalSettings.IsBoolSettingSet("GanttHideExpanderButton");
					}
				}
			}
			return viewDatas;
		}

		/// <summary>
		/// Returns true only when every guard passes: the entity id is an Activity id (any other
		/// EntityTypeId gives false), the activity and its project load, and the project's first
		/// ICS settings entry has an IcsDirectoryProduct. Later settings entries are not looked at.
		/// </summary>
		private bool GetIsCalendarExportPossible(RiaSession session, ActivityProjectPlanViewData viewData)
		{
			if (viewData.EntityId == null) return false;
			if (viewData.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") return false;
			Activity activity = session.QueryEntity<Activity>(viewData.EntityId);
			if (activity == null) return false;
			Project project = activity.Project;
			if (project == null) return false;
			ProjectIcsFileSettings icsFileSettings = project.GetProjectIcsFileSettings(session).FirstOrDefault();
			if (icsFileSettings == null) return false;
			if (icsFileSettings.IcsDirectoryProduct == null) return false;
			return true;
		}

		/// <summary>
		/// Attaches Gantt settings to each view data; it stops without changes when there is no
		/// customized view, the session user cannot be loaded, or the view's context element is not
		/// a Project.
		/// </summary>
		void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<ActivityProjectPlanViewData> viewDatas)
		{
			if (customizedViewType == null)
				return;
			// The cast expects the session info to be an ObjectifSessionInfo and throws
			// InvalidCastException otherwise.
			ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
			User user = session.QueryEntity<User>(sessionInfo.UserEntityId);
			if (user == null)
				return;
			Project project = customizedViewType.GetElementContext(session) as Project;
			if (project == null)
				return;
			foreach (ActivityProjectPlanViewData viewData in viewDatas)
			{
				// Rows identified by a RevisionEntityId get no Gantt settings.
				if (viewData.EntityId is RevisionEntityId)
					continue;
				// The arguments do not depend on viewData, so every non-revision row gets settings
				// built from the same user, view and project id.
				viewData.GanttViewSettings = ActivityQuerySettingsService.CreateGanttSettings(session, customizedViewType, user, project.Id.ToString());
			}
		}

		/// <summary>
		/// For each tree-query child composition with role "Activity", gets that composition's
		/// subquery result and lets the activity service build the child views for this one parent
		/// row. Other role names are ignored, and each matching composition overwrites
		/// viewData.Activity, so with several, the last one decides.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
			ActivityProjectPlanViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					if (viewTypeComposition.ChildRoleName == "Activity")
					{
						TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
						if (subQueryResult != null)
						{
                            // The service registered for the child view type must be an
                            // ActivityViewTreeGridService, or the cast throws
                            // InvalidCastException.
                            IEnumerable<ViewData> resultViewDatas = ((ActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							// Only the first child view is kept; an empty result sets Activity to
							// null.
							viewData.Activity = resultViewDatas.Cast<ActivityViewData>().ToList().FirstOrDefault();
						}
					}
				}
			}
		}

        /// <summary>
        /// Order matters: the base query runs first, then its subqueries on the same service; the
        /// manual-composition hook is empty in this class. The null parent row makes
        /// CreateViewDatas take the root rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
			TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);

			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}


		/// <summary>
		/// Sets AreLazyChildrenLoaded on the view data; LoadSubTree calls it when no request is
		/// given and depth is above zero, or when the request asks for lazy children.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(
			RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
			ActivityProjectPlanViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AreLazyChildrenLoaded = true;
		}
		/// <summary>
		/// Needs an ActivityProjectPlanViewData. Without a request, depth 0 ends the walk; with a
		/// request, DontRefresh ends it. Otherwise it descends into the Activity child with depth
		/// reduced by one, so depth 1 hands the child depth 0.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			ActivityProjectPlanViewData projectPlanViewData = viewData as ActivityProjectPlanViewData;
			if (projectPlanViewData == null)
			{
				throw new ArgumentException("view data must be of type ActivityProjectPlanViewData", nameof(viewData));
			}

			if (subTreeRequest == null)
			{
				if (depth == 0)
					return;
				this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectPlanViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
					return;
				if (subTreeRequest.AreLazyChildrenLoaded)
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectPlanViewData, subTreeRequest, depth, filters);
			}

			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

					IEnumerable<ViewData> resultViewDatas = null;
					if (viewTypeComposition.ChildRoleName == "Activity")
					{
						// The Activity child comes from CreateViewDatas; no new query runs here,
						// and a null child means nothing is walked.
						if (projectPlanViewData.Activity != null)
						{
							resultViewDatas = new List<ViewData>() { projectPlanViewData.Activity };
						}
					}

					if (resultViewDatas != null)
					{
						foreach (ViewData resultViewData in resultViewDatas)
						{
							if (subTreeRequest == null)
							{
								treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, resultViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubTreeRequest;
								// With a request, only children whose ViewDataId has a sub-request
								// are walked; the others are skipped.
								if (subTreeRequest.TryGetSubTreeSubRequest(resultViewData.ViewDataId, out childSubTreeRequest))
								{
									treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, resultViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Compositions and extensions add nothing to the child query's context here.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
		}

		/// <summary>
		/// Child compositions are never lazy, never manual and never linked by hierarchical id, so
		/// their rows come from the normal subqueries.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Needs a CustomizedViewType as the context entity; its context element's id becomes the
		/// only element identifier, so the base query is limited to that element. The first
		/// resulting view data is returned, or null when none is found.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
			long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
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

			// revisionPointId selects the revision point handed to CreateQuery.
			RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);

			TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

			IElement contextElement = customizedViewType.ContextElement;
			if (contextElement == null)
			{
				// The message carries the customized view's name as its one argument.
				throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
			}

			List<string> elementIdentifiers = new List<string>() { contextElement.Id.ToString() };

			// IgnoreWhereCondition is passed on as this service's own setting.
			TreeQueryContext queryContext = new TreeQueryContext() { ElementIdentifiers = elementIdentifiers, IgnoreWhereCondition = IgnoreWhereCondition };

			return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
		}

		/// <summary>
		/// A revision table keeps its own row key ("ActivityRevisionID") apart from the entity id
		/// ("ActivityID") and adds a revision-point field; the live table uses "ID" for both. The
		/// IElement base table gets the alias plus "_IElement", for example "Activity" gives
		/// "Activity_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ActivityRevisionID";
				table.EntityIdentifierField = "ActivityID";
				table.RevisionPointIdentifierField = "ActivityRevisionPointID";

				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;

				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return table;
		}

		/// <summary>
		/// Both variants share the Version field, the hierarchical owner path and the stereotype id
		/// that ties user-defined properties to the element; only the revision variant adds
		/// RevisionKind and DeletedRevisionStub.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IElementRevisionID";
				table.EntityIdentifierField = "IElementID";
				table.RevisionPointIdentifierField = "IElementRevisionPointID";
				table.RevisionKindField = "RevisionKind";
				table.DeletedRevisionStubField = "DeletedRevisionStub";

				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.VersionField = "Version";

			}
			else
			{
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
		/// Same layout as the activity table: separate row and entity keys on revision tables, "ID"
		/// for both on live ones, plus a chained IElement base table that CreateProjectNameProperty
		/// reads Name from.
		/// </summary>
		public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ProjectRevisionID";
				table.EntityIdentifierField = "ProjectID";
				table.RevisionPointIdentifierField = "ProjectRevisionPointID";

				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;

				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return table;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Custom properties take the attribute table but no column name; StereoTypeHierarchy is
		/// set only when a customized view exists.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName) { BuiltInPropertyName = "WorkloadUnit", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName) { BuiltInPropertyName = "TimeUnit", IsBuiltInProperty = true };
		}

		/// <summary>
		/// Empty, so QueryViewData runs no extra queries for manual compositions.
		/// </summary>
		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
		}

		/// <summary>
		/// The value is the default GanttActivityLabelSettings or the one from the
		/// "GanttActivityLabelSettings" extension.
		/// </summary>
		private TreeQueryProperty CreateActivityLabelSettingsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(GanttActivityLabelSettings), viewAttribute.Name, displayName) { BuiltInPropertyName = "ActivityLabelSettings", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateShowCriticalPathProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "ShowCriticalPath", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateInlineCreationOfActivitiesEnabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "InlineCreationOfActivitiesEnabled", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateIsCalendarExportPossibleProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "IsCalendarExportPossible", IsBuiltInProperty = true };
		}

		/// <summary>
		/// Both rights lists are filled only when the customized view's settings carry Extensions.
		/// </summary>
		private TreeQueryProperty CreateActivityStereoTypeIdsWithCreateRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName) { BuiltInPropertyName = "ActivityStereoTypeIdsWithCreateRights", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateActivityStereoTypeIdsWithEditRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName) { BuiltInPropertyName = "ActivityStereoTypeIdsWithEditRights", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateHideExpanderButtonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "HideExpanderButton", IsBuiltInProperty = true };
		}
	}
}
