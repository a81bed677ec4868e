/*
 * Serves a tree grid of package rows for an organization performance chart. It describes the
 * IPackage table with IElement as its base table, runs the base query and its sub-queries, and
 * turns each result row into a package view data. Requirements and nested Packages of a row are
 * filled from sub-query results when these exist; otherwise nested Packages are left lazy and
 * marked by whether the lazy sub-query reports children. LoadSubTree later fills those lazy
 * Packages with a fresh query keyed on OwnerID and walks down the child view datas, one depth
 * level per call. SetQueryContextForViewTypeComposition ties each child query to its parent
 * through a hidden OwnerID column.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    using System;
    using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// For the Packages role, GetTreeGridQueryService is cast back to this same class, so nested
    /// packages are served by further instances of it and the tree recurses.
    /// </summary>
    public class OrganizationPerformanceChartPackageDataViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// LoadViewDataForLazyChildCollections matches requested ids against the full name of this
        /// type, so it must stay the type created in CreateViewDatas.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(OrganizationPerformanceChartPackageDataViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_IPackage, so the source is the IPackage table or its revision
        /// table, always with IElement chained as base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Must agree with the entity name given to the table built in GetQueryTable_IPackage.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            }
        }

        public override string SourceEntityTableName
        {
            get
            {
                return "IPackage";
            }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery,
            TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            if (customizedViewAttribute != null)
            {
                switch (customizedViewAttribute.DisplayName)
                {
                }
            }
            else
            {
                switch (viewAttribute.Name)
                {
                }
            }

            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Top-level calls pass a null parent row and take every base query row. Child calls pass
        /// the parent's row and get only the sub-query rows under queryKey that belong to it. When
        /// no rows are found, an empty list is returned rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> resultRows;

            if (parentViewDataResultRow == null)
            {
                resultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (System.Collections.Hashtable resultRow in resultRows)
            {
                var viewData = new OrganizationPerformanceChartPackageDataViewData();
                // The customized view type is used when present; otherwise the plain view type
                // identifies the query.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // Built from the row together with the query's context revision point;
                // LoadViewDataForLazyChildCollections later takes the original id and the revision
                // point id back out of it.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);

                // Must run after EntityId is set, since the lazy Packages check reads the original
                // id from it.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);

                // Extension rows start as an empty lazy collection; LoadSubTree only walks them
                // while this is not null.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Fills the child collections of one view data from the same SQL result. Only child view
        /// types recognized as tree query view types are handled, and only the Requirements and
        /// Packages role names; any other role leaves nothing set.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            OrganizationPerformanceChartPackageDataViewData viewData,
            System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;

                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);

                string subQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewComposition);

                // Requirements are only filled eagerly; with no sub-query result under this key
                // the property stays unset and LoadSubTree has nothing to walk for it.
                if (viewComposition.ChildRoleName == (@"Requirements"))
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);

                    if (subQueryResult != null)
                    {
                        // The parent's result row is passed on so the child service can pick out
                        // the sub-query rows for this package.
                        var innerCollection = ((OrganizationPerformanceChartRequirementDataViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        viewData.Requirements = new ViewDataCollection<OrganizationPerformanceChartRequirementDataViewData>(innerCollection.Cast<OrganizationPerformanceChartRequirementDataViewData>().ToList());
                    }
                }
                else if (viewComposition.ChildRoleName == (@"Packages"))
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);

                    if (subQueryResult != null)
                    {
                        // Nested packages go through this same service type, so the tree goes as
                        // deep as the sub-query results reach.
                        var innerCollection = ((OrganizationPerformanceChartPackageDataViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                        viewData.Packages = new LazyViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(innerCollection.Cast<OrganizationPerformanceChartPackageDataViewData>().ToList());
                    }
                    else
                    {
                        // No eager result exists, so the Packages composition is looked up as a
                        // lazy sub-query; if that is missing too, Packages stays null.
                        var lazySubQueryResult = LazySubQueryResult(queryResult, subQueryKey);

                        if (lazySubQueryResult != null)
                        {
                            // evaluate lazy loading for this node
                            if (lazySubQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                            {
                                // Constructed with 1 when the lazy sub-query reports children for
                                // this package's original id and with 0 otherwise, so a package
                                // with unloaded children is told apart from one without before any
                                // child is queried.
                                viewData.Packages = new LazyViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(1);
                            }
                            else
                            {
                                viewData.Packages = new LazyViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the base query runs first, then its sub-queries and the manual
        /// composition sub-queries, and only then does CreateViewDatas read all of them from
        /// querySqlService.Result with a null parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var querySqlService = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);

            querySqlService.ExecuteSqlBaseQuery(queryContext);

            querySqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

            var viewDatas = this.CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);

            return viewDatas;
        }

        /// <summary>
        /// Queries the nested Packages of one package that are not loaded yet and stores them as a
        /// loaded collection; Requirements are never loaded here. Afterwards the view data is
        /// marked as having its lazy children loaded, even when no composition matched.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            OrganizationPerformanceChartPackageDataViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;

                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);

                if (viewComposition.ChildRoleName == (@"Packages"))
                {
                    // Packages that are already loaded are kept as they are and no query is issued
                    // for them.
                    if ((viewData.Packages != null) && (viewData.Packages.IsLoaded))
                    {
                    }
                    else
                    {
                        var childTreeGridService = (OrganizationPerformanceChartPackageDataViewTreeGridService)GetTreeGridQueryService(session, childViewType);

                        var originalId = GetOriginalId(viewData.EntityId);

                        // The child query reads at the same revision point as the parent view
                        // data, taken from its entity id.
                        var revisionPoint = this.GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));

                        var query = childTreeGridService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);

						var queryContext = new TreeQueryContext();

                        // OwnerID on the IElement base table is the context property and this
                        // package's original id is the only condition identifier, so the query is
                        // restricted to rows whose OwnerID matches; a package with original id
                        // "42" yields the packages with OwnerID 42.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName(("IElement")), typeof(long), @"OwnerID");

                        queryContext.ContextConditionIdentifiers = new List<string> { originalId };

                        queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        // A sub-tree request that does not ask to refresh all lazy children
                        // narrows the query to the package ids it names; if it names none of this
                        // view data type, every owned package is read.
                        if ((subTreeRequest != null) && (!subTreeRequest.RefreshAllLazyChildren))
                        {
                            var requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridService.ViewDataType.FullName);

                            if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                            {
                                queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                            }
                        }

                        // Query View Data
                        var childViewDataCollection = childTreeGridService.QueryViewData(session, query, queryContext, childViewType, customizedChildViewType);

                        var childViewDatas = childViewDataCollection.Cast<OrganizationPerformanceChartPackageDataViewData>().ToList();

                        // Built from the queried list, unlike the count-only collections created
                        // in CreateChildViewDatasForViewCompositions.
                        viewData.Packages = new LazyViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(childViewDatas);
                    }
                }
            }

            // Extension rows are reset to empty after every lazy load.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the lazy children of this package and then walks its child view datas. Without a
        /// request, depth counts levels: depth 2 loads this package's Packages and calls each child
        /// with depth 1, which loads its own and calls its children with depth 0, and those return
        /// at once. With a request, depth is not checked here: DontRefresh stops the walk, lazy
        /// children load only when the request sets AreLazyChildrenLoaded, and only children with a
        /// matching sub-request are visited.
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
            var viewData_OrganizationPerformanceChartPackageDataViewData = viewData as OrganizationPerformanceChartPackageDataViewData;

            if (viewData_OrganizationPerformanceChartPackageDataViewData == null)
            {
                // Any other view data type, or null, is rejected here.
                throw new ArgumentException("view data must be of type OrganizationPerformanceChartPackageDataViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(
                    session,
                    customizedViewType,
                    viewType,
                    viewData_OrganizationPerformanceChartPackageDataViewData,
                    subTreeRequest,
                    depth,
                    filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(
                        session,
                        customizedViewType,
                        viewType,
                        viewData_OrganizationPerformanceChartPackageDataViewData,
                        subTreeRequest,
                        depth,
                        filters);
                }
            }

            // Runs after the lazy load, so packages just loaded are walked as well.
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;

                if (!Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);

                var childTreeGridService = GetTreeGridQueryService(session, viewComposition.ChildViewType);

                IEnumerable<ViewData> collection = null;
                if (viewComposition.ChildRoleName == (@"Requirements"))
                {
                    if (viewData_OrganizationPerformanceChartPackageDataViewData.Requirements != null)
                    {
                        collection = viewData_OrganizationPerformanceChartPackageDataViewData.Requirements.Items;
                    }
                }

                if (viewComposition.ChildRoleName == (@"Packages"))
                {
                    if (viewData_OrganizationPerformanceChartPackageDataViewData.Packages != null)
                    {
                        collection = viewData_OrganizationPerformanceChartPackageDataViewData.Packages.Items;
                    }
                }

                if (collection != null)
                {
                    foreach (var childViewData in collection)
                    {
                        if (subTreeRequest == null)
                        {
                            childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childViewDataSubTreeRequest;

                            // Children that have no sub-request in the request are skipped.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childViewDataSubTreeRequest))
                            {
                                childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childViewDataSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // Extension rows are walked one level down too, with the same request and filters.
            if (viewData_OrganizationPerformanceChartPackageDataViewData.AdditionalChildRows != null)
            {
                this.LoadSubTreeForViewTypeExtensions(
                    session,
                    customizedViewType,
                    viewType,
                    viewData_OrganizationPerformanceChartPackageDataViewData.AdditionalChildRows.Items,
                    subTreeRequest,
                    depth - 1,
                    filters);
            }
        }

        /// <summary>
        /// Links a child query to its parent for a package parent on IPackage or a project parent
        /// on PROJECT; any other parent leaves thisQuery unchanged. The parent's entity identifier
        /// field and alias become the context identifiers, and a hidden OwnerID column on the
        /// child's IElement base table is added and made the context property, so child rows are
        /// matched by OwnerID to the parent's id. The two tests name different entities, so at most
        /// one block runs.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == ("IPackage")
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartPackageDataViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;

                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;

                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName(("IElement")), typeof(long), @"OwnerID");

                contextProperty.IsHidden = true;

                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;

            }    
            if (parentQuery.SourceTable.EntityName == ("PROJECT")
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartProjectDataViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;

                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;

                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName(("IElement")), typeof(long), @"OwnerID");

                contextProperty.IsHidden = true;

                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;

            }    
        }

        public override void SetQueryContextForViewTypeExtension(
            TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every composition under a package parent on IPackage counts as lazy, whatever its role
        /// name; all others do not.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
            TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == ("IPackage")
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartPackageDataViewData")
            {
                return true;
            }
            return false;
        }

        public override bool IsManualViewTypeComposition(
            TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the Packages role under a package parent on IPackage reports a hierarchical id
        /// relationship; the IElement table names HierarchicalOwnerId as its hierarchy path field.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(
            TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == ("IPackage")
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartPackageDataViewData"
                && viewTypeComposition.ChildRoleName == (@"Packages"))
            {
                return true;
            }
        
            return false;
        }

        public override ViewData QueryTreeGrid(
            RiaSession session,
            object contextEntity,
            long revisionPointId,
            ViewData contextViewData,
            IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Builds the IPackage table, or its revision table when getRevisionTable is set, and
        /// chains IElement as its base table under the alias plus "_IElement", so alias "p" gives
        /// "p_IElement". The OwnerID context properties in this class are found through
        /// BaseTableByEntityName("IElement") on such a table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? (@"IPackageRevision") : (@"IPackage"), ("IPackage"), tableAlias, getRevisionTable);

            // In a revision table each row is one revision, so the row id and the entity id are
            // separate fields and a revision point field is added; in the plain table both ids are
            // the same field.
            if (getRevisionTable)
            {
                table.TableIdentifierField = (@"IPackageRevisionID");
                table.EntityIdentifierField = (@"IPackageID");
                table.RevisionPointIdentifierField = (@"IPackageRevisionPointID");
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = (@"IPackageID");
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = this.GetQueryTable_IElement(tableAlias + ( @"_IElement"), getRevisionTable);

            return table;
        }

        /// <summary>
        /// Builds the IElement table with the fields shared by all element types: version,
        /// hierarchical owner path and the stereotype id used for user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? (@"IElementRevision") : (@"IElement"), ("IElement"), tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = (@"IElementRevisionID");
                table.EntityIdentifierField = (@"IElementID");
                table.RevisionPointIdentifierField = (@"IElementRevisionPointID");
                // Only the revision table has the revision kind and deleted-stub fields.
                table.RevisionKindField = (@"RevisionKind");
                table.DeletedRevisionStubField = (@"DeletedRevisionStub");
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                // IElement names itself as super type, being the root of the chain built here.
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.VersionField = ( @"Version");
            }
            else
            {
                table.TableIdentifierField = (@"IElementID");
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.VersionField = (@"Version");
            }

            table.HierarchyIdPathField = (@"HierarchicalOwnerId");
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = (@"StereoTypeID");

            return table;
        }
    }
}
