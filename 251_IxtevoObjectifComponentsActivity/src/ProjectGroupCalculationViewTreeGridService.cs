/*
 * Builds tree-grid rows for project-group calculations from the PROJECTGROUP table, which is
 * joined to an IElement base table through the metadata built at the end of the class.
 * QueryViewData runs the SQL, and CreateViewDatas turns each result row into a
 * ProjectGroupCalculationViewData. Each row's "GroupMembers" child collection is filled at once
 * from a sub-query result, or only sized from a lazy result and later loaded by
 * LoadViewDataForLazyChildCollections. LoadSubTree then walks downward, handing each member row to
 * the member grid service with the depth reduced by one. SetQueryContextForViewTypeComposition
 * links this query to a parent project or group-member query.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    /// <summary>
    /// Tree-grid service for one view type; most overrides either return fixed metadata or opt out
    /// with null, false or an exception.
    /// </summary>
    public class ProjectGroupCalculationViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Type of every row created by CreateViewDatas; the lazy loader matches a service's
        /// ViewDataType.FullName against requested instance ids, as it does below for the child
        /// service.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ProjectGroupCalculationViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ProjectGroup, so the source table always carries its IElement
        /// base table, which SetQueryContextForViewTypeComposition looks up by entity name.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_ProjectGroup(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
            }
        }

        /// <summary>
        /// Matches the logical table name given to the TreeQueryTable in
        /// GetQueryTable_ProjectGroup, for both the live and the revision variant.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "PROJECTGROUP";
            }
        }

        /// <summary>
        /// Returns null for every path, so this grid contributes no joins of its own.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Every call ends in an exception, so no attribute-based column property is ever produced
        /// through this service.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string propertyName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// With no parent row the base query's rows are used; with a parent row only the rows of
        /// the sub-query under queryKey that belong to that parent are used, which is how the
        /// member service is called from CreateChildViewDatasForViewCompositions.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDataList = new List<ViewData>();
            IEnumerable<Hashtable> rows = null;
            if (parentViewDataResultRow == null)
            {
                rows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                rows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A missing result gives an empty list rather than null, so callers can always
            // enumerate the return value.
            if (rows == null)
            {
                return viewDataList;
            }

            foreach (Hashtable row in rows)
            {
                ProjectGroupCalculationViewData viewData = new ProjectGroupCalculationViewData();
                // The customized view type, when given, takes precedence over the plain view type
                // as the query identity.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id combines the identifier fields of this row with the query's
                // context revision point; GetOriginalId and GetRevisionPointId later take it apart
                // again for child queries.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

                // Member children are built from this same row, so they must be created while the
                // row is at hand.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
                // Created with 0 rather than left null, so LoadSubTree's null check passes and
                // extension loading is still called for this row.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDataList.Add(viewData);
            }

            return viewDataList;
        }

        /// <summary>
        /// Handles only tree-query children whose role is "GroupMembers". A ready sub-query result
        /// is turned into member rows at once; otherwise a lazy result decides whether the
        /// collection is created with 1 (children pending) or 0. With neither result the collection
        /// stays as it was, which for a fresh row is null.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectGroupCalculationViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition treeQueryViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = treeQueryViewTypeComposition.ChildViewType;
                // Children that are not tree-query view types are served elsewhere and are
                // skipped.
                if (!(TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)))
                {
                    continue;
                }

                CustomizedViewType customizedChildView = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, treeQueryViewTypeComposition);
                string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, treeQueryViewTypeComposition);
                if (treeQueryViewTypeComposition.ChildRoleName == "GroupMembers")
                {
                    TreeQuerySqlResult subQueryResult = this.SubQueryResult(queryResult, childQueryKey);
                    if (subQueryResult != null)
                    {
                        // The service returned for the child view type must be a
                        // ProjectGroupMemberCalculationViewTreeGridService, or the cast throws
                        // InvalidCastException; this row is passed as the parent row so only its
                        // members are picked.
                        List<ViewData> childViewData = ((ProjectGroupMemberCalculationViewTreeGridService)GetTreeGridQueryService(session, treeQueryViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, childQueryKey, subQueryResult, viewDataSqlResultRow);
                        // Cast throws if any produced item is not a
                        // ProjectGroupMemberCalculationViewData.
                        viewData.GroupMembers = new LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>(childViewData.Cast<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>().ToList());
                    }
                    else
                    {
                        LazyTreeQuerySqlResult lazyQueryResult = this.LazySubQueryResult(queryResult, childQueryKey);
                        if (lazyQueryResult != null)
                        {
                            // The lazy result is keyed by the group's id as returned by
                            // GetOriginalId, not by the full entity id with its revision part.
                            if (lazyQueryResult.HasLazyLoadChildren(TreeGridServiceBase.GetOriginalId(viewData.EntityId)))
                            {
                                viewData.GroupMembers = new LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>(1);
                            }
                            else
                            {
                                viewData.GroupMembers = new LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the base query runs first, then its sub-queries, then the manual
        /// composition sub-queries, and only then is sqlService.Result read to build the top-level
        /// rows with no parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);                       
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Loads members that were left lazy. For a group whose EntityId yields original id 42, the
        /// child query is limited to member rows whose PROJECTGROUP column is 42, at the revision
        /// point taken from the same EntityId. A collection already loaded is kept as is. The flags
        /// at the end are set even when no composition matched.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectGroupCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition treeQueryViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = treeQueryViewTypeComposition.ChildViewType;
                if (!(TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)))
                {
                    continue;
                }
                CustomizedViewType customizedChildView = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, treeQueryViewTypeComposition);
                if (treeQueryViewTypeComposition.ChildRoleName == "GroupMembers")
                {
                    // Null covers rows built without any sub-query result; IsLoaded false covers a
                    // lazy placeholder from CreateChildViewDatasForViewCompositions.
                    if (viewData.GroupMembers == null || !viewData.GroupMembers.IsLoaded)
                    {
                        ProjectGroupMemberCalculationViewTreeGridService childService = (ProjectGroupMemberCalculationViewTreeGridService)GetTreeGridQueryService(session, childViewType);
                        string parentId = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
                        RevisionPoint revisionPoint = GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
                        TreeQuery childQuery = childService.CreateQuery(session, childViewType, customizedChildView, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);
                        TreeQueryContext queryContext = new TreeQueryContext();
                        // Ties the member table's PROJECTGROUP column (a long) to the context
                        // identifiers, so the child query returns only members of this group.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable, typeof(long), "PROJECTGROUP");
                        queryContext.ContextConditionIdentifiers = new List<string>() { parentId };
                        // The child query inherits this service's IgnoreWhereCondition setting.
                        queryContext.IgnoreWhereCondition = this.IgnoreWhereCondition;
                        // A request that names specific children and does not ask to refresh all
                        // of them narrows the query to those ids; if none of the named ids belong
                        // to the member view type, the filter is not set and all members are
                        // loaded.
                        if ((subTreeRequest != null) && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            List<EntityId> requestedChildIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childService.ViewDataType.FullName);
                            if ((requestedChildIds != null) && (requestedChildIds.Count > 0))
                            {
                                // Converted with GetOriginalId, the same way the parent id is,
                                // before being used as element identifiers.
                                queryContext.ElementIdentifiers = requestedChildIds.Select(GetOriginalId).ToList();
                            }
                        }

                        // The Cast fails if the child service returns anything other than member
                        // view data.
                        List<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData> childViewData = childService.QueryViewData(session, childQuery, queryContext, childViewType, customizedChildView).Cast<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>().ToList();
                        viewData.GroupMembers = new LazyViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData>(childViewData);
                    }
                }
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Decides first whether lazy members must be loaded, then recurses into them. Without a
        /// request, depth 0 stops at once and any other depth loads; with a request, DontRefresh
        /// stops at once and AreLazyChildrenLoaded triggers the load. For example depth 2 loads
        /// members and calls the member service with 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            ProjectGroupCalculationViewData groupViewData = viewData as ProjectGroupCalculationViewData;
            // Any other view data type is rejected before anything is loaded.
            if (groupViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectGroupCalculationViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // Depth 0 returns before children and extension rows are visited, which ends the
                // recursion.
                if (depth == 0)
                {
                    return;
                }

                // subTreeRequest is null here, so the lazy loader applies no id narrowing.
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,  groupViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, groupViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition treeQueryViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = treeQueryViewTypeComposition.ChildViewType;
                if (!(TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)))
                {
                    continue;
                }
                CustomizedViewType customizedChildView = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, treeQueryViewTypeComposition);
                TreeGridServiceBase childService = GetTreeGridQueryService(session, treeQueryViewTypeComposition.ChildViewType);
                IEnumerable<ViewData> childViewDatas = null;
                // Only the "GroupMembers" role supplies children; other tree-query compositions
                // leave childViewDatas null and are passed over.
                if (treeQueryViewTypeComposition.ChildRoleName == "GroupMembers")
                {
                    if (groupViewData.GroupMembers != null)
                    {
                        childViewDatas = groupViewData.GroupMembers.Items;
                    }
                }

                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        // Without a request every member is descended into; with a request only
                        // members for which a sub-request exists under their ViewDataId are
                        // visited.
                        if (subTreeRequest == null)
                        {
                            childService.LoadSubTree(session, customizedChildView, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childTreeRequest;
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childTreeRequest))
                            {
                                childService.LoadSubTree(session, customizedChildView, childViewType, childViewData, childTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // Extension rows are loaded one level deeper, with the same request and filters as the
            // members.
            if (groupViewData.AdditionalChildRows != null)
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, groupViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// At most one branch applies, since the first two need a PROJECT parent with different
        /// parent view type names and the third needs a PROJECTGROUPMEMBER parent; any other
        /// combination leaves both queries unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if ((parentQuery.SourceTable.EntityName == "PROJECT") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadCalculationViewData"))
            {
                    // The parent project's entity id field is the value this query is matched
                    // against.
                    thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            	    thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            	    thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                    // The OwnerID column lives on the IElement base table attached by
                    // GetQueryTable_ProjectGroup; it is added hidden and made the context
                    // property, so group rows are selected by OwnerID equal to the parent project
                    // id.
                    TreeQueryColumnValueProperty ownerIDProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
            	    ownerIDProperty.IsHidden = true;
            	    thisQuery.TreeQueryProperties.Add(ownerIDProperty);
            	    thisQuery.ContextProperty = ownerIDProperty;
            }
            if ((parentQuery.SourceTable.EntityName == "PROJECT") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupsCalculationViewData"))
            {
                    // Same linking as above, applied when the parent view type is the groups
                    // calculation view.
                    thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            	    thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            	    thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                    TreeQueryColumnValueProperty ownerIDProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
            	    ownerIDProperty.IsHidden = true;
            	    thisQuery.TreeQueryProperties.Add(ownerIDProperty);
            	    thisQuery.ContextProperty = ownerIDProperty;
            }
            if ((parentQuery.SourceTable.EntityName == "PROJECTGROUPMEMBER") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupMemberCalculationViewData"))
            {
                    // The hidden MEMBERPROJECTGROUP column is added to the parent member query so
                    // each member row carries the group id it refers to.
                    TreeQueryColumnValueProperty memberProjectGroupCalculationIdentifierProperty = new TreeQueryColumnValueProperty(parentQuery.SourceTable, typeof(long), "MEMBERPROJECTGROUP");
                    memberProjectGroupCalculationIdentifierProperty.IsHidden = true;
                    parentQuery.TreeQueryProperties.Add(memberProjectGroupCalculationIdentifierProperty);
                    thisQuery.ParentQueryContextIdentifierTable = memberProjectGroupCalculationIdentifierProperty.Table;
                    thisQuery.ParentQueryContextIdentifierResultAlias = memberProjectGroupCalculationIdentifierProperty.FieldAlias;
                    thisQuery.ParentQueryContextIdentifierFieldName = memberProjectGroupCalculationIdentifierProperty.FieldName;
     	    	    // Marks this query's context property as its element id, so groups are matched
     	    	    // by their own id against the member's MEMBERPROJECTGROUP value.
     	    	    thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// No composition is reported as lazy-loaded by this service.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is reported as manual, whatever the parent query or view type.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
                return false;
        }

        /// <summary>
        /// Relationships are never reported as using the hierarchical id path.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
           	return false;
        }

        /// <summary>
        /// Returns null for any context entity, revision point or filter.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
    /// <summary>
    /// Metadata for the IElement base table. The revision variant reads IElementRevision with its
    /// own row id, entity id, revision point, revision kind and deleted-stub fields; the live
    /// variant uses IElementID for both row and entity id. Both share the version, hierarchy path
    /// and stereotype fields.
    /// </summary>
    public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
        TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable result = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "IElementRevision" : "IElement"), "IElement", tableAlias, getRevisionTable);
        if (getRevisionTable)
        {
               result.TableIdentifierField = "IElementRevisionID";
               result.EntityIdentifierField = "IElementID";
               result.RevisionPointIdentifierField = "IElementRevisionPointID"; 
               result.RevisionKindField = "RevisionKind";
               result.DeletedRevisionStubField = "DeletedRevisionStub";
               result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
               result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";             
            result.VersionField = "Version";
        } 
        else
        {
               result.TableIdentifierField = "IElementID";
               // In the live table the row id is the entity id, so no separate mapping is needed.
               result.EntityIdentifierField = result.TableIdentifierField;
               result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
               result.EntitySuperTypeId =  "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            result.VersionField = "Version";
        }
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
	        // Marks this table as owner of user-defined element properties, keyed by its
	        // StereoTypeID column.
	        result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
        return result;
    }

    /// <summary>
    /// Metadata for the project-group table. For alias "pg" and the live variant it reads
    /// PROJECTGROUP with row id "ID" and attaches an IElement base table aliased "pg_IElement"; the
    /// revision variant reads ProjectGroupRevision and keeps ProjectGroupID as the entity id.
    /// </summary>
    public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
    {
        TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable result = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "ProjectGroupRevision" : "PROJECTGROUP"), "PROJECTGROUP", tableAlias, getRevisionTable);
        if (getRevisionTable)
        {
               result.TableIdentifierField = "ProjectGroupRevisionID";
               result.EntityIdentifierField = "ProjectGroupID";
               result.RevisionPointIdentifierField = "ProjectGroupRevisionPointID"; 
               result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
               result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";             
        } 
        else
        {
               result.TableIdentifierField = "ID";
               result.EntityIdentifierField = result.TableIdentifierField;
               result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
               result.EntitySuperTypeId =  "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        }
            // The suffixed alias keeps the base table distinct in SQL, and the same revision flag
            // makes both levels read either live or revision tables together.
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
        return result;
    }
    }
}
