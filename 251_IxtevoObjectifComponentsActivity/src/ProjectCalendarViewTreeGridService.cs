/*
 * Builds project calendar view data from tree-query SQL results over the PROJECT table and its
 * IElement base table. CreateProperty maps four view attributes to query properties: the two
 * working-day times read table columns, while the two project dates are custom properties with no
 * column. QueryViewData runs the base query, its subqueries and the manual composition subqueries,
 * then CreateViewDatas turns each result row into a ProjectCalendarViewData. It hands the
 * Calendars, WorkingDays and RootActivities subresults to their child services and derives the
 * project dates from the root activities. LoadSubTree later walks those same child collections to
 * refresh them recursively, one depth level per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using SystemHashtable = System.Collections.Hashtable;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  /// <summary>
  /// TreeGrid query service for ProjectCalendarViewData.
  /// </summary>
  public class ProjectCalendarViewTreeGridService : TreeGridServiceBase
  {
    /// <summary>
    /// Maps the attribute to the DEFAULTWORKINGDAYSTARTTIME column. The BuiltInPropertyName set
    /// here is the key CreateViewDatas later looks up in BuiltInPropertyQueryResultAliases, so the
    /// two strings must stay identical or the row lookup fails.
    /// </summary>
    private TreeQueryProperty CreateDefaultWorkingDayStartTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime),
        viewAttribute.Name, displayName, "DEFAULTWORKINGDAYSTARTTIME");
      property.BuiltInPropertyName = "DefaultWorkingDayStartTime";
      property.IsBuiltInProperty = true;
      return property;
    }

    /// <summary>
    /// Same shape as the start-time property, bound to the DEFAULTWORKINGDAYENDTIME column. Its
    /// built-in name is the key CreateViewDatas reads back from the result aliases.
    /// </summary>
    private TreeQueryProperty CreateDefaultWorkingDayEndTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime),
        viewAttribute.Name, displayName, "DEFAULTWORKINGDAYENDTIME");
      property.BuiltInPropertyName = "DefaultWorkingDayEndTime";
      property.IsBuiltInProperty = true;
      return property;
    }
    /// <inheritdoc/>
    public override Type ViewDataType
    {
      get { return typeof(ProjectCalendarViewData); }
    }

    /// <inheritdoc/>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
      // Delegates to GetQueryTable_Project, so the source table always carries the
      // PROJECT/IElement table chain built there, in current or revision form.
      return GetQueryTable_Project(aliasName, getRevisionTable);
    }

    /// <inheritdoc/>
    public override string SourceEntityFullName
    {
      get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"; }
    }

    /// <inheritdoc/>
    public override string SourceEntityTableName
    {
      get { return "PROJECT"; }
    }

    /// <inheritdoc/>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
    {
      return null;
    }
    /// <inheritdoc/>
    public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
    {
      // A customized attribute supplies the caption; without one, the raw attribute name doubles
      // as the display name.
      string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

      // Only four attribute names are recognised. The two working-day times become column
      // properties and the two project dates become custom properties. Any other name throws, so
      // adding an attribute to the view type requires a new branch here.
      if (viewAttribute.Name == "DefaultWorkingDayStartTime")
      {
        return CreateDefaultWorkingDayStartTimeProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "DefaultWorkingDayEndTime")
      {
        return CreateDefaultWorkingDayEndTimeProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "ProjectStartDate")
      {
        return CreateProjectStartDateProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "ProjectEndDate")
      {
        return CreateProjectEndDateProperty(attributeTable, viewAttribute, displayName);
      }
      else
      {
        throw new Exception("Invalid property name");
      }
    }

    /// <inheritdoc/>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, SystemHashtable parentViewDataResultRow)
    {
      // An empty list is returned, not null, when there are no rows to read.
      var viewDatas = new List<ViewData>();

      IEnumerable<SystemHashtable> sqlResultRows;
      // A null parent row means this is the top-level call from QueryViewData and the base query
      // rows are used. Otherwise only the subquery rows belonging to that parent row are taken.
      if (parentViewDataResultRow == null)
      {
        sqlResultRows = GetBaseQueryResultRows(queryResult);
      }
      else
      {
        sqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
      }
      if (sqlResultRows == null)
      {
        return viewDatas;
      }

      foreach (SystemHashtable sqlResultRow in sqlResultRows)
      {
        // Each row becomes one view data. The working-day times are unboxed straight to DateTime,
        // so the row must hold a boxed DateTime under the alias registered for each built-in name;
        // a database null there would make the cast throw.
        ProjectCalendarViewData viewData = new ProjectCalendarViewData()
        {
          QueryId = EntityService.GetEntityId(session, (customizedViewType == null) ? viewType : customizedViewType),
          DataServiceKind = DataServiceKind.TreeQueryService,
          EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
          DefaultWorkingDayStartTime = (System.DateTime)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayStartTime"]],
          DefaultWorkingDayEndTime = (System.DateTime)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingDayEndTime"]],
          AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow),
        };

        // Fills Calendars, WorkingDays and RootActivities from the subquery results for this row.
        // It must run before the second loop, which reads RootActivities.
        CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);
        // Extended child rows start as an empty collection, which LoadSubTree later passes to the
        // extension refresh.
        viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

        viewDatas.Add(viewData);
      }

      // Runs after every row has its child collections. For each project, the earliest activity
      // start and the latest activity end become the project dates. For example, activities
      // starting on days 5 and 2 and ending on days 9 and 14 give a start of day 2 and an end of
      // day 14.
      foreach (ProjectCalendarViewData viewData in viewDatas)
      {
          // RootActivities is only set when a "RootActivities" composition returned a sub-result,
          // so an unset collection is skipped; with no activities both project dates keep their
          // default values.
          if( viewData.RootActivities != null && viewData.RootActivities.Items.Count > 0 )
          {
            viewData.ProjectStartDate = viewData.RootActivities.Items.Min(activity => activity.StartDate);
            viewData.ProjectEndDate = viewData.RootActivities.Items.Max(activity => activity.EndDate);
          }
      }

      return viewDatas;
    }

    private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
                                                         TreeQuerySqlResult queryResult, ProjectCalendarViewData viewData, SystemHashtable viewDataSqlResultRow)
    {
      // Only compositions whose child view type is a tree-query view type are handled. For each
      // one, the subquery result is found by the composition's query key and given to the child
      // service matching the role name. Compositions with other role names are ignored.
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = viewTypeComposition.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType) == false)
        {
          continue;
        }

        CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

        string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

        if (viewTypeComposition.ChildRoleName == "Calendars")
        {
          // A missing subquery result leaves Calendars null rather than empty. LoadSubTree and the
          // date calculation both check for null.
          TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);

          if (subQueryResult != null)
          {
            // Passing the parent row lets the child service pick only the subquery rows for this
            // project. The cast requires that the service registered for the child view type is a
            // CalendarDataViewTreeGridService, otherwise it throws InvalidCastException.
            var childViewDatas = ((CalendarDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                                                             .InternalCreateViewDatas(session,
                                                                                                      childViewType, customizedChildViewType,
                                                                                                      subQueryKey, subQueryResult,
                                                                                                      viewDataSqlResultRow);
            viewData.Calendars = new ViewDataCollection<CalendarDataViewData>(childViewDatas.Cast<CalendarDataViewData>().ToList());
          }
        }
        else if (viewTypeComposition.ChildRoleName == "WorkingDays")
        {
          TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);

          if (subQueryResult != null)
          {
            // Same pattern as Calendars, with the working-day service and element type. The
            // collection stays null when the subquery produced no result.
            var childViewDatas = ((CalendarWorkingDayViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                                                             .InternalCreateViewDatas(session,
                                                                                                      childViewType, customizedChildViewType,
                                                                                                      subQueryKey, subQueryResult,
                                                                                                      viewDataSqlResultRow);
            viewData.WorkingDays = new ViewDataCollection<CalendarWorkingDayViewData>(
              childViewDatas.Cast<CalendarWorkingDayViewData>().ToList());
          }
        }
        else if (viewTypeComposition.ChildRoleName == "RootActivities")
        {
            TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);

            if (subQueryResult != null)
            {
                // The root activities built here feed the project start and end dates computed in
                // CreateViewDatas. This branch depends on the service for this child view type
                // being a ProjectCalendarRootActivityViewTreeGridService.
                var childViewDatas = ((ProjectCalendarRootActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                                                                 .InternalCreateViewDatas(session,
                                                                                                          childViewType, customizedChildViewType,
                                                                                                          subQueryKey, subQueryResult,
                                                                                                          viewDataSqlResultRow);
                viewData.RootActivities = new ViewDataCollection<ProjectCalendarRootActivityViewData>(
                  childViewDatas.Cast<ProjectCalendarRootActivityViewData>().ToList());
            }
        }
      }
    }

    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
      // The order matters. The base query must run first, because the subqueries and the manual
      // composition subqueries attach their results to it, and CreateViewDatas reads all of them
      // through SubQueryResult. Passing null as the parent row selects the base rows.
      TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
      sqlService.ExecuteSqlBaseQuery(queryContext);
      sqlService.ExecuteSqlSubQueries();
      ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
    }

    public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectCalendarViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
    {
      foreach (ViewTypeComposition compositionWithLazyLoadChildren in viewType.ChildViewTypeCompositions)
      {
      }

      // Sets the lazy-children state directly: the extended rows are reset to an empty collection
      // and the view data is flagged as loaded.
      viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
      viewData.AreLazyChildrenLoaded = true;
    }


    /// <inheritdoc/>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
    {
      // Only ProjectCalendarViewData can be refreshed here, because the child collections are read
      // from its typed properties.
      ProjectCalendarViewData projectCalendarViewData = viewData as ProjectCalendarViewData;
      if (projectCalendarViewData == null)
      {
        throw new ArgumentException("view data must be of type ProjectCalendarViewData", "viewData");
      }

      #region Determine if child views should be refreshed at all, dependent on depth and or SubTreeRequest.
      // With no request, depth alone decides. Depth 0 stops without touching any children, and a
      // positive depth loads the lazy state and refreshes the children. With a request,
      // DontRefresh stops at once, and the lazy state is only loaded when the request says lazy
      // children are loaded.
      if (subTreeRequest == null)
      {
        if (depth == 0)
        {
          return;
        }
        else
        {
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectCalendarViewData, subTreeRequest, depth, filters);
        }

      }
      else
      {
        if (subTreeRequest.DontRefresh)
        {
          return;
        }
        if (subTreeRequest.AreLazyChildrenLoaded)
        {
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectCalendarViewData, subTreeRequest, depth, filters);
        }
      }
      #endregion Determine if child views should be refreshed at all, dependent on depth and or SubTreeRequest.
      #region Refresh composited child collections

      // Child collections are picked by role name, mirroring
      // CreateChildViewDatasForViewCompositions. A null collection, meaning its subquery had no
      // result, leaves childViewDatas null and skips that composition.
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = viewTypeComposition.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType) == false)
        {
          continue;
        }

        CustomizedViewType customizedChildViewType =
          GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

        // The service is resolved per composition and reused for every child in it. Each child's
        // LoadSubTree receives depth - 1, so a call with depth 2 refreshes children with depth 1.
        var childTreeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

        IEnumerable<ViewData> childViewDatas = null;
        if (viewTypeComposition.ChildRoleName == "Calendars")
        {
          if (projectCalendarViewData.Calendars != null)
          {
            childViewDatas = projectCalendarViewData.Calendars.Items;
          }
        }
        if (viewTypeComposition.ChildRoleName == "WorkingDays")
        {
          if (projectCalendarViewData.WorkingDays != null)
          {
            childViewDatas = projectCalendarViewData.WorkingDays.Items;
          }
        }
        if (viewTypeComposition.ChildRoleName == "RootActivities")
        {
            if (projectCalendarViewData.RootActivities != null)
            {
              childViewDatas = projectCalendarViewData.RootActivities.Items;
            }
        }


        if (childViewDatas != null)
        {
          foreach (ViewData childViewData in childViewDatas)
          {
            if (subTreeRequest == null)
            {
              // Upwards-refresh
              childTreeGridQueryService.LoadSubTree(session,
                                                    customizedChildViewType,
                                                    childViewType,
                                                    childViewData,
                                                    null,
                                                    depth - 1,
                                                    filters);
            }
            else
            {
              // Downwards-refresh
              SubTreeRequest subTreeSubRequest;
              // In a downward refresh only children named in the request are visited, matched by
              // ViewDataId. Children without a sub-request are left untouched.
              if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
              {
                childTreeGridQueryService.LoadSubTree(session,
                                                      customizedChildViewType,
                                                      childViewType,
                                                      childViewData,
                                                      subTreeSubRequest,
                                                      depth - 1,
                                                      filters);
              }
            }
          }
        }
      }
      #endregion Refresh composited child collections


      #region Refresh extended child collections
      // Extended rows are refreshed with the same request and one level less depth, like the
      // composited children.
      if (projectCalendarViewData.AdditionalChildRows != null)
      {
        LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, projectCalendarViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
      }
      #endregion Refresh extended child collections
    }

    /// <inheritdoc/>
    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
    {
    }

    /// <inheritdoc/>
    public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
    {
      // Extensions under a project calendar are rejected when their query context is set up.
      throw new NotSupportedException("View type extensions are not supported for project calendars.");
    }

    /// <inheritdoc/>
    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      // No composition is lazy, so every child collection is built from subqueries at query time,
      // as CreateViewDatas expects.
      return false;
    }

    /// <inheritdoc/>
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      // A composition counts as manual only under all three conditions: the parent query's source
      // entity is Organization, the parent view type is OrganizationResourceDataViewData, and the
      // role is ProjectCalendars. Every other composition is treated as not manual.
      if (parentQuery.SourceTable.EntityName == "Organization" &&
          viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationResourceDataViewData" &&
          viewTypeComposition.ChildRoleName == "ProjectCalendars")
      {
        return true;
      }

      return false;
    }

    /// <inheritdoc/>
    public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
    {
      return null;
    }

    /// <summary>
    /// Build query table metadata for entity type IProject, exposing properties and relationships visible from UI for
    /// the particular view type
    /// </summary>
    /// <returns>root table of table join list, used as source for additional joins when creating projection expression trees</returns>
    public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
    {
      // One builder serves both storage forms. The revision table is keyed by ProjectRevisionID,
      // linked to the entity through ProjectID and to a revision point through
      // ProjectRevisionPointID. The current table uses ID for both keys and has no revision point
      // field.
      TreeQueryTable table =
        new TreeQueryTable(
          getRevisionTable
            ? "ProjectRevision"
            : "PROJECT",
          "PROJECT", tableAlias, getRevisionTable)
        {
          TableIdentifierField = (getRevisionTable) ? "ProjectRevisionID" : "ID",
          EntityIdentifierField = (getRevisionTable) ? "ProjectID" : "ID",
          RevisionPointIdentifierField = (getRevisionTable) ? "ProjectRevisionPointID" : null,

          EntityTypeId = (getRevisionTable)
            ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision"
            : "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
          EntitySuperTypeId = (getRevisionTable)
            ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
            : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        };

      // base classes 
      table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return table;
    }

    /// <summary>
    /// Build query table metadata for entity type IElement, exposing properties and relationships visible from UI for
    /// the particular view type
    /// </summary>
    /// <returns>root table of table join list, used as source for additional joins when creating projection expression trees</returns>
    public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
      // Only the revision form sets RevisionKind, DeletedRevisionStub and IElementRevisionPointID.
      // Both forms share the IElementID entity key, the Version field and the HierarchicalOwnerId
      // path. The table is marked as owner of user-defined properties, whose stereotype is read
      // from StereoTypeID.
      TreeQueryTable table =
        new TreeQueryTable(
          getRevisionTable
            ? "IElementRevision"
            : "IElement",
          "IElement", tableAlias, getRevisionTable)
        {
          TableIdentifierField = (getRevisionTable) ? "IElementRevisionID" : "IElementID",
          EntityIdentifierField = (getRevisionTable) ? "IElementID" : "IElementID",
          RevisionKindField = (getRevisionTable) ? "RevisionKind" : null,
          DeletedRevisionStubField = (getRevisionTable) ? "DeletedRevisionStub" : null,
          RevisionPointIdentifierField = (getRevisionTable) ? "IElementRevisionPointID" : null,
          VersionField = (getRevisionTable) ? "Version" : "Version",

          EntityTypeId = (getRevisionTable)
            ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
            : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
          EntitySuperTypeId = (getRevisionTable)
            ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
            : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",

          HierarchyIdPathField = "HierarchicalOwnerId",
          IsElementUserdefinedPropertiesOwner = true,
          ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID",
        };

      return table;
    }

    /// <inheritdoc/>
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }

    /// <summary>
    /// A custom property rather than a column property, since no table column holds this date.
    /// CreateViewDatas fills it from the minimum root activity start.
    /// </summary>
    private TreeQueryProperty CreateProjectStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.DateTime),
          viewAttribute.Name, displayName);
        property.BuiltInPropertyName = "ProjectStartDate";
        property.IsBuiltInProperty = true;
        return property;
    }

    /// <summary>
    /// Also column-less. Its value comes from the maximum end date of the project's root activities
    /// in CreateViewDatas.
    /// </summary>
    private TreeQueryProperty CreateProjectEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.DateTime),
          viewAttribute.Name, displayName);
        property.BuiltInPropertyName = "ProjectEndDate";
        property.IsBuiltInProperty = true;
        return property;
    }


  }
}
