namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System.Linq;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    using Newtonsoft.Json;
    /// <summary>
    /// Generated service class for RequirementsHierarchyContainedRequirementViewData
    /// </summary>
    public class RequirementsHierarchyContainedRequirementViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// The view data type handled by this service
        /// </summary>
        public override System.Type ViewDataType
        {
            get { return typeof(RequirementsHierarchyContainedRequirementViewData); }
        }

        /// <summary>
        /// Returns a TreeQueryTable describing the main table of the query.
        /// </summary>
        /// <param name="aliasName">Alias for the table.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>A TreeQueryTable describing the query table.</returns>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The main table is the dependency table for ContainsReqRship. Its base chain through
            // IDependsRelationship and IElement supplies the shared columns.
            return this.GetQueryTable_ContainsReqRship(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Returns an entity assumed to be the source entity of this view type.
        /// To be used for building answerset.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
             }
        }

        public override string SourceEntityTableName
        {
            // Must match the table name used by GetQueryTable_ContainsReqRship.
            get { return "IDomainDependency"; }
        }

        /// <summary>
        /// Returns a TreeQueryJoin from a current table to another table based on a path in a view type
        /// </summary>
        /// <param name="parentTable">The parent TreeQueryTable of the relationship</param>
        /// <param name="viewTypePath">The view type path </param>
        /// <param name="customizedViewTypePath">The customized view type path to be used if adding properties or relationships based on view type path</param>
        /// <param name="viewTypeNavigationPath">The view type navigation path used as a base for new view type path alias.</param>
        /// <returns>The TreeQueryJoin object containing the properties of the table to be created</returns>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {

            // The target requirement join runs from IDependsRelationship.ServerElementID to the
            // requirement's IElement base table on IElementID. The joined table uses the same
            // revision or working variant as its parent.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null)
            {
                if (viewTypePath.NavigationProperty == "TargetRequirement" &&
                   viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new TreeQueryJoin(
                            viewTypeNavigationPath,
                            parentTable,
                            "IDependsRelationship",
                            "ServerElementID",
                            GetQueryTable_Requirement(treeQuery.CreateTableAlias("Requirement"), parentTable.IsRevisionTable),
    
                            "IElement",
                            "IElementID")
                    {
                        IsBuiltIn = true
                    };
                }
            }

            // The stereotype join starts from any table that has an IElement base. The null target
            // entity means IStereoTypeID is matched on the stereotype table itself, because that
            // table has no base table.
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "StereoType" &&
                   viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                {
                    return new TreeQueryJoin(
                            viewTypeNavigationPath,
                            parentTable,
                            "IElement",
                            "StereoTypeID",
                            GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
                            null,
                            "IStereoTypeID")
                    {
                        IsBuiltIn = true
                    };
                }
            }

            // CurrentStateID on IElement is joined to IState.IStateID. The state table's own base
            // chain supplies its name through IStateElement and IElement.
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "CurrentState" &&
                   viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
                {
                    return new TreeQueryJoin(
                            viewTypeNavigationPath,
                            parentTable,
                            "IElement",
                            "CurrentStateID",
                            GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable),
                            null,
                            "IStateID")
                    {
                        IsBuiltIn = true
                    };
                }
            }


            // Null means this service has no join for the path. Callers must handle that.
            return null;

        }

        /// <summary>
        /// Creates a TreeQueryProperty for a property in the view type by examining the name of the view attribute and
        /// customized view attribute parameters. The property built will reference the passed in  
        /// Table.  The table must be compatible with the type of view attribute that is being created.
        /// For example, if a direct  property is to be created, the table must have an EntityName equal 
        /// to the IDomainTypeQualifiedName of the view attribute and be of the same Entity type.
        /// </summary>
        /// <param name="attributeTable">The TreeQueryTable containing the property .</param>
        /// <param name="viewAttribute">The view attribute defining the property.</param>
        /// <param name="customizedViewAttribute">The customized view attribute defining the property. should be null if no customized view attribute is used.</param>
        /// <returns>The created TreeQueryProperty</returns>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence over the attribute name.
            // Matching below still uses the attribute name, so renaming in a customization does
            // not change which column is built.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "AssociatedProjectUsers")
            {
                return CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Identifier")
            {
                return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Content")
            {
                return CreateContentProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "SourceOther")
            {
                return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ApproachAndReason")
            {
                return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "RiskDescription")
            {
                return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "RiskEstimation")
            {
                return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Procedures")
            {
                return CreateProceduresProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "OtherAcceptanceCriteria")
            {
                return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "RemarksToAcceptance")
            {
                return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Workload")
            {
                return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }

            // Names with a space refer to a property reached over a navigation path. The table
            // passed in must already be the joined table for that path.
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "TargetRequirement Id")
            {
                return CreateTargetRequirementIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "TargetRequirement TimeStamp")
            {
                return CreateTargetRequirementTimeStampProperty(attributeTable, viewAttribute, displayName);
            }


            // Any attribute name not listed above is rejected with an exception, so a new view
            // attribute needs its own branch here.
            throw new System.Exception("Invalid property name");
        }

        /// <summary>
        /// Deserializes SQL result to view data.
        /// This method follows the base CreateViewData, but includes the partial nested build in functionality
        /// The method also build view data from view compositions
        /// </summary>
        /// <param name="session">The working session.</param>
        /// <param name="viewType">The working view type.</param>
        /// <param name="customizedViewType">The customized view type used.  Should be null if none is used.</param>
        /// <param name="queryKey">The query.</param>
        /// <param name="queryResult">The query result used for building view data.</param>
        /// <param name="parentViewDataResultRow">The parent view data result.  Should be null if void.</param>
        /// <returns>A list of view data corresponding to the query results.</returns>
        public override System.Collections.Generic.List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            System.Collections.Generic.List<ViewData> viewDatas = new System.Collections.Generic.List<ViewData>();

            // Top-level calls take the rows of the base query. When a parent row is given, only
            // the subquery rows that belong to that parent are used, so the same method also
            // builds nested children. A null row set gives an empty list, never null.
            var rows = parentViewDataResultRow == null ? this.GetBaseQueryResultRows(queryResult) : this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            if (rows == null)
            {
                return viewDatas;
            }

            foreach (System.Collections.Hashtable row in rows)
            {
                RequirementsHierarchyContainedRequirementViewData viewData = new RequirementsHierarchyContainedRequirementViewData()
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint), TimeStamp = (System.DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],

                    Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(row, "Identifier"),

                    Content = queryResult.BuiltInDomainElementPropertyValue<string>(row, "Content"),

                    SourceOther = queryResult.BuiltInDomainElementPropertyValue<string>(row, "SourceOther"),

                    ApproachAndReason = queryResult.BuiltInDomainElementPropertyValue<string>(row, "ApproachAndReason"),

                    RiskDescription = queryResult.BuiltInDomainElementPropertyValue<string>(row, "RiskDescription"),

                    RiskEstimation = queryResult.BuiltInDomainElementPropertyValue<string>(row, "RiskEstimation"),

                    Procedures = queryResult.BuiltInDomainElementPropertyValue<string>(row, "Procedures"),

                    OtherAcceptanceCriteria = queryResult.BuiltInDomainElementPropertyValue<string>(row, "OtherAcceptanceCriteria"),

                    RemarksToAcceptance = queryResult.BuiltInDomainElementPropertyValue<string>(row, "RemarksToAcceptance"),

                    Workload = queryResult.BuiltInDomainElementPropertyValue<long>(row, "Workload"),



                    Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    CurrentStateIcon = (byte[])row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                    CurrentStateName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                    TargetRequirementId = queryResult.GetResultEntityId(row, "TargetRequirementId", "IDomainElement"),
                    StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType"),
                    CurrentStateId = queryResult.GetResultEntityId(row, "CurrentStateId", "IState"),
                    TargetRequirementTimeStamp = (row[queryResult.BuiltInPropertyQueryResultAliases["TargetRequirementTimeStamp"]] as System.DateTime?) ?? default(System.DateTime),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(row)
                };

                // Composition children are built from the same result row before the row is added.
                // This sets TargetRequirement, which the user-name step further down reads.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

                // An empty collection is assigned instead of leaving null, so later code can tell
                // "loaded and empty" apart from "never loaded". LoadSubTree only walks additional
                // child rows when this is not null.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0); // We preload this in the constructor to be able to differentiate between null constructor and empty loaded
                viewDatas.Add(viewData);
            }

            // The stereotype hierarchy is filled in one pass over the whole list, after every row
            // is built. It reads each row's StereoTypeId and writes StereoTypeHierarchy, so both
            // names must match the view data properties.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // Every item in the list is created above as this view data type. The filter only
            // guards the typed foreach cast.
            foreach (RequirementsHierarchyContainedRequirementViewData viewData in viewDatas.Where(vd => vd is RequirementsHierarchyContainedRequirementViewData))
            {
                if (viewData.TargetRequirement == null)
                {
                    continue;
                }

                var projectUserNames = new System.Collections.Generic.List<string>();

                // A blank or whitespace-only user name does not skip its entry. It repeats the
                // last non-blank name seen before it, and entries before the first non-blank name
                // add nothing. For example, the names "", "Ann", " ", "Bob" give Ann, Ann, Bob,
                // which is shown as "Ann, Ann, Bob" once sorted. Duplicate names are kept.
                if (viewData.TargetRequirement.AssociatedProjectUserViews != null && viewData.TargetRequirement.AssociatedProjectUserViews.Items != null)
                {
                    string lastResourceName = null;
                    foreach (var associatedProjectUser in viewData.TargetRequirement.AssociatedProjectUserViews.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(associatedProjectUser.DatabaseUserFullName))
                        {
                            lastResourceName = associatedProjectUser.DatabaseUserFullName;
                        }

                        if (lastResourceName != null)
                        {
                            projectUserNames.Add(lastResourceName);
                        }
                    }
                }
 
                var assignedResourcesProperty = new AssignedResourcesProperty();

                AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement(
                    assignedResourcesProperty,
                    viewData.TargetRequirement.Id);

                // Names are sorted with the default string comparer, which depends on the current
                // culture, and joined with a comma and a space. An empty list gives an empty
                // string, not null.
                assignedResourcesProperty.Names = string.Join(", ", projectUserNames.OrderBy(name => name));

                // The built property is stored as a JSON string because the AssociatedProjectUsers
                // column is a custom property with no database column behind it.
                viewData.AssociatedProjectUsers = JsonConvert.SerializeObject(assignedResourcesProperty);
            }

            return viewDatas;
        }


        /// <summary>
        /// Create child view datas for view compositions 
        /// </summary>
        /// <param name="session">The session being used.</param>
        /// <param name="viewType">The working view type.</param>
        /// <param name="customizedViewType">The customized view type used.  Should be null if none is used.</param>
        /// <param name="queryResult">The query result used for building view data.</param>
        /// <param name="viewData">The view data containing the composition children.</param>
        /// <param name="viewDataSqlResultRow">The view data sql result row.</param>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsHierarchyContainedRequirementViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(
                        viewType,
                        customizedViewType,
                        viewTypeComposition);

                    var childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    // Only the composition with the role TargetRequirement is built from the
                    // subquery. Other tree-query compositions of the view type are passed over
                    // here.
                    if (viewTypeComposition.ChildRoleName == "TargetRequirement")
                    {
                        TreeQuerySqlResult childQueryResult = this.SubQueryResult(queryResult, childQueryKey);

                        if (childQueryResult != null)
                        {
                            // The service returned for the child view type must be the
                            // contained-requirement-detail tree grid service, or the cast throws.
                            // The parent row is passed so the child service selects only this
                            // row's subquery rows.
                            var viewDatas = ((RequirementsHierarchyContainedReqDetailViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                                session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                            // A relationship row points to at most one target requirement, so only
                            // the first child view data is kept. It is null when the subquery
                            // returned no matching row.
                            viewData.TargetRequirement =
viewDatas
.Cast<RequirementsHierarchyContainedReqDetailViewData>().ToList().FirstOrDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queries the database for the view data to be represented in the tree grid. 
        /// Consumers of this method are assumed to be controlling view context.
        /// </summary>
        /// <param name="session">The working session</param>
        /// <param name="query">The Tree Query</param>
        /// <param name="queryContext">The query context (containing information on singular root)</param>
        /// <param name="viewType">The view type for which to query data</param>
        /// <param name="customizedViewType">The customized view type for filtering and sorting the result set</param>
        /// <returns>An enumerable of the queried view data</returns>
        public override System.Collections.Generic.IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            // The order matters. The base query must run first, because the subqueries and the
            // manual composition subqueries are keyed to its rows. View data is built only after
            // all of them have run. The null parent row marks this as the top level.
            TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Called if child view data is hidden. Initializes the lazy child collections of the view data
        /// and marks them as loaded.
        /// </summary>
        /// <param name="session">The working session.</param>
        /// <param name="customizedViewType">The parent view type of the tree grid.</param>
        /// <param name="viewType">The view type used.</param>
        /// <param name="viewData">The view data for building children. </param>
        /// <param name="subTreeRequest">The sub tree request. If no sub tree request is used it should only be used for initial load and if this method is called then query depth must be > 0.</param>
        /// <param name="queryDepth">The levels down to query.</param>
        /// <param name="filters">List of filters to apply to view datas...</param>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsHierarchyContainedRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, System.Collections.Generic.IEnumerable<Filter> filters)
        {
            // This replaces any existing additional child rows with an empty loaded collection and
            // marks lazy children as loaded. Nothing is queried from the database here.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0); // We preload this in the constructor to be able to differentiate between null constructor and empty loaded

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Queries the database for the view data to be represented in the tree grid. 
        /// </summary>
        /// <param name="session">The working session</param>
        /// <param name="customizedViewType">The parent customized view type of the tree grid.</param>
        /// <param name="viewType">The view type used.</param>
        /// <param name="viewData">The view data for building children. Must be of same parent type as view type.</param>
        /// <param name="subTreeRequest">The sub tree request.</param>
        /// <param name="depth">The levels down to query.</param>
        /// <param name="filters">List of filters to apply to view datas...</param>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, System.Collections.Generic.IEnumerable<Filter> filters)
        {
            var typedViewData = viewData as RequirementsHierarchyContainedRequirementViewData;
            if (typedViewData == null)
            {
                throw new System.ArgumentException("view data must be of type RequirementsHierarchyContainedRequirementViewData", "viewData");
            }

            // Without a sub tree request this is an initial load. A depth of 0 stops before
            // anything is loaded, and each nested level is called with depth reduced by one.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request marked DontRefresh leaves this row and everything below it untouched.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy collections are reset only when the client reports they
                // were already loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(
                        session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    TreeGridServiceBase treeGridQueryServiceForQueries = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    System.Collections.Generic.IEnumerable<ViewData> childViewDatas = null;

                    // Only an already built TargetRequirement child is descended into. No new
                    // query is made here.
                    if (viewTypeComposition.ChildRoleName == "TargetRequirement" && typedViewData.TargetRequirement != null)
                    {
                        childViewDatas = new System.Collections.Generic.List<ViewData>() { typedViewData.TargetRequirement };
                    }
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            // With no request every child is loaded down to the remaining depth.
                            // With a request, only the children that carry their own sub-request
                            // are refreshed.
                            if (subTreeRequest == null)
                            {
                                treeGridQueryServiceForQueries.LoadSubTree(
                                    session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var subRequest))
                            {
                                treeGridQueryServiceForQueries.LoadSubTree(
                                    session, childCustomizedViewType, childViewType, childViewData, subRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            if (typedViewData.AdditionalChildRows != null)
            {
                // Additional child rows sit one level below this row, so they get depth minus one
                // and the same request.
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The time stamp is read from the IElement base table, which is where the shared
            // element columns live.
            return new TreeQueryColumnValueProperty(

                    attributeTable.BaseTableByEntityName("IElement"),
     
                    typeof(System.DateTime),
 
                    viewAttribute.Name,
                    displayName,
                "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Will be used to determine the context type of a view type composition
        /// </summary>
        /// <param name="parentQuery">Parent query.</param>
        /// <param name="thisQuery">The view datas query.</param>
        /// <param name="viewTypeComposition">The calculated view type composition.</param>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // When the parent query is on requirements with the detail view type as parent, child
            // rows are tied to parent rows by matching the parent's entity id against
            // IDependsRelationship.ClientElementID. That hidden column is added to the query only
            // for this purpose.
            if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedReqDetailViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var queryContextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ClientElementID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(queryContextProperty);
                thisQuery.ContextProperty = queryContextProperty;
            }

            // This is the same context link as above, for compositions whose parent is the
            // requirement view type.
            if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var queryContextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ClientElementID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(queryContextProperty);
                thisQuery.ContextProperty = queryContextProperty;
            }
        }

        /// <summary>
        /// The identifier is a domain element property of its own kind, read by that kind rather
        /// than from a plain column.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.Text,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "Identifier")
            {
                BuiltInPropertyName = "Identifier",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Shall determine whether a view type composition should be lazy loaded
        /// </summary>
        /// <param name="parentQuery">The query producing the parent view datas. </param>
        /// <param name="parentViewType">The parent view type of the composition. </param>
        /// <param name="viewTypeComposition">The composition to check including child view type. </param>
        /// <returns>A boolean indicating the viewTypeComposition should be lazy loaded. </returns>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // Compositions under either requirement parent view are loaded lazily. All others are
            // not.
            if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedReqDetailViewData")
            {
                return true;
            }

            if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData")
            {
                return true;
            }

            return false;
        }

        private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Large text properties are marked with the Diff format, so changes between revisions
            // are shown as a comparison.
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "Content")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "Content",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Shall determine whether a viewTypeComposition is a manual view composition query
        /// </summary>
        /// <param name="parentQuery">The query producing the parent view datas. </param>
        /// <param name="parentViewType">The parent view type of the composition. </param>
        /// <param name="viewTypeComposition">The view type composition to check including child view type. </param>
        /// <returns>A boolean indicating the viewTypeComposition is a manual view composition query. </returns>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // This service declares no manual composition queries.
            return false;
        }

        private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "SourceOther")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "SourceOther",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Shall determine whether a entity relationship uses hierarchical id
        /// </summary>
        /// <param name="parentQuery">The query producing the parent view datas. </param>
        /// <param name="parentViewType">The parent view type of the composition. </param>
        /// <param name="viewTypeComposition">The entity relationship to check. </param>
        /// <returns>A boolean indicating the entity relationship uses hierarchical id. </returns>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No relationship in this service uses hierarchical ids.
            return false;
        }

        private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "ApproachAndReason")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "ApproachAndReason",
                IsBuiltInProperty = true
            };
        }

        private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "RiskDescription")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "RiskDescription",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Queries the tree grid for a context view data. This service does not support it and returns null.
        /// </summary>
        /// <param name="session">Current working session.</param>
        /// <param name="contextEntity">The used context entity.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        /// <param name="contextViewData">The view data for which to query tree grid children.</param>
        /// <param name="filter">The filter used when building tree grid.</param>
        /// <returns>Always null.</returns>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // This view does not support a context tree grid query, so null is returned for every
            // input.
            return null;
        }

        /// <summary>
        /// Creates a TreeQueryTable for the table IDomainDependency.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_ContainsReqRship(string tableAlias, bool getRevisionTable)
        {
            // The revision variant reads from a separate table, and its row id differs from the
            // entity id. Working tables use one field for both.
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IDomainDependencyRevisionID";
                treeQueryTable.EntityIdentifierField = "IDomainDependencyID";
                treeQueryTable.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ContainsReqRshipRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IDomainDependencyID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
            }


            // SubtypeName tells apart the rows of the shared dependency table that belong to this
            // relationship type.
            treeQueryTable.EntitySubTypeNameField = "SubtypeName";

            // Base table aliases are derived by appending the base entity name. For example, "t0"
            // gives "t0_IDependsRelationship" and then "t0_IDependsRelationship_IElement", so
            // aliases stay unique per chain.
            treeQueryTable.BaseTable = this.GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);

            return treeQueryTable;
        }

        private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "RiskEstimation")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "RiskEstimation",
                IsBuiltInProperty = true
            };
        }


        /// <summary>
        /// Creates a TreeQueryTable for the table IDependsRelationship.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IDependsRelationshipRevisionID";
                treeQueryTable.EntityIdentifierField = "IDependsRelationshipID";
                treeQueryTable.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IDependsRelationshipID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // IDependsRelationship sits between the dependency table and IElement. The
            // relationship columns ServerElementID and ClientElementID are read from this table.
            treeQueryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "Procedures")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "Procedures",
                IsBuiltInProperty = true
            };
        }

        private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "OtherAcceptanceCriteria")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "OtherAcceptanceCriteria",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Creates a TreeQueryTable for the table IElement.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IElementID";
                treeQueryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Only the revision variant has revision kind, deleted stub and revision point
                // fields. The version field is set in both variants.
                treeQueryTable.RevisionKindField = "RevisionKind";
                treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.VersionField = "Version";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.VersionField = "Version";
            }

            // IElement carries the hierarchy path and is the owner of user-defined properties.
            // Those are resolved through its StereoTypeID column.
            treeQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            treeQueryTable.IsElementUserdefinedPropertiesOwner = true;
            treeQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";


            return treeQueryTable;
        }

        private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),

                viewAttribute.Name,
                displayName,
                "RemarksToAcceptance")
            {
                LargeTextFormat = LargeTextFormat.Diff,
                BuiltInPropertyName = "RemarksToAcceptance",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Creates a TreeQueryTable for the table IDomainElement.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
        {
            // Requirements are stored in the shared IDomainElement table and told apart by
            // SubtypeName.
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IDomainElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IDomainElementID";
                treeQueryTable.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IDomainElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }


            treeQueryTable.EntitySubTypeNameField = "SubtypeName";

            treeQueryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        /// <summary>
        /// Creates a TreeQueryTable for the table IStereoType.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStereoTypeRevisionID";
                treeQueryTable.EntityIdentifierField = "IStereoTypeID";
                treeQueryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                // Stereotype revisions have their own revision fields because IStereoType has no
                // IElement base table to inherit them from.
                treeQueryTable.RevisionKindField = "RevisionKind";
                treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                treeQueryTable.VersionField = "Version";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStereoTypeID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                treeQueryTable.VersionField = "Version";
            }


            return treeQueryTable;
        }

        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(
                attributeTable,
                TreeQueryDomainElementPropertyTypeKind.Long,
                typeof(long),

                viewAttribute.Name,
                displayName,
                "PlannedWorkload")
            {
                BuiltInPropertyName = "Workload",
                IsBuiltInProperty = true
            };
        }

        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable.BaseTableByEntityName("IElement"),
     
                    typeof(string),
 
                    viewAttribute.Name,
                    displayName,
                "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true
                };
        }


        /// <summary>
        /// Creates a TreeQueryTable for the table IState.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStateRevisionID";
                treeQueryTable.EntityIdentifierField = "IStateID";
                treeQueryTable.RevisionPointIdentifierField = "IStateRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStateID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            treeQueryTable.BaseTable = this.GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

            return treeQueryTable;
        }


        /// <summary>
        /// Creates a TreeQueryTable for the table IStateElement.  This method should only be used by the System, not by the user.
        /// </summary>
        /// <param name="tableAlias">The alias name of the table in the SQL Query.</param>
        /// <param name="getRevisionTable">True, if the revision variant of the entity table should be created instead of the working variant.</param>
        /// <returns>The resulting TreeQueryTable for the object. </returns>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStateElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IStateElementID";
                treeQueryTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStateElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            treeQueryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable,
     
                    typeof(string),
 
                    viewAttribute.Name,
                    displayName,
                "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(
                    attributeTable,
                typeof(string),

                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable,
     
                    typeof(byte[]),
 
                    viewAttribute.Name,
                    displayName,
                "Icon")
            {
                ByteArrayFormat = ByteArrayFormat.Image,
                BuiltInPropertyName = "CurrentStateIcon",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable.BaseTableByEntityName("IElement"),
     
                    typeof(string),
 
                    viewAttribute.Name,
                    displayName,
                "Name")
            {
                BuiltInPropertyName = "CurrentStateName",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(
                    attributeTable,
                typeof(string),

                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "AssociatedProjectUsers",
                IsBuiltInProperty = true
            };
        }

        private TreeQueryProperty CreateTargetRequirementIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable,
     
                    typeof(long),
 
                    viewAttribute.Name,
                    displayName,
                "IDomainElementID")
            {
                BuiltInPropertyName = "TargetRequirementId",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable,
     
                    typeof(long),
 
                    viewAttribute.Name,
                    displayName,
                "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable,
     
                    typeof(long),
 
                    viewAttribute.Name,
                    displayName,
                "IStateID")
            {
                BuiltInPropertyName = "CurrentStateId",
                IsBuiltInProperty = true
                };
        }

        private TreeQueryProperty CreateTargetRequirementTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(

                    attributeTable.BaseTableByEntityName("IElement"),
     
                    typeof(System.DateTime),
 
                    viewAttribute.Name,
                    displayName,
                "TimeStamp")
            {
                BuiltInPropertyName = "TargetRequirementTimeStamp",
                IsBuiltInProperty = true
                };
        }

    }
}
