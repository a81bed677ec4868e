/*
 * Describes activity-resource rows as tree queries and turns their SQL result rows into
 * ResourceActivityCalculationViewData objects for a tree grid. GetSourceTable supplies the
 * ACTIVITYRESOURCE table, and CreateQueryJoinForViewTypePath can join it through its IElement base
 * to the Activity table. CreateProperty maps each view attribute name to a built-in column
 * property, and the BuiltInPropertyName set there is the key that CreateViewDatas later uses to
 * find the matching result column. QueryViewData runs the base query before its sub-queries, then
 * builds the view data; compositions with the role ActivityResourceWorkingTimes are filled from
 * sub-query results. LoadSubTree walks those children recursively with a decreasing depth, and
 * SetQueryContextForViewTypeComposition ties this query to three kinds of parent query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid query service whose source entity is the activity-resource row, with one child
    /// composition role, ActivityResourceWorkingTimes.
    /// </summary>
    public class ResourceActivityCalculationViewTreeGridService : TreeGridServiceBase
    {
        
        /// <summary>
        /// Each Create...Property helper follows one pattern: it binds a fixed database column on
        /// the attribute table under the view attribute's name and marks it built-in. The
        /// BuiltInPropertyName string must match the key read in CreateViewDatas, or that lookup
        /// fails.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME");
            treeQueryProperty.BuiltInPropertyName = "PlannedWorkingTime";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreateTotalPlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "TOTALPLANNEDWORKINGTIME");
            treeQueryProperty.BuiltInPropertyName = "TotalPlannedWorkingTime";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONFIRSTDAY");
            treeQueryProperty.BuiltInPropertyName = "PlannedWorkingTimeOnFirstDay";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONLASTDAY");
            treeQueryProperty.BuiltInPropertyName = "PlannedWorkingTimeOnLastDay";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        /// <summary>
        /// Boolean columns; when CreateViewDatas reads them, a missing or non-boolean value becomes
        /// false instead of throwing.
        /// </summary>
        private TreeQueryProperty CreateActivityIsStartedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Boolean), viewAttribute.Name, displayName, "ISSTARTED");
            treeQueryProperty.BuiltInPropertyName = "ActivityIsStarted";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreateActivityIsFinishedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Boolean), viewAttribute.Name, displayName, "ISFINISHED");
            treeQueryProperty.BuiltInPropertyName = "ActivityIsFinished";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        /// <summary>
        /// DateTime columns; when CreateViewDatas reads them, a missing value becomes
        /// default(DateTime), not null.
        /// </summary>
        private TreeQueryProperty CreateActivityStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE");
            treeQueryProperty.BuiltInPropertyName = "ActivityStartDate";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreateActivityEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE");
            treeQueryProperty.BuiltInPropertyName = "ActivityEndDate";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        private TreeQueryProperty CreateActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        { 
            // On a revision table the activity's entity id sits in "ActivityID", because "ID" is
            // not the entity key there; on the live table it is "ID".
            var treeQueryProperty=new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ActivityID":"ID");
            treeQueryProperty.BuiltInPropertyName = "ActivityId";
            treeQueryProperty.IsBuiltInProperty = true;
            return treeQueryProperty;
        }
        
	    /// <summary>
	    /// The view data type this service produces, matching the objects built in CreateViewDatas.
	    /// </summary>
	    public override Type ViewDataType { get { return typeof(ActivityViewDatas.ResourceActivityCalculationViewData); } } 
        
        
        /// <summary>
        /// Always the activity-resource table, live or revision as requested, with its IElement
        /// base table attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        { 
            return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }
        
        public override String SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource"; } }

        public override String SourceEntityTableName { get { return "ACTIVITYRESOURCE"; } }
        
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, String viewTypeNavigationPath)
        {            
            // A join is possible only when the parent table has an IElement base table, because
            // the link runs through IElement.OwnerID.
            if(parentTable.BaseTableByEntityName("IElement") != null)
            {
                // Only the "Activity" navigation to the Activity entity is handled. Any other
                // path, or a parent without an IElement base, falls through and returns null.
                if(viewTypePath.NavigationProperty == "Activity" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    // Joins the parent's IElement.OwnerID to IElement.IElementID of a new Activity
                    // table. The Activity table reuses the parent's revision flag, so both sides
                    // are live tables or both are revision tables.
                    return new TreeQueryJoin(viewTypeNavigationPath, 
                                             parentTable, "IElement","OwnerID", 
                                             GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable), "IElement", "IElementID")
                    { IsBuiltIn = true };                    
                }
            }

            return null;
        }
        

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; without one, the raw
            // attribute name is shown.
            String displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "PlannedWorkingTime"){
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TotalPlannedWorkingTime"){
                return CreateTotalPlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "PlannedWorkingTimeOnFirstDay"){
                return CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "PlannedWorkingTimeOnLastDay"){
                return CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
            }
            // The attribute names for Activity fields contain a space, for example "Activity
            // IsStarted", while the built-in names have none, for example "ActivityIsStarted".
            // Both spellings must be kept as they are.
            if (viewAttribute.Name == "Activity IsStarted"){
                return CreateActivityIsStartedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Activity IsFinished"){
                return CreateActivityIsFinishedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Activity StartDate"){
                return CreateActivityStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Activity EndDate"){
                return CreateActivityEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Activity Id"){
                return CreateActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            
            // Any attribute name not listed above is rejected with a plain Exception instead of
            // yielding a null property.
            throw new Exception("Invalid property name");
        } 
        /// <summary>
        /// Builds one view data per result row: the base rows when there is no parent row, or else
        /// the sub-query rows that belong to that parent row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataResultRows;
            if(parentViewDataResultRow == null)
                viewDataResultRows = GetBaseQueryResultRows(queryResult);
            else
                viewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            
            // No rows yields an empty list, not null.
            if(viewDataResultRows == null)
                return viewDatas;

            foreach(Hashtable viewDataSqlResultRow in viewDataResultRows)
            {
                // The cast to object lets the conditional pick between two different types. The
                // query id comes from the customized view type when there is one, otherwise from
                // the view type. The entity id is built from the row at the query's context
                // revision point.
                var viewData = new ResourceActivityCalculationViewData()
                {
                     QueryId = EntityService.GetEntityId(session, (object)customizedViewType!=null? customizedViewType : viewType)
                     , DataServiceKind = DataServiceKind.TreeQueryService
                     , EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint)
                     ,
                };
                
                // These four Int64 values are unboxed directly, so the column must hold a non-null
                // Int64; DBNull or another numeric type would throw InvalidCastException.
                viewData.PlannedWorkingTime = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTime"]];
                viewData.TotalPlannedWorkingTime = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TotalPlannedWorkingTime"]];
                viewData.PlannedWorkingTimeOnFirstDay = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnFirstDay"]];
                viewData.PlannedWorkingTimeOnLastDay = (Int64)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkingTimeOnLastDay"]];
                // The "as" conversions fall back to false or default(DateTime) when the column
                // holds DBNull or null.
                viewData.ActivityIsStarted = viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityIsStarted"]] as Boolean? ?? default(Boolean);
                viewData.ActivityIsFinished = viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityIsFinished"]] as Boolean? ?? default(Boolean);
                viewData.ActivityStartDate = viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityStartDate"]] as DateTime? ?? default(DateTime);
                viewData.ActivityEndDate = viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityEndDate"]] as DateTime? ?? default(DateTime);
                // The activity id is resolved through the result helper, keyed by the built-in
                // "ActivityId" alias and the "ACTIVITY" entity name, rather than read as a raw
                // cell.
                viewData.ActivityId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ActivityId", "ACTIVITY");
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

                // Child collections are filled from this same row, so the sub-query results must
                // already be present in queryResult.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                // Starts each row with an empty extension-row collection; LoadSubTree later hands
                // its items to the view-type extensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>();
                                
                viewDatas.Add(viewData);
                    
            }
            return viewDatas;
        }
        
        
        /// <summary>
        /// Fills the child collections of one row. Only tree-query child view types are handled,
        /// and only the ActivityResourceWorkingTimes role; other roles are left untouched.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ResourceActivityCalculationViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
               if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
               {
                    CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    String subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);                    

                    if(viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes")
                    { 
                        // The sub-query result is found by the composition's query key. When it is
                        // absent, the row's working-times collection is not assigned.
                        var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        if(subQueryResult != null)
                        {
                            // The child service is cast to the working-time service type, so a
                            // different service registered for that child view type would throw
                            // here. The parent row is passed on so the child selects only its own
                            // rows.
                            var viewDatas = ((ActivityResourceWorkingTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
		                    viewData.ActivityResourceWorkingTimes = new ViewDataCollection<ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData>(viewDatas.Cast<ActivityViewDatas.ActivityResourceWorkingTimeRecordingViewData>().ToList());
		                }
                    }
               }
            }
        }
        
        /// <summary>
        /// The order matters: the base query must run before the sub-queries and the manual
        /// composition sub-queries that depend on it. The view data is built last, with a null
        /// parent row so that only top-level rows are returned.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);

            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ResourceActivityCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                
            }
            
            // Replaces the extension-row collection with a new empty one and flags the lazy
            // children as loaded.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>();
            viewData.AreLazyChildrenLoaded = true;
        }
 

        /// <summary>
        /// Loads children recursively. Without a request, loading goes as deep as depth allows;
        /// with a request, only the children the request names are loaded.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var resourceActivityCalculationViewData = viewData as ResourceActivityCalculationViewData;
            // Only this service's view data type is accepted, because the child collections are
            // read from its typed properties.
            if (resourceActivityCalculationViewData == null)
	            throw new ArgumentException("view data must be of type ResourceActivityCalculationViewData", "viewData");        		            
            
            if(subTreeRequest == null)
            {
                // With no request, depth 0 stops at once. For example, a call with depth 2 reaches
                // the working-time children with 1, and their children are called with 0.
                if(depth == 0)
                    return;
                
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceActivityCalculationViewData, subTreeRequest, depth, filters);
            }
	        else
	        {
                // DontRefresh returns early, so neither the children nor the extension rows are
                // visited.
                if(subTreeRequest.DontRefresh == true)
                    return;
                
	            if(subTreeRequest.AreLazyChildrenLoaded)
	            {
	                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceActivityCalculationViewData, subTreeRequest, depth, filters);
	            }
	        }

            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;
                    // Children exist only for the ActivityResourceWorkingTimes role, and only once
                    // CreateViewDatas has filled that collection.
                    if(viewTypeComposition.ChildRoleName == "ActivityResourceWorkingTimes" && resourceActivityCalculationViewData.ActivityResourceWorkingTimes != null)
                    {
                        childViewDatas = resourceActivityCalculationViewData.ActivityResourceWorkingTimes.Items;
                    }
                    
                    if(childViewDatas != null)
                    {
	                    SubTreeRequest childSubTreeRequest;
	                    foreach (var childViewData in childViewDatas)
	                    {
	                        // Without a request every child is loaded. With one, a child is loaded
	                        // only if the request holds a sub-request for that child's ViewDataId;
	                        // children without one are skipped.
	                        if(subTreeRequest == null)
	                        {
	                            childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
	                        }
	                        else if(subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
	                        {
	                            childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);                            
	                        }
	                    }
	                }
                }
            }
            
            // Extension rows get the same request and the reduced depth as the composition
            // children.
            if(resourceActivityCalculationViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, resourceActivityCalculationViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }
    
        /// <summary>
        /// Links this query to its parent query for three kinds of parent: a project user, a
        /// resource request or a project group. Each case requires both the parent's source entity
        /// name and the parent view type's full name to match; otherwise nothing is set.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {     
               
            if(parentQuery.SourceTable.EntityName == "PROJECTUSER" 
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData" )
            {
                
                // The parent's source table and its entity identifier alias and field are recorded
                // as the context identifier for this child query.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                
                // Adds a hidden long column named after the parent entity on this query's source
                // table and makes it the context property that ties each row to its parent row.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTUSER"){IsHidden =true};
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }                
                
            // Same linking as above, but for a resource-request parent and the "RESOURCEREQUEST"
            // column.
            if(parentQuery.SourceTable.EntityName == "RESOURCEREQUEST" 
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceRequestWorkloadCalculationViewData" )
            {
                
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "RESOURCEREQUEST"){IsHidden =true};
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }                
                
            // Same linking as above, but for a project-group parent and the "PROJECTGROUP" column.
            if(parentQuery.SourceTable.EntityName == "PROJECTGROUP" 
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupWorkloadCalculationViewData" )
            {
                
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTGROUP"){IsHidden =true};
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }                
                            
        }
        
        /// <summary>
        /// Reports every composition as not lazily loaded, whatever the parent.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }                

        /// <summary>
        /// Reports every composition as not manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {            
            return false;
        }                

        /// <summary>
        /// Reports that no composition relationship is resolved through the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }                
        
        /// <summary>
        /// Always returns null, whatever the context entity, revision point or filter.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #region TreeQueryTable IElement

        /// <summary>
        /// The live and revision variants share the logical name ACTIVITYRESOURCE but differ in
        /// physical table and key fields. The base table alias gets a suffix, so an alias "AR"
        /// gives "AR_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable((getRevisionTable ? "ActivityResourceRevision" : "ACTIVITYRESOURCE"), "ACTIVITYRESOURCE", tableAlias, getRevisionTable);
            
            if(getRevisionTable)
            {
                // A revision table keeps one row per revision, so its row key, entity key and
                // revision-point key are separate fields.
                treeQueryTable.TableIdentifierField = "ActivityResourceRevisionID";
                treeQueryTable.EntityIdentifierField = "ActivityResourceID";
                treeQueryTable.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                
            }
            else
            {
                // In the live table the row key and the entity key are the same "ID" field.
                treeQueryTable.TableIdentifierField = "ID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                
            }
            
            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias+"_IElement", getRevisionTable);
            
            return treeQueryTable;
        }

        /// <summary>
        /// Builds the IElement base table that the ActivityResource and Activity tables share. Only
        /// the revision variant adds revision kind and deleted-stub fields; both variants carry a
        /// version field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable((getRevisionTable ? "IElementRevision" : "IElement"), "IElement", tableAlias, getRevisionTable);
            
            if(getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IElementID";
                treeQueryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                treeQueryTable.RevisionKindField = "RevisionKind";
                treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.VersionField = "Version";
                
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                
                treeQueryTable.VersionField = "Version";
                
            }
            
            // Both variants expose the hierarchical owner path and act as owners of user-defined
            // properties, identified by their stereotype id.
            treeQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            
            treeQueryTable.IsElementUserdefinedPropertiesOwner = true;
            treeQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
                                  
            return treeQueryTable;
        }

        #endregion
        #region TreeQueryTable Activity

        /// <summary>
        /// Builds the Activity table used as the join target in CreateQueryJoinForViewTypePath,
        /// following the same live and revision pattern with an IElement base whose alias gets the
        /// "_IElement" suffix.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable((getRevisionTable ? "ActivityRevision" : "ACTIVITY"), "ACTIVITY", tableAlias, getRevisionTable);
            
            if(getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "ActivityRevisionID";
                treeQueryTable.EntityIdentifierField = "ActivityID";
                treeQueryTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                
            }
            else
            {
                treeQueryTable.TableIdentifierField = "ID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                
            }
            
            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias+"_IElement", getRevisionTable);
            
            return treeQueryTable;
        }

        #endregion
        
        
    }
}
