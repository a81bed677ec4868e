/*
 * Builds tree-grid view data for activity products, rooted at a Project row. QueryTreeGrid
 * resolves the customized view type and its context element, then calls QueryViewData.
 * QueryViewData runs the SQL base query and its sub-queries and passes the result to
 * CreateViewDatas, which builds one ActivityProductViewData per result row. Each row's
 * RootActivities collection is built by the activity tree service from a keyed sub-query result.
 * LoadSubTree later walks those RootActivities and hands each child to the child service with one
 * less level of depth. The source table is a Project table, or its revision table, with an
 * IElement base table beneath it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Collections;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Most overrides here return fixed answers or do nothing, so the only child composition this
    /// service acts on is the one with role name "RootActivities".
    /// </summary>
    public class ActivityProductViewTreeGridService : TreeGridServiceBase
    {
        #region query service overrides

        public override Type ViewDataType
        {
            get { return typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductViewData); }
        }


        /// <summary>
        /// The source is always the Project table; the flag only chooses between the live table and
        /// the revision table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Project(aliasName, getRevisionTable);
        }


        public override string SourceEntityFullName
        {
            get { return typeof(Project).FullName; }
        }


        public override string SourceEntityTableName
        {
            // Gives "PROJECT", the same name GetQueryTable_Project uses for the non-revision
            // table.
            get { return typeof(Project).Name.ToUpper(); }
        }


        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // No join is built for any view type path, whatever arguments are passed.
            return null;
        }


        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            
            // The customized display name takes priority; without a customization the attribute's
            // own name is shown.
            string displayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            // "StereoTypeHierarchy" is the only attribute this service can turn into a property,
            // and any other name throws, so a new attribute on the view type needs its own branch
            // here.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                throw new Exception("Invalid property name");
            }
        }


        /// <summary>
        /// A null parent row selects the base query's rows (top level); otherwise only the
        /// sub-query rows under queryKey that belong to the parent row are used. If no row set is
        /// found, an empty list is returned.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            
            IEnumerable<Hashtable> sqlResultRows;
            if (parentViewDataResultRow == null)
            {
                sqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (sqlResultRows == null)
            {
                return viewDatas;
            }

            
            foreach (Hashtable viewDataSqlResultRow in sqlResultRows)
            {
                ActivityProductViewData viewData = new ActivityProductViewData();
                
                // Uses the id of the customized view type when there is one, otherwise the id of
                // the plain view type; an uncustomized view gets an empty Name.
                viewData.QueryId = EntityService.GetEntityId(session, ((object)customizedViewType != null ? customizedViewType : viewType));
                viewData.Name = (customizedViewType != null ? customizedViewType.Name : string.Empty);
                // The columns come from the tree query, so every row built in this call gets an
                // equal set of columns.
                viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
                
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // Identifies the Project entity of this row as of the query's context revision
                // point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
                // Children are filled from the same row before the view data is added, so each
                // product gets only the activities whose sub-query rows match it.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                viewDatas.Add(viewData);
            }

            //set all normal properties - needs to be done in a second iteration because properties can only be created within an open DA session
            foreach (ActivityProductViewData viewData in viewDatas)
            {
               
                // Settings depend on the grid columns assigned in the first pass, so that pass
                // must finish first.
                viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);

                // Without a customized view type, StereoTypeHierarchy is never assigned here.
                if (customizedViewType != null)
                {
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            return viewDatas;
        }


        /// <summary>
        /// For each child composition whose view type is a tree-query view type, only the
        /// "RootActivities" role is handled. Its sub-query result is found by the composition's
        /// query key, and the rows are built by the child's own service with this row as parent.
        /// The cast requires that service to be an ActivityTreeViewTreeGridService. If no sub-query
        /// result exists, RootActivities is left unassigned.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityProductViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = childViewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    var queryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);

                    // ActivityProductViewData:

                    if (childViewTypeComposition.ChildRoleName == "RootActivities")
                    {
                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            var childViewDatas = ((ActivityTreeViewTreeGridService)GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.RootActivities = new ViewDataCollection<ActivityTreeViewData>(childViewDatas.Cast<ActivityTreeViewData>().ToList());
                        }
                    }
                }
            }
        }


        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {            
            // The base query, its sub-queries and the manual composition sub-queries all run on
            // one SQL service, and its combined Result feeds CreateViewDatas. The null parent row
            // passed there selects the base query rows.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);


            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }


        /// <summary>
        /// The loop over compositions does no work, so the only change to viewData is setting
        /// AreLazyChildrenLoaded, which LoadSubTree relies on for this level.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityProductViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// There are four cases. With no request and depth 0 it returns at once. With no request
        /// and any other depth, it marks this node and recurses into every root activity. A request
        /// with DontRefresh returns at once. Any other request marks the node only if the request
        /// asks for it, then recurses only into children named in the request. Children always get
        /// depth - 1, so depth 2 reaches them as 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            
            // Only ActivityProductViewData can be loaded here; any other view data, or null,
            // causes the ArgumentException below.
            ActivityProductViewData treeViewData = (viewData as ActivityProductViewData);
            if (treeViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityProductViewData", "viewData");
            }

            
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                
                // Passes the null request through, so the call itself depends only on depth.
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    // The request decides whether this level is marked as lazily loaded.
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeViewData, subTreeRequest, depth, filters);
                }
            }

            
            foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = childViewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    // The service is looked up from the child view type, so children may be loaded
                    // by a different service class.
                    TreeGridServiceBase childTreeGridQueryService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);

                    // ActivityProductViewData:

                    IEnumerable<ViewData> childViewDatas = null;

                    // Skips the composition if RootActivities was never filled, for example when
                    // CreateViewDatas found no sub-query result.
                    if (childViewTypeComposition.ChildRoleName == "RootActivities" && treeViewData.RootActivities != null)
                    {
                        childViewDatas = treeViewData.RootActivities.Items;
                    }
                    if (childViewDatas != null)
                    {
                        // load subtree for each entity on previous level - this solely based on view composition type, ignoring MasterDetails - SubTreeRequest by definition.
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // Children are matched by ViewDataId; a child with no sub-request
                                // in the request is left as it is.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Intentionally empty: child queries get no extra context from this parent.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }



        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // View type extensions can't be used with this service; any attempt fails at query
            // setup.
            throw new NotSupportedException();
        }

        

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition is lazy, so RootActivities is loaded together with the product.
            return false;
        }


        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition is manual, which matches the empty
            // ExecuteSqlManualViewCompositionSubQueries below.
            return false;
        }


        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Relationships to children are not resolved through the hierarchical owner id path.
            return false;
        }


        /// <summary>
        /// The context entity must be a CustomizedViewType; null and other types throw. The
        /// revision point is resolved from its id before the query is built, so the query is taken
        /// as of that revision point. The result is the first view data produced, or null when the
        /// base query returns no rows.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            CustomizedViewType customizedViewType;
            ViewType viewType;
            customizedViewType = contextEntity as CustomizedViewType;
            
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }

            viewType = customizedViewType.GetViewType(session);

            
            RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);

           
            TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

            
            // The customized view type's own context element wins; otherwise the project of its
            // package is used.
            IElement element = customizedViewType.ContextElement;
            if (element == null)
            {
                element = customizedViewType.GetPackage(session).GetProject();
            }

            if (element == null)
            {
                // Reached only when neither the context element nor the package project is
                // available; the view type's name is put into the message.
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
            }

            // The query context holds exactly one identifier, the element's id as a string.
            var elementIdList = new List<string>() { element.Id.ToString() };

            
            TreeQueryContext queryContext = new TreeQueryContext();
            queryContext.ElementIdentifiers = elementIdList;
            // Copies the inherited IgnoreWhereCondition setting into this query's context.
            queryContext.IgnoreWhereCondition = IgnoreWhereCondition;
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }

        #endregion


        #region internal query table definitions

        /// <summary>
        /// Builds the Project table definition with an IElement base table under it. The base
        /// table's alias is this alias plus "_IElement", so "p" gives "p_IElement". The revision
        /// flag is passed on, so both tables are either live tables or revision tables.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            // The physical name depends on the revision flag, but the second name is "PROJECT" in
            // both cases.
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
            
            if (getRevisionTable)
            {
                // In revision rows, the row's own key differs from the entity key and a separate
                // column holds the revision point.
                table.TableIdentifierField = "ProjectRevisionID";
                table.EntityIdentifierField = "ProjectID";
                table.RevisionPointIdentifierField = "ProjectRevisionPointID";
                table.EntityTypeId = typeof(ProjectRevision).FullName;
                table.EntitySuperTypeId = typeof(IElementRevision).FullName;
            }
            else
            {
                table.TableIdentifierField = "ID";
                // In the live table the row key and the entity key are the same ID column.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = typeof(Project).FullName;
                table.EntitySuperTypeId = typeof(IElement).FullName;
            }
            
            // add base table

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            

            return table;
        }

        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // Same layout as the Project table. The revision variant also names the revision kind
            // column and the deleted-stub column, and both variants read the version from
            // "Version".
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = typeof(IElementRevision).FullName;
                table.EntitySuperTypeId = typeof(IElementRevision).FullName;
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = typeof(IElement).FullName;
                table.EntitySuperTypeId = typeof(IElement).FullName;
                table.VersionField = "Version";
            }

            // The hierarchy path column is set for both the live and the revision variant.
            table.HierarchyIdPathField = "HierarchicalOwnerId";

            // The IElement table owns user-defined properties, and StereoTypeID tells which
            // stereotype's properties apply to each row.
            table.IsElementUserdefinedPropertiesOwner = true;
            
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }


        #endregion


        #region internal properties

        TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // A string-typed custom property marked as built-in, with no column mapping of its
            // own. CreateViewDatas fills the StereoTypeHierarchy value from the customized view
            // type's stereotype.
            TreeQueryCustomProperty treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            treeQueryProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        #endregion
        /// <summary>
        /// QueryViewData calls this after the automatic sub-queries, and because it is empty it
        /// adds nothing to the SQL result.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            //  ActivityProductViewData defines no view compositions with ManualCompositions = true 
        }
    }
}
