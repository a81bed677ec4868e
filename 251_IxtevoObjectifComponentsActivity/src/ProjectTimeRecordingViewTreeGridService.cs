/*
 * Builds and reloads a project time recording tree grid on the server. A query over the PROJECT
 * table is linked to its IElement base table, in plain or revision form, and run through
 * TreeQuerySqlService. Each result row becomes a ProjectTimeRecordingViewData. QueryTreeGrid
 * resolves the CustomizedViewType and its context element, builds the query and passes it to
 * QueryViewData, which runs the base query and sub-queries before CreateViewDatas turns the rows
 * into view data. CreateViewDatas fills RootCollection children through
 * ActivityTimeRecordingViewTreeGridService and derives working days from the RootCollection
 * sub-query's date conditions. It then attaches the project user, stereotype hierarchy, cost
 * centers and settings, and LoadSubTree later descends RootCollection and CostCenters children one
 * depth level at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{

    /// <summary>
    /// TreeGridService.
    /// Serverseitiger Dienst für den Aufbau und das Nachladen eines TreeGrid-Strukur am Client
    /// </summary>
    public class ProjectTimeRecordingViewTreeGridService : TreeGridServiceBase
    {

#region Overrides of TreeQueryServiceBase

        /// <summary>
        /// Returns the type of the related view data
        /// </summary>
        public override Type ViewDataType
        {
            // Tells the tree query framework which view data class this service produces;
            // CreateViewDatas creates instances of exactly this type.
            get
            {
                return typeof(ProjectTimeRecordingViewData);
            }
        }

        /// <summary>
        /// Returns null for every view type path, so this service builds no join for navigation
        /// paths.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Creates a TreeQueryProperty from the given ViewAttribute
        /// </summary>
        /// <param name="viewAttribute"></param>
        /// <returns></returns>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized attribute's display name wins when one is supplied; otherwise the raw
            // attribute name is shown, so the column label can differ from the property key.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // Only two attribute names are supported here, both values computed in code rather
            // than read from a column; each maps to a built-in custom property.
            if (viewAttribute.Name == /*_CODE_GENERATION_REPLACE_START_MARKER_A,CurrentProjectUserId_A_*/"CurrentProjectUserId"/*_CODE_GENERATION_REPLACE_END_MARKER_CurrentProjectUserId_*/)
            {
                return CreateCurrentProjectUserIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == /*_CODE_GENERATION_REPLACE_START_MARKER_A,StereoTypeHierarchy_A_*/"StereoTypeHierarchy"/*_CODE_GENERATION_REPLACE_END_MARKER_StereoTypeHierarchy_*/)
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            // Any other attribute name falls through to here, so adding a view attribute to this
            // view type also needs a matching branch above.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds the child view data for one parent row. Only compositions whose child is a tree
        /// query view type and whose role is RootCollection are handled. The children come from the
        /// sub-query result stored under the composition's query key and are filtered to the rows
        /// belonging to viewDataSqlResultRow.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectTimeRecordingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childView = viewTypeComposition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childView))
                {
                    // The customized child view may differ from the plain child view type and is
                    // handed on so the child service can apply the same customization.
                    CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    // The sub-query key is derived from the parent tree query and the composition;
                    // it must match the key used when the sub-queries were executed, or
                    // SubQueryResult finds nothing.
                    string subTreeKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == /*_CODE_GENERATION_REPLACE_START_MARKER_A,RootCollection_A_*/"RootCollection"/*_CODE_GENERATION_REPLACE_END_MARKER_RootCollection_*/)
                    {
                        // A missing sub-result leaves RootCollection unset on the view data
                        // instead of assigning an empty collection.
                        TreeQuerySqlResult subResult = SubQueryResult(queryResult, subTreeKey);
                        if (subResult != null)
                        {
                            // The child service is cast to
                            // ActivityTimeRecordingViewTreeGridService; if GetTreeGridQueryService
                            // returns another type for this child view, the cast throws
                            // InvalidCastException. Passing the parent row makes the child service
                            // select only sub-query rows for this parent.
                            List<ViewData> viewDatas = ((ActivityTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childView, customizedChildView, subTreeKey, subResult, viewDataSqlResultRow);
                            // Each child is cast to ActivityTimeRecordingViewData, so the child
                            // service must produce that type for every row.
                            viewData.RootCollection = new ViewDataCollection<ActivityTimeRecordingViewData>(viewDatas.Cast<ActivityTimeRecordingViewData>().ToList());
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // One SQL service instance holds the results of the base query and all sub-queries, so
            // the three execution calls must run on the same instance before its Result is read.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            // The base query runs first with the query context, which supplies the element
            // identifiers to start from.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            // This service overrides the manual composition step with an empty body, so the call
            // has no effect here but keeps the order of the base service.
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // A null parent row tells CreateViewDatas to read the base query rows rather than the
            // rows of a sub-query.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Called when lazy children are requested. The loop over compositions has an empty body,
        /// so the only effect is setting AreLazyChildrenLoaded, which signals that this node's
        /// children are in place.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectTimeRecordingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <inheritdoc />
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // The passed view data must be a ProjectTimeRecordingViewData, because its typed
            // RootCollection and CostCenters properties are walked below.
            ProjectTimeRecordingViewData projectTimeRecordingViewData = viewData as ProjectTimeRecordingViewData;
            if (projectTimeRecordingViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectTimeRecordingViewData", "viewData");
            }

            #region load tree

            // Without a sub-tree request, depth controls recursion: depth 0 stops at this node,
            // and each level below passes depth - 1. For example, depth 2 loads this node's
            // children and their children, then stops.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectTimeRecordingViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request marked DontRefresh leaves this node and its whole subtree untouched.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // With a request, lazy children are marked loaded only when the client reports
                // they were loaded before; the child walk below runs either way.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectTimeRecordingViewData, subTreeRequest, depth, filters);
                }
            }

            // Walks each tree query composition and forwards the load to the child view's own
            // service, so each child type handles its own subtree.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType includedViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(includedViewType))
                {
                    CustomizedViewType customizedIncludedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase includedViewQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> includedViews = null;

                    // RootCollection and CostCenters are the two roles walked here; a composition
                    // with another role name, or a null collection, leaves includedViews null and
                    // is skipped.
                    if (viewTypeComposition.ChildRoleName == /*_CODE_GENERATION_REPLACE_START_MARKER_A,RootCollection_A_*/"RootCollection"/*_CODE_GENERATION_REPLACE_END_MARKER_RootCollection_*/ && projectTimeRecordingViewData.RootCollection != null)
                    {
                        includedViews = projectTimeRecordingViewData.RootCollection.Items;
                    }

                    if (viewTypeComposition.ChildRoleName == /*_CODE_GENERATION_REPLACE_START_MARKER_A,CostCenters_A_*/"CostCenters"/*_CODE_GENERATION_REPLACE_END_MARKER_CostCenters_*/ && projectTimeRecordingViewData.CostCenters != null)
                    {
                        includedViews = projectTimeRecordingViewData.CostCenters.Items;
                    }

                    if (includedViews != null)
                    {
                        foreach (ViewData includedView in includedViews)
                        {
                            // With no request every child is descended into; with a request only
                            // children that have a matching sub-request, keyed by ViewDataId, are
                            // visited, so the client decides which branches reload.
                            if (subTreeRequest == null)
                            {
                                includedViewQueryService.LoadSubTree(session, customizedIncludedViewType, includedViewType, includedView, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest includedViewSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(includedView.ViewDataId, out includedViewSubTreeRequest))
                                {
                                    includedViewQueryService.LoadSubTree(session, customizedIncludedViewType, includedViewType, includedView, includedViewSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Sets nothing for any composition; the child queries get no extra context from the parent
        /// here.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            
        }

        /// <summary>
        /// No composition of this view type is treated as lazy, so children are always loaded with
        /// the parent query.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion

        #region object query

        /// <summary>
        /// Queries the view related entity object for the given view type and returns the related view data
        /// Only used for the context view data
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="revisionPointId"></param>
        /// <param name="contextViewData">context view data</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // The context entity is required and must be the CustomizedViewType itself; it is not
            // a domain entity.
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }
            // The view type is resolved from the customized view type, so both describe the same
            // view.
            ViewType viewType = customizedViewType.GetViewType(session);

            RevisionPoint contextRevisionPoint = GetRevisionPoint(session, revisionPointId);

            // The query is created once for the revision point given by revisionPointId; the final
            // 0 and the filters are passed unchanged to CreateQuery.
            TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, contextRevisionPoint, 0, filter);


            // The context element sets where the query starts. When the customized view has none,
            // the project of the view's package is used, and only when that is also null does the
            // call fail.
            IElement contextElement = customizedViewType.ContextElement;
            if (contextElement == null)
            {
                contextElement = customizedViewType.GetPackage(session).GetProject();
            }
            if (contextElement == null)
            {
                // The message starts with a _MESSAGE_ resource key followed by the customized view
                // type's name as the format argument.
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
            }

            // The query context carries exactly one element identifier, the context element's Id
            // as a string, so the base query is scoped to that single element.
            List<string> contextElementIdentifiers = new List<string>() { contextElement.Id.ToString() };
            TreeQueryContext queryContext = new TreeQueryContext() { ElementIdentifiers = contextElementIdentifiers, IgnoreWhereCondition = IgnoreWhereCondition };

            // Only the first view data is returned; when the base query yields no rows the result
            // is null.
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }

        #endregion

        #region Overrides of TreeQueryServiceBase

        /// <inheritdoc />
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            // The physical table name switches between revision and live form, while the second
            // argument stays PROJECT in both cases.
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? /*_CODE_GENERATION_REPLACE_START_MARKER_A,ProjectRevision_A_*/"ProjectRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_ProjectRevision_*/ : /*_CODE_GENERATION_REPLACE_START_MARKER_A,PROJECT_A_*/"PROJECT"/*_CODE_GENERATION_REPLACE_END_MARKER_PROJECT_*/, /*_CODE_GENERATION_REPLACE_START_MARKER_A,PROJECT_A_*/"PROJECT"/*_CODE_GENERATION_REPLACE_END_MARKER_PROJECT_*/, tableAlias, getRevisionTable);

            // Revision rows have their own row id and keep the project id in a separate column
            // plus a revision point column; live rows use ID for both row and entity identity.
            if (getRevisionTable)
            {
                table.TableIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,ProjectRevisionID_A_*/"ProjectRevisionID"/*_CODE_GENERATION_REPLACE_END_MARKER_ProjectRevisionID_*/;
                table.EntityIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,ProjectID_A_*/"ProjectID"/*_CODE_GENERATION_REPLACE_END_MARKER_ProjectID_*/;
                table.RevisionPointIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,ProjectRevisionPointID_A_*/"ProjectRevisionPointID"/*_CODE_GENERATION_REPLACE_END_MARKER_ProjectRevisionPointID_*/;
                table.EntityTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision_A_*/"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision_*/;
                table.EntitySuperTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_A_*/"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_*/;
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.Entities.Project_A_*/"Ixtevo.Objectif.Components.EntityComponent.Entities.Project"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.Entities.Project_*/;
                table.EntitySuperTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_A_*/"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_*/;
            }

            // The IElement base table gets the alias plus the suffix _IElement, for example alias
            // p gives p_IElement, and always matches the revision choice of the project table.
            table.BaseTable = GetQueryTable_IElement(tableAlias + /*_CODE_GENERATION_REPLACE_START_MARKER_A,_IElement_A_*/"_IElement"/*_CODE_GENERATION_REPLACE_END_MARKER__IElement_*/, getRevisionTable);

            return table;
        }

        /// <summary>
        /// CustomPropertiesProperty for the given viewAttribute
        /// </summary>
        /// <param name="attributeTable"></param>
        /// <param name="viewAttribute"></param>
        /// <param name="displayName"></param>
        /// <returns></returns>
        private TreeQueryProperty CreateCurrentProjectUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(EntityId), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = /*_CODE_GENERATION_REPLACE_START_MARKER_A,CurrentProjectUserId_A_*/"CurrentProjectUserId"/*_CODE_GENERATION_REPLACE_END_MARKER_CurrentProjectUserId_*/,
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <inheritdoc />
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? /*_CODE_GENERATION_REPLACE_START_MARKER_A,IElementRevision_A_*/"IElementRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_IElementRevision_*/ : /*_CODE_GENERATION_REPLACE_START_MARKER_A,IELEMENT_A_*/"IElement"/*_CODE_GENERATION_REPLACE_END_MARKER_IELEMENT_*/, /*_CODE_GENERATION_REPLACE_START_MARKER_A,IELEMENT_A_*/"IElement"/*_CODE_GENERATION_REPLACE_END_MARKER_IELEMENT_*/, tableAlias, getRevisionTable);

            // Only the revision table has RevisionKind and DeletedRevisionStub columns, which mark
            // the kind of revision and rows that stand for deleted elements.
            if (getRevisionTable)
            {
                table.TableIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,IElementRevisionID_A_*/"IElementRevisionID"/*_CODE_GENERATION_REPLACE_END_MARKER_IElementRevisionID_*/;
                table.EntityIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,IElementID_A_*/"IElementID"/*_CODE_GENERATION_REPLACE_END_MARKER_IElementID_*/;
                table.RevisionPointIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,IElementRevisionPointID_A_*/"IElementRevisionPointID"/*_CODE_GENERATION_REPLACE_END_MARKER_IElementRevisionPointID_*/;
                table.RevisionKindField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,RevisionKind_A_*/"RevisionKind"/*_CODE_GENERATION_REPLACE_END_MARKER_RevisionKind_*/;
                table.DeletedRevisionStubField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,DeletedRevisionStub_A_*/"DeletedRevisionStub"/*_CODE_GENERATION_REPLACE_END_MARKER_DeletedRevisionStub_*/;
                table.EntityTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_A_*/"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_*/;
                table.EntitySuperTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_A_*/"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision_*/;
                table.VersionField = "Version";
            }
            else
            {
                // In the live table the IElementID column is both the row id and the entity id,
                // unlike the revision table, which separates them.
                table.TableIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,IElementID_A_*/"IElementID"/*_CODE_GENERATION_REPLACE_END_MARKER_IElementID_*/;
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_A_*/"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_*/;
                table.EntitySuperTypeId = /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_A_*/"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.Entities.IElement_*/;
                table.VersionField = "Version";
            }

            // These settings apply in both forms: the hierarchy path column, and the stereotype
            // column used to find user-defined properties of the element.
            table.HierarchyIdPathField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,HierarchicalOwnerId_A_*/"HierarchicalOwnerId"/*_CODE_GENERATION_REPLACE_END_MARKER_HierarchicalOwnerId_*/;
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = /*_CODE_GENERATION_REPLACE_START_MARKER_A,StereoTypeID_A_*/"StereoTypeID"/*_CODE_GENERATION_REPLACE_END_MARKER_StereoTypeID_*/;
            return table;
        }

        /// <inheritdoc />
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Project(aliasName, getRevisionTable);
        }


        /// <inheritdoc />
        public override string SourceEntityFullName
        {
            get { return /*_CODE_GENERATION_REPLACE_START_MARKER_A,Ixtevo.Objectif.Components.EntityComponent.Entities.Project_A_*/"Ixtevo.Objectif.Components.EntityComponent.Entities.Project"/*_CODE_GENERATION_REPLACE_END_MARKER_Ixtevo.Objectif.Components.EntityComponent.Entities.Project_*/; }
        }

        /// <inheritdoc />
        public override string SourceEntityTableName
        {
            get { return /*_CODE_GENERATION_REPLACE_START_MARKER_A,PROJECT_A_*/"PROJECT"/*_CODE_GENERATION_REPLACE_END_MARKER_PROJECT_*/; }
        }

        /// <summary>
        /// Creates the view data objects for the given view type and custom view type for each row in the given result set.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (queryResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable sqlRow in queryResultRows)
            {
                // QueryId identifies the customized view type when present, otherwise the plain
                // view type. The entity id is built from the source table and the row for the
                // query's context revision point.
                ProjectTimeRecordingViewData projectTimeRecordingViewData = new ProjectTimeRecordingViewData()
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType == null
                            ? viewType
                            : customizedViewType),

                    Name = (customizedViewType != null ? customizedViewType.Name : string.Empty),
                    GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlRow, queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(sqlRow)
                };

                // Child view data are filled per row here, so each project view data gets the
                // RootCollection rows that belong to it.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, projectTimeRecordingViewData, sqlRow);

                viewDatas.Add(projectTimeRecordingViewData);
            }

            // The working days are derived once from the whole query result and shared by all
            // rows, because they come from the sub-query's where condition rather than from a row.
            var workingData = GetWorkingDatesBySubQuery(viewType, queryResult);


            foreach (ProjectTimeRecordingViewData projectTimeRecordingViewData in viewDatas)
            {
                // The session user and the project of the customized view's package are looked up
                // again for each view data; a missing user, project or project user throws an
                // exception with a _MESSAGE_ resource key.
                User user = session.GetSessionUserOrDefault();
                Project project = customizedViewType.GetPackage(session).GetProject();

                if(user == null)
                {
                    throw new Exception(/*_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser*/"_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser");
                }

                if(project == null)
                {
                    throw new Exception(/*_MESSAGE_|ActivityComponent_Exceptions_InvalidProject*/"_MESSAGE_|ActivityComponent_Exceptions_InvalidProject");
                }

                ProjectUser projectUser = user.GetProjectUser(project);

                if(projectUser == null)
                {
                    throw new Exception(/*_MESSAGE_|ActivityComponent_Exceptions_NoProjectUser*/"_MESSAGE_|ActivityComponent_Exceptions_NoProjectUser");
                }

                // The project user's entity id fills the built-in CurrentProjectUserId property
                // declared in CreateCurrentProjectUserIdProperty.
                projectTimeRecordingViewData.CurrentProjectUserId = EntityService.GetEntityId(session, projectUser);

                // The stereotype hierarchy is only set when a customized view type exists;
                // otherwise StereoTypeHierarchy keeps its default.
                if(customizedViewType != null)
                {
                    projectTimeRecordingViewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                }

                // Cost centers are built for the user, the working days and the project user, then
                // ordered by name before being stored, so the client receives them sorted.
                var costCenters = TimeRecordingService.CreateCostCenterViewDatas(session, user, workingData, projectUser);

                projectTimeRecordingViewData.CostCenters = new ViewDataCollection<CostCenterTimeRecordingViewData>(
                    costCenters
                        .OrderBy(cc => cc.Name)
                        .ToList()
                );
            }
            // Settings are applied after all view data are complete, as a separate pass over the
            // whole list.
            LoadSettings(session, customizedViewType, viewDatas.Cast<ProjectTimeRecordingViewData>());

            return viewDatas;
        }

        /// <summary>
        /// Returns one DateTime per day of an interval. The first day comes from the EndDate
        /// condition's parameter; the last day is the StartDate condition's parameter minus one
        /// day. If the EndDate parameter is day D and the StartDate parameter is day D+7, the count
        /// is 1 + 6 = 7 and the days are D through D+6.
        /// </summary>
        private IEnumerable<DateTime> GetWorkingDatesBySubQuery(ViewType viewType, TreeQuerySqlResult queryResult)
        {
            // The working dates are read back from the where condition of the RootCollection
            // sub-query, so this method expects that composition to exist. Without a sub-result,
            // or without a CombinedCondition as its where condition, no working dates are returned.
            ViewTypeComposition composition = viewType.ChildViewTypeCompositions.FirstOrDefault(comp => comp.ChildRoleName == "RootCollection");
            // The key must be built exactly as in CreateChildViewDatasForViewCompositions so that
            // the same RootCollection sub-result is found.
            string subKey = GetQueryKey(queryResult.TreeQuery, composition);
            TreeQuerySqlResult subResult = SubQueryResult(queryResult, subKey);
            if (subResult == null)
            {
                return Enumerable.Empty<DateTime>();
            }
            CombinedCondition condition = subResult.TreeQuery.WhereCondition as CombinedCondition;
            if (condition == null)
            {
                return Enumerable.Empty<DateTime>();
            }
            // Only direct sub-conditions of the combined condition are searched; each name is
            // matched by PropertyName, and the first match wins.
            SimpleCondition startCondition = condition.SubConditions.FirstOrDefault(c => c is SimpleCondition && ((SimpleCondition)(c)).PropertyName == "StartDate") as SimpleCondition;
            SimpleCondition endCondition = condition.SubConditions.FirstOrDefault(c => c is SimpleCondition && ((SimpleCondition)(c)).PropertyName == "EndDate") as SimpleCondition;

            // A missing condition leaves its bound at DateTime.MinValue or DateTime.MaxValue, so a
            // missing bound widens the interval to the limit of the DateTime range.
            DateTime intervalStartDate = DateTime.MinValue;
            DateTime intervalEndDateExclusive = DateTime.MaxValue;
            if (endCondition != null)
            {
                // Parameters are parsed with the invariant culture and cut to their date part, so
                // any time of day is dropped.
                intervalStartDate = DateTime.Parse(endCondition.Param, CultureInfo.InvariantCulture).Date;
            }
            if (startCondition != null)
            {
                intervalEndDateExclusive = DateTime.Parse(startCondition.Param, CultureInfo.InvariantCulture).Date.AddDays(-1);
            }

            // Days counts whole days between the bounds. If the last day equals the first day
            // minus one, the count is 0 and the result is empty. Any smaller gap makes the count
            // negative, and Enumerable.Range throws ArgumentOutOfRangeException. The sequence is
            // lazy, so each enumeration recomputes the days.
            return Enumerable.Range(0, 1 + intervalEndDateExclusive.Subtract(intervalStartDate).Days)
                .Select(offset => intervalStartDate.AddDays(offset));
        }

        #endregion

        /// <summary>
        /// No composition of this view type is manual, which matches the empty
        /// ExecuteSqlManualViewCompositionSubQueries.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Child compositions are never linked to this view through the hierarchical id path.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Attaches time recording settings built for the customized view type and the user found
        /// from the session's user entity id. Nothing is set when there is no customized view type
        /// or the user cannot be found.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<ProjectTimeRecordingViewData> viewDatas)
        {
            if (customizedViewType == null)
            {
                return;
            }

            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            User user = EntityService.QueryEntity<User>(session, objectifSessionInfo.UserEntityId);
            if (user == null)
            {
                return;
            }
            foreach (ProjectTimeRecordingViewData viewData in viewDatas)
            {
                // Only view data with a live entity id get settings; rows whose EntityId is a
                // RevisionEntityId keep TimeRecordingSettings unset.
                if (!(viewData.EntityId is RevisionEntityId))
                {
                    viewData.TimeRecordingSettings = ActivityQuerySettingsService.CreateTimeRecordingSettings(session, customizedViewType, user);
                }
            }
        }

        /// <summary>
        /// Declares StereoTypeHierarchy as a built-in string property; CreateViewDatas fills it
        /// from the customized view type's stereotype.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = /*_CODE_GENERATION_REPLACE_START_MARKER_A,StereoTypeHierarchy_A_*/"StereoTypeHierarchy"/*_CODE_GENERATION_REPLACE_END_MARKER_StereoTypeHierarchy_*/,
                IsBuiltInProperty = true
            };
            return property;
        }


        /// <summary>
        /// This view type has no manual compositions, so no extra sub-queries are run after the
        /// base query and sub-queries.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

    }
}
