/*
 * Builds the project plan view with a workload chart from a tree query over the project table and
 * its IElement base table. QueryTreeGrid resolves the customized view type and its project, builds
 * the query and restricts it to that project's id. QueryViewData then runs the SQL base query and
 * sub queries and passes the result to CreateViewDatas, which turns each row into a
 * ProjectPlanWithWorkloadChartViewData. It reads the column-backed built-in properties through
 * their result aliases, builds the root activities through the activity tree grid service, and
 * sets the remaining built-in values in code from the customized view type and its additional
 * settings. LoadSubTree later walks the same root activities and hands each one to the child
 * service with the depth reduced by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using RiaServiceInterface = Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  //Please note:
  //queryDepth==0 means: don't load children
  //queryDepth==1 means: load one level of children
  //queryDepth==2 means: load two levels of children...
  //queryDepth<0 means: load unlimited levels of children
  public class ProjectPlanWithWorkloadChartViewTreeGridService : TreeGridServiceBase
  {
    //Erstelle die Property DefaultWorkingDayStartTimePropertyExtension fuer die Projektplanansicht
    #region create DefaultWorkingDayStartTimePropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateDefaultWorkingDayStartTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Column-backed property on the project table. Its BuiltInPropertyName is the key
      // CreateViewDatas looks up in BuiltInPropertyQueryResultAliases, so the two strings must
      // stay identical. CreateViewDatas unboxes the row value straight to DateTime, so the column
      // must deliver a DateTime.
      return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "DEFAULTWORKINGDAYSTARTTIME")
      {
        BuiltInPropertyName = "DefaultWorkingDayStartTime",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property DefaultWorkingDayEndTimePropertyExtension fuer die Projektplanansicht
    #region create DefaultWorkingDayEndTimePropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateDefaultWorkingDayEndTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Same pattern as the start time, bound to column DEFAULTWORKINGDAYENDTIME. CreateViewDatas
      // reads it back under the key "DefaultWorkingDayEndTime" and unboxes it to DateTime.
      return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "DEFAULTWORKINGDAYENDTIME")
      {
        BuiltInPropertyName = "DefaultWorkingDayEndTime",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property DefaultWorkingTimeUnitPropertyExtension fuer die Projektplanansicht
    #region create DefaultWorkingTimeUnitPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateDefaultWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Declared as the TimeUnit enum because CreateViewDatas unboxes the row value directly to
      // TimeUnit. The column value must therefore be boxed as that enum for the cast to succeed.
      return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEUNIT")
      {
        BuiltInPropertyName = "DefaultWorkingTimeUnit",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property DefaultWorkingTimePerDayPropertyExtension fuer die Projektplanansicht
    #region create DefaultWorkingTimePerDayPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Declared as long to match the Int64 unboxing in CreateViewDatas. A value boxed as any
      // other numeric type would fail that cast.
      return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEPERDAY")
      {
        BuiltInPropertyName = "DefaultWorkingTimePerDay",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property ProjectNamePropertyExtension fuer die Projektplanansicht
    #region create ProjectNamePropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Unlike the other column properties, this reads the Name column from the IElement base
      // table, not from the project table. BaseTableByEntityName finds the IElement table that
      // GetQueryTable_Project attaches as BaseTable.
      return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
      {
        BuiltInPropertyName = "ProjectName",
        IsBuiltInProperty = true
      };
    }
    #endregion

    #region naming support
    /// <summary>
    /// Names the view data type this service produces. It matches the objects that CreateViewDatas
    /// instantiates.
    /// </summary>
    public override Type ViewDataType
    {
      get { return typeof(ProjectPlanWithWorkloadChartViewData); }
    }

    public override TreeQueryTable GetSourceTable(String aliasName, bool getRevisionTable)
    {
      // The source table is the project table. The getRevisionTable flag selects the
      // revision-table mapping instead of the live one, as set up in GetQueryTable_Project.
      return GetQueryTable_Project(aliasName, getRevisionTable);
    }

    public override String SourceEntityFullName
    {
      // This string equals the EntityTypeId that GetQueryTable_Project sets for live rows. It is
      // also the value GetIsCalendarExportPossible compares entity ids against, so the three must
      // change together.
      get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"; }
    }

    public override String SourceEntityTableName
    {
      // Matches the logical table name passed as the second constructor argument in
      // GetQueryTable_Project.
      get { return "PROJECT"; }
    }

    #endregion

    //No ViewTypePaths defined, so we cannot create a query join
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, String viewTypeNavigationPath)
    {
      // Returning null tells the caller that no join exists for a view type path.
      return null;
    }

    //This factory method is used to create all the different property types for the Querychart
    public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
    {
      // A customized attribute supplies the display name when present. Otherwise the raw attribute
      // name is shown.
      string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
      // Dispatch is by exact, case-sensitive string comparison on the attribute name. The first
      // six names map to database columns. The rest are custom properties whose values
      // CreateViewDatas sets in code rather than reading from the row.
      if (viewAttribute.Name == "DefaultWorkingDayStartTime")
        return CreateDefaultWorkingDayStartTimeProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "DefaultWorkingDayEndTime")
        return CreateDefaultWorkingDayEndTimeProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "DefaultWorkingTimeUnit")
        return CreateDefaultWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "DefaultWorkingTimePerDay")
        return CreateDefaultWorkingTimePerDayProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "ProjectName")
        return CreateProjectNameProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "SchedulingPrecision")
        return CreateSchedulingPrecisionProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "StereoTypeHierarchy")
        return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "WorkloadUnit")
        return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "TimeUnit")
        return CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "ActivityLabelSettings")
        return CreateActivityLabelSettingsProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "ShowCriticalPath")
        return CreateShowCriticalPathProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "InlineCreationOfActivitiesEnabled")
        return CreateInlineCreationOfActivitiesEnabledProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "IsCalendarExportPossible")
        return CreateIsCalendarExportPossibleProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "ActivityStereoTypeIdsWithCreateRights")
        return CreateActivityStereoTypeIdsWithCreateRightsProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "ActivityStereoTypeIdsWithEditRights")
        return CreateActivityStereoTypeIdsWithEditRightsProperty(attributeTable, viewAttribute, displayName);
      if (viewAttribute.Name == "HideExpanderButton")
        return CreateHideExpanderButtonProperty(attributeTable, viewAttribute, displayName);

      // Any attribute name not matched above ends here. Adding an attribute to this view type
      // therefore needs a new branch in this method.
      throw new Exception("Invalid property name");
    }


    /// <summary>
    /// Turns SQL result rows into view data objects. With no parent row it takes the base query
    /// rows; with a parent row it takes only the sub query rows belonging to that parent, which
    /// lets the same method serve as a child builder. The method fills the objects in two passes:
    /// first the row data and children, then the settings derived per object.
    /// </summary>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
    {
      var viewDatas = new List<ViewData>();

      // Get base query
      IEnumerable<Hashtable> queryResultRows;
      // A null parent row marks the top-level call from QueryViewData. Any other value means the
      // rows must be narrowed to that parent.
      if (parentViewDataResultRow == null)
        queryResultRows = GetBaseQueryResultRows(queryResult);
      else
        queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
      // Missing rows yield an empty list rather than null, so callers can always enumerate the
      // result.
      if (queryResultRows == null)
        return viewDatas;

      // Each result row becomes exactly one view data object, in row order.
      foreach (Hashtable viewDataSqlResultRow in queryResultRows)
      {
        // QueryId prefers the customized view type's id and falls back to the view type's id. Each
        // alias lookup below assumes CreateProperty added the matching built-in property to the
        // query under the same name.
        var viewData = new ProjectPlanWithWorkloadChartViewData
        {
          QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
          Name = customizedViewType != null ? customizedViewType.Name : String.Empty,
          GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
          DataServiceKind = DataServiceKind.TreeQueryService,
          EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
					//Belege das Text die Property DefaultWorkingDayStartTime mit dem Wert der entsprechenden Spalte in der Datenbank"
          DefaultWorkingDayStartTime = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayStartTime"]],
					//Belege das Text die Property DefaultWorkingDayEndTime mit dem Wert der entsprechenden Spalte in der Datenbank"
          DefaultWorkingDayEndTime = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayEndTime"]],
					//Belege das Text die Property DefaultWorkingTimeUnit mit dem Wert der entsprechenden Spalte in der Datenbank"
          DefaultWorkingTimeUnit = (TimeUnit)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimeUnit"]],
					//Belege das Text die Property DefaultWorkingTimePerDay mit dem Wert der entsprechenden Spalte in der Datenbank"
          DefaultWorkingTimePerDay = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimePerDay"]],
					//Belege das Text die Property ProjectName mit dem Wert der entsprechenden Spalte in der Datenbank"
          ProjectName = (String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectName"]],

          SchedulingPrecision = (SchedulingPrecision)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["SchedulingPrecision"]],
          AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
        };
        // Children are built per row, while that row is still at hand, because the child sub query
        // rows are matched against it.
        CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
        // The object is added only after its children are attached, so the list never holds a
        // half-built item.
        viewDatas.Add(viewData);
      }
      // Cast succeeds because the loop above adds only ProjectPlanWithWorkloadChartViewData items.
      // Gantt settings are loaded before the per-item pass below.
      LoadSettings(session, customizedViewType, viewDatas.Cast<ProjectPlanWithWorkloadChartViewData>());
			// Only when exactly one project row came back is an empty workload chart attached,
			// with an empty data point collection. With zero or several rows,
			// ProjectResourceWorkloadChart is left untouched here.
			if (viewDatas.Count == 1)
			{
				var viewData = (ProjectPlanWithWorkloadChartViewData)viewDatas[0];
				viewData.ProjectResourceWorkloadChart = new ProjectResourceWorkloadChartViewData();
				viewData.ProjectResourceWorkloadChart.ResourceWorkloadDataPoints = new ViewDataCollection<ProjectResourceWorkloadDataPointViewData>();
			}

			// Second pass: values that depend on the session or the customized view type rather
			// than on SQL columns.
			foreach (ProjectPlanWithWorkloadChartViewData viewData in viewDatas)
      {
				// Recomputed for every item through the checks in GetIsCalendarExportPossible.
				viewData.IsCalendarExportPossible = GetIsCalendarExportPossible(session, viewData);
				// Settings are derived from the grid columns already attached in the first pass.
				viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);

				if (customizedViewType != null)
        {
          // Only a customized view type carries a stereo type, so without one StereoTypeHierarchy
          // keeps whatever the view data defaults to.
          viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
        }
        // Without a customized view type, the workload unit defaults to ManDays and the time unit
        // to Day.
        viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManDays;
        viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
        // A fresh default label settings object is set first, so the property is never left unset
        // when the extension below is absent.
        viewData.ActivityLabelSettings = new GanttActivityLabelSettings();
        if (customizedViewType != null)
        {
          // CvtAdditionalSettings.Deserialize may yield null or an object without Extensions. In
          // either case none of the Gantt flags or right lists below are assigned.
          var additionalSettings = CvtAdditionalSettings.Deserialize(customizedViewType.AdditionalSettings);
          if (additionalSettings?.Extensions != null)
          {
            // Each flag is read by key from the additional settings. ShowCriticalPath,
            // InlineCreationOfActivitiesEnabled and HideExpanderButton take their values only
            // here.
            viewData.ShowCriticalPath = additionalSettings.IsBoolSettingSet("GanttShowCriticalPath");
            viewData.InlineCreationOfActivitiesEnabled = additionalSettings.IsBoolSettingSet("GanttInlineCreationOfActivitiesEnabled");
            // The stored label settings replace the default only when the extension key exists, so
            // a missing key keeps the default from above.
            if (additionalSettings.Extensions.ContainsKey("GanttActivityLabelSettings"))
            {
              viewData.ActivityLabelSettings = GanttActivityLabelSettings.Deserialize(additionalSettings.Extensions["GanttActivityLabelSettings"]);
            }

            // The boolean argument selects between the two lists: true gives the stereo type ids
            // with create rights, false those with edit rights. Both are computed only when
            // extensions exist.
            viewData.ActivityStereoTypeIdsWithCreateRights = ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, true);
            viewData.ActivityStereoTypeIdsWithEditRights = ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, false);
            viewData.HideExpanderButton = additionalSettings.IsBoolSettingSet("GanttHideExpanderButton");
          }
        }
      }
      return viewDatas;
    }

    /// <summary>
    /// Returns true only when every check passes in order. The entity id must be set and must name
    /// a live project, the project must load, it must have at least one ICS file setting, and the
    /// first such setting must have an IcsDirectoryProduct. Any failed check returns false instead
    /// of throwing.
    /// </summary>
    private bool GetIsCalendarExportPossible(RiaSession session, ProjectPlanWithWorkloadChartViewData viewData)
    {
      if (viewData.EntityId == null)
      {
        return false;
      }

      // Exact string comparison against the same full name as SourceEntityFullName, so any other
      // entity type id returns false here.
      if (viewData.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
      {
        return false;
      }

      var project = session.QueryEntity<Project>(viewData.EntityId);
      if (project == null)
      {
        return false;
      }

      // Only the first ICS file setting is considered. Any further entries do not affect the
      // result.
      var icsFileSettings = project.GetProjectIcsFileSettings(session).FirstOrDefault();
      if (icsFileSettings == null)
      {
        return false;
      }

      if (icsFileSettings.IcsDirectoryProduct == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Attaches Gantt view settings for the current user to each view data. It returns without
    /// changes when there is no customized view type or when the session user cannot be loaded.
    /// </summary>
    private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<ProjectPlanWithWorkloadChartViewData> viewDatas)
    {
      if (customizedViewType == null)
        return;

      // The session info is cast to ObjectifSessionInfo, which throws InvalidCastException for any
      // other type.
      var sessionInfo = ((ObjectifSessionInfo)session.SessionInfo);
      var user = session.QueryEntity<User>(sessionInfo.UserEntityId);
      if (user == null)
        return;

      foreach (ProjectPlanWithWorkloadChartViewData viewData in viewDatas)
      {
        // Rows whose EntityId is a RevisionEntityId get no Gantt settings. For the others, the
        // entity id's Id is passed on along with the user.
        if (!(viewData.EntityId is RevisionEntityId))
          viewData.GanttViewSettings = ActivityQuerySettingsService.CreateGanttSettings(session, customizedViewType, user, viewData.EntityId.Id);
      }
    }

    /// <summary>
    /// Fills RootActivities for one project row. Only compositions whose child view type is a tree
    /// query view type and whose role is "RootActivities" are handled. When the sub query produced
    /// no result for that key, RootActivities stays unset.
    /// </summary>
    private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectPlanWithWorkloadChartViewData viewData, Hashtable viewDataSqlResultRow)
    {
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = viewTypeComposition.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
          // The composition's query key identifies which sub query result in queryResult belongs
          // to this composition.
          String viewCompositionQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
          if (viewTypeComposition.ChildRoleName == "RootActivities")
          {
            var subQueryResult = SubQueryResult(queryResult, viewCompositionQueryKey);
            if (subQueryResult != null)
            {
              // The child service is cast to ActivityViewTreeGridService, so the composition's
              // child view type must resolve to that service. This project's row is passed as the
              // parent row.
              IList<ViewData> childViewDatas = ((ActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, viewCompositionQueryKey, subQueryResult, viewDataSqlResultRow);
              // Casting to ActivityViewData requires that every item the activity service returned
              // is of that type.
              viewData.RootActivities = new ViewDataCollection<ActivityViewData>(childViewDatas.Cast<ActivityViewData>().ToList());
            }
          }
        }
      }
    }

    /// <summary>
    /// Executes the base query first and then its sub queries, whose results CreateViewDatas reads.
    /// The manual composition step is an empty override in this class. Passing null as the parent
    /// row makes CreateViewDatas take the base rows.
    /// </summary>
    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
        TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
      TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
      sqlService.ExecuteSqlBaseQuery(queryContext);
      sqlService.ExecuteSqlSubQueries();
      ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
    }

    /// <summary>
    /// Its net effect is setting AreLazyChildrenLoaded to true. The request, depth and filter
    /// arguments do not change the outcome.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
        ViewType viewType, ProjectPlanWithWorkloadChartViewData viewData,
        RiaServiceInterface.SubTreeRequest subTreeRequest,
        int queryDepth, IEnumerable<Filter> filters)
    {
      foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
      }
      // Setting the flag tells the client that lazy children of this view data have been handled.
      viewData.AreLazyChildrenLoaded = true;
    }


    #region QueryTreeGrid
    /// <summary>
    /// Loads deeper levels under an already built project view data. Depth follows the class note:
    /// 0 loads no children, a positive value counts down by one per level, and a negative value
    /// stays negative as it is decremented (for example -1 becomes -2), so descent is unlimited.
    /// </summary>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
    {
      // A view data of any other type is rejected with an ArgumentException rather than ignored.
      ProjectPlanWithWorkloadChartViewData chartViewData = viewData as ProjectPlanWithWorkloadChartViewData;
      if (chartViewData == null)
        throw new ArgumentException("view data must be of type ProjectPlanWithWorkloadChartViewData", "viewData");
      // With no explicit request, depth 0 stops before anything is marked or traversed. Any other
      // depth marks lazy children and then descends into every root activity.
      if (subTreeRequest == null)
      {
        //No subtree was requested. In this case we only load the children for lazy child collections
        if (depth == 0)
          return;
        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, chartViewData, subTreeRequest, depth, filters);
      }
      else
      {
        //The client requested a subtree for the given viewData instance
        if (subTreeRequest.DontRefresh)
          return;
        // With an explicit request, DontRefresh ends the call early. Lazy children are marked only
        // when the client asks for them, and the composition loop below still runs.
        if (subTreeRequest.AreLazyChildrenLoaded)
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, chartViewData, subTreeRequest, depth, filters);
      }
      //Load children of ViewCompositions
      foreach (ViewTypeComposition childViewComposition in viewType.ChildViewTypeCompositions)
      {
        // The same composition filter as CreateChildViewDatasForViewCompositions applies: only
        // tree query child view types are visited.
        ViewType childViewType = childViewComposition.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          //Gibt die CVT fuer die aktuelle Sichtenkomposition zurueck
          var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
          var childTreeGridQueryService = GetTreeGridQueryService(session, childViewComposition.ChildViewType);
          IEnumerable<ViewData> viewComposedViewDatas = null;
          // Only the RootActivities role contributes children. Other roles leave
          // viewComposedViewDatas null and are skipped.
          if (childViewComposition.ChildRoleName == "RootActivities")
          {
            if (chartViewData.RootActivities != null)
              viewComposedViewDatas = chartViewData.RootActivities.Items;
          }
          if (viewComposedViewDatas != null)
          {
            foreach (ViewData viewDataInViewComposition in viewComposedViewDatas)
            {
              Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeSubRequest;
              // Without a request, every root activity loads with a null request at depth-1. With
              // a request, only activities whose ViewDataId has a matching sub request are
              // descended, each with that sub request.
              if (subTreeRequest == null)
                childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, viewDataInViewComposition, null, depth - 1, filters);
              else if (subTreeRequest.TryGetSubTreeSubRequest(viewDataInViewComposition.ViewDataId, out subTreeSubRequest))
                childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, viewDataInViewComposition, subTreeSubRequest, depth - 1, filters);
            }
          }
        }
      }
    }
    #endregion
    #region methods from interface "IViewTypePathQueryService"

    // Not intersting for this ViewTypPath
    #region SetQueryContextForViewTypeComposition
    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
    {
    }
    #endregion

    // Not intersting for this ViewTypPath
    #region IsLazyLoadViewTypeComposition
    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      // No composition of this view is loaded lazily.
      return false;
    }
    #endregion

    // Not intersting for this ViewTypPath
    #region IsManualViewTypeComposition
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      // No composition is treated as manual. This fits the empty
      // ExecuteSqlManualViewCompositionSubQueries below.
      return false;
    }
    #endregion

    // Not intersting for this ViewTypPath
    #region IsEntityRelationshipUsingHierarchicalId
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      // Relationships of this view are not resolved through hierarchical ids.
      return false;
    }

    #endregion
    #endregion

    #region methods from interface "ITreeGridQueryService"
    #region QueryTreeGrid
    /// <summary>
    /// Entry point for the grid. The context entity must be a non-null CustomizedViewType; any
    /// other value throws before any query is built. The view type comes from that customized view
    /// type, and the revision point id selects the state of the object graph.
    /// </summary>
    public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
    {
      if (contextEntity == null)
        throw new ArgumentNullException("contextEntity");
      ViewType viewType;
      CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
      if (customizedViewType == null)
        throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
      viewType = customizedViewType.GetViewType(session);

      // Revisionpoint for object graph
      RevisionPoint revPoint = GetRevisionPoint(session, revisionPointId);
      // The query is keyed by the view type's query key, which CreateViewDatas later uses as the
      // base query key.
      var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revPoint, 0, filter);
      //Add necessary Filters for the project
      IElement project = customizedViewType.ContextElement;
      // If the customized view type has no context element, the project is taken from its package.
      // This cast assumes the package is an IPackage.
      if (project == null)
        project = customizedViewType.GetPackage(session).GetProject();
      // When neither the context element nor the package yields a project, the exception message
      // carries a message key followed by the customized view type's name.
      if (project == null)
        throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
      // The base query is restricted to the single project id. IgnoreWhereCondition is taken over
      // from this service.
      var elementIdentifiers = new List<String> { project.Id.ToString() };
      var treeQueryContext = new TreeQueryContext { ElementIdentifiers = elementIdentifiers, IgnoreWhereCondition = this.IgnoreWhereCondition };

      // At most one project view data is expected. If the query returns no rows, null is returned.
      return QueryViewData(session, query, treeQueryContext, viewType, customizedViewType).FirstOrDefault();
    }
    #endregion
    #endregion

    /// <summary>
    /// Describes the project table for the query builder. The revision mapping uses the
    /// ProjectRevision table, with the entity id in ProjectID and a separate revision point field.
    /// The live mapping uses PROJECT with ID as both table and entity identifier. Both attach the
    /// IElement table as base under the alias plus "_IElement", so alias "p" gives "p_IElement".
    /// </summary>
    public TreeQueryTable GetQueryTable_Project(String tableAlias, bool getRevisionTable)
    {
      TreeQueryTable treeQueryTable_Project = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        treeQueryTable_Project.TableIdentifierField = "ProjectRevisionID";
        treeQueryTable_Project.EntityIdentifierField = "ProjectID";
        treeQueryTable_Project.RevisionPointIdentifierField = "ProjectRevisionPointID";
        treeQueryTable_Project.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
        treeQueryTable_Project.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        treeQueryTable_Project.TableIdentifierField = "ID";
        treeQueryTable_Project.EntityIdentifierField = treeQueryTable_Project.TableIdentifierField;
        treeQueryTable_Project.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        treeQueryTable_Project.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      // The base table is built with the same revision flag, so live and revision rows are never
      // mixed across the two tables.
      treeQueryTable_Project.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
      return treeQueryTable_Project;
    }


    //Erstelle die Property SchedulingPrecisionPropertyExtension fuer die Projektplanansicht
    #region create SchedulingPrecisionPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateSchedulingPrecisionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Column-backed like the working-time properties. CreateViewDatas unboxes the value straight
      // to the SchedulingPrecision enum.
      return new TreeQueryColumnValueProperty(attributeTable, typeof(SchedulingPrecision), viewAttribute.Name, displayName, "SCHEDULINGPRECISION")
      {
        BuiltInPropertyName = "SchedulingPrecision",
        IsBuiltInProperty = true
      };
    }
    #endregion


    /// <summary>
    /// Describes the IElement base table that holds shared element columns such as Name. Only the
    /// revision mapping adds RevisionKind and DeletedRevisionStub fields. Both mappings use Version
    /// and HierarchicalOwnerId, and mark the table as owner of user-defined properties keyed by
    /// StereoTypeID.
    /// </summary>
    public TreeQueryTable GetQueryTable_IElement(String tableAlias, bool getRevisionTable)
    {
      TreeQueryTable treeQueryTable_IElement = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        treeQueryTable_IElement.TableIdentifierField = "IElementRevisionID";
        treeQueryTable_IElement.EntityIdentifierField = "IElementID";
        treeQueryTable_IElement.RevisionPointIdentifierField = "IElementRevisionPointID";
        treeQueryTable_IElement.RevisionKindField = "RevisionKind";
        treeQueryTable_IElement.DeletedRevisionStubField = "DeletedRevisionStub";
        treeQueryTable_IElement.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        treeQueryTable_IElement.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        treeQueryTable_IElement.VersionField = "Version";
      }
      else
      {
        treeQueryTable_IElement.TableIdentifierField = "IElementID";
        treeQueryTable_IElement.EntityIdentifierField = treeQueryTable_IElement.TableIdentifierField;
        treeQueryTable_IElement.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        treeQueryTable_IElement.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        treeQueryTable_IElement.VersionField = "Version";
      }
      // The hierarchy path field and user-defined property settings are set for both mappings,
      // after the branch.
      treeQueryTable_IElement.HierarchyIdPathField = "HierarchicalOwnerId";
      treeQueryTable_IElement.IsElementUserdefinedPropertiesOwner = true;
      treeQueryTable_IElement.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
      return treeQueryTable_IElement;
    }


    /// <summary>
    /// Empty override: this view runs no extra sub queries after the base query and the regular sub
    /// queries.
    /// </summary>
    public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
    }

    //Erstelle die Property StereoTypeHierarchyPropertyExtension fuer die Projektplanansicht
    #region create StereoTypeHierarchyPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property with no column. CreateViewDatas fills it from the customized view type's
      // stereo type, and only when a customized view type exists.
      return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "StereoTypeHierarchy",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property WorkloadUnitPropertyExtension fuer die Projektplanansicht
    #region create WorkloadUnitPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas takes it from the customized view type or falls back to
      // ManDays.
      return new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "WorkloadUnit",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property TimeUnitPropertyExtension fuer die Projektplanansicht
    #region create TimeUnitPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas takes it from the customized view type or falls back to
      // Day.
      return new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "TimeUnit",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property ActivityLabelSettingsPropertyExtension fuer die Projektplanansicht
    #region create ActivityLabelSettingsPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateActivityLabelSettingsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas sets a default object and replaces it with the
      // deserialized "GanttActivityLabelSettings" extension when that key is present.
      return new TreeQueryCustomProperty(attributeTable, typeof(GanttActivityLabelSettings), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "ActivityLabelSettings",
        IsBuiltInProperty = true
      };
    }
    #endregion

		//Erstelle die Property ShowCriticalPathPropertyExtension fuer die Projektplanansicht
		#region create ShowCriticalPathPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
		private TreeQueryProperty CreateShowCriticalPathProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property set in CreateViewDatas from the "GanttShowCriticalPath" flag in the
      // additional settings.
      return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "ShowCriticalPath",
        IsBuiltInProperty = true
      };
    }
		#endregion


		//Erstelle die Property InlineCreationOfActivitiesEnabledPropertyExtension fuer die Projektplanansicht
		#region create InlineCreationOfActivitiesEnabledPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
		private TreeQueryProperty CreateInlineCreationOfActivitiesEnabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property set in CreateViewDatas from the "GanttInlineCreationOfActivitiesEnabled"
      // flag in the additional settings.
      return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "InlineCreationOfActivitiesEnabled",
        IsBuiltInProperty = true
      };
    }
		#endregion

    private TreeQueryProperty CreateIsCalendarExportPossibleProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas fills it with the result of GetIsCalendarExportPossible
      // for each view data.
      return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "IsCalendarExportPossible",
        IsBuiltInProperty = true
      };
    }

    //Erstelle die Property ActivityStereoTypeIdsWithCreateRightsPropertyExtension fuer die Projektplanansicht
    #region create ActivityStereoTypeIdsWithCreateRightsPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateActivityStereoTypeIdsWithCreateRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas fills it with the stereo type ids returned for the create
      // case (argument true).
      return new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "ActivityStereoTypeIdsWithCreateRights",
        IsBuiltInProperty = true
      };
    }
    #endregion

    //Erstelle die Property ActivityStereoTypeIdsWithEditRightsPropertyExtension fuer die Projektplanansicht
    #region create ActivityStereoTypeIdsWithEditRightsPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateActivityStereoTypeIdsWithEditRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property. CreateViewDatas fills it with the stereo type ids returned for the edit
      // case (argument false).
      return new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "ActivityStereoTypeIdsWithEditRights",
        IsBuiltInProperty = true
      };
    }
    #endregion


    //Erstelle die Property HideExpanderButtonPropertyExtension fuer die Projektplanansicht
    #region create HideExpanderButtonPropertyExtension for ViewType 'ProjectPlanWithWorkloadChart'
    private TreeQueryProperty CreateHideExpanderButtonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      // Custom property set in CreateViewDatas from the "GanttHideExpanderButton" flag, and only
      // when extensions exist.
      return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
      {
        BuiltInPropertyName = "HideExpanderButton",
        IsBuiltInProperty = true
      };
    }
		#endregion

	}
}
