/*
 * Builds and reads tree-grid queries whose rows are ProjectUser entities and turns each result row
 * into a ProjectUserWorkloadCalculationViewData. QueryViewData runs the SQL base query, then the
 * sub-queries, then the manual composition sub-queries, and passes the combined result to
 * CreateViewDatas. CreateViewDatas maps each row to a view data and fills its ActivityResources
 * children through the resource calculation service. The GetQueryTable_* methods describe the live
 * or revision tables, and each one chains an IElement base table underneath.
 * CreateQueryJoinForViewTypePath and CreateProperty tell the query builder how to join to Project
 * or User and which column backs each attribute. LoadSubTree then walks the built view data tree,
 * passing one less depth to each child level.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RF = Ixtevo.RiaFramework;
using COM = Ixtevo.Objectif.Components;
using GTP5 = Ixtevo.Objectif.Components.TreeQueryComponent;
using DOM = Ixtevo.Objectif.Components.EntityComponent;
using DF5 = Ixtevo.Objectif.Components.ActivityComponent;
using MOPE = Ixtevo.Objectif.Components.EntityComponent.Entities;
using MOMA = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using MOWA = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using MOADF = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using MODD = Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using MORA = Ixtevo.RiaFramework.RiaServices;
using MOWC = Ixtevo.RiaFramework.RiaViewData;
using HTA = System.Collections;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  /// <summary>
  /// Plugs ProjectUser-specific table layouts, joins, properties and row mapping into the generic
  /// tree-grid pipeline of TreeGridServiceBase.
  /// </summary>
  public class ProjectUserWorkloadCalculationViewTreeGridService : COM.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
  {

    /// <summary>
    /// This is the concrete type that CreateViewDatas instantiates for every result row.
    /// </summary>
    public override Type ViewDataType { get { return typeof(COM.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData); } }

    /// <summary>
    /// Returns the ProjectUser table, or its ProjectUserRevision variant when getRevisionTable is
    /// true, under the given alias.
    /// </summary>
    public override COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
      return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
    }

    public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"; } }
    /// <summary>
    /// This matches the entity name that GetQueryTable_ProjectUser gives its table, and it is the
    /// name CreateQueryJoinForViewTypePath compares against.
    /// </summary>
    public override string SourceEntityTableName { get { return "PROJECTUSER"; } }


    /// <summary>
    /// Handles exactly two navigation paths, to Project and to User, and returns null for anything
    /// else. The caller must supply a parentTable whose base tables are already set, because the
    /// Project branch looks one up.
    /// </summary>
    public override COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery,
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable,
      COM.EntityComponent.Entities.ViewTypePath viewTypePath,
      COM.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath,
      string viewTypeNavigationPath
    )
    {
      // The Project join links the parent's IElement base table column OwnerID to the IElementID
      // of the new Project table's IElement base. This condition does not check the parent entity
      // name, so any parent table with an IElement base table qualifies.
      if (parentTable.BaseTableByEntityName("IElement") != null
          && viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
        return new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin(
          viewTypeNavigationPath,
          parentTable,
          "IElement", "OwnerID",
          GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID"
        ) { IsBuiltIn = true };
      else if (parentTable.EntityName == "PROJECTUSER"
          && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
        return new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin(
          viewTypeNavigationPath,
          parentTable,
          null, "USER",
          GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, (parentTable.IsRevisionTable ? "UserID" : "ID")
        ) { IsBuiltIn = true };

      // A null result tells the caller that this service does not know the path.
      return null;
    }

    /// <summary>
    /// Resolves a view attribute to a query property by its exact, case-sensitive name. Only
    /// "Project Id" and "User Id" are recognised.
    /// </summary>
    public override COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
      COM.EntityComponent.Entities.ViewAttribute viewAttribute,
      COM.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute
    )
    {
      // When a customized attribute exists, its DisplayName wins even if it is empty. Otherwise
      // the attribute's own name is shown.
      String displayName = customizedViewAttribute != null
                           ? customizedViewAttribute.DisplayName
                           : viewAttribute.Name;

      if (viewAttribute.Name == "Project Id")
        return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
      else if (viewAttribute.Name == "User Id")
        return CreateUserIdProperty(attributeTable, viewAttribute, displayName);


      // Any attribute name other than the two above fails here, so adding an attribute to the view
      // type requires a new branch.
      throw new Exception("Invalid property name");
    }

    /// <summary>
    /// Turns SQL result rows into view data objects for either the top level or the children of one
    /// parent row. The result is an empty list, not null, when there are no rows.
    /// </summary>
    public override List<RF.RiaViewData.ViewData> CreateViewDatas(
      MORA.RiaSession session, MOPE.ViewType viewType, COM.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey,
      GTP5.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, HTA.Hashtable parentViewDataResultRow
    )
    {
      var result = new List<RF.RiaViewData.ViewData>();

      IEnumerable<HTA.Hashtable> subQueryResultRows;
      // A null parent row selects the base query rows. Otherwise only the rows of the sub-query
      // identified by queryKey that belong to that parent row are used.
      if (parentViewDataResultRow == null)
         subQueryResultRows = GetBaseQueryResultRows(queryResult);
      else
         subQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

      if (subQueryResultRows == null)
        return result;

      foreach (var viewDataSqlResultRow in subQueryResultRows)
      {
        // QueryId identifies the customized view type when one is given, otherwise the view type.
        // EntityId is built from the source table at the query's context revision point. ProjectId
        // and UserId are read from the result columns named after the built-in properties that
        // CreateProjectIdProperty and CreateUserIdProperty define.
        var viewData = new COM.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData()
        {
          QueryId = MORA.EntityService.GetEntityId(session, customizedViewType != null ? customizedViewType : viewType),
          DataServiceKind = RF.RiaViewData.DataServiceKind.TreeQueryService,
          EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
          ProjectId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ProjectId", "PROJECT"),
          UserId = queryResult.GetResultEntityId(viewDataSqlResultRow, "UserId", "USER"),
          AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
        };

        // Child compositions are filled while the row is still at hand, because the sub-query rows
        // are matched to this parent row.
        CreateChildViewDatasForViewCompositions(
          session, viewType, customizedViewType,
          queryResult, viewData, viewDataSqlResultRow
        );
        // Starts every row with an empty collection of additional child rows. LoadSubTree later
        // iterates this collection's Items, so it must not stay null.
        viewData.AdditionalChildRows = new RF.RiaViewData.LazyViewDataCollection<RF.RiaViewData.ViewData>(0);

        result.Add(viewData);
      }

      return result;
    }

    /// <summary>
    /// Fills the composition collections of one view data from already-executed sub-query results.
    /// Only tree-query child view types with the role name ActivityResources are handled, and every
    /// other composition is passed over.
    /// </summary>
    private void CreateChildViewDatasForViewCompositions(
      MORA.RiaSession session, MOPE.ViewType viewType, COM.EntityComponent.Entities.CustomizedViewType customizedViewType,
      GTP5.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult,
      COM.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData viewData,
      HTA.Hashtable viewDataSqlResultRow
    )
    {
      foreach (var viewComposition in viewType.ChildViewTypeCompositions)
      {
        var childViewType = viewComposition.ChildViewType;
        if (MOMA.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
          // The sub-query key is derived from the composition so that it finds the result set
          // executed for that child in the same SQL run.
          var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);

          #region processing of other complex view type compositions
          if (viewComposition.ChildRoleName == "ActivityResources")
          {
            // When no result exists for this key, ActivityResources stays unset. LoadSubTree
            // checks for exactly that null.
            var subQueryResult = SubQueryResult(queryResult, subQueryKey);
            if (subQueryResult != null)
            {
              // The child service is cast to ResourceActivityCalculationViewTreeGridService, so a
              // different service registered for the child view type throws InvalidCastException.
              // Likewise, Cast throws if any returned item is not a
              // ResourceActivityCalculationViewData.
              var viewDatas = (((ResourceActivityCalculationViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, subQueryKey, subQueryResult, viewDataSqlResultRow));
              viewData.ActivityResources = new RF.RiaViewData.ViewDataCollection<COM.ActivityComponent.ActivityViewDatas.ResourceActivityCalculationViewData>(viewDatas.Cast<COM.ActivityComponent.ActivityViewDatas.ResourceActivityCalculationViewData>().ToList());
            }
          }
          #endregion
        }
      }
    }

    /// <summary>
    /// Entry point for a full query. The order matters: sub-queries depend on the base query's
    /// rows, and CreateViewDatas reads every result set from sqlService.Result, so all three
    /// execution steps must finish before the mapping starts.
    /// </summary>
    public override IEnumerable<RF.RiaViewData.ViewData> QueryViewData(
      MORA.RiaSession session,
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query,
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext,
      MOPE.ViewType viewType, COM.EntityComponent.Entities.CustomizedViewType customizedViewType
    )
    {
      var sqlService = new COM.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
      sqlService.ExecuteSqlBaseQuery(queryContext);
      sqlService.ExecuteSqlSubQueries();
      this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
      // Passing a null parent row makes CreateViewDatas start from the base query rows.
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
    }

    /// <summary>
    /// Resets the additional child rows to an empty collection and marks the lazy children as
    /// loaded. The request, depth and filters arguments are not read here.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(
      MORA.RiaSession session, COM.EntityComponent.Entities.CustomizedViewType customizedViewType, MOPE.ViewType viewType,
      COM.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData viewData,
      SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters
    )
    {
      foreach (var viewComposition in viewType.ChildViewTypeCompositions)
      {
      }

      viewData.AdditionalChildRows = new RF.RiaViewData.LazyViewDataCollection<RF.RiaViewData.ViewData>(0);
      viewData.AreLazyChildrenLoaded = true;
    }

    public override void LoadSubTree(
      MORA.RiaSession session, COM.EntityComponent.Entities.CustomizedViewType customizedViewType, MOPE.ViewType viewType,
      RF.RiaViewData.ViewData viewData,
      SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters
    )
    {
      // Only ProjectUserWorkloadCalculationViewData can be walked here, because the children are
      // read from its ActivityResources property.
      var projectUserWorkloadCalculationViewData = viewData as COM.ActivityComponent.ActivityViewDatas.ProjectUserWorkloadCalculationViewData;
      if (projectUserWorkloadCalculationViewData == null)
        throw new ArgumentException("view data must be of type ProjectUserWorkloadCalculationViewData", "viewData");

      #region load lazy collections
      // Without a request, depth alone limits the walk. For example, depth 0 returns at once,
      // while depth 2 reloads the lazy collections here and passes 1 to each child.
      if (subTreeRequest == null)
      {
        if (depth == 0)
          return;

        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectUserWorkloadCalculationViewData, subTreeRequest, depth, filters);
      }
      else
      {
        // DontRefresh stops the whole walk for this node, including its children and extension
        // rows.
        if (subTreeRequest.DontRefresh)
          return;

        // With a request, the lazy collections are reloaded only if the request says they were
        // loaded on the client, and depth is never checked against 0. The shape of the request
        // tree therefore bounds the recursion.
        if (subTreeRequest.AreLazyChildrenLoaded)
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectUserWorkloadCalculationViewData, subTreeRequest, depth, filters);
      }
      #endregion

      #region load sub tree
      // Walks every tree-query child composition and hands each child view data to the service
      // registered for its view type, with one less depth.
      foreach (var viewComposition in viewType.ChildViewTypeCompositions)
      {
        var childViewType = viewComposition.ChildViewType;
        if (MOMA.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
          var treeGridQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);

          IEnumerable<RF.RiaViewData.ViewData> childViewDatas = null;
          #region processing of other complex view type compositions
          // Only ActivityResources children are walked. If CreateViewDatas found no sub-query
          // result for this row, the collection is null and nothing is visited.
          if (viewComposition.ChildRoleName == "ActivityResources" && projectUserWorkloadCalculationViewData.ActivityResources != null)
          {
            childViewDatas = projectUserWorkloadCalculationViewData.ActivityResources.Items;
          }
          #endregion

          if (childViewDatas != null)
            foreach (var childViewData in childViewDatas)
            {
              if (subTreeRequest == null)
                treeGridQueryService.LoadSubTree(session, customizedChildView, childViewType, childViewData, null, depth - 1, filters);
              else
              {
                SubTreeRequest childViewDataSubTree;
                // When a request is present, children that have no sub-request keyed by their
                // ViewDataId are skipped entirely.
                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childViewDataSubTree))
                {
                  treeGridQueryService.LoadSubTree(session, customizedChildView, childViewType, childViewData, childViewDataSubTree, depth - 1, filters);
                }
              }
            }
        }
      }

      #region additional child rows (view type extensions)
      // Extension rows receive the same request and one less depth, just like composition
      // children. After LoadViewDataForLazyChildCollections the collection is empty.
      if (projectUserWorkloadCalculationViewData.AdditionalChildRows != null)
        LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, projectUserWorkloadCalculationViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
      #endregion

      #endregion
    }

    /// <summary>
    /// When this ProjectUser query is nested under a USER-sourced query of the
    /// UserWorkloadCalculationViewData view, the parent's source table and its identifier field and
    /// alias become this query's parent context. A hidden long property over this table's USER
    /// column is added and becomes the context property, which ties each ProjectUser row to the
    /// parent user identifier set above. For any other parent, nothing is set.
    /// </summary>
    public override void SetQueryContextForViewTypeComposition(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery,
      COM.EntityComponent.Entities.ViewTypeComposition viewTypeComposition
    )
    {
      if (parentQuery.SourceTable.EntityName == "USER"
          && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserWorkloadCalculationViewData")
      {
        thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
        thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
        thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

        var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "USER") { IsHidden = true };
        thisQuery.TreeQueryProperties.Add(contextProperty);
        thisQuery.ContextProperty = contextProperty;
      }
    }

    /// <summary>
    /// No composition of this view type is loaded lazily, so the child results come from the same
    /// SQL run.
    /// </summary>
    public override bool IsLazyLoadViewTypeComposition(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
      MOPE.ViewType parentViewType,
      COM.EntityComponent.Entities.ViewTypeComposition viewTypeComposition
    )
    {
      return false;
    }

    /// <summary>
    /// No composition is treated as manual here.
    /// </summary>
    public override bool IsManualViewTypeComposition(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
      MOPE.ViewType parentViewType,
      COM.EntityComponent.Entities.ViewTypeComposition viewTypeComposition
    )
    {
      return false;
    }

    /// <summary>
    /// Child relationships are never resolved through the hierarchical id path.
    /// </summary>
    public override bool IsEntityRelationshipUsingHierarchicalId(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
      MOPE.ViewType parentViewType,
      COM.EntityComponent.Entities.ViewTypeComposition viewTypeComposition
    )
    {
      return false;
    }

    /// <summary>
    /// This service builds no tree grid from a context entity. The call returns null regardless of
    /// its arguments.
    /// </summary>
    public override RF.RiaViewData.ViewData QueryTreeGrid(MORA.RiaSession session, object contextEntity, long revisionPointId, RF.RiaViewData.ViewData contextViewData, IEnumerable<Filter> filter)
    {
      return null;
    }

    /// <summary>
    /// Describes the ProjectUser table for live or revision queries. In revision mode the row key,
    /// entity id and revision point are separate columns, while in live mode ID serves as both row
    /// key and entity id.
    /// </summary>
    public COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
    {

      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable tab = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        tab.TableIdentifierField = "ProjectUserRevisionID";
        tab.EntityIdentifierField = "ProjectUserID";
        tab.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        tab.TableIdentifierField = "ID";
        tab.EntityIdentifierField = tab.TableIdentifierField;
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      // The IElement base table gets the alias with "_IElement" appended, so alias "pu" yields
      // base alias "pu_IElement". The Project join relies on this base table through
      // BaseTableByEntityName.
      tab.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return tab;

    }


    /// <summary>
    /// Describes the shared IElement table that every entity table here uses as its base. Revision
    /// mode adds the revision point, revision kind and deleted-stub columns. Both modes carry
    /// Version, the HierarchicalOwnerId path and user-defined property ownership keyed by
    /// StereoTypeID.
    /// </summary>
    public COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable tab = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        tab.TableIdentifierField = "IElementRevisionID";
        tab.EntityIdentifierField = "IElementID";
        tab.RevisionPointIdentifierField = "IElementRevisionPointID";
        tab.RevisionKindField = "RevisionKind";
        tab.DeletedRevisionStubField = "DeletedRevisionStub";
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        tab.VersionField = "Version";
      }
      else
      {
        tab.TableIdentifierField = "IElementID";
        tab.EntityIdentifierField = tab.TableIdentifierField;
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        tab.VersionField = "Version";
      }

      tab.HierarchyIdPathField = "HierarchicalOwnerId";
      tab.IsElementUserdefinedPropertiesOwner = true;
      tab.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

      return tab;
    }
    private COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProjectIdProperty(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
      COM.EntityComponent.Entities.ViewAttribute viewAttribute,
      string displayName
    )
    {
      // The backing column depends on the table kind: ProjectID on a revision table, ID on a live
      // table.
      var columnValueProperty = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
        attributeTable,
        typeof(long),
        viewAttribute.Name,
        displayName,
        attributeTable.IsRevisionTable ? "ProjectID" : "ID"
      );
      // This built-in name is the column name CreateViewDatas passes to GetResultEntityId when
      // reading ProjectId.
      columnValueProperty.BuiltInPropertyName = "ProjectId";
      columnValueProperty.IsBuiltInProperty = true;
      // The property is built in for row mapping and is marked not selectable.
      columnValueProperty.IsSelectable = false;
      return columnValueProperty;
    }

    private COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateUserIdProperty(
      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
      COM.EntityComponent.Entities.ViewAttribute viewAttribute,
      string displayName
    )
    {
      // Same pattern as the project id: UserID on a revision table, ID on a live table. The name
      // "UserId" below is the one CreateViewDatas reads.
      var columnValueProperty = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
        attributeTable,
        typeof(long),
        viewAttribute.Name,
        displayName,
        attributeTable.IsRevisionTable ? "UserID" : "ID"
      );
      columnValueProperty.BuiltInPropertyName = "UserId";
      columnValueProperty.IsBuiltInProperty = true;
      columnValueProperty.IsSelectable = false;
      return columnValueProperty;
    }
    /// <summary>
    /// Describes the Project table that the Project join targets, with the same live and revision
    /// layout as ProjectUser and its own IElement base table.
    /// </summary>
    public COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
    {

      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable tab = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        tab.TableIdentifierField = "ProjectRevisionID";
        tab.EntityIdentifierField = "ProjectID";
        tab.RevisionPointIdentifierField = "ProjectRevisionPointID";
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        tab.TableIdentifierField = "ID";
        tab.EntityIdentifierField = tab.TableIdentifierField;
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      tab.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return tab;

    }


    /// <summary>
    /// Describes the User table that the User join targets. In revision mode its entity id column
    /// UserID is the join's target field.
    /// </summary>
    public COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
    {

      COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable tab = new COM.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        tab.TableIdentifierField = "UserRevisionID";
        tab.EntityIdentifierField = "UserID";
        tab.RevisionPointIdentifierField = "UserRevisionPointID";
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        tab.TableIdentifierField = "ID";
        tab.EntityIdentifierField = tab.TableIdentifierField;
        tab.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
        tab.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      // The "_IElement" suffix keeps this base alias distinct from the ProjectUser and Project
      // base aliases in the same query.
      tab.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return tab;

    }

  }
}
