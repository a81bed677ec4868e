/*
 * Builds the tree-grid query for project-user rows in a resource-assignment tree, and turns the
 * results into view data objects. It describes the live and revision tables: a project-user table
 * over an element base table, plus joins to the owning project and its stereotype. It also turns
 * view attributes into query properties. QueryViewData runs the base SQL query, then its
 * sub-queries, then CreateViewDatas, which maps each row, attaches activity-resource children
 * through the activity-resource service, fills stereotype hierarchies and, for root-level results
 * only, computes per-day workloads grouped by project. When the query is nested under a user tree,
 * SetQueryContextForViewTypeComposition ties it to the parent user query, and LoadSubTree later
 * walks the same child collections with a shrinking depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaServiceInterface;
using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid service for project-user rows. CreateViewDatas also derives per-project workload
    /// data from each row's activity-resource children.
    /// </summary>
    public class UserResourceAssignmentProjectUserTreeViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// View data type produced for each result row. CreateViewDatas instantiates exactly this
        /// type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(UserResourceAssignmentProjectUserTreeViewData); }
        }
        /// <summary>
        /// Root table of the query. Revision mode switches it, and its element base table, to the
        /// revision tables.
        /// </summary>
        public override TreeQueryMetaData.TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }
        /// <summary>
        /// Entity name and table name here agree with the live type id and logical table name set
        /// in GetQueryTable_ProjectUser.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"; }
        }

        public override string SourceEntityTableName
        {
            get { return "PROJECTUSER"; }
        }

        /// <summary>
        /// Resolves a navigation path from a table that has an element base table. "Project" joins
        /// the element's OwnerID to the project's element IElementID. "StereoType" joins the
        /// element's StereoTypeID to IStereoTypeID on the stereotype table itself. Any other path,
        /// or a parent table without an element base table, yields null.
        /// </summary>
        public override TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQueryMetaData.TreeQuery treeQuery,
            TreeQueryMetaData.TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {

            // Parent is IElement
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                // Both the navigation property and the target type must match. A path named
                // "Project" that points at another type falls through to null.
                if (viewTypePath.NavigationProperty == "Project" &&
                    viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"
                    )
                {
                    // The joined table takes a fresh alias from the tree query, so several joins
                    // to the same entity get distinct aliases. It inherits the parent's revision
                    // flag, so live tables only join live tables and revision tables only join
                    // revision tables.
                    return new TreeQueryMetaData.TreeQueryJoin(
                        viewTypeNavigationPath,
                        parentTable,
                        "IElement",
                        "OwnerID",
                        GetQueryTable_Project
                        (
                            treeQuery.CreateTableAlias("Project"),
                                parentTable.IsRevisionTable
                        ),
                        "IElement",
                        "IElementID")
                    {
                        // Marked built-in so the join is treated as part of this service's own
                        // definition.
                        IsBuiltIn = true
                    };

                }
                // The stereotype table has no base table, so the target base entity name passed
                // below is null and the join uses IStereoTypeID directly on that table.
                if (viewTypePath.NavigationProperty == "StereoType" &&
                    viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                {
                    return new TreeQueryMetaData.TreeQueryJoin(
                        viewTypeNavigationPath,
                        parentTable,
                        "IElement",
                        "StereoTypeID",
                        GetQueryTable_IStereoType(
                            treeQuery.CreateTableAlias("IStereoType"),
                            parentTable.IsRevisionTable),
                            null,
                        "IStereoTypeID")
                    {
                        IsBuiltIn = true
                    };

                }
            }
            return null;
        }

        /// <summary>
        /// Maps a view attribute to a query property by exact name, including the spaced names
        /// "Project Id", "StereoType Name" and "StereoType Id". Each case sets a matching
        /// BuiltInPropertyName, such as "ProjectId", which CreateViewDatas later uses to find the
        /// result column alias.
        /// </summary>
        public override TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(
            TreeQueryMetaData.TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute supplies the display name. Without one, the attribute's own
            // name is shown. For example, a customized "Name" shown as "Member" uses "Member".
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ProjectKind")
            {
                return CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Project Id")
            {
                return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ProjectStatus")
            {
                return CreateProjectStatusProperty(attributeTable, viewAttribute, displayName);
            }
            // An attribute name not listed above has no column mapping, so building the query
            // stops here.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data object per result row. With no parent row it reads the base query
        /// rows. With a parent row it reads only the sub-query rows under that parent. Stereotype
        /// hierarchies are filled after all rows exist, and workloads are computed only for the
        /// root-level call.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            string queryKey,
            TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {

            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> rows;
            if (parentViewDataResultRow == null)
            {
                rows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                rows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // No matching rows gives an empty list. The stereotype and workload steps below are
            // then skipped.
            if (rows == null)
            {
                return viewDatas;
            }
            foreach (Hashtable viewDataResultRow in rows)
            {
                var viewData = new UserResourceAssignmentProjectUserTreeViewData();

                // The query id is the customized view type's entity id when one exists, otherwise
                // the base view type's.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? ((object)viewType));
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;

                // The entity id is built by the source table from the row, at the query's context
                // revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(
                    session,
                    viewDataResultRow,
                    queryResult.TreeQuery.ContextRevisionPoint);

                // Each value is read through the alias registered under its BuiltInPropertyName
                // and cast directly. A value of another type, including DBNull, throws
                // InvalidCastException.
                viewData.ProjectKind = (ProjectKind)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]];
                // The project id and stereotype id come from the non-selectable id properties.
                // GetResultEntityId combines the raw id with the entity type name.
                viewData.ProjectId = queryResult.GetResultEntityId(viewDataResultRow,"ProjectId", "PROJECT");
                viewData.StereoTypeName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType");
                viewData.Name = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.TimeStamp = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                viewData.ProjectStatus = (ProjectStatusKind)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectStatus"]];
                // Columns beyond the built-in ones are passed through unchanged in
                // AdditionalValues.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

                // Must run before the workload calculation, which reads the ActivityResources
                // collection filled here.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
                    viewDataResultRow);

                // Starts each row with an empty lazy collection. LoadSubTree checks this
                // collection before walking extensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);

            }
            // StereoTypeHierarchy has no selectable column. It is filled afterwards from each view
            // data's StereoTypeId in one pass over the whole list.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // Workloads are computed only when this service produced the root rows. When it builds
            // rows under a parent user row, the workload step is skipped.
            if (parentViewDataResultRow == null)
            {
                CalculateResourceWorkloads(session, viewDatas.OfType<UserResourceAssignmentProjectUserTreeViewData>());
            }

            return viewDatas;
        }

        /// <summary>
        /// Groups the rows by project and makes one workload calculation per project, covering all
        /// of that project's users. The date range starts as the span of all their activity
        /// resources. If the first row is a live project user whose project has root activities,
        /// the range is replaced by the root-activity span and widened by that first user's
        /// calendar validities. Example: resources on days 3–20, root activities on days 1–31, and
        /// a calendar valid from day −10 give the range −10 to 31.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session, IEnumerable<UserResourceAssignmentProjectUserTreeViewData> projectUserViewDatas)
        {
            // With no rows there are no groups and nothing to compute.
            if (projectUserViewDatas.Count() == 0)
            {
                return;
            }

            var groupedProjects = projectUserViewDatas.GroupBy(projUser => projUser.ProjectId);
            foreach(var projectUsersGroup in groupedProjects)
            {
                // GroupBy never yields an empty group, so First() always returns a row. Its
                // ProjectId is the group key.
                EntityId projectId = projectUsersGroup.First().ProjectId;
                var projectUserIds = projectUsersGroup.Select(cur => cur.EntityId).ToList();
                // The sequence is lazy, so Count, Min and Max each re-enumerate it. Members whose
                // ActivityResources was never set, because no ActivityResources sub-result
                // existed, are skipped.
                var allResources = projectUsersGroup.Where(pu => pu.ActivityResources != null).SelectMany(pu => pu.ActivityResources.Items.Select(cur => cur));
                // Min and Max throw on an empty sequence, so a project whose users have no
                // activity resources gets no workload calculation, and its rows keep no
                // WorkloadsPerDay.
                if (allResources.Count() != 0)
                {
                    DateTime firstActivityDate = allResources.Min(resource => resource.ActivityStartDate);
                    DateTime lastActivityDate = allResources.Max(resource => resource.ActivityEndDate);

                    // The entity is loaded only when the first row's id is non-null and of the
                    // live project-user type. Otherwise the range stays as the resource span.
                    if (projectUsersGroup.First().EntityId != null && projectUsersGroup.First().EntityId.EntityTypeId == typeof(ProjectUser).FullName)
                    {
                        // Only this first user is loaded. Its project's root activities and its
                        // own calendars set the range for every user in the group.
                        var firstUser = EntityService.QueryEntity<ProjectUser>(session, projectUsersGroup.First().EntityId);
                        if (firstUser.Project.RootActivities.Any())
                        {
                            firstActivityDate = firstUser.Project.RootActivities.Min(resource => resource.StartDate);
                            lastActivityDate = firstUser.Project.RootActivities.Max(resource => resource.EndDate);

                            // Special case for projects with validity calendars:
                            // A resource can have work before the project start date due to calendar validities.
                            // In this case, a resource's first workload date should be set to the first validty date.
                            var validityCalendars = firstUser.Calendars.Where(cal => cal.ValidFromDate.HasValue);
                            // Start and end validities are checked separately. A calendar with
                            // only ValidToDate widens only the end.
                            var lastValidityCalendars = firstUser.Calendars.Where(cal => cal.ValidToDate.HasValue);
                            if (validityCalendars.Any())
                            {
                                // The start can only move earlier. For example, a root-activity
                                // start of day 1 and a validity start of day −10 give day −10,
                                // while a validity start of day 5 keeps day 1.
                                firstActivityDate = new DateTime(
                                    Math.Min(
                                        firstActivityDate.Ticks,
                                        validityCalendars.Min(cal => cal.ValidFromDate.Value.Ticks)));
                            }
                            if (lastValidityCalendars.Any())
                            {
                                lastActivityDate = new DateTime(
                                    Math.Max(
                                        lastActivityDate.Ticks,
                                        lastValidityCalendars.Max(cal => cal.ValidToDate.Value.Ticks)));
                            }

                            // Takes the min and max against the root-activity span again, so the
                            // range keeps covering the whole span of root activities.
                            if (firstUser.Project.RootActivities.Any())
                            {
                                firstActivityDate = new DateTime(
                                                                Math.Min(
                                                                    firstActivityDate.Ticks,
                                                                    firstUser.Project.RootActivities.Min(act => act.StartDate).Ticks));

                                lastActivityDate = new DateTime(
                                                                    Math.Max(
                                                                        lastActivityDate.Ticks,
                                                                        firstUser.Project.RootActivities.Max(act => act.EndDate).Ticks));
                            }
                        }
                    }

                    // Workloads are calculated per day over the final range for all project users
                    // of this group together. The result is shared by every row of the group.
                    var workloads = new ProjectResourceCalculationService().CalculateProjectResourceWorkloads(
                        session,
                        projectId,
                        projectUserIds,
                        firstActivityDate,
                        lastActivityDate,
                        Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit.Day);


                    SetResourceWorkloads(session, projectUsersGroup, workloads);
                }
            }
        }

        /// <summary>
        /// Gives each row its per-day workload values, cut from the group's shared workload result
        /// using the row's entity id and its own activity resources. Rows without an
        /// ActivityResources collection are left unchanged.
        /// </summary>
        void SetResourceWorkloads(RiaSession session, IEnumerable<UserResourceAssignmentProjectUserTreeViewData> resultViewDatas, ProjectResourcesWorkloadViewData workloads)
        {
            foreach (var vd in resultViewDatas)
            {
                if (vd.ActivityResources == null)
                {
                    continue;
                }
                vd.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(
                   ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(
                       session,
                       workloads,
                       vd.EntityId,
                       vd.ActivityResources.Items));
            }
        }

        /// <summary>
        /// Fills a row's child collections from the sub-query results. Only tree-query compositions
        /// are considered, and only the "ActivityResources" role produces children. Other roles are
        /// passed over.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            UserResourceAssignmentProjectUserTreeViewData viewData,
            Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                // If the sub-query has no result for this key, ActivityResources stays null. Later
                // steps skip rows with a null collection.
                if (viewTypeComposition.ChildRoleName == "ActivityResources")
                {
                    var childQueryResult = SubQueryResult(queryResult, childQueryKey);
                    if (childQueryResult != null)
                    {
                        // The child service is cast to the activity-resource service, so any other
                        // service registered for that child view type throws InvalidCastException.
                        // The current row is passed as the parent row, so the child sees only its
                        // own sub-rows.
                        var childViewDatas = ((ResourceAssignmentActivityResourceTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                            .InternalCreateViewDatas(session,
                                                     childViewType,
                                                     childCustomizedViewType,
                                                     childQueryKey,
                                                     childQueryResult,
                                                     viewDataSqlResultRow);
                        viewData.ActivityResources = new ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>(childViewDatas.Cast<ResourceAssignmentActivityResourceTreeViewData>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// The base query runs before its sub-queries, and the manual-composition step comes last.
        /// The empty override below makes that last step add nothing. View datas are built with a
        /// null parent row, so this path computes workloads.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQueryMetaData.TreeQuery query,
            TreeQueryMetaData.TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// Resets the additional child rows to an empty lazy collection and marks the lazy children
        /// as loaded. No child query runs here.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            UserResourceAssignmentProjectUserTreeViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {

            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads deeper levels for an already built row. Without a request, depth 0 means the row
        /// is complete. A larger depth reloads lazy children and recurses into activity-resource
        /// children and extensions with depth − 1. With a request, DontRefresh stops immediately,
        /// and children are visited only when the request has a sub-request for their view data id.
        /// </summary>
        public override void LoadSubTree(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ViewData viewData,
            SubTreeRequest subTreeRequest,
            int depth,
            IEnumerable<Filter> filters)
        {
            var myViewData = viewData as UserResourceAssignmentProjectUserTreeViewData;
            if (myViewData == null)
            {
                // Only rows built by this service carry the ActivityResources collection walked
                // below.
                throw new ArgumentException("view data must be of type UserResourceAssignmentProjectUserTreeViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    // This view data already contains the requested data (implicitly defined by the depth parameter).
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, myViewData, subTreeRequest,
                    depth, filters);
            }
            else
            {
                // DontRefresh takes precedence over AreLazyChildrenLoaded.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                else if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, myViewData, subTreeRequest,
                        depth, filters);
                }
            }

            // Runs for every case that did not return early. The lazy reset above does not touch
            // ActivityResources, so children built by CreateViewDatas are still walked.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                if (viewTypeComposition.ChildRoleName == "ActivityResources" && myViewData.ActivityResources != null)
                {
                    childViewDatas = myViewData.ActivityResources.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            // Depth shrinks by one per level. For example, depth 2 reaches
                            // children with depth 1 and grandchildren with depth 0, where a null
                            // request returns at once.
                            childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childRequest;
                            // Children without a matching sub-request are skipped, not loaded.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childRequest))
                            {
                                childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childRequest,
                                    depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // Extension rows go one level deeper as well, with the same request.
            if (myViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, myViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Applies only when the parent query's source table is the user table and the parent view
        /// type is the user resource-assignment tree. In that case the parent context points to the
        /// parent's source table identifier. A hidden long-valued "USER" column property on this
        /// query's source table is added and registered as ContextProperty. Any other parent leaves
        /// this query's context unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryMetaData.TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "USER" &&
                    viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserResourceAssignmentUserTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var property = new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                    thisQuery.SourceTable,
                    typeof(long),
                    "USER"
                );
                property.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(property);
                thisQuery.ContextProperty = property;
            }
        }

        /// <summary>
        /// Extensions get no parent context from this service.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(
            TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryMetaData.TreeQuery thisQuery,
            ViewTypeExtension viewTypeExtension)
        {
        }

        /// <summary>
        /// Compositions are loaded with the main query, never deferred. CreateViewDatas relies on
        /// that when it reads sub-query results directly.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
          TreeQueryMetaData.TreeQuery parentQuery,
          ViewType parentViewType,
          ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is manual. This matches the empty
        /// ExecuteSqlManualViewCompositionSubQueries override.
        /// </summary>
        public override bool IsManualViewTypeComposition(
            TreeQueryMetaData.TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(
            TreeQueryMetaData.TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Builds the project-user table in live or revision form, with an element base table under
        /// the same alias plus "_IElement". For example, alias "ProjectUser1" gives base alias
        /// "ProjectUser1_IElement".
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryMetaData.TreeQueryTable(
                    getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER",
                    "PROJECTUSER",
                    tableAlias,
                    getRevisionTable);

            // Revision rows have their own row id, keep the entity id in ProjectUserID, and carry
            // a revision point column. Live rows use ID for both the row id and the entity id.
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ProjectUserRevisionID";
                queryTable.EntityIdentifierField = "ProjectUserID";
                queryTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        /// <summary>
        /// Describes the element base table shared by project users and projects. Only the revision
        /// form has revision-kind and deleted-stub columns. Both forms keep the hierarchical owner
        /// path and act as owner of user-defined properties, keyed by stereotype through
        /// StereoTypeID, the same column the stereotype join uses.
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryMetaData.TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement",
                "IElement",
                tableAlias,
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

            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";

            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }

        /// <summary>
        /// Custom and not selectable: no SQL column backs this property. CreateViewDatas fills it
        /// afterwards through StereoTypeSqlService.
        /// </summary>
        private TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        private TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectKindProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                attributeTable, typeof(ProjectKind), viewAttribute.Name, displayName,
                "PROJECTKIND")
            {
                BuiltInPropertyName = "ProjectKind",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// The column is ID on a live table and ProjectID on a revision table. These match the
        /// project table's live row id and revision entity id. The property is not selectable, and
        /// its value is read back through GetResultEntityId.
        /// </summary>
        private TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectIdProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                attributeTable, typeof(long), viewAttribute.Name, displayName,
                attributeTable.IsRevisionTable ? "ProjectID" : "ID")
            {
                BuiltInPropertyName = "ProjectId",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        /// <summary>
        /// The stereotype table has no base table. IStereoTypeID is the entity id in both forms,
        /// which lets the stereotype id property and the join use the same column name either way.
        /// </summary>
        public TreeQueryMetaData.TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryMetaData.TreeQueryTable(
                getRevisionTable ? "IStereoTypeRevision" : "IStereoType",
                "IStereoType",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IStereoTypeRevisionID";
                queryTable.EntityIdentifierField = "IStereoTypeID";
                queryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.VersionField = "Version";
            }
            else
            {
                queryTable.TableIdentifierField = "IStereoTypeID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.VersionField = "Version";
            }

            return queryTable;
        }


        /// <summary>
        /// Same layout as the project-user table: live ID as entity id, ProjectID in revision rows,
        /// and an element base table under the alias plus "_IElement".
        /// </summary>
        public TreeQueryMetaData.TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryMetaData.TreeQueryTable(
                    getRevisionTable ? "ProjectRevision" : "PROJECT",
                    "PROJECT",
                    tableAlias,
                    getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ProjectRevisionID";
                queryTable.EntityIdentifierField = "ProjectID";
                queryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        private TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads IStereoTypeID, which is the entity id column in both forms of the stereotype
        /// table.
        /// </summary>
        private TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        /// <summary>
        /// Name comes from the attribute table's element base table, not from the attribute table
        /// itself.
        /// </summary>
        private TreeQueryMetaData.Properties.TreeQueryProperty CreateNameProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {

            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                        attributeTable.BaseTableByEntityName("IElement"),
                        typeof(string),
                        viewAttribute.Name,
                        displayName,
                        "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true
            };

        }

        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQueryMetaData.TreeQuery query, TreeQueryMetaData.TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// TimeStamp is also read from the element base table and typed DateTime, matching the cast
        /// in CreateViewDatas.
        /// </summary>
        private TreeQueryMetaData.Properties.TreeQueryProperty CreateTimeStampProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                        attributeTable.BaseTableByEntityName("IElement"),
                        typeof(DateTime),
                        viewAttribute.Name,
                        displayName,
                        "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
            };
        }

        private TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectStatusProperty(TreeQueryMetaData.TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                attributeTable, typeof(ProjectStatusKind), viewAttribute.Name, displayName,
                "PROJECTSTATUS")
            {
                BuiltInPropertyName = "ProjectStatus",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Returning null adds no condition beyond the caller's filters.
        /// </summary>
        protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQueryMetaData.TreeQuery query, IEnumerable<Filter> filters)
        {
            return null;
        }

        /// <summary>
        /// Builds a condition that keeps rows whose project status is not Archived. The status is
        /// resolved through the ProjectUser.Project path and compared as enum text.
        /// </summary>
        private ConditionBase CreateArchivedProjectCondition()
        {
            var condition = new QueryCondition()
            {
                PropertyName = "ProjectStatus",
                NavigationPath = "ProjectUser.Project",
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Enum.ToString(),
                Param = ProjectStatusKind.Archived.ToString(),
                SqlOperator = "!="
            };

            return condition;
        }

        /// <summary>
        /// Archived content is included in this tree grid's results.
        /// </summary>
        public override bool ShowArchivedContent
        {
            get { return true; }
        }
    }

}
