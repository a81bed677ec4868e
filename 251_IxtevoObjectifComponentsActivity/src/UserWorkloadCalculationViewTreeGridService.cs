/*
 * Builds tree-grid view data for user workload rows from a tree query whose source is the USER
 * table. QueryViewData runs the SQL base query and its subqueries through a TreeQuerySqlService.
 * It then passes the combined result to CreateViewDatas, which makes one
 * UserWorkloadCalculationViewData per row and fills its ProjectUsers collection through the child
 * view type's own service. LoadSubTree later walks those children recursively with a shrinking
 * depth, steered by an optional SubTreeRequest. GetQueryTable_User and GetQueryTable_IElement
 * describe the table layout in live or revision form, with the IElement table chained under USER
 * as its base table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    
    
    /// <summary>
    /// Tree-grid query service whose view data type is UserWorkloadCalculationViewData and whose
    /// only handled child composition is the "ProjectUsers" role.
    /// </summary>
    public class UserWorkloadCalculationViewTreeGridService : TreeGridServiceBase
    {
        
        public override Type ViewDataType
        {
            get
            {
                return typeof(UserWorkloadCalculationViewData);
            }
        }
        
        /// <summary>
        /// Delegates to GetQueryTable_User, so the alias and the revision flag reach both the USER
        /// table and its chained IElement base table unchanged.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_User(aliasName, getRevisionTable);
        }
        
        public override string SourceEntityFullName
        {
            get
            {
                // Matches the EntityTypeId that GetQueryTable_User sets for the non-revision
                // table.
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
            }
        }
        
        public override string SourceEntityTableName
        {
            get
            {
                // Matches the logical table name given to the TreeQueryTable built in
                // GetQueryTable_User.
                return "USER";
            }
        }
        
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }
        
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            object propertyName = customizedViewAttribute;
            if ((propertyName == null))
            {
                propertyName = viewAttribute.Name;
            }
            else
            {
                propertyName = customizedViewAttribute.DisplayName;
            }
            throw new Exception("Invalid property name");
        }
        
        /// <summary>
        /// With a null parent row the top-level rows of the base query are used; otherwise only the
        /// subquery rows for that parent under queryKey are used. If no rows are found, an empty
        /// list is returned rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDataList = new List<ViewData>();
            IEnumerable<Hashtable> baseQueryResultRows = null;
            if ((parentViewDataResultRow == null))
            {
                baseQueryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                baseQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if ((baseQueryResultRows == null))
            {
                return viewDataList;
            }
            foreach (Hashtable item in baseQueryResultRows)
            {
                UserWorkloadCalculationViewData viewData = new UserWorkloadCalculationViewData();
                // The query id comes from the customized view type when one is given, and from the
                // plain view type otherwise.
                viewData.QueryId = EntityService.GetEntityId(session, ((customizedViewType != null) ? customizedViewType : viewType));
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the row by the query's source table at the query's
                // context revision point, so revision queries yield ids of that revision.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, item, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(item);
                // Children are attached before the item is added, so each returned view data
                // already carries its ProjectUsers rows if a subquery result exists.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, item);
                // Starts each item with an empty lazy collection of additional rows; LoadSubTree
                // passes its items on to the view type extensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDataList.Add(viewData);
            }
            return viewDataList;
        }
        
        /// <summary>
        /// Fills the child collections of one view data item from subquery results already present
        /// in queryResult; it runs no SQL of its own.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, UserWorkloadCalculationViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Compositions whose child is not a tree-query view type are skipped.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    // Only the "ProjectUsers" role is mapped; a composition with any other role
                    // name is passed over without error.
                    if ((viewTypeComposition.ChildRoleName == "ProjectUsers"))
                    {
                        // When no subquery result exists for this key, ProjectUsers stays unset,
                        // and LoadSubTree later skips it because it checks for null.
                        TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
                        if ((subQueryResult != null))
                        {
                            // The child service is cast to
                            // ProjectUserWorkloadCalculationViewTreeGridService, and the parent
                            // row is passed so only this user's project rows are built. Cast
                            // throws if any returned item is not a
                            // ProjectUserWorkloadCalculationViewData.
                            List<ViewData> childViewDataResult = ((ProjectUserWorkloadCalculationViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.ProjectUsers = new ViewDataCollection<ProjectUserWorkloadCalculationViewData>(childViewDataResult.Cast<ProjectUserWorkloadCalculationViewData>().ToList());
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs the base query, then its subqueries, then the manual composition subqueries, all on
        /// one service. Building then reads service.Result with no parent row, so the top-level
        /// rows become the returned items.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService service = new TreeQuerySqlService(session, query);
            service.ExecuteSqlBaseQuery(queryContext);
            service.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, service, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, service.Result, null);
        }
        
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, UserWorkloadCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            // Whatever the compositions, the lazy state ends as an empty extra-row collection
            // flagged as loaded.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }
        
        /// <summary>
        /// Depth bounds the recursion: each child level gets depth - 1. Without a request, a call
        /// at depth 2 loads children at 1, and they load grandchildren at 0, which return at once.
        /// With a request, DontRefresh stops the call, and children are visited only when the
        /// request holds a sub-request for their ViewDataId.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // A soft cast is used so a wrong type gives an ArgumentException naming the parameter
            // instead of an InvalidCastException.
            UserWorkloadCalculationViewData typedViewData = (viewData as UserWorkloadCalculationViewData);
            if ((typedViewData == null))
            {
                throw new ArgumentException("view data must be of type UserWorkloadCalculationViewData", "viewData");
            }
            if ((subTreeRequest == null))
            {
                if ((depth == 0))
                {
                    return;
                }
                // With no request and depth above zero, lazy collections are always reloaded
                // before the children are walked.
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // With a request, lazy collections are reloaded only when the client reports them
                // as already loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDataResultRows = null;
                    // A missing ProjectUsers collection leaves the row set null, and this
                    // composition is then skipped.
                    if (((viewTypeComposition.ChildRoleName == "ProjectUsers") 
                                && (typedViewData.ProjectUsers != null)))
                    {
                        childViewDataResultRows = typedViewData.ProjectUsers.Items;
                    }
                    if ((childViewDataResultRows != null))
                    {
                        foreach (ViewData childViewData in childViewDataResultRows)
                        {
                            SubTreeRequest childSubTreeRequest;
                            // With no request every child is descended into; with a request only
                            // children named in it are.
                            if ((subTreeRequest == null))
                            {
                                childQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, (depth - 1), filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                // The child's own sub-request is passed down, so the client's
                                // requested shape is followed level by level.
                                childQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, (depth - 1), filters);
                            }
                        }
                    }
                }
            }
            // Additional child rows go to the view type extensions at the same reduced depth as
            // the composition children.
            if ((typedViewData.AdditionalChildRows != null))
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, (depth - 1), filters);
            }
        }
        
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }
        
        /// <summary>
        /// Returning false here and in the two overrides below marks no composition as lazy-loaded,
        /// manual or linked by hierarchical id.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        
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
            return null;
        }
        
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            // The revision flag chooses "UserRevision" or "USER" as the first constructor
            // argument, while "USER" is always the second.
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // In a revision table the row id, the entity id and the revision point id are
                // separate columns.
                queryTable.TableIdentifierField = "UserRevisionID";
                queryTable.EntityIdentifierField = "UserID";
                queryTable.RevisionPointIdentifierField = "UserRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                // In the live table the entity id is the row's own ID column.
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table's alias is derived from this one, for example "u" gives "u_IElement",
            // and it gets the same revision flag, so both levels stay in the same mode.
            queryTable.BaseTable = this.GetQueryTable_IElement((tableAlias + "_IElement"), getRevisionTable);
            return queryTable;
        }
        
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // The same layout pattern as the USER table, for the IElement level that USER builds
            // on.
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // The revision kind and deleted stub columns are set only for the revision table;
                // the live table leaves them unset.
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
            // Set in both modes: the owner hierarchy path, the user-defined property ownership and
            // the stereotype id column.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return queryTable;
        }
    }
}
