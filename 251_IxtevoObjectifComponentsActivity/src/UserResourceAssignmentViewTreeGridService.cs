using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Defines query service implementation for type "UserResourceAssignmentView".
    /// </summary>
    public class UserResourceAssignmentViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Type of associable ViewData controller type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(UserResourceAssignmentViewData); }
        }

        #region FROM clause

        /// <summary>
        /// Gets the SourceTable.
        /// </summary>
        /// <param name="aliasName">The alias name of the sql table.</param>
        /// <param name="getRevisionTable">If true return the revision object instead.</param>
        /// <returns>The sql table.</returns>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Organization(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Gets the entity full name (package name + entity name) that corresponds to
        /// the root table of the query (i.e. the SourceTable property).
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
            }
        }

        /// <summary>
        /// Gets the entity table name that corresponds to the root table of the 
        /// query (i.e. the SourceTable property).
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "Organization";
            }
        }

        /// <summary>
        /// Creates the left or inner join for viewtypepaths
        /// </summary>
        /// <param name="treeQuery">The current tree query.</param>
        /// <param name="parentTable">The parent table.</param>
        /// <param name="viewTypePath">The view type path.</param>
        /// <param name="customizedViewTypePath">The optional customized view type path.</param>
        /// <param name="viewTypeNavigationPath">The view type navigation path.</param>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // No join is created for view type paths, so this view cannot be extended through
            // paths.
            return null;
        }

        #endregion

        #region CreateProperty

        /// <summary>
        /// Creates a tree query property based on a ViewAttribute.
        /// </summary>
        /// <param name="attributeTable">The table that was created for the viewAttributes attributeType.</param>
        /// <param name="viewAttribute">The ViewAttribute that is the base for the tree query property.</param>
        /// <param name="customizedViewAttribute">The optional CustomizedViewAttribute that is used to override the displayName and other attribute values.</param>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized display name overrides the attribute name whenever a customized
            // attribute is present, even if that name is empty.
            string displayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            // StereoTypeHierarchy is the only attribute this view supports; any other attribute
            // configured on the view type makes query creation throw.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                throw new Exception("Invalid property name");
            }
        }

        #endregion

        #region CreateViewDatas

        /// <summary>
        /// Creates list of selected UserResourceAssignmentViewData objects with all dependencies filled.
        /// </summary>
        /// <param name="session">Session instance.</param>
        /// <param name="viewType">The view type which defines the attributes that must be loaded.</param>
        /// <param name="customizedViewType">The optional customized view type that defines the selected attributes to be loaded.</param>
        /// <param name="queryKey">The key that identifies the sql query part which result is to create ViewData objects for.</param>
        /// <param name="queryResult">Result of the executed query.</param>
        /// <param name="parentViewDataResultRow">The parent view data sql result row which is the upper part of restriction for query
        /// and used to retrieve the sub query results for the parent view data. For root view data the value will be null.</param>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            // The root call passes a null parent row, which selects the base query rows; a
            // non-null row selects only the sub query rows tied to that parent.
            if (parentViewDataResultRow == null)
                resultRows = this.GetBaseQueryResultRows(queryResult);       // Get rows for base query (i.e. the root ViewData object(s) to handle refresh of already loaded treegrid.
            else
                resultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);    // Get the corresponding sql result rows.

            // A null row set yields an empty list instead of an exception, so a parent with no
            // matching sub query rows simply has no children.
            if (resultRows == null)
                return viewDatas;

            foreach (var viewDataResultRow in resultRows)
            {
                // Create the UserResourceAssignmentViewData object.
                var viewData = new UserResourceAssignmentViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                    GridColumns = new ViewDataCollection<GridColumnViewData>(this.GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow)
                };

                // Create the child ViewData objects (only for view compositions).
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
                viewDatas.Add(viewData);
            }

            // Fill the created view datas with settings (layout) and other information.
            foreach (UserResourceAssignmentViewData viewData in viewDatas)
            {
                // Settings are filled in a second pass after all rows are built, so each view data
                // gets settings from its own already-created grid columns.
                viewData.Settings = this.GetSettings(session, customizedViewType, viewData.GridColumns.Items);
                // The stereotype hierarchy comes only from the customized view type; without one
                // the property stays unset.
                if(customizedViewType != null)
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
            }

            return viewDatas;
        }

        /// <summary>
        /// Creates child view datas for a view data object.
        /// </summary>
        /// <param name="session">The session object.</param>
        /// <param name="viewType">The view type used to create the parent view data.</param>
        /// <param name="customizedViewType">The optional customized view type used to create the parent view data..</param>
        /// <param name="queryResult">Query result object that owns the executed query containing the created ViewData objects.</param>
        /// <param name="viewData">The view data object that needs child view datas.</param>
        /// <param name="viewDataSqlResultRow">The sql result row used to get the restrictions for the sub queries.</param>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, UserResourceAssignmentViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                // Only check those viewtypes that can be treequeried.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                // Compositions with any other role name are resolved but produce no child data.
                if (viewTypeComposition.ChildRoleName == "Users")
                {
                    // A missing users sub query result leaves Users null rather than an empty
                    // collection, which LoadSubTree relies on to skip the reload.
                    var childQueryResult = SubQueryResult(queryResult, childQueryKey);
                    if (childQueryResult != null)
                    {
                        // The child service is cast to the concrete user service to reach
                        // InternalCreateViewDatas; a Users composition bound to any other service
                        // type throws InvalidCastException here.
                        var dataView = ((UserResourceAssignmentUserTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.Users = new ViewDataCollection<UserResourceAssignmentUserTreeViewData>(dataView.Cast<UserResourceAssignmentUserTreeViewData>().ToList());
                    }
                }
            }
        }

        #endregion

        #region QueryViewData

        /// <summary>
        /// Executes the query to retrieve the data and creates ViewData objects from the sql result rows.
        /// </summary>
        /// <param name="session">The server session.</param>
        /// <param name="query">The query to execute.</param>
        /// <param name="queryContext">Context that controls restrictions for the sql query during execution.</param>
        /// <param name="viewType">The view type for the root view data meta data.</param>
        /// <param name="customizedViewType">The optional customized view type for the root view data meta data.</param>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // Execute the query in the database and create the data objects.
            var sqlService = new TreeQuerySqlService(session, query);
            // The base query must run before the sub queries, because the sub query restrictions
            // are built from the rows the base query returns.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            // Sub queries have to be executed here, before CreateViewDatas, since the child Users
            // rows are looked up in the sub query results while the parent view datas are built.
            sqlService.ExecuteSqlSubQueries();

            // Execute the manualViewComposition subQueries 
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // A null parent result row makes CreateViewDatas read the base query rows, so the
            // returned view datas are the root Organization rows.
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Loads the lazy children of the given ViewData for the lazy viewTypeCompositions that are configured in the CustomizedViewType or ViewType
        /// </summary>
        /// <param name="session">The server session.</param>
        /// <param name="customizedViewType">Optional customized view type.</param>
        /// <param name="viewType">ViewType that is the basis for customized view type or at least basis for the viewData.</param>
        /// <param name="viewData">The ViewData whose commandchildren should be loaded.</param>
        /// <param name="subTreeRequest">The sub request that holds the requirements for the sub tree about which viewdatas should be updated.</param>
        /// <param name="queryDepth">The depth (zero relative) to query subviews.</param>
        /// <param name="filters">Filters that should be used to determine subtypes.</param>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, UserResourceAssignmentViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            // The loop has no body, so lazy loading only marks the children as loaded without
            // querying anything.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            // The flag is set even though nothing was fetched, which keeps later requests from
            // asking for the lazy children again.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the sub tree for a ViewData object that implements ITreeView. The ViewData must belong to the actual ViewType/CustomizedViewType.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="customizedViewType">The optional customized view type upon which to base the query.</param>
        /// <param name="viewType">The view type upon which to base the query.</param>
        /// <param name="viewData">The ViewData object to load the subtree for.</param>
        /// <param name="subTreeRequest">The sub request that holds the requirements for the sub tree.</param>
        /// <param name="depth">The depth of child ViewData objects that should be loaded.</param>
        /// <param name="filters">Filters that should be used to determine subtypes.</param>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var viewDataToLoadSubTree = viewData as UserResourceAssignmentViewData;
            if (viewDataToLoadSubTree == null)
            {
                throw new ArgumentException("view data must be of type UserResourceAssignmentViewData", nameof(viewData));
            }

            // A null subTreeRequest is the full reload case, and it is passed down unchanged so
            // every child is reloaded too.
            if (subTreeRequest == null)
            {
                // An empty subTreeRequest means that we want to reload everything for ALL the ViewDatas down to the configured depth and ignoring the lazy load requests
                // If configured depth == 0, then we ONLY want to reload the root ViewData, but since it has already been loaded we therefore just return without doing anything
                if (depth == 0)
                    return;
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataToLoadSubTree, subTreeRequest, depth, filters);
            }
            else
            {
                // Things to do can be deducted by the content in the subTreeRequest
                if (subTreeRequest.DontRefresh)
                    return;

                // Load lazy loaded children
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataToLoadSubTree, subTreeRequest, depth, filters);
                }
            }

            // Load children based on query depth.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                // Only the Users composition is walked, and only when Users was filled during
                // creation; a null collection means the users sub query gave no result and nothing
                // is reloaded.
                if (viewTypeComposition.ChildRoleName == "Users" && viewDataToLoadSubTree.Users != null)
                {
                    IEnumerable<ViewData> childViewDatas = viewDataToLoadSubTree.Users.Items;

                    // Call the LoadSubTree for the child treenodes.
                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // With no request every loaded user row is reloaded one level
                            // shallower; with a request only the children named in it are visited,
                            // so untouched rows keep their current data.
                            if (subTreeRequest == null)
                            {
                                // Depth is decremented per level, so a depth of 2 reloads the user
                                // rows and one level below them, and a child reached with depth 0
                                // returns at once on the null-request path.
                                childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubTreeRequest))
                            {
                                childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region SetQueryContextForViewTypeComposition

        /// <summary>
        /// The SetQueryConextForViewTypeComposition
        /// </summary>
        /// <param name="parentQuery">The parent query where the ThisQuery is composed</param>
        /// <param name="thisQuery">This query where the child relation is defined.</param>
        /// <param name="viewTypeComposition">The view type composition.</param>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            
        }

        /// <summary>
        /// The SetQueryContextForViewTypeExtension
        /// </summary>
        /// <param name="parentQuery">The parent query where the ThisQuery is composed</param>
        /// <param name="thisQuery">This query where the child relation is defined.</param>
        /// <param name="viewTypeExtension">The viewTypeExtension.</param>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // Extensions are not supported by this view and are rejected at query construction.
            throw new NotImplementedException();
        }

        /// <summary>
        /// If this viewType is configured to load the data on expand instead of when the parent ViewData is loaded.
        /// </summary>
        /// <param name="parentQuery">The parent query where the ThisQuery is composed</param>
        /// <param name="parentViewType">The parent view type where the viewTypeComposition is defined.</param>
        /// <param name="viewTypeComposition">The view type composition with potential information about if it should be loaded on expand.</param>
        /// <returns>True is the service wants to load the data on expand.</returns>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition is loaded lazily, so all children arrive with the parent query.
            return false;
        }

        /// <summary>
        /// If this viewType is configured to load the data in  ExecuteSqlManualViewCompositionSubQueries
        /// </summary>
        /// <param name="parentQuery">The parent query where the ThisQuery is composed</param>
        /// <param name="parentViewType">The parent view type where the viewTypeComposition is defined.</param>
        /// <param name="viewTypeComposition">The view type composition with potential information about if it should be loaded manually.</param>
        /// <returns>True is the service wants to load the data in ExecuteSqlManualViewCompositionSubQueries.</returns>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition is loaded manually, matching the empty
            // ExecuteSqlManualViewCompositionSubQueries.
            return false;
        }

        /// <summary>
        /// If this viewType is configured to use the hierarchical ID only when loaded on expand.
        /// </summary>
        /// <param name="parentQuery">The parent query where the ThisQuery is composed</param>
        /// <param name="parentViewType">The parent view type where the viewTypeComposition is defined.</param>
        /// <param name="viewTypeComposition">The view type composition with potential information about if it should use the hierarchical ID.</param>
        /// <returns>True is the service wants to use the hierarchical ID.</returns>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
       
        /// <summary>
        /// Loads and returns a full ViewData for the given entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        /// <param name="contextViewData">The context view data.</param>
        /// <param name="filter">The filter.</param>
        /// <exception cref="Exception">Throws exception if anything goes wrong.</exception>

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            ViewType viewType;
            var customizedViewType = contextEntity as CustomizedViewType;
            // Only a CustomizedViewType can provide the view type and context element this query
            // needs.
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", nameof(contextEntity));
            }
            viewType = customizedViewType.GetViewType(session);

            var revisionPoint = this.GetRevisionPoint(session, revisionPointId);
            // The query is built for depth 0 with the revision point resolved from
            // revisionPointId, so historical revisions are queried through the revision tables.
            var query = this.CreateQuery(session, viewType, customizedViewType, this.GetQueryKey(viewType), true, revisionPoint, 0, filter);

            // The explicit context element takes precedence; the package's element context is the
            // fallback and only counts when it is an Organization.
            IElement contextElement = customizedViewType.ContextElement;
            if (contextElement == null)
                contextElement = customizedViewType.GetPackage(session).GetElementContext(session) as Organization;

            // Without an Organization context element there is no root row to restrict to, so the
            // query is refused with a message key the client can localise.
            if (contextElement == null)
            {
                throw new Exception("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|" + customizedViewType.Name);
            }

            // The query is restricted to the single context Organization, so at most one root row
            // is expected and FirstOrDefault returns it or null.
            var elementIdentifiers = new List<string>() { contextElement.Id.ToString() };

            var queryContext = new TreeQueryContext
            {
                ElementIdentifiers = elementIdentifiers,
                IgnoreWhereCondition = IgnoreWhereCondition
            };

            // Null is returned when the context Organization has no row at the given revision
            // point.
            return this.QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }
        #endregion

        #region GetQueryTable_Organization

        /// <summary>
        /// Gets the SQL table the represents the entity "Organization".
        /// </summary>
        /// <param name="tableAlias">Table alias to be used when entity is added to a query.</param>
        /// <param name="getRevisionTable">If true get the revision table/view instead of the base table/view.</param>
        /// <returns>
        /// A tree query meta data object representing a SQL table.
        /// </returns>
        public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
        {
            // The logical table name stays Organization in both modes, only the physical source
            // switches to the revision table.
            var result = new TreeQueryTable(getRevisionTable ? "OrganizationRevision" : "Organization", "Organization", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                // In revision mode the row id and the entity id differ, because one entity has a
                // row per revision point.
                result.TableIdentifierField = "OrganizationRevisionID";
                result.EntityIdentifierField = "OrganizationID";
                result.RevisionPointIdentifierField = "OrganizationRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";                    
            }
            else
            {
                result.TableIdentifierField = "OrganizationID";
                // In the base table each row is one entity, so the row id doubles as the entity
                // id.
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";                    
            }

            // Recursive call to base entity table(s)
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Gets the SQL table the represents the entity "IElement".
        /// </summary>
        /// <param name="tableAlias">Table alias to be used when entity is added to a query.</param>
        /// <param name="getRevisionTable">If true get the revision table/view instead of the base table/view.</param>
        /// <returns>
        /// A tree query meta data object representing a SQL table.
        /// </returns>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Revision kind and deleted stub fields exist only on the revision table and let
                // deleted revisions be recognised.
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";                    
                result.VersionField = "Version";
            }
            else
            {
                result.TableIdentifierField = "IElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";                    
                result.VersionField = "Version";
            }

            // The hierarchical owner path and stereotype id are set in both modes, because user
            // defined properties and hierarchy lookups hang off IElement.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            // IElement has no base entity
            return result;
        }


        #endregion GetQueryTable_Organization

        #region TreeQueryProperty Creators

        /// <summary>
        /// The property used to fill to get the CreateStereoTypeHierarchy value.
        /// </summary>
        /// <param name="attributeTable">The attribute table.</param>
        /// <param name="viewAttribute">The view attribute.</param>
        /// <param name="displayName">The display name.</param>
        /// <returns>The property.</returns>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The value is typed as string and flagged built-in, so it is not read from a plain
            // table column.
            var result = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName){ BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true };
            return result;
        }
        #endregion TreeQueryProperty Creators

        #region ExecuteSqlManualViewCompositionSubQueries

        /// <summary>
        /// Execute SQL manual view composition subqueries. Default nothing.
        /// </summary>
        /// <param name="session">The server session.</param>
        /// <param name="treeQuerySqlService">The SQL service that created the query for the root entity.</param>
        /// <param name="query">The query to execute.</param>
        /// <param name="queryContext">Context that controls restrictions for the sql query during execution.</param>
        /// <param name="viewType">The view type for the root view data meta data.</param>
        /// <param name="customizedViewType">The optional customized view type for the root view data meta data.</param>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            
        }

        #endregion ExecuteSqlManualViewCompositionSubQueries

        /// <summary>
        /// Returns true so that archived content is shown.
        /// </summary>
        public override bool ShowArchivedContent => true;
    }
}
