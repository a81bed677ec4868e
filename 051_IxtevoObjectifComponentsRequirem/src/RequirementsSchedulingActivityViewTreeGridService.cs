/*
 * Maps the Activity entity and its related stereotype, state and project tables onto tree-query
 * tables, runs the SQL for a requirements-scheduling grid, and turns each result row into a
 * RequirementsSchedulingActivityViewData. QueryViewData runs the base query first, then its
 * sub-queries, then the manual composition sub-queries, and hands the combined result to
 * CreateViewDatas. CreateViewDatas reads each built-in column through the alias registered under
 * the BuiltInPropertyName that CreateProperty's factories set, so the two must use the same names.
 * It fills the realize-requirement child rows and the stereotype hierarchy, and for customized
 * views it adds user settings, positions, source flags and navigation flags taken from the context
 * elements. LoadSubTree then walks the child compositions recursively, one depth level per step.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Query service for RequirementsSchedulingActivityViewData
    /// Source entity: Activity
    /// </summary>
    public class RequirementsSchedulingActivityViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Builds a column-backed property for the WORKLOADUNIT column of the given table;
        /// "WorkloadUnit" is the key CreateViewDatas uses to find this column's alias in the
        /// result.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName, "WORKLOADUNIT") { BuiltInPropertyName = "WorkloadUnit", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Builds a long-valued property over the WORKLOAD column of the attribute table itself,
        /// read back in CreateViewDatas under "Workload".
        /// </summary>
        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOAD") { BuiltInPropertyName = "Workload", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Builds a string property over the IDENTIFIER column, read back under "Identifier".
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "IDENTIFIER") { BuiltInPropertyName = "Identifier", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Builds a long property over FIXEDPLANNEDWORKLOAD, read back under "FixedPlannedWorkload"
        /// with an unboxing cast.
        /// </summary>
        private TreeQueryProperty CreateFixedPlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "FIXEDPLANNEDWORKLOAD") { BuiltInPropertyName = "FixedPlannedWorkload", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Builds a long property over WORKLOADFROMREQUIREMENTS, read back under
        /// "WorkloadFromRequirements".
        /// </summary>
        private TreeQueryProperty CreateWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOADFROMREQUIREMENTS") { BuiltInPropertyName = "WorkloadFromRequirements", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Name is not a column of the activity table: it is read from the IElement base table
            // that GetQueryTable_Activity attaches, located through BaseTableByEntityName.
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Unlike CreateNameProperty, reads Name from the attribute table itself; the
            // IStereoType table built by GetQueryTable_IStereoType has no base table, so the
            // column must live on it directly.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // ByteArrayFormat.Image marks the Icon bytes as an image; CreateViewDatas reads the
            // value back as a byte array.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon") { ByteArrayFormat = ByteArrayFormat.Image, BuiltInPropertyName = "CurrentStateIcon", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The state name sits two levels down the base-table chain (IState, then
            // IStateElement, then IElement) that GetQueryTable_IState builds, so the IElement base
            // table is looked up by entity name.
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "CurrentStateName", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The column depends on the table mode: revision project tables keep the entity id in
            // ProjectID, plain ones in ID, matching EntityIdentifierField in
            // GetQueryTable_Project.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID") { BuiltInPropertyName = "ProjectId", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // No revision switch is needed because IStereoTypeID is both the plain table's
            // identifier and the revision table's entity identifier in GetQueryTable_IStereoType.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // IStateID is likewise the identifier in both modes of GetQueryTable_IState, so one
            // column name serves revision and plain queries.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID") { BuiltInPropertyName = "CurrentStateId", IsBuiltInProperty = true };
        }


        /// <summary>
        /// Returns the type of the view data belonging to this tree grid service.
        /// </summary>
        public override Type ViewDataType
        {
            // The type that CreateViewDatas instantiates for every result row.
            get { return typeof(RequirementsSchedulingActivityViewData); }
        }

        /// <summary>
        /// Returns the query table for the source entity.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The caller supplies the alias; the flag selects the ActivityRevision table or the
            // plain ACTIVITY table, each with its IElement base table attached.
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Returns the full name and the table name of the source entity
        /// </summary>
        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; } }
        /// <summary>
        /// Matches the entity name given to every activity TreeQueryTable, which is what the
        /// EntityName checks in CreateQueryJoinForViewTypePath and IsManualViewTypeComposition
        /// compare against.
        /// </summary>
        public override string SourceEntityTableName { get { return "ACTIVITY"; } }


        /// <summary>
        /// Creates the join from the specified parent table to a related entity that is specified by
        /// a view type path.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
            ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Any parent table that has an IElement base can join its stereotype:
            // IElement.StereoTypeID is matched to IStereoTypeID of a new IStereoType table whose
            // revision mode follows the parent.
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "StereoType") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
            {
                // CreateTableAlias gives the joined table its own alias, so repeated joins to
                // IStereoType in one query do not collide.
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", this.GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID");
                join.IsBuiltIn = true;

                return join;
            }
            // Same pattern for the current state: IElement.CurrentStateID is joined to IStateID of
            // a new IState table, itself carrying the IStateElement and IElement base tables.
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "CurrentState") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID");
                join.IsBuiltIn = true;

                return join;
            }
            // The project join is offered only from the ACTIVITY table itself, not from other
            // IElement-based tables.
            if ((parentTable.EntityName == "ACTIVITY") && (viewTypePath.NavigationProperty == "Project") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"))
            {
                // Joins the activity's PROJECT column to ProjectID on revision project tables or
                // ID on plain ones, the same switch used by CreateProjectIdProperty.
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECT", this.GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectID" : "ID");
                join.IsBuiltIn = true;

                return join;
            }

            // Any other navigation property or target type yields no join from this service.
            return null;
        }

        /// <summary>
        /// Creates the property for the given attribute table and view attribute name.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // Without a customization the attribute name doubles as the display name.
            string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Dispatch is by exact attribute name; names containing a space refer to attributes
            // reached over a joined path. Any unmatched name throws, so each new attribute of the
            // view data needs a branch here.
            if (viewAttribute.Name == "WorkloadUnit")
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName); 
            else if (viewAttribute.Name == "Workload")
                return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "Identifier")
                return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "FixedPlannedWorkload")
                return CreateFixedPlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "WorkloadFromRequirements")
                return CreateWorkloadFromRequirementsProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "Name")
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "StereoType Name")
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "CurrentState Icon")
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "CurrentState Name")
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "Project Id")
                return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "StereoType Id")
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "CurrentState Id")
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "IsSourceActivity")
                return CreateIsSourceActivityProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "Position")
                return CreatePositionProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "StereoTypeHierarchy")
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "TimeStamp")
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "CanNavigateToOtherViews")
                return CreateCanNavigateToOtherViewsProperty(attributeTable, viewAttribute, displayName);
            else
                throw new System.Exception("Invalid property name");
        }

        /// <summary>
        /// Creates a list of view datas that are to be exposed to the web client
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // Returned as-is, empty, when the query produced no rows.
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;

            // A root call passes no parent row and takes all base-query rows; a nested call takes
            // only the rows of sub-query queryKey that belong to the given parent row.
            if (parentViewDataResultRow == null)
                resultRows = base.GetBaseQueryResultRows(queryResult);
            else
                resultRows = base.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            // no results found...
            if (resultRows == null)
                return viewDatas;

            // Each row yields exactly one view data, in the row order the query result supplies.
            foreach (var resultRow in resultRows)
            {
                // QueryId comes from the customized view type when one exists, otherwise from the
                // view type. The unboxing casts for WorkloadUnit, long and DateTime need the row
                // value to be of exactly that type. IsSourceActivity, Position,
                // StereoTypeHierarchy and CanNavigateToOtherViews are custom properties not read
                // from the row; they are filled further down.
                var viewData = new RequirementsSchedulingActivityViewData() { 
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType), 
                    DataServiceKind = DataServiceKind.TreeQueryService, 
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),

                    WorkloadUnit = (WorkloadUnit)resultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]],
                    Workload = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Workload"]],
                    Identifier = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Identifier"]],
                    FixedPlannedWorkload = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["FixedPlannedWorkload"]],
                    WorkloadFromRequirements = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadFromRequirements"]],
                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    CurrentStateIcon = (byte[])resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                    CurrentStateName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                    ProjectId = queryResult.GetResultEntityId(resultRow, "ProjectId", "PROJECT"),
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                    CurrentStateId = queryResult.GetResultEntityId(resultRow, "CurrentStateId", "IState"),
                    TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow)
                };

                // Must run while the current row is at hand, since it selects the child sub-query
                // rows belonging to this activity.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                // Starts with an empty lazy collection of size 0; LoadSubTree passes its Items to
                // LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            // Runs once after every row is converted, so a single service call sees all view datas
            // together.
            var stereoTypeService = new StereoTypeSqlService(session.GetNHibernateSession());
            // Reads each view data's StereoTypeId and writes the result into its
            // StereoTypeHierarchy.
            stereoTypeService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // no customized view type, we're done here...
            if (customizedViewType == null)
                return viewDatas;

            // Settings are loaded only for customized views, because this line is reached only
            // when customizedViewType is non-null.
            LoadSettings(session, customizedViewType, viewDatas.Cast<RequirementsSchedulingActivityViewData>());

            // The counter advances for every context activity visited, found or not, so positions
            // reflect the place in the full context order. Example: contexts A then D, A
            // hierarchical with B and C under it, B absent from the result: A gets 1, B is skipped
            // and the counter reaches 3, C gets 3, D gets 4.
            var pos = 1L;

            // Context elements without an ElementPosition sort as Int16.MaxValue, so they come
            // after all positioned ones; OrderBy is stable, so ties keep their original order.
            foreach (var context in customizedViewType.ContextElements.OrderBy(ce => ce.ElementPosition == null ? Int16.MaxValue : ce.ElementPosition.Position))
            {

                var vdList = new List<Activity>();
                // The context element is cast to Activity; the lines below call members on it
                // without a null check.
                var contextActivity = context.ContextElement as Activity;

                if (context.Hierarchical)
                {
                    // A hierarchical context contributes whatever WithChildren returns when
                    // following ChildActivities.
                    vdList.AddRange(contextActivity.WithChildren(a => a.ChildActivities));
                }
                else
                {
                    // A non-hierarchical context contributes only its own activity.
                    vdList.Add(contextActivity);
                }

                // Within one context, activities are visited by HierarchicalOwnerId, the field
                // GetQueryTable_IElement registers as the hierarchy path.
                foreach (var contextualChildActivity in vdList.OrderBy(p => p.HierarchicalOwnerId))
                {
                    // Matches by comparing the entity id string with the activity id rendered by
                    // ToString; each lookup scans the whole list.
                    var viewData = viewDatas.FirstOrDefault(vd => vd.EntityId.Id == contextualChildActivity.Id.ToString()) as RequirementsSchedulingActivityViewData;
                    if (viewData == null)
                    {
                        // Keeps the numbering gap for activities that are in the context but not
                        // in the query result.
                        pos++;  //NOSONAR
                        continue;
                    }

                    // Every activity of a context, including each hierarchical child, takes the
                    // context's IsSource flag.
                    viewData.IsSourceActivity = context.IsSource;

                    // One NHibernate criteria query per matched activity, looking for domain
                    // elements that reference it.
                    ICriteria criteria =  session.GetNHibernateSession().CreateCriteria<IDomainElement>();
                    criteria.Add(Restrictions.Eq("ReferencedElement", contextualChildActivity));
                    // Only the two board wrapper subtypes named here count; a referencing element
                    // of any other subtype leaves the flag false.
                    criteria.Add(Restrictions.Or(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"),
                    Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")));
                    // DistinctRootEntityResultTransformer removes repeated root entities from the
                    // list before it is counted.
                    var result = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer())
                            .List<IDomainElement>();
                    // True as soon as at least one matching board element exists.
                    viewData.CanNavigateToOtherViews = result.Any();

                    // Assigns the current counter, then advances it for the next context activity.
                    viewData.Position = pos;
                    pos++; //NOSONAR
                }
            }

            return viewDatas;

        }

        /// <summary>
        /// Using the session, get the settings for the non-revision and customized views
        /// that are created.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType,
            IEnumerable<RequirementsSchedulingActivityViewData> viewDatas)
        {
            // With no customized view type there are no settings to create, and the view datas are
            // left unchanged.
            if (customizedViewType == null)
                return;

            // The session info is cast to ObjectifSessionInfo to get the current user's entity id;
            // any other session info type makes the cast throw.
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            // If the user cannot be loaded, no view data gets settings.
            var user = session.QueryEntity<User>(sessionInfo.UserEntityId);
            if (user == null)
                return;

            // Backlog item settings are fetched once and shared by every view data in the loop.
            var activityBackLogItems = user.GetUserActivityBacklogItemSettings(session);

            foreach (var viewData in viewDatas)
            {
                // Revision view datas are skipped, so only view datas for current entities receive
                // ViewSettings.
                if (viewData.EntityId is RevisionEntityId)
                    continue;

                // Settings are built per view data id from the shared user and backlog settings.
                viewData.ViewSettings = ActivityQuerySettingsService.CreateRequirementsSchedulingActivitySettings(
                    session, customizedViewType, user, viewData.Id, activityBackLogItems);
            }
        }

        /// <summary>
        /// Fills a parent view data's child collections from sub-query results already in memory;
        /// it runs no SQL of its own.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsSchedulingActivityViewData viewData, Hashtable viewDataSqlResultRow)
        {
            // Walks every child composition of the view type, but only the
            // ActivityRealizeReqRships role fills a collection; other roles are passed over.
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewComposition.ChildViewType;
                // Child view types that are not tree-query views have no sub-query, so they are
                // skipped.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                // The child view is customized only if the parent's customization defines one for
                // this composition.
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                // The key locates this composition's sub-query result within the parent query
                // result.
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);

                if (viewComposition.ChildRoleName == "ActivityRealizeReqRships")
                {
                    // A null sub-query result leaves ActivityRealizeReqRships null, which
                    // LoadSubTree checks before recursing.
                    var subQueryResult = base.SubQueryResult(queryResult, subQueryKey);
                    if (subQueryResult != null)
                    {
                        // The service registered for the child view type is cast to the concrete
                        // relationship service. Passing the parent row limits the children to
                        // those of this activity.
                        var childViewDatas = ((RequirementsSchedulingActivityRealizeReqRshipViewTreeGridService)base.GetTreeGridQueryService(session, viewComposition.ChildViewType))
                            .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        // The child list is copied into a typed ViewDataCollection via Cast and
                        // ToList.
                        viewData.ActivityRealizeReqRships = new ViewDataCollection < RequirementsSchedulingActivityRealizeReqRshipViewData >
                                (childViewDatas.Cast<RequirementsSchedulingActivityRealizeReqRshipViewData>().ToList());
                    }
                }
                
            }
        }

        /// <summary>
        /// Call order matters: the sub-queries need the base query results, and CreateViewDatas
        /// needs every query to have run. A null parent row selects all base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var querySqlService = new TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();

            // Adds the rows of manual compositions, which the base query and its sub-queries do
            // not cover.
            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }

        /// <summary>
        /// Leaves the view data with an empty AdditionalChildRows collection and
        /// AreLazyChildrenLoaded set to true; composition children are built eagerly by
        /// CreateViewDatas, since IsLazyLoadViewTypeComposition always returns false.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsSchedulingActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // - Creating dummy child rows for all child collections that are lazy
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Load the sub tree for the specified viewData for a certain number of levels.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only this service's view data type is accepted; any other type throws
            // ArgumentException naming the viewData parameter.
            var rsChangesViewData = viewData as RequirementsSchedulingActivityViewData;
            if (rsChangesViewData == null)
                throw new System.ArgumentException("view data must be of type RequirementsSchedulingActivityViewData",
                    "viewData");

            if (subTreeRequest == null)
            {
                // With no request, depth counts the levels still to load; at 0 nothing happens.
                // Example: depth 2 loads this node, passes 1 to its children, and they pass 0 to
                // theirs, which return at once.
                if (depth == 0) return;

                // - Creating child view datas for all child collections that are lazy
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, rsChangesViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh stops before any reload or recursion, so this node and its subtree
                // keep their current state.
                if (subTreeRequest.DontRefresh)
                    return;

                // With a request, lazy collections are reset only when the request reports them as
                // already loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    // - Creating child view datas for all child collections that are lazy
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, rsChangesViewData, subTreeRequest, depth, filters);
                }
            }

            // Loading child sub tree recursively for all child view type compositions that are defined in the view
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                // The recursion visits the same tree-query child compositions that
                // CreateChildViewDatasForViewCompositions filled.
                var childViewType = viewComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                // Each child view type has its own service, which carries on the recursion with
                // its own rules.
                var treeGridService = base.GetTreeGridQueryService(session, viewComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                // Only the ActivityRealizeReqRships role supplies children, and only when
                // CreateViewDatas found a sub-query result for it.
                if (viewComposition.ChildRoleName == "ActivityRealizeReqRships" && rsChangesViewData.ActivityRealizeReqRships != null)
                    childViewDatas = rsChangesViewData.ActivityRealizeReqRships.Items;

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        // Without a request every child is descended into; with one, only children
                        // that have a sub-request keyed by their ViewDataId.
                        if (subTreeRequest == null)
                        {
                            // Depth drops by one per level, so the child's own depth check ends
                            // the recursion.
                            treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childRequest))
                        {
                            // Children with no matching sub-request are left as they are.
                            treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childRequest, depth - 1, filters);
                        }
                    }
                }

            }


            // Extension rows are loaded one level deeper, with the same request and filters.
            if (rsChangesViewData.AdditionalChildRows != null)
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, rsChangesViewData.AdditionalChildRows.Items, subTreeRequest, depth-1, filters);

        }





        /// <summary>
        /// The parent query's context is left unchanged for every composition of this view type.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S1172:Unused method parameters should be removed", Justification = "Part of the owned code")]
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        [SuppressMessage("Critical Code Smell", "S1172:Unused method parameters should be removed", Justification = "Part of the owned code")]
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition is lazy-loaded, which is why CreateViewDatas builds the child
            // collections directly from the query result.
            return false;
        }

        public override bool ManualViewTypeCompositionCanBeSource(ViewTypeComposition viewTypeComposition)
        {
            // The activity service can act as a manual composition source only under the
            // Activities role of RequirementsSchedulingViewData.
            if (((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingViewData") && (viewTypeComposition.ChildRoleName == "Activities")))
                return true;

            return false;
        }

        public override bool ManualViewTypeCompositionCanBeTarget(ViewTypeComposition viewTypeComposition)
        {
            // As a target it accepts the Activities role of both RequirementsSchedulingViewData
            // and RequirementsBacklogSchedulingViewData.
            if (((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingViewData") && (viewTypeComposition.ChildRoleName == "Activities")))
                return true;
            if (((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData") && (viewTypeComposition.ChildRoleName == "Activities")))
                return true;

            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // A composition counts as manual only when the parent query's source table also fits:
            // ACTIVITY for the scheduling view, IPackage for the backlog scheduling view.
            if ((parentQuery.SourceTable.EntityName == "ACTIVITY") && ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingViewData") && (viewTypeComposition.ChildRoleName == "Activities")))
                return true;
            if ((parentQuery.SourceTable.EntityName == "IPackage") && ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData") && (viewTypeComposition.ChildRoleName == "Activities")))
                return true;

            return false;
        }

        [SuppressMessage("Critical Code Smell", "S1172:Unused method parameters should be removed", Justification = "Part of the owned code")]
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Relationships of this view type are never matched through the hierarchical id.
            return false;
        }

        [SuppressMessage("Critical Code Smell", "S1172:Unused method parameters should be removed", Justification = "Part of the owned code")]
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Returns null whatever the arguments; rows are produced only through QueryViewData.
            return null;
        }


        # region Generated query methods


        /// <summary>
        /// Creates the query table for a standard query. Maps the Activity entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            // The physical table differs by mode, but the entity name is always ACTIVITY, so
            // EntityName checks hold for revision and plain queries alike.
            var table = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);



            // Revision rows have their own row id, entity id and revision point fields; in plain
            // rows ID serves as both row and entity id.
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

            // The base table alias is derived from this alias, so "a" gives "a_IElement" and
            // aliases stay unique per joined table.
            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Creates the query table for a standard query. Maps the IElement entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // IElement is the shared base table carrying Name, StereoTypeID, CurrentStateID and
            // TimeStamp for the derived tables.
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);



            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";

                // Among the tables built here, only the IElement and IStereoType revision tables
                // set RevisionKindField and DeletedRevisionStubField.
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

            // The hierarchy path and user-defined property settings apply in both modes; the
            // stereotype id field is the one the stereotype join reads.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";




            return table;
        }

        /// <summary>
        /// Creates the query table for a standard query. Maps the IStereoType entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            // IStereoType gets no base table, which is why CreateStereoTypeNameProperty reads Name
            // from the table itself.
            var table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);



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

        /// <summary>
        /// Creates the query table for a standard query. Maps the IState entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            // In plain mode the IState table's identifier is IStateID, the key the CurrentState
            // join targets.
            var table = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);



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

            // The chain runs IState to IStateElement to IElement; alias "s" yields
            // "s_IStateElement" and then "s_IStateElement_IElement".
            table.BaseTable = this.GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Creates the query table for a standard query. Maps the IStateElement entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            // Middle link of the state chain, attaching IElement as its own base table.
            var table = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);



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

            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Creates the query table for a standard query. Maps the Project entity to its table.
        /// </summary>

        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            // The entity name is always PROJECT, the same name CreateViewDatas passes to
            // GetResultEntityId for ProjectId.
            var table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);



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
                // In plain mode the project key is ID, matching the non-revision branch of the
                // project join and of CreateProjectIdProperty.
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

            }

            // Project also rests on an IElement base table, aliased by suffix as with activities.
            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Creates the custom properties that are filled after the query.
        /// </summary>

        private TreeQueryProperty CreateIsSourceActivityProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // A custom property has no backing column; IsSelectable false keeps it out of
            // selection, and CreateViewDatas sets it from the context element's IsSource.
            return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "IsSourceActivity", IsBuiltInProperty = true, IsSelectable = false };
        }


        private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Custom property without the IsSelectable override; its value is the context counter
            // assigned in CreateViewDatas.
            return new TreeQueryCustomProperty(attributeTable, typeof(long), viewAttribute.Name, displayName) { BuiltInPropertyName = "Position", IsBuiltInProperty = true };
        }


        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Custom property filled by StereoTypeSqlService after all rows are converted.
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true };
        }


        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // TimeStamp is read from the IElement base table, and CreateViewDatas unboxes it as
            // DateTime.
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateCanNavigateToOtherViewsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Not selectable; CreateViewDatas sets it from the per-activity board lookup.
            return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName) { BuiltInPropertyName = "CanNavigateToOtherViews", IsBuiltInProperty = true, IsSelectable = false };
        }

        #endregion // Generated query methods

    }
}
