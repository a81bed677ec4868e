namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
   using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServiceInterface;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;
   
   /// <summary>
   /// A Tree Grid service for the view data type "OrganizationPerformanceChartProjectDataViewData".
   /// </summary>
   public class OrganizationPerformanceChartProjectDataViewTreeGridService : TreeGridServiceBase
   {
      /// <summary>
      /// The C# type for "OrganizationPerformanceChartProjectDataViewData" view data type.
      /// </summary>
      public override Type ViewDataType
      {
         get
         {
            return typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartProjectDataViewData);
         }
      }
      
      /// <summary>
      /// Gets the source table.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// A TreeQueryTable.
      /// </returns>
      /// 
      /// <param name="aliasName">
      /// The alias name.
      /// </param>
      /// <param name="getRevisionTable">
      /// True if the returned query table should be a revision table.
      /// </param>
      public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
      {
         return this.GetQueryTable_Project(aliasName, getRevisionTable);
      }
      
      /// <summary>
      /// Holds the name of the source entity
      /// </summary>
      public override string SourceEntityFullName
      {
         get
         {
            return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
         }
      }
      
      /// <summary>
      /// Gets the name of the source entity table.
      /// </summary>
      /// 
      /// <value>
      /// The name of the source entity table.
      /// </value>
      public override string SourceEntityTableName
      {
         get
         {
            return "PROJECT";
         }
      }
      
      /// <summary>
      /// Creates the query join for view type path.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// The new query join for view type path.
      /// </returns>
      /// 
      /// <param name="treeQuery">
      /// The tree query.
      /// </param>
      /// <param name="parentTable">
      /// The parent table.
      /// </param>
      /// <param name="viewTypePath">
      /// The view type path.
      /// </param>
      /// <param name="customizedViewTypePath">
      /// The customized view type path.
      /// </param>
      /// <param name="viewTypeNavigationPath">
      /// The view type navigation path.
      /// </param>
      public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
      {
         // No view type path joins are built here. The caller gets null instead of a join.
         return null;
      }
      
      /// <summary>
      /// Creates the property.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// The new property.
      /// </returns>
      /// 
      /// <param name="attributeTable">
      /// The attribute table.
      /// </param>
      /// <param name="viewAttribute">
      /// The view attribute.
      /// </param>
      /// <param name="customizedViewAttribute">
      /// The customized view attribute.
      /// </param>
      public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
      {
         // The customized display name wins when a customization exists. Otherwise the attribute
         // name is used as is.
         string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
         if (viewAttribute.Name == "ProjectKind")
         {
            return this.CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
         }
         
         // ProjectKind is the only attribute this service can build. Any other attribute name on
         // the view type stops query construction with an exception, not a skipped column.
         throw new Exception("Invalid property name");
      }
      
      /// <summary>
      /// Creates the view datas.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// The new view datas.
      /// </returns>
      /// 
      /// <param name="session">
      /// Information describing the session.
      /// </param>
      /// <param name="viewType">
      /// Information describing the view type.
      /// </param>
      /// <param name="customizedViewType">
      /// Information describing the customized view type.
      /// </param>
      /// <param name="queryKey">
      /// The query key. Is null if <paramref name="queryResult">queryResult</paramref> is sub query.
      /// </param>
      /// <param name="queryResult">
      /// The query result.
      /// </param>
      /// <param name="parentViewDataResultRow">
      /// The parent view data result row.
      /// </param>
      public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
      {
         List<ViewData> result = new List<ViewData>();
         
         IEnumerable<Hashtable> viewDataSqlResultRows;
         // A null parent row means this is the top-level query. A parent row means this call
         // builds the children of one organization row, so only sub query rows linked to that
         // parent are taken.
         if (parentViewDataResultRow == null)
         {
            viewDataSqlResultRows = this.GetBaseQueryResultRows(queryResult);
         }
         else
         {
            viewDataSqlResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
         }
         
         // With no rows the caller gets an empty list, never null.
         if (viewDataSqlResultRows == null)
         {
            return result;
         }
         
         foreach (Hashtable viewDataSqlResultRow in viewDataSqlResultRows)
         {
            // Create the OrganizationPerformanceChartProjectDataViewData.
            OrganizationPerformanceChartProjectDataViewData viewData = new OrganizationPerformanceChartProjectDataViewData { QueryId = EntityService.GetEntityId(session, (customizedViewType != null) ? customizedViewType : viewType), DataServiceKind = DataServiceKind.TreeQueryService, EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint) };
            
            // ProjectKind - built-in property
            viewData.ProjectKind = (ProjectKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]];
            // Extra columns that are not built-in properties are carried over unchanged into
            // AdditionalValues.
            viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

            // Create child view datas for view type compositions.   
            this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

            // Each row starts with an empty lazy collection, which LoadSubTree later walks as view
            // type extensions.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            
            result.Add(viewData);
         }
         
         return result;
      }
      
      /// <summary>
      /// Creates the child view datas for view compositions.
      /// </summary>
      /// 
      /// <param name="session">
      /// Information describing the session.
      /// </param>
      /// <param name="viewType">
      /// Information describing the view type.
      /// </param>
      /// <param name="customizedViewType">
      /// Information describing the customized view type.
      /// </param>
      /// <param name="queryResult">
      /// The query result.
      /// </param>
      /// <param name="viewData">
      /// Information describing the view.
      /// </param>
      /// <param name="viewDataSqlResultRow">
      /// The view data SQL result row.
      /// </param>
      private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationPerformanceChartProjectDataViewData viewData, Hashtable viewDataSqlResultRow)
      {
         // Create child view datas for view type compositions.
         foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
         {
            ViewType childViewType = viewTypeComposition.ChildViewType;
            // Child compositions that are not tree query view types get no rows from this service.
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType) == false)
            {
               continue;
            }
            
            CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);            
            string viewKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
            
            // Only the "Packages" role is filled. Children under any other role name are left
            // unset on the view data.
            if (viewTypeComposition.ChildRoleName == "Packages")
            {
               TreeQuerySqlResult subQueryResult = this.SubQueryResult(queryResult, viewKey);
               // When no sub query result exists under this key, Packages stays null. LoadSubTree
               // checks for that null before walking packages.
               if (subQueryResult != null)
               {
                  // The cast requires the service registered for the Packages child view type to
                  // be OrganizationPerformanceChartPackageDataViewTreeGridService. Any other
                  // service type throws an InvalidCastException here.
                  List<ViewData> childViewDatas = ((OrganizationPerformanceChartPackageDataViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, viewKey, subQueryResult, viewDataSqlResultRow);
                  viewData.Packages = new ViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(childViewDatas.Cast<OrganizationPerformanceChartPackageDataViewData>().ToList());
               }
            }
         }
      }
      
      /// <summary>
      /// Query view data.
      /// </summary>
      ///
      /// <param name="session">
      /// Information describing the session.
      /// </param>
      /// <param name="query">
      /// The query.
      /// </param>
      /// <param name="queryContext">
      /// Context for the query.
      /// </param>
      /// <param name="viewType">
      /// Type of the view.
      /// </param>
      /// <param name="customizedViewType">
      /// Type of the customized view.
      /// </param>
      public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
      {
         TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
         // The order matters. The base query runs first, then the sub queries, which need the base
         // rows, then the manual composition queries. Only after all three does the result hold
         // every row that CreateViewDatas reads.
         sqlService.ExecuteSqlBaseQuery(queryContext);
         sqlService.ExecuteSqlSubQueries();
         ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

         // A null parent row builds the top-level rows. query.Key is passed so that nested package
         // rows can be looked up by key.
         return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
      }

      /// <summary>
      /// Loads the view data for lazy child collections.
      /// </summary>
      /// 
      /// <param name="session">
      /// Information describing the session.
      /// </param>
      /// <param name="customizedViewType">
      /// Information describing the customized view type.
      /// </param>
      /// <param name="viewType">
      /// Information describing the view type.
      /// </param>
      /// <param name="viewData">
      /// Information describing the view.
      /// </param>
      /// <param name="subTreeRequest">
      /// The subtree request.
      /// </param>
      /// <param name="queryDepth">
      /// The query depth.
      /// </param>
      /// <param name="filters">
      /// The filters that are to be applied.
      /// </param>
      public void LoadViewDataForLazyChildCollections(RiaFramework.RiaServices.RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationPerformanceChartProjectDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
      {
         // This loop has no body, so no composition is loaded here. The method only resets the
         // extra rows and marks the lazy children as loaded.
         foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
         {
         }
         viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
         viewData.AreLazyChildrenLoaded = true;
      }

      /// <summary>
      /// Loads the subtree.
      /// </summary>
      /// 
      /// <param name="session">
      /// The session.
      /// </param>
      /// <param name="customizedViewType">
      /// Type of the customized view.
      /// </param>
      /// <param name="viewType">
      /// Type of the view.
      /// </param>
      /// <param name="viewData">
      /// Information describing the view.
      /// </param>
      /// <param name="subTreeRequest">
      /// The sub tree request.
      /// </param>
      /// <param name="depth">
      /// The depth.
      /// </param>
      /// <param name="filters">
      /// The filters.
      /// </param>
      public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
      {
         OrganizationPerformanceChartProjectDataViewData viewDataCasted = viewData as OrganizationPerformanceChartProjectDataViewData;
         if (viewDataCasted == null)
         {
            throw new ArgumentException("view data must be of type OrganizationPerformanceChartProjectDataViewData", "viewData");
         }
         
         // Without a request, depth alone decides. A depth of 0 stops at once. Otherwise lazy
         // children are reset and every child is refreshed with depth reduced by one.
         if (subTreeRequest == null)
         {
            if (depth == 0)
            {
               return;
            }
            
            this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataCasted, null, depth, filters);
         }
         else if (subTreeRequest.DontRefresh == true)
         {
            return;
         }
         else if (subTreeRequest.AreLazyChildrenLoaded == true)
         {
            this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataCasted, subTreeRequest, depth, filters);
         }
         
         SubTreeRequest childSubTreeRequest = null;
         
         foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
         {
            ViewType childViewType = viewTypeComposition.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType) == false)
            {
               continue;
            }
            
            CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
            TreeGridServiceBase treeGridQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
            
            IEnumerable<ViewData> childViewDatas = null;
            if (viewTypeComposition.ChildRoleName == "Packages" && viewDataCasted.Packages != null)
            {
               childViewDatas = viewDataCasted.Packages.Items;
            }
            
            if (childViewDatas == null)
            {
               continue;
            }
            
            foreach (var childViewData in childViewDatas)
            {
               // Without a request, every package is refreshed. With a request, only packages
               // whose ViewDataId appears in it are visited, each with its own sub request.
               if (subTreeRequest == null)
               {
                  // No sub-root-element to specify, refresh child subtree.
                  treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
               }
               else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
               {
                  // Sub-root-element found, refresh child subtree, 
                  treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
               }
            }
         }
         
         // The extra rows are handed on at the same reduced depth as the composed children.
         if (viewDataCasted.AdditionalChildRows != null)
         {
            this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataCasted.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
         }
      }
      
      /// <summary>
      /// Sets the query context for view type composition.
      /// </summary>
      /// 
      /// <param name="parentQuery">
      /// The parent query.
      /// </param>
      /// <param name="thisQuery">
      /// this query.
      /// </param>
      /// <param name="viewTypeComposition">
      /// The view type composition.
      /// </param>
      public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
      {
         // Only a project query nested under an organization query of the
         // OrganizationPerformanceChartDataViewData type is tied to its parent. Every other parent
         // leaves this query without a context property, so its rows are not narrowed to any
         // parent row.
         if ((parentQuery.SourceTable.EntityName == "Organization") && 
             (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartDataViewData"))
         {
            // These three values name the organization table, the alias of its identifier in the
            // result and its identifier field. The child query needs all three to match its
            // context column against the parent identifier.
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            
            // The hidden OwnerID column comes from the element base table, not from PROJECT,
            // because the owner link is kept on IElement. Each project row is matched to the
            // organization row whose identifier equals its OwnerID.
            var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
            thisQuery.TreeQueryProperties.Add(contextProperty);
            thisQuery.ContextProperty = contextProperty;
         }
      }
      
      /// <summary>
      /// Determine if a view type composition is configured as a lazy load view type composition.
      /// </summary>
      /// 
      /// <returns>
      /// True if lazy load view type composition, false if not.
      /// </returns>
      /// 
      /// <param name="parentQuery">
      /// The parent query
      /// If not null, the viewTypeComposition is a view type extension otherwise it is a view type composition.
      /// </param>
      /// <param name="parentViewType">
      /// Type of the parent view.
      /// </param>
      /// <param name="viewTypeComposition">
      /// The view type composition.
      /// </param>
      public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
      {
         // No child composition of this view type is loaded lazily. Children come back together
         // with their parent rows.
         return false;
      }
      
      /// <summary>
      /// Determine if a view type composition is configured as a manual view type composition.
      /// </summary>
      /// 
      /// <returns>
      /// True if manual view type composition, false if not.
      /// </returns>
      /// 
      /// <param name="parentQuery">
      /// The parent query
      /// If not null, the viewTypeComposition is a view type extension otherwise it is a view type composition.
      /// </param>
      /// <param name="parentViewType">
      /// Type of the parent view.
      /// </param>
      /// <param name="viewTypeComposition">
      /// The view type composition.
      /// </param>
      public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
      {
         return false;
      }

      /// <summary>
      /// Query tree grid.
      /// </summary>
      /// 
      /// <param name="session">
      /// Information describing the session.
      /// </param>
      /// <param name="contextEntity">
      /// The context entity.
      /// </param>
      /// <param name="revisionPointId">
      /// Identifier for the revision point.
      /// </param>
      /// <param name="contextViewData">
      /// Context for the view.
      /// </param>
      /// <param name="filter">
      /// Specifies the filter.
      /// </param>
      public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
      {
         // This service does not answer direct tree grid queries and always returns null. Its rows
         // are only produced as a composition under an organization query.
         return null;
      }

      /// <summary>
      /// Gets the query table project.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// The query table project.
      /// </returns>
      /// 
      /// <param name="tableAlias">
      /// The table alias.
      /// </param>
      /// <param name="getRevisionTable">
      /// True if the returned query table should be a revision table.
      /// </param>
      public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
      {
         var result = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
         if (getRevisionTable == false)
         {
            // In the current table the row identifier and the entity identifier are the same
            // column, ID.
            result.TableIdentifierField = "ID";
            result.EntityIdentifierField = result.TableIdentifierField;
            result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
            result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
         }
         else
         {
            // In the revision table each row has its own ProjectRevisionID, but the entity stays
            // identified by ProjectID. This lets several revisions of one project map to the same
            // entity, separated by ProjectRevisionPointID.
            result.TableIdentifierField = "ProjectRevisionID";
            result.EntityIdentifierField = "ProjectID";
            result.RevisionPointIdentifierField = "ProjectRevisionPointID";
            result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
            result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
         }

         // The element table is always attached as the base table, with an alias formed from the
         // project alias plus "_IElement". For example "p" becomes "p_IElement", so the project
         // and element columns of one query never share an alias.
         result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
         return result;
      }
      
      /// <summary>
      /// Gets the query table element.
      /// </summary>
      /// 
      /// <returns>
      /// 
      /// The query table element.
      /// </returns>
      /// 
      /// <param name="tableAlias">
      /// The table alias.
      /// </param>
      /// <param name="getRevisionTable">
      /// True if the returned query table should be a revision table.
      /// </param>
      public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
      {
         var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
         if (getRevisionTable == false)
         {
            result.TableIdentifierField = "IElementID";
            result.EntityIdentifierField = result.TableIdentifierField;
            result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            result.VersionField = "Version";
         }
         else
         {
            // The element revision table keeps the revision kind and a deleted revision stub
            // field, which the current table lacks. Only revision queries can tell deleted or
            // changed elements apart through these fields.
            result.TableIdentifierField = "IElementRevisionID";
            result.EntityIdentifierField = "IElementID";
            result.RevisionPointIdentifierField = "IElementRevisionPointID";
            result.RevisionKindField = "RevisionKind";
            result.DeletedRevisionStubField = "DeletedRevisionStub";
            result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            result.VersionField = "Version";
         }

         // HierarchicalOwnerId is set for both the current and the revision table, so hierarchy
         // paths are available in either mode.
         result.HierarchyIdPathField = "HierarchicalOwnerId";

         // Userdefined element properties are resolved per stereotype through StereoTypeID. This
         // holds in both modes.
         result.IsElementUserdefinedPropertiesOwner = true;
         result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
         return result;
      }
      
      /// <summary>
      /// Query if this entity relationship is using hierarchical identifier.
      /// </summary>
      /// <param name="parentQuery">
      /// (Optional) The parent query.
      /// </param>
      /// <param name="parentViewType">
      /// (Optional) The parent view type.
      /// </param>
      /// <param name="viewTypeComposition">
      /// The view type composition.
      /// </param>
      /// <returns>
      /// True if entity relationship using hierarchical identifier, false if not.
      /// </returns>
      public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
      {
         // Child relationships are matched by identifier, never through the hierarchical path
         // field.
         return false;
      }

      /// <summary>A method to create ProjectKindProperty.</summary>
      /// <param name="attributeTable">The attribute table.</param>
      /// <param name="viewAttribute">The view attribute.</param>
      /// <param name="displayName">The display name.</param>
      /// <returns>The ProjectKindProperty.</returns>
      private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
      {
         // The column is read as the ProjectKind enum from PROJECTKIND and marked built in.
         // CreateViewDatas relies on this, reading it back through
         // BuiltInPropertyQueryResultAliases["ProjectKind"].
         var result = new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND") { BuiltInPropertyName = "ProjectKind", IsBuiltInProperty = true };
         return result;
      }
      
   }
}
