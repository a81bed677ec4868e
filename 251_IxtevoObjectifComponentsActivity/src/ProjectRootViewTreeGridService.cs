/*
 * Builds the query tables, columns and joins for a tree-grid node whose source rows are projects,
 * runs the queries, and turns each result row into a ProjectRootViewData. CreateProperty and
 * CreateQueryJoinForViewTypePath describe what to select. Each built-in property is tagged with a
 * BuiltInPropertyName, which CreateViewDatas later uses to pull its value from a result row.
 * QueryViewData runs the base query, its sub-queries and the manual composition sub-queries in
 * that order. CreateViewDatas then builds the project nodes, attaches root activity nodes through
 * the activity tree-grid service, and derives dates, aggregates and stereotype hierarchies from
 * them, after which LoadSubTree walks those children to load deeper levels on request. The
 * GetQueryTable_ methods return each entity table with its chain of base tables, switching to
 * revision tables when asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// A tree grid service represents an entity node in a tree grid.
	/// </summary>
    public class ProjectRootViewTreeGridService : TreeGridServiceBase
    {

        #region Protected Methods

        #region CreateProperty

        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The name column is read from the IElement base table that GetQueryTable_Project
            // chains under the project table, not from the project table itself;
            // BaseTableByEntityName finds that base table by its entity name.
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            // This BuiltInPropertyName is the key CreateViewDatas uses in
            // BuiltInPropertyQueryResultAliases to find the column in a result row, so renaming it
            // here stops viewData.Name from being read.
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// The type of node this service produces; CreateViewDatas creates ProjectRootViewData
        /// instances to match it.
        /// </summary>
        public override System.Type ViewDataType
        {
            get
            {
                return typeof(ProjectRootViewData);
            }
        }

        /// <summary>
        /// Returns the project table chain from GetQueryTable_Project, in revision form when
        /// getRevisionTable is set, with the alias passed through unchanged.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_Project(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full entity type name behind each row, the same string that GetQueryTable_Project sets
        /// as EntityTypeId on the non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
            }
        }

        /// <summary>
        /// The same "PROJECT" string that GetQueryTable_Project passes to the table constructor,
        /// and that IsManualViewTypeComposition and GetSortKey compare with SourceTable.EntityName.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "PROJECT";
            }
        }

        /// <summary>
        /// Maps three navigation properties to joins. Each case needs the navigation name, the
        /// exact target type name and an IElement base table on the parent; anything else returns
        /// null, so this service adds no join for it.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // StereoType join: the StereoTypeID column of the parent's IElement base is matched to
            // IStereoTypeID, the identifier field of the non-revision IStereoType table.
            if(parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // The joined table copies the parent's IsRevisionTable, so both sides read the
                // same kind of table, and its alias is requested from treeQuery using the entity
                // name.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", this.GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
            }
            if(parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "ParentOrganization" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                // Unlike the other two joins, OwnerID is matched to IElementID on the
                // organization's IElement base table (alias suffixed "_IElement"), not to
                // OrganizationID on the organization table itself.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", this.GetQueryTable_Organization(treeQuery.CreateTableAlias("Organization"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
            }
            if(parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                // CurrentStateID is matched to IStateID of an IState table, which
                // GetQueryTable_IState chains over IStateElement and then IElement.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive attribute name. Each branch hands the same
        /// attributeTable to its factory, and the factory decides whether to read from that table
        /// directly or from its IElement base table.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; without one, the raw
            // attribute name is shown, for example "CurrentState Name".
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if(viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "Uuid")
            {
                return CreateUuidProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "ProjectKind")
            {
                return CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "CalculatedStartDate")
            {
                return CreateCalculatedStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "CalculatedEndDate")
            {
                return CreateCalculatedEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "SingleRootActivityId")
            {
                return CreateSingleRootActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "ParentOrganization Name")
            {
                return CreateParentOrganizationNameProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "ParentOrganization Id")
            {
                return CreateParentOrganizationIdProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "TopMostCustomizedViewTypeUuid")
            {
                return CreateTopMostCustomizedViewTypeUuidProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "ActivityStereoTypeIdsWithCreateRights")
            {
                return CreateActivityStereoTypeIdsWithCreateRightsProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "ActivityStereoTypeIdsWithEditRights")
            {
                return CreateActivityStereoTypeIdsWithEditRightsProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute not listed above ends the property build with a plain Exception.
            // Adding an attribute to the view type therefore needs a new branch here and, for
            // built-in values, a matching read in CreateViewDatas.
            throw new Exception("Invalid property name");
        }

        #endregion

        #region Methods to create viewdatas from query results

        /// <summary>
        /// Builds one ProjectRootViewData per result row in two passes. The first pass copies
        /// columns and attaches child activity nodes; the second derives dates, aggregates and
        /// stereotype hierarchies from the RootActivities that the first pass attached.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
            string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> tableRows = null;

            // A null parent row means this is the top-level query, so the base query rows are
            // used; otherwise only the sub-query rows under queryKey that belong to the given
            // parent row are taken.
            if(parentViewDataResultRow == null)
            {
                tableRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                tableRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No rows gives an empty list rather than null, so callers can enumerate the result
            // directly.
            if(tableRows == null) { return viewDatas; }

            foreach(Hashtable row in tableRows)
            {
                var viewData = new ProjectRootViewData();

                // Because as binds tighter than ??, this is customizedViewType when set and
                // otherwise viewType; the entity id of that object tags each node with the query
                // it came from.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? viewType as object);
                viewData.DataServiceKind = DataServiceKind.QueryDataService;
                // The source table builds the entity id from the row using the query's
                // ContextRevisionPoint. The EntityIdKind of the result later decides whether the
                // Project entity is loaded.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);

                // Each built-in column is found through the alias registered for its
                // BuiltInPropertyName in the Create…Property methods, for example "Name" from
                // CreateNameProperty. Values are cast directly, so the column types must match
                // those given to the property constructors.
                viewData.Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.Uuid = (Guid)row[queryResult.BuiltInPropertyQueryResultAliases["Uuid"]];
                viewData.StereoTypeName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                // Id columns go through GetResultEntityId with the entity name of the referenced
                // table, instead of a raw cast.
                viewData.StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType");
                viewData.ProjectKind = (ProjectKind)row[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]];
                viewData.ParentOrganizationName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["ParentOrganizationName"]];
                viewData.ParentOrganizationId = queryResult.GetResultEntityId(row, "ParentOrganizationId", "Organization");
                viewData.CurrentStateIcon = (Byte[])row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                viewData.CurrentStateName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                viewData.CurrentStateId = queryResult.GetResultEntityId(row, "CurrentStateId", "IState");
                // Values of non-built-in columns. Later steps only add keys missing here, so a
                // column returned by the query keeps priority over every derived value with the
                // same key.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

                // Runs inside the first loop because the second loop reads the RootActivities that
                // this attaches.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

                // Every node starts with an empty additional-child collection; LoadSubTree later
                // hands its items to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }


            // Maps a stereotype id to its hierarchy text for this call only, so projects sharing a
            // stereotype trigger one lookup. For example, five projects of one stereotype give one
            // QueryEntity and one GetStereoTypeHierarchy call.
            var stereoTypeHierarchies = new Dictionary<string, string>();

            foreach(ProjectRootViewData projectView in viewDatas)
            {
                Project projectEntity = null;
                // The Project entity is loaded only when the entity id is not of kind Entity. It
                // is used solely for DurationInTicks below, which is skipped while it stays null.
                if(projectView.EntityId.EntityIdKind != EntityIdKind.Entity)
                {
                    projectEntity = EntityService.QueryEntity<Project>(session, projectView.EntityId);
                }

                // Aggregates are filled only when lazy children are not yet loaded and there is at
                // least one root activity. A project with no root activities, or whose
                // RootActivities sub-query gave no result, keeps default dates and gets no
                // aggregated additional values.
                if(!projectView.AreLazyChildrenLoaded && projectView.RootActivities != null && projectView.RootActivities.Items.Count > 0)
                {
                    // Takes the earliest start over the root activities, using StartDate wherever
                    // CalculatedStartDate is still default(DateTime). For example, one child with
                    // no calculated start and StartDate on day 10, and another calculated to start
                    // on day 7, give day 7. The end date below takes the latest value the same
                    // way.
                    projectView.CalculatedStartDate = projectView.RootActivities.Items.Min(child => { if(child.CalculatedStartDate == default(DateTime)) { return child.StartDate; } return child.CalculatedStartDate; });
                    projectView.CalculatedEndDate = projectView.RootActivities.Items.Max(child => { if(child.CalculatedEndDate == default(DateTime)) { return child.EndDate; } return child.CalculatedEndDate; });

                    // With exactly one root activity, the project borrows that activity's values
                    // and lists its children directly.
                    if(projectView.RootActivities.Items.Count == 1)
                    {
                        var activity = projectView.RootActivities.Items.Single();

                        // Set before the refresh and the swap below, so the id still names the
                        // single activity after RootActivities has been replaced by its children.
                        projectView.SingleRootActivityId = activity.EntityId;

                        // First throws if the view type has no composition with the RootActivities
                        // role.
                        ViewTypeComposition viewTypeComposition = viewType.ChildViewTypeCompositions.First(comp => comp.ChildRoleName == "RootActivities");

                        var customizedViewTypeForViewComposition = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                        // The activity node is refreshed through the tree-grid service for the
                        // child view type, using the customized child view when one exists, so the
                        // values copied below come from the refreshed node.
                        var activityQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                        // The result is taken with as, so anything other than an ActivityViewData
                        // becomes null, which skips both the value copy and the RootActivities
                        // swap below; the current query's context filters are passed on.
                        activity = activityQueryService.Refresh(session,
                            customizedViewTypeForViewComposition ?? (object)viewTypeComposition.ChildViewType,
                            activity.ViewDataId,
                            1,
                            activity,
                            queryResult.TreeQuery.ContextFilters) as ActivityViewData;

                        // Values are copied only when the refreshed activity reports its lazy
                        // children loaded.
                        if(activity != null && activity.AreLazyChildrenLoaded)
                        {
                            //calculate special values for project node
                            if(!projectView.AdditionalValues.ContainsKey("StartDate")) { projectView.AdditionalValues.Add("StartDate", activity.StartDate); }
                            // Each fixed key is added only if absent, so a query column with the
                            // same name keeps its own value. This list runs before the attribute
                            // and additional-value copies, and earlier additions win.
                            if(!projectView.AdditionalValues.ContainsKey("EndDate")) { projectView.AdditionalValues.Add("EndDate", activity.EndDate); }
                            if(!projectView.AdditionalValues.ContainsKey("SchedulingKind")) { projectView.AdditionalValues.Add("SchedulingKind", activity.SchedulingKind); }
                            if(!projectView.AdditionalValues.ContainsKey("CalculationMode")) { projectView.AdditionalValues.Add("CalculationMode", activity.CalculationMode); }
                            if(!projectView.AdditionalValues.ContainsKey("PercentageDone")) { projectView.AdditionalValues.Add("PercentageDone", activity.PercentageDone); }
                            if(!projectView.AdditionalValues.ContainsKey("CustomColor")) { projectView.AdditionalValues.Add("CustomColor", activity.CustomColor); }
                            if(!projectView.AdditionalValues.ContainsKey("StereoTypeCustomColor")) { projectView.AdditionalValues.Add("StereoTypeCustomColor", activity.StereoTypeCustomColor); }
                            if(!projectView.AdditionalValues.ContainsKey("CurrentStateId")) { projectView.AdditionalValues.Add("CurrentStateId", activity.CurrentStateId); }
                            if(!projectView.AdditionalValues.ContainsKey("CurrentStateName")) { projectView.AdditionalValues.Add("CurrentStateName", activity.CurrentStateName); }
                            if(!projectView.AdditionalValues.ContainsKey("CurrentStateIcon")) { projectView.AdditionalValues.Add("CurrentStateIcon", activity.CurrentStateIcon); }

                            // fill calculated attribute additional values, so that they can be used in bindings
                            IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute> viewAttributes;
                            // The attributes to copy are those of the child view type that also
                            // appear, by AttributeUuid, in a customized view. That view is the
                            // customized child view when one was found, otherwise base.Context
                            // when it is a CustomizedViewType; with neither, the set is empty and
                            // nothing is copied by reflection.
                            if(customizedViewTypeForViewComposition != null)
                            {
                                //First look in customized view type
                                viewAttributes = viewTypeComposition.ChildViewType.ViewAttributes.Where(attr => customizedViewTypeForViewComposition.CustomizedViewAttributes.Any(cusAttr => cusAttr.AttributeUuid == attr.AttributeUuid));
                            }
                            else
                            {
                                viewAttributes = viewTypeComposition.ChildViewType.ViewAttributes.Where(attr => base.Context is CustomizedViewType && (base.Context as CustomizedViewType).CustomizedViewAttributes.Any(cusAttr => cusAttr.AttributeUuid == attr.AttributeUuid));
                            }

                            foreach(ViewAttribute viewAttribute in viewAttributes)
                            {
                                if(!projectView.AdditionalValues.ContainsKey(viewAttribute.Name))
                                {
                                    // GetProperty matches the attribute name to a public property
                                    // of ActivityViewData case-sensitively. Attributes without
                                    // such a property are skipped, and the value is read from the
                                    // refreshed activity.
                                    System.Reflection.PropertyInfo calculatedProperty = typeof(ActivityViewData).GetProperty(viewAttribute.Name);
                                    if(calculatedProperty != null && !projectView.AdditionalValues.ContainsKey(calculatedProperty.Name))
                                    {
                                        projectView.AdditionalValues.Add(calculatedProperty.Name, calculatedProperty.GetValue(activity, null));
                                    }
                                }
                            }

                            // The activity's own additional values come last and fill only the
                            // keys that are still missing.
                            if(activity.AdditionalValues != null)
                            {
                                foreach(var pair in activity.AdditionalValues)
                                {
                                    if(!projectView.AdditionalValues.ContainsKey(pair.Key))
                                    {
                                        projectView.AdditionalValues.Add(pair.Key, pair.Value);
                                    }
                                }
                            }
                        }
                        if(activity != null)
                        {
                            // RootActivities now holds the single activity's ChildActivities
                            // items, so the project node lists that activity's children directly;
                            // the activity itself stays reachable through SingleRootActivityId.
                            projectView.RootActivities = new ViewDataCollection<ActivityViewData>(activity.ChildActivities.Items);
                        }
                    }
                    else if(projectView.RootActivities.Items.Count > 1)
                    {
                        // With several root activities the values are aggregated instead:
                        // StartDate is the earliest StartDate and EndDate the latest EndDate, here
                        // using the plain dates rather than the calculated ones used above.
                        if(!projectView.AdditionalValues.ContainsKey("StartDate")) { projectView.AdditionalValues.Add("StartDate", projectView.RootActivities.Items.Min(child => child.StartDate)); }
                        if(!projectView.AdditionalValues.ContainsKey("EndDate")) { projectView.AdditionalValues.Add("EndDate", projectView.RootActivities.Items.Max(child => child.EndDate)); }

                        // Workloads are summed over the root activities; for example, workloads of
                        // 10, 20 and 5 give 35.
                        if(!projectView.AdditionalValues.ContainsKey("WorkloadInResourceTicks")) { projectView.AdditionalValues.Add("WorkloadInResourceTicks", projectView.RootActivities.Items.Sum(act => act.WorkloadInResourceTicks)); }
                        if(!projectView.AdditionalValues.ContainsKey("WorkloadFromRequirements")) { projectView.AdditionalValues.Add("WorkloadFromRequirements", projectView.RootActivities.Items.Sum(act => act.WorkloadFromRequirements)); }
                        if(!projectView.AdditionalValues.ContainsKey("FixedPlannedWorkloadInTicks")) { projectView.AdditionalValues.Add("FixedPlannedWorkloadInTicks", projectView.RootActivities.Items.Sum(act => act.FixedPlannedWorkloadInTicks)); }
                        // The workload and duration units are fixed values, not read from the
                        // children.
                        if(!projectView.AdditionalValues.ContainsKey("WorkloadUnit")) { projectView.AdditionalValues.Add("WorkloadUnit", Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit.ManDays); }
                        if(!projectView.AdditionalValues.ContainsKey("DurationUnit")) { projectView.AdditionalValues.Add("DurationUnit", TimeUnit.MinutesPerDay); }
                        // DurationInTicks comes from DurationHelper for the loaded Project entity
                        // and is left out when that entity was not loaded.
                        if(!projectView.AdditionalValues.ContainsKey("DurationInTicks") && projectEntity != null) { projectView.AdditionalValues.Add("DurationInTicks", DurationHelper.GetProjectDuration(session, projectEntity)); }

                    }

                    // The hierarchy is resolved here only for nodes that passed the root-activity
                    // check above and whose stereotype id is of kind Entity; the remaining nodes
                    // are handled after the loop.
                    if(projectView.StereoTypeId.EntityIdKind == EntityIdKind.Entity)
                    {
                        var currentStereoTypeId = projectView.StereoTypeId.Id;

                        string stereoTypeHierarchy;

                        if(!stereoTypeHierarchies.TryGetValue(currentStereoTypeId, out stereoTypeHierarchy))
                        {
                            // On a cache miss, the stereotype revision entity is loaded and its
                            // hierarchy text built, then stored under the id string.
                            var stereoType = EntityService.QueryEntity<IStereoTypeRevision>(session, projectView.StereoTypeId);
                            stereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(stereoType, session);

                            stereoTypeHierarchies.Add(currentStereoTypeId, stereoTypeHierarchy);
                        }

                        projectView.StereoTypeHierarchy = stereoTypeHierarchy;
                    }
                }
            }

            // For view datas whose hierarchy was not resolved in the loop, the SQL service sets it
            // in one pass, reading each StereoTypeId and writing StereoTypeHierarchy.
            var viewDatasWithoutHierarchy = viewDatas.Where(vd => ((ProjectRootViewData)vd).StereoTypeHierarchy == null).ToList();
            // The SQL service is created only when some node still lacks a hierarchy, so a batch
            // fully covered by the loop creates none.
            if(viewDatasWithoutHierarchy.Any())
            {
                // The service works on the NHibernate session behind the RIA session and is given
                // the names of the property to read and the property to write on each view data.
                var sqlSvc = new StereoTypeSqlService(session.GetNHibernateSession());
                sqlSvc.SetStereotypeHierarchy(viewDatasWithoutHierarchy, "StereoTypeId", "StereoTypeHierarchy");
            }

            return viewDatas;
        }


        /// <summary>
        /// Attaches child nodes for each composition whose child view type is a tree-query type,
        /// handling only the RootActivities role. Its rows come from the sub-query result under the
        /// composition's query key, with this project's result row passed as the parent row.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
                TreeQuerySqlResult queryResult, ProjectRootViewData viewData, Hashtable viewDataSqlResultRow)
        {
            // iterate over view type compositions, to call CreateViewDatas in specialized TreeGridQueryServices for ViewDatas of child types
            foreach(ViewTypeComposition viewTypeComposition in
                viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                // if child view type is a query view type, we need to attach a TreeQueryResult ourselves
                // This is done in the CreateViewDatas method of the TreeGridBaseService handling the child view type
                if(childViewType.IsTreeQueryViewType())
                {
                    var customizedViewTypeForViewComposition = this.GetCustomizedChildViewFromViewComposition(viewType,
                        customizedViewType, viewTypeComposition);

                    // The sub-query key identifies this composition's sub-query inside the parent
                    // query result.
                    var subQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if(viewTypeComposition.ChildRoleName == "RootActivities")
                    {
                        // A missing sub-query result leaves RootActivities untouched; the second
                        // pass of CreateViewDatas skips the aggregates when RootActivities is
                        // null.
                        var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        if (subQueryResult != null)
                        {
                            // The child service is cast to ActivityViewTreeGridService to reach
                            // InternalCreateViewDatas, so a service of any other type makes the
                            // cast throw.
                            var childViewDatas = ((ActivityViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session,
                                childViewType, customizedViewTypeForViewComposition, subQueryKey, subQueryResult, viewDataSqlResultRow);
                            // The built nodes are cast to ActivityViewData, so every node the
                            // activity service returns must be of that type.
                            viewData.RootActivities = new ViewDataCollection<ActivityViewData>(childViewDatas.Cast<ActivityViewData>().ToList());
                        }
                    }
                }
            }
        }
        #endregion


		#region Select View Data Methods (for lazy loading)


        /// <summary>
        /// When no customized view type is given and the child is the ActivityViewData composition
        /// in the RootActivities role, the Context set by GetTreeQueryContext is used, which gives
        /// null if Context is not a CustomizedViewType. Every other composition follows the base
        /// rule.
        /// </summary>
        protected override CustomizedViewType GetDefaultCustomizedChildViewFromViewComposition(ViewType viewType, CustomizedViewType customizedViewType, ViewTypeComposition viewTypeComposition)
        {
            if(customizedViewType == null && viewTypeComposition.ChildViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData" && viewTypeComposition.ChildRoleName == "RootActivities")
            {
                return base.Context as CustomizedViewType;
            }
            return base.GetDefaultCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
        }

        /// <summary>
        /// Runs the base query, then its sub-queries, then the manual composition sub-queries, so
        /// that all results exist before CreateViewDatas reads them; the null parent row makes it
        /// build top-level nodes.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();

            this.ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key,
                treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Gives the node an empty additional-child collection and sets AreLazyChildrenLoaded, the
        /// same flag CreateViewDatas checks before deriving dates and aggregates.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectRootViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

			viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads deeper levels below a project node; depth counts the levels still to load and
        /// drops by one per level. With no request, depth 0 stops here and any other depth marks
        /// the node loaded and visits every child. With a request, DontRefresh stops here;
        /// otherwise the node is marked only if the request asks for lazy children, and only
        /// children named in the request are visited.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
			var projectViewData = viewData as ProjectRootViewData;
            if (projectViewData == null)
            {
                // Any other view data type is rejected, because the walk below reads
                // ProjectRootViewData members.
                throw new System.ArgumentException("view data must be of type ProjectRootViewData", "viewData");
            }
			
			if (subTreeRequest == null)
			{
				// Depth 0 without a request returns before the children and the additional child
				// rows are visited.
				if (depth == 0)
				{
					return;
				}
				else
				{
					// For example, depth 2 marks this node and then calls each child's service
					// with depth 1.
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectViewData, subTreeRequest, depth, filters);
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
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectViewData, subTreeRequest, depth, filters);
				}
			}

            // iterate over child compositions and call type specific child view type refresh Method
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                // Only tree-query child view types are walked, and only the RootActivities role
                // supplies child nodes; any other composition leaves childViewDatas null and is
                // skipped.
                if (childViewType.IsTreeQueryViewType())
                {
                    CustomizedViewType customizedViewTypeForViewComposition =
                        GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    TreeGridServiceBase treeGridQueryService =
                        this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;

                    if (viewTypeComposition.ChildRoleName == "RootActivities")
                    {
                        if (projectViewData.RootActivities != null)
                        {
                            // After the single-activity swap in CreateViewDatas, these can be that
                            // activity's children rather than the root activities, and they are
                            // still walked with this composition's child view type.
                            childViewDatas = projectViewData.RootActivities.Items;
                        }
                    }
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            SubTreeRequest childSubTreeRequest = null;
                            // Without a request, every child is visited; with one, a child is
                            // visited only when the request holds a sub-request for its
                            // ViewDataId, and that sub-request is passed down.
                            if (subTreeRequest == null)
                            {

                                treeGridQueryService.LoadSubTree(session, customizedViewTypeForViewComposition, childViewType, childViewData,
                                    null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                treeGridQueryService.LoadSubTree(session, customizedViewTypeForViewComposition, childViewType, childViewData,
                                    childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // Additional child rows are handed to the view type extensions with the same reduced
            // depth and the unchanged request.
            if (projectViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
                    projectViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        #endregion

		#region for manual view-type compositions

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

		/// <summary>
		/// No composition is lazily loaded by this service, whatever the arguments.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
        }
        /// <summary>
        /// Two compositions are manual: RootProjects under an OrganizationPlanViewData parent when
        /// the parent query reads Organization, and ValueStreams under a ProjectPlanViewData parent
        /// when it reads PROJECT. Each case needs the parent query's source entity name, the parent
        /// view type's full name and the role to match.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if(parentQuery.SourceTable.EntityName == "Organization" &&
                    viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData" &&
                    viewTypeComposition.ChildRoleName == "RootProjects")
            {
                return true;
            }
            if(parentQuery.SourceTable.EntityName == "PROJECT")
            {
                if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" &&
                viewTypeComposition.ChildRoleName == "ValueStreams")
                {
                    return true;
                }
            }
            return false;
        }

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            return null;
        }

        #endregion

        #region Query table/property factory methods

        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.Project
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            // The non-revision table is PROJECT and the revision table is ProjectRevision; the
            // entity name stays PROJECT in both forms.
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "ProjectRevision" : "PROJECT",
                "PROJECT",
                tableAlias,
                getRevisionTable);
            // Revision tables key rows by a revision id and carry the entity id and the revision
            // point in separate fields; the plain table uses ID as both row id and entity id.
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

            // The IElement base table gets the project alias plus "_IElement" (for example "p"
            // gives "p_IElement") and the same revision mode, so lookups by
            // BaseTableByEntityName("IElement") find it.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // End of the Project, Organization and IStateElement chains built here; this table
            // gets no base table of its own.
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement",
                "IElement",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Of the revision tables built here, only IElement and IStereoType set
                // RevisionKind and DeletedRevisionStub fields.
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

            // Set in both modes: the hierarchical owner path column, plus a flag marking this
            // table as owner of element user-defined properties, with StereoTypeID as their
            // stereotype field.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        /// <summary>
        /// A custom property with no column; the hierarchy text is filled in CreateViewDatas,
        /// either from the stereotype cache or by the SQL service.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateUuidProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Read from the IElement base table and marked not selectable; CreateViewDatas looks
            // its value up under the built-in name "Uuid".
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(Guid), viewAttribute.Name, displayName, "Uuid");
            property.BuiltInPropertyName = "Uuid";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads Name straight from attributeTable, with no IElement base lookup, and stores it
            // under "StereoTypeName".
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads IStereoTypeID as a long; CreateViewDatas turns it into an EntityId with
            // GetResultEntityId, naming IStereoType.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            // Unlike Project, Organization and IState, the IStereoType table gets no base table
            // here.
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "IStereoTypeRevision" : "IStereoType",
                "IStereoType",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStereoTypeRevisionID";
                table.EntityIdentifierField = "IStereoTypeID";
                table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IStereoTypeID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.VersionField = "Version";
            }

            return table;
        }

        private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads the PROJECTKIND column typed as the ProjectKind enum; CreateViewDatas unboxes
            // it directly to ProjectKind.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND");
            property.BuiltInPropertyName = "ProjectKind";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateCalculatedStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // No column backs this date. CreateViewDatas sets CalculatedStartDate from the root
            // activities, and the end date below is handled the same way.
            var property = new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "CalculatedStartDate";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        private TreeQueryProperty CreateCalculatedEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "CalculatedEndDate";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }
        /// <summary>
        /// Three compositions can act as source: RootProjects under OrganizationPlanViewData or
        /// OrganizationRootViewData parents, and ValueStreams under ProjectPlanViewData. Unlike
        /// IsManualViewTypeComposition, this checks only the parent view type and role, not the
        /// parent query's table, and it also accepts OrganizationRootViewData.
        /// </summary>
        public override bool ManualViewTypeCompositionCanBeSource(ViewTypeComposition viewTypeComposition)
        {
            if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData" &&
                    viewTypeComposition.ChildRoleName == "RootProjects")
            {
                return true;
            }
            if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationRootViewData" &&
                    viewTypeComposition.ChildRoleName == "RootProjects")
            {
                return true;
            }
            if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" &&
                viewTypeComposition.ChildRoleName == "ValueStreams")
            {
                return true;
            }
            return false;
        }

        private TreeQueryProperty CreateSingleRootActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Typed EntityId with no column; CreateViewDatas fills it only when a project has
            // exactly one root activity.
            var property = new TreeQueryCustomProperty(attributeTable, typeof(EntityId), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "SingleRootActivityId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        private TreeQueryProperty CreateParentOrganizationNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Uses the same IElement base column as CreateNameProperty, but stores the value under
            // "ParentOrganizationName".
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "ParentOrganizationName";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateParentOrganizationIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads OrganizationID, the non-revision organization identifier column, as a long;
            // CreateViewDatas turns it into an EntityId naming Organization.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "OrganizationID");
            property.BuiltInPropertyName = "ParentOrganizationId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.Organization
        /// </summary>
        public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
        {
            // Built like the project table: revision and non-revision forms, plus an IElement base
            // table under the alias followed by "_IElement".
            TreeQueryTable table = new TreeQueryTable( 
                getRevisionTable ? "OrganizationRevision" : "Organization",
                "Organization",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "OrganizationRevisionID";
                table.EntityIdentifierField = "OrganizationID";
                table.RevisionPointIdentifierField = "OrganizationRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "OrganizationID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement",getRevisionTable);
            return table;
        }

        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The state icon is returned as an image.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Byte[]), viewAttribute.Name, displayName, "Icon");
            property.ByteArrayFormat = ByteArrayFormat.Image;
            // CreateViewDatas casts this column to Byte[] under the name "CurrentStateIcon".
            property.BuiltInPropertyName = "CurrentStateIcon";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Looked up by the entity name IElement on attributeTable; for an IState table, that
            // base table sits below IStateElement.
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "CurrentStateName";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads IStateID as a long, which CreateViewDatas turns into an EntityId naming
            // IState.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID");
            property.BuiltInPropertyName = "CurrentStateId";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.IState
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            // IState chains to IStateElement, which chains to IElement, so alias "s" gives base
            // aliases "s_IStateElement" and "s_IStateElement_IElement".
            TreeQueryTable table = new TreeQueryTable( 
                getRevisionTable ? "IStateRevision" : "IState",
                "IState",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateRevisionID";
                table.EntityIdentifierField = "IStateID";
                table.RevisionPointIdentifierField = "IStateRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return table;
        }

        /// <summary>
        ///  Query table for source entity Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable( 
                getRevisionTable ? "IStateElementRevision" : "IStateElement",
                "IStateElement",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateElementRevisionID";
                table.EntityIdentifierField = "IStateElementID";
                table.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }


        private TreeQueryProperty CreateTopMostCustomizedViewTypeUuidProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // A Guid with no column; GetTreeQueryContext reads TopMostCustomizedViewTypeUuid from
            // a context node to find its customized view type.
            var property = new TreeQueryCustomProperty(attributeTable, typeof(Guid), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "TopMostCustomizedViewTypeUuid";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        #endregion

        /// <summary>
        /// Sets Context at most once. An existing Context, a context node that is not a
        /// ProjectRootViewData, or an unknown uuid leaves Context unchanged.
        /// </summary>
        public override void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType, TreeQuery treeQuery, ViewData contextViewData = null)
        {
            if(this.Context != null){ return; } // context has already been defined in last refresh or indated by CustomiziedViewType hierarchy 

            var viewData = contextViewData as ProjectRootViewData;

            if(viewData == null) { return; }

            // The uuid is looked up in its string form; if no customized view type is found, the
            // search ends without setting Context.
            var customViewType = LocateElementsServices.GetEntityByUuid<CustomizedViewType>(session, viewData.TopMostCustomizedViewTypeUuid.ToString());
            if(customViewType == null) { return; }

            if(customViewType.ChildCustomizedViewTypeCompositions.Count == 1)
            {
                // only one child customized view type is easy to handle, in all other cases we can't find the context
                this.Context = customViewType.ChildCustomizedViewTypeCompositions.First().ChildCustomizedViewType;
            }
        }

        /// <summary>
        /// ValueStreams under a ProjectPlanViewData parent whose query reads the PROJECT table gets
        /// sort key 1; every other composition uses the base key.
        /// </summary>
        public override long GetSortKey(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if(parentQuery.SourceTable.EntityName == "PROJECT")
            {
                if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" &&
                viewTypeComposition.ChildRoleName == "ValueStreams")
                {
                    return 1;
                }
            }

            return base.GetSortKey(parentQuery, parentViewType, viewTypeComposition);
        }

        /// <summary>
        /// A custom property typed List&lt;string&gt; with no column name, so its value does not
        /// come from a table column of this query.
        /// </summary>
        private TreeQueryProperty CreateActivityStereoTypeIdsWithCreateRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ActivityStereoTypeIdsWithCreateRights";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Counterpart of the create-rights property above for edit rights, with the same type and
        /// shape.
        /// </summary>
        private TreeQueryProperty CreateActivityStereoTypeIdsWithEditRightsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(List<string>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ActivityStereoTypeIdsWithEditRights";
            property.IsBuiltInProperty = true;

            return property;
        }

        #endregion
    }
}
