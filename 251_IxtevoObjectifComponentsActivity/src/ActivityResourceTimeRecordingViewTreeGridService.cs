/*
 * Maps ActivityResource records, read through the tree query SQL layer, to
 * ActivityResourceTimeRecordingViewData objects for a tree grid, including their
 * ActivityResourceWorkingTimes children. QueryViewData runs the base query and the sub queries on
 * one TreeQuerySqlService and hands its result to CreateViewDatas, which turns each row into a
 * view data and attaches child view datas from the matching sub query result. Columns get into
 * that result through CreateProperty, whose helpers tag each column with a BuiltInPropertyName;
 * CreateViewDatas reads values back under those same names, so the two lists must stay in step.
 * The GetQueryTable_ helpers build current or revision table descriptions on an IElement base
 * table, and CreateQueryJoinForViewTypePath uses them to follow ActivityResource to ProjectUser to
 * User. LoadSubTree then walks the built view data tree, driven either by a remaining depth or by
 * a SubTreeRequest.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices {
    
    
    /// <summary>
    /// Service for queries of viewdata objects of type Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData. 
    /// </summary>
    public class ActivityResourceTimeRecordingViewTreeGridService : Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase {
        
        /// <summary>
        /// Type of corresponding ViewData. 
        /// </summary>
        public override System.Type ViewDataType {
            get {
                // This is the class that CreateViewDatas instantiates and that LoadSubTree casts
                // its viewData argument to, so these three places must name the same type.
                return typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData);
            }
        }
        
        /// <summary>
        /// Create query join for a viewTypePath of the given query table. Returns null if viewTypePath
        /// cannot be handled by this query service. 
        /// </summary>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
            // Handles the first hop of the path ActivityResource.ProjectUser; all three string
            // tests are exact, case-sensitive comparisons, so a path with another property name or
            // target type falls through to the next test.
            if (((parentTable.EntityName == "ACTIVITYRESOURCE") 
                        && ((viewTypePath.NavigationProperty == "ProjectUser") 
                        && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")))) {
                // The joined ProjectUser table takes its revision mode from the parent, and so
                // does the key column: a revision parent joins ProjectUserRevision on
                // "ProjectUserID", a current parent joins PROJECTUSER on "ID". The alias comes
                // from treeQuery.CreateTableAlias, so repeated joins in one query get their own
                // aliases.
                return new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTUSER", this.GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable ? "ProjectUserID" : "ID")) {
                    IsBuiltIn = true};
            }
            // Second hop: once the first branch has produced a PROJECTUSER table, a later call
            // with that table as parent follows User, so ActivityResource.ProjectUser.User
            // resolves in two calls.
            if (((parentTable.EntityName == "PROJECTUSER") 
                        && ((viewTypePath.NavigationProperty == "User") 
                        && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")))) {
                // Same pattern as the ProjectUser join: the revision parent joins UserRevision on
                // "UserID", the current parent joins USER on "ID".
                return new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", this.GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable ? "UserID" : "ID")) {
                    IsBuiltIn = true};
            }
            // Null tells the caller that this service has no join for the given parent table and
            // path.
            return null;
        }
        
        /// <summary>
        /// Create query property for a viewAttribute from the corresponding view type of the given
        /// query table. 
        /// </summary>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute) {
            // The display name is chosen before dispatch and passed to every helper, so a
            // customization changes only the label, never the column or the built-in name.
            string displayName;
            // When a customization exists, its DisplayName is used as is, whatever its value; the
            // attribute Name is used only when there is no customization at all.
            if ((customizedViewAttribute != null)) {
                displayName = customizedViewAttribute.DisplayName;
            }
            else {
                displayName = viewAttribute.Name;
            }
            // Dispatch is by exact attribute name. Some attribute names contain spaces ("User Id",
            // "ProjectUser IsActive") while the helpers register the space-free
            // BuiltInPropertyName that CreateViewDatas looks up, so both spellings must be kept.
            if ((viewAttribute.Name == "PlannedWorkingTimeUnit")) {
                return this.CreatePlannedWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "PlannedWorkingTime")) {
                return this.CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "TotalPlannedWorkingTime")) {
                return this.CreateTotalPlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "RemainingWorkingTimeUnit")) {
                return this.CreateRemainingWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "RemainingWorkingTime")) {
                return this.CreateRemainingWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "PlannedWorkingTimeOnFirstDay")) {
                return this.CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "PlannedWorkingTimeOnLastDay")) {
                return this.CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "User Id")) {
                return this.CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "ProjectUser IsActive")) {
                return this.CreateProjectUserIsActiveProperty(attributeTable, viewAttribute, displayName);
            }
            if ((viewAttribute.Name == "ProjectUser Id")) {
                return this.CreateProjectUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name not listed above throws, so a new field needs a branch here, a
            // Create...Property helper and a matching read in CreateViewDatas.
            throw new System.Exception("Invalid property name");
        }
        
        /// <summary>
        /// Creates and queries all child view datas for direct view compositions, including sub view
        /// data service queries. This avoids N+1 queries later in view data mapping, since all
        /// queries for child CollectionViewDatas must already be performed here. For better
        /// performance, a new "batch" implementation querying all identifiers of all child
        /// ViewDatas in the target collection and then assigning these ViewDatas to the
        /// corresponding parent view data could help a lot. This would very likely avoid the need
        /// of looking through the whole query result for each parent view data, since the relation
        /// cannot be resolved in SQL. See also the outdated EntityService.FindViewDataByEntityQuery
        /// implementation. 
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData viewData, System.Collections.Hashtable viewDataSqlResultRow) {
            // Called once per result row from CreateViewDatas. Compositions whose child view type
            // is not a tree query view type are skipped, and among the rest only the
            // ActivityResourceWorkingTimes role gets filled.
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType childViewType = childViewTypeComposition.ChildViewType;
                if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
                    // The customized child view is looked up per composition so that the child
                    // service maps with the user's settings for that child view, if any exist.
                    Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedChildView = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    // The key is derived from the parent TreeQuery and the composition and selects
                    // the sub query result that QueryViewData produced for this composition.
                    string subQueryKey = this.GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
                    if ((childViewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes")) {
                        Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult subQueryResult = this.SubQueryResult(queryResult, subQueryKey);
                        // With no sub query result under the key, ActivityResourceWorkingTimes is
                        // not assigned for this view data.
                        if ((subQueryResult != null)) {
                            // The returned service is cast to
                            // ActivityResourceWorkingTimeRecordingViewTreeGridService; if
                            // GetTreeGridQueryService returns another type for this child view
                            // type, the cast throws InvalidCastException. The current row is
                            // passed as the parent row so that the child rows can be matched to
                            // this parent.
                            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.ViewData> childViewDatas = ((global::Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.ActivityResourceWorkingTimeRecordingViewTreeGridService)(this.GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType))).InternalCreateViewDatas(session, childViewType, customizedChildView, subQueryKey, subQueryResult, viewDataSqlResultRow);
                            // Cast checks each element and throws if any child is not an
                            // ActivityResourceWorkingTimeRecordingViewData; ToList materialises
                            // the sequence into a new list that the ViewDataCollection wraps.
                            viewData.ActivityResourceWorkingTimes = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData>(System.Linq.Enumerable.ToList<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData>(System.Linq.Enumerable.Cast<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData>(childViewDatas)));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Executes the query given and returns the corresponding view data. Note: This method
        /// performs all sub queries for 1-many relations directly. If necessary implement a
        /// QueryViewData method without loading all relations directly. 
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.ViewData> QueryViewData(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType) {
            // One SQL service holds the state for the whole call: its Result collects the base
            // query and every sub query result that CreateViewDatas and the child services read
            // later.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService sqlService = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
            // The base query runs first with the caller's context; the sub query steps that follow
            // run against the same service after it.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            // Manual view composition sub queries run after the generated ones and before mapping;
            // in this class IsManualViewTypeComposition returns false for every composition.
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            // A null parent row makes CreateViewDatas take the base query rows, so the top level
            // gets one view data per base row, with children already attached.
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        
        /// <summary>
        /// Load view datas for lazy children collections. The lazy load is decided by the default
        /// view entity relations and both are not customizable by the user right now. So the list
        /// of lazy children collections only consists of a fixed number of hard coded viewTypes.
        /// Used once for top level and recursively for elements with sub nodes to be expanded. Must
        /// create the TreeGridRows required for the set of TreeGridColumns for the corresponding
        /// TreeGridViewType. 
        /// </summary>
        public void LoadViewDataForLazyChildCollections(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int queryDepth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters) {
            // Called from LoadSubTree when there is no request and depth is not zero, or when the
            // request reports lazy children as loaded; in this class it ends by setting
            // AreLazyChildrenLoaded on viewData.
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions) {
            }
            // Note: This is just for performance and should not be used as parameter to ensure lazy
            // children loading if a view type would change but old special in memory ViewData may
            // be reused for performance instead.
            viewData.AreLazyChildrenLoaded = true;
        }
        
        /// <summary>
        /// Recursively create all TreeGridViewDatas for subordinate view compositions for expandable
        /// view datas in the given collection. 
        /// </summary>
        public override void LoadSubTree(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.RiaFramework.RiaViewData.ViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters) {
            // The as-cast yields null both for a null viewData and for a view data of another
            // type, and both cases throw the ArgumentException below.
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData queryViewData = viewData as global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData;
            if ((queryViewData == null)) {
                throw new System.ArgumentException("view data must be of type ActivityResourceTimeRecordingViewData", "viewData");
            }
            // Without a request, depth alone limits recursion. Example: depth 2 loads this node,
            // its children are called with 1, their children with 0, and those return here without
            // visiting anything.
            if ((subTreeRequest == null)) {
                if ((depth == 0)) {
                    return;
                }
                // Falls through to the child loop below, which passes depth - 1.
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, queryViewData, subTreeRequest, depth, filters);
            }
            else {
                // DontRefresh stops the whole call before any loading or recursion into this
                // node's children.
                if (subTreeRequest.DontRefresh) {
                    return;
                }
                // Lazy children are loaded only when the request says so; in either case the child
                // loop still runs.
                if (subTreeRequest.AreLazyChildrenLoaded) {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, queryViewData, subTreeRequest, depth, filters);
                }
            }
            Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType childViewType;
            Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedChildView;
            global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase childQueryService;
            System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.ViewData> childViewDatas;
            // Reused across loop iterations as the out target of TryGetSubTreeSubRequest.
            Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest innerSubTreeRequest = default(Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest);
            // Children are taken from the view data as already built, not queried again; only the
            // ActivityResourceWorkingTimes role yields children here.
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions) {
                childViewType = childViewTypeComposition.ChildViewType;
                if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
                    customizedChildView = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    // The child service is looked up for every tree query composition, even when
                    // the view data holds no children for it.
                    childQueryService = this.GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
                    childViewDatas = null;
                    // A null ActivityResourceWorkingTimes, such as when
                    // CreateChildViewDatasForViewCompositions found no sub query result, leaves
                    // childViewDatas null and skips the composition.
                    if (((childViewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes") 
                                && (queryViewData.ActivityResourceWorkingTimes != null))) {
                        childViewDatas = queryViewData.ActivityResourceWorkingTimes.Items;
                    }
                    if ((childViewDatas != null)) {
                        foreach (Ixtevo.RiaFramework.RiaViewData.ViewData childViewData in childViewDatas) {
                            // Note: Lazy children views have already been loaded by LoadViewDataForLazyChildCollections
                            if ((subTreeRequest == null)) {
                                // A null request is passed on, so the child applies the same depth
                                // rule with one level less.
                                childQueryService.LoadSubTree(session, customizedChildView, childViewType, childViewData, null, (depth - 1), filters);
                            }
                            else {
                                // With a request, only children whose ViewDataId has a sub request
                                // are visited; the rest are left as they are. The depth is still
                                // decremented, but the depth == 0 stop applies only when the
                                // request is null, so here the request tree alone bounds the
                                // recursion.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out innerSubTreeRequest)) {
                                    childQueryService.LoadSubTree(session, customizedChildView, childViewType, childViewData, innerSubTreeRequest, (depth - 1), filters);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Set query context for view type composition relationships. 
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition) {
            // Applies only when the parent query's source entity is ACTIVITY and the parent view
            // type is ActivityTimeRecordingViewData; for any other combination thisQuery is left
            // unchanged.
            if (((parentQuery.SourceTable.EntityName == "ACTIVITY") 
                        && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData"))) {
                // The parent side of the link is the parent's source table and its entity
                // identifier, recorded both as result alias and as field name.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // The child side is the OwnerID column, typed long, on the IElement base table of
                // this query's source table. BaseTableByEntityName finds it because
                // GetQueryTable_ActivityResource chains an IElement table as BaseTable.
                Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                // Hidden so the OwnerID value serves only to relate child rows to their parent
                // activity and is not shown as a grid column.
                property.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(property);
                // The same property object is both added to the query's properties and set as its
                // context property, so the column is selected and also used for the parent link.
                thisQuery.ContextProperty = property;
            }
        }
        
        /// <summary>
        /// Returns true if the viewTypeComposition definition should be lazy loaded. 
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition) {
            // Every composition is treated as eager, matching QueryViewData, which runs all sub
            // queries up front.
            return false;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeUnitProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column PLANNEDWORKINGTIMEUNIT is typed as the TimeUnit enum; CreateViewDatas casts
            // the row value straight to TimeUnit.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEUNIT");
            // This name is the key that CreateViewDatas passes to
            // BuiltInPropertyQueryResultAliases to find the column's value in each row; a change
            // here must be mirrored there.
            property.BuiltInPropertyName = "PlannedWorkingTimeUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Query a TreeGrid view type for the Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData
        /// viewType for one specific Root instance. Always returns null. 
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.ViewData QueryTreeGrid(Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, long revisionPointId, Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            return null;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column PLANNEDWORKINGTIME is typed long, matching the unboxing cast to long in
            // CreateViewDatas.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME");
            property.BuiltInPropertyName = "PlannedWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Helper method to create a query table for a calem crud entity. 
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable) {
            // Revision mode reads ActivityResourceRevision, current mode reads ACTIVITYRESOURCE;
            // the uppercase entity name is the same in both modes and matches the EntityName test
            // in CreateQueryJoinForViewTypePath.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable table = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "ActivityResourceRevision" : "ACTIVITYRESOURCE"), "ACTIVITYRESOURCE", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                // In revision mode each row is one revision, so the row key
                // (ActivityResourceRevisionID) differs from the entity key (ActivityResourceID),
                // and RevisionPointIdentifierField names the revision point column.
                table.TableIdentifierField = "ActivityResourceRevisionID";
                table.EntityIdentifierField = "ActivityResourceID";
                table.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else {
                table.TableIdentifierField = "ID";
                // In current mode one row is one entity, so the row key and the entity key are the
                // same "ID" column.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table alias is derived from this alias, e.g. "AR" gives "AR_IElement", and
            // the revision flag is passed on so that a revision ActivityResource table sits on
            // IElementRevision.
            table.BaseTable = this.GetQueryTable_IElement((tableAlias + "_IElement"), getRevisionTable);
            return table;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateTotalPlannedWorkingTimeProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column TOTALPLANNEDWORKINGTIME, typed long.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "TOTALPLANNEDWORKINGTIME");
            property.BuiltInPropertyName = "TotalPlannedWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Returns a source table that was passed to create method CreateViewDatas(..).
        /// </summary>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
            // The root source table of every query from this service is therefore ActivityResource
            // on an IElement base, which SetQueryContextForViewTypeComposition relies on when it
            // looks up the IElement base table.
            return this.GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }
        
        /// <summary>
        /// Helper method to create a query table for a calem crud entity. 
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable) {
            // IElement is the end of the base table chain: unlike the other GetQueryTable_
            // helpers, no BaseTable is set here.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable table = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "IElementRevision" : "IElement"), "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                // Only the revision form gets RevisionKindField and DeletedRevisionStubField; the
                // entity type and super type are both IElementRevision.
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                // VersionField is "Version" in both modes.
                table.VersionField = "Version";
            }
            else {
                // The current IElement key column is "IElementID", unlike the "ID" used by the
                // ActivityResource, ProjectUser and User tables.
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.VersionField = "Version";
            }
            // These three settings apply in both modes: the hierarchy path column, and the marking
            // of this table as owner of user-defined element properties keyed by StereoTypeID.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }
        
        /// <summary>
        /// Helper method to create a query table for a calem crud entity. 
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable) {
            // Same layout as GetQueryTable_ActivityResource, for ProjectUserRevision or
            // PROJECTUSER; the uppercase entity name is what the User join branch tests for.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable table = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER"), "PROJECTUSER", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                table.TableIdentifierField = "ProjectUserRevisionID";
                // ProjectUserID is the entity key in revision mode and is the same column that the
                // ProjectUser join uses when its parent is a revision table.
                table.EntityIdentifierField = "ProjectUserID";
                table.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // As with ActivityResource, the IElement base table gets the alias plus "_IElement"
            // and inherits the revision mode.
            table.BaseTable = this.GetQueryTable_IElement((tableAlias + "_IElement"), getRevisionTable);
            return table;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateRemainingWorkingTimeUnitProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column REMAININGWORKINGTIMEUNIT, typed TimeUnit like the planned unit.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit), viewAttribute.Name, displayName, "REMAININGWORKINGTIMEUNIT");
            property.BuiltInPropertyName = "RemainingWorkingTimeUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Redundant property. 
        /// </summary>
        public override string SourceEntityFullName {
            get {
                // Same string as the EntityTypeId that GetQueryTable_ActivityResource sets for
                // current tables.
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
            }
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateRemainingWorkingTimeProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column REMAININGWORKINGTIME, typed long.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "REMAININGWORKINGTIME");
            property.BuiltInPropertyName = "RemainingWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Redundant property. 
        /// </summary>
        public override string SourceEntityTableName {
            get {
                // Same name as the entity name that GetQueryTable_ActivityResource passes in both
                // modes.
                return "ACTIVITYRESOURCE";
            }
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column PLANNEDWORKINGTIMEONFIRSTDAY, typed long.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONFIRSTDAY");
            property.BuiltInPropertyName = "PlannedWorkingTimeOnFirstDay";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        public override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.ViewData> CreateViewDatas(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow) {
            // Used both for the top level (from QueryViewData) and for rows under one parent row;
            // the result list is always new, never null.
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.ViewData> viewDatas = new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.ViewData>();
            System.Collections.Generic.IEnumerable<System.Collections.Hashtable> resultRows;
            // A null parent row selects the base query rows; a non-null one selects the rows of
            // the sub query named by queryKey that belong to that parent row.
            if ((parentViewDataResultRow == null)) {
                resultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else {
                resultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // With no rows available, the empty list is returned and no child sub queries are
            // visited.
            if ((resultRows == null)) {
                return viewDatas;
            }
            foreach (System.Collections.Hashtable resultRow in resultRows) {
                Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData viewData = new Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData();
                // The customized view type wins when present; the null-coalescing on object picks
                // viewType only when customizedViewType is null.
                viewData.QueryId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, ((object)(customizedViewType)??(viewType)));
                viewData.DataServiceKind = global::Ixtevo.RiaFramework.RiaViewData.DataServiceKind.TreeQueryService;
                // The entity id is built from the source table's key columns in this row together
                // with the query's ContextRevisionPoint.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // Each value is fetched by the alias registered under the built-in name. The
                // direct casts unbox, so the value must be a non-null boxed value of the matching
                // type; a null value throws here.
                viewData.PlannedWorkingTimeUnit = ((global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeUnit"]]));
                // Unboxing to long needs a boxed long; a boxed int or another numeric type throws
                // InvalidCastException.
                viewData.PlannedWorkingTime = ((long)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTime"]]));
                viewData.TotalPlannedWorkingTime = ((long)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["TotalPlannedWorkingTime"]]));
                viewData.RemainingWorkingTimeUnit = ((global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTimeUnit"]]));
                viewData.RemainingWorkingTime = ((long)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkingTime"]]));
                viewData.PlannedWorkingTimeOnFirstDay = ((long)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnFirstDay"]]));
                viewData.PlannedWorkingTimeOnLastDay = ((long)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnLastDay"]]));
                // The ids of the joined User and ProjectUser come from GetResultEntityId with the
                // built-in name and the entity name, not from a plain alias lookup.
                viewData.UserId = queryResult.GetResultEntityId(resultRow, "UserId", "USER");
                // Unlike the fields above, this read tolerates a missing value: the as-cast gives
                // null for null or non-bool values, and GetValueOrDefault turns that into false.
                viewData.ProjectUserIsActive = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectUserIsActive"]] as System.Nullable<bool>).GetValueOrDefault();
                viewData.ProjectUserId = queryResult.GetResultEntityId(resultRow, "ProjectUserId", "PROJECTUSER");
                // Additional column values are taken from the same row and kept alongside the
                // typed fields.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
                // Children are attached per row, after the fields, with this row as the parent
                // row, so each view data receives only its own working times.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                viewDatas.Add(viewData);
            }
            return viewDatas;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column PLANNEDWORKINGTIMEONLASTDAY, typed long.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONLASTDAY");
            property.BuiltInPropertyName = "PlannedWorkingTimeOnLastDay";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Returns a condition to filter the root entity of this query service. This additional
        /// filter may be used to omit unwanted root elements and all of its child extensions or
        /// child compositions from the current query. 
        /// </summary>
        protected override Ixtevo.RiaFramework.RiaFilter.ConditionBase CreateAdditionalQueryFilter(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters) {
            // A new factory is created for each call from the session; the filters argument is not
            // passed to it, and the condition is built from this service alone.
            global::Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.TimeRecordingConditionFactory conditionFactory = new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.TimeRecordingConditionFactory(session);
            return conditionFactory.CreateAdditionalQueryConditionForTreeGridService(this);
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        public override bool IsManualViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition) {
            // No composition of this view type is manual, so the manual sub query step in
            // QueryViewData has no composition of its own to run here.
            return false;
        }
        
        /// <summary>
        /// Returns true if the relationship between the query source entity and parentViewType can be
        /// followed using hierarchical identifier. This is faster if the column is indexed in the
        /// legacy database. 
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition) {
            // Relationships are never followed by hierarchical id here.
            return false;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateUserIdProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // The key column depends on the table mode: "UserID" on a revision table, "ID" on a
            // current one, the same columns that GetQueryTable_User marks as entity key.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty result = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, (attributeTable.IsRevisionTable ? "UserID" : "ID"));
            // Registered as "UserId", the same name that CreateViewDatas passes to
            // GetResultEntityId.
            result.BuiltInPropertyName = "UserId";
            result.IsBuiltInProperty = true;
            return result;
        }
        
        /// <summary>
        /// Helper method to create a query table for a calem crud entity. 
        /// </summary>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable) {
            // Same layout as the other entity tables, for UserRevision or USER, on an IElement
            // base.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable table = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable((getRevisionTable ? "UserRevision" : "USER"), "USER", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                table.TableIdentifierField = "UserRevisionID";
                table.EntityIdentifierField = "UserID";
                table.RevisionPointIdentifierField = "UserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            table.BaseTable = this.GetQueryTable_IElement((tableAlias + "_IElement"), getRevisionTable);
            return table;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectUserIsActiveProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Column ISACTIVE is typed bool; CreateViewDatas reads it back with a nullable cast,
            // so a null in the column becomes false.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISACTIVE");
            property.BuiltInPropertyName = "ProjectUserIsActive";
            property.IsBuiltInProperty = true;
            return property;
        }
        
        /// <summary>
        /// Query helper method for derived calem services. 
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectUserIdProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName) {
            // Like UserId: "ProjectUserID" on a revision table, "ID" on a current one, registered
            // under "ProjectUserId" for GetResultEntityId.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty result = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, (attributeTable.IsRevisionTable ? "ProjectUserID" : "ID"));
            result.BuiltInPropertyName = "ProjectUserId";
            result.IsBuiltInProperty = true;
            return result;
        }
    }
}
    #pragma warning restore 1591
