/*
 * Builds the tree-grid query for use-case rows in a requirements backlog and turns its results
 * into RequirementsBacklogUseCaseViewData objects. It describes the IUseCase table and its
 * IElement base, the built-in joins to stereotype, current state and element rank, and the column
 * or custom property that each known view attribute maps to. QueryViewData runs the SQL through
 * TreeQuerySqlService, then CreateViewDatas reads each result row through the aliases the result
 * keeps for every BuiltInPropertyName. Once all rows exist, CreateViewDatas fills derived
 * requirement IDs and variation asset IDs with batched SQL lookups, and resolves stereotype
 * hierarchies through a cache that lasts for one call. The property factories and CreateViewDatas
 * must use the same BuiltInPropertyName keys, because the row reader finds each value by that key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Query service for use-case backlog rows, driven by TreeGridServiceBase through the overrides
    /// below. It builds properties only for attribute names it recognises and joins only for the
    /// navigation paths it recognises.
    /// </summary>
    public class RequirementsBacklogUseCaseViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Maps the attribute to the Identifier column of attributeTable. The BuiltInPropertyName
        /// "Identifier" is the key CreateViewDatas uses to find this column's alias in a result
        /// row, so the two strings must stay equal.
        /// </summary>
        TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), 
                viewAttribute.Name, 
                displayName, 
                "Identifier") { BuiltInPropertyName = "Identifier", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Typed long because CreateViewDatas unboxes this value straight to long, with no fallback
        /// to 0 as RelativeRank and CurrentStatePosition have.
        /// </summary>
        TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), 
                viewAttribute.Name, 
                displayName, 
                "PlannedWorkload") { BuiltInPropertyName = "PlannedWorkload", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Reads Name from the IElement base table of attributeTable, found through
        /// BaseTableByEntityName, rather than from attributeTable itself.
        /// </summary>
        TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), 
                viewAttribute.Name, 
                displayName, 
                "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Type of the objects CreateViewDatas builds for every result row.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsBacklogUseCaseViewData); }
        }
        /// <summary>
        /// Delegates to GetQueryTable_IUseCase, so the source table always carries an IElement base
        /// table under the alias plus "_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_IUseCase(aliasName, getRevisionTable);
        }
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase"; }
        }
        public override string SourceEntityTableName
        {
            get { return "IUseCase"; }
        }
        #region  IQueryExtensionRequirementsBacklogUseCaseViewTreeGridService Implementation
        /// <summary>
        /// Supplies a built-in join for exactly three navigation paths out of an element table:
        /// StereoType, CurrentState and ElementRank. Each target table gets a fresh alias from the
        /// tree query and uses the parent's revision mode, so live and revision tables are never
        /// mixed in one join. Any other path returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, 
                CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Every case requires an IElement base table on the parent, because all three join
            // columns are read from the parent's "IElement" table.
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "StereoType" && 
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // Joins the parent's IElement.StereoTypeID to IStereoType.IStereoTypeID.
                // StereoTypeID is also the stereotype field that GetQueryTable_IElement sets for
                // user-defined properties.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID",
                    GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
                {
                    IsBuiltIn = true
                };

            }
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "CurrentState" && 
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                // Joins IElement.CurrentStateID to IState.IStateID. The IState table brings its
                // own IStateElement and IElement base chain, which CreateCurrentStateNameProperty
                // relies on.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID",
                    GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID")
                {
                    IsBuiltIn = true
                };

            }
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "ElementRank" && 
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank")
            {
                // The direction is reversed here: the parent's own IElementID is matched against
                // ElementRank.ElementID, so the rank row points at the element rather than the
                // element pointing at the rank.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "IElementID",
                    GetQueryTable_ElementRank(treeQuery.CreateTableAlias("ElementRank"), parentTable.IsRevisionTable), null, "ElementID")
                {
                    IsBuiltIn = true
                };

            }
            // Unknown paths return null rather than throwing, unlike CreateProperty.
            return null;
        }
        /// <summary>
        /// Dispatches on the exact, case-sensitive attribute name, including the embedded spaces.
        /// For example, "CurrentState Name" with a customized display name "State" goes to
        /// CreateCurrentStateNameProperty with displayName "State". Any name not listed throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customization replaces the display name; without one, the raw attribute name is
            // shown.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "Identifier")
            {
                return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "PlannedWorkload")
            {
                return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            // DerivedRequirementIds, StereoTypeHierarchy and VariationAssetIds are custom
            // properties rather than columns. CreateViewDatas computes their values after the
            // query has run.
            if (viewAttribute.Name == "DerivedRequirementIds")
            {
                return CreateDerivedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Position")
            {
                return CreateCurrentStatePositionProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RelativeRank")
            {
                return CreateRelativeRankProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ElementRank Id")
            {
                return CreateElementRankIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "IsFixed")
            {
                return CreateIsFixedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "VariationAssetIds")
            {
                return CreateVariationAssetIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            // An attribute name unknown to this service stops query building with a plain
            // Exception.
            throw new Exception("Invalid property name");
        }
        #endregion

        #region IQueryExtensionTreeGridService Implementation
        /// <summary>
        /// Creates one view data per result row. A null parent row selects the base query rows;
        /// otherwise only the sub-query rows belonging to that parent row are used. After the loop,
        /// it enriches all created rows together with batched lookups.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, 
            string queryKey, TreeQuerySqlResult queryResult, 
            Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> resultRows = null;

            // get all resultet rows for query
            if (parentViewDataResultRow == null)
            {
                // The top-level call from QueryViewData passes null for the parent row, so it
                // always takes this branch.
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // Returns an empty list, never null, when the result has no rows for this query.
            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable row in resultRows)
            {

                var viewData = new RequirementsBacklogUseCaseViewData();
                // The query ID refers to the customized view type when one exists and to the base
                // view type otherwise. The cast to object lets ?? combine the two different types.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType);
                viewData.DataServiceKind = DataServiceKind.QueryDataService;
                // The entity ID is built from the row by the source table, using the query's
                // ContextRevisionPoint.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
                // Each value is found by mapping a built-in property name to the column alias the
                // SQL service assigned. These keys must match the BuiltInPropertyName values set
                // in the factories, for example "StereoTypeName" from
                // CreateStereoTypeNameProperty.
                viewData.Identifier = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Identifier"]];
                viewData.PlannedWorkload = (long)row[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkload"]];
                viewData.Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                // The icon bytes come from the current state's Icon column, which is marked as
                // image data in CreateCurrentStateIconProperty.
                viewData.CurrentStateIcon = (Byte[])row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                // The "as long?" cast gives null when the value is missing or not a long, so a use
                // case with no current state gets position 0 instead of failing.
                viewData.CurrentStatePosition = (row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStatePosition"]] as long?) ?? 0;
                viewData.CurrentStateName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                // Entity IDs of the joined stereotype, state and rank are built from their ID
                // columns and entity names. The stereotype loop below skips the hierarchy lookup
                // when StereoTypeId is null.
                viewData.StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType");
                viewData.CurrentStateId = queryResult.GetResultEntityId(row, "CurrentStateId", "IState");
                // Defaults to 0 when the row has no RelativeRank value, for example when no
                // ElementRank row was joined.
                viewData.RelativeRank = (row[queryResult.BuiltInPropertyQueryResultAliases["RelativeRank"]] as long?) ?? 0;
                viewData.ElementRankId = queryResult.GetResultEntityId(row, "ElementRankId", "ElementRank");
                // Defaults to false when no IsFixed value is present.
                viewData.IsFixed = (row[queryResult.BuiltInPropertyQueryResultAliases["IsFixed"]] as bool?) ?? false;
                // Unboxed directly, so this column is expected to hold a DateTime in every row.
                viewData.TimeStamp = (DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];

                // Keeps the values of the non-built-in columns that the query result returns for
                // this row.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);
                
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, 
                    viewData, row);
                
                // Every view data starts with an empty lazy child collection, so LoadSubTree
                // always finds a non-null AdditionalChildRows.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

                viewDatas.Add(viewData);
            }

            // The enrichment queries run only when at least one row exists, which saves database
            // round trips for empty results.
            if (viewDatas.Any())
            {
                List<string> ids = viewDatas.OfType<RequirementsBacklogUseCaseViewData>().Select(vd => vd.Id).ToList();

                // Splits the IDs into chunks of at most 1000 so that each IN list stays bounded.
                // For example, 2500 IDs become batches of 1000, 1000 and 500.
                var batchedIds = new Queue<List<string>>();

                // Each pass takes the front chunk and removes it, so the loop ends once the list
                // is empty.
                while (ids.Count > 0)
                {
                    var queryBatchLength = Math.Min(1000, ids.Count);
                    batchedIds.Enqueue(ids.GetRange(0, queryBatchLength));
                    ids.RemoveRange(0, queryBatchLength);
                }

                // Both lists collect rows across all batches, so the per-row matching below sees
                // every batch.
                var idToDerivedReq = new List<Hashtable>();
                var idToVariationAsset = new List<Hashtable>();

                foreach (var idBatch in batchedIds)
                {
                    // Comma-separated form of the batch, used only by GetVariationAssets. The
                    // dependency query below binds the batch as a parameter list instead.
                    var ids4Query = string.Join(", ", idBatch);
                    // Selects dependency rows whose relationship subtype is UseCaseDerivedReqRshp
                    // and whose server element is one of this batch's use cases. ClientElementID
                    // is the value later turned into Requirement IDs.
                    var sqlQuery2 =
                        "SELECT ClientElementID, ServerElementID, SubtypeName FROM IDomainDependency INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID and (SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp') WHERE ServerElementID in (:serverElementIds);";
                    var dependencyFulfillmentsInSession = session.GetNHibernateSession().CreateSQLQuery(sqlQuery2);
                    // NHibernate expands the bound list into the IN clause in place of
                    // :serverElementIds.
                    dependencyFulfillmentsInSession.SetParameterList("serverElementIds", idBatch);

                    // AliasToEntityMapResultTransformer returns each row as a map from column
                    // alias to value, which is why the rows can be cast to Hashtable and read by
                    // column name.
                    var result = dependencyFulfillmentsInSession.SetResultTransformer(new AliasToEntityMapResultTransformer()).List()
                            .Cast<Hashtable>();

                    // Variation assets are fetched per batch with the same IDs and gathered for
                    // the lookup at the end of the method.
                    idToVariationAsset.AddRange(BacklogSqlQueries.GetVariationAssets(session, ids4Query));

                    // Keeps rows whose SubtypeName equals the full type name of
                    // UseCaseDerivedReqRshp, the same value the SQL join tests. ToList runs the
                    // query for this batch before the next batch starts.
                    idToDerivedReq.AddRange(result.Where(item => item["SubtypeName"].ToString() == typeof(UseCaseDerivedReqRshp).FullName)
                        .ToList()
                    );
                }

                // Caches one hierarchy string per stereotype ID for this call only. For example,
                // 200 use cases that share 3 stereotypes cause 3 QueryEntity calls rather than
                // 200.
                var idToStereotypeHierarchy = new Dictionary<EntityId, string>();
                foreach (RequirementsBacklogUseCaseViewData viewData in
                    viewDatas.OfType<RequirementsBacklogUseCaseViewData>())
                {
                    if (viewData == null)
                    {
                        continue;
                    }
                    // Rows without a stereotype keep the default StereoTypeHierarchy.
                    if (viewData.StereoTypeId != null)
                    {
                        string stereoTypeHierarchy;
                        if (!idToStereotypeHierarchy.TryGetValue(viewData.StereoTypeId, out stereoTypeHierarchy))
                        {
                            // On a cache miss, the stereotype is loaded and its hierarchy
                            // computed. A stereotype that cannot be found is cached as an empty
                            // string, so it is not queried again.
                            var stereoType = EntityService.QueryEntity<IStereoType>(session, viewData.StereoTypeId);
                            if (stereoType != null)
                            {

                                stereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);

                            }
                            else
                            {

                                stereoTypeHierarchy = string.Empty;

                            }
                            // Add cannot collide here, because this branch runs only after
                            // TryGetValue has missed for this key.
                            idToStereotypeHierarchy.Add(viewData.StereoTypeId, stereoTypeHierarchy);
                        }
                        viewData.StereoTypeHierarchy = stereoTypeHierarchy;
                    }

                    // Each view data gets its own list, filled by the shared ToEntityIds helper
                    // from the rows of all batches. The helper is given ServerElementID as the
                    // match column, ClientElementID as the value column, and Requirement as the
                    // entity type.
                    viewData.DerivedRequirementIds = new List<EntityId>();
                    viewData.DerivedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(
                            viewData.Id, idToDerivedReq,
                            "ServerElementID", "ClientElementID", 
                            typeof(Requirement))
                    );

                    // Variation asset IDs for this use case are taken from the rows gathered
                    // across all batches, typed as Variation.
                    viewData.VariationAssetIds = BacklogSqlQueries.GetVariationAssetIds<Variation>(session, viewData.Id, idToVariationAsset);
                }
            }

            return viewDatas;
        }

        /// <summary>
        /// Walks the child view type compositions of viewType. For each child that is a tree-query
        /// view type, it resolves the customized child view and the query key from the parent
        /// query.
        /// </summary>
        void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, 
            CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogUseCaseViewData viewData, 
            Hashtable viewDataSqlResultRow)
        {
            foreach (var childVTC in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(childVTC.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childVTC);

                    GetQueryKey(queryResult.TreeQuery, childVTC);
                }
            }
        }
        /// <summary>
        /// The order of steps matters here: the base query, then its sub queries, then the manual
        /// composition sub queries must all run before CreateViewDatas reads sqlService.Result. The
        /// null parent row makes CreateViewDatas use the base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, 
            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            // Execute query
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            // Execute child queries for view type compositions to manual view types
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // Create view datas
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        /// <summary>
        /// Resets the use case's additional child rows to an empty lazy collection and marks its
        /// lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, 
            ViewType viewType, RequirementsBacklogUseCaseViewData viewData, SubTreeRequest subTreeRequest, 
            int queryDepth, IEnumerable<Filter> filters)
        {
            // for each view composition
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            // add empty child collection
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

            // Lazy children are loaded
            viewData.AreLazyChildrenLoaded = true;
        }       
        /// <summary>
        /// Loads children below one use-case row. Without a sub-tree request, depth 0 stops at
        /// once; otherwise the lazy collections are reset. With a request, DontRefresh stops at
        /// once, and AreLazyChildrenLoaded triggers the reset. Extension children are then loaded
        /// one level shallower; for example, depth 2 passes depth 1 to
        /// LoadSubTreeForViewTypeExtensions.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, 
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var requirementsBacklogUseCaseViewData = viewData as RequirementsBacklogUseCaseViewData;

            // Only this service's view data type is accepted; anything else throws
            // ArgumentException naming "viewData".
            if (requirementsBacklogUseCaseViewData == null)
            {
                throw new ArgumentException("view data must be of type RequirementsBacklogUseCaseViewData", "viewData");
            }

            // fetch view data for child view type compositions when subtree request is null
            if (subTreeRequest == null)
            {
                // if no view composition should be fetched
                if (depth == 0)
                {
                    // Returning here also skips the extension loading at the end, so depth 0 loads
                    // nothing at all.
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogUseCaseViewData, subTreeRequest, depth, filters);
            }
            // fetch view data according tu sub tree request 
            else
            {
                // refresh not wanted
                if (subTreeRequest.DontRefresh)
                {
                    // Leaves the existing children untouched, including the additional child rows.
                    return;
                }
                // refresh wanted and lazy loaded children
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogUseCaseViewData, subTreeRequest, depth, filters);
                }
            }                                    
            // for each view composition
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                // is tree query child view type -> standard view type composition
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    // Resolves the child's customized view and the query service registered for
                    // the child view type.
                    var childCustomizedViewType =  GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;

                    // make sub tree request
                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // no sub tree request for child view datas
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType,
                                 childViewData, null, depth - 1, filters);
                            }
                            // apply subTreeRequest to child view datas
                            else
                            {
                                SubTreeRequest childViewDataSubTreeReq;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childViewDataSubTreeReq))
                                {
                                    treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childViewDataSubTreeReq, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            // load sub tree for additional child row
            if (requirementsBacklogUseCaseViewData.AdditionalChildRows != null)
            {
                // The same sub-tree request is passed down to the extension rows, with the depth
                // lowered by one.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, requirementsBacklogUseCaseViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
            
        }
        #endregion 


        #region QueryExtensionConfiguration

        /// <summary>
        /// Set the query context branch to filter the data from the source query.<br/>
        /// –	Parent is PackageViewData: ContextIdentifier contains the ID of the instance ownerof the useCases and the ContextProperty is the Owner property<br/>
        /// </summary>
        /// <param name="parentQuery">parent query with the context branch</param>
        /// <param name="thisQuery">current tree query</param>
        /// <param name="viewTypeComposition">Query Extension view type composition</param>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // if the source query has the parent PackageViewData and the result port is the UseCases port, the context is defined by the package instance
            if (parentQuery.SourceTable.EntityName == "IPackage" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogPackageViewData")
            {
                // The package's source table, identifier alias and identifier field become the
                // context that the use-case query is filtered against.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // The hidden OwnerID column on the use case's IElement base table becomes the
                // ContextProperty, linking each use case to the package it is owned by.
                TreeQueryColumnValueProperty viewQueryProperty =
                    new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
                // The property is added to the query and set as ContextProperty, so the owner
                // column is part of the query. When the condition above fails, thisQuery is left
                // unchanged.
                thisQuery.TreeQueryProperties.Add(viewQueryProperty);
                thisQuery.ContextProperty = viewQueryProperty;
            }

        }

        /// <summary>
        /// Compositions are never treated as lazy, manual or hierarchical-ID based by this service;
        /// all three checks return false.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        #endregion

        #region QueryTreeGridService

        /// <summary>
        /// The service is not capable of querying data. The queries are defined and only used in the internal query framework.
        /// </summary>
        /// <returns>Returns null</returns>
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, long revisionPointId, 
            ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #endregion

        #region get query tables

        /// <summary>
        /// Describes either IUseCase or IUseCaseRevision. In revision mode, each row has its own
        /// revision ID plus IUseCaseID for the entity and a revision point field; in live mode the
        /// two identifiers are the same column. For example, alias "uc" gets the base alias
        /// "uc_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IUseCase(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "IUseCaseRevision" : "IUseCase", "IUseCase", 
                tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "IUseCaseRevisionID";
                returnValue.EntityIdentifierField = "IUseCaseID";
                returnValue.RevisionPointIdentifierField = "IUseCaseRevisionPointID";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                returnValue.TableIdentifierField = "IUseCaseID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Linking the IElement base table is what lets BaseTableByEntityName("IElement")
            // succeed on this table in the joins and property factories.
            returnValue.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return returnValue;
        }
        /// <summary>
        /// Describes IElement or IElementRevision, the bottom of every element chain in this
        /// service. Only revision mode adds the RevisionKind and DeletedRevisionStub fields, while
        /// Version is set in both modes.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement",
              tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "IElementRevisionID";
                returnValue.EntityIdentifierField = "IElementID";
                returnValue.RevisionPointIdentifierField = "IElementRevisionPointID";
                returnValue.RevisionKindField = "RevisionKind";
                returnValue.DeletedRevisionStubField = "DeletedRevisionStub";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                returnValue.VersionField = "Version";
            }
            else
            {
                returnValue.TableIdentifierField = "IElementID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                returnValue.VersionField = "Version";
            }

            // Both modes share the owner hierarchy path column and the user-defined property
            // settings, which key on StereoTypeID.
            returnValue.HierarchyIdPathField = "HierarchicalOwnerId";

            returnValue.IsElementUserdefinedPropertiesOwner = true;
            returnValue.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return returnValue;
        }
        #endregion
        /// <summary>
        /// A custom property, not a column. CreateViewDatas fills its value after the query from
        /// the dependency rows gathered in batches.
        /// </summary>
        TreeQueryProperty CreateDerivedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), 
                viewAttribute.Name, 
                displayName) { BuiltInPropertyName = "DerivedRequirementIds", IsBuiltInProperty = true, IsSelectable = false };
        }
        /// <summary>
        /// GetQueryTable_IStereoType sets no BaseTable, so unlike CurrentStateName this reads Name
        /// from attributeTable directly.
        /// </summary>
        TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), 
                viewAttribute.Name, 
                displayName, 
                "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Marked as image bytes. CreateViewDatas casts the value to Byte[] without a fallback.
        /// </summary>
        TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(Byte[]), 
                viewAttribute.Name, 
                displayName, 
                "Icon") { ByteArrayFormat = ByteArrayFormat.Image, BuiltInPropertyName = "CurrentStateIcon", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Read in CreateViewDatas with a fallback of 0 when no value is present.
        /// </summary>
        TreeQueryProperty CreateCurrentStatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), 
                viewAttribute.Name, 
                displayName, 
                "Position") { BuiltInPropertyName = "CurrentStatePosition", IsBuiltInProperty = true, IsSelectable = false };
        }
        /// <summary>
        /// GetQueryTable_IState chains IState to IStateElement to IElement, and Name is read from
        /// the IElement table in that chain.
        /// </summary>
        TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), 
                viewAttribute.Name, 
                displayName, 
                "Name") { BuiltInPropertyName = "CurrentStateName", IsBuiltInProperty = true };
        }
        /// <summary>
        /// CreateViewDatas does not read this column as a plain value; it builds an entity ID from
        /// it through GetResultEntityId with "IStereoType".
        /// </summary>
        TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), 
                viewAttribute.Name, 
                displayName, 
                "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true };
        }
        /// <summary>
        /// Read back through GetResultEntityId with "IState", just as the stereotype ID is.
        /// </summary>
        TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), 
                viewAttribute.Name, 
                displayName, 
                "IStateID") { BuiltInPropertyName = "CurrentStateId", IsBuiltInProperty = true };
        }
        /// <summary>
        /// A standalone table with no base chain, so the revision kind, deleted-stub and version
        /// fields are set on it directly.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType",
              tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "IStereoTypeRevisionID";
                returnValue.EntityIdentifierField = "IStereoTypeID";
                returnValue.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                returnValue.RevisionKindField = "RevisionKind";
                returnValue.DeletedRevisionStubField = "DeletedRevisionStub";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                returnValue.VersionField = "Version";
            }
            else
            {
                returnValue.TableIdentifierField = "IStereoTypeID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                returnValue.VersionField = "Version";
            }

            return returnValue;
        }
        /// <summary>
        /// Only identifiers and type IDs are set here. The revision kind, deleted-stub and version
        /// fields are set only on the IElement table at the end of the chain.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState",
              tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "IStateRevisionID";
                returnValue.EntityIdentifierField = "IStateID";
                returnValue.RevisionPointIdentifierField = "IStateRevisionPointID";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                returnValue.TableIdentifierField = "IStateID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // Aliases grow with each level. For example, alias "s" gives "s_IStateElement" and
            // then "s_IStateElement_IElement".
            returnValue.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return returnValue;
        }
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement",
              tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "IStateElementRevisionID";
                returnValue.EntityIdentifierField = "IStateElementID";
                returnValue.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                returnValue.TableIdentifierField = "IStateElementID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The IElement base table is where CreateCurrentStateNameProperty reads the state's
            // Name.
            returnValue.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return returnValue;
        }
        /// <summary>
        /// A custom string property whose value comes from the stereotype hierarchy cache in
        /// CreateViewDatas.
        /// </summary>
        TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string),
                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }
        /// <summary>
        /// Read from the joined ElementRank table, and 0 when no value is present.
        /// </summary>
        TreeQueryProperty CreateRelativeRankProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "RelativeRank")
            { BuiltInPropertyName = "RelativeRank", IsBuiltInProperty = true };
        }

        TreeQueryProperty CreateElementRankIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Read back as an entity ID through GetResultEntityId with "ElementRank".
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "ElementRankID")
            { BuiltInPropertyName = "ElementRankId", IsBuiltInProperty = true };
        }
        /// <summary>
        /// A standalone ElementRank table. It is joined through its ElementID column, which points
        /// at the element, rather than through an element column that points at the rank.
        /// </summary>
        public TreeQueryTable GetQueryTable_ElementRank(string tableAlias, bool getRevisionTable)
        {
            var returnValue = new TreeQueryTable(getRevisionTable ? "ElementRankRevision" : "ElementRank",
                "ElementRank",
                tableAlias,
                getRevisionTable);
            if (getRevisionTable)
            {
                returnValue.TableIdentifierField = "ElementRankRevisionID";
                returnValue.EntityIdentifierField = "ElementRankID";
                returnValue.RevisionPointIdentifierField = "ElementRankRevisionPointID";
                returnValue.RevisionKindField = "RevisionKind";
                returnValue.DeletedRevisionStubField = "DeletedRevisionStub";
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                returnValue.VersionField = "Version";
            }
            else
            {
                returnValue.TableIdentifierField = "ElementRankID";
                returnValue.EntityIdentifierField = returnValue.TableIdentifierField;
                returnValue.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                returnValue.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                returnValue.VersionField = "Version";
            }

            return returnValue;
        }
        /// <summary>
        /// CreateViewDatas falls back to false when this column has no bool value.
        /// </summary>
        TreeQueryProperty CreateIsFixedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(bool),
                viewAttribute.Name,
                displayName,
                "IsFixed")
            {
                BuiltInPropertyName = "IsFixed",
                IsBuiltInProperty = true
            };
        }
        /// <summary>
        /// A custom property filled in CreateViewDatas from the variation asset rows gathered in
        /// batches.
        /// </summary>
        TreeQueryProperty CreateVariationAssetIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>),
                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "VariationAssetIds",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }
        /// <summary>
        /// Read from the IElement base table. CreateViewDatas unboxes it directly to DateTime.
        /// </summary>
        TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
            { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
        }
    }
}
