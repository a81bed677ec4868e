/*
 * Builds the requirements hierarchy activity tree grid from the IPackage table, which has IElement
 * as its base table, or from their revision tables when a revision table is requested.
 * QueryTreeGrid turns a customized view type into a query bound to one context element, and
 * QueryViewData runs the base SQL query and then the sub queries. CreateViewDatas then makes one
 * activity view data per result row. Each row gets its Package child from the package tree grid
 * service, plus project working time, settings and unit values. LoadSubTree later walks the same
 * Package child with a depth that shrinks by one at each level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  /// <summary>
  /// Tree grid service whose rows are packages; its only child composition handled in both
  /// CreateViewDatas and LoadSubTree is the one with the role name Package.
  /// </summary>
  public class RequirementsHierarchyActivityViewTreeGridService : TreeGridServiceBase
  {
    #region TreeGridServiceBase Implementation

    /// <summary>
    /// The view data type for this tree grid service
    /// </summary>
    public override Type ViewDataType
    {
      get
      {
        // Each object CreateViewDatas returns is of this type, and the casts in CreateViewDatas
        // and LoadSubTree depend on it.
        return typeof( RequirementsHierarchyActivityViewData );
      }
    }

    /// <summary>
    /// Gets the source table for this tree query.
    /// </summary>
    public override TreeQueryTable GetSourceTable( string aliasName, Boolean getRevisionTable )
    {
      // The source table is always the IPackage table tree, so the revision flag only chooses
      // between the live and revision table names.
      return GetQueryTable_IPackage( aliasName, getRevisionTable );
    }

    public override string SourceEntityFullName
    {
      get
      {
        // Matches the EntityTypeId that GetQueryTable_IPackage sets on the non-revision table.
        return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
      }
    }

    public override string SourceEntityTableName
    {
      get
      {
        return "IPackage";
      }
    }

    /// <summary>
    /// Creates the query join for the given view type path.
    /// </summary>
    /// <param name="treeQuery">The tree query.</param>
    /// <param name="parentTable">The parent table.</param>
    /// <param name="viewTypePath">The view type path.</param>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath( TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath )
    {
      // No join is built for any view type path here; callers always receive null.
      return null;
    }

    public override TreeQueryProperty CreateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute )
    {
      // A customized attribute's display name wins, so a customized DisplayName "Hours" beats
      // viewAttribute.Name "DefaultWorkingTimePerDay" as the column caption.
      var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
      // The four accepted names are the same strings used as BuiltInPropertyName by the
      // Create...Property helpers below.
      if ( viewAttribute.Name == "DefaultWorkingTimePerDay" )
        return CreateDefaultWorkingTimePerDayProperty( attributeTable, viewAttribute, displayName );
      if ( viewAttribute.Name == "StereoTypeHierarchy" )
        return CreateStereoTypeHierarchyProperty( attributeTable, viewAttribute, displayName );
      if ( viewAttribute.Name == "WorkloadUnit" )
        return CreateWorkloadUnitProperty( attributeTable, viewAttribute, displayName );
      if ( viewAttribute.Name == "TimeUnit" )
        return CreateTimeUnitProperty( attributeTable, viewAttribute, displayName );
      // Any attribute name other than the four above, for example "Name", ends the property
      // creation with an exception.
      throw new Exception( "Invalid property name" );
    }


    public override List<ViewData> CreateViewDatas( RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
        string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow )
    {
      var viewDatas = new List<ViewData>();
      IEnumerable<Hashtable> resultRows;

      // A null parent row marks the top-level call from QueryViewData; otherwise only the sub
      // query rows linked to that parent row are used.
      if ( parentViewDataResultRow == null )
        resultRows = GetBaseQueryResultRows( queryResult );
      else resultRows = GetSubQueryResultRowsForParent( queryResult, queryKey, parentViewDataResultRow );

      // When no rows come back, an empty list is returned rather than null.
      if ( resultRows == null )
        return viewDatas;
      foreach ( var resultRow in resultRows )
      {
        // QueryId identifies the customized view type when one is given, else the plain view type,
        // and Name stays empty without a customized view type.
        RequirementsHierarchyActivityViewData viewData = new RequirementsHierarchyActivityViewData
        {
          QueryId = EntityService.GetEntityId( session, customizedViewType ?? (object)viewType ),
          Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
          GridColumns = new ViewDataCollection<GridColumnViewData>( GetTreeGridColumns( queryResult.TreeQuery ) ),
          DataServiceKind = DataServiceKind.QueryDataService,
          EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId( session, resultRow, queryResult.TreeQuery.ContextRevisionPoint ),
          AdditionalValues = queryResult.GetAdditionalColumnValues( resultRow )
        };
        // The Package child is attached from the same result row before the view data is added, so
        // every returned item already carries its child.
        CreateChildViewDatasForViewCompositions( session, viewType, customizedViewType, queryResult, viewData, resultRow );

        viewDatas.Add( viewData );
      }
   
      // The null-conditional call leaves project null when there is no customized view type, and
      // DefaultWorkingTimePerDay then keeps its default value.
      var project = customizedViewType?.GetElementContext( session ) as Project;
      if ( project != null )
        foreach ( var viewData in viewDatas )
        {
          ( (RequirementsHierarchyActivityViewData) viewData ).DefaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
        }

      // The cast in the loop holds because every item added above was created as
      // RequirementsHierarchyActivityViewData.
      foreach ( RequirementsHierarchyActivityViewData viewData in viewDatas )
      {
        // Settings are built from the grid columns assigned during row creation, so this pass has
        // to run after the first loop.
        viewData.Settings = GetSettings( session, customizedViewType, viewData.GridColumns.Items );
        // Without a customized view type the stereotype hierarchy stays unset, the workload unit
        // falls back to Undefined and the time unit to Day.
        if ( customizedViewType != null )
          viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy( session );
        viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.Undefined;
        viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
      }

      return viewDatas;
    }

    /// <summary>
    /// Creates the view datas for any child composition that is a composition, not a compositionextension
    /// </summary>
    private void CreateChildViewDatasForViewCompositions( RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
        TreeQuerySqlResult queryResult, RequirementsHierarchyActivityViewData viewData, Hashtable viewDataSqlResultRow )
    {
      // Each child composition is checked, but only tree query view types whose role is Package
      // produce anything.
      foreach ( var viewComposition in viewType.ChildViewTypeCompositions )
      {

        ViewType childViewType = viewComposition.ChildViewType;
        if ( !childViewType.IsTreeQueryViewType() )
          continue;

        // The child customized view type and the sub query key are resolved per composition, and
        // the key picks that composition's part of queryResult.
        var childCustomizedViewType = GetCustomizedChildViewFromViewComposition( viewType, customizedViewType, viewComposition );
        var subQueryKey = GetQueryKey( queryResult.TreeQuery, viewComposition );

        // Compositions with any other role name are ignored here.
        if ( viewComposition.ChildRoleName == "Package" )
        {
          var subResult = SubQueryResult( queryResult, subQueryKey );
          // With no sub query result for this key, the activity keeps a null Package.
          if ( subResult == null ) continue;
          // The child service must be the package tree grid service or the cast throws. The parent
          // row is passed through so the child reads only rows that belong to this activity row.
          var childViewDatas = ( (RequirementsHierarchyPackageViewTreeGridService) GetTreeGridQueryService( session, viewComposition.ChildViewType ) ).InternalCreateViewDatas( session, childViewType, childCustomizedViewType, subQueryKey, subResult, viewDataSqlResultRow );
          // Only the first package view data is kept; with no matching child rows Package becomes
          // null.
          viewData.Package = childViewDatas.Cast<RequirementsHierarchyPackageViewData>().ToList().Cast<RequirementsHierarchyPackageViewData>().FirstOrDefault();
        }
      }
    }

    public override IEnumerable<ViewData> QueryViewData( RiaSession session, TreeQuery query,
        TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType )
    {
      // The base query must run before the sub queries, because the sub query rows are read
      // against the base rows by CreateViewDatas.
      var treeQuerySqlService = new TreeQuerySqlService( session, query );
      treeQuerySqlService.ExecuteSqlBaseQuery( queryContext );
      treeQuerySqlService.ExecuteSqlSubQueries();
      // The manual composition step comes last; in this class its override has an empty body.
      ExecuteSqlManualViewCompositionSubQueries( session, treeQuerySqlService, query, queryContext, viewType, customizedViewType );

      // Passing null as the parent row makes CreateViewDatas read the base query rows.
      return CreateViewDatas( session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null );
    }

    /// <summary>
    /// Marks the lazy children of the given view data as loaded.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="viewData">The view data.</param>
    public void LoadViewDataForLazyChildCollections( RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
        RequirementsHierarchyActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters )
    {
      foreach ( var viewComposition in viewType.ChildViewTypeCompositions )
      {
      }

      // The flag is set whether or not any composition exists, so the view data always reports its
      // lazy children as loaded after this call.
      viewData.AreLazyChildrenLoaded = true;
    }

    /// <summary>
    /// Loads the sub tree with the given sub tree request.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="viewData">The parent view data.</param>
    /// <param name="subTreeRequest">Additional parameters specifying which part of the tree should be loaded.</param>
    public override void LoadSubTree( RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
        ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters )
    {
      // Only activity view data is accepted, because the Package property read below exists only
      // on that type.
      if ( !( viewData is RequirementsHierarchyActivityViewData ) )
        throw new ArgumentException( "view data must be of type RequirementsHierarchyActivityViewData", nameof( viewData ) );

      var activityViewData = viewData as RequirementsHierarchyActivityViewData;

      // Without a request the depth alone bounds the walk. Depth 0 stops here, and depth 2 loads
      // the package child with depth 1.
      if ( subTreeRequest == null )
      {
        if ( depth == 0 ) return;
        LoadViewDataForLazyChildCollections( session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters );
      }
      else
      {
        // With a request, DontRefresh stops the whole subtree, and lazy children are only marked
        // when the request says they are loaded.
        if ( subTreeRequest.DontRefresh ) return;
        if ( subTreeRequest.AreLazyChildrenLoaded )
          LoadViewDataForLazyChildCollections( session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters );
      }

      // Child services are looked up per composition from the session, so each child level is
      // loaded by its own service.
      foreach ( var viewComposition in viewType.ChildViewTypeCompositions )
      {
        var childViewType = viewComposition.ChildViewType;
        if ( !childViewType.IsTreeQueryViewType() )
          continue;
        var childCustomizedViewType = GetCustomizedChildViewFromViewComposition( viewType, customizedViewType, viewComposition );
        var childService = GetTreeGridQueryService( session, viewComposition.ChildViewType );
        IEnumerable<ViewData> childViewDatas = null;
        // Only the Package role supplies a child, and only when CreateViewDatas found one.
        if ( viewComposition.ChildRoleName == "Package" )
          if ( activityViewData.Package != null )
            childViewDatas = new List<ViewData> { activityViewData.Package };
        if ( childViewDatas != null )
        {
          foreach ( var childViewData in childViewDatas )
          {
            // Without a request every child is walked with a null request and one less depth.
            if ( subTreeRequest == null )
            {
              childService.LoadSubTree( session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters );
            }
            else
            if ( subTreeRequest.TryGetSubTreeSubRequest( childViewData.ViewDataId, out var childSubTreeRequest ) )
            {
              // With a request only children that have a matching sub request by ViewDataId are
              // walked, and the rest are skipped.
              childService.LoadSubTree( session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters );
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets the query context for view type composition.
    /// </summary>
    /// <param name="parentQuery">The parent query.</param>
    /// <param name="thisQuery">The this query.</param>
    /// <param name="viewTypeComposition">The view type composition.</param>
    public override void SetQueryContextForViewTypeComposition( TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition )
    {
    }


    /// <summary>
    /// Indicates whether the given view composition is set as lazy load in the context of its parent view.
    /// </summary>
    /// <param name="parentQuery">The parent query.</param>
    public override bool IsLazyLoadViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition )
    {
      // No composition is lazy loaded for this view, so all children come from the initial query.
      return false;
    }

    public override bool IsManualViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition )
    {
      // No composition counts as manual, which fits the empty
      // ExecuteSqlManualViewCompositionSubQueries below.
      return false;
    }

    /// <summary>
    /// Indicates whether the entity relationship used by the given view composition uses the hierarchical id. (e.g. for the relationship (Entity1 --- RelationshipEntity --- Entity2) the hierachical id is used in the context of Entity2 but not in the context of RelationshipEntity).
    /// </summary>
    /// <param name="parentQuery">The parent query.</param>
    /// <returns>
    /// 	<c>true</c> if [is entity relationship using hierarchical id] [the specified parent query]; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsEntityRelationshipUsingHierarchicalId( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition )
    {
      // The hierarchical id is never used for this view's relationships.
      return false;
    }


    public override ViewData QueryTreeGrid( RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter )
    {
      // A null context entity fails at once with ArgumentNullException.
      if ( contextEntity == null ) throw new ArgumentNullException( nameof( contextEntity ) );
      ViewType viewType;
      // The as-cast gives null for any context entity that is not a CustomizedViewType.
      var customizedViewType = contextEntity as CustomizedViewType;
      viewType = customizedViewType.GetViewType( session );

      if ( customizedViewType == null )
        throw new ArgumentException( "context entity must be of type CustomizedViewType", nameof( contextEntity ) );
      // The revision point comes from the given id and is passed to CreateQuery along with the
      // filters.
      var revisionPoint = GetRevisionPoint( session, revisionPointId );

      // The query key is derived from the view type, so QueryViewData later finds the base rows
      // under that key.
      var query = CreateQuery( session, viewType, customizedViewType, GetQueryKey( viewType ), true, revisionPoint, 0, filter );
      var contextElement = customizedViewType.ContextElement;
      // When no context element is set on the customized view type, its package is used instead.
      if ( contextElement == null )
        contextElement = customizedViewType.GetPackage( session );
      // The exception text carries the message key and the customized view type's name.
      if ( contextElement == null )
        throw new Exception( "_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|" + customizedViewType.Name );
      // The query is bound to a single element id, the resolved context element.
      var queryContext = new TreeQueryContext
      {
        ElementIdentifiers = new List<string> { contextElement.Id.ToString() },
        IgnoreWhereCondition = IgnoreWhereCondition
      };
      // Only the first view data is returned, or null when the query yields no rows.
      return QueryViewData( session, query, queryContext, viewType, customizedViewType ).FirstOrDefault();
    }

    #endregion

    #region Table Construction

    /// <summary>
    /// Gets the query table_ I package.
    /// </summary>
    /// <param name="tableAlias">The table alias.</param>
    public TreeQueryTable GetQueryTable_IPackage( string tableAlias, Boolean getRevisionTable )
    {
      // The revision flag picks the physical table name, while the logical name stays "IPackage"
      // either way.
      TreeQueryTable table = new TreeQueryTable( getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable );

      if ( getRevisionTable )
      {
        // Revision rows have their own identifier, separate from the entity id and the revision
        // point id.
        table.TableIdentifierField = "IPackageRevisionID";
        table.EntityIdentifierField = "IPackageID";
        table.RevisionPointIdentifierField = "IPackageRevisionPointID";
        table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
        table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        // In the live table the row id and the entity id are the same column.
        table.TableIdentifierField = "IPackageID";
        table.EntityIdentifierField = table.TableIdentifierField;
        table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }

      // The base table alias is built from the given alias, so "p" gives "p_IElement".
      table.BaseTable = GetQueryTable_IElement( tableAlias + "_IElement", getRevisionTable );
      return table;
    }

    /// <summary>
    /// Gets the query table_ I element.
    /// </summary>
    /// <param name="tableAlias">The table alias.</param>
    public TreeQueryTable GetQueryTable_IElement( string tableAlias, Boolean getRevisionTable )
    {
      // Mirrors GetQueryTable_IPackage for the IElement base table, using the same revision flag.
      TreeQueryTable table = new TreeQueryTable( getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable );

      if ( getRevisionTable )
      {
        table.TableIdentifierField = "IElementRevisionID";
        table.EntityIdentifierField = "IElementID";
        table.RevisionPointIdentifierField = "IElementRevisionPointID";
        // Only the revision table declares the revision kind and deleted-stub fields.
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
      // The hierarchy path and the user-defined property owner settings apply to both the revision
      // and the live table.
      table.HierarchyIdPathField = "HierarchicalOwnerId";
      table.IsElementUserdefinedPropertiesOwner = true;
      table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

      return table;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Creates the default working time per day property.
    /// </summary>
    /// <param name="attributeTable">The attribute table.</param>
    /// <param name="viewAttribute">The view attribute.</param>
    /// <param name="displayName">The display name.</param>
    private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName )
    {
      // Built-in custom property holding a long value; its name has to match the dispatch string
      // in CreateProperty.
      return new TreeQueryCustomProperty( attributeTable, typeof( long ), viewAttribute.Name, displayName )
      {
        BuiltInPropertyName = "DefaultWorkingTimePerDay",
        IsBuiltInProperty = true
      };
    }

    private TreeQueryProperty CreateStereoTypeHierarchyProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName )
    {
      // Built-in string property that CreateViewDatas fills from the customized view type's
      // stereotype hierarchy.
      return new TreeQueryCustomProperty( attributeTable, typeof( string ), viewAttribute.Name, displayName )
      {
        BuiltInPropertyName = "StereoTypeHierarchy",
        IsBuiltInProperty = true
      };
    }
    private TreeQueryProperty CreateWorkloadUnitProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName )
    {
      // Built-in enum property holding the workload unit; CreateViewDatas fills it with Undefined
      // when there is no customized view type.
      return new TreeQueryCustomProperty( attributeTable, typeof( WorkloadUnit ), viewAttribute.Name, displayName )
      {
        BuiltInPropertyName = "WorkloadUnit",
        IsBuiltInProperty = true
      };
    }
    private TreeQueryProperty CreateTimeUnitProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName )
    {
      // Built-in enum property holding the time unit; CreateViewDatas fills it with Day when there
      // is no customized view type.
      return new TreeQueryCustomProperty( attributeTable, typeof( TimeUnit ), viewAttribute.Name, displayName )
      {
        BuiltInPropertyName = "TimeUnit",
        IsBuiltInProperty = true
      };

    }

    /// <summary>
    /// Empty override, so QueryViewData runs no manual composition sub queries for this view.
    /// </summary>
    public override void ExecuteSqlManualViewCompositionSubQueries(
        RiaSession session,
        TreeQuerySqlService treeQuerySqlService,
        TreeQuery query,
        TreeQueryContext queryContext,
        ViewType viewType,
        CustomizedViewType customizedViewType )
    {

    }

    #endregion

  }
}
