/*
 * Describes activity-resource workload rows as a tree query and turns the query results into
 * ActivityResourceWorkloadCalculationViewData objects. CreateProperty maps each supported view
 * attribute to a column on the ACTIVITYRESOURCE table, its revision table or its IElement base
 * table. CreateQueryJoinForViewTypePath adds joins to the project group, project user and resource
 * request tables. QueryViewData runs the SQL base query and its subqueries, then CreateViewDatas
 * reads each result row through the aliases registered for the built-in properties and attaches
 * working-time child rows from a subquery. LoadSubTree then walks those children recursively,
 * passing them a smaller depth.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
  public class ActivityResourceWorkloadCalculationViewTreeGridService : TreeGridServiceBase
  {
    /// <summary>
    /// Keys shared by the property factories and CreateViewDatas. Each factory stores one of these
    /// as BuiltInPropertyName, and CreateViewDatas looks up the result alias under the same key. If
    /// the two sides disagree, the dictionary lookup fails when a row is read.
    /// </summary>
    private const string constPlannedWorkingTime = "PlannedWorkingTime";
    private const string constTotalPlannedWorkingTime = "TotalPlannedWorkingTime";
    private const string constPlannedWorkingTimeOnFirstDay = "PlannedWorkingTimeOnFirstDay";
    private const string constPlannedWorkingTimeOnLastDay = "PlannedWorkingTimeOnLastDay";
    private const string constProjectGroupId = "ProjectGroupId";
    private const string constProjectUserId = "ProjectUserId";
    private const string constResourceRequestId = "ResourceRequestId";
    private const string constTimeStamp = "TimeStamp";

    /// <summary>
    /// Maps the attribute to the PLANNEDWORKINGTIME column of the given table as a long. Marking it
    /// built-in is what places its alias in BuiltInPropertyQueryResultAliases under
    /// constPlannedWorkingTime.
    /// </summary>
    TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME")
        {
          BuiltInPropertyName = constPlannedWorkingTime,
          IsBuiltInProperty = true
        };

      return property;
    }

    /// <summary>
    /// Same shape as the planned-working-time factory, but it reads the TOTALPLANNEDWORKINGTIME
    /// column and registers under constTotalPlannedWorkingTime.
    /// </summary>
    TreeQueryProperty CreateTotalPlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "TOTALPLANNEDWORKINGTIME")
        {
          BuiltInPropertyName = constTotalPlannedWorkingTime,
          IsBuiltInProperty = true
        };

      return property;
    }

    /// <summary>
    /// Reads PLANNEDWORKINGTIMEONFIRSTDAY as a long. CreateViewDatas unboxes this column directly,
    /// so the column type has to stay long.
    /// </summary>
    TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONFIRSTDAY")
        {
          BuiltInPropertyName = constPlannedWorkingTimeOnFirstDay,
          IsBuiltInProperty = true
        };

      return property;
    }

    /// <summary>
    /// Reads PLANNEDWORKINGTIMEONLASTDAY as a long and registers under
    /// constPlannedWorkingTimeOnLastDay.
    /// </summary>
    TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEONLASTDAY")
      {
        BuiltInPropertyName = constPlannedWorkingTimeOnLastDay,
        IsBuiltInProperty = true
      };

      return property;
    }

    /// <summary>
    /// The column depends on the table mode. On a revision table it reads ProjectGroupID, and
    /// otherwise it reads ID. For example, a query with getRevisionTable true reads ProjectGroupID
    /// from ActivityResourceRevision.
    /// </summary>
    TreeQueryProperty CreateProjectGroupIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectGroupID" : "ID")
      {
        BuiltInPropertyName = constProjectGroupId,
        IsBuiltInProperty = true
      };

      return property;
    }

    /// <summary>
    /// Picks the column the same way as the project-group factory: ProjectUserID on a revision
    /// table, ID otherwise.
    /// </summary>
    TreeQueryProperty CreateProjectUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectUserID" : "ID")
      {
        BuiltInPropertyName = constProjectUserId,
        IsBuiltInProperty = true
      };

      return property;
    }

    /// <summary>
    /// Picks the column the same way: ResourceRequestID on a revision table, ID otherwise.
    /// </summary>
    TreeQueryProperty CreateResourceRequestIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ResourceRequestID" : "ID")
      {
        BuiltInPropertyName = constResourceRequestId,
        IsBuiltInProperty = true
      };

      return property;
    }

    /// <summary>
    /// The view-data type this service produces; it matches the objects created in CreateViewDatas.
    /// </summary>
    public override System.Type ViewDataType
    {
      get { return typeof(ActivityResourceWorkloadCalculationViewData); }
    }

    /// <summary>
    /// Delegates to GetQueryTable_ActivityResource. The returned table's IElement base table gets
    /// the alias aliasName + "_IElement".
    /// </summary>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
      return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
    }

    public override string SourceEntityFullName
    {
      get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource"; }
    }

    public override string SourceEntityTableName
    {
      get { return "ACTIVITYRESOURCE"; }
    }

    /// <summary>
    /// Recognises three navigation paths from an ACTIVITYRESOURCE parent. The parent entity name,
    /// the navigation property and the full target type name must all match exactly. Any other
    /// combination returns null. Each join gets a fresh alias from treeQuery.CreateTableAlias and
    /// inherits the parent's revision mode, so a revision parent joins revision tables.
    /// </summary>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
    {
      if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "ProjectGroup" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
      {
        // The join field follows the parent's mode, as in the property factories: ProjectGroupID
        // on a revision parent, ID otherwise.
        return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTGROUP", GetQueryTable_ProjectGroup(treeQuery.CreateTableAlias("ProjectGroup"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectGroupID" : "ID") { IsBuiltIn = true };
      }
      else if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "ProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
      {
        return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTUSER", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectUserID" : "ID") { IsBuiltIn = true };
      }
      else if (parentTable.EntityName == "ACTIVITYRESOURCE" && viewTypePath.NavigationProperty == "ResourceRequest" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest")
      {
        return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "RESOURCEREQUEST", GetQueryTable_ResourceRequest(treeQuery.CreateTableAlias("ResourceRequest"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ResourceRequestID" : "ID") { IsBuiltIn = true };
      }
      return null;
    }

    /// <summary>
    /// Dispatches on the exact view attribute name. Three names contain a space, such as
    /// "ProjectGroup Id", and must match character for character. Any name not listed reaches the
    /// throw at the end, so a new attribute needs a branch here.
    /// </summary>
    public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute)
    {
      // A customized view attribute overrides the display name. When none is given (null), the raw
      // attribute name is shown.
      string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
      if (viewAttribute.Name == "PlannedWorkingTime")
      {
        return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "TotalPlannedWorkingTime")
      {
        return CreateTotalPlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "PlannedWorkingTimeOnFirstDay")
      {
        return CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "PlannedWorkingTimeOnLastDay")
      {
        return CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "ProjectGroup Id")
      {
        return CreateProjectGroupIdProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "ProjectUser Id")
      {
        return CreateProjectUserIdProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "ResourceRequest Id")
      {
        return CreateResourceRequestIdProperty(attributeTable, viewAttribute, displayName);
      }
      else if (viewAttribute.Name == "TimeStamp")
      {
        // Unlike the other factories, the timestamp is taken from the IElement base table rather
        // than from attributeTable itself.
        return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
      }
      // Unknown attribute names fail with a plain System.Exception, not a more specific type.
      throw new System.Exception("Invalid property name");
    }

    /// <summary>
    /// Builds one view data per result row. With no parent row it reads the base query's rows. With
    /// a parent row it reads only the subquery rows for that parent under queryKey. A null row set
    /// yields an empty list, not null.
    /// </summary>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
    {
      var list = new List<ViewData>();

      IEnumerable<Hashtable> rows;
      if (parentViewDataResultRow == null)
      {
        rows = GetBaseQueryResultRows(queryResult);
      }
      else
      {
        rows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
      }
      if (rows == null)
      {
        return list;
      }

      foreach (Hashtable tuple in rows)
      {
        // QueryId uses the customized view type when one is given and falls back to the view type.
        // The ?? operator needs the object cast to unify the two types.
        var viewData = new ActivityResourceWorkloadCalculationViewData
        {
          QueryId = EntityService.GetEntityId(session, (customizedViewType ?? (object) viewType)),
          DataServiceKind = DataServiceKind.TreeQueryService,
          EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, tuple, queryResult.TreeQuery.ContextRevisionPoint),
          PlannedWorkingTime = (long)tuple[queryResult.BuiltInPropertyQueryResultAliases[constPlannedWorkingTime]],
          TotalPlannedWorkingTime = (long)tuple[queryResult.BuiltInPropertyQueryResultAliases[constTotalPlannedWorkingTime]],
          PlannedWorkingTimeOnFirstDay = (long)tuple[queryResult.BuiltInPropertyQueryResultAliases[constPlannedWorkingTimeOnFirstDay]],
          PlannedWorkingTimeOnLastDay = (long)tuple[queryResult.BuiltInPropertyQueryResultAliases[constPlannedWorkingTimeOnLastDay]],
          ProjectGroupId = queryResult.GetResultEntityId(tuple, constProjectGroupId, "PROJECTGROUP"),
          ProjectUserId = queryResult.GetResultEntityId(tuple, constProjectUserId, "PROJECTUSER"),
          ResourceRequestId = queryResult.GetResultEntityId(tuple, constResourceRequestId, "RESOURCEREQUEST"),
          TimeStamp = (System.DateTime)tuple[queryResult.BuiltInPropertyQueryResultAliases[constTimeStamp]],
          AdditionalValues = queryResult.GetAdditionalColumnValues(tuple),
        };

        // Children are attached before AdditionalChildRows is set. Every row leaves here with an
        // empty LazyViewDataCollection constructed with 0.
        CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, tuple);
        viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

        list.Add(viewData);
      }

      return list;
    }

    /// <summary>
    /// Fills the ActivityResourceWorkingTimes collection from the matching subquery result. Only
    /// compositions whose child view type is a tree-query view type and whose role is
    /// ActivityResourceWorkingTimes are handled. When no subquery result exists under the key, the
    /// collection is left untouched.
    /// </summary>
    private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
                       ActivityResourceWorkloadCalculationViewData viewData, Hashtable viewDataSqlResultRow)
    {
      foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = vtc.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          CustomizedViewType cvt = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, vtc);
          string subQueryKey = GetQueryKey(queryResult.TreeQuery, vtc);
          if (vtc.ChildRoleName == "ActivityResourceWorkingTimes")
          {
            TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);
            if (subQueryResult != null)
            {
              // The registered child service must be an
              // ActivityResourceWorkingTimeRecordingViewTreeGridService, or this cast throws. The
              // parent row is passed on so the child reads only the subquery rows for this parent.
              var tgqs = (ActivityResourceWorkingTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, vtc.ChildViewType);
              List<ViewData> childViewDatas = tgqs.InternalCreateViewDatas(session, childViewType, cvt, subQueryKey, subQueryResult, viewDataSqlResultRow);

              // Every child view data has to be ActivityResourceWorkingTimeRecordingViewData,
              // because Cast throws on any other element type.
              viewData.ActivityResourceWorkingTimes = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>(childViewDatas.Cast<ActivityResourceWorkingTimeRecordingViewData>().ToList());
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs the base query, then the subqueries, then the manual view-composition subqueries on the
    /// same TreeQuerySqlService, in that order. The results are converted with a null parent row,
    /// so the top-level objects come from the base query rows.
    /// </summary>
    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
      var sqlService = new TreeQuerySqlService(session, query);
      sqlService.ExecuteSqlBaseQuery(queryContext);
      sqlService.ExecuteSqlSubQueries();
      ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
      return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
    }

    /// <summary>
    /// Resets AdditionalChildRows to an empty lazy collection and flags the view data's lazy
    /// children as loaded.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
                                                    ViewType viewType, ActivityResourceWorkloadCalculationViewData viewData,
                                                    SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
    {
      foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
      {
      }

      viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
      viewData.AreLazyChildrenLoaded = true;

    }

    /// <summary>
    /// Recursively loads children of one view data. The view data must be
    /// ActivityResourceWorkloadCalculationViewData, or an ArgumentException is thrown. With no
    /// request, depth 0 stops at once, and any other depth first reloads the lazy collections. With
    /// a request, DontRefresh stops at once, and AreLazyChildrenLoaded triggers the lazy reload.
    /// Children are then visited with depth - 1. For example, depth 2 with no request reaches
    /// children at 1 and grandchildren at 0, where the recursion stops.
    /// </summary>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
    {
      var actv = viewData as ActivityResourceWorkloadCalculationViewData;
      if (actv == null)
      {
        throw new System.ArgumentException("view data must be of type ActivityResourceWorkloadCalculationViewData", "viewData");
      }

      if (subTreeRequest == null)
      {
        if (depth == 0)
        {
          return;
        }
        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, actv, subTreeRequest, depth, filters);
      }
      else
      {
        if (subTreeRequest.DontRefresh)
        {
          return;
        }
        if (subTreeRequest.AreLazyChildrenLoaded)
        {
          LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, actv, subTreeRequest, depth, filters);
        }
      }

      foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
      {
        ViewType childViewType = vtc.ChildViewType;
        if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
        {
          CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, vtc);

          var tgs = GetTreeGridQueryService(session, vtc.ChildViewType);
          IEnumerable<ViewData> childViewDatas = null;
          // Only the ActivityResourceWorkingTimes role has children here, and only when
          // CreateViewDatas filled that collection; other roles leave childViewDatas null and are
          // skipped.
          if(vtc.ChildRoleName == "ActivityResourceWorkingTimes" && actv.ActivityResourceWorkingTimes != null)
          {
            childViewDatas = actv.ActivityResourceWorkingTimes.Items;
          }
          if (childViewDatas != null)
          {
            foreach (ViewData childViewData in childViewDatas)
            {
              // Without a request every child is descended. With a request, only children whose
              // ViewDataId has a sub-request are visited, and each receives that sub-request.
              if (subTreeRequest == null)
              {
                tgs.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
              }
              else
              {
                SubTreeRequest childRequest;
                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childRequest))
                {
                  tgs.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childRequest, depth - 1, filters);
                }
              }
            }
          }
        }
      }
      // Rows in AdditionalChildRows are passed to the view-type extensions with the same reduced
      // depth as the composition children.
      if (actv.AdditionalChildRows != null)
      {
        LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, actv.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
      }
    }

    /// <summary>
    /// Acts only when this query hangs under an ACTIVITY query whose parent view type is
    /// ActivityWorkloadCalculationViewData. The parent's source table, result alias and entity
    /// identifier field become this query's parent context identifier. A hidden OwnerID column on
    /// the IElement base table is added and made the context property, so this query's OwnerID
    /// value is paired with the parent's entity identifier. Other parents leave the query
    /// unchanged.
    /// </summary>
    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
    {
      if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWorkloadCalculationViewData")
      {
        thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
        thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
        thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

        var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {IsHidden = true};
        thisQuery.TreeQueryProperties.Add(property);

        thisQuery.ContextProperty = property;
      }
    }

    /// <summary>
    /// No composition under this service is loaded lazily. Child rows are expected to arrive with
    /// the parent query's subqueries.
    /// </summary>
    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }


    /// <summary>
    /// No composition is treated as manual for this service, whatever the parent query or
    /// composition.
    /// </summary>
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }


    /// <summary>
    /// Compositions here are not resolved through a hierarchical id, whatever the arguments.
    /// </summary>
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
      return false;
    }

    public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
    {
      return null;
    }

    /// <summary>
    /// Describes ACTIVITYRESOURCE or ActivityResourceRevision, keeping ACTIVITYRESOURCE as the
    /// entity name in both modes. In revision mode the row id, the entity id and the revision point
    /// are separate columns. In current mode the entity id is the ID column itself. The revision
    /// and entity type ids differ between the two modes.
    /// </summary>
    public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
    {
      var baseTable = new TreeQueryTable(getRevisionTable ? "ActivityResourceRevision" : "ACTIVITYRESOURCE", "ACTIVITYRESOURCE", tableAlias, getRevisionTable);
      if( getRevisionTable )
      {
        baseTable.TableIdentifierField = "ActivityResourceRevisionID";
        baseTable.EntityIdentifierField = "ActivityResourceID";
        baseTable.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        baseTable.TableIdentifierField = "ID";
        baseTable.EntityIdentifierField = baseTable.TableIdentifierField;
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
    // Each entity table chains to its own IElement base table whose alias is derived from this
    // one. For example, alias "t1" gives "t1_IElement". The base table uses the same revision
    // mode.
    baseTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

    return baseTable;
    }
    /// <summary>
    /// Describes the shared IElement base table. Only revision mode sets the revision point,
    /// revision kind and deleted-stub columns. Both modes use Version as the version column.
    /// </summary>
    public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
      var baseTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
      if( getRevisionTable )
      {
        baseTable.TableIdentifierField = "IElementRevisionID";
        baseTable.EntityIdentifierField = "IElementID";
        baseTable.RevisionPointIdentifierField = "IElementRevisionPointID";
        baseTable.RevisionKindField = "RevisionKind";
        baseTable.DeletedRevisionStubField = "DeletedRevisionStub";
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        baseTable.VersionField = "Version";
      }
      else
      {
        baseTable.TableIdentifierField = "IElementID";
        baseTable.EntityIdentifierField = baseTable.TableIdentifierField;
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      baseTable.VersionField = "Version";
      }
      // These settings apply in both modes. The HierarchicalOwnerId path and the StereoTypeID
      // column are used for user-defined element properties.
      baseTable.HierarchyIdPathField = "HierarchicalOwnerId";
      baseTable.IsElementUserdefinedPropertiesOwner = true;
      baseTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

      return baseTable;
    }
    /// <summary>
    /// Same pattern as the ActivityResource table, for PROJECTUSER and ProjectUserRevision, chained
    /// to an IElement base.
    /// </summary>
    public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
    {
      var baseTable = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
      if( getRevisionTable )
      {
        baseTable.TableIdentifierField = "ProjectUserRevisionID";
        baseTable.EntityIdentifierField = "ProjectUserID";
        baseTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        baseTable.TableIdentifierField = "ID";
        baseTable.EntityIdentifierField = baseTable.TableIdentifierField;
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
    baseTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

    return baseTable;
    }
    /// <summary>
    /// Same pattern for PROJECTGROUP and ProjectGroupRevision. The join built in
    /// CreateQueryJoinForViewTypePath uses this table.
    /// </summary>
    public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
    {
      var baseTable = new TreeQueryTable(getRevisionTable ? "ProjectGroupRevision" : "PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);
      if( getRevisionTable )
      {
        baseTable.TableIdentifierField = "ProjectGroupRevisionID";
        baseTable.EntityIdentifierField = "ProjectGroupID";
        baseTable.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        baseTable.TableIdentifierField = "ID";
        baseTable.EntityIdentifierField = baseTable.TableIdentifierField;
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
    baseTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

    return baseTable;
    }
    /// <summary>
    /// Same pattern for RESOURCEREQUEST and ResourceRequestRevision, chained to an IElement base.
    /// </summary>
    public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
    {
      var baseTable = new TreeQueryTable(getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);
      if( getRevisionTable )
      {
        baseTable.TableIdentifierField = "ResourceRequestRevisionID";
        baseTable.EntityIdentifierField = "ResourceRequestID";
        baseTable.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
      }
      else
      {
        baseTable.TableIdentifierField = "ID";
        baseTable.EntityIdentifierField = baseTable.TableIdentifierField;
        baseTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
        baseTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      }
    baseTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

    return baseTable;
    }

    /// <summary>
    /// Reads the TimeStamp column of the IElement base table as a DateTime, matching the DateTime
    /// cast in CreateViewDatas.
    /// </summary>
    TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
      var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp")
        {
          BuiltInPropertyName = constTimeStamp,
          IsBuiltInProperty = true
        };

      return property;
    }
  }
}
