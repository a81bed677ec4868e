/*
 * Builds the tree-grid view data for a requirements backlog scheduling view whose source rows come
 * from the package table. QueryTreeGrid turns a CustomizedViewType into a query scoped to its
 * context element's id. QueryViewData then runs the base query, the generated sub queries and the
 * manual package and activity sub queries through one TreeQuerySqlService, and CreateViewDatas
 * turns the result rows into RequirementsBacklogSchedulingViewData objects. For each row, the
 * child backlog packages and activities come from the child services' view datas, ordered by the
 * customized view's context elements and filtered by source and target stereotypes. LoadSubTree
 * later walks those child collections recursively, lowering the depth by one per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Tree grid query service for the backlog scheduling view; the package table is its source
    /// table, and its child collections are the activity and requirements backlog compositions of
    /// the view type.
    /// </summary>
    public class RequirementsBacklogSchedulingViewTreeGridService : TreeGridServiceBase
    {

        /// <summary>
        /// CreateViewDatas builds only this view data type, and LoadSubTree rejects any other type
        /// with an ArgumentException.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsBacklogSchedulingViewData); }
        }

        #region Actual Source Table

        //
        // Perform query operations on the actual source table here.
        //

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The source table is the package table with the element table chained as its base
            // table; getRevisionTable switches both to their revision tables.
            return GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
        }

        public override string SourceEntityTableName
        {
            // Kept equal to the non-revision table name used in GetQueryTable_IPackage.
            get { return "IPackage"; }
        }

        #endregion

        #region Create Parts Of The Query

        //
        // Create query view type paths here.
        //

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // View type paths add no join for this view; the method returns null for every input.
            return null;
        }

        //
        // Create property expressions here.
        //
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customization's display name takes precedence over the attribute name, so a
            // customized "Hierarchy" label replaces "StereoTypeHierarchy" in the column header.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // StereoTypeHierarchy is the only attribute this service can turn into a property; any
            // other name reaches the throw below, so a new column on the view type needs its own
            // branch here.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            throw new Exception("Invalid property name");
        }

        #endregion

        #region Create ViewData Classes And Their Relations

        /// <summary>
        /// Creates the RequirementsBacklogSchedulingViewData instances for all data rows of the 
        /// query result. The viewdata relation to their parent data rows are also created
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDataCollection = new List<ViewData>();

            // Set base result rows.
            IEnumerable<Hashtable> baseQueryResultRows;

            // A null parent row means a top-level call, as from QueryViewData, so all base rows
            // are used; a parent row limits the result to the sub query rows tied to that parent.
            if (parentViewDataResultRow == null)
            {
                // Use base query result rows
                baseQueryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                // Use sub query for parent view data.
                baseQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // With no rows, the empty list is returned at once, and the stereotype and settings
            // steps below are skipped.
            if (baseQueryResultRows == null)
            {
                return viewDataCollection;
            }

            // Create RequirementsBacklogSchedulingViewData instances for all data rows of the query result.
            foreach (var viewDataSqlResultRow in baseQueryResultRows)
            {
                // QueryId is the entity id of the customized view type when there is one, else of
                // the plain view type. EntityId is built from the row and the query's context
                // revision point, so a revision query can yield RevisionEntityId values, which
                // LoadSettings later skips.
                var viewData = new RequirementsBacklogSchedulingViewData
                    {
                        QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
                        Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                        // just create a new ViewDataCollection that will hold the ViewData for all required properties.
                        GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
                        DataServiceKind = DataServiceKind.TreeQueryService,
                        EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                        AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
                    };

                //
                // Create child ViewDatas for ChildViewTypeCompositions.
                //
                CreateChildViewDatasForViewCompositions(
                    session,
                    viewType,
                    customizedViewType,
                    queryResult, 
                    viewData,
                    viewDataSqlResultRow);

                viewDataCollection.Add(viewData);
            }

            // The global stereotype is looked up once for the whole call, and its hierarchy text
            // is shared by every view data created above.
            var stereoTypeHierarchy = session.GetGlobalStereoTypeByType(typeof(CustomizedViewType));
            var stereoTypeHierarchyPreText = stereoTypeHierarchy?.GetStereoTypeHierarchy(session);

            // Second pass over the finished view datas; the sub query lookups give the same result
            // on each pass, so every view data receives the same package and activity column sets.
            foreach (var viewData in viewDataCollection.OfType<RequirementsBacklogSchedulingViewData>())
            {
                var packageSubQuery = queryResult.TreeQuery.ManualViewCompositionSubQueries.FirstOrDefault(q => q.SourceEntityFullTypeName == typeof(IPackage).FullName);
                // Without a manual package sub query in the tree query, PackageGridColumns is left
                // unassigned; the same holds for activities below.
                if (packageSubQuery != null)
                {
                    viewData.PackageGridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(packageSubQuery));
                }
                var activitySubQuery = queryResult.TreeQuery.ManualViewCompositionSubQueries.FirstOrDefault(q => q.SourceEntityFullTypeName == typeof(Activity).FullName);
                if (activitySubQuery != null)
                {
                    viewData.ActivityGridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(activitySubQuery));
                }
                // The hierarchy text is assigned only when the global stereotype exists; otherwise
                // the property keeps its default.
                if (stereoTypeHierarchy != null)
                {
                    viewData.StereoTypeHierarchy = stereoTypeHierarchyPreText;
                }
            }

            // The cast holds because every item added to the collection above was created as a
            // RequirementsBacklogSchedulingViewData.
            LoadSettings(session, customizedViewType, viewDataCollection.Cast<RequirementsBacklogSchedulingViewData>());

            return viewDataCollection;
        }

        /// <summary>
        /// Attaches activity backlog settings of the session's user to each view data. It returns
        /// without changes when there is no customized view type or the user entity is not found;
        /// the user's settings collection is read once and handed to each per-view-data call.
        /// </summary>
        private void LoadSettings(
            RiaSession session,
            CustomizedViewType customizedViewType,
            IEnumerable<RequirementsBacklogSchedulingViewData> viewDatas)
        {
            if (customizedViewType == null)
            {
                return;
            }

            // The session info must be an ObjectifSessionInfo; the cast throws for any other type.
            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var user = EntityService.QueryEntity<User>(session, objectifSessionInfo.UserEntityId);
            if (user == null)
            {
                return;
            }

            var userActivityBacklogSettingsCollection = user.GetUserActivityBacklogSettings(session);

            foreach (var viewData in viewDatas)
            {
                // View datas built from a revision point carry a RevisionEntityId and get no view
                // settings.
                if (viewData.EntityId is RevisionEntityId)
                {
                    continue;
                }

                viewData.ViewSettings = ActivityQuerySettingsService.CreateActivityBacklogSettings(
                    session,
                    customizedViewType,
                    user,
                    viewData.Id,
                    userActivityBacklogSettingsCollection);
            }
        }

        /// <summary>
        /// Builds the child collections of one parent row. Only compositions whose child view type
        /// is a tree query view type count, and only the role names "Activities" and
        /// "RequirementsBacklogs" produce a collection. In both cases the child service builds
        /// every child view data for the parent row, and this method then picks, orders and numbers
        /// them according to the child customized view's context elements.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogSchedulingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            //
            // Prepare sub query keys.
            //
            // Don't remove outer foreach loop, we need a complete list of all childViewTypes to define the sub query keys.
            //
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (!TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
            }

            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                // The context ids of the child customization's context elements; the set holds
                // each id once, so each context's stereotype tree is searched only once below.
                var contextElementIds = childCustomizedViewType.ContextElements.Select(ce => ce.ContextElement.GetElementContext()).ToHashSet();

                HashSet<long> sourceStereotypeIds = null;
                // A null id set means no stereotype filter, while an empty set would filter out
                // every hierarchical child, so the set is created only when a source stereotype is
                // configured.
                if (customizedViewType.SourceContextElementStereoType != null)
                {
                    sourceStereotypeIds = new HashSet<long>();
                    // In each context, the root's stereotype tree is searched for a name equal to
                    // the configured one, ignoring case; the match and all its sub stereotypes are
                    // added. For example, a configured "Epic" matching "EPIC" in two contexts adds
                    // the ids of both EPIC subtrees.
                    var sourceRoot = customizedViewType.SourceContextElementStereoType.GetRootStereoType(session);
                    foreach (var cei in contextElementIds)
                    {
                        var sct = sourceRoot.GetStereoTypeWithAllSubStereoTypes(session, cei)
                            .FirstOrDefault(s => s.Name.Equals(customizedViewType.SourceContextElementStereoType.Name, StringComparison.InvariantCultureIgnoreCase));
                        if (sct != null)
                        {
                            sourceStereotypeIds.UnionWith(sct.GetStereoTypeWithAllSubStereoTypes(session, cei).Select(s => s.Id));
                        }
                    }
                }

                // Same resolution as above for the target stereotype, giving the filter used for
                // non-source context elements.
                HashSet<long> targetStereotypeIds = null;
                if (customizedViewType.TargetContextElementStereoType != null)
                {
                    targetStereotypeIds = new HashSet<long>();
                    var targetRoot = customizedViewType.TargetContextElementStereoType.GetRootStereoType(session);
                    foreach (var cei in contextElementIds)
                    {
                        var tct = targetRoot.GetStereoTypeWithAllSubStereoTypes(session, cei)
                            .FirstOrDefault(s => s.Name.Equals(customizedViewType.TargetContextElementStereoType.Name, StringComparison.InvariantCultureIgnoreCase));
                        if (tct != null)
                        {
                            targetStereotypeIds.UnionWith(tct.GetStereoTypeWithAllSubStereoTypes(session, cei).Select(s => s.Id));
                        }
                    }
                }

                // The Activities composition: child activity view datas are taken from the
                // activity service and ordered by the configured context elements.
                if (viewTypeComposition.ChildRoleName == "Activities")
                {
                    // When no sub query result exists for this key, Activities stays unassigned on
                    // the parent view data.
                    var subQueryResult = SubQueryResult(queryResult, queryKey);
                    if (subQueryResult != null)
                    {
                        // The child view type's service must be a
                        // RequirementsSchedulingActivityViewTreeGridService, or the cast throws.
                        var childActivityViewDatas = ((RequirementsSchedulingActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .CreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                        var viewDatas = new List<ViewData>();
                        // Positions start at 1 and run across all context elements, giving one
                        // sequence for the whole collection.
                        var globalOrder = 1L;
                        // Source context elements come first, as true sorts before false when
                        // descending, then by position; a missing position counts as 32767, which
                        // places such elements after those with smaller positions.
                        foreach (var contextElement in childCustomizedViewType.ContextElements.OrderByDescending(ce => ce.IsSource).ThenBy(ce => ce.ElementPosition == null ? 32767 : ce.ElementPosition.Position))
                        {
                            var childElements = new List<IElement>();
                            // A hierarchical context element contributes the activity and all its
                            // descendant activities, filtered by the source or target stereotype
                            // ids depending on IsSource.
                            if (contextElement.Hierarchical)
                            {
                                var hierarchicalContextElement = contextElement.ContextElement as Activity;
                                childElements.AddRange(hierarchicalContextElement.WithChildren(a => a.ChildActivities));
                                var stereotypeFilterCollection = contextElement.IsSource ? sourceStereotypeIds : targetStereotypeIds;
                                if (stereotypeFilterCollection != null)
                                {
                                    childElements = childElements.Where(p => stereotypeFilterCollection.Contains(p.StereoType.Id)).ToList();
                                }
                            }
                            else
                            {
                                childElements.Add(contextElement.ContextElement);
                            }
                            // Children are visited in HierarchicalOwnerId order, which sets their
                            // Position values.
                            foreach (var childElement in childElements.OrderBy(p => p.HierarchicalOwnerId))
                            {
                                var childViewData = childActivityViewDatas.FirstOrDefault(vd => vd.EntityId.Id == childElement.Id.ToString()) as RequirementsSchedulingActivityViewData;
                                // An element with no matching view data in the sub query result
                                // still uses up a position, so with elements A, B, C and B
                                // missing, A gets 1 and C gets 3.
                                if (childViewData == null)
                                {
                                    globalOrder++;
                                    continue;
                                }
                                // An element reached from two context elements is added only once,
                                // but IsSource and Position are reassigned, so the later
                                // occurrence in the ordering decides them.
                                if (!(viewDatas.FirstOrDefault(vd => vd.EntityId.Id == childElement.Id.ToString()) is RequirementsSchedulingActivityViewData))
                                {
                                    viewDatas.Add(childViewData);
                                }
                                childViewData.IsSourceActivity = contextElement.IsSource;
                                childViewData.Position = globalOrder;
                                globalOrder++;
                            }
                        }
                        // The collection keeps insertion order, which is the order of first
                        // occurrence above.
                        viewData.Activities = new ViewDataCollection<RequirementsSchedulingActivityViewData>(viewDatas.Cast<RequirementsSchedulingActivityViewData>().ToList());
                    }
                } //TreeQueryComponent.TreeQueryWrappers.ViewTypeConstants.RequirementsBacklog.View.RoleNames.Activities
                else if (viewTypeComposition.ChildRoleName == "RequirementsBacklogs")
                {
                    var subQueryResult = SubQueryResult(queryResult, queryKey);
                    if (subQueryResult != null)
                    {
                        // The child view type's service must be a
                        // RequirementsBacklogPackageViewTreeGridService, or the cast throws.
                        var childPackageViewDatas = ((RequirementsBacklogPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .CreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                        var viewDatas = new List<ViewData>();
                        var globalOrder = 1L;
                        foreach (var contextElement in childCustomizedViewType.ContextElements.OrderByDescending(ce => ce.IsSource).ThenBy(ce => ce.ElementPosition == null ? 32767 : ce.ElementPosition.Position))
                        {
                            var childElements = new List<IElement>();
                            if (contextElement.Hierarchical)
                            {
                                // A hierarchical context element that is not a package adds no
                                // packages.
                                var hierarchicalContextElement = contextElement.ContextElement as IPackage;
                                if (hierarchicalContextElement != null)
                                    childElements.AddRange(hierarchicalContextElement.WithChildren(p => p.Packages));

                                var stereotypeFilterCollection = contextElement.IsSource ? sourceStereotypeIds : targetStereotypeIds;
                                if (stereotypeFilterCollection != null)
                                {
                                    childElements = childElements.Where(p => stereotypeFilterCollection.Contains(p.StereoType.Id)).ToList();
                                }
                            }
                            else
                            {
                                childElements.Add(contextElement.ContextElement);
                            }
                            foreach (var childElement in childElements.OrderBy(p => p.HierarchicalOwnerId))
                            {
                                // As for activities, a package missing from the sub query result
                                // still advances the position counter.
                                var childViewData = childPackageViewDatas.FirstOrDefault(vd => vd.EntityId.Id == childElement.Id.ToString()) as RequirementsBacklogPackageViewData;
                                if (childViewData == null)
                                {
                                    globalOrder++;
                                    continue;
                                }

                                // A package reached twice is added once; its IsSourceBacklog and
                                // Position come from its last visit.
                                if (!(viewDatas.FirstOrDefault(vd => vd.EntityId.Id == childElement.Id.ToString()) is RequirementsBacklogPackageViewData))
                                {
                                    viewDatas.Add(childViewData);
                                }
                                childViewData.IsSourceBacklog = contextElement.IsSource;
                                childViewData.Position = globalOrder;
                                globalOrder++;
                            }
                        }
                        // With no context elements configured, the first package view data of the
                        // sub query stands in as the only backlog. Nothing is added if the sub
                        // query returned no rows.
                        if (!childCustomizedViewType.ContextElements.Any() && childPackageViewDatas.Any())
                        {
                            viewDatas.Add(childPackageViewDatas.First());
                        }
                        viewData.RequirementsBacklogs = new ViewDataCollection<RequirementsBacklogPackageViewData>(viewDatas.Cast<RequirementsBacklogPackageViewData>().ToList());
                    }
                } //TreeQueryComponent.TreeQueryWrappers.ViewTypeConstants.RequirementsBacklog.View.RoleNames.RequirementsBacklogs
            } //foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
        } //private void CreateChildViewDatasForViewCompositions(...)

        #endregion
        #region Query Related Methods

        /// <summary>
        /// The order matters: the base query must run before its sub queries and the manual sub
        /// queries, because CreateViewDatas reads all of them from the same sqlService.Result;
        /// passing a null parent row makes it build top-level view datas.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            //
            // ViewData queries will be planned in the TreeQuery or a TreeQuerySqlService instance.
            // Here all query related things will be done in session-independent manner.
            //
            // The query will be performed by an instance of TreeQuerySqlService on a
            // predefined SQL convention.
            //

            //return the parent ViewDatas but with their children
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Marks the view data's lazy children as loaded; the Activities and RequirementsBacklogs
        /// collections themselves are already filled eagerly in CreateViewDatas.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            RequirementsBacklogSchedulingViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the sub tree below one view data. It decides first whether lazy children must be
        /// marked, then hands each child of the Activities and RequirementsBacklogs collections to
        /// its own child service with depth lowered by one.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var typedViewData = viewData as RequirementsBacklogSchedulingViewData;
            if (typedViewData == null)
            {
                throw new ArgumentException("view data must be of type RequirementsBacklogSchedulingViewData", "viewData");
            }

            //
            // If there is no sub tree request, the initial load
            // of viewdata collection requires lazy loading of child view data collections.
            //
            // If there is a sub tree request, lazy loading of child view data collections is required if sub request requests it.
            //
            if (subTreeRequest == null)
            {
                // Without a sub tree request, a depth of zero ends the recursion here, before lazy
                // children are marked or any child is visited.
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request flagged DontRefresh stops at this node, so none of its children are
                // visited either.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy children are marked only when the request asks for them;
                // recursion into children still follows below.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }

            //
            // Create all sub ViewDatas recursively.
            // Here we need to create all sub trees.
            // The sub trees are prepared in a sub tree request class.
            // The same class is used on all levels.
            //
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> viewDataCollection = null;
                // The role name selects which of the two child collections to walk; other roles
                // leave the collection null and are skipped.
                if (viewTypeComposition.ChildRoleName == "RequirementsBacklogs" && typedViewData.RequirementsBacklogs != null)
                {
                    viewDataCollection = typedViewData.RequirementsBacklogs.Items;
                }
                if (viewTypeComposition.ChildRoleName == "Activities" && typedViewData.Activities != null)
                {
                    viewDataCollection = typedViewData.Activities.Items;
                }

                if (viewDataCollection != null)
                {
                    foreach (var childViewData in viewDataCollection)
                    {
                        if (subTreeRequest == null)
                        {
                            // Without a request every child is visited, and depth 2 here passes
                            // depth 1 to each child.
                            treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // With a request, only children whose ViewDataId has a sub request are
                            // visited, each with its own sub request; the other children are left
                            // as they are.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Compositions of this view get no extra query context from this hook.
            return;
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // This view reports none of its compositions as lazy loaded, as manual or as using
            // hierarchical ids; each of these hooks returns false.
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Runs each non-lazy manual sub query whose source table is the package or the activity
        /// table. Each one is bound to the parent's source table and identifier, receives a
        /// constant "ConstParentId" column, and is run for the distinct ids of the context elements
        /// of its own customized view type.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            foreach (var subQuery in query.ManualViewCompositionSubQueries)
            {
                // Lazy loaded sub queries are left for a later load and produce no result here.
                if (subQuery.IsLazyLoaded)
                {
                    // don't execute lazy loaded sub queries.
                    continue;
                }

                if (subQuery.SourceTable.EntityName == "IPackage")
                {
                    subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
                    subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
                    subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
                    // The context field name must match the "as ConstParentId" alias in the select
                    // mapping built below.
                    subQuery.ManuellViewCompositionContextFieldName = "ConstParentId";

                    var queryIPackage = customizedViewType.ContextElement as IPackage;
                    var queryCustomizedViewType = subQuery.QueryEntity as CustomizedViewType;
                    // A sub query whose entity is not a CustomizedViewType is not executed.
                    if (queryCustomizedViewType != null)
                    {
                        var contextPackages = queryCustomizedViewType.ContextElements;
                        var parentIdsList = new List<IPackage>();
                        foreach (var ip in contextPackages)
                        {
                            var package = ip.ContextElement as IPackage;
                            // Context elements that are not packages are ignored in the package
                            // branch.
                            if (package == null)
                            {
                                continue;
                            }
                            // A hierarchical context package contributes itself and all its
                            // descendant packages.
                            if (ip.Hierarchical)
                            {
                                parentIdsList.AddRange(package.WithChildren(p => p.Packages));
                            }
                            else
                            {
                                parentIdsList.Add(package);
                            }
                        }
                        // When no context package applies, the view's own context package, if it
                        // has one, becomes the only parent id.
                        if (!parentIdsList.Any() && queryIPackage != null)
                        {
                            parentIdsList.Add(queryIPackage);
                        }
                        // Distinct keeps each id once, so a hierarchical package P and its child C
                        // listed separately still send C's id only once.
                        var childParentIds = parentIdsList.Select(p => p.Id.ToString()).Distinct();

                        var callElementToSelectColumnMapping = new List<string>();
                        // The constant is the id of the view's context package, so a package with
                        // id 42 gives "42 as ConstParentId"; without a package context it is "0 as
                        // ConstParentId".
                        callElementToSelectColumnMapping.Add(String.Format("{0} as ConstParentId", queryIPackage != null ? queryIPackage.Id : 0));

                        treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, childParentIds, callElementToSelectColumnMapping);
                    }
                }
                else if (subQuery.SourceTable.EntityName == "ACTIVITY")
                {
                    // The activity branch binds the sub query to the parent in the same way as the
                    // package branch.
                    subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
                    subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
                    subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
                    subQuery.ManuellViewCompositionContextFieldName = "ConstParentId";

                    var queryIPackage = customizedViewType.ContextElement as IPackage;
                    var queryCustomizedViewType = subQuery.QueryEntity as CustomizedViewType;
                    if (queryCustomizedViewType != null)
                    {
                        var contextActivities = queryCustomizedViewType.ContextElements;
                        var parentIdsList = new List<Activity>();
                        foreach (var ia in contextActivities)
                        {
                            // Non-activity context elements are skipped, and unlike the package
                            // branch no fallback id is added when the list stays empty.
                            var activity = ia.ContextElement as Activity;
                            if (activity == null)
                            {
                                continue;
                            }
                            if (ia.Hierarchical)
                            {
                                parentIdsList.AddRange(activity.WithChildren(a => { return a.ChildActivities; }));
                            }
                            else
                            {
                                parentIdsList.Add(activity);
                            }
                        }
                        var childParentIds = parentIdsList.Select(a => { return a.Id.ToString(); }).Distinct();

                        var callElementToSelectColumnMapping = new List<string>();
                        callElementToSelectColumnMapping.Add(String.Format("{0} as ConstParentId", queryIPackage != null ? queryIPackage.Id : 0));

                        treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, childParentIds, callElementToSelectColumnMapping);
                    }
                }
            }
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Loads the whole tree for one customized view type in a single call. It builds the query
        /// for the view type at the requested revision point, scopes it to one context element id
        /// and returns the first top-level view data.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            //
            // Create custom logic to query all viewdatas with one call here.
            //
            // This method is primarily designated towards the rest interface.
            // This way the entire viewdata collection with all children will be loaded with one query.
            //

            if (contextEntity == null)
            {
                // The context entity is required and must be a CustomizedViewType; any other value
                // throws ArgumentException.
                throw new ArgumentNullException("contextEntity");
            }

            CustomizedViewType customizedViewType;
            customizedViewType = contextEntity as CustomizedViewType;

            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }

            var viewType = customizedViewType.GetViewType(session);

            var revPoint = GetRevisionPoint(session, revisionPointId);

            var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revPoint, 0, filter);

            var contextElement = customizedViewType.ContextElement;
            // Without an explicit context element, the customized view type's package is used; if
            // that is also null, the call fails with a message key that carries the view name.
            if (contextElement == null)
            {
                contextElement = customizedViewType.GetPackage(session);
            }
            if (contextElement == null)
            {
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
            }
            // The query is scoped to exactly one element identifier, the context element's id as a
            // string.
            var contextElementIds = new List<string>() { contextElement.Id.ToString() };
            var queryContext = new TreeQueryContext { ElementIdentifiers = contextElementIds };

            // The service's own IgnoreWhereCondition setting is passed on to the query context.
            queryContext.IgnoreWhereCondition = this.IgnoreWhereCondition;

            // Only the first top-level view data is returned; an empty result gives null.
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// Describes the package table with its identifier fields; the revision variant adds a
        /// revision point field and uses revision type names. The element table is attached as the
        /// base table, with the alias suffixed, so alias "t0" gives a base alias of "t0_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IPackageRevisionID";
                table.EntityIdentifierField = "IPackageID";
                table.RevisionPointIdentifierField = "IPackageRevisionPointID";
                table.EntityTypeId = typeof(IPackageRevision).FullName;
                table.EntitySuperTypeId = typeof(IElementRevision).FullName;
            }
            else
            {
                table.TableIdentifierField = "IPackageID";
                // In the current table, the table row id and the entity id are the same field.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = typeof(IPackage).FullName;
                table.EntitySuperTypeId = typeof(IElement).FullName;
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Describes the element table shared by packages; the revision variant adds the revision
        /// point, revision kind and deleted stub fields, while the version field is set in both
        /// variants.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = typeof(IElementRevision).FullName;
                table.EntitySuperTypeId = typeof(IElementRevision).FullName;
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = typeof(IElement).FullName;
                table.EntitySuperTypeId = typeof(IElement).FullName;
                table.VersionField = "Version";
            }


            // Set in both variants: the hierarchy path field and the stereotype field for
            // user-defined properties.
            table.HierarchyIdPathField = "HierarchicalOwnerId";

            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        /// <summary>
        /// Builds a string-typed custom property flagged as built-in under the name
        /// StereoTypeHierarchy, the same name as the view data property that CreateViewDatas fills.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;

            return property;
        }
    }
}
