/*
 * Builds the tree-grid rows for packages in a requirements-with-history view, with child
 * Requirements and Packages collections under each package. It describes the package, element and
 * stereotype tables in live or revision form, joins a package's element row to its stereotype, and
 * maps five view attributes to query properties whose built-in names later locate the result
 * columns. QueryViewData runs the base query and then the sub queries before CreateViewDatas turns
 * each result row into view data. A child collection is filled right away when a sub-query result
 * exists, or becomes a placeholder whose count shows whether children wait to be loaded. Later
 * calls to LoadSubTree and LoadViewDataForLazyChildCollections fill those placeholders.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    public class RequirementsWithHistoryPackageViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Reads the Name column from the IElement base table of attributeTable, not from the
        /// package table, because the name sits on the element row. The built-in name "Name" is the
        /// key CreateViewDatas passes to BuiltInPropertyQueryResultAliases to find this column in
        /// each result row.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty nameProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                typeof(string), viewAttribute.Name, displayName, "Name");

            nameProperty.BuiltInPropertyName = "Name";
            nameProperty.IsBuiltInProperty = true;

            return nameProperty;
        }

        /// <summary>
        /// Unlike CreateNameProperty, this reads the Name column from attributeTable itself and
        /// does not go to a base table, so the table passed in must carry that column. Its built-in
        /// name "StereoTypeName" has no space, while the view attribute that selects it is
        /// "StereoType Name".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty nameProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");

            nameProperty.BuiltInPropertyName = "StereoTypeName";
            nameProperty.IsBuiltInProperty = true;

            return nameProperty;
        }

        /// <summary>
        /// Reads IStereoTypeID as a long. CreateViewDatas does not cast this column directly; it
        /// turns it into an entity id through GetResultEntityId under the built-in name
        /// "StereoTypeId".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty nameProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");

            nameProperty.BuiltInPropertyName = "StereoTypeId";
            nameProperty.IsBuiltInProperty = true;

            return nameProperty;
        }

        /// <summary>
        /// LoadViewDataForLazyChildCollections uses this type's full name to pick which requested
        /// sub view data ids belong to this service's rows.
        /// </summary>
        public override Type ViewDataType => typeof(RequirementsWithHistoryPackageViewData);

        /// <summary>
        /// getRevisionTable chooses between the live IPackage table and the IPackageRevision table;
        /// GetQueryTable_IPackage does both.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Matches the "IPackage" entity name that SetQueryContextForViewTypeComposition,
        /// IsLazyLoadViewTypeComposition and IsEntityRelationshipUsingHierarchicalId test on the
        /// parent query's source table.
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

        public override string SourceEntityTableName => "IPackage";

        /// <summary>
        /// Provides the one join this service knows: from a table with an IElement base table,
        /// along the StereoType navigation property, to IStereoType. Every other navigation path
        /// gets null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == typeof(IStereoType).FullName)
            {
                // Joins IElement.StereoTypeID to IStereoType.IStereoTypeID. The stereotype table
                // takes its revision flag from parentTable, so revision rows join revision
                // stereotype rows and live rows join live ones.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
                {
                    IsBuiltIn = true,
                };
            }

            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name wins even when that name is null; the
            // attribute name is used only when there is no customized attribute.
            string displayName = customizedViewAttribute != null
                ? customizedViewAttribute.DisplayName
                : viewAttribute.Name;

            // Matching is exact and case-sensitive on the attribute name. Two of the names contain
            // a space that the built-in names lack: "StereoType Name" becomes built-in
            // "StereoTypeName", and "StereoType Id" becomes "StereoTypeId".
            if (viewAttribute.Name == "Name") { return CreateNameProperty(attributeTable, viewAttribute, displayName); }
            if (viewAttribute.Name == "StereoType Name") { return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName); }
            if (viewAttribute.Name == "StereoType Id") { return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName); }
            if (viewAttribute.Name == "StereoTypeHierarchy") { return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName); }
            if (viewAttribute.Name == "TimeStamp") { return CreateTimeStampProperty(attributeTable, viewAttribute, displayName); }

            // Any other attribute name throws, so a view type that declares an extra attribute
            // fails while its query is being built.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// A null parentViewDataResultRow means a top-level call, which reads the base query rows.
        /// Otherwise the call reads only the sub-query rows under the given queryKey that belong to
        /// that parent row; CreateChildViewDatasForViewCompositions reaches this path through
        /// InternalCreateViewDatas when it builds nested Packages.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;

            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no rows are found, an empty list is returned, not null.
            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable resultRow in resultRows)
            {
                // QueryId is the entity id of the customized view type when there is one,
                // otherwise of the base view type. Each value comes from the built-in aliases that
                // CreateProperty set up, so the query must hold the Name, StereoType Name,
                // StereoType Id and TimeStamp attributes. TimeStamp is unboxed to DateTime, so its
                // column has to hold a value.
                RequirementsWithHistoryPackageViewData viewData = new RequirementsWithHistoryPackageViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType != null ? customizedViewType : viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),

                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", nameof(IStereoType)),
                    TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],

                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),

                };
                // Children are built from the same result row before the view data joins the list.
                // AdditionalChildRows starts as an empty collection with a count of 0.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }
            // This second pass runs only after all rows are built. It loads each row's stereotype
            // entity by StereoTypeId and asks it for its hierarchy. The StereoTypeHierarchy query
            // property is created with IsSelectable false, and its value is set here instead of
            // from a result column.
            foreach (var viewData in viewDatas.OfType<RequirementsWithHistoryPackageViewData>())
            {
                viewData.StereoTypeHierarchy = EntityService.QueryEntity<IStereoType>(session, viewData.StereoTypeId).GetStereoTypeHierarchy(session);
            }

            return viewDatas;
        }

        /// <summary>
        /// Works through each child composition whose child view type is a tree-query view type,
        /// and acts only on the "Requirements" and "Packages" roles. When an eager sub-query result
        /// exists for the composition's query key, the child service builds the children with this
        /// row as their parent row, and the collection holds them. When only a lazy result exists,
        /// the collection becomes a placeholder with a count of 1 or 0 and no items. When neither
        /// exists, the property stays unset.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions
            (RiaSession session, 
            ViewType viewType, 
            CustomizedViewType customizedViewType, 
            TreeQuerySqlResult queryResult, 
            RequirementsWithHistoryPackageViewData viewData, 
            Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == "Requirements")
                    {

                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // The child view type of the Requirements role must resolve to a
                            // RequirementsWithHistoryRequirementViewTreeGridService, or this cast
                            // throws InvalidCastException.
                            var requirementViewDatas = ((RequirementsWithHistoryRequirementViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);

                            viewData.Requirements = new LazyViewDataCollection<RequirementsWithHistoryRequirementViewData>(requirementViewDatas.Cast<RequirementsWithHistoryRequirementViewData>().ToList());
                        }
                        else
                        {
                            LazyTreeQuerySqlResult lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
                            if (lazySubQueryResult != null)
                            {
                                // The package's id goes through GetOriginalId before the lookup,
                                // the same form that LoadViewDataForLazyChildCollections later
                                // uses as the context identifier when it loads these children.
                                if (lazySubQueryResult.HasLazyLoadChildren(TreeGridServiceBase.GetOriginalId(viewData.EntityId)))
                                {
                                    // A count of 1 marks that children exist without loading them;
                                    // 0 marks that none wait to be loaded.
                                    viewData.Requirements = new LazyViewDataCollection<RequirementsWithHistoryRequirementViewData>(1);
                                }
                                else
                                {
                                    viewData.Requirements = new LazyViewDataCollection<RequirementsWithHistoryRequirementViewData>(0);
                                }
                            }
                        }
                    }
                    else if (viewTypeComposition.ChildRoleName == "Packages")
                    {
                        
                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // Nested packages recurse through this same service type, with the
                            // current row as the parent row.
                            var requirementViewDatas = ((RequirementsWithHistoryPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);

                            viewData.Packages = new LazyViewDataCollection<RequirementsWithHistoryPackageViewData>(requirementViewDatas.Cast<RequirementsWithHistoryPackageViewData>().ToList());
                        }
                        else
                        {
                            LazyTreeQuerySqlResult lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
                            if (lazySubQueryResult != null)
                            {
                                if (lazySubQueryResult.HasLazyLoadChildren(TreeGridServiceBase.GetOriginalId(viewData.EntityId)))
                                {
                                    viewData.Packages = new LazyViewDataCollection<RequirementsWithHistoryPackageViewData>(1);
                                }
                                else
                                {
                                    viewData.Packages = new LazyViewDataCollection<RequirementsWithHistoryPackageViewData>(0);
                                }
                            }
                        }
                    }
                }

            }
        }
                

        /// <summary>
        /// The order is fixed: the base query runs first, then the sub queries, then the manual
        /// composition sub queries, and only after that are view data built from the combined
        /// result. The null parent row makes CreateViewDatas start from the base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);

            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

            treeQuerySqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Loads the child collections that CreateViewDatas left as placeholders. For each
        /// Requirements or Packages composition that is not loaded yet, it builds a new query for
        /// the child view type at the revision point taken from the package's entity id. It limits
        /// that query to elements whose OwnerID is this package's original id, runs it through the
        /// child service's QueryViewData, and stores the loaded list. Compositions that are already
        /// loaded are skipped. After the loop, the package is marked as having its lazy children
        /// loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithHistoryPackageViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);


                    if (viewTypeComposition.ChildRoleName == "Requirements")
                    {
                        // continue skips the rest of this composition, including the Packages
                        // check below, which is safe because a composition has a single role name.
                        if (viewData.Requirements != null && viewData.Requirements.IsLoaded) { continue; }

                        RequirementsWithHistoryRequirementViewTreeGridService treeGridQueryService = (RequirementsWithHistoryRequirementViewTreeGridService)GetTreeGridQueryService(session, childViewType);

                        string originalId = GetOriginalId(viewData.EntityId);
                        // The revision point comes from the package's own entity id, so children
                        // are read at the same revision as the row that owns them.
                        RevisionPoint revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
                        

                        TreeQuery query = treeGridQueryService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);
                        TreeQueryContext queryContext = new TreeQueryContext();
                        // The context property is the OwnerID column of the child's IElement base
                        // table, and its only allowed value is the package's id. Only elements
                        // directly owned by this package match.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                        queryContext.ContextConditionIdentifiers = new List<string> { originalId };

                        // Passes on this service's IgnoreWhereCondition setting to the child
                        // query.
                        queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        List<RequirementsWithHistoryRequirementViewData> lazyChildViewDatas;
                        // When a request is present and RefreshAllLazyChildren is false, the query
                        // can be narrowed to the children the request names.
                        if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            // GetRequestedEntityIds is given the requested sub view data ids
                            // together with the child view data type name. A null or empty result
                            // leaves ElementIdentifiers unset, so the query is not narrowed by it.
                            List<EntityId> requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeGridQueryService.ViewDataType.FullName);

                            if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                            {
                                queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                            }
                        }

                        lazyChildViewDatas = treeGridQueryService.QueryViewData(session, query, queryContext, childViewType, customizedChildViewType).Cast<RequirementsWithHistoryRequirementViewData>().ToList();

                        // The new collection holds loaded items, so the IsLoaded check above skips
                        // this composition on a later call.
                        viewData.Requirements = new LazyViewDataCollection<RequirementsWithHistoryRequirementViewData>(lazyChildViewDatas);
                    }


                    // This is a separate if rather than an else-if. The role name can match only
                    // one of the two checks, so only one branch runs for each composition.
                    if (viewTypeComposition.ChildRoleName == "Packages")
                    {
                        if (viewData.Packages != null && viewData.Packages.IsLoaded) { continue; }

                        RequirementsWithHistoryPackageViewTreeGridService treeGridQueryService = (RequirementsWithHistoryPackageViewTreeGridService)GetTreeGridQueryService(session, childViewType);

                        string originalId = GetOriginalId(viewData.EntityId);
                        RevisionPoint revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
                        

                        TreeQuery query = treeGridQueryService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);
                        TreeQueryContext queryContext = new TreeQueryContext();
                        // This branch follows the same rule as the Requirements branch: child
                        // packages are found by their IElement OwnerID equal to this package's
                        // original id.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                        queryContext.ContextConditionIdentifiers = new List<string> { originalId };

                        queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        List<RequirementsWithHistoryPackageViewData> lazyChildViewDatas;
                        if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            List<EntityId> requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeGridQueryService.ViewDataType.FullName);

                            if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                            {
                                queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                            }
                        }

                        lazyChildViewDatas = treeGridQueryService.QueryViewData(session, query, queryContext, childViewType, customizedChildViewType).Cast<RequirementsWithHistoryPackageViewData>().ToList();

                        viewData.Packages = new LazyViewDataCollection<RequirementsWithHistoryPackageViewData>(lazyChildViewDatas);
                    }
                }
            }
            // These two lines run even when no composition matched, so AreLazyChildrenLoaded is
            // true after every call.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Requires a package view data and throws ArgumentException for any other type. With no
        /// request, depth 0 stops at once; any other depth loads the lazy children and then
        /// recurses with depth - 1. For example, depth 2 loads this package's children, depth 1
        /// loads their children, and depth 0 returns. With a request, DontRefresh stops at once,
        /// lazy children are loaded only when the request's AreLazyChildrenLoaded is set, and
        /// recursion reaches only the children the request names.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            RequirementsWithHistoryPackageViewData requirementspackageViewData = viewData as RequirementsWithHistoryPackageViewData;
            if (requirementspackageViewData == null) { throw new ArgumentException("view data must be of type RequirementsWithHistoryPackageViewData", nameof(viewData)); }

            if (subTreeRequest == null)
            {
                if (depth == 0) { return; }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementspackageViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh) { return; }
                if (subTreeRequest.AreLazyChildrenLoaded) { LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementspackageViewData, subTreeRequest, depth, filters); }
            }

            //load all children
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    // One service is chosen per composition, from its child view type, and serves
                    // every child row in that role.
                    TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    // This is reset for every composition, so a role whose collection is null, or
                    // a role other than Requirements or Packages, has no children to walk.
                    IEnumerable<ViewData> childViewDatas = null;

                    if (viewTypeComposition.ChildRoleName == "Requirements" && requirementspackageViewData.Requirements != null)
                    {
                        childViewDatas = requirementspackageViewData.Requirements.Items;
                    }

                    if (viewTypeComposition.ChildRoleName == "Packages" && requirementspackageViewData.Packages != null)
                    {
                        childViewDatas = requirementspackageViewData.Packages.Items;
                    }

                    if (childViewDatas != null)
                    {
                        foreach (ViewData referenceValidationViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, referenceValidationViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // With a request, a child is descended into only when the request
                                // holds a sub request for its ViewDataId; children it does not
                                // name are left as they are.
                                if (subTreeRequest.TryGetSubTreeSubRequest(referenceValidationViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, referenceValidationViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            // Extension rows are handed on with the same request and depth - 1, the same step down
            // that the composition children get.
            if (requirementspackageViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, requirementspackageViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }

        }



        /// <summary>
        /// Sets how a child query links its rows to a parent package query. Under a package view,
        /// the parent identifier is the package table's entity id, and the child gets a hidden
        /// OwnerID property on its IElement base table as its context property, so each child row
        /// carries the id of the package that owns it. Under a RequirementsWithHistoryViewData
        /// parent, the same parent identifier is used, but ContextPropertyIsElementId is set and no
        /// OwnerID property is added. Every other parent leaves thisQuery unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsWithHistoryPackageViewData).FullName)
            {

                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID")
                {
                    IsHidden = true,
                };
                // The property is added to the query's properties as well as set as the context
                // property, so the OwnerID column is part of the query; IsHidden keeps it out of
                // the shown attributes.
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }

            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsWithHistoryViewData).FullName)
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// Compositions under a package view are loaded lazily, which is why CreateViewDatas finds
        /// only lazy results for them and sets placeholder collections. Compositions under any
        /// other parent view, such as RequirementsWithHistoryViewData, return false.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsWithHistoryPackageViewData).FullName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No composition is treated as manual, whatever its parent.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the Packages role under a package view uses the hierarchical id. The IElement table
        /// gives it the HierarchicalOwnerId field as HierarchyIdPathField; the Requirements role
        /// returns false.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsWithHistoryPackageViewData).FullName && viewTypeComposition.ChildRoleName == "Packages")
            {
                return true;
            }
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }


        /// <summary>
        /// In revision mode, rows are keyed by IPackageRevisionID while IPackageID names the entity
        /// and IPackageRevisionPointID ties a row to a revision point. In live mode the table id
        /// and the entity id are the same column. The IElement base table's alias adds "_IElement"
        /// to the given alias, so alias "p" gives "p_IElement", which keeps the two aliases apart
        /// in one query.
        /// </summary>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IPackageRevisionID";
                table.EntityIdentifierField = "IPackageID";
                table.RevisionPointIdentifierField = "IPackageRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IPackageID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }
        /// <summary>
        /// Describes the element row that every package sits on. Revision mode adds RevisionKind
        /// and DeletedRevisionStub on top of the revision id fields, and both modes keep a Version
        /// field. HierarchicalOwnerId holds the ownership path used for hierarchical relations, and
        /// StereoTypeID tells which stereotype supplies the element's user-defined properties.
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

        /// <summary>
        /// The stereotype table has no base table; it is reached only through the join in
        /// CreateQueryJoinForViewTypePath.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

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
        /// IsSelectable false keeps this property out of the selected columns. CreateViewDatas
        /// fills StereoTypeHierarchy from the loaded stereotype entity instead.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            treeQueryProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            treeQueryProperty.IsBuiltInProperty = true;
            treeQueryProperty.IsSelectable = false;

            return treeQueryProperty;
        }

        /// <summary>
        /// Builds a SQL condition that keeps an element only if it directly owns, through OwnerId,
        /// at least one child element whose stereotype's HierarchicalSuperStereotypeId starts with
        /// that of the global stereotype registered for the Requirement type. The prefix LIKE match
        /// lets stereotypes below that one in the hierarchy match as well. The filters argument
        /// does not affect the result.
        /// </summary>
        protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters)
        {
            string requirementfullname = typeof(Requirement).FullName;
            IStereoType globalStereoTypeByFullTypeName = session.GetGlobalStereoTypeByFullTypeName(requirementfullname);
            string HierarchicalSuperStereotypeId = globalStereoTypeByFullTypeName.HierarchicalSuperStereotypeId;
            // The {JoinTableAlias} placeholder is passed in as an argument rather than written
            // into the format string, because braces in a format string would be read as a format
            // item. Its text stays in the SQL as-is, to be replaced where the fragment is
            // expanded.
            string sqlstatement = string.Format(
                        " Exists (  Select 'x' From IElement childRequirement Inner Join IStereoType On childRequirement.StereoTypeID = IStereoType.IStereoTypeID  Where childRequirement.OwnerId = {0}.IElementId And IStereoType.HierarchicalSuperStereotypeId  like '{1}%' )",
                        "{JoinTableAlias}",
                        HierarchicalSuperStereotypeId);

            // Wraps the SQL in a Param element with navigation path "Package" and entity type
            // "IElement". The SQL is passed as an argument, so its braces are not parsed as format
            // items.
            string expectedParameterString = string.Format(
                "<Param ConditionContextEntityNavigationPath=\"{0}\" ConditionContextEntityTypeName=\"{1}\">{2}</Param>",
                "Package",
                "IElement",
                sqlstatement);
            // The condition names TreeQueryCustomSqlFragmentBuilder by full type name as the
            // builder that reads this Param.
            return new SqlCondition
            {
                Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName,
                Param = expectedParameterString,
            };
        }

        /// <summary>
        /// Reads the TimeStamp column from the IElement base table as a DateTime, which matches the
        /// unboxing in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty timeStampProperty = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName(nameof(IElement)),
                typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");

            timeStampProperty.BuiltInPropertyName = "TimeStamp";
            timeStampProperty.IsBuiltInProperty = true;

            return timeStampProperty;
        }

    }
}
