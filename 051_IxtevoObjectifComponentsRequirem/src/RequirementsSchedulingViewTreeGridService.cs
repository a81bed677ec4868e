/*
 * Serves a tree grid for a requirements scheduling view whose rows are read from the ACTIVITY
 * table, which is joined to an IElement base table. QueryTreeGrid turns a CustomizedViewType into
 * a query limited to its context element. QueryViewData runs the base SQL, then the sub-queries,
 * then the manual composition sub-queries, and hands the combined result to CreateViewDatas.
 * CreateViewDatas builds one RequirementsSchedulingViewData per row and attaches ordered,
 * stereotype-filtered child activities to it. It then sets the global stereotype hierarchy and
 * loads the user's backlog settings. LoadSubTree later walks each row's Activities collection and
 * passes one less depth to the child service.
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
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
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
    public class RequirementsSchedulingViewTreeGridService : TreeGridServiceBase
    {
        #region Properties and Parameters

        /// <summary>
        /// Tells the tree-query framework which view data class this service fills, so it matches
        /// the objects built in CreateViewDatas.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsSchedulingViewData); }
        }

        #endregion

        #region GetSourceTable

        /// <summary>
        /// Delegates to GetQueryTable_Activity so the source table and its IElement base table are
        /// built the same way for live and revision queries.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        #endregion

        #region SourceEntityFullName

        public override string SourceEntityFullName
        {
            get { return typeof (Activity).FullName; }
        }

        #endregion

        #region SourceEntityTableName

        /// <summary>
        /// Must match the entity name "ACTIVITY" that ExecuteSqlManualViewCompositionSubQueries
        /// compares against and the table name used in GetQueryTable_Activity.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }

        #endregion

        #region CreateQueryJoinForViewTypePath

        /// <summary>
        /// Creates the query join for a viewtype path.
        /// </summary>
        /// <param name="treeQuery">The tree query.</param>
        /// <param name="parentTable">The parent table.</param>
        /// <param name="viewTypePath">The view type path.</param>
        /// <param name="customizedViewTypePath">The customized view type path.</param>
        /// <param name="viewTypeNavigationPath">The element navigation path.</param>
        /// <returns></returns>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            //no property paths in treegrid
            return null;

        }

        #endregion

        #region CreateProperty

        /// <summary>
        /// Supports one attribute only: StereoTypeHierarchy becomes a built-in custom property, and
        /// any other attribute name throws, which stops the query from being built.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; without a customization the
            // attribute's own name is shown.
            string displayName = customizedViewAttribute != null
                ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name ==
                nameof(RequirementsSchedulingViewData.StereoTypeHierarchy))
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            throw new Exception("Invalid property name");
        }

        #endregion

        #region CreateViewDatas

        /// <summary>
        /// With a null parent row the base query rows become top-level view datas; with a parent
        /// row only the sub-query rows under the given queryKey that belong to that parent are
        /// used. A null row set yields an empty list, not null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;

            if (parentViewDataResultRow == null)
                resultRows = GetBaseQueryResultRows(queryResult);
            else
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            if (resultRows == null)
                return viewDatas;

            // One view data per SQL row; QueryId is the entity id of the customized view type when
            // there is one, otherwise of the plain view type, and Name stays empty without a
            // customization.
            foreach (var row in resultRows)
            {
                var viewData = new RequirementsSchedulingViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                    GridColumns =
                        new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row,
                        queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(row)
                };

                // Child activities are resolved and attached before the row is added, so every
                // returned view data already carries its Activities collection when one was built.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
                    row);

                viewDatas.Add(viewData);
            }

            // The global stereotype hierarchy is looked up once per call and the same instance is
            // assigned to every row; when no global stereotype exists StereoTypeHierarchy is left
            // as it was.
            var globalType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewType));

            var globalHierarchy = globalType == null
                ? null
                : globalType.GetStereoTypeHierarchy(session);

            if (globalType != null)
            {
                foreach (var viewData in viewDatas.OfType<RequirementsSchedulingViewData>())
                {
                    viewData.StereoTypeHierarchy = globalHierarchy;
                }
            }

            // The cast holds because every element added above is a
            // RequirementsSchedulingViewData.
            LoadSettings(session, customizedViewType, viewDatas.Cast<RequirementsSchedulingViewData>());

            return viewDatas;
        }

        /// <summary>
        /// Attaches per-user backlog settings to each row. Nothing is loaded without a customized
        /// view type or when the session's user entity cannot be found. Rows whose EntityId is a
        /// RevisionEntityId, meaning they were read at a revision point, get no settings.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType,
            IEnumerable<RequirementsSchedulingViewData> viewDatas)
        {
            if (customizedViewType == null)
                return;

            // The direct cast requires the session info to be an ObjectifSessionInfo; any other
            // type throws InvalidCastException.
            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var user = EntityService.QueryEntity<User>(session, objectifSessionInfo.UserEntityId);

            if (user == null)
                return;

            // The user's backlog settings are fetched once and passed into each per-row call
            // rather than reloaded per row.
            var listOfActivityBacklogSettings = user.GetUserActivityBacklogSettings(session);

            foreach (var viewData in viewDatas)
            {
                if (viewData.EntityId is RevisionEntityId)
                    continue;

                viewData.ViewSettings = ActivityQuerySettingsService.CreateActivityBacklogSettings(session, customizedViewType, user, viewData.Id, listOfActivityBacklogSettings);
            }
        }

        #endregion

        #region CreateChildViewDatasForViewCompositions

        /// <summary>
        /// Builds the Activities collection of one parent row from the child-activities
        /// composition. Queried activities are matched against the customized child view's context
        /// elements, which fixes their order, their Position and their source/target flag.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            RequirementsSchedulingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            var validTreeGridViewTypeCompositions = viewType.ChildViewTypeCompositions;

            foreach (var vtc in validTreeGridViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(vtc.ChildViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType,
                        customizedViewType, vtc);
                    var queryKey = GetQueryKey(queryResult.TreeQuery, vtc);
                }
            }

            // Only child compositions that are tree-query view types are considered, and of those
            // only the child-activities role produces data.
            foreach (var vtc in viewType.ChildViewTypeCompositions)
            {
                var subViewType = vtc.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(subViewType))
                    continue;

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType,
                    customizedViewType, vtc);
                var queryKey = GetQueryKey(queryResult.TreeQuery, vtc);

                if (vtc.ChildRoleName == RequirementViewData.PROP_CHILD_ACTIVITIES)
                {
                    // When no sub-query result exists for this key, the parent's Activities
                    // collection is not assigned at all.
                    var subResult = SubQueryResult(queryResult, queryKey);
                    if (subResult != null)
                    {
                        // The service registered for the child view type must be a
                        // RequirementsSchedulingActivityViewTreeGridService, or the cast throws.
                        // It builds the activity view datas for the sub-query rows of this parent
                        // row.
                        var activitiesFromQuery = ((RequirementsSchedulingActivityViewTreeGridService)GetTreeGridQueryService(session, vtc.ChildViewType))
                            .CreateViewDatas(session, subViewType,
                            customizedChildViewType, queryKey, subResult, viewDataSqlResultRow);
                        var activitiesToBeSet = new List<ViewData>();

                        // The distinct element contexts of the configured context elements; each
                        // one is used below as the context for resolving stereotypes.
                        var configuredActivities = customizedChildViewType.ContextElements
                            .Select(ce => ce.ContextElement.GetElementContext())
                            .ToHashSet();

                        // Null means no source-side stereotype filter. Otherwise, for each
                        // context, the stereotype in the root's tree that shares the configured
                        // source stereotype's name (compared case-insensitively) is found, and its
                        // id and all its sub-stereotype ids are collected. Example: source
                        // stereotype "Task" with a sub-type "Subtask" in one context gives both
                        // ids.
                        HashSet<long> sourceStereotypeFilterCollection = null;
                        if (customizedViewType.SourceContextElementStereoType != null)
                        {
                            sourceStereotypeFilterCollection = new HashSet<long>();

                            var rootSourceContextElementStereoType =
                                customizedViewType.SourceContextElementStereoType.GetRootStereoType(session);

                            foreach (var configuredActivity in configuredActivities)
                            {
                                var toBeAppliedStereoType =
                                    rootSourceContextElementStereoType
                                        .GetStereoTypeWithAllSubStereoTypes(session, configuredActivity)
                                        .FirstOrDefault(s =>
                                            s.Name.Equals(customizedViewType.SourceContextElementStereoType.Name,
                                                StringComparison.InvariantCultureIgnoreCase));

                                if (toBeAppliedStereoType != null)
                                    sourceStereotypeFilterCollection.UnionWith(toBeAppliedStereoType
                                        .GetStereoTypeWithAllSubStereoTypes(session, configuredActivity).Select(s => s.Id));
                            }
                        }

                        // Same construction as the source filter, but for the target stereotype. A
                        // null set means target-side hierarchical elements are not filtered.
                        HashSet<long> targetStereotypeFilterCollection = null;
                        if (customizedViewType.TargetContextElementStereoType != null)
                        {
                            targetStereotypeFilterCollection = new HashSet<long>();

                            var rootTargetContextElementStereoType =
                                customizedViewType.TargetContextElementStereoType.GetRootStereoType(session);

                            foreach (var configuredActivity in configuredActivities)
                            {
                                var toBeAppliedStereoType =
                                    rootTargetContextElementStereoType
                                        .GetStereoTypeWithAllSubStereoTypes(session, configuredActivity)
                                        .FirstOrDefault(s =>
                                            s.Name.Equals(customizedViewType.TargetContextElementStereoType.Name,
                                                StringComparison.InvariantCultureIgnoreCase));

                                if (toBeAppliedStereoType != null)
                                    targetStereotypeFilterCollection.UnionWith(toBeAppliedStereoType
                                        .GetStereoTypeWithAllSubStereoTypes(session, configuredActivity).Select(s => s.Id));
                            }
                        }

                        // if SourceCustomActivity, mark Activity "isSourceActivity", else false
                        long position = 1;
                        foreach (var ceContext in customizedChildViewType.ContextElements
                                     .OrderByDescending(ce => ce.IsSource)
                                     .ThenBy(ce =>
                                         ce.ElementPosition == null ? short.MaxValue : ce.ElementPosition.Position))
                        {
                            var contextActivities = new List<IElement>();
                            
                            // A hierarchical context element contributes itself and all its
                            // descendants through ChildActivities, filtered by the stereotype set
                            // for its side. A non-hierarchical element is added alone and is never
                            // stereotype-filtered.
                            if (ceContext.Hierarchical)
                            {
                                var activity = ceContext.ContextElement as Activity;

                                contextActivities.AddRange(activity.WithChildren(
                                    (a => a.ChildActivities)));

                                var stereotypeFilterCollection =
                                    ceContext.IsSource
                                        ? sourceStereotypeFilterCollection
                                        : targetStereotypeFilterCollection;

                                if (stereotypeFilterCollection != null)
                                {
                                    contextActivities = contextActivities
                                        .Where(p => stereotypeFilterCollection.Contains(p.StereoType.Id))
                                        .ToList();
                                }
                            }
                            else
                            {
                                contextActivities.Add(ceContext.ContextElement);
                            }

                            // Within one context element, candidates are ordered by
                            // HierarchicalOwnerId before positions are assigned.
                            foreach (var contextElement in contextActivities.OrderBy(p => p.HierarchicalOwnerId))
                            {
                                // Matching compares the view data's string id with the element id
                                // turned into a string.
                                var activity = activitiesFromQuery.FirstOrDefault(vd => vd.EntityId.Id == contextElement.Id.ToString()) as RequirementsSchedulingActivityViewData;
                                if (activity == null)
                                {
                                    // The position counter also advances for elements missing from
                                    // the query result, so positions keep their slot and can have
                                    // gaps. Example: configured A, B, C with B absent gives A=1
                                    // and C=3.
                                    position++;
                                    continue;
                                }
                                
                                // An activity reached through two context elements is added only
                                // once, but the later occurrence overwrites its IsSourceActivity
                                // and Position.
                                if (!(activitiesToBeSet.FirstOrDefault(vd => vd.EntityId.Id == contextElement.Id.ToString()) is
                                    RequirementsSchedulingActivityViewData))
                                {
                                    activitiesToBeSet.Add(activity);
                                }

                                activity.IsSourceActivity = ceContext.IsSource;
                                activity.Position = position;
                                position++;
                            }
                        }

                        // Without any configured context elements, only the first queried activity
                        // is kept, and it is marked as the source activity.
                        if (!customizedChildViewType.ContextElements.Any())
                        {
                            if (activitiesFromQuery.FirstOrDefault() is RequirementsSchedulingActivityViewData)
                            {
                                var activity = (RequirementsSchedulingActivityViewData) activitiesFromQuery.FirstOrDefault();

                                activity.IsSourceActivity = true;
                                activitiesToBeSet.Add(activity);
                            }
                        }

                        // Replaces the row's Activities with the collected list in the order the
                        // activities were first added; the cast holds because only
                        // RequirementsSchedulingActivityViewData instances were added.
                        viewData.Activities =
                            new ViewDataCollection<RequirementsSchedulingActivityViewData>(activitiesToBeSet
                                .Cast<RequirementsSchedulingActivityViewData>().ToList());
                    }
                 }
            }
        }

        /// <summary>
        /// filters views by their stereotype and returns the viewdatas that are used in our
        /// result.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activities"></param>
        /// <param name="customizedViewType"></param>
        /// <param name="configuredActivities"></param>
        /// <returns></returns>
        private List<ViewData> GetValidActivities(RiaSession session,
            List<ViewData> activities, CustomizedViewType customizedViewType,
            List<CustomizedViewTypeContext> configuredActivities)
        {
            //filter activities, stereoTypefilter
            List<long> validSourceStereoTypeIds = null;
            // The customized view's own element context is the context used to expand each
            // configured stereotype into its sub-stereotypes.
            var contextElement = customizedViewType.GetElementContext();

            // The valid source ids are the configured source stereotype plus all its
            // sub-stereotypes for the context; null means source elements are not filtered.
            if (customizedViewType.SourceContextElementStereoType != null)
            {
                validSourceStereoTypeIds = customizedViewType.SourceContextElementStereoType
                    .GetAllSubStereoTypesForContext(session, contextElement).Select(s => s.Id).ToList();
                validSourceStereoTypeIds.Add(customizedViewType.SourceContextElementStereoType.Id);
            }

            List<long> validTargetStereoTypeIds = null;

            if (customizedViewType.TargetContextElementStereoType != null)
            {
                validTargetStereoTypeIds = customizedViewType.TargetContextElementStereoType
                    .GetAllSubStereoTypesForContext(session, contextElement).Select(s => s.Id).ToList();
                validTargetStereoTypeIds.Add(customizedViewType.TargetContextElementStereoType.Id);
            }

            var validActivityIds = new List<long>();
            // Hierarchical entries contribute the activity and its descendants, filtered by the
            // stereotype ids for their side when that side has a filter. Non-hierarchical entries
            // contribute just their element id.
            foreach (var configuredActivity in configuredActivities)
            {
                if (configuredActivity.Hierarchical)
                {
                    var activity = configuredActivity.ContextElement as Activity;

                    //if it is configured via identifier and hierarchical, get the activity and his children (maybe just for source attributes or target attributes)
                    if (configuredActivity.IsSource && validSourceStereoTypeIds != null)
                    {
                        validActivityIds.AddRange(activity.WithChildren(
                                a => a.ChildActivities)
                            .Where(p => validSourceStereoTypeIds.Contains(p.StereoType.Id))
                            .Select(p => p.Id));
                    }
                    else if (!configuredActivity.IsSource && validTargetStereoTypeIds != null)
                    {
                        validActivityIds.AddRange(activity.WithChildren(
                                a => a.ChildActivities)
                            .Where(p => validTargetStereoTypeIds.Contains(p.StereoType.Id))
                            .Select(p => p.Id));
                    }
                    else
                    {
                        validActivityIds.AddRange(activity.WithChildren(
                                a => a.ChildActivities)
                            .Select(p => p.Id));
                    }
                }
                else
                {
                    validActivityIds.Add(configuredActivity.ContextElement.Id);
                }
            }

            // Keeps activities whose Id parses to a collected id; each view data Id must be
            // numeric, or long.Parse throws FormatException.
            return activities
                .Where(vd => validActivityIds.Contains(long.Parse(vd.Id))).ToList();
        }

        #endregion

        #region QueryViewData

        /// <summary>
        /// Runs the base SQL for the query context's identifiers, then the regular sub-queries,
        /// then this service's manual composition sub-queries. All results land in one
        /// sqlService.Result, and view datas are then built with no parent row, so the base rows
        /// become the top level.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session,
            TreeQuery query, TreeQueryContext queryContext, ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            // 1. execute sql
           
            // 2. load entities using querycontext (which contains identifiers) 
            //    and the sql result.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext,
                viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        #endregion

        #region LoadViewDataForLazyChildCollections

        /// <summary>
        /// Sets AreLazyChildrenLoaded on the view data; no child data is fetched here.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType,
            RequirementsSchedulingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (var vtc in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        #endregion
        
        /// <summary>
        /// Walks one level of the tree. Without a sub-tree request, depth 0 stops at once;
        /// otherwise the lazy flag is set and every activity is loaded with depth - 1. With a
        /// request, DontRefresh stops the walk, and only activities with a matching sub-request,
        /// looked up by ViewDataId, are descended into.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType,
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // The guard makes a view data of the wrong type throw ArgumentException instead of
            // being silently skipped.
            var portfolioViewData = viewData as RequirementsSchedulingViewData;

            if (portfolioViewData == null)
                throw new ArgumentException("view data must be of type RequirementsSchedulingViewData", "viewData");

            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, portfolioViewData,
                    subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;

                // With an explicit request, children are marked loaded only when the request asks
                // for it.
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, portfolioViewData,
                        subTreeRequest, depth, filters);
            }

            ViewType subViewType;
            CustomizedViewType subCustomizedVt;
            TreeGridServiceBase parmServiceImplementation;
            SubTreeRequest subRequest;

            foreach (var vtc in viewType.ChildViewTypeCompositions)
            {
                subViewType = vtc.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(subViewType))
                    continue;

                subCustomizedVt = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, vtc);
                // The child service is chosen per child view type, so each activity subtree is
                // loaded by the service registered for that type.
                parmServiceImplementation = GetTreeGridQueryService(session, vtc.ChildViewType);

                //in this method should only be one or none of the following, but for safety, we generically add the
                //forea methods below.
                IEnumerable<ViewData> targetViewDatas = null;

                // Only the child-activities role has a target collection; a row whose Activities
                // was never assigned is skipped.
                if (vtc.ChildRoleName == RequirementViewData.PROP_CHILD_ACTIVITIES &&
                    portfolioViewData.Activities != null)
                    targetViewDatas = portfolioViewData.Activities.Items;

                if (targetViewDatas != null)
                    foreach (var viewData_ in targetViewDatas)
                    {
                        if (subTreeRequest == null)
                            parmServiceImplementation.LoadSubTree(session, subCustomizedVt, subViewType, viewData_, null,
                                depth - 1, filters);
                        else if (subTreeRequest.TryGetSubTreeSubRequest(viewData_.ViewDataId, out subRequest))
                            parmServiceImplementation.LoadSubTree(session, subCustomizedVt, subViewType, viewData_,
                                subRequest, depth - 1, filters);
                    }
            }
        }
        
        /// <summary>
        /// Passes no query context from the parent query to child queries.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
        }

        #region IsLazyLoadViewTypeComposition

        /// <summary>
        /// Child compositions of this view are never lazily loaded, so their data is read together
        /// with the parent.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion

        #region IsManualViewTypeComposition

        /// <summary>
        /// Child compositions are never treated as manual by this check.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion

        #region IsEntityRelationshipUsingHierarchicalId

        /// <summary>
        /// Relationships to child compositions are never resolved through hierarchical ids here.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion

        #region QueryTreeGrid

        /// <summary>
        /// Entry point for the grid. The context entity must be a CustomizedViewType with a
        /// ContextElement, or an exception is thrown. The query is keyed by the view type at the
        /// requested revision point, limited to the context element's id, and only the first
        /// resulting view data is returned, or null if there is none.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
            ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");

            ViewType viewType;

            var customizedViewType = contextEntity as CustomizedViewType;

            if (customizedViewType == null)
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");

            viewType = customizedViewType.GetViewType(session);

            var revisionPoint = GetRevisionPoint(session, revisionPointId);

            var query = CreateQuery(session, viewType, customizedViewType,
                GetQueryKey(viewType), true, revisionPoint, 0, filter);

            var contextElement = customizedViewType.ContextElement;

            // The message carries a key and the customized view's name, separated by '|'.
            if (contextElement == null)
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}",
                    customizedViewType.Name));

            var identifiers = new List<string> {contextElement.Id.ToString()};

            var queryContext = new TreeQueryContext();
            queryContext.ElementIdentifiers = identifiers;
            // IgnoreWhereCondition comes from the base class and is passed on unchanged to the SQL
            // execution.
            queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }

        #endregion

        #region GetQueryTable_IElement

        /// <summary>
        /// Describes the IElement table used as the base table of activities. The revision table
        /// adds entity, revision-point, revision-kind and deleted-stub fields; the live table uses
        /// IElementID as both the table and the entity identifier. Both variants expose
        /// HierarchicalOwnerId as the hierarchy path and StereoTypeID as the owner of user-defined
        /// properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? typeof(IElementRevision).Name : typeof(IElement).Name,
                typeof(IElement).Name, tableAlias, getRevisionTable);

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

            table.HierarchyIdPathField = "HierarchicalOwnerId";

            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        #endregion

        #region ExecuteSqlManualViewCompositionSubQueries
        
        /// <summary>
        /// Runs each non-lazy manual composition sub-query whose source entity is ACTIVITY. Its
        /// parent link is wired to the main query's source identifier, and its identifiers come
        /// from the manual customized view's context elements. Sub-queries whose QueryEntity is not
        /// a CustomizedViewType are skipped without running.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session,
            TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext,
            ViewType viewType, CustomizedViewType customizedViewType)
        {
            foreach (var manuellViewCompositionSubQuery in query.ManualViewCompositionSubQueries)
            {
                if (!manuellViewCompositionSubQuery.IsLazyLoaded &&
                    manuellViewCompositionSubQuery.SourceTable.EntityName == "ACTIVITY")
                {
                    manuellViewCompositionSubQuery.ParentQueryContextIdentifierTable = query.SourceTable;
                    manuellViewCompositionSubQuery.ParentQueryContextIdentifierResultAlias =
                        query.SourceTable.EntityIdentifierAlias;
                    manuellViewCompositionSubQuery.ParentQueryContextIdentifierFieldName =
                        query.SourceTable.EntityIdentifierField;
                    // The constant column ConstParentId is projected below, and the sub-query uses
                    // it to link its rows back to the parent.
                    manuellViewCompositionSubQuery.ManuellViewCompositionContextFieldName =
                        "ConstParentId";

                    var contextActivity = customizedViewType.ContextElement as Activity;

                    var manualCustomVt = manuellViewCompositionSubQuery.QueryEntity as CustomizedViewType;

                    if (manualCustomVt != null)
                    {
                        var manualContext = manualCustomVt.ContextElements;
                        var sourceActivities = new List<Activity>();
                        var targetActivities = new List<Activity>();

                        foreach (var ce in manualContext)
                        {
                            // Context elements that are not activities are ignored; hierarchical
                            // ones add the activity and all descendants to the source or target
                            // list according to IsSource.
                            var activity = ce.ContextElement as Activity;
                            if (activity == null)
                                continue;

                            if (ce.Hierarchical)
                            {
                                if (ce.IsSource)
                                {
                                    sourceActivities.AddRange(activity.WithChildren(
                                        (a => a.ChildActivities)));
                                }
                                else
                                {
                                    targetActivities.AddRange(activity.WithChildren(
                                        (a => a.ChildActivities)));
                                }
                            }
                            else
                            {
                                if (ce.IsSource)
                                    sourceActivities.Add(activity);
                                else
                                    targetActivities.Add(activity);
                            }
                        }


                        // When no source activity is configured, the context activity of the outer
                        // customized view serves as the source.
                        if (!sourceActivities.Any() && contextActivity != null)
                            sourceActivities.Add(contextActivity);

                        // Source ids come first and target ids follow; Distinct drops an id that
                        // is configured on both sides.
                        var identifiers = sourceActivities.Select(a => a.Id.ToString())
                            .Concat(targetActivities.Select(a => a.Id.ToString())).Distinct();

                        var additionalProjection = new List<string>();

                        // Projects the context activity's id as a constant, e.g. "42 as
                        // ConstParentId", or 0 when the customized view has no activity as context
                        // element.
                        additionalProjection.Add(
                            $"{(contextActivity != null ? contextActivity.Id : 0)} as ConstParentId");

                        treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(manuellViewCompositionSubQuery,
                            identifiers, additionalProjection);
                    }
                }
            }
        }

        #endregion

        #region GetQueryTable_Activity

        /// <summary>
        /// Live queries read the ACTIVITY table keyed by ID; revision queries read the
        /// ActivityRevision table keyed by ActivityRevisionID and carry ActivityID as the entity
        /// id. Both variants get an IElement base table whose alias is the given alias plus
        /// "_IElement", e.g. "a" gives "a_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? typeof(ActivityRevision).Name : "ACTIVITY",
                "ACTIVITY", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "ActivityRevisionID";
                table.EntityIdentifierField = "ActivityID";
                table.RevisionPointIdentifierField = "ActivityRevisionPointID";

                table.EntityTypeId = typeof(ActivityRevision).FullName;
                table.EntitySuperTypeId = typeof(IElementRevision).FullName;
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;

                table.EntityTypeId = typeof(Activity).FullName;
                table.EntitySuperTypeId = typeof(IElement).FullName;
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }
        #endregion

        #region CreateStereoTypeHierarchyProperty

        /// <summary>
        /// Builds a string-typed custom property flagged as built-in under the StereoTypeHierarchy
        /// name. CreateViewDatas assigns that property from the global stereotype hierarchy
        /// whenever a global stereotype exists.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(string),
                viewAttribute.Name, (displayName))
            {
                BuiltInPropertyName = nameof(RequirementsSchedulingViewData.StereoTypeHierarchy),
                IsBuiltInProperty = true
            };

            return property;
        }

        #endregion
       
    }
}
