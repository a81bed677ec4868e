/*
 * Turns a customized project-plan view type into ProjectPlanViewData objects backed by tree
 * queries over the project table. QueryTreeGrid picks the context element, which is either the
 * configured one or the package's project, then builds the query and calls QueryViewData. That
 * runs the base query, its sub-queries and then the manual composition sub-queries before
 * CreateViewDatas maps each result row. Each row yields one view data holding project working-time
 * columns, settings from the customized view type, and two child collections, value streams and
 * root activities, built by the child services from that row's sub-query rows. Manual sub-queries
 * get explicit id lists from configured context elements or from fallbacks, and LoadSubTree later
 * walks the same two collections to refresh children level by level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Serves the project-plan view type: it supplies the source table metadata, maps view
    /// attributes to query properties and assembles view data with child value-stream and activity
    /// rows.
    /// </summary>
    public class ProjectPlanViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Column property for the working-day start. CreateViewDatas reads it back through
        /// BuiltInPropertyQueryResultAliases under the built-in name "DefaultWorkingDayStartTime"
        /// and casts it to DateTime, so the name and type set here must match that read.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingDayStartTimeProperty(TreeQueryTable attributeTable,
                                                                           ViewAttribute viewAttribute, string displayName)
        {
            // The column is read from attributeTable itself, unlike CreateProjectNameProperty,
            // which redirects to the IElement base table.
            var col = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime),
                                                       viewAttribute.Name, displayName, "DEFAULTWORKINGDAYSTARTTIME")
                {
                    BuiltInPropertyName = "DefaultWorkingDayStartTime",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Same pattern as the start-time property, for the working-day end column; the value is
        /// cast to DateTime when the row is mapped.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingDayEndTimeProperty(TreeQueryTable attributeTable,
                                                                         ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime),
                                                       viewAttribute.Name, displayName, "DEFAULTWORKINGDAYENDTIME")
                {
                    BuiltInPropertyName = "DefaultWorkingDayEndTime",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Typed as the SchedulingPrecision enum so that CreateViewDatas can cast the row value
        /// straight to that enum.
        /// </summary>
        private TreeQueryProperty CreateSchedulingPrecisionProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryColumnValueProperty(attributeTable, typeof(SchedulingPrecision),
                                                       viewAttribute.Name, displayName, "SCHEDULINGPRECISION")
                {
                    BuiltInPropertyName = "SchedulingPrecision",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Typed as TimeUnit. This is the project's default working time unit read from the
        /// database, which is distinct from the TimeUnit attribute: that one comes from the
        /// customized view type and has no column.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingTimeUnitProperty(TreeQueryTable attributeTable,
                                                                       ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit),
                                                       viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEUNIT")
                {
                    BuiltInPropertyName = "DefaultWorkingTimeUnit",
                    IsBuiltInProperty = true
                };
            return col;
        }


        /// <summary>
        /// Typed as long because CreateViewDatas unboxes the value with a (long) cast, and unboxing
        /// a value of any other numeric type throws.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty(TreeQueryTable attributeTable,
                                                                         ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryColumnValueProperty(attributeTable, typeof(long),
                                                       viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEPERDAY")
                {
                    BuiltInPropertyName = "DefaultWorkingTimePerDay",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Project names are stored on the IElement base table, so the property is bound to
        /// attributeTable.BaseTableByEntityName("IElement") and reads its Name column. This relies
        /// on the base table that GetQueryTable_Project attaches.
        /// </summary>
        private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable,
                                                            ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                                                       typeof(string), viewAttribute.Name, displayName, "Name")
                {
                    BuiltInPropertyName = "ProjectName",
                    IsBuiltInProperty =
                                                                                                      true
                };
            return col;
        }

        /// <summary>
        /// Tells the base service which view data class this service produces; CreateViewDatas
        /// creates instances of exactly this type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ProjectPlanViewData); }
        }

        /// <summary>
        /// Returns null, so no join is added for view type paths under this view type.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery,
                                                                     TreeQueryTable parentTable, ViewTypePath viewTypePath,
                                                                     CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Maps a view attribute to its query property by name. The first six names produce column
        /// properties whose values come from SQL. The remaining names produce custom properties
        /// that CreateViewDatas fills from settings after the query. A new attribute on the view
        /// type therefore needs a branch here and a matching assignment in CreateViewDatas.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,
                                                         ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // Uses the customized display name when a customization exists, otherwise the raw
            // attribute name. For example, an uncustomized "ShowCriticalPath" is displayed as
            // "ShowCriticalPath".
            var displayName = (customizedViewAttribute != null)
                                  ? customizedViewAttribute.DisplayName
                                  : viewAttribute.Name;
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
            // Reached for any attribute name not listed above, so every attribute of the view type
            // must be one of these names or building the query fails.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Fills the value-stream and root-activity collections of one project view data from the
        /// sub-query rows that belong to viewDataSqlResultRow. Both compositions are found by role
        /// name, and each child service is cast to its concrete type to build the child view datas.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session,
                                                             ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
                                                             ProjectPlanViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(childViewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
                                                              childViewTypeComposition);
                    GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
                }
            }

            // The composition with role "RootActivities"; FirstOrDefault gives null when the view
            // type has no such composition.
            var rootActivitiesViewTypeComposition =
                viewType.ChildViewTypeCompositions.FirstOrDefault(
                    vtc => vtc.ChildRoleName == "RootActivities");
            var customizedRootActivitiesViewType = GetCustomizedChildViewFromViewComposition(viewType,
                                                                                             customizedViewType, rootActivitiesViewTypeComposition);

            var valuestreamsViewTypeComposition =
                viewType.ChildViewTypeCompositions.FirstOrDefault(
                    vtc => vtc.ChildRoleName == "ValueStreams");
            var customizedValuestreamsViewType = GetCustomizedChildViewFromViewComposition(viewType,
                                                                                           customizedViewType, valuestreamsViewTypeComposition);

            // Both collections start empty, so they are non-null even when a branch is hidden
            // below or its sub-query produced no result. LoadSubTree checks them for null before
            // walking Items.
            viewData.ValueStreams = new ViewDataCollection<ProjectRootViewData>();
            viewData.RootActivities = new ViewDataCollection<ActivityViewData>();
            bool showValueStreams = true;
            bool showRootActivities = true;
            // Visibility is only restricted when both compositions are customized, otherwise both
            // branches are shown. Traced through: root activities with context elements and value
            // streams without them gives showValueStreams false and showRootActivities true. When
            // both have elements, or neither does, both branches are shown. In effect a branch is
            // hidden only when it has no context elements and the other branch has some.
            if (customizedRootActivitiesViewType != null && customizedValuestreamsViewType != null)
            {
                showValueStreams = !customizedRootActivitiesViewType.ContextElements.Any() ||
                                   (customizedRootActivitiesViewType.ContextElements.Any() &&
                                    customizedValuestreamsViewType.ContextElements.Any());
                showRootActivities = !customizedValuestreamsViewType.ContextElements.Any() ||
                                     (customizedValuestreamsViewType.ContextElements.Any() &&
                                      customizedRootActivitiesViewType.ContextElements.Any());
            }

            if (showValueStreams)
            {
                // The sub-query key ties this composition to its sub-query in the executed tree
                // query. When SubQueryResult gives null, the empty collection from above is kept.
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, valuestreamsViewTypeComposition);
                var childViewType = valuestreamsViewTypeComposition.ChildViewType;
                var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                if (subQueryResult != null)
                {
                    // Passing viewDataSqlResultRow makes the child service pick only the sub-query
                    // rows linked to this project row, as CreateViewDatas in this class does when
                    // it receives a parent row.
                    var unsortedViewDatas =
                        ((ProjectRootViewTreeGridService)
                         GetTreeGridQueryService(session, valuestreamsViewTypeComposition.ChildViewType))
                        .CreateViewDatas(session, childViewType,
                                         customizedValuestreamsViewType, subQueryKey, subQueryResult,
                                         viewDataSqlResultRow);
                    foreach (
                        var viewDataComposition21 in
                            unsortedViewDatas.Cast<ProjectRootViewData>())
                    {
                        // Each value-stream view data records the uuid of this customized view
                        // type as its top-most one.
                        viewDataComposition21.TopMostCustomizedViewTypeUuid = customizedViewType.Uuid;
                    }
                    // Casts again to build a typed list, keeping the order returned by the child
                    // service.
                    viewData.ValueStreams =
                        new ViewDataCollection<ProjectRootViewData>(
                            unsortedViewDatas.Cast<ProjectRootViewData>().ToList());
                }
            }

            if (showRootActivities)
            {
                // Same steps as the value-stream branch, using ActivityViewTreeGridService and
                // ActivityViewData.
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, rootActivitiesViewTypeComposition);
                var childViewType = rootActivitiesViewTypeComposition.ChildViewType;
                var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                if (subQueryResult != null)
                {
                    var unsortedViewDatas =
                        ((ActivityViewTreeGridService)
                         GetTreeGridQueryService(session, rootActivitiesViewTypeComposition.ChildViewType))
                        .CreateViewDatas(session, childViewType,
                                         customizedRootActivitiesViewType, subQueryKey, subQueryResult,
                                         viewDataSqlResultRow);
                    foreach (
                        var viewDataComposition21 in unsortedViewDatas.Cast<ActivityViewData>())
                    {
                        // Stamps each root activity with this customized view type's uuid, as is
                        // done for value streams.
                        viewDataComposition21.TopMostCustomizedViewTypeUuid = customizedViewType.Uuid;
                    }
                    viewData.RootActivities =
                        new ViewDataCollection<ActivityViewData>(unsortedViewDatas.Cast<ActivityViewData>().ToList());
                }
            }
        }

        /// <summary>
        /// The order of steps matters. The base query runs first, then its sub-queries, then the
        /// manual composition sub-queries, which point back at the base query's source table.
        /// Mapping happens last with no parent row, so CreateViewDatas uses the base query rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
                                                            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType,
                                                      customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Marks the lazy child collections of the view data as loaded.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="customizedViewType">Type of the customized view.</param>
        /// <param name="viewType">Type of the view.</param>
        /// <param name="viewData">The data view.</param>
        /// <param name="subTreeRequest">The sub tree request.</param>
        /// <param name="queryDepth">The query depth.</param>
        /// <param name="filters">The filters.</param>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
                                                        CustomizedViewType customizedViewType, ViewType viewType, ProjectPlanViewData viewData,
                                                        SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Refreshes the children of a project view data. Without a sub-tree request it is a full
        /// refresh limited by depth: depth 0 stops, and any other depth refreshes each child in
        /// both collections with depth minus one, so depth 2 refreshes children with depth 1. With
        /// a request, DontRefresh stops at once; otherwise only children that have their own
        /// sub-request, matched by ViewDataId, are refreshed.
        /// </summary>
        public override void LoadSubTree(RiaSession session,
                                         CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
                                         SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Other view data types are rejected because the children are read from
            // ProjectPlanViewData's two collections.
            var projectPlanViewData = viewData as ProjectPlanViewData;
            if (projectPlanViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectPlanViewData", "viewData");
            }
            if (subTreeRequest == null)
            {
                // A depth of zero ends the walk before the lazy flag or any child is touched.
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectPlanViewData,
                                                    subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // With a request, the lazy-children flag is set only when the request carries
                // AreLazyChildrenLoaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectPlanViewData,
                                                        subTreeRequest, depth, filters);
                }
            }

            // child view type compositions.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                // Only tree-query child view types are walked; other compositions are skipped.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType =
                        GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
                                                                  viewTypeComposition);
                    // The child service is resolved per composition from its child view type, so
                    // value streams and activities are each refreshed by their own service.
                    var childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    // We need to check the two possible collections
                    IEnumerable<ViewData> childViewDatas = null;

                    // check root activities
                    if (viewTypeComposition.ChildRoleName == "RootActivities" &&
                        projectPlanViewData.RootActivities != null)
                    {
                        childViewDatas = projectPlanViewData.RootActivities.Items;
                    }
                    // check valuestreams
                    if (viewTypeComposition.ChildRoleName == "ValueStreams" &&
                        projectPlanViewData.ValueStreams != null)
                    {
                        childViewDatas = projectPlanViewData.ValueStreams.Items;
                    }

                    // The role name decides which collection is walked. A composition with any
                    // other role name, or whose collection is null, leaves childViewDatas null and
                    // is skipped.
                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // No request means a full refresh: every child is refreshed with no
                            // sub-request and the same filters.
                            if (subTreeRequest == null)
                            {
                                // When full refresh is required...
                                childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType,
                                                              childViewData, null, depth - 1,
                                                              filters);
                            }
                            else
                            {
                                // Load child data supporting partial LoadSubTree
                                SubTreeRequest childSubTreeRequest;
                                // Children without an entry in the request are left untouched,
                                // which gives a partial refresh.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId,
                                                                           out childSubTreeRequest))
                                {
                                    childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType,
                                                                  childViewData, childSubTreeRequest, depth - 1,
                                                                  filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty, so this service sets no query context on child compositions.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
                                                                   TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// Reports no composition as lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
                                                           ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Queries the tree grid.
        /// </summary>
        /// <remarks>
        /// Create a ViewData with the given project as root object.
        /// </remarks>
        /// <exception cref="ArgumentException">Thrown when an Argument error condition occurs.</exception>
        /// <param name="session">Session on which to operate.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="revisionPointId">Identifier for the revision point.</param>
        /// <param name="contextViewData">Context for the view.</param>
        /// <param name="filter">Specifies the filter.</param>
        /// <returns>The tree grid.</returns>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
                                               long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // The context entity must be a CustomizedViewType; a null entity or any other type
            // throws before a query is built.
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }
            var viewType = customizedViewType.GetViewType(session);
            // The revision point is resolved from its id and handed to CreateQuery together with
            // the filters.
            var revisionPoint = GetRevisionPoint(session, revisionPointId);
            var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true,
                                    revisionPoint, 0, filter);
            //Looking for a context Element in the customizedViewType, otherwise we set the containing Project as View-Context.
            var queryContextElement = customizedViewType.ContextElement;
            if (queryContextElement == null)
            {
                queryContextElement = customizedViewType.GetPackage(session).GetProject();
            }
            // Reached when neither the customized view type nor its package yields an element. The
            // exception text uses a "_MESSAGE_|key|argument" layout with the view type name as the
            // argument.
            if (queryContextElement == null)
            {
                throw new Exception(
                    string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}",
                                  customizedViewType.Name));
            }
            // The context is a single element id passed as a string; IgnoreWhereCondition is
            // copied from this service's own setting.
            var contextIds = new List<string> { queryContextElement.Id.ToString() };
            var queryContext = new TreeQueryContext { ElementIdentifiers = contextIds, IgnoreWhereCondition = IgnoreWhereCondition };
            // Only the first view data is returned, and an empty result gives null.
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }

        /// <summary>
        /// Describes the project table for the query builder, either the live PROJECT table or the
        /// ProjectRevision table depending on getRevisionTable, and chains the IElement table as
        /// its base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable
                                               ? "ProjectRevision"
                                               :
                                                   "PROJECT", "PROJECT",
                                           tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // The revision table separates the row key (ProjectRevisionID) from the entity key
                // (ProjectID) and adds a revision-point field; the live table below uses ID for
                // both keys.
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
            // The base table gets the alias with "_IElement" appended, so alias "p" gives
            // "p_IElement" and the two tables keep distinct aliases. It uses the same revision
            // flag as the project table.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// Every query built by this service has the project table from GetQueryTable_Project as
        /// its source.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Project(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Describes the IElement table used as the base of the project table. The revision variant
        /// adds revision-kind and deleted-stub fields. Both variants share the version field, the
        /// hierarchical owner path and the stereotype field used for user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable
                                               ? "IElementRevision"
                                               :
                                                   "IElement", "IElement",
                                           tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField =
                    "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.VersionField = "Version";
            }
            else
            {
                // In the live table the row key and the entity key are the same field, IElementID.
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.VersionField = "Version";
            }
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField =
                "StereoTypeID";
            return table;
        }

        /// <summary>
        /// Matches the EntityTypeId set for the live table in GetQueryTable_Project and the type
        /// name checked in GetIsCalendarExportPossible.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"; }
        }

        public override string SourceEntityTableName
        {
            // Matches the live table name used in GetQueryTable_Project.
            get { return "PROJECT"; }
        }

        /// <summary>
        /// Maps result rows to ProjectPlanViewData. Without a parent row it takes the base query
        /// rows; with one it takes the queryKey sub-query rows belonging to that parent. The row
        /// loop builds each view data and its children. A second pass over all created view datas
        /// then applies values that come from settings rather than from the row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
                                                       ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
                                                       TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> sqlRows;
            if (parentViewDataResultRow == null)
            {
                sqlRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No rows gives an empty list rather than null.
            if (sqlRows == null)
            {
                return viewDatas;
            }
            foreach (var sqlRow in sqlRows)
            {
                // QueryId identifies the customized view type when one is present, otherwise the
                // plain view type. The built-in columns are looked up by the alias recorded for
                // each built-in name and cast directly. Each alias must therefore exist and each
                // value must be of exactly the cast type; ProjectName, for example, is cast to
                // string.
                var viewData = new ProjectPlanViewData
                                   {
                                       QueryId = EntityService.GetEntityId(session,
                                                                           (object) customizedViewType ?? viewType),
                                       Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                                       GridColumns =
                                           new ViewDataCollection<GridColumnViewData>(
                                               GetTreeGridColumns(queryResult.TreeQuery)),
                                       DataServiceKind = DataServiceKind.TreeQueryService,
                                       EntityId =
                                           queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlRow,
                                                                                            queryResult.TreeQuery.ContextRevisionPoint),
                                       DefaultWorkingDayStartTime =
                                           (DateTime)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "DefaultWorkingDayStartTime"]],
                                       DefaultWorkingDayEndTime =
                                           (DateTime)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "DefaultWorkingDayEndTime"]],
                                       SchedulingPrecision =
                                           (SchedulingPrecision)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "SchedulingPrecision"]],
                                       DefaultWorkingTimeUnit =
                                           (TimeUnit)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "DefaultWorkingTimeUnit"]],
                                       DefaultWorkingTimePerDay =
                                           (long)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "DefaultWorkingTimePerDay"]],
                                       ProjectName =
                                           (string)
                                           sqlRow[
                                               queryResult.BuiltInPropertyQueryResultAliases[
                                                   "ProjectName"]],
                                       AdditionalValues = queryResult.GetAdditionalColumnValues(sqlRow)
                                   };


                // Children are built inside the row loop because their sub-query rows are matched
                // to this particular row.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
                                                        sqlRow);
                viewDatas.Add(viewData);
            }

            // Gantt settings are loaded for the whole list at once, before the per-view-data pass
            // below.
            LoadSettings(session, customizedViewType, viewDatas.Cast<ProjectPlanViewData>());

            // examine all project plan view datas to fill fields that need settings
            foreach (ProjectPlanViewData viewData in viewDatas)
            {
                // Calendar export is decided separately for each project; see
                // GetIsCalendarExportPossible.
                viewData.IsCalendarExportPossible = GetIsCalendarExportPossible(session, viewData);
                viewData.Settings = GetSettings(session, customizedViewType,
                                                viewData.GridColumns.Items);
                // Without a customized view type, the stereotype hierarchy stays unset and the two
                // units fall back to ManHours and Day.
                if (customizedViewType != null)
                {
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                }
                viewData.WorkloadUnit = (customizedViewType != null)
                                            ? customizedViewType.WorkloadUnit
                                            : WorkloadUnit.ManHours;
                viewData.TimeUnit = (customizedViewType != null)
                                            ? customizedViewType.TimeUnit
                                            : TimeUnit.Day;

                // A default label settings object is assigned first, so a view data has one even
                // without customization or a matching extension. It is replaced only when the
                // additional settings contain "GanttActivityLabelSettings".
                viewData.ActivityLabelSettings = new GanttActivityLabelSettings();
                if (customizedViewType != null)
                {
                    // When the deserialized settings or their Extensions are null, the
                    // critical-path, inline-creation and expander flags keep their initial values
                    // and the stereotype id lists are not filled.
                    var additionalSettings = CvtAdditionalSettings.Deserialize(customizedViewType.AdditionalSettings);
                    if (additionalSettings?.Extensions != null)
                    {
                        viewData.ShowCriticalPath = additionalSettings.IsBoolSettingSet("GanttShowCriticalPath");
                        viewData.InlineCreationOfActivitiesEnabled =
                            additionalSettings.IsBoolSettingSet("GanttInlineCreationOfActivitiesEnabled");
                        if (additionalSettings.Extensions.ContainsKey("GanttActivityLabelSettings"))
                        {
                            viewData.ActivityLabelSettings =
                                Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings.GanttActivityLabelSettings.Deserialize(
                                    additionalSettings.Extensions["GanttActivityLabelSettings"]);
                        }

                        // The create-rights and edit-rights lists come from the same helper and
                        // differ only in the boolean argument: true for the create list, false for
                        // the edit list.
                        viewData.ActivityStereoTypeIdsWithCreateRights =
                            ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, true);

                        viewData.ActivityStereoTypeIdsWithEditRights =
                            ProjectPlanUtils.GetAvailableActivityStereoTypesIds(session, customizedViewType, false);

                        viewData.HideExpanderButton =
                            additionalSettings.IsBoolSettingSet("GanttHideExpanderButton");
                    }
                }
            }

            return viewDatas;
        }

        /// <summary>
        /// Returns true only when every check passes. The view data must have an entity id whose
        /// type id is the live Project type, the project must be found, it must have at least one
        /// ICS file settings entry, and that first entry must have an IcsDirectoryProduct.
        /// </summary>
        private bool GetIsCalendarExportPossible(RiaSession session, ProjectPlanViewData viewData)
        {
            if (viewData.EntityId == null)
            {
                return false;
            }
            // Compared as a string against the full type name of the live Project entity; any
            // other entity type gives false.
            if (viewData.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                return false;
            }
            // check if we can find the project
            var project = session.QueryEntity<Project>(viewData.EntityId);
            if (project == null)
            {
                return false;
            }

            // Only the first ICS settings entry is examined.
            var icsFileSettings = project.GetProjectIcsFileSettings(session).FirstOrDefault();
            if (icsFileSettings == null)
            {
                return false;
            }
            // Only allow the creation, if a file name and path has been found
            if (icsFileSettings.IcsDirectoryProduct == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets GanttViewSettings on each project view data for the current user. It does nothing
        /// without a customized view type or when the session's user entity cannot be found. View
        /// datas whose entity id is a RevisionEntityId are skipped and keep no Gantt settings.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<ProjectPlanViewData> viewDatas)
        {
            if (customizedViewType == null)
            {
                return;
            }
            // The direct cast requires the session info to be of that type; any other type throws.
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var user = session.QueryEntity<User>(sessionInfo.UserEntityId);
            if (user == null)
            {
                return;
            }
            foreach (var viewData in viewDatas)
            {
                if (viewData.EntityId is RevisionEntityId)
                    continue;

                // Built from the customized view type, the user and the project's id.
                viewData.GanttViewSettings = ActivityQuerySettingsService.CreateGanttSettings(session, customizedViewType,
                  user, viewData.EntityId.Id);

            }
        }

        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery,
                                                         ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false, so no composition relationship is reported as using the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery,
                                                                     ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Custom property with no column; CreateViewDatas fills StereoTypeHierarchy from the
        /// customized view type's stereotype.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(string),
                                                  viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = "StereoTypeHierarchy",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Custom property whose value CreateViewDatas takes from the customized view type,
        /// defaulting to ManHours.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit),
                                                  viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = "WorkloadUnit",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Unlike DefaultWorkingTimeUnit, this has no database column; CreateViewDatas sets it from
        /// the customized view type, defaulting to Day.
        /// </summary>
        private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit),
                                                  viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = "TimeUnit",
                    IsBuiltInProperty = true
                };
            return col;
        }

        /// <summary>
        /// Runs the non-lazy manual composition sub-queries, each with an explicit id list: PROJECT
        /// sub-queries get value-stream project ids and ACTIVITY sub-queries get root activity ids.
        /// Lazy sub-queries and those of other entities are skipped. Both kinds point back at the
        /// base query's source table and return a constant ConstParentId column holding the context
        /// project id.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session,
                                                                       TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType,
                                                                       CustomizedViewType customizedViewType)
        {
            foreach (var subQuery in query.ManualViewCompositionSubQueries)
            {
                if (!subQuery.IsLazyLoaded)
                {
                    if (subQuery.SourceTable.EntityName == "PROJECT")
                    {
                        // Set the parent Project as queryContext
                        subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
                        // These settings and the context field name tie the sub-query rows to the
                        // base query's project rows through the constant ConstParentId column
                        // added below.
                        subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
                        subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
                        subQuery.ManuellViewCompositionContextFieldName =
                            "ConstParentId";

                        // The sub-query's own customized view type, if any, supplies the project
                        // context and the configured context elements.
                        var customizedViewTypeSubQuery = subQuery.QueryEntity as CustomizedViewType;

                        var projects = new List<Project>();
                        IEnumerable<CustomizedViewTypeContext> configuredContextElements = new List<CustomizedViewTypeContext>();

                        Project project;
                        if (customizedViewTypeSubQuery != null)
                        {
                            // The project comes from the sub-query view type's element context,
                            // resolved against the session's context or its default.
                            project =
                                customizedViewTypeSubQuery.GetElementContext(session, session.GetContextOrDefault()) as Project;
                            // add the context elements from the customizedViewTypeSubQuery into the list
                            configuredContextElements = customizedViewTypeSubQuery.ContextElements;

                            foreach (var contextElement in configuredContextElements)
                            {
                                var customizedViewTypeSubQueryContextProject = contextElement.ContextElement as Project;

                                if (customizedViewTypeSubQueryContextProject != null)
                                {
                                    // A hierarchical element contributes the project together with
                                    // what WithChildren yields when following value-stream
                                    // projects; a non-hierarchical one contributes just the
                                    // project. Elements that are not projects are ignored.
                                    if (contextElement.Hierarchical)
                                    {
                                        projects.AddRange(customizedViewTypeSubQueryContextProject.WithChildren(
                                                              p =>
                                                              p.ContainedValueStreams.Where(v => v.ValueStreamProject != null).Select(
                                                                  v => v.ValueStreamProject)));
                                    }
                                    else
                                    {
                                        projects.Add(customizedViewTypeSubQueryContextProject);
                                    }
                                }
                            }

                            // Keeps only entries whose ProjectKind is not Project and that are not
                            // archived, then removes duplicates that overlapping hierarchies can
                            // produce. The filter also drops a context project whose kind is
                            // Project.
                            projects = projects.Where(
                                proj => proj.ProjectKind != ProjectKind.Project && proj.ProjectStatus != ProjectStatusKind.Archived).Distinct().ToList();
                        }
                        else
                        {
                            // Without a sub-query view type, the project is the session context
                            // for the outer customized view type and no elements are configured.
                            project = session.GetContext(customizedViewType) as Project;
                        }

                        // The fallback applies only when no context elements are configured at
                        // all. If elements are configured but all of them are filtered out, the
                        // list stays empty and an empty id list is passed.
                        if (!projects.Any() && !configuredContextElements.Any() && project != null)
                        {
                            // Takes the direct value-stream projects of the context project with
                            // the same kind and status filter as above; this step does not
                            // recurse.
                            var containedValueStreamProjects = project.ContainedValueStreams.Where(vs => vs.ValueStreamProject != null).Select(
                                vs => vs.ValueStreamProject)
                                .Where(proj => proj.ProjectKind != ProjectKind.Project && proj.ProjectStatus != ProjectStatusKind.Archived);

                            projects.AddRange(containedValueStreamProjects);
                        }

                        // Ids are passed as strings and deduplicated.
                        var projectsIds = projects.Select(p => p.Id.ToString()).Distinct();
                        // Adds a constant column carrying the context project id, so project id 42
                        // gives "42 as ConstParentId"; with no project the value is 0.
                        var customProperties = new List<string> { string.Format("{0} as ConstParentId",
                            project != null ? project.Id : 0) };
                        treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, projectsIds, customProperties);
                    }
                    else if (subQuery.SourceTable.EntityName == "ACTIVITY")
                    {
                        // Set the parent Project as queryContext
                        subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
                        subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
                        subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
                        subQuery.ManuellViewCompositionContextFieldName =
                            "ConstParentId";

                        // Query all project activities
                        var projectSubQuery = query.ManualViewCompositionSubQueries.FirstOrDefault(sq => sq.SourceTable.EntityName == "PROJECT").SubQueries.FirstOrDefault();
                        projectSubQuery.WhereCondition = subQuery.WhereCondition;

                        foreach (var subQ in projectSubQuery.SubQueries)
                        {
                            if (subQ.SourceTable.EntityName == "ACTIVITY")
                            {
                                subQ.WhereCondition = subQuery.WhereCondition;
                            }
                        }

                        var customizedViewTypeSubQuery = subQuery.QueryEntity as CustomizedViewType;

                        var configuredContextElements = new List<CustomizedViewTypeContext>();
                        var rootActivities = new List<Activity>();

                        Project project;
                        Pattern pattern;
                        // With a sub-query view type, the project, the owning pattern and the
                        // context elements all come from it, and root activities are collected
                        // from those elements.
                        if (customizedViewTypeSubQuery != null)
                        {
                            project =
                                customizedViewTypeSubQuery.GetElementContext(session, session.GetContextOrDefault()) as Project;
                            pattern = customizedViewTypeSubQuery.GetOwningPattern();

                            configuredContextElements = customizedViewTypeSubQuery.ContextElements.ToList();

                            rootActivities = GetRootActivitiesFromContextElements(configuredContextElements);
                        }
                        else
                        {
                            project = session.GetContext(customizedViewType) as Project;
                            pattern = customizedViewType.GetOwningPattern();
                        }

                        // Inline creation scenario
                        if (!rootActivities.Any() && !configuredContextElements.Any())
                        {
                            // Inline-creation fallback, used only when no context elements are
                            // configured. Pattern activities are used when the owning pattern has
                            // any, otherwise the context project's root activities; with neither,
                            // the id list is empty.
                            if (pattern != null && pattern.PatternActivities.Any())
                            {
                                rootActivities.AddRange(pattern.PatternActivities);
                            }
                            else if (project != null)
                            {
                                rootActivities.AddRange(project.RootActivities);
                            }
                        }

                        // Activity ids are passed as strings and deduplicated; unlike the PROJECT
                        // branch, no kind or status filter applies.
                        var activityIds = rootActivities.Select(a => a.Id.ToString()).Distinct();

                        // Same constant column as in the PROJECT branch, set to 0 when no project
                        // is known.
                        var customProperties = new List<string> { string.Format("{0} as ConstParentId",
                            project != null ? project.Id : 0) };

                        treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, activityIds, customProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Collects activities from context elements. An activity element adds itself and a pattern
        /// element adds its pattern activities; each is expanded through ChildActivities when the
        /// element is hierarchical. Elements of any other type contribute nothing. Distinct removes
        /// repeats, so an activity configured directly and also reached through a hierarchical
        /// element appears once.
        /// </summary>
        private List<Activity> GetRootActivitiesFromContextElements(
            List<CustomizedViewTypeContext> configuredContextElements)
        {
            var rootActivities = new List<Activity>();
            foreach (var contextElement in configuredContextElements)
            {
                var customizedViewTypeSubQueryContextActivity = contextElement.ContextElement as Activity;
                if (customizedViewTypeSubQueryContextActivity != null)
                {
                    AddActivity(rootActivities, customizedViewTypeSubQueryContextActivity, contextElement.Hierarchical);
                }
                else
                {
                    var pattern = contextElement.ContextElement as Pattern;
                    if (pattern != null)
                    {
                        AddPatternActivities(rootActivities, pattern, contextElement.Hierarchical);
                    }
                }
            }

            return rootActivities.Distinct().ToList();
        }

        /// <summary>
        /// Applies the element's hierarchical flag to each pattern activity.
        /// </summary>
        private void AddPatternActivities(List<Activity> rootActivities, Pattern pattern, bool hierarchical)
        {
            foreach (var patternActivity in pattern.PatternActivities)
            {
                AddActivity(rootActivities, patternActivity, hierarchical);
            }
        }

        /// <summary>
        /// A hierarchical entry adds what WithChildren yields over ChildActivities; otherwise only
        /// the activity itself is added.
        /// </summary>
        private void AddActivity(List<Activity> rootActivities, Activity activity, bool hierarchical)
        {
            if (hierarchical)
            {
                rootActivities.AddRange(activity.WithChildren(a => a.ChildActivities));
            }
            else
            {
                rootActivities.Add(activity);
            }
        }

        /// <summary>
        /// Custom property whose value CreateViewDatas deserializes from the
        /// "GanttActivityLabelSettings" extension, or a default instance when that extension is
        /// absent.
        /// </summary>
        private TreeQueryProperty CreateActivityLabelSettingsProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(GanttActivityLabelSettings),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "ActivityLabelSettings",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Custom property filled in CreateViewDatas from the "GanttShowCriticalPath" bool setting.
        /// </summary>
        private TreeQueryProperty CreateShowCriticalPathProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(bool),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "ShowCriticalPath",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Sets Context to the single child customized view type only when there is exactly one
        /// child composition; with none or several, Context is left as it was.
        /// </summary>
        public override void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType,
                                                 TreeQuery treeQuery, ViewData contextViewData = null)
        {
            if (customizedViewType.ChildCustomizedViewTypeCompositions.Count == 1)
            {
                Context = customizedViewType.ChildCustomizedViewTypeCompositions.First().ChildCustomizedViewType;
            }
        }

        /// <summary>
        /// Custom property filled in CreateViewDatas from the
        /// "GanttInlineCreationOfActivitiesEnabled" bool setting.
        /// </summary>
        private TreeQueryProperty CreateInlineCreationOfActivitiesEnabledProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(bool),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "InlineCreationOfActivitiesEnabled",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Custom property filled separately for each project by GetIsCalendarExportPossible.
        /// </summary>
        private TreeQueryProperty CreateIsCalendarExportPossibleProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(bool),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "IsCalendarExportPossible",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Typed List&lt;string&gt;; CreateViewDatas fills it with the create-rights stereotype ids
        /// from ProjectPlanUtils, and only when additional settings with extensions exist.
        /// </summary>
        private TreeQueryProperty CreateActivityStereoTypeIdsWithCreateRightsProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(List<string>),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "ActivityStereoTypeIdsWithCreateRights",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Same as the create-rights property, filled with the ids returned for edit rights.
        /// </summary>
        private TreeQueryProperty CreateActivityStereoTypeIdsWithEditRightsProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(List<string>),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "ActivityStereoTypeIdsWithEditRights",
                IsBuiltInProperty = true
            };
            return col;
        }

        /// <summary>
        /// Custom property filled in CreateViewDatas from the "GanttHideExpanderButton" bool
        /// setting.
        /// </summary>
        private TreeQueryProperty CreateHideExpanderButtonProperty(TreeQueryTable attributeTable,
                                                                    ViewAttribute viewAttribute, string displayName)
        {
            var col = new TreeQueryCustomProperty(attributeTable, typeof(bool),
                                                  viewAttribute.Name, displayName)
            {
                BuiltInPropertyName =
                    "HideExpanderButton",
                IsBuiltInProperty = true
            };
            return col;
        }
    }
}
