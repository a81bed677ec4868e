/*
 * Builds the organization plan view for a tree grid. QueryTreeGrid resolves the customized view
 * type and its context organization, then QueryViewData runs the SQL base query, its subqueries
 * and the project subqueries, and turns the result rows into OrganizationPlanViewData objects.
 * Each object carries the organization name, grid columns, Gantt settings read from the customized
 * view type, and a RootProjects collection produced by the project root service from the matching
 * subquery rows. The source table is Organization, chained to an IElement base table in either
 * live or revision form. LoadSubTree then walks RootProjects, handing each child to its own
 * service with a reduced depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;

/// <summary>
/// Tree grid query service whose root rows are organizations; the only child composition it fills
/// is RootProjects.
/// </summary>
public class OrganizationPlanViewTreeGridService : TreeGridServiceBase
{
    /// <summary>
    /// Gantt label settings are not read from a column; CreateViewDatas fills the view data member
    /// from the customized view type's additional settings.
    /// </summary>
    private TreeQueryProperty CreateActivityLabelSettingsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(GanttActivityLabelSettings), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.ActivityLabelSettings);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    /// <summary>
    /// Built-in property whose view data value CreateViewDatas takes from the customized view type,
    /// or ManHours when there is none.
    /// </summary>
    private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(WorkloadUnit);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    /// <summary>
    /// Built-in property whose view data value CreateViewDatas takes from the customized view type,
    /// or Day when there is none.
    /// </summary>
    private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(TimeUnit);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    /// <summary>
    /// String-typed built-in property; CreateViewDatas computes the value from the customized view
    /// type's stereotype, not from the row.
    /// </summary>
    private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.StereoTypeHierarchy);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    /// <summary>
    /// The only factory here that reads a real column: the Name field of the IElement base table,
    /// found through the chain set up in GetQueryTable_Organization.
    /// </summary>
    private TreeQueryProperty CreateOrganizationNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        // BaseTableByEntityName looks up the IElement table that GetQueryTable_Organization
        // attached as BaseTable, so the source table must be built with that base table in place.
        var treeQueryProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.OrganizationName);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    /// <summary>
    /// CreateViewDatas creates OrganizationPlanViewData instances, matching the type reported here.
    /// </summary>
    public override Type ViewDataType => typeof(OrganizationPlanViewData);

    /// <summary>
    /// getRevisionTable selects the revision tables, with their extra revision point fields,
    /// instead of the live tables.
    /// </summary>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
        return GetQueryTable_Organization(aliasName, getRevisionTable);
    }

    public override string SourceEntityFullName => typeof(Organization).FullName;
    public override string SourceEntityTableName => nameof(Organization);

    /// <summary>
    /// Returns null for every path; this service defines no join for view type paths.
    /// </summary>
    public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
        ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
    {
        return null;
    }

    /// <summary>
    /// Maps a view attribute name to its property factory; the names are compared exactly and
    /// case-sensitively against the view data member names.
    /// </summary>
    public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
        CustomizedViewAttribute customizedViewAttribute)
    {
        // A customized attribute's display name wins over the raw attribute name, for example a
        // caption set by the user.
        var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.OrganizationName))
        {
            return CreateOrganizationNameProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.ActivityLabelSettings))
        {
            return CreateActivityLabelSettingsProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(WorkloadUnit))
        {
            return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(TimeUnit))
        {
            return CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.StereoTypeHierarchy))
        {
            return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.ShowCriticalPath))
        {
            return CreateShowCriticalPathProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.InlineCreationOfActivitiesEnabled))
        {
            return CreateInlineCreationOfActivitiesEnabledProperty(attributeTable, viewAttribute, displayName);
        }
        if (viewAttribute.Name == nameof(OrganizationPlanViewData.HideExpanderButton))
        {
            return CreateHideExpanderButtonProperty(attributeTable, viewAttribute, displayName);
        }
        // Any attribute name not listed above fails the whole query build.
        throw new Exception("Invalid property name");
    }

    /// <summary>
    /// Turns SQL result rows into view data; a null parent row means top-level rows from the base
    /// query, otherwise only the subquery rows that belong to that parent row are used.
    /// </summary>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType,
        CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
    {
        var viewDatas = new List<ViewData>();
        IEnumerable<System.Collections.Hashtable> viewDataSqlResultRows;
        if (parentViewDataResultRow == null)
        {
            viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
        }
        else
        {
            viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
        }
        // No rows yields an empty list rather than null, so callers such as QueryTreeGrid get null
        // only through FirstOrDefault.
        if (viewDataSqlResultRows == null)
        {
            return viewDatas;
        }
        foreach (var viewDataSqlResultRow in viewDataSqlResultRows)
        {
            // QueryId identifies the customized view type when one is given, otherwise the plain
            // view type.
            var viewData = new OrganizationPlanViewData { QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType) };
            viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
            viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
            viewData.DataServiceKind = DataServiceKind.TreeQueryService;
            // The entity id is built against the query's context revision point, so in revision
            // queries it can be a RevisionEntityId, which LoadSettings skips.
            viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
            // The result alias is looked up by built-in property name; this works only if
            // CreateProperty built the OrganizationName property into the query.
            viewData.OrganizationName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[nameof(OrganizationPlanViewData.OrganizationName)]];

            viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

            // Children are built per row, passing this row so the child service can select its
            // subquery rows for this organization.
            CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
            viewDatas.Add(viewData);
        }

        // Gantt view settings are loaded in a separate pass over all built view datas, after every
        // row has its entity id.
        LoadSettings(session, customizedViewType, viewDatas.Cast<OrganizationPlanViewData>());
        foreach (var viewData in viewDatas.Cast<OrganizationPlanViewData>())
        {
            // Everything below depends only on the customized view type, so each view data of one
            // call gets the same values.
            viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);
            if (customizedViewType != null)
            {
                viewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(customizedViewType.StereoType,session);
            }

            // Without a customized view type the units fall back to ManHours and Day.
            viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManHours;
            viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;

            // Starts from default label settings so the member is never null, even when no stored
            // setting exists.
            viewData.ActivityLabelSettings = new GanttActivityLabelSettings();
            CvtAdditionalSettings settings = null;

            if (customizedViewType != null)
            {
                // ShowCriticalPath, InlineCreationOfActivitiesEnabled and HideExpanderButton are
                // assigned only when the deserialized settings have an Extensions dictionary;
                // otherwise they keep the values the view data was created with.
                settings = CvtAdditionalSettings.Deserialize(customizedViewType.AdditionalSettings);
                if (settings?.Extensions != null)
                {
                    viewData.ShowCriticalPath = settings.IsBoolSettingSet("GanttShowCriticalPath");
                    viewData.InlineCreationOfActivitiesEnabled = settings.IsBoolSettingSet("GanttInlineCreationOfActivitiesEnabled");

                    // The stored label settings replace the default only when the key is present.
                    if (settings.Extensions.ContainsKey("GanttActivityLabelSettings"))
                    {
                        viewData.ActivityLabelSettings = GanttActivityLabelSettings.Deserialize(settings.Extensions["GanttActivityLabelSettings"]);
                    }

                    viewData.HideExpanderButton = settings.IsBoolSettingSet("GanttHideExpanderButton");
                }
            }
        }

        return viewDatas;
    }

    /// <summary>
    /// Assigns Gantt view settings per view data for the current user; nothing is assigned when
    /// there is no customized view type or the session user cannot be found.
    /// </summary>
    private void LoadSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, IEnumerable<OrganizationPlanViewData> viewDatas)
    {
        if (customizedViewType == null)
            return;

        // The cast assumes the session info is an ObjectifSessionInfo; any other type throws
        // InvalidCastException.
        var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
        var user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
        if (user == null)
            return;
        
        foreach (var viewData in viewDatas)
        {
            // Revision rows keep GanttViewSettings unset, since settings are created by the
            // entity's plain Id.
            if (viewData.EntityId is RevisionEntityId)
                continue;

            viewData.GanttViewSettings = ActivityQuerySettingsService.CreateGanttSettings(session, customizedViewType, user, viewData.EntityId.Id);
        }
    }

    /// <summary>
    /// Fills child collections of one organization row from the subquery results of the view type's
    /// child compositions.
    /// </summary>
    private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
        CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationPlanViewData viewData,
        System.Collections.Hashtable viewDataSqlResultRow)
    {
        foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
        {
            if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
            {
                GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
            }
        }

        // Only tree query child view types are handled, and among them only the RootProjects role
        // sets a member; other roles are passed over.
        foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
        {
            var childViewType = viewTypeComposition.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                
                if (viewTypeComposition.ChildRoleName == nameof(OrganizationPlanViewData.RootProjects))
                {
                    var subQueryResult = SubQueryResult(queryResult, childQueryKey);

                    // A missing subquery result leaves RootProjects unset for this organization.
                    if (subQueryResult != null)
                    {
                        // The child service is cast to ProjectRootViewTreeGridService, so the
                        // RootProjects composition must be served by that type or the cast throws;
                        // the current row is passed as parent so only its projects come back.
                        var subviewDatas = ((ProjectRootViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).CreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, subQueryResult, viewDataSqlResultRow);
                        viewData.RootProjects = new ViewDataCollection<ProjectRootViewData>(subviewDatas.Cast<ProjectRootViewData>().ToList());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the SQL in a fixed order: base query, then generic subqueries, then the project
    /// subqueries, and only then builds view datas from the combined result.
    /// </summary>
    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
        TreeQueryContext queryContext, ViewType viewType,
        CustomizedViewType customizedViewType)
    {
        var treeQuerySqlService = new TreeQuerySqlService(session, query);
        treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
        treeQuerySqlService.ExecuteSqlSubQueries();

        // The project subqueries use the base query's source table as their parent context, set up
        // in ExecuteSqlManualViewCompositionSubQueries.
        ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

        // A null parent row makes CreateViewDatas use the base query rows.
        return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
    }

    /// <summary>
    /// Organization plans have no lazily loaded collections, so this only marks the view data as
    /// fully loaded.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(RiaSession session,
        CustomizedViewType customizedViewType, ViewType viewType,
        OrganizationPlanViewData viewData, SubTreeRequest subTreeRequest,
        int queryDepth, IEnumerable<Filter> filters)
    {
        // No lazy loads
        viewData.AreLazyChildrenLoaded = true;
    }

    /// <summary>
    /// Refreshes one organization view data and then recurses into its RootProjects with depth
    /// reduced by one.
    /// </summary>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType,
        ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest,
        int depth, IEnumerable<Filter> filters)
    {
        var organizationPlanViewData = viewData as OrganizationPlanViewData;
        if (organizationPlanViewData == null)
        {
            throw new ArgumentException("view data must be of type OrganizationPlanViewData", nameof(viewData));
        }

        // Without a sub request, depth 0 stops at once; any other depth marks lazy children as
        // loaded and continues to the children.
        if (subTreeRequest == null)
        {
            if (depth == 0)
            {
                return;
            }
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,
                organizationPlanViewData, subTreeRequest, depth, filters);
        }
        else
        {
            // With a sub request, DontRefresh stops before any child is visited; unlike the null
            // case, depth is not checked here and is passed on reduced.
            if (subTreeRequest.DontRefresh)
            {
                return;
            }

            // Lazy children are marked only when the request says they were loaded on the client
            // side.
            if (subTreeRequest.AreLazyChildrenLoaded)
            {
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType,
                    organizationPlanViewData, subTreeRequest, depth, filters);
            }
        }

        // For example, with no sub request and depth 2, each root project gets LoadSubTree with
        // depth 1 and a null request.
        foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
        {
            var childViewType = viewTypeComposition.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childTreeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                IEnumerable<ViewData> childViewDatas = null;

                if (viewTypeComposition.ChildRoleName == nameof(OrganizationPlanViewData.RootProjects) && organizationPlanViewData.RootProjects != null)
                {
                    childViewDatas = organizationPlanViewData.RootProjects.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        // A null request loads every child; with a request, only children that
                        // have their own sub request under their ViewDataId are visited.
                        if (subTreeRequest == null)
                        {
                            childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubTreeRequest))
                        {
                            childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }
        }
    }

    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery,
        ViewTypeComposition viewTypeComposition)
    {
        // Not needed here cause there are no view type compositions other than RootProjects
    }

    public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery,
        ViewTypeExtension viewTypeExtension)
    {
        // Not needed here cause there are no view type extensions
    }

    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
    {
        // not needed here cause there are no lazy loaded collections for organization plan query
        return false;
    }

    /// <summary>
    /// No composition is reported as manual here.
    /// </summary>
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
    {
        return false;
    }

    /// <summary>
    /// No composition is reported as using hierarchical ids.
    /// </summary>
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
    {
        return false;
    }

    /// <summary>
    /// Entry point: the context entity must be a non-null CustomizedViewType, and the result is the
    /// first organization view data or null when the query returns no rows.
    /// </summary>
    public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
        ViewData contextViewData, IEnumerable<Filter> filter)
    {
        if (contextEntity == null)
        {
            throw new ArgumentNullException(nameof(contextEntity));
        }

        var customizedViewType = contextEntity as CustomizedViewType;
        
        if (customizedViewType == null)
        {
            throw new ArgumentException("context entity must be of type CustomizedViewType", nameof(contextEntity));
        }
        var viewType = customizedViewType.GetViewType(session);

        var revisionPoint = GetRevisionPoint(session, revisionPointId);
        // The query is built for the requested revision point; revision point lookup is left to
        // GetRevisionPoint.
        var treeQuery = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

        // The context organization comes from the customized view type itself, or else from its
        // package's element context when that is an Organization.
        var contextElement = customizedViewType.ContextElement;
        if (contextElement == null)
        {
            contextElement = customizedViewType.GetPackage(session).GetElementContext(session) as Organization;
        }
        if (contextElement == null)
        {
            // The message carries a resource key and the view name separated by the _MESSAGE_
            // marker and pipes.
            throw new Exception($"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{customizedViewType.Name}");
        }

        // The base query is restricted to exactly one element: the context organization's id.
        var elementIdentifiers = new List<string> { contextElement.Id.ToString() };
        var queryContext = new TreeQueryContext { ElementIdentifiers = elementIdentifiers, IgnoreWhereCondition = IgnoreWhereCondition };
        return QueryViewData(session, treeQuery, queryContext, viewType, customizedViewType).FirstOrDefault();
    }

    /// <summary>
    /// Builds the Organization query table, live or revision, and links it to its IElement base
    /// table.
    /// </summary>
    public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
    {
        // Table name gets a "Revision" suffix in revision mode, for example OrganizationRevision,
        // while the entity name stays Organization.
        var queryTable = new TreeQueryTable(nameof(Organization) + (getRevisionTable ? "Revision" : ""), nameof(Organization), tableAlias, getRevisionTable);

        if (getRevisionTable)
        {
            queryTable.TableIdentifierField = "OrganizationRevisionID";
            queryTable.EntityIdentifierField = "OrganizationID";
            queryTable.RevisionPointIdentifierField = "OrganizationRevisionPointID";
            queryTable.EntityTypeId = typeof(OrganizationRevision).FullName;
            queryTable.EntitySuperTypeId = typeof(IElementRevision).FullName;
        }
        else
        {
            queryTable.TableIdentifierField = "OrganizationID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = typeof(Organization).FullName;
            queryTable.EntitySuperTypeId = typeof(IElement).FullName;
        }
            
        // The base table alias derives from this alias, for example "t0" gives "t0_IElement", so
        // aliases stay unique per source table.
        queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

        return queryTable;
    }

    /// <summary>
    /// Builds the IElement base table; in revision mode it adds the revision kind and deleted stub
    /// fields that the live table does not set.
    /// </summary>
    public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
        var queryTable = new TreeQueryTable(nameof(IElement) + (getRevisionTable ? "Revision" : ""), nameof(IElement), tableAlias, getRevisionTable);

        if (getRevisionTable)
        {
            queryTable.TableIdentifierField = "IElementRevisionID";
            queryTable.EntityIdentifierField = "IElementID";
            queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
            queryTable.RevisionKindField = "RevisionKind";
            queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
            queryTable.EntityTypeId = typeof(IElementRevision).FullName;
            queryTable.EntitySuperTypeId = typeof(IElementRevision).FullName;
            queryTable.VersionField = "Version";
        }
        else
        {
            queryTable.TableIdentifierField = "IElementID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = typeof(IElement).FullName;
            queryTable.EntitySuperTypeId = typeof(IElement).FullName;
            queryTable.VersionField = "Version";
        }


        // Both modes share the hierarchy path field and the stereotype field used for user-defined
        // element properties.
        queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
        queryTable.IsElementUserdefinedPropertiesOwner = true;
        queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

        return queryTable;
    }

    /// <summary>
    /// Runs each non-lazy PROJECT subquery with an explicit list of project ids gathered from the
    /// customized view type's context elements, instead of a join.
    /// </summary>
    public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
        foreach (var subQuery in query.ManualViewCompositionSubQueries)
        {
            // Only subqueries whose source entity name is exactly "PROJECT" are run here; lazy
            // ones and other entities are skipped.
            if (subQuery.IsLazyLoaded || subQuery.SourceTable.EntityName != "PROJECT")
                continue;
            // Ties the subquery to the parent organization table's identifier so its rows can be
            // matched to a parent row.
            subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
            subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
            subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
            // The context field name must match the alias of the extra constant column added
            // below.
            subQuery.ManuellViewCompositionContextFieldName = "ConstParentId";

            // The subquery entity is assumed to be a CustomizedViewType; the current organization
            // is its element context for the session's current context, if that is an
            // Organization.
            var cvt = (CustomizedViewType)subQuery.QueryEntity;
            var currentOrganization = cvt.GetElementContext(session, session.GetContextOrDefault()) as Organization;
            var contexts = cvt.ContextElements;
            var allProjects = new List<Project>();

            // Each context element contributes projects: a project directly, an organization
            // through its projects; every project must not be of kind Project and not Removed.
            foreach (var context in contexts)
            {
                var scopedProject = context.ContextElement as Project;
                if (scopedProject != null && scopedProject.ProjectKind != ProjectKind.Project && scopedProject.ProjectStatus != ProjectStatusKind.Removed)
                {
                    allProjects.Add(scopedProject);
                }

                var scopedOrganization = context.ContextElement as Organization;
                // Organizations with OrganizationKind NotSet contribute nothing.
                if (scopedOrganization != null && scopedOrganization.OrganizationKind != OrganizationKind.NotSet)
                {
                    // Hierarchical contexts include projects of sub-organizations: a prefix LIKE
                    // on HierarchicalOwnerId matches every project whose value starts with the
                    // organization's value.
                    if (context.Hierarchical)
                    {
                        var childProjects = session.GetNHibernateSession().QueryOver<Project>()
                            .Where(proj => proj.ProjectKind != ProjectKind.Project &&
                                           proj.ProjectStatus != ProjectStatusKind.Removed)
                            .Where(Restrictions.Like(nameof(Project.HierarchicalOwnerId), scopedOrganization.HierarchicalOwnerId, MatchMode.Start)).List();
                        allProjects.AddRange(childProjects);
                    }
                    else
                    {
                        // Non-hierarchical contexts use only the organization's direct Projects
                        // collection.
                        allProjects.AddRange(scopedOrganization.Projects.Where(proj =>
                                                                        proj.ProjectKind != ProjectKind.Project &&
                                                                        proj.ProjectStatus != ProjectStatusKind.Removed));
                    }
                }
            }

            // A project found through several contexts, for example directly and through its
            // organization, is kept once.
            allProjects = allProjects.Distinct().ToList();

            // Fallback only when there are no context elements at all and a current organization
            // exists; contexts that simply yield no projects do not trigger it.
            if (!allProjects.Any() && !contexts.Any() && currentOrganization != null)
            {
                var childProjects = session.GetNHibernateSession().QueryOver<Project>()
                    .Where(proj => proj.ProjectKind != ProjectKind.Project &&
                                   proj.ProjectStatus != ProjectStatusKind.Removed)
                    .Where(Restrictions.Like(nameof(Project.HierarchicalOwnerId), currentOrganization.HierarchicalOwnerId, MatchMode.Start)).List();
                allProjects.AddRange(childProjects);
            }

            // Projects the database user cannot open are dropped before their ids reach the SQL.
            allProjects = allProjects.Where(p => session.GetDatabaseUser().CanOpenProject(p)).ToList();
            // The ids are passed as strings, with repeats removed.
            var allIdStrings = allProjects.Select(p => p.Id.ToString()).Concat(allProjects.Select(p => p.Id.ToString())).Distinct();

            // Adds a constant column holding the current organization's id, or 0 when there is
            // none, so every returned project row carries the parent id named ConstParentId.
            var additionalFieldNames = new List<string> {
                $"{(currentOrganization != null ? currentOrganization.Id : 0)} as ConstParentId"
            };

            // An empty id list is still passed on; what the SQL service does with it is decided
            // there.
            treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, allIdStrings, additionalFieldNames);
        }
    }
    
    /// <summary>
    /// The three bool factories below follow the same pattern; CreateViewDatas sets their values
    /// from the stored Gantt bool settings.
    /// </summary>
    private TreeQueryProperty CreateShowCriticalPathProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.ShowCriticalPath);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    private TreeQueryProperty CreateInlineCreationOfActivitiesEnabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.InlineCreationOfActivitiesEnabled);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }

    private TreeQueryProperty CreateHideExpanderButtonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
    {
        var treeQueryProperty = new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName);
        treeQueryProperty.BuiltInPropertyName = nameof(OrganizationPlanViewData.HideExpanderButton);
        treeQueryProperty.IsBuiltInProperty = true;
        return treeQueryProperty;
    }
}
