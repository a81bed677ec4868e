/*
 * Builds a tree-grid query over projects and turns each result row into a
 * ResourceAssignmentProjectTreeViewData that carries its activity resources and per-day workloads.
 * QueryViewData runs the SQL base query and subqueries through TreeQuerySqlService, then hands the
 * result to CreateViewDatas. CreateViewDatas maps each row to a view data item with the built-in
 * Name and TimeStamp values. It then runs one filtered activity-resource query per project and,
 * when the session context is a Project, computes day-based workloads across all of them.
 * LoadSubTree later walks the ActivityResources composition and delegates each child to its own
 * service with the depth reduced by one. Query tables chain PROJECT onto an IElement base table,
 * in live or revision form, and the Name and TimeStamp columns are read from that base table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid service whose source table is PROJECT and whose result items are
    /// ResourceAssignmentProjectTreeViewData; only the built-in Name and TimeStamp attributes are
    /// supported as properties.
    /// </summary>
    public class ResourceAssignmentProjectTreeViewTreeGridService : TreeGridServiceBase
    {
        public override Type ViewDataType => typeof(ResourceAssignmentProjectTreeViewData);

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // Delegates to GetQueryTable_Project, so the source table always has an IElement base
            // table chained to it.
            return GetQueryTable_Project(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Property is used to set the treeQueryName (from the EntityName property of the source view type) in the treeQuery.
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";

        /// <summary>
        /// Property is used to set the treeQueryName (from the EntityName property of the source view type) in the treeQuery.
        /// </summary>
        public override string SourceEntityTableName => "PROJECT";

        #region Implementation of base class

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Returns null for every view type path; this service builds no joins of its own.
            return null;
        }

        /// <summary>
        /// The display name comes from the customized attribute when one is given, otherwise from
        /// the attribute name; for example, a null customization with attribute "Name" yields
        /// display name "Name" and a column on the IElement base table.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute other than Name or TimeStamp is rejected, so a view type using this
            // service may expose only those two.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// A null parent row means the root query, read from the base query results; otherwise only
        /// the subquery rows belonging to that parent row are used.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType,
          CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult,
          Hashtable parentViewDataResultRow)
        {
            var rootViewDatas = new List<ViewData>();

            // if we are dealing with the root query get the base query results for creating the view data entites
            // for the root
            IEnumerable<Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            // otherwise get the query results rows belonging to the parent query for creating the child view data entites
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey,
                  parentViewDataResultRow);
            }

            if (queryResultRows == null)
            {
                // With no rows, an empty list is returned and the workload calculation is skipped.
                return rootViewDatas;
            }
            foreach (Hashtable queryResultRow in queryResultRows)
            {
                var viewData = new ResourceAssignmentProjectTreeViewData();
                // The query id is taken from the customized view type when present, otherwise from
                // the plain view type.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table's identifier columns in this row,
                // at the query's context revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow,
                  queryResult.TreeQuery.ContextRevisionPoint);

                // set the built in properties
                viewData.Name = (string)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                // The direct casts need the Name column to hold a string and the TimeStamp column
                // a DateTime; any other value, including null for TimeStamp, throws.
                viewData.TimeStamp = (DateTime)(queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]]);

                // set the user defined properties
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

                // view compositions
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType,
                  queryResult, viewData, queryResultRow);
                // Every item gets a fresh lazy collection, so LoadSubTree always finds
                // AdditionalChildRows non-null for items built here.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                rootViewDatas.Add(viewData);
            }

            // Second pass over the built items: each project issues its own query, so N projects
            // cause N activity-resource queries.
            foreach (ResourceAssignmentProjectTreeViewData vd in rootViewDatas)
            {
                // Condition matches activity resources whose project, reached via
                // ActivityResource.Project, has an id equal to this item's entity id.
                var queryCondition = new QueryCondition();
                queryCondition.PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString();
                queryCondition.PropertyTypeKind = TreeQueryPropertyTypeKind.Integer.ToString();
                queryCondition.SqlOperator = "=";
                queryCondition.PropertyName = "Project Project Id";
                queryCondition.NavigationPath = "ActivityResource.Project";
                queryCondition.Param = vd.EntityId.Id;
                var filter1 = new Filter();
                filter1.ContextType = typeof(ResourceAssignmentActivityResourceTreeViewData).FullName;
                filter1.CollectionName = "*";
                filter1.Condition = queryCondition;
                var filters = new List<Filter>(new[] { filter1 });

                // The result is stored on the item because both CalculateResourceWorkloads and
                // LoadSubTree read ActivityResources afterwards.
                List<ResourceAssignmentActivityResourceTreeViewData> activityResources =
                  TreeQueryDataReader.QueryTreeViewData<ResourceAssignmentActivityResourceTreeViewData>(session, filters);
                vd.ActivityResources = new ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>(activityResources);
            }

            // calculate resource workloads for project resources, do it for all instances as performance gain will be minimal if all
            // project resources are only retrieved if project root
            CalculateResourceWorkloads(session, rootViewDatas.OfType<ResourceAssignmentProjectTreeViewData>());

            return rootViewDatas;
        }

        /// <summary>
        /// Computes workloads for all given projects in a single service call, using the session's
        /// context project plus the ids of every listed project.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session,
          IEnumerable<ResourceAssignmentProjectTreeViewData> projectViewDatas)
        {
            // Nothing is calculated unless the session context is a Project and at least one
            // project item exists.
            if (!(session.GetContext() is Project) || projectViewDatas.Count() == 0)
            {
                return;
            }

            EntityId projectId = EntityService.GetEntityId(session, session.GetContext());

            var projectIds = projectViewDatas.Select(cur => cur.EntityId).ToList();

            // Relies on ActivityResources being set on every project, which CreateViewDatas does
            // before calling here; the sequence is lazy and is enumerated again by Count, Min and
            // Max.
            IEnumerable<ResourceAssignmentActivityResourceTreeViewData> allResources =
              projectViewDatas.SelectMany(p => p.ActivityResources.Items.Select(cur => cur));
            if (allResources.Count() == 0)
            {
                // Returning here also protects Min and Max, which throw on an empty sequence of
                // DateTime values.
                return;
            }

            // The range spans all resources of all projects: resources running day 3 to day 10 and
            // day 5 to day 20 give a range from day 3 to day 20.
            DateTime startDate = allResources.Min(resource => resource.ActivityStartDate);
            DateTime endDate = allResources.Max(resource => resource.ActivityEndDate);

            // GHM-23402: Hardcode resource workload time unit to day first at import time
            var resourceCalculationService = new Components.ActivityComponent.ActivityServices.ProjectResourceCalculationService();
            ProjectResourcesWorkloadViewData calculatedResult = resourceCalculationService.CalculateProjectResourceWorkloads(
                session, 
                projectId, 
                projectIds, 
                startDate, 
                endDate, 
                TimeUnit.Day);

            // The single calculated result is then split out per project.
            SetResourceWorkloads(session, projectViewDatas, calculatedResult);
        }

        /// <summary>
        /// Set workloads on all project resources at once,
        /// </summary>
        private void SetResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentProjectTreeViewData> resultViewDatas, ProjectResourcesWorkloadViewData workloads)
        {
            // Each project receives its own per-day collection, built from the shared result
            // together with that project's entity id and its own activity resources.
            foreach (ResourceAssignmentProjectTreeViewData projectViewData in resultViewDatas)
            {
                projectViewData.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(
                    ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(
                        session,
                        workloads, 
                        projectViewData.EntityId, 
                        projectViewData.ActivityResources.Items
                    )
                );
            }
        }
        /// <summary>
        /// Visits each child composition whose child is a tree query view type and looks up its
        /// customized child view and query key.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session,
          ViewType viewType, CustomizedViewType customizedViewType,
          TreeQuerySqlResult queryResult, ResourceAssignmentProjectTreeViewData viewData,
          Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

        #region QueryViewData method

        /// <summary>
        /// Executes the query on the server to get one or more ViewData entities
        /// </summary>
        /// <param name="session">The session to use</param>
        /// <param name="query">The query to execute</param>
        /// <param name="queryContext">The context to use on the server</param>
        /// <returns>The ViewData entities</returns>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session,
          TreeQuery query, TreeQueryContext queryContext,
          ViewType viewType, CustomizedViewType customizedViewType)
        {
            // Steps run in a fixed order: base query, then subqueries, then manual composition
            // subqueries, and only then are view data items built from the combined result.
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            // In this class the manual composition step is an empty override.
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType,
              customizedViewType);

            // A null parent row makes CreateViewDatas treat the result as the root level.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result,
              null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session,
          CustomizedViewType customizedViewType, ViewType viewType, ResourceAssignmentProjectTreeViewData viewData,
          SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
            }
            // Replaces the additional rows with a fresh lazy collection and flags the lazy
            // children as loaded; subTreeRequest, queryDepth and filters are not read.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType,
          ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // to be able to load the appropriate child collections for the viewData we need to cast
            // it to the special viewType of this service
            var myViewData = viewData as ResourceAssignmentProjectTreeViewData;
            if (myViewData == null)
            {
                // Only items produced by this service are accepted, because the children are read
                // from the typed ActivityResources property.
                throw new ArgumentException("view data must be of type ResourceAssignmentProjectTreeViewData", nameof(viewData));
            }

            // get the lazy children
            if (subTreeRequest == null)
            {
                // Without a request, depth 0 stops here, before any children or extension rows are
                // visited; with depth 1, this item's lazy rows are reset and its children are
                // loaded with depth 0.
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,
                  myViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    // A request marked DontRefresh leaves this item and its whole subtree
                    // untouched.
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    // With a request, lazy rows are reset only when the request says they were
                    // already loaded.
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,
                      myViewData, subTreeRequest, depth, filters);
                }
            }

            // iterate over the view type compositions of the view
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                ViewType childView = composition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childView))
                {
                    CustomizedViewType childCustomizedViewType =
                      GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, composition);
                    // The child service is resolved from the composition's child view type, not
                    // from this class.
                    TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session,
                      composition.ChildViewType);
                    // get the child view data collection
                    IEnumerable<ViewData> childViewDatas = null;
                    // Only the ActivityResources role supplies children; any other composition
                    // leaves childViewDatas null and is skipped.
                    if (composition.ChildRoleName == "ActivityResources" && myViewData.ActivityResources != null)
                    {
                        childViewDatas = myViewData.ActivityResources.Items;
                    }
                    // iterate the child view datas

                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, childCustomizedViewType,
                                  childView, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childTreeRequest;
                                // With a request, a child is loaded only if the request holds a
                                // sub-request keyed by that child's ViewDataId.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId,
                                  out childTreeRequest))
                                {
                                    treeGridQueryService.LoadSubTree(session, childCustomizedViewType,
                                      childView, childViewData, childTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            // view extensions (additional rows)
            if (myViewData.AdditionalChildRows != null)
            {
                // Extension rows are loaded with the same reduced depth and the same request as
                // the compositions.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
                  myViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Define the context variables parentQuery, partOfHierarchyPath and modePrefix
        /// that are needed to create the particular SubQuery for this view type composition
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
          TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// Define the context variables parentQuery, partOfHierarchyPath and modePrefix
        /// that are needed to create the particular SubQuery for this view type extension
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery,
          TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // View type extensions are not supported by this service and always throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Default implementation
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
          ViewTypeComposition viewTypeComposition)
        {
            // No composition is loaded lazily.
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
          ViewTypeComposition viewTypeComposition)
        {
            // A composition is manual only when all three hold: the parent query's source entity
            // is PROJECT, the composition's parent view type has exactly this full name, and the
            // child role is "Project".
            if ((parentQuery.SourceTable.EntityName == "PROJECT") &&
                (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceActivityAssignmentViewData") &&
                (viewTypeComposition.ChildRoleName == "Project"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Default implementation
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery,
          ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition uses hierarchical ids for its relationship.
            return false;
        }

        /// <summary>
        /// Default implementation
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
          long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Always returns null; this service does not answer tree-grid queries directly.
            return null;
        }

        #endregion

        #endregion

        #region Implementation of base class public methods

        #region Create query tables

        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            // The first name switches between ProjectRevision and PROJECT, while the second stays
            // PROJECT in both modes.
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // In revision mode, row id, entity id and revision point are separate columns.
                table.TableIdentifierField = "ProjectRevisionID";
                table.EntityIdentifierField = "ProjectID";
                table.RevisionPointIdentifierField = "ProjectRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                // In live mode, the entity id is the same ID column as the row id.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table alias is derived from the given alias, so alias "p" yields
            // "p_IElement"; this is the table that BaseTableByEntityName("IElement") finds for the
            // Name and TimeStamp properties.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// IElement table in live or revision form. Revision mode adds revision kind and
        /// deleted-stub columns, and both modes carry Version, HierarchicalOwnerId and the
        /// StereoTypeID used for user-defined properties.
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

        #endregion


        #endregion Implementation of base class public methods

        #region Create Properties

        /// <summary>
        /// Name is read from the IElement base table rather than from PROJECT. Its built-in name
        /// matches the "Name" key that CreateViewDatas looks up in
        /// BuiltInPropertyQueryResultAliases.
        /// </summary>
        private TreeQueryColumnValueProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
          string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
              typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Empty override, so QueryViewData runs no manual composition subqueries.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService,
          TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {

        }

        /// <summary>
        /// TimeStamp is typed DateTime on the IElement base table, which matches the DateTime cast
        /// in CreateViewDatas.
        /// </summary>
        private TreeQueryColumnValueProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
          string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
              typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;
            return property;
        }


        #endregion Create Properties
    }
}
