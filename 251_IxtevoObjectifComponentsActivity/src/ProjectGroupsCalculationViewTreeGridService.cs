/*
 * Builds tree-grid view data for the project-groups calculation view from Project rows.
 * QueryViewData runs the base SQL query, its sub queries and the manual composition sub queries on
 * one TreeQuerySqlService. CreateViewDatas then turns each result row into a
 * ProjectGroupsCalculationViewData and fills its ProjectGroups through the child service.
 * LoadSubTree later walks the same compositions and hands each ProjectGroups item to the child
 * service with depth reduced by one. GetQueryTable_Project and GetQueryTable_IElement describe the
 * source table and its base table, in current or revision form.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices{
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;
   using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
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

   /// <summary>
   /// Most overrides below answer the base class with fixed values: no joins, no custom properties,
   /// and no lazy, manual or hierarchical-id compositions.
   /// </summary>
   public class ProjectGroupsCalculationViewTreeGridService : TreeGridServiceBase {

      public override System.Type ViewDataType {
         get{
            return typeof(ProjectGroupsCalculationViewData);
         }
      }
      /// <summary>
      /// Delegates to GetQueryTable_Project, so the source table always carries an IElement base
      /// table, and getRevisionTable switches both tables to their revision form.
      /// </summary>
      public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
         return this.GetQueryTable_Project(aliasName,getRevisionTable);
      }
      public override string SourceEntityFullName {
         get {
            return typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Project).FullName;
         }
      }
      public override string SourceEntityTableName {
         get {
            // Matches the logical table name that GetQueryTable_Project gives in both forms.
            return "PROJECT";
         }
      }
      public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
         // No join is built for any view type path.
         return null;
      }
      public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute) {

         // A customized attribute's DisplayName takes precedence over the view attribute's Name.
         string attributeName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

         // The switch has no named cases, so every attribute name reaches default and throws.
         switch(attributeName) {
            default:
               throw new System.Exception("Invalid property name");
         }
      }
      public override System.Collections.Generic.List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow) {
         var entityViewDatas = new List<ViewData>();
         IEnumerable<System.Collections.Hashtable> sqlResultRows;
         // A null parent row means top-level rows; otherwise only the sub-query rows belonging to
         // that parent row are used.
         if (parentViewDataResultRow == null) {
            sqlResultRows = this.GetBaseQueryResultRows(queryResult);
         }
         else {
            sqlResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
         }
         // When there are no rows, the result is an empty list rather than null.
         if (sqlResultRows == null) {
            return entityViewDatas;
         }

         foreach (System.Collections.Hashtable sqlResultRow in sqlResultRows) {
            // QueryId comes from the customized view type when one is given, else from the view
            // type. EntityId is built from the row at the query's context revision point, and
            // AdditionalValues holds the row's extra columns.
            ProjectGroupsCalculationViewData viewData = new ProjectGroupsCalculationViewData { QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType), DataServiceKind = DataServiceKind.QueryDataService, EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint), AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow) };


            // Child view datas are attached before the view data is added to the result.
            CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);

            // An empty lazy collection; LoadSubTree later passes its items to the view type
            // extensions.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            entityViewDatas.Add(viewData);
         }
         return entityViewDatas;
      }
      /// <summary>
      /// Only compositions whose child view type is a tree query and whose role name is
      /// ProjectGroups produce children. The sub-query result is found by the composition's query
      /// key.
      /// </summary>
      private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,TreeQuerySqlResult queryResult, ProjectGroupsCalculationViewData viewData, Hashtable viewDataSqlResultRow) {
         foreach (ViewTypeComposition viewTypeComp in viewType.ChildViewTypeCompositions) {
            ViewType childViewType = viewTypeComp.ChildViewType;
            // TreeQuery
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
               CustomizedViewType childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComp);
               string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComp);
               if(viewTypeComp.ChildRoleName == "ProjectGroups") {
                  // If no sub-query result exists for the key, ProjectGroups is not assigned here,
                  // and LoadSubTree checks it for null.
                  TreeQuerySqlResult childSqlResult = this.SubQueryResult(queryResult, childQueryKey);
                  if (childSqlResult != null) {
                     // The cast through object requires the child service to be a
                     // ProjectGroupCalculationViewTreeGridService, or it throws
                     // InvalidCastException. Passing this row as the parent limits the child rows
                     // to those of this project.
                     var childViewDatas = ((ProjectGroupCalculationViewTreeGridService)(object)this.GetTreeGridQueryService(session, viewTypeComp.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childSqlResult, viewDataSqlResultRow);
                     // Cast throws if any child view data is not a
                     // ProjectGroupCalculationViewData.
                     viewData.ProjectGroups = new ViewDataCollection<ProjectGroupCalculationViewData>(childViewDatas.Cast<ProjectGroupCalculationViewData>().ToList());
                  }
               }
            }
         }
      }
      public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
         // The base query runs first, then the sub queries, then the manual composition sub
         // queries, all on this one service. Result is read only after all three have run.
         var sqlService = new TreeQuerySqlService(session, query);
         // Execute for base
         sqlService.ExecuteSqlBaseQuery(queryContext);
         // Execute sub queries
         sqlService.ExecuteSqlSubQueries();

         ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

         // The null parent row makes CreateViewDatas take the top-level rows.
         return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
      }
      /// <summary>
      /// Resets AdditionalChildRows to an empty lazy collection and marks the lazy children as
      /// loaded.
      /// </summary>
      public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectGroupsCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters) {
         foreach (ViewTypeComposition viewTypeComp in viewType.ChildViewTypeCompositions) {
         }
         viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
         viewData.AreLazyChildrenLoaded = true;
      }
      /// <summary>
      /// Example: with no request and depth 2, it refreshes the lazy children and calls the child
      /// service for each ProjectGroups item with depth 1. It then passes the AdditionalChildRows
      /// items to the extensions with depth 1.
      /// </summary>
      public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters) {

         var specificViewData = viewData as ProjectGroupsCalculationViewData;
         // Any other view data type is rejected with ArgumentException.
         if(specificViewData == null) {
            throw new System.ArgumentException($"view data must be of type ProjectGroupsCalculationViewData", "viewData");
         }
         if(subTreeRequest == null) {
            // Without a request, depth 0 ends the walk before anything is loaded, so a child
            // reached with depth 1 only passes 0 on.
            if(depth == 0) {
               return;
            }
            this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, specificViewData, subTreeRequest, depth, filters);
         }
         else {
            //LoadCurrentViewDataFromSubTreeRequestScope
            if(subTreeRequest.DontRefresh) {
               // DontRefresh stops the walk for this node and all nodes below it.
               return;
            }
            // With a request, lazy children are reloaded only when the request's
            // AreLazyChildrenLoaded is set.
            if(subTreeRequest.AreLazyChildrenLoaded) {
               this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, specificViewData, subTreeRequest, depth, filters);
            }
         }
         foreach(ViewTypeComposition viewTypeComp in viewType.ChildViewTypeCompositions) {

            var childViewType = viewTypeComp.ChildViewType;
            //TreeQuery
            if(TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
               CustomizedViewType childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComp);
               var childTreeGridService = this.GetTreeGridQueryService(session, viewTypeComp.ChildViewType);
               IEnumerable<ViewData> items = null;
               if(viewTypeComp.ChildRoleName == "ProjectGroups") {
                  if( specificViewData.ProjectGroups != null) {
                     items = specificViewData.ProjectGroups.Items;
                  }
               }
               if(items != null) {
                  foreach(ViewData childItemViewData in items) {
                     if (subTreeRequest == null) {
                        // Without a request, every child is visited and the null request is passed
                        // down.
                        childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childItemViewData, null, depth - 1, filters);
                     }
                     else {
                        SubTreeRequest childSubTreeRequest;
                        // Only load for local tree
                        if (subTreeRequest.TryGetSubTreeSubRequest(childItemViewData.ViewDataId, out childSubTreeRequest)) {
                           // Children without an entry in the request are not visited, so a
                           // request limits the walk to the subtree it names.
                           childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childItemViewData, childSubTreeRequest, depth - 1, filters);
                        }
                     }
                  }
               }
            }
         }
         // The extension rows are loaded with the same request and one less depth, like the
         // composition children.
         if ((specificViewData.AdditionalChildRows != null)) {
            base.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, specificViewData.AdditionalChildRows.Items, subTreeRequest, depth-1, filters);
         }
      }
      /// <summary>
      /// Nothing is set on the child query's context.
      /// </summary>
      public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {
      }
      public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
         return false;
      }
      public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
         return false;
      }
      public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
         return false;
      }
      public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter) {
         // Returns null for every context.
         return null;
      }
      //Tables etc
      public TreeQueryTable GetQueryTable_Project(string tableAlias,bool getRevisionTable) {
         // The physical table is ProjectRevision or PROJECT, while the logical name stays PROJECT.
         // Revision rows are keyed by ProjectRevisionID, linked to the entity by ProjectID and to
         // the revision point by ProjectRevisionPointID. Current rows use ID for both the table
         // and the entity key.
         var returnVal = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
         if(getRevisionTable) {
            returnVal.TableIdentifierField = "ProjectRevisionID";
            returnVal.EntityIdentifierField = "ProjectID";
            returnVal.RevisionPointIdentifierField = "ProjectRevisionPointID";
            returnVal.EntityTypeId = typeof(ProjectRevision).FullName;
            returnVal.EntitySuperTypeId = typeof(IElementRevision).FullName;
         }
         else {
            returnVal.TableIdentifierField = "ID";
            returnVal.EntityIdentifierField = returnVal.TableIdentifierField;
            returnVal.EntityTypeId = typeof(Project).FullName;
            returnVal.EntitySuperTypeId = typeof(IElement).FullName;
         }
         //Add Base table
         returnVal.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement",getRevisionTable);

         return returnVal;
      }

      public TreeQueryTable GetQueryTable_IElement(string tableAlias,bool getRevisionTable) {
         // Built the same way as the Project table, but with IElement names and IElement types for
         // both EntityTypeId and EntitySuperTypeId.
         TreeQueryTable returnVal = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
         if(getRevisionTable) {
            returnVal.TableIdentifierField = "IElementRevisionID";
            returnVal.EntityIdentifierField = "IElementID";
            returnVal.RevisionPointIdentifierField = "IElementRevisionPointID";
            // Only the revision form names the revision kind and deleted-stub columns.
            returnVal.RevisionKindField = "RevisionKind";
            returnVal.DeletedRevisionStubField = "DeletedRevisionStub";
            returnVal.EntityTypeId = typeof(IElementRevision).FullName;
            returnVal.EntitySuperTypeId = typeof(IElementRevision).FullName;
            returnVal.VersionField = "Version";
         }
         else {
            returnVal.TableIdentifierField = "IElementID";
            returnVal.EntityIdentifierField = returnVal.TableIdentifierField;
            returnVal.EntityTypeId = typeof(IElement).FullName;
            returnVal.EntitySuperTypeId = typeof(IElement).FullName;
            returnVal.VersionField = "Version";
         }
         // The hierarchy path and the stereotype field for user-defined properties are set in both
         // forms.
         returnVal.HierarchyIdPathField = "HierarchicalOwnerId";
         returnVal.IsElementUserdefinedPropertiesOwner = true;
         returnVal.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

         return returnVal;
      }
   }
}
