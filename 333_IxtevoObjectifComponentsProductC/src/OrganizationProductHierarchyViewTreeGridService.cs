using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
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

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{
    /// <summary>
    /// TreeGridService for OrganizationProductHierarchyViewData.
    /// </summary>
    public class OrganizationProductHierarchyViewTreeGridService : TreeGridServiceBase
    {
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            // Marked as built in, so its value is filled by name instead of read from a column of
            // attributeTable.
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            return property;
        }


        public override Type ViewDataType
        {
            get { return typeof(OrganizationProductHierarchyViewData); }
        }

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        /// <summary>
        /// The name of the class of the Source Entity of the TreeGrid (for filtering TreeGrids by ViewTypeExtension)
        /// </summary>

        public override String SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";}
        }

        /// <summary>
        /// The name of the Table of the Source Entity of the TreeGrid (for filtering TreeGrids by ViewTypeExtension)
        /// </summary>

        public override String SourceEntityTableName
        {
            get { return "IPackage";}
        }


        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // No view type path join is provided for this source.
            return null;
        }

        /// <summary>
        /// Creates a query property from the specified view attribute.
        /// the property is created inside the specified attributeTable
        /// </summary>
        /// <param name="attributeTable"></param>
        /// <param name="viewAttribute"></param>
        /// <param name="customizedViewAttribute"></param>
        /// <returns></returns>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized display name overrides the attribute name only when a customization
            // exists.
            string displayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            // StereoTypeHierarchy is the only attribute this service can map. Any other view
            // attribute name throws.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            throw new Exception("Invalid property name");
        }


        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> sqlResultRows;

            // With a null parent row, the base query rows become the top-level nodes. Otherwise
            // only the sub query rows tied to that parent row are used.
            if (parentViewDataResultRow == null)
            {
                sqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set gives an empty list, not null.
            if (sqlResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable sqlResultRow in sqlResultRows)
            {
                OrganizationProductHierarchyViewData resultViewData = new OrganizationProductHierarchyViewData();

                //Set user-overridable properties
                resultViewData.QueryId = session.GetEntityId((object)customizedViewType ?? viewType);
                // Without a customization, the name is empty.
                resultViewData.Name = customizedViewType != null ? customizedViewType.Name : String.Empty;
                    
                // Every row gets the same column set, rebuilt from the query.
                resultViewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));

                //Set meta data
                resultViewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table and the query's revision point, so
                // the same row can give different ids for different revision points.
                resultViewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                resultViewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);

                // Children are built depth-first while each parent row is read, so a node holds
                // its DirectoryProducts before it is added to the result.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, resultViewData, sqlResultRow);

                viewDatas.Add(resultViewData);
            }

            return viewDatas;
        }

        void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationProductHierarchyViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = composition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, composition);                    
                    var queryKey = GetQueryKey(queryResult.TreeQuery, composition);

                    // Only the DirectoryProducts role is materialised. Other tree-query
                    // compositions are passed over and leave no child collection on the view data.
                    if (composition.ChildRoleName == "DirectoryProducts")
                    {
                        var result = SubQueryResult(queryResult, queryKey);
                        // A null sub query result leaves DirectoryProducts null, and LoadSubTree
                        // then skips that role.
                        if (result != null)
                        {
                            // The cast assumes the service registered for this child view type is
                            // a DirectoryProductTreeViewTreeGridService. Any other service throws
                            // InvalidCastException here.
                            var results = ((DirectoryProductTreeViewTreeGridService)GetTreeGridQueryService(session, composition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, result, viewDataSqlResultRow);
                            // Cast throws if any returned row is not a
                            // DirectoryProductTreeViewData.
                            viewData.DirectoryProducts = new ViewDataCollection<DirectoryProductTreeViewData>(results.Cast<DirectoryProductTreeViewData>().ToList());
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Queries the view data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="query">The query.</param>
        /// <param name="queryContext">The element to create the header node for.</param>
        /// <param name="viewType">The initiating view type</param>
        /// <param name="customizedViewType">The initiating customized view type</param>
        /// <returns></returns>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // The order matters: the base query must run before the sub queries, which use its
            // result, and the manual composition sub queries run last.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            //execute base sql query with parameters
            sqlService.ExecuteSqlBaseQuery(queryContext);
            

            //execute automatic sub queries (for view composition / view type extension)
            sqlService.ExecuteSqlSubQueries();
            

            //execute manual sub queries (for view composition / view type extension)
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);


            // The null parent row marks this as the top level, so the base query rows are used.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }






        /// <summary>
        /// Loads the child view data for lazy child collections.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="customizedViewType">The customized view type.</param>
        /// <param name="viewType">The initiating view type</param>
        /// <param name="viewData">The view data.</param>
        /// <param name="subTreeRequest">The sub tree request.</param>
        /// <param name="queryDepth">The query depth.</param>
        /// <param name="filters">The filters.</param>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationProductHierarchyViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {

            // The loop body is empty, so the only effect of this method is to set
            // AreLazyChildrenLoaded.
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Loads the sub tree.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="customizedViewType">The customized view type.</param>
        /// <param name="viewType">The initiating view type</param>
        /// <param name="viewData">The view data.</param>
        /// <param name="subTreeRequest">The sub tree request.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filters">The filters.</param>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            OrganizationProductHierarchyViewData orgProductViewData = viewData as OrganizationProductHierarchyViewData;

            if (orgProductViewData == null)
            {
                throw new ArgumentException("view data must be of type OrganizationProductHierarchyViewData", "viewData");
            }

            //if this is a query for a full tree, then we stop loading when we reach the max depth
            if (subTreeRequest == null)
            {
                // A full-tree request stops at depth 0. Each child call passes depth - 1, so a
                // depth of 2 loads this node's children and their children, then stops.
                if (depth == 0)
                {
                    return;
                }

                // Lazy collections are loaded at most once per view data on the full-tree path,
                // because loading sets AreLazyChildrenLoaded.
                if (!orgProductViewData.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, orgProductViewData, subTreeRequest, depth, filters);
                }
            }
            else //else we stop when we have loaded all items in the sub tree request
            {
                // With DontRefresh set, this node and its whole subtree are left as they are,
                // including the child loop below.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // On the sub tree request path, the request's own flag decides whether lazy
                // collections are loaded, not the view data's AreLazyChildrenLoaded flag as on the
                // full-tree path.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, orgProductViewData, subTreeRequest, depth, filters);
                }
            }
            

            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = composition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, composition);
                    var treeGridService = GetTreeGridQueryService(session, composition.ChildViewType);                        
                    IEnumerable<ViewData> childViewDatas = null;

                    if (composition.ChildRoleName == "DirectoryProducts")
                    {
                        // DirectoryProducts is set only while CreateViewDatas runs, so it stays
                        // null when the sub query returned nothing.
                        if (orgProductViewData.DirectoryProducts != null)
                        {
                            childViewDatas = orgProductViewData.DirectoryProducts.Items.AsEnumerable();
                        }
                    }

                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                // The full-tree path recurses into every child with a null request
                                // and one less depth.
                                treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // Children the request does not name are skipped entirely, so only
                                // the requested branch is walked.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            //not yet supported (should still not be used)
        }

        /// <summary>
        /// Extensions are rejected outright, while compositions are silently ignored above.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            //not yet supported - should never happen
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning false for all three makes every composition automatic, non-lazy and not joined
        /// through hierarchical ids.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false; //not supported
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false; //not supported
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false; //not supported
        }

        
        /// <summary>
        /// Queries the tree grid.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The Context entity, or null.</param>
        /// <param name="revisionPointId">The revision point id, or -1.</param>
        /// <param name="contextViewData">The context view data</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Only a CustomizedViewType is accepted as context. It supplies both the view type and
            // the context element.
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");

            ViewType viewType;
            CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;

            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }

            viewType = customizedViewType.GetViewType(session);
            
            // The documented -1 is passed unchanged to GetRevisionPoint.
            RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);

            TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);


            // A context element set on the customized view type takes precedence. Its package is
            // the fallback.
            IElement contextElement = customizedViewType.ContextElement;

            if (contextElement == null)
            {
                contextElement = customizedViewType.GetPackage(session);
            }

            if (contextElement == null)
            {
                // The _MESSAGE_|key|argument form carries a resource key plus the view type name,
                // instead of literal text.
                throw new Exception("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|" + customizedViewType.Name);
            }

            //create the context
            List<string> contextElementIdentifiers = new List<string>
            {
                { contextElement.Id.ToString()},
            };

            // The context holds a single element id, so the base query has one root.
            TreeQueryContext queryContext = new TreeQueryContext
            {
                ElementIdentifiers = contextElementIdentifiers,
                IgnoreWhereCondition = IgnoreWhereCondition
            };
            
            // Only the first root view data is returned, or null when the query yields no rows.
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }

        /// <summary>
        /// Gets the query table. Contains the primary key columns of the table, as well as the join columns (for cascading joins), and the properties
        /// </summary>
        /// <param name="tableAlias">the alias name that should be used as the table alias</param>
        /// <param name="getRevisionTable">set to true to return the TreeQueryTables for the galaxy *revisions* instead of the galaxy table itself</param>
        /// <returns>The query table.</returns>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            // The second argument stays "IPackage" in both modes, while the physical table
            // switches to the revision table when getRevisionTable is true.
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);            
            if (getRevisionTable)
            {
                // Revision rows have their own key, IPackageRevisionID. IPackageID still
                // identifies the entity across revisions, and IPackageRevisionPointID ties each
                // row to a revision point.
                queryTable.TableIdentifierField = "IPackageRevisionID";
                queryTable.EntityIdentifierField = "IPackageID";
                queryTable.RevisionPointIdentifierField = "IPackageRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "IPackageID";
                // In the current-state table, the row key and the entity key are the same column.
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table alias is derived from this alias. For example, "p" gives
            // "p_IElement", which keeps aliases unique when several packages are joined. The
            // revision flag is passed down so both tables come from the same mode.
            queryTable.BaseTable = GetQueryTable_IElement($"{tableAlias}_IElement", getRevisionTable);
            

            return queryTable;
        }

        /// <summary>
        /// Gets the query table. Contains the primary key columns of the table, as well as the join columns (for cascading joins), and the properties
        /// </summary>
        /// <param name="tableAlias">the alias name that should be used as the table alias</param>
        /// <param name="getRevisionTable">set to true to return the TreeQueryTables for the galaxy *revisions* instead of the galaxy table itself</param>
        /// <returns>The query table.</returns>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);            
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Only the IElement revision table defines RevisionKind and DeletedRevisionStub.
                // The IPackage revision table leaves them to this base table.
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
            // These fields are set in both modes, so hierarchy paths and user-defined properties
            // resolve the same way for current and revision rows.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            
            return queryTable;
        }
        
    }
}
