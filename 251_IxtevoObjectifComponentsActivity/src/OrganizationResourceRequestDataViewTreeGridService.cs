/*
 * Builds and runs tree-grid queries over resource requests and turns the SQL result rows into
 * OrganizationResourceRequestDataViewData objects. CreateProperty maps each view attribute to a
 * column on RESOURCEREQUEST or on a joined PROJECT table. The GetQueryTable_ methods describe
 * those tables, each layered on an IElement base table, in a current or a revision variant.
 * QueryViewData runs the base query, then the sub-queries, then the manual composition sub-queries
 * on one TreeQuerySqlService, and hands the result to CreateViewDatas. CreateViewDatas reads each
 * row through the aliases registered under the built-in property names set in the
 * Create...Property methods, so those names and the keys read back must stay identical.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  /// <summary>
  /// Tree-grid query service whose source entity is ResourceRequest and whose rows are
  /// OrganizationResourceRequestDataViewData objects.
  /// </summary>
  public class OrganizationResourceRequestDataViewTreeGridService : TreeGridServiceBase
  {
#region DerivedFromTreeGridServiceBase
    #region Abstract
    #region QueryCommon
    /// <summary>
    /// CreateViewDatas instantiates exactly this type, and LoadSubTree rejects any other view data
    /// type.
    /// </summary>
    public override Type ViewDataType
    {
      get { return typeof (OrganizationResourceRequestDataViewData); }
    }


    /// <summary>
    /// Wraps GetQueryTable_ResourceRequest, so the source table always has an IElement base table
    /// aliased as aliasName plus "_IElement".
    /// </summary>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
      return GetQueryTable_ResourceRequest(aliasName, getRevisionTable);
    }


        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest"; }
        }

        public override string SourceEntityTableName
        {
            get { return "RESOURCEREQUEST"; }
        }


    /// <summary>
    /// Supports only the Project navigation from a table that has an IElement base. It joins the
    /// parent's IElement.OwnerID to the project's IElement.IElementID. Every other path, and any
    /// parent without an IElement base, gets null.
    /// </summary>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
    {
      #region NavigationProperty Project
      // The join reads OwnerID from the parent's IElement base table, so the parent table must
      // have one.
      if (parentTable.BaseTableByEntityName("IElement") != null)
      {
        if (viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
        {
          // The project table takes the parent's revision flag, so a revision query joins
          // ProjectRevision and a current query joins PROJECT. Its alias comes from
          // CreateTableAlias, so repeated joins within one query get distinct names.
          return new TreeQueryJoin(
            viewTypeNavigationPath,
            parentTable, "IElement", "OwnerID",
            GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID")
            {IsBuiltIn = true};
        }
      }
      #endregion

      return null;
    }

    
    public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
    {
      // A customized attribute's display name wins over the raw attribute name.
      string columnDisplayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
      #region WorkTime
      if (viewAttribute.Name == "WorkTime")
      {
        return CreateWorkTimeProperty(attributeTable, viewAttribute, columnDisplayName);
      }
      #endregion
      #region DateFrom
      if (viewAttribute.Name == "DateFrom")
      {
        return CreateDateFromProperty(attributeTable, viewAttribute, columnDisplayName);
      }
      #endregion
      #region DateTo
      if (viewAttribute.Name == "DateTo")
      {
        return CreateDateToProperty(attributeTable, viewAttribute, columnDisplayName);
      }
      #endregion
      #region Project Id
      if (viewAttribute.Name == "Project Id")
      {
        return CreateProjectIdProperty(attributeTable, viewAttribute, columnDisplayName);
      }
      #endregion
      #region ProjectKind
      if (viewAttribute.Name == "ProjectKind")
      {
        return CreateProjectKindProperty(attributeTable, viewAttribute, columnDisplayName);
      }
      #endregion
      // Names are matched exactly, so any other spelling, such as "worktime" or "ProjectId", ends
      // here.
      throw new Exception("Invalid property name");
    }
    #endregion


    #region Query
    /// <summary>
    /// With no parent row, the base query rows are used. With a parent row, only the sub-query rows
    /// under queryKey that belong to that parent are used. If there are no rows, the result is an
    /// empty list rather than null.
    /// </summary>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
    {
      var viewDataList = new List<ViewData>();
      IEnumerable<Hashtable> queryRows;
      if (parentViewDataResultRow == null)
        queryRows = GetBaseQueryResultRows(queryResult);
      else
        queryRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

      if (queryRows == null)
      {
        return viewDataList;
      }

      foreach (Hashtable viewDataSqlResultRow in queryRows)
      {
        // The casts unbox, so each column value must be a boxed value of the target type. WorkTime
        // needs a long. The dates accept null or a DateTime. ProjectKind accepts the enum or its
        // underlying integral type. QueryId uses the customized view type when one is given, and
        // the plain view type otherwise. ProjectId is read through GetResultEntityId rather than
        // the alias table.
        var viewData = new OrganizationResourceRequestDataViewData
         {
            QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
            DataServiceKind = DataServiceKind.TreeQueryService,
            EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
            WorkTime = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkTime"]],
            DateFrom = (DateTime?)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DateFrom"]],
            DateTo = (DateTime?)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DateTo"]],
            ProjectId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ProjectId", "PROJECT"),
            ProjectKind = (ProjectKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]],
            AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
          };

        // The view data is passed in after it is fully built, so child processing can read its
        // fields.
        CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
        // Each row gets a non-null AdditionalChildRows. LoadSubTree only loads view type
        // extensions when this is non-null.
        viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

        viewDataList.Add(viewData);
      }
      return viewDataList;
    }


    /// <summary>
    /// For each child composition whose child view type is a tree-query view type, resolves the
    /// customized child view type and the query key for that composition.
    /// </summary>
    private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationResourceRequestDataViewData viewData, Hashtable viewDataSqlResultRow)
    {
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
        if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
        {
          CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
          string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
        }
      }
    }


    /// <summary>
    /// All three query steps share one TreeQuerySqlService, so their results end up in one Result.
    /// The null parent row makes CreateViewDatas read the base rows.
    /// </summary>
    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
      var queryService = new TreeQuerySqlService(session, query);
      queryService.ExecuteSqlBaseQuery(queryContext);
      queryService.ExecuteSqlSubQueries();
      ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
    }


    /// <summary>
    /// Replaces AdditionalChildRows with a new empty lazy collection and marks the lazy children as
    /// loaded. A later request whose AreLazyChildrenLoaded is set runs this again.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationResourceRequestDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
    {
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
      }
      // additional child rows
      viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
      viewData.AreLazyChildrenLoaded = true;
    }


    /// <summary>
    /// Expands one row's subtree. Without a request, depth counts the remaining levels: at 0 it
    /// stops at once, otherwise it loads the lazy children and recurses with depth - 1. With a
    /// request, DontRefresh stops everything, and lazy children are reloaded only when the request
    /// asks for them. For example, depth 2 with no request loads this row's lazy children and
    /// passes depth 1 to children and extensions, which load theirs and stop at 0.
    /// </summary>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
    {
      var viewDataDerived = viewData as OrganizationResourceRequestDataViewData;
      if (viewDataDerived == null)
        throw new ArgumentException("view data must be of type OrganizationResourceRequestDataViewData", "viewData");

      if (subTreeRequest == null)
      { // if no request, do not expand recursively
        if (depth == 0)
          return;
        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataDerived, subTreeRequest, depth, filters);
      }
      else
      { // load sub tree as requested...
        if (subTreeRequest.DontRefresh)
          return;
        if (subTreeRequest.AreLazyChildrenLoaded)
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataDerived, subTreeRequest, depth, filters);
      }

      #region tree query view compositions
      foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = viewTypeComposition.ChildViewType;

        if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

          // Looks up the service for the child view type, so recursion runs that type's own
          // LoadSubTree.
          TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

          IEnumerable<ViewData> childViewDatas = null;
          if (childViewDatas != null)
          {
            foreach (ViewData childViewData in childViewDatas)
            {
              if (subTreeRequest == null)
                treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
              else
              {
                SubTreeRequest childSubTreeRequest;
                // When a request is given, only children whose ViewDataId has a sub-request are
                // expanded. Each child gets its own sub-request.
                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                  treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
              }
            }
          }
        }
      }
      #endregion

      // load data view type extensions (view data view types)
      if (viewDataDerived.AdditionalChildRows != null)
        LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataDerived.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
    }


    /// <summary>
    /// Applies only when the parent query's source is RESOURCEPOOL and the parent view type is the
    /// resource pool view data. The child query then takes the parent's entity identifier as its
    /// context identifier. A hidden long column RESOURCEPOOL on this query's source table becomes
    /// its context property, which links each request row to a pool row.
    /// </summary>
    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
    {
      if (parentQuery.SourceTable.EntityName == "RESOURCEPOOL"
        && viewTypeComposition.ParentViewType.FullyQualifiedName ==
        "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationResourcePoolDataViewData")
      {
        thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
        thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
        thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
        // IsHidden keeps the helper column in the query without showing it as a grid column.
        var columnValueProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "RESOURCEPOOL") { IsHidden = true };
        thisQuery.TreeQueryProperties.Add(columnValueProperty);
        thisQuery.ContextProperty = columnValueProperty;
      }
    }


    /// <summary>
    /// No composition under this view type is loaded lazily.
    /// </summary>
    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }
    

      /// <summary>
      /// Returns null for every context and filter.
      /// </summary>
      public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData,
      IEnumerable<Filter> filter)
    {
      return null;
    }
    #endregion

    #region QueryBuiltin
    /// <summary>
    /// The revision variant reads ResourceRequestRevision, keeping separate row, entity and
    /// revision point identifiers. The current variant uses ID for both row and entity identity.
    /// Both get an IElement base table; for example, alias "R" gives base alias "R_IElement".
    /// </summary>
    public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
    {
      var resourceRequestQueryTable = new TreeQueryTable(getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        resourceRequestQueryTable.TableIdentifierField = "ResourceRequestRevisionID";
        resourceRequestQueryTable.EntityIdentifierField = "ResourceRequestID";
        resourceRequestQueryTable.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
        resourceRequestQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
        resourceRequestQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        resourceRequestQueryTable.TableIdentifierField = "ID";
        resourceRequestQueryTable.EntityIdentifierField = resourceRequestQueryTable.TableIdentifierField;
        resourceRequestQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
        resourceRequestQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      resourceRequestQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return resourceRequestQueryTable;
    }


    /// <summary>
    /// Same layout as the resource request table, but for PROJECT and ProjectRevision. The revision
    /// variant identifies the entity by ProjectID, and the current one by ID.
    /// </summary>
    public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
    {
      TreeQueryTable projectQueryTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        projectQueryTable.TableIdentifierField = "ProjectRevisionID";
        projectQueryTable.EntityIdentifierField = "ProjectID";
        projectQueryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
        projectQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
        projectQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        projectQueryTable.TableIdentifierField = "ID";
        projectQueryTable.EntityIdentifierField = projectQueryTable.TableIdentifierField;
        projectQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        projectQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
      projectQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

      return projectQueryTable;
    }


    /// <summary>
    /// Maps WorkTime to the WORKTIME column as a long. The built-in name "WorkTime" is the key
    /// CreateViewDatas uses to find its result alias.
    /// </summary>
    private TreeQueryProperty CreateWorkTimeProperty(TreeQueryTable attributeTable,
      ViewAttribute viewAttribute, string displayName)
    {
      return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKTIME")
      {
        BuiltInPropertyName = "WorkTime",
        IsBuiltInProperty = true
      };
    }


    /// <summary>
    /// Maps DateFrom to DATEFROM as a nullable date under the built-in name "DateFrom".
    /// </summary>
    private TreeQueryProperty CreateDateFromProperty(TreeQueryTable attributeTable,
      ViewAttribute viewAttribute, string displayName)
    {
      return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATEFROM")
      {
        BuiltInPropertyName = "DateFrom",
        IsBuiltInProperty = true
      };
    }


    /// <summary>
    /// Describes the shared IElement base table. The revision variant adds the revision point,
    /// revision kind and deleted-stub fields. Both variants carry Version, the HierarchicalOwnerId
    /// path and StereoTypeID for user-defined element properties.
    /// </summary>
    public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
      TreeQueryTable element = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
      if (getRevisionTable)
      {
        element.TableIdentifierField = "IElementRevisionID";
        element.EntityIdentifierField = "IElementID";
        element.RevisionPointIdentifierField = "IElementRevisionPointID";
        element.RevisionKindField = "RevisionKind";
        element.DeletedRevisionStubField = "DeletedRevisionStub";
        element.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        element.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        element.VersionField = "Version";
      }
      else
      {
        element.TableIdentifierField = "IElementID";
        element.EntityIdentifierField = element.TableIdentifierField;
        element.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        element.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        element.VersionField = "Version";
      }
      element.HierarchyIdPathField = "HierarchicalOwnerId";
      element.IsElementUserdefinedPropertiesOwner = true;
      element.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

      return element;
    }


    /// <summary>
    /// Maps DateTo to DATETO as a nullable date under the built-in name "DateTo".
    /// </summary>
    private TreeQueryProperty CreateDateToProperty(TreeQueryTable attributeTable,
      ViewAttribute viewAttribute, string displayName)
    {
      return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATETO")
      {
        BuiltInPropertyName = "DateTo",
        IsBuiltInProperty = true
      };
    }


    /// <summary>
    /// No composition under this view type gets manual sub-query handling.
    /// </summary>
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }

    /// <summary>
    /// No composition under this view type relates its entities through the hierarchical id path.
    /// </summary>
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }
    #endregion
    #endregion
#endregion

    /// <summary>
    /// Maps ProjectKind to the PROJECTKIND column, typed as the ProjectKind enum. CreateViewDatas
    /// casts the value to that enum.
    /// </summary>
    private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable,
      ViewAttribute viewAttribute, string displayName)
    {
      return new TreeQueryColumnValueProperty(attributeTable, typeof(ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND")
      {
        BuiltInPropertyName = "ProjectKind",
        IsBuiltInProperty = true
      };
    }

    /// <summary>
    /// The column follows the given table's revision flag: ProjectID on a revision table, ID on a
    /// current one. These match the entity identifier fields set in GetQueryTable_Project.
    /// IsSelectable is false, and CreateViewDatas reads it as the PROJECT entity id under
    /// "ProjectId".
    /// </summary>
    private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable,
        ViewAttribute viewAttribute, string displayName)
    {
      return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID")
      {
        BuiltInPropertyName = "ProjectId",
        IsBuiltInProperty = true,
        IsSelectable = false
      };
    }
  }
}
