/*
 * Serves a tree-grid view whose root rows come from the ACTIVITY table, read through an IElement
 * base table, in current or revision form. QueryTreeGrid takes a CustomizedViewType as its context
 * and builds a TreeQuery. It narrows the query context to the view's context element and hands off
 * to QueryViewData. QueryViewData runs the SQL base query, then the sub queries, then the
 * manual-composition hook. It turns the rows into ActivityProductWithContextViewData objects,
 * whose Activity child is built by ActivityTreeViewTreeGridService from the "Activity"
 * composition's sub query. LoadSubTree later walks the same compositions, passing that Activity
 * child to its own service with the depth reduced by one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices {

/// <summary>
/// Provides query services and view data customization for ViewType ActivityProductWithContextViewType.
/// </summary>
public class ActivityProductWithContextViewTreeGridService : TreeGridServiceBase
{

    /// <summary>
    /// The runtime type of every object CreateViewDatas creates; LoadSubTree rejects view data of
    /// any other type.
    /// </summary>
    public override Type ViewDataType 
    {
        get { return typeof(ActivityProductWithContextViewData); }
    }

    /// <summary>
    /// Delegates to GetQueryTable_Activity, so the source table carries an IElement base table
    /// named after the alias plus "_IElement".
    /// </summary>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
        return GetQueryTable_Activity(aliasName, getRevisionTable);
    }

    /// <summary>
    /// Matches the EntityTypeId set in the non-revision branch of GetQueryTable_Activity.
    /// </summary>
    public override string SourceEntityFullName 
    {
        get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
    }

    /// <summary>
    /// Matches the logical table name passed to the TreeQueryTable constructor in
    /// GetQueryTable_Activity.
    /// </summary>
    public override string SourceEntityTableName 
    {
        get { return "ACTIVITY"; }
    }

    #region query joins and properties

    /// <summary>
    /// No view type path gets a join from this service; every caller receives null.
    /// </summary>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, 
                                                                 ViewTypePath viewTypePath, 
                                                                 CustomizedViewTypePath customizedViewTypePath, 
                                                                 string viewTypeNavigationPath)
    {
        return null;
    }

/// <summary>
/// Accepts only the attribute named "StereoTypeHierarchy" and throws for any other name, so a view
/// type carrying further attributes cannot be served here.
/// </summary>
public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
{
    // A customization's DisplayName wins; with no customization the attribute's own name is shown,
    // e.g. "StereoTypeHierarchy".
    string displayName = (customizedViewAttribute != null ? 
                       customizedViewAttribute.DisplayName : 
                       viewAttribute.Name);

    if (viewAttribute.Name == "StereoTypeHierarchy") {
    
        return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);

    } else {

        throw new Exception("Invalid property name");
    }
}

/// <summary>
/// Builds one view data per result row in two passes: the first fills identity, columns, values and
/// child compositions per row; the second adds settings and the stereotype hierarchy once all rows
/// exist. A null parent row selects the top-level base query rows; otherwise only the sub query
/// rows under that parent are used.
/// </summary>
public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, 
                                                              CustomizedViewType customizedViewType, string queryKey, 
                                                              TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
{
    List<ViewData> viewDatas = new List<ViewData>();

    IEnumerable<Hashtable> queryResultRows;

    if (parentViewDataResultRow == null) {
    
        queryResultRows = GetBaseQueryResultRows(queryResult);
    
    } else {
    
        queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, 
                                                          parentViewDataResultRow);
    }

    // With no rows the caller gets an empty list rather than null.
    if (queryResultRows == null) {
        return viewDatas;
    }

    foreach (Hashtable queryResultRow in queryResultRows) {
        ActivityProductWithContextViewData viewData = new ActivityProductWithContextViewData();
        
// The query id refers to the customized view type when one exists, else to the plain view type,
// because ?? takes its left operand whenever it is not null.
viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);

// Without a customization the view data is unnamed (empty string), not null.
viewData.Name = (customizedViewType != null ? customizedViewType.Name : 
                                                            string.Empty);


// Each row gets its own collection, filled from the columns that GetTreeGridColumns reads off the
// tree query.
viewData.GridColumns = 
        new ViewDataCollection<GridColumnViewData>(
            GetTreeGridColumns(queryResult.TreeQuery));

        viewData.DataServiceKind = DataServiceKind.TreeQueryService;

        // The entity id is derived from the source table's identifier fields in this row together
        // with the query's context revision point, so the same row read at another revision point
        // can yield a different id.
        viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(
        session, queryResultRow, 
        queryResult.TreeQuery.ContextRevisionPoint);

        // Retrieve the column values for the additional ones.
        viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);


        // Build the view datas from the view type compositions. 
        // These may extend the view data with additional servicing ones,
        // or be service relevant parts for e. g. master-detail or parent-child-views. 
        CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType,
                                                    queryResult, viewData, 
                                                    queryResultRow);

        viewDatas.Add(viewData);
    }

    // Settings are computed once per row from the same customized view type and that row's own
    // grid columns.
    foreach (ActivityProductWithContextViewData viewData in viewDatas) {

        viewData.Settings = GetSettings(session, 
                                            customizedViewType, 
                        viewData.GridColumns.Items);

            // Load the stereo type data, if there is a customized view type.
            if (customizedViewType != null) {

            	// Without a customized view type StereoTypeHierarchy is not assigned and keeps
            	// whatever the view data class starts with.
            	viewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(customizedViewType.StereoType, session);
        }
    }
    return viewDatas;
}

/// <summary>
/// For each child composition whose child is a tree query view type, resolves the customized child
/// view and the sub query key. For the "Activity" role it asks the child service to build view data
/// from that sub query. The parent's result row is passed on so the child service can pick only the
/// sub query rows belonging to this parent.
/// </summary>
private void CreateChildViewDatasForViewCompositions(RiaSession session,
                                                     ViewType viewType, 
                                                     CustomizedViewType customizedViewType,
                                                     TreeQuerySqlResult queryResult, 
                                                     ActivityProductWithContextViewData viewData,
                                                     Hashtable viewDataSqlResultRow)
{
    foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {

          ViewType childViewType = viewTypeComposition.ChildViewType;

          // Only the composition to an ActivityTreeViewType 
          // relevant for the servicing TreeQueryView results in view data.
          if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {

              CustomizedViewType customizedChildViewType 
                  = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, 
                                                              viewTypeComposition);

              // Implicite composition via reference properties are relevant if they build up 
              // the hierarchical structure of the view. 
              // Sub queries are defined along the hierarchical structure, so every
              // child only needs to ask it's sub query (defined by ViewTypeCompositions) result
              // to find the correct view data node to add it to.
              
            string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
          
            // Compositions with any other role name produce no child view data here.
            if (viewTypeComposition.ChildRoleName == "Activity") {

                  TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
                  // A missing sub query result leaves Activity unset.
                  if (subQueryResult != null) {

                      // The service registered for the child view type must be an
                      // ActivityTreeViewTreeGridService; any other type makes this cast throw
                      // InvalidCastException.
                      List<ViewData> childViewDatas = 
                                    ((ActivityTreeViewTreeGridService)GetTreeGridQueryService(
                                           session, viewTypeComposition.ChildViewType))
                                    .InternalCreateViewDatas(session, childViewType,
                                                             customizedChildViewType, 
                                                             queryKey, subQueryResult, 
                                                             viewDataSqlResultRow);

                      // Only the first child is kept; when the parent row has no matching sub
                      // query rows FirstOrDefault yields null and Activity becomes null.
                      viewData.Activity = childViewDatas.Cast<ActivityTreeViewData>().ToList().Cast<ActivityTreeViewData>().FirstOrDefault();
                  }
              } 
          }
    }
}

#endregion

/// <summary>
/// The order is required: sub queries and manual compositions read the base query's result, and
/// CreateViewDatas reads everything the service has accumulated in Result.
/// </summary>
public override IEnumerable<ViewData> QueryViewData(RiaSession session, 
                                                        TreeQuery query, 
                                                        TreeQueryContext queryContext, 
                                                        ViewType viewType, 
                                                        CustomizedViewType customizedViewType)
{
    TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);

    // First execute the base query with all JOINS from the reference properties 
    // (relevant for filters and ORDER BYs) and all the WHERE- and ORDER BY- Clauses
    treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

    // Then execute the sub queries from the view type compositions. 
    // These may extend the result with additional servicing ones,
    // or be service relevant results for e. g. master-detail or parent-child-views. 
    treeQuerySqlService.ExecuteSqlSubQueries();

    // execute and create the view compositions that are only relevant for
    // hierarchical relationships.
    ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, 
                                                        queryContext, 
                                                        viewType, customizedViewType);

    // Passing a null parent row makes CreateViewDatas use the base query rows, i.e. the top-level
    // rows.
    return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
}


#region Lazy loading of child elements

/// <summary>
/// The loop over compositions does no work, so the only effect is marking the view data's lazy
/// children as loaded.
/// </summary>
public void LoadViewDataForLazyChildCollections(RiaSession session,
                                                CustomizedViewType customizedViewType,
                                                ViewType viewType,
                                                ActivityProductWithContextViewData viewData,
                                                SubTreeRequest subTreeRequest,
                                                int queryDepth, IEnumerable<Filter> filters)
{
    foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {

    }

    viewData.AreLazyChildrenLoaded = true;
}

/// <summary>
/// Recursively loads children along the view's compositions, guided either by a depth count (no
/// request) or by a tree of SubTreeRequests keyed by child ViewDataId. Each recursive call passes
/// depth minus one.
/// </summary>
public override void LoadSubTree(RiaSession session,
                                 CustomizedViewType customizedViewType, ViewType viewType, 
                                 ViewData viewData, SubTreeRequest subTreeRequest,
                                 int depth, IEnumerable<Filter> filters)
{
    ActivityProductWithContextViewData typedViewData = viewData as ActivityProductWithContextViewData;
    // The as-cast yields null for any other view data type, turning a wrong type into an
    // ArgumentException instead of a later null dereference.
    if (typedViewData == null) {
        throw new ArgumentException("view data must be of type ActivityProductWithContextViewData", "viewData");
    }

    // Load the lazy children?
    if (subTreeRequest == null) {
        // Depth bounds recursion when no request is given: starting at 2, children load with 1,
        // grandchildren with 0, and those return here.
        if (depth == 0) {

            // do not load subtree for sub tree requests with 0 depth or subtree loads without lazy chilren - 
            // take any query without subtrees.
            return;
        }
        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, 
                                                typedViewData, subTreeRequest, depth, filters);

    } else {

        // request only "Want" (are not required yet visual wanted), 
        // return without executing (and reloading!) the query.
        if (subTreeRequest.DontRefresh) {
            // Returning here also skips the child loop, so no descendant of this node is loaded
            // either.
            return;
        }

        // lazy children requested? ok, query if the current view data does not contain them yet.
        if (subTreeRequest.AreLazyChildrenLoaded) {
            // Only an explicit request for lazy children triggers the lazy load on this branch.
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, 
                                                typedViewData, subTreeRequest, depth, filters);
        }
    }

    // All query results for a subtree load are created ...
    // ... and call the sub queries to fill their children collections.
    foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {
        
        ViewType childViewType = viewTypeComposition.ChildViewType;

        // Only the composition to an ActivityTreeViewType 
        // relevant for the servicing TreeQueryView results in view data.
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {

            // The customized child view is resolved before the role check, so it is computed even
            // for compositions that end up yielding no children.
            CustomizedViewType customizedChildViewType 
                = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, 
                                                            viewTypeComposition);

            // Implicite composition via reference properties are relevant if they build up 
            // the hierarchical structure of the view. 
            // Sub queries are defined along the hierarchical structure, so every
            // child only needs to ask it's sub query (defined by ViewTypeCompositions) result
            // to find the correct view data node to add it to.
            TreeGridServiceBase childTreeGridQueryService
                = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

            IEnumerable<ViewData> childViewDatas = null;
            
            // As in CreateChildViewDatasForViewCompositions, only the "Activity" role has children
            // here: the single Activity view data, if it was set.
            if (viewTypeComposition.ChildRoleName == "Activity") {

                if (typedViewData.Activity != null) {

                    childViewDatas = new List<ViewData>
                        {
                            typedViewData.Activity
                        };
                }
            }
            if (childViewDatas != null) {

                foreach (ViewData childViewData in childViewDatas) {
                    SubTreeRequest childSubTreeRequest;                    
                    // Without a request every child is descended into, with null passed on so the
                    // depth rule decides where recursion stops.
                    if (subTreeRequest == null) {
                        childTreeGridQueryService
                            .LoadSubTree(session, customizedChildViewType, childViewType,
                                         childViewData,
                                         null, depth-1, filters);

                    } else {
                        // With a request, a child is loaded only if the request holds a sub
                        // request for that child's ViewDataId; children without one are skipped.
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId,
                                                                   out childSubTreeRequest)) {
                            childTreeGridQueryService
                                .LoadSubTree(session, customizedChildViewType, childViewType,
                                         childViewData, 
                                         childSubTreeRequest, depth-1, filters);
                        }                        
                    }
                }
            }
        }
    }
}

#endregion

/// <summary>
/// Adds nothing to a child query's context for any composition.
/// </summary>
public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
                                                             TreeQuery thisQuery,
                                                             ViewTypeComposition viewTypeComposition)
{

}


/// <summary>
/// Reports every composition as not lazily loaded.
/// </summary>
public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, 
                                                       ViewType parentViewType,
                                                       ViewTypeComposition viewTypeComposition)
{
    return false;
}

/// <summary>
/// Reports every composition as not manual.
/// </summary>
public override bool IsManualViewTypeComposition(TreeQuery parentQuery, 
                                                    ViewType parentViewType,
                                                    ViewTypeComposition viewTypeComposition)
{
    return false;
}

/// <summary>
/// Reports every composition as not related through a hierarchical id.
/// </summary>
public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
                                                             ViewTypeComposition viewTypeComposition)
{
    return false;
}

/// <summary>
/// Entry point for a whole grid: the context entity must be a CustomizedViewType with a context
/// element. It returns the first view data produced, or null if the query yields none.
/// </summary>
public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, 
                                          long revisionPointId, ViewData contextViewData, 
                                          IEnumerable<Filter> filter)
{
    if (contextEntity == null) {
        throw new ArgumentNullException("contextEntity");
    }

    ViewType viewType;

    // The as-cast makes a non-null entity of any other type reach the ArgumentException below
    // rather than an InvalidCastException.
    CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;

    if (customizedViewType == null) {
        throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
    }

    viewType = customizedViewType.GetViewType(session);

    // The revision point is resolved from its id before the query is built, because CreateQuery
    // takes it as an argument.
    RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);

    TreeQuery query = CreateQuery(session, viewType, customizedViewType,
                                      GetQueryKey(viewType), true, revisionPoint, 0, filter);

    // Checked after the query is built, so a missing context element only fails once the query
    // exists.
    IElement contextElement = customizedViewType.ContextElement;

    if (contextElement == null) {
        // The message carries a resource key between "_MESSAGE_|" and "|", followed by the
        // customized view's name.
        throw new Exception("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|" + customizedViewType.Name);
    }

    // The query context carries only the context element's id as its element identifier.
    List<string> elementIdentifiers = new List<string>{contextElement.Id.ToString()};

    TreeQueryContext queryContext = new TreeQueryContext();
    queryContext.ElementIdentifiers = elementIdentifiers;
    // Copies this service's IgnoreWhereCondition setting into the context used by the base query.
    queryContext.IgnoreWhereCondition = this.IgnoreWhereCondition;
    return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
}


/// <summary>
/// Builds the ACTIVITY query table in one of two shapes: the revision table with its revision and
/// entity id fields, or the current table keyed by ID. The alias is reused for the IElement base
/// table with "_IElement" appended, e.g. "a" gives "a_IElement".
/// </summary>
public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
{
    TreeQueryTable newQueryTable 
        = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", 
                             "ACTIVITY", tableAlias, getRevisionTable);

    if (getRevisionTable) {
        // In the revision shape the row id, the entity id and the revision point id are three
        // different columns.
        newQueryTable.TableIdentifierField           = "ActivityRevisionID";
        newQueryTable.EntityIdentifierField          = "ActivityID";
        newQueryTable.RevisionPointIdentifierField   = "ActivityRevisionPointID";
        newQueryTable.EntityTypeId                   = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
        newQueryTable.EntitySuperTypeId              = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

    } else { 

        newQueryTable.TableIdentifierField           = "ID";
        // In the current shape the row id and the entity id are the same column, ID.
        newQueryTable.EntityIdentifierField          = newQueryTable.TableIdentifierField;
        newQueryTable.EntityTypeId                   = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        newQueryTable.EntitySuperTypeId              = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
    }

    newQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

    return newQueryTable;
}

/// <summary>
/// Builds the IElement base table in revision or current shape; the hierarchy, user-defined
/// property and stereotype fields are set the same way in both.
/// </summary>
public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
{
    TreeQueryTable newQueryTable 
        = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", 
                             "IElement", tableAlias, getRevisionTable);

    if (getRevisionTable) {
        newQueryTable.TableIdentifierField           = "IElementRevisionID";
        newQueryTable.EntityIdentifierField          = "IElementID";
        newQueryTable.RevisionPointIdentifierField   = "IElementRevisionPointID";
        // Only the revision shape names columns for the revision kind and for deleted-revision
        // stubs.
        newQueryTable.RevisionKindField              = "RevisionKind";
        newQueryTable.DeletedRevisionStubField       = "DeletedRevisionStub";
        newQueryTable.EntityTypeId                   = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        newQueryTable.EntitySuperTypeId              = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

        newQueryTable.VersionField                   = "Version";

    } else { 

        newQueryTable.TableIdentifierField           = "IElementID";
        // As for ACTIVITY, the current shape uses one column, IElementID, for both the row and the
        // entity id.
        newQueryTable.EntityIdentifierField          = newQueryTable.TableIdentifierField;
        newQueryTable.EntityTypeId                   = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        newQueryTable.EntitySuperTypeId              = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        newQueryTable.VersionField                   = "Version";
    }

    // Set after the branch, so both shapes share the HierarchicalOwnerId path field and
    // StereoTypeID as the stereotype field for user-defined properties.
    newQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
    newQueryTable.IsElementUserdefinedPropertiesOwner = true;
    newQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

    return newQueryTable;
}

#region Stereotype helpers


    /// <summary>
    /// Creates a string-typed custom property flagged as built-in under the name
    /// "StereoTypeHierarchy", so it is tied to that name rather than to a mapped table column.
    /// </summary>
    private TreeQueryProperty  CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, 
                                                                         ViewAttribute viewAttribute,
                                                                         string displayName)
    {
        TreeQueryCustomProperty newProperty = 
            new TreeQueryCustomProperty(attributeTable, typeof(string),
                                        viewAttribute.Name, 
                                        displayName); 

        newProperty.BuiltInPropertyName = "StereoTypeHierarchy";
        newProperty.IsBuiltInProperty = true;
        return newProperty;
    }

#endregion

    /// <summary>
    /// QueryViewData calls this after the sub queries; here it executes nothing, so no manual
    /// composition adds results.
    /// </summary>
    public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, 
                                                                   TreeQuery query, TreeQueryContext queryContext, 
                                                                   ViewType viewType, CustomizedViewType customizedViewType)
    {
    }


}

}
