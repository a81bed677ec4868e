/*
 * Builds package rows from IPackage query results and fills their Requirements and Packages
 * children. Children are taken eagerly when a sub query returned them with the row; otherwise only
 * a has-children flag is recorded. QueryViewData runs the base, sub and manual composition queries
 * and passes the result to CreateViewDatas. CreateViewDatas reads the built-in columns that
 * CreateProperty declares, fills the child collections, then sets the stereotype hierarchy for all
 * rows in one pass. LoadSubTree fills lazy collections through a separate owner-keyed query at the
 * row's revision point and recurses into the children with one level less depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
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
    /// Package rows of the requirements hierarchy: under the hierarchy's root row the context
    /// package itself, under a package its sub packages. Requirements and sub packages of a package
    /// are loaded lazily.
    /// </summary>
    public class RequirementsHierarchyPackageViewTreeGridService : TreeGridServiceBase
    {
        public override Type ViewDataType { get { return typeof(RequirementsHierarchyPackageViewData); } }

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The package table is the one the hierarchy's root service reads.
            return new RequirementsHierarchyActivityViewTreeGridService().GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; } }

        public override string SourceEntityTableName { get { return "IPackage"; } }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The stereotype is joined on the StereoTypeID of the IElement base, as for requirements.
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "StereoType" &&
                viewTypePath.TargetElementFullName == typeof(IStereoType).FullName)
            {
                // The stereotype table gets its own alias from the tree query and takes the parent
                // table's revision-table choice, so revision reads join the revision stereotype
                // table.
                var stereoTypeTable = new RequirementsHierarchyRequirementViewTreeGridService().GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable);
                // The parent's IElement.StereoTypeID is joined to IStereoTypeID of the stereotype
                // table.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", stereoTypeTable, null, "IStereoTypeID") { IsBuiltIn = true };
            }
            // Any other navigation path gets no join.
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence over the attribute's own
            // name, but the property name stays viewAttribute.Name either way.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Name and TimeStamp are read from the IElement base table; the stereotype properties
            // read Name and IStereoTypeID straight from attributeTable, so for them attributeTable
            // must be the joined stereotype table.
            if (viewAttribute.Name == "Name")
                return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
            if (viewAttribute.Name == "StereoType Name")
                return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
            if (viewAttribute.Name == "StereoType Id")
                return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false };
            // StereoTypeHierarchy has no column; it is a custom property that
            // SetStereotypeHierarchy fills once CreateViewDatas has built the rows.
            if (viewAttribute.Name == "StereoTypeHierarchy")
                return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true, IsSelectable = false };
            if (viewAttribute.Name == "TimeStamp")
                return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
            // Any attribute not listed above is rejected, so a view attribute of this type must
            // use one of these five names.
            throw new Exception("Invalid property name");
        }

        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            var resultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult)
                : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            if (resultRows == null)
                return viewDatas;
            foreach (Hashtable resultRow in resultRows)
            {
                // Name, StereoTypeName and TimeStamp are read through the built-in aliases of
                // CreateProperty, so those attributes must be in the query; a null TimeStamp value
                // makes the DateTime unboxing cast throw.
                var viewData = new RequirementsHierarchyPackageViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                    TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow)
                };
                // The lazy-count path inside reads viewData.EntityId, which the initializer has
                // already set.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }
            // One call sets the hierarchy for every row, keyed by each row's StereoTypeId; it is
            // skipped only when there were no result rows at all.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
            return viewDatas;
        }

        /// <summary>
        /// For each Requirements or Packages composition, uses the sub query result fetched with
        /// the parent when there is one, and otherwise records only whether lazy children exist.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsHierarchyPackageViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                if (viewTypeComposition.ChildRoleName != "Requirements" && viewTypeComposition.ChildRoleName != "Packages")
                    continue;
                TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                if (childQueryResult != null)
                {
                    // Passing the parent row restricts the child rows to this package's own
                    // children; the casts below require the Requirements role to yield requirement
                    // rows and the Packages role package rows.
                    var childViewDatas = GetTreeGridQueryService(session, childViewType).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                    if (viewTypeComposition.ChildRoleName == "Requirements")
                        viewData.Requirements = new LazyViewDataCollection<RequirementsHierarchyRequirementViewData>(childViewDatas.Cast<RequirementsHierarchyRequirementViewData>().ToList());
                    else
                        viewData.Packages = new LazyViewDataCollection<RequirementsHierarchyPackageViewData>(childViewDatas.Cast<RequirementsHierarchyPackageViewData>().ToList());
                    // Once the eager children are set, the lazy branch is skipped for this
                    // composition.
                    continue;
                }
                // Not queried with the row: the lazy result tells only whether there are children
                // (count 1) or none (count 0).
                LazyTreeQuerySqlResult lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
                // With neither an eager nor a lazy result the collection stays null;
                // LoadViewDataForLazyChildCollections then treats it as not loaded and queries it.
                if (lazySubQueryResult == null)
                    continue;
                long count = lazySubQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)) ? 1 : 0;
                if (viewTypeComposition.ChildRoleName == "Requirements")
                    viewData.Requirements = new LazyViewDataCollection<RequirementsHierarchyRequirementViewData>(count);
                else
                    viewData.Packages = new LazyViewDataCollection<RequirementsHierarchyPackageViewData>(count);
            }
        }

        /// <summary>
        /// Base query first, then the SQL sub queries matched against its rows, then the manual
        /// composition sub queries; all of them feed the single result that CreateViewDatas reads
        /// with no parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Queries each Requirements or Packages collection of one package that is not loaded yet,
        /// then replaces it with the fetched rows. queryDepth is the LoadSubTree depth and becomes
        /// the child query depth.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsHierarchyPackageViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;
                bool isRequirements = viewTypeComposition.ChildRoleName == "Requirements";
                if (!isRequirements && viewTypeComposition.ChildRoleName != "Packages")
                    continue;
                // A collection already loaded is kept.
                if (isRequirements ? viewData.Requirements != null && viewData.Requirements.IsLoaded
                                   : viewData.Packages != null && viewData.Packages.IsLoaded)
                    continue;
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var treeGridService = GetTreeGridQueryService(session, childViewType);
                // Children are read at the package row's revision point and owned by the package.
                RevisionPoint revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
                // The filters and queryDepth are handed to the child query along with the
                // package's revision point.
                TreeQuery query = treeGridService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);
                var queryContext = new TreeQueryContext
                {
                    ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID"),
                    ContextConditionIdentifiers = new List<string> { GetOriginalId(viewData.EntityId) },
                    IgnoreWhereCondition = IgnoreWhereCondition
                };
                // A targeted request narrows the query to the children it names.
                if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                {
                    // Ids are requested for the child service's view data type; a null or empty
                    // list leaves the query un-narrowed, so all children of the package are read.
                    List<EntityId> requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeGridService.ViewDataType.FullName);
                    if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                        queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                }
                // The child service runs the query itself, so sub packages are built by this
                // package service again and requirements by the requirement service.
                var childViewDatas = treeGridService.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType);
                // The fetched list replaces any count-only placeholder; for example, a collection
                // created with count 1 becomes the list of actual child rows.
                if (isRequirements)
                    viewData.Requirements = new LazyViewDataCollection<RequirementsHierarchyRequirementViewData>(childViewDatas.Cast<RequirementsHierarchyRequirementViewData>().ToList());
                else
                    viewData.Packages = new LazyViewDataCollection<RequirementsHierarchyPackageViewData>(childViewDatas.Cast<RequirementsHierarchyPackageViewData>().ToList());
            }
            // Runs even when every collection was already loaded, so extension rows are always
            // reset to empty and the row is always marked as loaded.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var packageViewData = viewData as RequirementsHierarchyPackageViewData;
            if (packageViewData == null)
                throw new ArgumentException("view data must be of type RequirementsHierarchyPackageViewData", "viewData");
            // Without a request, depth 0 ends the walk and otherwise lazy collections are loaded
            // with depth as query depth; with a request, DontRefresh ends it, and loading happens
            // only when the request marks lazy children as loaded.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, packageViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, packageViewData, subTreeRequest, depth, filters);
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;
                IEnumerable<ViewData> childViewDatas = null;
                if (viewTypeComposition.ChildRoleName == "Requirements" && packageViewData.Requirements != null)
                    childViewDatas = packageViewData.Requirements.Items;
                if (viewTypeComposition.ChildRoleName == "Packages" && packageViewData.Packages != null)
                    childViewDatas = packageViewData.Packages.Items;
                // A role whose collection is still null, neither queried with the row nor counted
                // as lazy, is skipped.
                if (childViewDatas == null)
                    continue;
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childService = GetTreeGridQueryService(session, childViewType);
                foreach (var childViewData in childViewDatas)
                {
                    SubTreeRequest childSubTreeRequest;
                    // Example: with no request and depth 2, this package loads its children, each
                    // child loads its own children at depth 1, and those grandchildren stop at
                    // depth 0. With a request, only the children it names by ViewDataId are
                    // visited, each with its own sub request.
                    if (subTreeRequest == null)
                        childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                    else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                }
            }
            // Extension rows are walked with the same request and one level less depth.
            if (packageViewData.AdditionalChildRows != null)
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, packageViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Only a package parent gives this query a context; under any other entity the query
            // is not tied to a parent row.
            if (parentQuery.SourceTable.EntityName != "IPackage")
                return;
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            TreeQueryColumnValueProperty contextProperty;
            if (viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsHierarchyActivityViewData).FullName)
            {
                // Under the hierarchy's root row, which reads the context package, the package row
                // is that package itself.
                contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), thisQuery.SourceTable.EntityIdentifierField);
            }
            else if (viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsHierarchyPackageViewData).FullName)
            {
                // Under a package, its sub packages are the packages it owns.
                contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
            }
            else
            {
                return;
            }
            // The context column is hidden, added to the query's properties and used as the column
            // that is matched against the parent's identifier.
            contextProperty.IsHidden = true;
            thisQuery.TreeQueryProperties.Add(contextProperty);
            thisQuery.ContextProperty = contextProperty;
        }

        /// <summary>
        /// Under the root row the context package is queried together with the root, not lazily;
        /// only below a package is the composition lazy, which
        /// CreateChildViewDatasForViewCompositions turns into a 0 or 1 count.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Sub packages of a package are loaded lazily, as its requirements are.
            return parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsHierarchyPackageViewData).FullName;
        }

        /// <summary>
        /// No composition under a package is manual, and none uses hierarchical ids.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Package rows come only below the hierarchy's root row.
            return null;
        }
    }
}
