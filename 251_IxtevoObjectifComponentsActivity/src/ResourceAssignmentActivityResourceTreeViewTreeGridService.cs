/*
 * Builds and runs the tree-grid query for activity resources and turns its SQL result rows into
 * ResourceAssignmentActivityResourceTreeViewData items. GetSourceTable and the GetQueryTable_*
 * builders describe the table chain: each entity table (or its revision table) sits on an IElement
 * base table. CreateQueryJoinForViewTypePath adds joins to activity, project, resource request,
 * project group and stereotype, and CreateProperty maps view attribute names to result columns.
 * QueryViewData runs the base query and its sub queries, then CreateViewDatas reads each row,
 * attaches child view datas for working times and project user, fills stereotype hierarchies, and
 * computes per-day working times. LoadSubTree walks the attached children again when a subtree is
 * requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Query service for one view type: it names the view data type, source entity and table, and
    /// supplies the joins, properties, filter and view-data construction that the
    /// TreeGridServiceBase query engine calls into.
    /// </summary>
    public class ResourceAssignmentActivityResourceTreeViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Tells the base service which view data class this service produces; CreateViewDatas
        /// builds instances of this same type.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ResourceAssignmentActivityResourceTreeViewData);
            }
        }

        /// <summary>
        /// Source table for the query root: the ActivityResource table (or its revision table) with
        /// its IElement base table already attached under the alias plus "_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full entity name of the query source, the same string GetQueryTable_ActivityResource
        /// uses for EntityTypeId on the non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
            }
        }

        /// <summary>
        /// Table-level entity name of the source; it matches the EntityName that
        /// GetQueryTable_ActivityResource gives its table and that the join branches below test
        /// with parentTable.EntityName.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "ACTIVITYRESOURCE";
            }
        }

        /// <summary>
        /// Builds the SQL join for a navigation step from parentTable to a related entity. The
        /// branches are tested top to bottom and the first match wins, so order matters: for an
        /// ActivityResource parent asking for "Project", the ACTIVITYRESOURCE branch joins through
        /// its PROJECT column before the later IElement/OwnerID branch is reached. Every join
        /// returned is marked IsBuiltIn, and the joined table is a revision table exactly when the
        /// parent is one.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Activity join: any parent with an IElement base table is linked through its
            // IElement.OwnerID to the activity's IElement.IElementID, so the activity is found as
            // the owning element of the parent.
            if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "Activity"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                // Both sides name "IElement" as the table to join on, because OwnerID and
                // IElementID live on the IElement base tables, not on the entity tables
                // themselves.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
            }
            else if (parentTable.EntityName == "ACTIVITYRESOURCE"
                && viewTypePath.NavigationProperty == "Project"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                // On a revision table the row key is the revision id, so the join targets
                // ProjectID (the entity id) there; on a live table it targets ID. Example: a
                // revision row with ProjectRevisionID 40 and ProjectID 7 is matched by PROJECT =
                // 7, not 40.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECT", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectID" : "ID") { IsBuiltIn = true };
            }
            else if (parentTable.EntityName == "ACTIVITYRESOURCE"
                && viewTypePath.NavigationProperty == "ResourceRequest"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest")
            {
                // Same pattern as the project join: parent column RESOURCEREQUEST against
                // ResourceRequestID on revision tables or ID on live tables.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "RESOURCEREQUEST", GetQueryTable_ResourceRequest(treeQuery.CreateTableAlias("ResourceRequest"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ResourceRequestID" : "ID") { IsBuiltIn = true };
            }
            else if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "Project"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
            }
			else if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "StereoType"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // The target base-table name is null because GetQueryTable_IStereoType builds no
                // base table, so the key column is taken from the stereotype table itself.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
            }
            else if (parentTable.EntityName == "ACTIVITYRESOURCE"
                && viewTypePath.NavigationProperty == "ProjectGroup"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTGROUP", GetQueryTable_ProjectGroup(treeQuery.CreateTableAlias("ProjectGroup"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectGroupID" : "ID") { IsBuiltIn = true };
            }
            else if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "Project"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
            }
            // Any other combination of parent table, navigation property and target type gets no
            // join from this service.
            return null;
        }

        /// <summary>
        /// Maps a view attribute to a query property by its Name, using exact, case-sensitive
        /// string matches. The display name comes from the customized attribute when one is given,
        /// else the attribute's own name. Any name not listed throws "Invalid property name", so a
        /// new attribute needs a branch here and a matching read in CreateViewDatas.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "PlannedWorkingTimeUnit")
            {
                return CreatePlannedWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkingTime")
            {
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "TotalPlannedWorkingTime")
            {
                return CreateTotalPlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "RemainingWorkingTimeUnit")
            {
                return CreateRemainingWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "RemainingWorkingTime")
            {
                return CreateRemainingWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkingTimeOnFirstDay")
            {
                return CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkingTimeOnLastDay")
            {
                return CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity Id")
            {
                return CreateActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity StartDate")
            {
                return CreateActivityStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity EndDate")
            {
                return CreateActivityEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Project Project Id")
            {
                return CreateProjectProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ResourceRequest Project Id")
            {
                return CreateResourceRequestProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "WorkloadUnit")
            {
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Workload")
            {
                return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ProjectGroup Project Id")
            {
                return CreateProjectGroupProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity FixedPlannedWorkload")
            {
                return CreateActivityFixedPlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity SchedulingKind")
            {
                return CreateActivitySchedulingKindProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Activity WorkloadFromRequirements")
            {
                return CreateActivityWorkloadFromRequirementsProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            else
                throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Each Create*Property below binds one result column of attributeTable to a
        /// BuiltInPropertyName. CreateViewDatas looks the result alias up by that
        /// BuiltInPropertyName, so the two strings have to stay identical.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEUNIT") { BuiltInPropertyName = "PlannedWorkingTimeUnit", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Typed long, and CreateViewDatas unboxes it with a direct (long) cast, so a null or
            // DBNull value in this column makes that cast throw.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME") { BuiltInPropertyName = "PlannedWorkingTime", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateTotalPlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "TOTALPLANNEDWORKINGTIME") { BuiltInPropertyName = "TotalPlannedWorkingTime", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateRemainingWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "REMAININGWORKINGTIMEUNIT") { BuiltInPropertyName = "RemainingWorkingTimeUnit", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateRemainingWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "REMAININGWORKINGTIME") { BuiltInPropertyName = "RemainingWorkingTime", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONFIRSTDAY") { BuiltInPropertyName = "PlannedWorkingTimeOnFirstDay", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONLASTDAY") { BuiltInPropertyName = "PlannedWorkingTimeOnLastDay", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Name is a column of the IElement base table, so the property is bound to
        /// attributeTable's IElement base rather than to attributeTable itself.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Reads the activity key from the joined activity table: ActivityID on a revision table,
        /// where ID is not the entity key, or ID on a live table. It is marked not selectable and
        /// is read back through GetResultEntityId, not by a direct cast.
        /// </summary>
        private TreeQueryProperty CreateActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName,
                                                    attributeTable.IsRevisionTable ? "ActivityID" : "ID") { BuiltInPropertyName = "ActivityId", IsBuiltInProperty = true, IsSelectable = false };
        }
        /// <summary>
        /// Start and end dates are read in CreateViewDatas with "as DateTime?", so a missing value
        /// becomes DateTime.MinValue there rather than an exception.
        /// </summary>
        private TreeQueryProperty CreateActivityStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE") { BuiltInPropertyName = "ActivityStartDate", IsBuiltInProperty = true };
        }
        private TreeQueryProperty CreateActivityEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE") { BuiltInPropertyName = "ActivityEndDate", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Turns SQL result rows into view datas. With no parent row it takes the base query rows;
        /// with a parent row it takes only the sub-query rows under queryKey that belong to that
        /// parent. Order matters: child compositions are attached per row first, because
        /// BuildResourceData later reads ProjectUser and ActivityResourceWorkingTimes. Stereotype
        /// hierarchies and per-day working times are filled only after every row has been turned
        /// into a view data.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
                queryResultRows = GetBaseQueryResultRows(queryResult);
            else
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            // A null row set yields an empty list, so callers never get null back.
            if (queryResultRows == null) return viewDatas;

            foreach (Hashtable row in queryResultRows)
            {
                // Value-type fields read with a direct cast (TimeUnit, long, WorkloadUnit,
                // ActivitySchedulingKind, DateTime) throw on a null cell. Fields read with "as T?"
                // and GetValueOrDefault turn a null or DBNull into 0 or DateTime.MinValue instead.
                // Id fields go through GetResultEntityId with the entity name of the joined table.
                // Example: a null WORKLOAD gives Workload 0, while a null PLANNEDWORKINGTIME
                // throws. StereoTypeHierarchy is not read here; it is filled further down.
                var viewData = new ResourceAssignmentActivityResourceTreeViewData
                                   {
                                       QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                                       DataServiceKind = DataServiceKind.TreeQueryService,
                                       EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
                                       PlannedWorkingTimeUnit = (TimeUnit)row[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeUnit"]],
                                       PlannedWorkingTime = (long)row[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTime"]],
                                       TotalPlannedWorkingTime = (long)row[queryResult.BuiltInPropertyQueryResultAliases["TotalPlannedWorkingTime"]],
                                       RemainingWorkingTimeUnit = (TimeUnit)row[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTimeUnit"]],
                                       RemainingWorkingTime = (long)row[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTime"]],
                                       PlannedWorkingTimeOnFirstDay = (long)row[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnFirstDay"]],
                                       PlannedWorkingTimeOnLastDay = (long)row[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnLastDay"]],
                                       Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                                       ActivityId = queryResult.GetResultEntityId(row, "ActivityId", "ACTIVITY"),
                                       ActivityStartDate = (row[queryResult.BuiltInPropertyQueryResultAliases["ActivityStartDate"]] as DateTime?).GetValueOrDefault(),
                                       ActivityEndDate = (row[queryResult.BuiltInPropertyQueryResultAliases["ActivityEndDate"]] as DateTime?).GetValueOrDefault(),
                                       ProjectProjectId = queryResult.GetResultEntityId(row, "ProjectProjectId", "PROJECT"),
                                       ResourceRequestProjectId = queryResult.GetResultEntityId(row, "ResourceRequestProjectId", "PROJECT"),
                                       WorkloadUnit = (WorkloadUnit)row[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]],
                                       Workload = (row[queryResult.BuiltInPropertyQueryResultAliases["Workload"]] as long?).GetValueOrDefault(),
                                       StereoTypeName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                                       StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType"),
									   ProjectGroupProjectId = queryResult.GetResultEntityId(row, "ProjectGroupProjectId", "PROJECT"),
                                       ActivityFixedPlannedWorkload = (row[queryResult.BuiltInPropertyQueryResultAliases["ActivityFixedPlannedWorkload"]] as long?).GetValueOrDefault(),
                                       ActivitySchedulingKind = (ActivitySchedulingKind)row[queryResult.BuiltInPropertyQueryResultAliases["ActivitySchedulingKind"]],
                                       ActivityWorkloadFromRequirements = (row[queryResult.BuiltInPropertyQueryResultAliases["ActivityWorkloadFromRequirements"]] as long?).GetValueOrDefault(),
									   TimeStamp = (DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                                       AdditionalValues = queryResult.GetAdditionalColumnValues(row),
                                   };

                //Load all child view composition view datas for the parent
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

                // Starts each view data with an empty additional-row collection; LoadSubTree later
                // hands its Items to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                
                viewDatas.Add(viewData);
            }

            //Load StereotypeHierarchies
            var stereotypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            // Fills the StereoTypeHierarchy property of all collected view datas in one call,
            // keyed by each item's StereoTypeId; the two property names are passed as strings, so
            // they must match the view data properties.
            stereotypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            //Load working times per day of the activity resources
            var activityResourceWorkingTimeRecordingsService = new ActivityResourceWorkingTimesService(session);
            // OfType keeps only this service's view data type, which is every item the loop above
            // added.
            foreach (var viewData in viewDatas.OfType<ResourceAssignmentActivityResourceTreeViewData>())
            {
                // The input carries the working-time child rows and project user attached earlier
                // in this method, so this must run after CreateChildViewDatasForViewCompositions
                // has handled every row.
                var inputData = BuildResourceData(viewData);
                viewData.ActivityResourceWorkingTimesPerDay = activityResourceWorkingTimeRecordingsService.CreateActivityTimeRecViewDataForResource(inputData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Packs one view data into the calculator input for per-day working times. The project id
        /// is the first non-null of ResourceRequestProjectId, ProjectGroupProjectId and
        /// ProjectProjectId, and an attached project user overrides all three. Example: request
        /// project null, group project 7, project 3 gives 7; with a ProjectUser whose ProjectId is
        /// 9 the result is 9.
        /// </summary>
        private static ActivityResourceData BuildResourceData(ResourceAssignmentActivityResourceTreeViewData resourceViewData)
        {
            var projectId = resourceViewData.ResourceRequestProjectId ?? resourceViewData.ProjectGroupProjectId ?? resourceViewData.ProjectProjectId;
            // Without a project user both ProjectId and ProjectUserId come only from the fallback
            // chain above and null respectively.
            if (resourceViewData.ProjectUser != null)
            {
                projectId = resourceViewData.ProjectUser.ProjectId;
            }

            return new ActivityResourceData
                   {
                       ActivityId = resourceViewData.ActivityId,
                       ActivityResourceId = resourceViewData.EntityId,
                       ProjectId = projectId,
                       ProjectUserId = resourceViewData.ProjectUser != null ? resourceViewData.ProjectUser.EntityId : null,
                       ActivityStartDate = resourceViewData.ActivityStartDate,
                       ActivityEndDate = resourceViewData.ActivityEndDate,
                       PlannedWorkingTime = resourceViewData.PlannedWorkingTime,
                       PlannedWorkingTimeOnFirstDay = resourceViewData.PlannedWorkingTimeOnFirstDay,
                       PlannedWorkingTimeOnLastDay = resourceViewData.PlannedWorkingTimeOnLastDay,
                       ActivityResourceWorkingTimes = resourceViewData.ActivityResourceWorkingTimes
                   };
        }

        /// <summary>
        /// Builds the child view datas of one parent row for the compositions it knows:
        /// "ActivityResourceWorkingTimes" becomes a collection and "ProjectUser" a single item.
        /// Compositions whose child view type is not a tree-query view type, and any other role
        /// name, are skipped. The parent's result row is passed down so each child service reads
        /// only the sub-query rows of this parent.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ResourceAssignmentActivityResourceTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childViewTypeCustomized = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // The sub-query key is derived from the parent tree query and the composition,
                    // and is used to find the matching sub-query result.
                    string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes")
                    {
                        // If the sub query produced no result for this key, the working-times
                        // property is left unset; BuildResourceData and LoadSubTree then see null.
                        var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        if (subQueryResult != null)
                        {
                            // The service returned for the child view type is cast to the concrete
                            // working-time service; any other service type makes this cast throw
                            // InvalidCastException.
                            var childViewService = (ActivityResourceWorkingTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                            var childViewDatas = childViewService.InternalCreateViewDatas(session, childViewType, childViewTypeCustomized, subQueryKey, subQueryResult, viewDataSqlResultRow);

                            // Every child view data is cast to
                            // ActivityResourceWorkingTimeRecordingViewData; the list is wrapped in
                            // a ViewDataCollection that LoadSubTree later walks through Items.
                            viewData.ActivityResourceWorkingTimes =
                                new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>(
                                    childViewDatas.Cast<ActivityResourceWorkingTimeRecordingViewData>().ToList());
                        }
                    }
                    else if (viewTypeComposition.ChildRoleName == "ProjectUser")
                    {
                        var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        if (subQueryResult != null)
                        {
                            // Same lookup and cast as above, but for the project user detail
                            // service.
                            var childViewService = (ResourceAssignemntProjectUserDetailViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                            var childViewDatas = childViewService.InternalCreateViewDatas(session, childViewType, childViewTypeCustomized, subQueryKey, subQueryResult, viewDataSqlResultRow);

                            // Only the first project user row is kept; with no rows ProjectUser
                            // becomes null.
                            viewData.ProjectUser =
                                childViewDatas.Cast<ResourceAssignemntProjectUserDetailViewData>().ToList().FirstOrDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a full query: the base query runs first, then its sub queries, then the
        /// manual composition queries, and the result is turned into view datas with a null parent
        /// row, so only base query rows become top-level items.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);

            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            // The override further down runs no queries, so this step adds nothing for this view
            // type.
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Marks the lazy children of a view data as loaded and resets its additional rows to an
        /// empty collection.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
                                                        ResourceAssignmentActivityResourceTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth,
                                                        IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                
            }

            // Replaces any earlier additional rows, so extension rows loaded before this call are
            // dropped.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Refreshes the subtree below one view data. Without a request, depth counts down: depth 0
        /// returns at once, otherwise children are visited with depth - 1. With a request,
        /// DontRefresh stops everything, and children are visited only when the request holds a
        /// sub-request for their ViewDataId. Example: depth 2 and no request reaches the children
        /// with depth 1; children handled by this same service then reach their own children with
        /// depth 0 and stop.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var viewData_ = viewData as ResourceAssignmentActivityResourceTreeViewData;
            // Any other view data type is rejected with an ArgumentException naming the viewData
            // parameter.
            if (viewData_ == null) throw new ArgumentException("view data must be of type ResourceAssignmentActivityResourceTreeViewData", "viewData");

            if (subTreeRequest == null)
            {
                // With no request and depth 0, not even the lazy-children flag is set.
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewData_, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;
                // The lazy-children loader only runs when the request says lazy children were
                // loaded on the client side.
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewData_, subTreeRequest, depth, filters);
            }

            // Only children already attached by CreateViewDatas are walked; nothing is queried
            // again here.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childViewTypeCustomized = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var childService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;
                    // A role whose property is null is skipped, leaving childViewDatas null.
                    if (viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes" && viewData_.ActivityResourceWorkingTimes != null)
                    {
                        childViewDatas = viewData_.ActivityResourceWorkingTimes.Items;
                    }
                    else if (viewTypeComposition.ChildRoleName == "ProjectUser" && viewData_.ProjectUser != null)
                    {
                        // The single project user is wrapped in a one-item list so both roles
                        // share the loop below.
                        childViewDatas = new List<ViewData> { viewData_.ProjectUser };
                    }

                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // Without a request every attached child is refreshed with depth - 1.
                            if (subTreeRequest == null)
                            {
                                childService.LoadSubTree(session, childViewTypeCustomized, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest = null;
                                // With a request, children that have no matching sub-request are
                                // left untouched.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childService.LoadSubTree(session, childViewTypeCustomized, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            // Extension rows get the same request and depth - 1 as the composition children.
            if (viewData_.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewData_.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Ties this query to its parent query when this view type is nested under a resource
        /// request, project group or project user view type. Each branch records the parent's
        /// source table and its entity id alias and field, then adds a hidden long property on this
        /// query's ACTIVITYRESOURCE table that reads the foreign-key column pointing to the parent.
        /// That property becomes the context property that links child rows to parent rows. The
        /// four tests differ by entity name or by parent view type name, so at most one of them
        /// applies.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "RESOURCEREQUEST"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentResourceRequestTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Column RESOURCEREQUEST on the activity resource table holds the parent's id; it
                // is hidden, so it is used for linking rather than shown.
                var prop = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "RESOURCEREQUEST") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(prop);
                thisQuery.ContextProperty = prop;
            }

            if (parentQuery.SourceTable.EntityName == "PROJECTGROUP"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectGroupTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Same linking through the activity resource's PROJECTGROUP column.
                var prop = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTGROUP") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(prop);
                thisQuery.ContextProperty = prop;
            }

            if (parentQuery.SourceTable.EntityName == "PROJECTUSER"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectUserTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Same linking through the PROJECTUSER column for the project user parent view.
                var prop = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTUSER") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(prop);
                thisQuery.ContextProperty = prop;
            }

            if (parentQuery.SourceTable.EntityName == "PROJECTUSER"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserResourceAssignmentProjectUserTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Identical to the previous branch, but for the user-specific project user parent
                // view.
                var prop = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTUSER") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(prop);
                thisQuery.ContextProperty = prop;
            }
        }

        /// <summary>
        /// No composition of this view type is loaded lazily, which is why CreateViewDatas can
        /// attach children straight from the sub-query results.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// Only the "ActivityResources" role under the project tree view, with a PROJECT source
        /// table, counts as a manual composition; every other composition returns false.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // parentQuery.SourceTable.EntityName == "PROJECT"         -> important because ViewTypeComposition is also used in "ResourceAssignmentActivityTreeViewData" if ViewType "ResourceAssignmentActivityResourceTreeViewData" is used in a nested query
            if (parentQuery.SourceTable.EntityName == "PROJECT"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectTreeViewData"
                && viewTypeComposition.ChildRoleName == "ActivityResources")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Parent-child relations of this view type are never resolved through the hierarchical id
        /// path.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;

        }        


        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// ActivityResource table description. The revision variant has its own row id, keeps the
        /// entity id in ActivityResourceID and records its revision point; the live variant uses ID
        /// for both. Both get an IElement base table aliased as tableAlias plus "_IElement".
        /// Example: alias "AR" gives base alias "AR_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
        {
            // The first argument is the physical table and the second the entity name; join
            // branches and SourceEntityTableName compare against the entity name
            // "ACTIVITYRESOURCE", which is the same for both variants.
            var queryTable = new TreeQueryTable(getRevisionTable ? "ActivityResourceRevision" : "ACTIVITYRESOURCE", "ACTIVITYRESOURCE", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ActivityResourceRevisionID";
                queryTable.EntityIdentifierField = "ActivityResourceID";
                queryTable.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        /// <summary>
        /// IElement base table shared by all element entities. Only the revision variant carries
        /// revision kind and deleted-stub fields; both carry a Version field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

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

            // eigenes Attribut von IElement, das für die Trasversierung benötigt wird
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            // Marks this table as the owner of user-defined element properties, whose stereotype
            // is resolved through StereoTypeID.
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }

        /// <summary>
        /// Activity table, built the same way as ActivityResource: the revision table keeps its
        /// entity id in ActivityID, and an IElement base table is always attached.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ActivityRevisionID";
                queryTable.EntityIdentifierField = "ActivityID";
                queryTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The IElement base lets joins and properties reach OwnerID, Name and StereoTypeID of
            // the activity through BaseTableByEntityName("IElement").
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        /// <summary>
        /// Project group table with the same live/revision split and IElement base.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectGroupRevision" : "PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ProjectGroupRevisionID";
                queryTable.EntityIdentifierField = "ProjectGroupID";
                queryTable.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }        
        /// <summary>
        /// Resource request table with the same live/revision split and IElement base.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ResourceRequestRevisionID";
                queryTable.EntityIdentifierField = "ResourceRequestID";
                queryTable.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        #region Im TreeGrid sichtbare Felder

        /// <summary>
        /// Reads the key of the joined project table: ProjectID on revision tables, ID on live
        /// tables. It is read back through GetResultEntityId with entity name PROJECT.
        /// </summary>
        private TreeQueryProperty CreateProjectProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName,
                                                    attributeTable.IsRevisionTable ? "ProjectID" : "ID") { BuiltInPropertyName = "ProjectProjectId", IsBuiltInProperty = true, IsSelectable = false };
        }

        /// <summary>
        /// Project table with the same live/revision split and IElement base; it is used by both
        /// project joins.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);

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

        /// <summary>
        /// The supplied filters are not used here; every query of this service gets the same fixed
        /// activity-resource condition.
        /// </summary>
        protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters)
        {
            return CreateActivityResourceCondition();
        }

        /// <summary>
        /// Combines three sub-conditions with AND. The first sets no operator of its own, and the
        /// combined block is ANDed to whatever condition precedes it.
        /// </summary>
        private ConditionBase CreateActivityResourceCondition()
        {
            // Condition built by ActivityResourceQueryConditionFactory on the navigation path
            // "ActivityResource.Activity".
            var conditionChildStateNotPattern = ActivityResourceQueryConditionFactory.CreateIsNotPatternActivityResourceCondition("ActivityResource.Activity");
            // Takes the entity type name (ActivityResource) rather than a navigation path.
            var activityResourceOfLeafActivity = ActivityResourceQueryConditionFactory.CreateIsActivityResourceOfLeafActivityFilter(typeof(ActivityResource).Name);
            // Stereotype condition on the activity's stereotype path for the stereotype named
            // "Milestone", with the first flag set to true.
            var conditionIsNotMilestone = HierarchicalElementExistsConditions.CreateStereoTypeCondition(
                true, "ActivityResource.Activity.StereoType", stereoTypeName: "Milestone");

            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(conditionChildStateNotPattern);
            // Operators are set on each sub-condition before it is added and link it to the
            // sub-condition added before it.
            activityResourceOfLeafActivity.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(activityResourceOfLeafActivity);
            conditionIsNotMilestone.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(conditionIsNotMilestone);

            combinedCondition.CombinationOperatorToPreviousCondition = Operator.AND;

            return combinedCondition;
        }

        /// <summary>
        /// Resource request project key: ProjectID on revision tables, ID on live tables, read back
        /// via GetResultEntityId with entity name PROJECT.
        /// </summary>
        private TreeQueryProperty CreateResourceRequestProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName,
                                                    attributeTable.IsRevisionTable ? "ProjectID" : "ID") { BuiltInPropertyName = "ResourceRequestProjectId", IsBuiltInProperty = true, IsSelectable = false };
        }

        /// <summary>
        /// Workload unit is cast directly to WorkloadUnit in CreateViewDatas, while Workload itself
        /// falls back to 0 when null.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName, "WORKLOADUNIT") { BuiltInPropertyName = "WorkloadUnit", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOAD") { BuiltInPropertyName = "Workload", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Reads "Name" from attributeTable itself, which is expected to be the joined stereotype
        /// table, not the element's IElement base.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
        }

        /// <summary>
        /// The stereotype key comes from IStereoTypeID in both live and revision tables;
        /// SetStereotypeHierarchy later uses it to fill StereoTypeHierarchy.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false};
        }

        /// <summary>
        /// Stereotype table. Unlike the element tables it has no IElement base table; its revision
        /// variant adds revision kind and deleted-stub fields, like IElement.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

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
        /// Custom property with no column behind it; CreateViewDatas never reads it from the row,
        /// and StereoTypeSqlService fills it after all rows are built.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true, IsSelectable = false };
        }

        /// <summary>
        /// Project key reached through the project group: ProjectID on revision tables, ID on live
        /// tables.
        /// </summary>
        private TreeQueryProperty CreateProjectGroupProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName,
                                                    attributeTable.IsRevisionTable ? "ProjectID" : "ID") { BuiltInPropertyName = "ProjectGroupProjectId", IsBuiltInProperty = true, IsSelectable = false };
        }

        /// <summary>
        /// Read in CreateViewDatas with "as long?", so a null becomes 0.
        /// </summary>
        private TreeQueryProperty CreateActivityFixedPlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "FIXEDPLANNEDWORKLOAD") { BuiltInPropertyName = "ActivityFixedPlannedWorkload", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Cast directly to ActivitySchedulingKind in CreateViewDatas, so this column must not be
        /// null.
        /// </summary>
        private TreeQueryProperty CreateActivitySchedulingKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(ActivitySchedulingKind), viewAttribute.Name, displayName, "SCHEDULINGKIND") { BuiltInPropertyName = "ActivitySchedulingKind", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Read with "as long?" in CreateViewDatas, so a null becomes 0.
        /// </summary>
        private TreeQueryProperty CreateActivityWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOADFROMREQUIREMENTS") { BuiltInPropertyName = "ActivityWorkloadFromRequirements", IsBuiltInProperty = true };
        }
        #endregion

        /// <summary>
        /// Runs no queries, so the manual composition from IsManualViewTypeComposition gets no
        /// extra sub-query results from this service.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// TimeStamp is taken from the IElement base table and unboxed with a direct DateTime cast
        /// in CreateViewDatas, so a null value throws there.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Archived content is always included for this view type.
        /// </summary>
        public override bool ShowArchivedContent 
        {
            get
            {
                return true;
            }
        }
		
    }
}
