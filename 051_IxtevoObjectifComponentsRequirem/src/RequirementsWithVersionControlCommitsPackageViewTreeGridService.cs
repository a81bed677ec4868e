/*
 * Builds and fills a tree grid of packages. Each row carries an element's name, timestamp and
 * stereotype, plus child collections of requirements and nested packages. GetSourceTable,
 * CreateQueryJoinForViewTypePath and CreateProperty describe the SQL tables, the stereotype join
 * and the columns, and CreateAdditionalQueryFilter adds an EXISTS condition on requirement
 * children. QueryViewData runs the base query and then its sub-queries, and CreateViewDatas turns
 * the result rows into view data. Requirement rows go to the requirement grid service, and nested
 * package rows go back to this service type. Nested packages are lazy: first only flagged as
 * having children or not, they are later fetched by OwnerID through LoadSubTree and
 * LoadViewDataForLazyChildCollections, which recurse with a decreasing depth.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices {

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;

/// <summary>
/// Query service for RequirementsWithVersionControlCommitsPackageViewData rows whose source entity
/// is IPackage; the base class drives it through the overrides below.
/// </summary>
public class RequirementsWithVersionControlCommitsPackageViewTreeGridService : TreeGridServiceBase {

   /// <summary>
   /// Hierarchy is a custom property rather than a column, so the SQL result holds no value for it;
   /// CreateViewDatas fills StereoTypeHierarchy afterwards from the stereotype entity.
   /// </summary>
   private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
      var property = new TreeQueryCustomProperty(attributeTable, typeof (string), viewAttribute.Name, displayName);
      property.BuiltInPropertyName = "StereoTypeHierarchy";
      property.IsBuiltInProperty = true;
      return property;
   }

   /// <summary>
   /// Name lives on the IElement base table, not on IPackage, so the column is read from the base
   /// table found by entity name.
   /// </summary>
   private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
      var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
      property.BuiltInPropertyName = "Name";
      property.IsBuiltInProperty = true;
      return property;
   }

   /// <summary>
   /// Typed as DateTime, matching the unboxing cast CreateViewDatas applies to this column's value.
   /// </summary>
   private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
      var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
      property.BuiltInPropertyName = "TimeStamp";
      property.IsBuiltInProperty = true;
      return property;
   }

   /// <summary>
   /// Reads the Name column of the table passed in, so the table must carry Name itself, as the
   /// IStereoType table from GetQueryTable_IStereoType does; the built-in key differs from the
   /// attribute name "StereoType Name".
   /// </summary>
   private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");
      property.BuiltInPropertyName = "StereoTypeName";
      property.IsBuiltInProperty = true;
      return property;
   }

   /// <summary>
   /// The id is typed long and keyed as "StereoTypeId", the key CreateViewDatas passes to
   /// GetResultEntityId together with the "IStereoType" entity name.
   /// </summary>
   private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
      property.BuiltInPropertyName = "StereoTypeId";
      property.IsBuiltInProperty = true;
      return property;
   }

   public override Type ViewDataType { get { return typeof (RequirementsWithVersionControlCommitsPackageViewData); } }
   /// <summary>
   /// The alias is given by the caller, and getRevisionTable picks the revision tables over the
   /// current ones.
   /// </summary>
   public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
      return GetQueryTable_IPackage(aliasName, getRevisionTable);
   }
   public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; } }
   public override string SourceEntityTableName { get { return "IPackage"; } }
   public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
      // Only a StereoType navigation to IStereoType from a table that has an IElement base gets a
      // join; every other path returns null.
      if ((parentTable.BaseTableByEntityName("IElement") != null) && ((viewTypePath.NavigationProperty == "StereoType") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))) {
         // The stereotype table takes the parent's revision flag, so both sides of the join are
         // either revision tables or current tables.
         var rootTable = GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable);
         // Joins IElement.StereoTypeID to IStereoType.IStereoTypeID under the navigation path the
         // caller passed in.
         return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", rootTable, null, "IStereoTypeID") {
            IsBuiltIn = true
         };
      }
      return null;
   }
   public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute) {
      // The customized attribute's display name wins when one is given; otherwise the raw
      // attribute name is shown.
      string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
      // Matching is exact and case-sensitive. For example "StereoType Name" (with a space)
      // resolves to the built-in key "StereoTypeName", which CreateViewDatas then looks up in
      // BuiltInPropertyQueryResultAliases.
      if (viewAttribute.Name == "Name") {
         return CreateNameProperty(attributeTable, viewAttribute, displayName);
      }

      if (viewAttribute.Name == "TimeStamp") {
         return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
      }

      if (viewAttribute.Name == "StereoType Name") {
         return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
      }

      if (viewAttribute.Name == "StereoType Id") {
         return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
      }

      if (viewAttribute.Name == "StereoTypeHierarchy") {
         return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
      }

      // Any attribute name other than the five handled above is rejected with an exception rather
      // than ignored.
      throw new Exception("Invalid property name");
   }
   /// <summary>
   /// A null parentViewDataResultRow means top-level rows; otherwise only the sub-query rows
   /// belonging to that parent row are turned into view data.
   /// </summary>
   public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow) {
      var viewDatas = new List<ViewData>();
      IEnumerable<Hashtable> subQueryViewDataResultRows;
      if (parentViewDataResultRow == null) {
         subQueryViewDataResultRows = GetBaseQueryResultRows(queryResult);
      } else {
         subQueryViewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
      }

      // With no rows to read, the result is an empty list rather than null.
      if (subQueryViewDataResultRows == null) {
         return viewDatas;
      }

      foreach(var viewDataResultRow in subQueryViewDataResultRows) {
         RequirementsWithVersionControlCommitsPackageViewData viewData = new RequirementsWithVersionControlCommitsPackageViewData();
         // The query id comes from the customized view type when one exists, else from the base
         // view type.
         viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
         viewData.DataServiceKind = DataServiceKind.TreeQueryService;
         // The entity id is built from the row and the query's context revision point, so the same
         // element read at different revision points gets different ids.
         viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);

         // Columns are found through the aliases registered for built-in properties, so Name,
         // TimeStamp and StereoTypeName must all have been created by CreateProperty for these
         // lookups to find them.
         viewData.Name = (string)(viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]]);
         viewData.TimeStamp = (DateTime)(viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]]);
         viewData.StereoTypeName = (string)(viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]]);
         viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType");
         // Columns not mapped to a built-in property are carried along as additional values.
         viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

         // Child collections are filled from sub-query results already held in queryResult; no new
         // SQL runs here.
         CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
         // Starts with an empty extension collection so that LoadSubTree can always walk
         // AdditionalChildRows.
         viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
         viewDatas.Add(viewData);
      }

      // Runs as a second pass once all rows are built. For each view data it queries the
      // stereotype entity by StereoTypeId and asks it for its hierarchy, since that value never
      // comes from SQL.
      foreach (var viewData in viewDatas.OfType<RequirementsWithVersionControlCommitsPackageViewData>()) {
         viewData.StereoTypeHierarchy = EntityService.QueryEntity<IStereoType>(session, viewData.StereoTypeId).GetStereoTypeHierarchy(session);
      }

      return viewDatas;
   }
   private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsWithVersionControlCommitsPackageViewData viewData, Hashtable viewDataSqlResultRow) {
      // Compositions whose child is not a tree-query view type are skipped here and in the other
      // loops below.
      foreach(ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {
         var childViewType = viewTypeComposition.ChildViewType;
         if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
            continue;
         }

         var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

         // The sub-query key identifies this composition's results within the parent query result.
         string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
         // Requirements are always loaded eagerly. When no sub-query result exists under the key,
         // the Requirements collection is left unset.
         if (viewTypeComposition.ChildRoleName == "Requirements") {
            TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);
            if (subQueryResult != null) {
               // The child service for the Requirements role must be a
               // RequirementsWithVersionControlCommitsRequirementViewTreeGridService, or the cast
               // throws.
               var requirementsViewDatas = ((RequirementsWithVersionControlCommitsRequirementViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
               viewData.Requirements = new ViewDataCollection<RequirementsWithVersionControlCommitsRequirementViewData>(
                  requirementsViewDatas.Cast<RequirementsWithVersionControlCommitsRequirementViewData>().ToList());
            }
         }

         // Packages either come from an executed sub-query or, when that is missing, from a lazy
         // result that only records whether children exist.
         if (viewTypeComposition.ChildRoleName == "Packages") {
            TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);
            if (subQueryResult != null) {
               // Nested packages recurse into another instance of this same service type, passing
               // this row as the parent row.
               var packagesViewDatas = ((RequirementsWithVersionControlCommitsPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
               viewData.Packages = new LazyViewDataCollection<RequirementsWithVersionControlCommitsPackageViewData>(
                  packagesViewDatas.Cast<RequirementsWithVersionControlCommitsPackageViewData>().ToList());
            } else {
               var lazySubQueryResult = LazySubQueryResult(queryResult, subQueryKey);
               if (lazySubQueryResult != null) {
                  // The lookup uses the original entity id, without its revision part.
                  var lazyLoadChildren = lazySubQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId));
                  if (lazyLoadChildren) {
                     // The count passed here is 1 when the lazy result reports children for this
                     // package and 0 otherwise; the children themselves are fetched later by
                     // LoadViewDataForLazyChildCollections.
                     viewData.Packages = new LazyViewDataCollection<RequirementsWithVersionControlCommitsPackageViewData>(1);
                  } else {
                     viewData.Packages = new LazyViewDataCollection<RequirementsWithVersionControlCommitsPackageViewData>(0);
                  }
               }
            }
         }
      }
   }
   /// <summary>
   /// The order matters: the base query runs first, then its sub-queries, then the manual
   /// composition sub-queries. CreateViewDatas then reads all of their results, starting from the
   /// top-level rows (null parent row).
   /// </summary>
   public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
      var querySqlService = new TreeQuerySqlService(session, query);
      querySqlService.ExecuteSqlBaseQuery(queryContext);
      querySqlService.ExecuteSqlSubQueries();
      ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
   }
   /// <summary>
   /// Fetches nested packages that were left lazy. It queries the child view type for elements
   /// whose IElement.OwnerID equals this package's original id.
   /// </summary>
   public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithVersionControlCommitsPackageViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters) {
      foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions) {
         var childViewType = viewTypeComposition.ChildViewType;
         if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
            continue;
         }

         var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
         if (viewTypeComposition.ChildRoleName == "Packages") {
            // Skips the query when Packages is already loaded. A null collection is queried as
            // well.
            if ((viewData.Packages == null) || (!viewData.Packages.IsLoaded)) {
               var queryService = (RequirementsWithVersionControlCommitsPackageViewTreeGridService)GetTreeGridQueryService(session, childViewType);
               string viewSourceElementId = GetOriginalId(viewData.EntityId);
               // The child query runs at the revision point encoded in the parent's entity id, so
               // children are read from the same revision as their parent.
               var sourceElementRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
               var query = queryService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, sourceElementRevisionPoint, queryDepth, filters);
               var queryContext = new TreeQueryContext();
               // The context property is IElement.OwnerID and the context identifier is the parent
               // id, which limits the result to direct children of this package.
               queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
               queryContext.ContextConditionIdentifiers = new List<string>() {
                              viewSourceElementId
                           };
               queryContext.IgnoreWhereCondition = IgnoreWhereCondition;
               List<RequirementsWithVersionControlCommitsPackageViewData> subTreeViewDatas;
               // Unless the request asks to refresh all lazy children, only the child rows it
               // names are queried. An empty or missing list of requested ids leaves the query
               // unrestricted.
               if ((subTreeRequest != null) && !subTreeRequest.RefreshAllLazyChildren) {
                  var requestedChildRowIds = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, queryService.ViewDataType.FullName);

                  if ((requestedChildRowIds != null) && (requestedChildRowIds.Count > 0)) {
                     // Requested ids are stripped to original ids to match element identifiers.
                     queryContext.ElementIdentifiers = requestedChildRowIds.Select(GetOriginalId).ToList();
                  }
               }

               // Runs the full query cycle of QueryViewData, so the fetched children get their own
               // eager and lazy collections in turn.
               subTreeViewDatas = queryService.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType).Cast<RequirementsWithVersionControlCommitsPackageViewData>().ToList();
               viewData.Packages = new LazyViewDataCollection<RequirementsWithVersionControlCommitsPackageViewData>(subTreeViewDatas);
            }
         }
      }

      // Resets the extension rows to empty and marks the lazy children as loaded, even when no
      // Packages composition was processed.
      viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
      viewData.AreLazyChildrenLoaded = true;
   }
   /// <summary>
   /// Loads lazy children of this row and then walks its children with depth reduced by one. A
   /// non-null request limits the walk to the children it names.
   /// </summary>
   public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters) {
      var rootViewData = viewData as RequirementsWithVersionControlCommitsPackageViewData;
      if (rootViewData == null) {
         // Only package view data is accepted; any other view data type throws.
         throw new ArgumentException("view data must be of type RequirementsWithVersionControlCommitsPackageViewData", "viewData");
      }

      if (subTreeRequest == null) {
         // Without a request, depth bounds the recursion. For example, at depth 2 this row and its
         // children load their packages, and the grandchildren, called with depth 0, return at
         // once.
         if (depth == 0) {
            return;
         }

         LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, rootViewData, subTreeRequest, depth, filters);
      } else {
         // A request marked DontRefresh stops the whole subtree, and lazy children are reloaded
         // only when the request says they were loaded before. With a request present, depth is
         // not checked.
         if (subTreeRequest.DontRefresh) {
            return;
         }

         if (subTreeRequest.AreLazyChildrenLoaded) {
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, rootViewData, subTreeRequest, depth, filters);
         }
      }

      foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions) {
         var childViewType = viewTypeComposition.ChildViewType;
         if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
            continue;
         }

         var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
         var childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

         IEnumerable<ViewData> childViewDatas = null;
         // Both roles write to the same variable; each composition yields at most one child list.
         if ((viewTypeComposition.ChildRoleName == "Requirements") && (rootViewData.Requirements != null)) {
            childViewDatas = rootViewData.Requirements.Items;
         }

         if ((viewTypeComposition.ChildRoleName == "Packages") && (rootViewData.Packages != null)) {
            childViewDatas = rootViewData.Packages.Items;
         }

         if (childViewDatas != null) {
            foreach(var childViewData in childViewDatas) {
               if (subTreeRequest == null) {
                  // Without a request, every child is loaded with the reduced depth.
                  childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
               } else {
                  SubTreeRequest subSubTreeRequest;
                  // With a request, only children that have their own sub-request, found by
                  // ViewDataId, are descended into.
                  if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subSubTreeRequest)) {
                     childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subSubTreeRequest, depth - 1, filters);
                  }
               }
            }
         }
      }

      if (rootViewData.AdditionalChildRows != null) {
         // Extension rows are loaded with the same reduced depth and the same request.
         LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, rootViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
      }
   }
   /// <summary>
   /// Tells a child query how its rows link to the parent query's rows.
   /// </summary>
   public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {
      // Children of a package row are linked through their IElement.OwnerID, matched against the
      // parent IPackage id. The OwnerID property is added to the child query but hidden from the
      // grid.
      if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsPackageViewData") {
         thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
         thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
         thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
         var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID");
         contextProperty.IsHidden = true;
         thisQuery.TreeQueryProperties.Add(contextProperty);
         thisQuery.ContextProperty = contextProperty;
      }

      // Under the RequirementsWithVersionControlCommitsViewData parent, the child query links
      // through its own element id instead of an owner column.
      if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsViewData") {
         thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
         thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
         thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
         thisQuery.ContextPropertyIsElementId = true;
      }
   }
   public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
      // Only the Packages role under a package row is lazy; this matches the lazy branch in
      // CreateChildViewDatasForViewCompositions.
      if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsPackageViewData" && viewTypeComposition.ChildRoleName == "Packages") {
         return true;
      }

      return false;
   }
   public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
      // No composition of this view is treated as manual.
      return false;
   }
   public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
      // The same Packages composition is reported as using hierarchical ids, the
      // HierarchicalOwnerId path set on the IElement table.
      if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsPackageViewData" && viewTypeComposition.ChildRoleName == "Packages") {
         return true;
      }

      return false;
   }
   public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter) {
      // This service returns no grid for this entry point.
      return null;
   }
   public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable) {
      // Picks the revision table or the current table by name; the entity name stays "IPackage" in
      // both cases.
      TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);
      if (getRevisionTable) {
         result.TableIdentifierField = "IPackageRevisionID";
         // In revision tables the row id and the entity id are separate columns, and a revision
         // point column ties each row to a revision.
         result.EntityIdentifierField = "IPackageID";
         result.RevisionPointIdentifierField = "IPackageRevisionPointID";
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      } else {
         result.TableIdentifierField = "IPackageID";
         // In current tables the entity id is the table's own id column.
         result.EntityIdentifierField = result.TableIdentifierField;
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      {
         // Every package table gets an IElement base table aliased with a suffix (alias "P" gives
         // "P_IElement"). BaseTableByEntityName("IElement") relies on it to reach Name, TimeStamp,
         // StereoTypeID and OwnerID.
         var subTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
         result.BaseTable = subTable;
      }
      return result;
   }
   public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable) {
      TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
      if (getRevisionTable) {
         result.TableIdentifierField = "IElementRevisionID";
         result.EntityIdentifierField = "IElementID";
         result.RevisionPointIdentifierField = "IElementRevisionPointID";
         // Only revision tables carry the revision kind and deleted stub columns.
         result.RevisionKindField = "RevisionKind";
         result.DeletedRevisionStubField = "DeletedRevisionStub";
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
         result.VersionField = "Version";
      } else {
         result.TableIdentifierField = "IElementID";
         result.EntityIdentifierField = result.TableIdentifierField;
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
         result.VersionField = "Version";
      }
      // Set for both table kinds: the hierarchical owner path column, and the StereoTypeID column
      // that keys user-defined properties.
      result.HierarchyIdPathField = "HierarchicalOwnerId";
      result.IsElementUserdefinedPropertiesOwner = true;
      result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
      return result;
   }
   public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable) {
      // The stereotype table has no base table, so it is used directly as the join target.
      TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
      if (getRevisionTable) {
         result.TableIdentifierField = "IStereoTypeRevisionID";
         result.EntityIdentifierField = "IStereoTypeID";
         result.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
         result.RevisionKindField = "RevisionKind";
         result.DeletedRevisionStubField = "DeletedRevisionStub";
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
         result.VersionField = "Version";
      } else {
         result.TableIdentifierField = "IStereoTypeID";
         result.EntityIdentifierField = result.TableIdentifierField;
         result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
         result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
         result.VersionField = "Version";
      }
      return result;
   }
   protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters) {
      var hierarchicalSuperStereotypeId = "";
      var requiredType = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
      // Reads the hierarchical super-stereotype id of the global Requirement stereotype, which
      // serves as a prefix in the SQL below.
      var type = session.GetGlobalStereoTypeByFullTypeName(requiredType);
      hierarchicalSuperStereotypeId = type.HierarchicalSuperStereotypeId;
      // The EXISTS clause is true when the element owns at least one child element whose
      // stereotype's hierarchical id starts with the Requirement value, so stereotypes below
      // Requirement match too.
      var hasRequirementChildCondition = string.Format
         (" Exists ( " +
          " Select 'x' From IElement childRequirement" +
          " Inner Join IStereoType On childRequirement.StereoTypeID = IStereoType.IStereoTypeID " +
          " Where childRequirement.OwnerId = {0}.IElementId" +
          " And IStereoType.HierarchicalSuperStereotypeId  like '{1}%' )",
         "{JoinTableAlias}",
         hierarchicalSuperStereotypeId);

      // Wraps the SQL in a Param element that names the navigation path "Package" and the entity
      // type "IElement" as the condition context.
      var conditionParam = string.Format("<Param ConditionContextEntityNavigationPath=\"{0}\" ConditionContextEntityTypeName=\"{1}\">{2}</Param>",
         "Package",
         "IElement",
         hasRequirementChildCondition);

      // Hands the fragment to TreeQueryCustomSqlFragmentBuilder by its type name. The SqlCondition
      // is returned as the extra query filter, and the filters argument does not shape it.
      ConditionBase condition = new SqlCondition() {
         Type = typeof (TreeQueryCustomSqlFragmentBuilder).FullName,
         Param = conditionParam
      };
      return condition;
   }
}
}
