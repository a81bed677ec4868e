/*
 * Describes how requirement rows for an organization performance chart are queried as a tree grid
 * and turned into OrganizationPerformanceChartRequirementDataViewData objects. The GetQueryTable_
 * methods build the table descriptions: a requirement over IDomainElement with an IElement base,
 * and a state over IStateElement and IElement. CreateQueryJoinForViewTypePath joins that state
 * table through CurrentState, and CreateProperty maps the two state attributes onto it as built-in
 * properties. QueryViewData executes the SQL and passes the result to CreateViewDatas, which reads
 * those built-in columns back by name. LoadSubTree then walks child compositions and extensions
 * with a decreasing depth, and SetQueryContextForViewTypeComposition ties this query to a parent
 * package query.
 */
#pragma warning disable 1591


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices {
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaServiceInterface;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

   /// <summary>
   /// Overrides of TreeGridServiceBase that give the shared tree-query machinery its source table,
   /// the one join it accepts, the two properties it can build and the way rows become view data.
   /// </summary>
   public class OrganizationPerformanceChartRequirementDataViewTreeGridService : TreeGridServiceBase {

      /// <summary>
      /// Builds the property for the current state's name from the "Name" column of the IElement
      /// table that BaseTableByEntityName returns for the attribute table. It is flagged built-in
      /// under "CurrentStateName", the key CreateViewDatas uses to find its result alias.
      /// </summary>
      private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
         TreeQueryColumnValueProperty p = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
         p.BuiltInPropertyName = "CurrentStateName";
         p.IsBuiltInProperty = true;
         return p;
      }

      /// <summary>
      /// Reads "IStateID" as a 64-bit value from the attribute table itself, not from a base table.
      /// It is flagged built-in under "CurrentStateId", the name CreateViewDatas passes to
      /// GetResultEntityId together with "IState".
      /// </summary>
      private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
         TreeQueryColumnValueProperty p = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStateID");
         p.BuiltInPropertyName = "CurrentStateId";
         p.IsBuiltInProperty = true;
         return p;
      }

      /// <summary>
      /// The type returned here is the same one CreateViewDatas instantiates for each result row.
      /// </summary>
      public override Type ViewDataType {
         get {
            return typeof(OrganizationPerformanceChartRequirementDataViewData);
         }
      }

      /// <summary>
      /// Both the alias and the revision flag go unchanged to GetQueryTable_Requirement, so the
      /// source table is an IDomainElement or IDomainElementRevision table with its IElement base.
      /// </summary>
      public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
         return this.GetQueryTable_Requirement(aliasName, getRevisionTable);
      }

      /// <summary>
      /// Matches the non-revision EntityTypeId and the EntitySubTypeName that
      /// GetQueryTable_Requirement sets.
      /// </summary>
      public override String SourceEntityFullName {
         get {
            return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
         }
      }

      /// <summary>
      /// Matches the logical table name GetQueryTable_Requirement passes whether or not a revision
      /// table is requested.
      /// </summary>
      public override String SourceEntityTableName {
         get {
            return "IDomainElement";
         }
      }

      public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
         // All three conditions must hold: the parent table must expose an IElement table, the
         // navigation must be "CurrentState" and the target must be IState. The join links
         // IElement.CurrentStateID to IStateID of a new IState table whose alias comes from the
         // tree query. The parent's IsRevisionTable flag is passed on, so either both sides are
         // revision tables or neither is. For any other path the method returns null.
         if(((parentTable.BaseTableByEntityName("IElement") != null))
          && (viewTypePath.NavigationProperty == "CurrentState")
          && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")) {
            return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true }; }
         return null;
      }

      public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute) {
         // A customization supplies the column caption when present; otherwise the raw attribute
         // name is used.
         string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

         // Attribute names are matched exactly, including the space. Any name other than these two
         // throws, so a view type served here can only carry the current state name and id.
         if(viewAttribute.Name == "CurrentState Name") {
            return this.CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
         } else if(viewAttribute.Name == "CurrentState Id") {
            return this.CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
         }

         throw new Exception("Invalid property name");
      }

      public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow) {

         List<ViewData> viewDatas = new List<ViewData>();

         // Get the data rows for baseQuery/subQuery
         IEnumerable<Hashtable> dataRows;
         // A null parent row means top-level items from the base query. Otherwise only the
         // subquery rows under queryKey that belong to the given parent row are used.
         if(parentViewDataResultRow == null) {
            dataRows = GetBaseQueryResultRows(queryResult);
         } else {
            dataRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
         }
         // No rows yields an empty list rather than null.
         if(dataRows == null) {
            return viewDatas;
         }

         foreach(Hashtable viewDataResultRow in dataRows) {

            OrganizationPerformanceChartRequirementDataViewData viewData = new OrganizationPerformanceChartRequirementDataViewData();
            // The query id is the entity id of the customized view type when one is given,
            // otherwise that of the base view type.
            viewData.QueryId = EntityService.GetEntityId(session, ((customizedViewType != null) ? customizedViewType : viewType));
            viewData.DataServiceKind = DataServiceKind.TreeQueryService;
            // The entity id comes from the source table's identifier columns in this row, taken at
            // the tree query's context revision point.
            viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
            // The column alias for the state name is looked up through the built-in name set in
            // CreateCurrentStateNameProperty, and the value is cast to string.
            viewData.CurrentStateName = (System.String)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
            viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataResultRow, "CurrentStateId", "IState");
            // Columns not claimed by the built-in properties are kept as additional values.
            viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

            CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
            // AdditionalChildRows is given a new LazyViewDataCollection constructed with 0, so
            // LoadSubTree finds it non-null and hands its items to
            // LoadSubTreeForViewTypeExtensions.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

            viewDatas.Add(viewData);
         }

         return viewDatas;
      }

      /// <summary>
      /// Walks the child view type compositions of viewType. For each whose child is a tree-query
      /// view type, it resolves the customized child view and the query key of that composition.
      /// </summary>
      private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationPerformanceChartRequirementDataViewData viewData, Hashtable viewDataSqlResultRow) {
         foreach(ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {
            if(TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType)) {
               CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
               string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
            }
         }
      }

      /// <summary>
      /// Runs on one TreeQuerySqlService in a fixed order: base query, generated subqueries, then
      /// manual composition subqueries. It builds view data from the combined result with no parent
      /// row, so only base-query rows become top-level items.
      /// </summary>
      public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
         TreeQuerySqlService querySqlService = new TreeQuerySqlService(session, query);
         querySqlService.ExecuteSqlBaseQuery(queryContext);
         querySqlService.ExecuteSqlSubQueries();
         ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);
         return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
      }
      /// <summary>
      /// Replaces AdditionalChildRows with a new collection constructed with 0 and marks the lazy
      /// children as loaded. LoadSubTree calls this when no request is given and depth is non-zero,
      /// or when the request asks for lazy children.
      /// </summary>
      public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationPerformanceChartRequirementDataViewData viewData,
                                                      SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<RiaFramework.RiaFilter.Filter> filters) {
         foreach(ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions) {

         }

         viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
         viewData.AreLazyChildrenLoaded = true;
      }

      /// <summary>
      /// Loads a node's subtree. Without a request the walk is bounded only by depth; with a
      /// request only the child nodes it names are followed. Depth drops by one per level: starting
      /// at 2, children get 1 and their children get 0, which returns at once when no request is
      /// given.
      /// </summary>
      public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filters) {
         OrganizationPerformanceChartRequirementDataViewData orgPerfChartReqVD = viewData as OrganizationPerformanceChartRequirementDataViewData;
         // Any other view data type is rejected with ArgumentException naming the viewData
         // parameter.
         if(orgPerfChartReqVD == null) {
            throw new ArgumentException("view data must be of type OrganizationPerformanceChartRequirementDataViewData", "viewData");
         }

         if(subTreeRequest == null) {
            // With no request, depth 0 ends the walk before any loading.
            if(depth == 0) {
               return;
            }
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, orgPerfChartReqVD, subTreeRequest, depth, filters);

         } else {
            // A request marked DontRefresh leaves the node as it is, children included.
            if(subTreeRequest.DontRefresh) {
               return;
            }
            if(subTreeRequest.AreLazyChildrenLoaded) {
               LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, orgPerfChartReqVD, subTreeRequest, depth, filters);
            }
         }

         foreach(ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions) {
            ViewType childViewType = childViewTypeComposition.ChildViewType;
            // Compositions whose child is not a tree-query view type are skipped.
            if(TreeQueryViewType.IsTreeQueryViewType(childViewType) == false) {
               continue;
            }

            CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);

            // Each child view type is served by its own tree grid service from the session, so a
            // child's subtree is loaded by that service's LoadSubTree.
            TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);

            IEnumerable<ViewData> childViewDatas = null;

            // there might not be any child view datas
            if(childViewDatas != null) {
               foreach(ViewData childViewData in childViewDatas) {
                  if(subTreeRequest == null) {
                     // load entire subtree under childViewData
                     treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                  } else {
                     // check for child data subtree request
                     SubTreeRequest childSubTreeRequest;
                     // Under a request, a child is only descended into if the request has a
                     // sub-request keyed by that child's ViewDataId.
                     if(subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest)) {
                        treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                     }
                  }
               }
            }
         }

         // View type extensions are loaded one level down from the items in AdditionalChildRows,
         // with the same request and filters.
         if(orgPerfChartReqVD.AdditionalChildRows != null) {
            this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, orgPerfChartReqVD.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
         }
      }

      public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {

         // Applies only when the parent query's source entity is IPackage and the parent view type
         // is the package data view. In every other case the query context is left untouched.
         if((parentQuery.SourceTable.EntityName == "IPackage")
            && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.OrganizationPerformanceChartPackageDataViewData")) {

            // The parent's source table, identifier alias and identifier field become the parent
            // context for this query.
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

            // create a table reference that allows the result rows to be grouped by entity
            TreeQueryColumnValueProperty contextProperty =
               new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {
                  IsHidden = true
               };
            // The hidden OwnerID column is both added to the query's properties and made its
            // context property, so every requirement row carries its owner id.
            thisQuery.TreeQueryProperties.Add(contextProperty);
            thisQuery.ContextProperty = contextProperty;
         }
      }

      public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery,
                                         TreeQuery thisQuery,
                                         ViewTypeExtension viewTypeExtension) {
         // Any view type extension under this service throws NotSupportedException.
         throw new NotSupportedException();

      }

      public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
                                                         ViewType parentViewType,
                                                         ViewTypeComposition viewTypeComposition) {
         // Returns false for every composition under this view type.
         return false;
      }

      public override bool IsManualViewTypeComposition(TreeQuery parentQuery,
                                                       ViewType parentViewType,
                                                       ViewTypeComposition viewTypeComposition) {
         // Returns false for every composition, so none is handled as a manual composition.
         return false;
      }

      public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<RiaFramework.RiaFilter.Filter> filter) {
         return null;
      }

      /// <summary>
      /// Describes the requirement table, either IDomainElement or IDomainElementRevision. The
      /// entity id field is IDomainElementID in both cases, and a revision point field is set only
      /// for the revision table. The subtype name and its "SubtypeName" field are set as well. The
      /// IElement base table gets the alias plus "_IElement", so alias "R" gives base "R_IElement".
      /// </summary>
      public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable) {
         TreeQueryTable table =
          new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement",
                             "IDomainElement",
                             tableAlias,
                             getRevisionTable) {
                                TableIdentifierField = getRevisionTable ? "IDomainElementRevisionID" : "IDomainElementID",
                                EntityIdentifierField = getRevisionTable ? "IDomainElementID" : "IDomainElementID",
                                RevisionPointIdentifierField = getRevisionTable ? "IDomainElementRevisionPointID" : null,
                                EntityTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision"
                                                                : "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                                EntitySuperTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
                                                                     : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                                EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                                EntitySubTypeNameField = "SubtypeName",
                                BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable)
                             };
      return table;
      }

      /// <summary>
      /// Describes the IElement table that ends every base chain here. The RevisionKind and
      /// DeletedRevisionStub fields, like the revision point field, exist only for the revision
      /// table. HierarchicalOwnerId is set as its hierarchy path field. The table is also marked as
      /// owning user-defined element properties, whose stereotype is found in StereoTypeID.
      /// </summary>
      public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable) {
         TreeQueryTable table =
          new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement",
                             "IElement",
                             tableAlias,
                             getRevisionTable) {
                                TableIdentifierField = getRevisionTable ? "IElementRevisionID" : "IElementID",
                                EntityIdentifierField = getRevisionTable ? "IElementID" : "IElementID",
                                RevisionPointIdentifierField = getRevisionTable ? "IElementRevisionPointID" : null,
                                RevisionKindField = getRevisionTable ? "RevisionKind" : null,
                                DeletedRevisionStubField = getRevisionTable ? "DeletedRevisionStub" : null,
                                EntityTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
                                                                : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                                EntitySuperTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision" // no open ended inheritance for IElementRevision
                                                                     : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                                VersionField = getRevisionTable ? "Version" : "Version"
                             };
         table.HierarchyIdPathField = "HierarchicalOwnerId";

         table.IsElementUserdefinedPropertiesOwner = true;
         table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

      return table;
      }

      /// <summary>
      /// Describes the state table used by the CurrentState join. Its chain runs IState,
      /// IStateElement, IElement, with aliases built by suffixing: "S" gives "S_IStateElement" and
      /// then "S_IStateElement_IElement".
      /// </summary>
      public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable) {
         TreeQueryTable table =
          new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState",
                             "IState",
                             tableAlias,
                             getRevisionTable) {
                                TableIdentifierField = getRevisionTable ? "IStateRevisionID" : "IStateID",
                                EntityIdentifierField = getRevisionTable ? "IStateID" : "IStateID",
                                RevisionPointIdentifierField = getRevisionTable ? "IStateRevisionPointID" : null,
                                EntityTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision"
                                                                : "Ixtevo.Objectif.Components.EntityComponent.Entities.IState",
                                EntitySuperTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision"
                                                                     : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                                BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable)
                             };
      return table;
      }

      /// <summary>
      /// Middle link of the state chain, with an IElement base whose alias is this table's alias
      /// plus "_IElement".
      /// </summary>
      public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable) {
         TreeQueryTable table =
          new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement",
                             "IStateElement",
                             tableAlias,
                             getRevisionTable) {
                                TableIdentifierField = getRevisionTable ? "IStateElementRevisionID" : "IStateElementID",
                                EntityIdentifierField = getRevisionTable ? "IStateElementID" : "IStateElementID",
                                RevisionPointIdentifierField = getRevisionTable ? "IStateElementRevisionPointID" : null,
                                EntityTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision"
                                                                : "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement",
                                EntitySuperTypeId = getRevisionTable ? "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision" // no open ended inheritance for IElementRevision
                                                                     : "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                                BaseTable =  GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable)
                             };
      return table;
      }

      /// <summary>
      /// Returns false for every composition, so none is related to its parent through a
      /// hierarchical id.
      /// </summary>
      public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
         return false;
      }
   }

}
