/*
 * Builds tree-grid rows for organizations in a time-recording view. It describes the Organization,
 * IElement and IStereoType tables and the built-in columns a tree query may select, then turns SQL
 * result rows into OrganizationTimeRecordingRowViewData objects. QueryViewData runs the base query
 * and its sub-queries through TreeQuerySqlService and passes the result to CreateViewDatas.
 * CreateViewDatas fills each row from result aliases, attaches project and child-organization
 * collections or marks them for lazy loading, drops private organizations and fills stereotype
 * hierarchies. LoadSubTree later walks built rows, loads lazy child organizations through a
 * separate owner-scoped query and recurses one level deeper each time.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Holds no fields of its own, so every method works only from its arguments and inherited
    /// helpers. CreateChildViewDatasForViewCompositions and LoadViewDataForLazyChildCollections
    /// cast the child service back to this type to build nested organization levels.
    /// </summary>
    public class OrganizationTimeRecordingRowViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Reads the OrganizationKind column from attributeTable itself, not from the IElement base
        /// table that Name uses. The BuiltInPropertyName is the key CreateViewDatas looks up in
        /// BuiltInPropertyQueryResultAliases, so the two strings must stay identical.
        /// </summary>
        private TreeQueryProperty CreateOrganizationKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(OrganizationKind), viewAttribute.Name, displayName, "OrganizationKind");
            property.BuiltInPropertyName = "OrganizationKind";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Name is stored on the IElement base table, so the column is bound to the table found
            // by BaseTableByEntityName("IElement") rather than to attributeTable.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(String), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        #region Overrides of TreeGridServiceBase

        /// <summary>
        /// LoadViewDataForLazyChildCollections passes this type's FullName to GetRequestedEntityIds
        /// to pick out the requested child ids that belong to organization rows.
        /// </summary>
        public override Type ViewDataType { get { return typeof(OrganizationTimeRecordingRowViewData); } }

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The source is the organization table with its IElement base attached;
            // getRevisionTable switches both layers to their revision tables.
            return GetQueryTable_Organization(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"; }
        }

        public override string SourceEntityTableName
        {
            get { return "Organization"; }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The outer if has no braces, so it governs only the inner if. A join is built only
            // when the parent has an IElement base and the path is the StereoType navigation to
            // IStereoType; every other case returns null.
            if(parentTable.BaseTableByEntityName("IElement")!= null)
            if (viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // Joins IElement.StereoTypeID to IStereoType.IStereoTypeID. The stereotype table
                // takes the parent's revision flag, so a revision query joins revision tables on
                // both sides.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
                    null, "IStereoTypeID") { IsBuiltIn = true };
            }
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute overrides only the display name; the attribute name still
            // selects which builder runs.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "OrganizationKind") return CreateOrganizationKindProperty(attributeTable, viewAttribute, displayName);
            if (viewAttribute.Name == "Name") return CreateNameProperty(attributeTable, viewAttribute, displayName);

            // Names are matched exactly, including the space in "StereoType Name" and "StereoType
            // Id", which differ from the built-in keys those builders register.
            if (viewAttribute.Name == "StereoType Name") return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            if (viewAttribute.Name == "StereoType Id") return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            if (viewAttribute.Name == "StereoTypeHierarchy") return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);

            // Any attribute name not matched above ends the property creation with this exception.
            throw new Exception("Invalid property name");
        }

        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;

            // A null parent row means the top level, so the rows come from the base query.
            // Otherwise they are the rows of the sub-query under queryKey that belong to the
            // parent row.
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // No result rows yields an empty list, not null, so callers can always enumerate the
            // return value.
            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable resultRow in resultRows)
            {

                // Each built-in value is read through the alias registered by the property
                // builders and cast directly. QueryId identifies the customized view type when one
                // is given, otherwise the plain view type.
                OrganizationTimeRecordingRowViewData viewData = new OrganizationTimeRecordingRowViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    OrganizationKind = (OrganizationKind)resultRow[queryResult.BuiltInPropertyQueryResultAliases["OrganizationKind"]],
                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
                };

                // Children are built for every row before the private-organization filter below,
                // so nested rows exist even for rows later removed.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);

                // An empty lazy collection is set so LoadSubTree finds AdditionalChildRows
                // non-null and passes its Items to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

                viewDatas.Add(viewData);

            }

            // The cast holds because only OrganizationTimeRecordingRowViewData objects are added
            // above. Filtering after the loop means private rows still pass through child
            // construction.
            viewDatas.RemoveAll((vd) => ((OrganizationTimeRecordingRowViewData)vd).OrganizationKind == OrganizationKind.Private);

            // Runs once over the remaining rows. The two strings name the property read
            // (StereoTypeId) and the property written (StereoTypeHierarchy); that custom property
            // has no column and is filled only here.
            new StereoTypeSqlService(session.GetNHibernateSession()).SetStereotypeHierarchy(viewDatas, "StereoTypeId",  "StereoTypeHierarchy");

            return viewDatas;
        }

        /// <summary>
        /// For each tree-query child composition, Projects rows are built from their sub-query
        /// result by the project service. Child organizations are either built eagerly from a
        /// sub-query result or only marked as having lazy children.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationTimeRecordingRowViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                // Child view types that are not tree-query view types have no sub-query here and
                // are skipped.
                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                // The sub-query result is fetched only for the Projects role; for any other role
                // it stays null, and the code falls through to the ChildOrganizations test.
                var subQueryResult = (viewTypeComposition.ChildRoleName == "Projects") ? SubQueryResult(queryResult, subQueryKey) : null;
                if (subQueryResult != null)
                {
                    // The service registered for the child view type must be
                    // ProjectTimeRecordingRowViewTreeGridService or the cast throws. The parent's
                    // result row is passed so only that parent's projects are taken.
                    var projectChildViewDatas = ((ProjectTimeRecordingRowViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
                    viewData.Projects = new ViewDataCollection<ProjectTimeRecordingRowViewData>(projectChildViewDatas.Cast<ProjectTimeRecordingRowViewData>().ToList());
                }
                else if (viewTypeComposition.ChildRoleName == "ChildOrganizations")
                {
                    // ChildOrganizations rows are built eagerly when their sub-query ran in the
                    // same round as the parent.
                    subQueryResult = SubQueryResult(queryResult, subQueryKey);
                    if (subQueryResult != null)
                    {
                        var organizationChildViewDatas = ((OrganizationTimeRecordingRowViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
                        viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationTimeRecordingRowViewData>(organizationChildViewDatas.Cast<OrganizationTimeRecordingRowViewData>().ToList());
                    }
                    else
                    {
                        // if the child organizations are not queried in the same query via the ids of the parent children
                        // then the lazy relations must be queried later in a separate query.
                        //
                        var lazyRelationResult = LazySubQueryResult(queryResult, subQueryKey);
                        if (lazyRelationResult != null)
                        {
                            // The lookup uses the original id of the parent entity. A collection
                            // built with 1 marks children that still wait to be loaded; one built
                            // with 0L marks none. With no lazy result, ChildOrganizations is left
                            // unchanged.
                            if (lazyRelationResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                            {
                                viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationTimeRecordingRowViewData>(1);
                            }
                            else
                            {
                                viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationTimeRecordingRowViewData>(0L); // Clear/Not queried
                            }
                        }
                    }
                }
            }
        }

        #region QueryTreeGrid

        /// <summary>
        /// Runs the base query with queryContext, then the sub-queries, then the manual composition
        /// sub-queries, all into querySqlService.Result. CreateViewDatas then reads that result as
        /// the top level, with a null parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var querySqlService = new TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }

        /// <summary>
        /// Only the ChildOrganizations composition is loaded here, and only when its collection is
        /// null or not yet loaded. AdditionalChildRows is reset and AreLazyChildrenLoaded is set
        /// after the loop, even when no composition matched.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationTimeRecordingRowViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "ChildOrganizations")
                {
                    var childComposition = viewData.ChildOrganizations;
                    if (childComposition == null || !childComposition.IsLoaded)
                    {
                        var childViewTypeService = (OrganizationTimeRecordingRowViewTreeGridService)GetTreeGridQueryService(session, childViewType);
                        var originalOwnerId = GetOriginalId(viewData.EntityId);
                        // The child query uses the revision point taken from the parent's entity
                        // id, so children are read at the same revision as the parent.
                        var parentRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
                        var childQuery = childViewTypeService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, parentRevisionPoint, queryDepth,  filters);
                        // The context restricts IElement.OwnerID to the single original id of the
                        // parent. For example, a parent whose original id is "42" yields only
                        // organizations owned by 42.
                        var queryContext = new TreeQueryContext { ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID"), ContextConditionIdentifiers = new List<string> { originalOwnerId }, IgnoreWhereCondition = IgnoreWhereCondition };
                        
                        // If any child node is requested in the sub tree request then
                        // we must restrict the queried nodes either to the requested child/ren or to the child opening for these children.
                        if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            // Requested ids are filtered by the child data type name. When the
                            // list is null or empty, no ElementIdentifiers are set, so every child
                            // of the owner is queried.
                            var requestEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childViewTypeService.ViewDataType.FullName);
                            if (requestEntityIds != null && requestEntityIds.Count > 0)
                            {
                                queryContext.ElementIdentifiers = requestEntityIds.Select(GetOriginalId).ToList();
                            }
                        }

                        // The child service goes through QueryViewData and CreateViewDatas again,
                        // so private organizations are dropped and grandchildren are marked lazy
                        // in the same way.
                        var list = childViewTypeService.QueryViewData(session, childQuery, queryContext, childViewType, customizedChildViewType).Cast<OrganizationTimeRecordingRowViewData>().ToList();
                        viewData.ChildOrganizations = new LazyViewDataCollection<OrganizationTimeRecordingRowViewData>(list);
                    }
                }
            }
 
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

            viewData.AreLazyChildrenLoaded = true;

        }

        #endregion

        /// <summary>
        /// depth counts the levels still to load. With no request, depth 0 stops at once; otherwise
        /// lazy children load and the method recurses. With a request, lazy children load only if
        /// DontRefresh is false and AreLazyChildrenLoaded is true, and recursion follows the
        /// request's sub-requests. For example, depth 2 with no request loads this row's children,
        /// then their children, and the grandchildren return at depth 0.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var organizationTimeRecordingRowViewData = viewData as OrganizationTimeRecordingRowViewData;
            // Any other view data type, including null, is rejected with an ArgumentException
            // naming the viewData parameter.
            if (organizationTimeRecordingRowViewData == null)
                throw new ArgumentException("view data must be of type OrganizationTimeRecordingRowViewData", "viewData");


            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    // Returning here also skips the child walk and the extension rows below.
                    return; // Only load one level :-)
                }

                /* Lazy child ORGANIZATION relations of the view data.
                 * If we are to load sub tree data from the server, then we have queried the children with the "empty" sub tree request.
                 * Lets check if we should query any lazy nodes with a separate query, because we have children lazily queried (e.g. if the tree grid is scrolled).
                 */
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, organizationTimeRecordingRowViewData, subTreeRequest, depth, filters);
            }
            else if (!subTreeRequest.DontRefresh)
            {
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,organizationTimeRecordingRowViewData, subTreeRequest, depth, filters);

                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                // Only tree-query child view types are walked, matching the filter used when the
                // children were built.
                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childViewTypeService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                // A null Projects or ChildOrganizations collection leaves childViewDatas null, so
                // that composition is skipped.
                if (viewTypeComposition.ChildRoleName == "Projects" && organizationTimeRecordingRowViewData.Projects != null)
                {
                    childViewDatas = organizationTimeRecordingRowViewData.Projects.Items;
                }
                else if (viewTypeComposition.ChildRoleName == "ChildOrganizations" && organizationTimeRecordingRowViewData.ChildOrganizations != null)
                {
                    childViewDatas = organizationTimeRecordingRowViewData.ChildOrganizations.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            // Without a request, every child is loaded one level shallower, and
                            // the null request passes down.
                            childViewTypeService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var viewDataSubTreeRequest))
                        {
                            childViewTypeService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, viewDataSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }

            // ViewType extensions
            if (organizationTimeRecordingRowViewData.AdditionalChildRows != null)
            {
                // Extension rows are loaded with the same request, also one level shallower.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, organizationTimeRecordingRowViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Applies only to an Organization source under the row view data parent. The parent's
            // identifier table, alias and field let a separately run child query be tied back to
            // parent rows.
            if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingRowViewData")
            {
                // The following 3 are used when the composition child is queried together in separate queries.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // The following is used when the composition child is queried together the only child (if CombinedTreeQuery is true) it is as a combined query.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }

            // Under the non-row OrganizationTimeRecordingViewData parent, the same identifiers are
            // set, but the context is the element id itself rather than an OwnerID property. For
            // any other parent, nothing is set.
            if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingViewData")
            {
                // The following 3 are used when the composition child is queried together in separate queries.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // View type extensions are not supported by this service; every call throws.
            throw new NotSupportedException();
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {

            // The role name is not checked, so every composition under the row view data parent
            // with an Organization source is reported as lazy.
            if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingRowViewData")
            {
                return true; // Returning true means that when this TreeQueryViewDataService is queried, then each parent (this) is queried for the lazy query too.
            }

            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false; //  For this service this should always be returned false. Only Services that adds TreeQueryProperties that are handled manually requires manual composition
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Only the ChildOrganizations role under the row parent uses hierarchical ids. The
            // IElement table below declares HierarchicalOwnerId as its HierarchyIdPathField.
            if (parentQuery.SourceTable.EntityName == "Organization" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingRowViewData" && viewTypeComposition.ChildRoleName == "ChildOrganizations")
            {
                return true;
            }

            return false;
        }

        #endregion
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Returns null whatever the arguments.
            return null;
        }

        #region source and source table


        /// <summary>
        /// The revision table is keyed by OrganizationRevisionID, but it still names OrganizationID
        /// as the entity id and adds a revision point field. In the live table, the entity and
        /// table identifiers are the same column.
        /// </summary>
        public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "OrganizationRevision" : "Organization", "Organization", tableAlias, getRevisionTable);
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
            // The base alias is derived from this alias; for example, "Organization1" gives
            // "Organization1_IElement". The revision flag is passed through, so both layers match.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// Both variants carry a Version field. Only the revision variant adds RevisionKind and
        /// DeletedRevisionStub fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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
            // These settings apply to both variants. StereoTypeID is the same column that
            // CreateQueryJoinForViewTypePath uses for the stereotype join.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // A custom property with no column; its value is set after the query by
            // SetStereotypeHierarchy in CreateViewDatas.
            var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(String), viewAttribute.Name, displayName);
            treeQueryProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            treeQueryProperty.IsBuiltInProperty = true;
            treeQueryProperty.IsSelectable = false;
            return treeQueryProperty;
        }

        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads the Name column of the given table and registers it under the key
            // StereoTypeName, which CreateViewDatas reads.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(String), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads IStereoTypeID as a long and registers it under the key StereoTypeId.
            // CreateViewDatas turns that key into an entity id of type IStereoType.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            // The stereotype table has no base table; it serves as the target of the StereoType
            // join.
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
        #endregion
    }
}
