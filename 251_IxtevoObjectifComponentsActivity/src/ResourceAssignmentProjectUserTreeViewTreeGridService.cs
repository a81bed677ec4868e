/*
 * Serves a tree grid of the users assigned to a project: each user has their activity assignments
 * as child rows and a per-day workload. QueryViewData runs the SQL base query and its sub-queries.
 * CreateViewDatas then turns each result row into a view data, fills the activity-resource
 * children from the matching sub-query through the activity-resource tree service, and passes all
 * users to the workload calculation. The GetQueryTable methods, the join factory and the property
 * creators describe the tables, joins and columns the tree query selects. Their built-in property
 * names are the keys CreateViewDatas later uses to read each row. LoadSubTree walks the built view
 * data again, resetting lazy child collections and recursing into child services with a depth that
 * drops by one per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid query service whose rows come from the PROJECTUSER table. The framework base class
    /// drives it through these overrides. It builds no state of its own between calls, so each
    /// method works only from its arguments and the session.
    /// </summary>
    public class ResourceAssignmentProjectUserTreeViewTreeGridService : TreeGridServiceBase
    {
        public override Type ViewDataType => typeof(ResourceAssignmentProjectUserTreeViewData);

        /// <summary>
        /// Whether live or revision rows are read is decided by the caller's flag. The table comes
        /// back already chained to its IElement base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Must name the same entity that GetQueryTable_ProjectUser sets as EntityTypeId for live
        /// tables.
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";

        /// <summary>
        /// Matches the entity name given to the table by GetQueryTable_ProjectUser, which is also
        /// the name the join factory compares against.
        /// </summary>
        public override string SourceEntityTableName => "PROJECTUSER";

        /// <summary>
        /// Only two navigations are built in: from a PROJECTUSER table to its User, and from a USER
        /// table to its DatabaseUser. Any other path, parent or target type gives null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // All three conditions must hold. A User navigation on another parent table, or one
            // pointing to a different type, falls through.
            if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                // The joined column follows the revision mode of the parent, UserID on revision
                // tables and ID on live ones. These are the entity identifier fields
                // GetQueryTable_User sets, so live and revision queries each join on the entity
                // id.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID")
                {
                    IsBuiltIn = true
                };
            }
            // The parent check uses "USER", the entity name GetQueryTable_User gives its table, so
            // this join can only follow the PROJECTUSER-to-User join above.
            if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                // DatabaseUserID is the entity identifier of DatabaseUser tables in both live and
                // revision mode, so one column name serves both.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID")
                {
                    IsBuiltIn = true
                };
            }
            return null;
        }

        /// <summary>
        /// Maps the five supported view attribute names to their creators. Each creator marks its
        /// property as built in under a fixed key that CreateViewDatas reads back.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized view attribute replaces the plain attribute name as the displayed
            // label. Without one, the attribute's own name is shown.
            var displayName = customizedViewAttribute != null
                ? customizedViewAttribute.DisplayName
                : viewAttribute.Name;
            if (viewAttribute.Name == "User IsDisabled")
            {
                return CreateUserIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "User Id")
            {
                return CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "DatabaseUser Id")
            {
                return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name other than the five listed ends the query setup with an
            // exception, so a new attribute on this view type needs its own branch here.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data per result row. With no parent row it reads the base query rows;
        /// with a parent row it reads only the sub-query rows that belong to that parent under
        /// queryKey. Workloads are computed once for the whole batch after all rows exist.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var projectUserViewDatas = new List<ViewData>();
            IEnumerable<Hashtable> baseQueryResultsRows;
            if (parentViewDataResultRow == null)
            {
                baseQueryResultsRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                baseQueryResultsRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // No rows means an empty list is returned and the workload calculation is not reached.
            if (baseQueryResultsRows == null)
                return projectUserViewDatas;

            foreach (Hashtable baseQueryResultRow in baseQueryResultsRows)
            {
                // QueryId prefers the customized view type over the plain one. UserIsDisabled
                // becomes false when the column is null or not a bool. Name is a plain cast, so a
                // null column stays null. TimeStamp needs a DateTime in the row. The built-in keys
                // here match the BuiltInPropertyName values set by the property creators.
                ResourceAssignmentProjectUserTreeViewData projectUserViewData = new ResourceAssignmentProjectUserTreeViewData()
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, baseQueryResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    UserIsDisabled = (baseQueryResultRow[queryResult.BuiltInPropertyQueryResultAliases["UserIsDisabled"]] as bool?).GetValueOrDefault(),
                    UserId = queryResult.GetResultEntityId(baseQueryResultRow, "UserId", "USER"),
                    Name = (string)baseQueryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    DatabaseUserId = queryResult.GetResultEntityId(baseQueryResultRow, "DatabaseUserId", "DatabaseUser"),
                    TimeStamp = (DateTime)baseQueryResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(baseQueryResultRow),
                };

                // Must run before CalculateResourceWorkloads: it fills ActivityResources, which
                // the workload step reads to find date ranges and to skip users.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, projectUserViewData, baseQueryResultRow);

                // set default collection for unloaded children
                projectUserViewData.AdditionalChildRows =
                    new LazyViewDataCollection<ViewData>(0);
                // Users are added even when they got no activity resources. Such users still
                // contribute an id to the workload calculation but receive no per-day values.
                projectUserViewDatas.Add(projectUserViewData);
            }
            //Calculate the resource workloads for each resource depending on the resource assignment.
            CalculateResourceWorkloads(session, projectUserViewDatas.OfType<ResourceAssignmentProjectUserTreeViewData>());
            return projectUserViewDatas;
        }

        /// <summary>
        /// Computes per-day workloads only when the session context is a Project and there is at
        /// least one user. In every other case the view datas keep whatever WorkloadsPerDay they
        /// had.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentProjectUserTreeViewData> projectUserViewDatas)
        {
            if (!(session.GetContext() is Project) || projectUserViewDatas.Count() == 0)
            {
                return;
            }

            // The project entity is loaded to read its root activities, which widen the date range
            // below.
            EntityId contextId = EntityService.GetEntityId(session, session.GetContext());
            Project currentProject = EntityService.QueryEntity<Project>(session, contextId);
           
            // Holds the ids of all users in the batch, including those without activity resources.
            List<EntityId> resourceIds =
                projectUserViewDatas.Select(cur => cur.EntityId).ToList();
            
            // Deferred query: it is enumerated again by Count, Min and Max, and it reads
            // ActivityResources, which is only set when the sub-query returned rows, so users
            // without that sub-result are skipped.
            IEnumerable<ResourceAssignmentActivityResourceTreeViewData> resources =
                projectUserViewDatas.Where(pu => pu.ActivityResources != null).SelectMany(pu => pu.ActivityResources.Items.Select(cur => cur));
            
            // With no assignments at all there is no date range to compute, so no workloads are
            // set.
            if (resources.Count() == 0)
            {
                return;
            }
            // Find out the lowest and highest dates from the activities to users.
            // Those two dates determine the complete timespan for the calculation.
            DateTime resourceAssignmentsMinStart = resources.Min(resource => resource.ActivityStartDate);
            // Start dates and end dates are taken separately, so the range runs from the earliest
            // start to the latest end, even if these come from different assignments.
            DateTime resourceAssignmentsMaxEnd = resources.Max(resource => resource.ActivityEndDate);
            // The project's root activities can stretch the range further. For example, if
            // assignments run from day 5 to day 12 and root activities from day 1 to day 9, the
            // calculation covers day 1 to day 12.
            DateTime rootActivitiesMinStart = currentProject.RootActivities.Min(act => act.StartDate);
            DateTime rootActivitiesMaxEnd = currentProject.RootActivities.Max(act => act.EndDate);

            if (rootActivitiesMinStart < resourceAssignmentsMinStart)
                resourceAssignmentsMinStart = rootActivitiesMinStart;
            if (rootActivitiesMaxEnd > resourceAssignmentsMaxEnd)
                resourceAssignmentsMaxEnd = rootActivitiesMaxEnd;
            
            // A fresh calculation service is created per batch. It receives the project id, all
            // user ids and the widened range, and works in day units.
            ProjectResourceCalculationService calculationService = new ProjectResourceCalculationService();
            ProjectResourcesWorkloadViewData workloads = calculationService.CalculateProjectResourceWorkloads(
                session,
                contextId,
                resourceIds,
                resourceAssignmentsMinStart,
                resourceAssignmentsMaxEnd,
                TimeUnit.Day);

            // Set the resource workloads received from the calculation service.
            SetResourceWorkloads(session, projectUserViewDatas, workloads);
        }
        
        /// <summary>
        /// Sets the workload view data objects to the corresponding result view data instances.
        /// </summary>
        /// <param name="session">RiaSession for accessing the database.</param>
        /// <param name="resultViewDatas">The view data objects that should receive the calculated resource workloads.</param>
        /// <param name="workloads">Calculated resource workloads for the projectUserViewDatas</param>
        private void SetResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentProjectUserTreeViewData> resultViewDatas, ProjectResourcesWorkloadViewData workloads)
        {
            // Pairs each user with the shared workload result by the user's entity id.
            foreach (ResourceAssignmentProjectUserTreeViewData projectUserViewData in resultViewDatas)
            {
                // Users whose ActivityResources sub-query gave no rows get no WorkloadsPerDay,
                // matching the skip in the resources query above.
                if (projectUserViewData.ActivityResources == null)
                {
                    continue;
                }
                // The per-day values are derived from the batch workloads and only this user's
                // activity resources.
                var activityResourceWorkloadPerDay = ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(session, workloads, projectUserViewData.EntityId, projectUserViewData.ActivityResources.Items);
                projectUserViewData.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(activityResourceWorkloadPerDay);
            }
        }

        /// <summary>
        /// Fills the child collections of one user from sub-query results already fetched. Only the
        /// composition with role name ActivityResources is turned into children; other tree-query
        /// compositions are walked but produce nothing here.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            ResourceAssignmentProjectUserTreeViewData viewData,
            Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                // Compositions whose child view type is not a tree-query view type are skipped
                // entirely.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // The sub-query key is derived from the parent query and the composition, and
                    // it is what SubQueryResult looks results up by.
                    var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == "ActivityResources")
                    {
                        // The viewData class doesn't define sub-query results to legacy trees efficiently.
                        // The sub-query results need to be casted several times and brought into a list instead
                        // of a viewdata collection to fit the legacy structure.
                        var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        // A missing sub-query result leaves ActivityResources null, which later
                        // steps treat as a user without assignments.
                        if (subQueryResult != null)
                        {
                            // The child service is cast to the activity-resource service so that
                            // its InternalCreateViewDatas can be called. The parent row is passed
                            // so that only rows belonging to this user are built.
                            var activityResourcesData = ((ResourceAssignmentActivityResourceTreeViewTreeGridService)
                                GetTreeGridQueryService(session,
                                    viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
                            // Every child view data must be a
                            // ResourceAssignmentActivityResourceTreeViewData; Cast throws on any
                            // other type.
                            var castedActivityResources = activityResourcesData.Cast<ResourceAssignmentActivityResourceTreeViewData>().ToList();
                            viewData.ActivityResources = new ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>(castedActivityResources);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Entry point for a full query. The order matters, because CreateViewDatas reads sub-query
        /// results from sqlService.Result, so the base query and all sub-queries must have run
        /// first.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            // Gives manual compositions a chance to add their own results. This class's
            // implementation adds none.
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            
            // A null parent row makes CreateViewDatas read the base query rows rather than
            // sub-query rows.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        
        /// <summary>
        /// Resets the user's lazy child rows to an empty collection and marks them as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,  CustomizedViewType customizedViewType, ViewType viewType, ResourceAssignmentProjectUserTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AdditionalChildRows =
                new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }
        /// <summary>
        /// Refreshes one user's subtree and then recurses into its activity-resource children and
        /// view-type extensions, with one less level of depth each time.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var projectUserViewData = viewData as ResourceAssignmentProjectUserTreeViewData;
            if (projectUserViewData == null)
            {
                // Only this service's own view data type can be refreshed here.
                throw new ArgumentException("view data must be of type ResourceAssignmentProjectUserTreeViewData", "viewData");
            }
            //false if partial loading of tree (If Tree is not completly loaded for performance )
            if (subTreeRequest == null)
            {
                // With no request, depth counts the levels still to load. For example, a call with
                // depth 2 reloads this user, its children get 1, and their children get 0 and
                // return at once.
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectUserViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request flagged DontRefresh stops the walk at this node, so none of its
                // children are visited either.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // Lazy children are reset only when the request says they had been loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectUserViewData, subTreeRequest, depth, filters);
                }
            }
            // Uses the ActivityResources children built during the query. The tree is not queried
            // again here.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridServiceBase = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    // Other compositions, or a user without activity resources, leave
                    // childViewDatas null and are skipped.
                    if (viewTypeComposition.ChildRoleName == "ActivityResources" && projectUserViewData.ActivityResources != null)
                    {
                        childViewDatas = projectUserViewData.ActivityResources.Items;
                    }

                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // Without a request every child is refreshed. With a request only
                            // children that have a sub-request under their ViewDataId are visited.
                            if (subTreeRequest == null)
                            {
                                treeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubTreeRequest))
                            {
                                treeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
            // Extension rows are refreshed at depth minus one, the same level as the composition
            // children.
            if (projectUserViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, projectUserViewData.AdditionalChildRows.Items,
                    subTreeRequest, depth - 1, filters);
            }
        }
        //################# TreeQuery Relation Setup Implementation ####################################################
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Links the child query to a parent query only when the parent reads PROJECT rows for
            // the ProjectResourceActivityAssignmentViewData view. For any other parent this method
            // changes nothing.
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceActivityAssignmentViewData")
            {
                // The parent's source table and its entity identifier alias and field are what
                // child rows are matched against.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID lives on the IElement base table, so the property is placed there rather
                // than on the PROJECTUSER table itself.
                TreeQueryColumnValueProperty contextIdentifierProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID")
                {
                    IsHidden = true // don't show property OwnerID in the result filter attribute box
                };
                thisQuery.TreeQueryProperties.Add(contextIdentifierProperty);
                // The hidden OwnerID property becomes the context property, tying each project
                // user row to the project identifier of the parent query.
                thisQuery.ContextProperty = contextIdentifierProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // No view-type extension can have this service as its parent query.
            throw new NotSupportedException();
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Compositions under this view type are always loaded eagerly, never lazily.
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Returning false means no composition is treated as manual, in line with the empty
            // ExecuteSqlManualViewCompositionSubQueries.
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// This service builds no standalone tree grid; its rows come only through QueryViewData
        /// and CreateViewDatas.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Follows the same live/revision layout as the other GetQueryTable methods, with
        /// SystemUser names.
        /// </summary>
        public TreeQueryTable GetQueryTable_SystemUser(string tableAlias, bool getRevisionTable)
        {
            // The first name is the physical table and depends on the flag. The second is the
            // entity name, which stays the same in both modes.
            var table = new TreeQueryTable(getRevisionTable ? "SystemUserRevision" : "SystemUser", "SystemUser", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "SystemUserRevisionID";
                table.EntityIdentifierField = "SystemUserID";
                table.RevisionPointIdentifierField = "SystemUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SystemUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "SystemUserID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.SystemUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table alias is derived from this alias. For example, alias "U1" gives
            // "U1_IElement", keeping the alias unique when several tables share the IElement base.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// IElement is the base of every table here. Only its tables carry version, revision-kind,
        /// deleted-stub and hierarchy fields, so those columns are reached through the base-table
        /// chain.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // In revision mode each row has its own revision id, while EntityIdentifierField
                // still names the entity's id, so both live and revision rows resolve to the same
                // entity.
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
            // These settings apply in both modes. They give the hierarchy path column and make
            // IElement the owner of user-defined properties, keyed by stereotype id.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }
        /// <summary>
        /// The live table is PROJECTUSER with identifier column ID. The revision table uses
        /// ProjectUserRevision with separate revision and entity ids.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ProjectUserRevisionID";
                table.EntityIdentifierField = "ProjectUserID";
                table.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // Chaining the IElement base here is what lets CreateTimeStampProperty and the OwnerID
            // context property find their columns via BaseTableByEntityName.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;


        }
        #region Property creators for each property.

        /// <summary>
        /// Reads ISDISABLED from the table the attribute is attached to. Its built-in name
        /// UserIsDisabled is the key CreateViewDatas reads the value with.
        /// </summary>
        private TreeQueryProperty CreateUserIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable,
                typeof(bool), viewAttribute.Name, displayName, "ISDISABLED");
            result.BuiltInPropertyName = "UserIsDisabled";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Chooses UserID on revision tables and ID on live ones, the same rule as the User join.
        /// Not selectable, so it only feeds the UserId entity id in the view data.
        /// </summary>
        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable,
                typeof(long), viewAttribute.Name, displayName,
                attributeTable.IsRevisionTable ? "UserID" : "ID");
            result.BuiltInPropertyName = "UserId";
            result.IsBuiltInProperty = true;
            result.IsSelectable = false;
            return result;
        }

        /// <summary>
        /// Name is taken from the FullName column of the attribute's table.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable,
                typeof(string), viewAttribute.Name, displayName, "FullName");
            result.BuiltInPropertyName = "Name";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Not selectable; it only supplies the DatabaseUserId entity id read through
        /// GetResultEntityId.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable,
                typeof(long), viewAttribute.Name, displayName, "DatabaseUserID");
            result.BuiltInPropertyName = "DatabaseUserId";
            result.IsBuiltInProperty = true;
            result.IsSelectable = false;
            return result;
        }

        #endregion
        /// <summary>
        /// Same live/revision layout as the other tables. DatabaseUserID is the entity identifier
        /// in both modes, which the DatabaseUser join relies on.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "DatabaseUserRevisionID";
                table.EntityIdentifierField = "DatabaseUserID";
                table.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "DatabaseUserID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// The live table is named USER with identifier ID, and the revision table UserRevision
        /// identifies its entity by UserID. These are the column names the User join and
        /// CreateUserIdProperty select between.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "UserRevisionID";
                table.EntityIdentifierField = "UserID";
                table.RevisionPointIdentifierField = "UserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// Adds no manual sub-queries, so QueryViewData's results come only from the base query and
        /// the standard sub-queries.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// TimeStamp is read from the IElement base table of the attribute table, so it requires
        /// that table to have an IElement base, as every GetQueryTable method here sets up.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            result.BuiltInPropertyName = "TimeStamp";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Archived content is included in this view's results.
        /// </summary>
        public override bool ShowArchivedContent => true;
    }
}
