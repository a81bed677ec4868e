/*
 * Shared machinery for tree-grid services that show the difference between a baseline and a
 * current project plan. LoadSubTrees receives client sub-tree requests shaped as difference nodes,
 * each holding two project plan requests for different revisions. It splits each one into separate
 * baseline and current plan requests, merging the refresh flags from both sides. It loads each
 * side through the project plan tree query service, then hands the two results to the subclass's
 * CreateViewDatas to rebuild the difference node. The plan view data type given to the constructor
 * drives both the sub-request matching and the choice of service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public abstract class ProjectPlanDifferenceViewTreeGridServiceBase : ITreeQueryService
    {
        public abstract Type ViewDataType { get; }
        public abstract string SourceEntityFullName { get; }
        /// <summary>
        /// The plan view data type identifies plan sub-requests by type name and selects the tree
        /// query service that loads each plan side.
        /// </summary>
        private Type _projectPlanViewDataType;

        protected ProjectPlanDifferenceViewTreeGridServiceBase (Type projectPlanViewDataType)
        {
            _projectPlanViewDataType = projectPlanViewDataType;
        }

        public abstract ViewData Refresh (RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter);

        /// <summary>
        /// Refreshes each id in order with no context view data and drops null results, so the list
        /// can be shorter than viewDataIds.
        /// </summary>
        public IEnumerable<ViewData> QueryViewData (RiaSession session, object contextEntity, IEnumerable<ViewDataId> viewDataIds, int depth, IEnumerable<Filter> filter)
        {
            var returnValue = new List<ViewData>();

            foreach (var viewDataId in viewDataIds)
            {
                var viewData = Refresh (session, contextEntity, viewDataId, depth, null, filter);
                if (viewData != null)
                {
                    returnValue.Add (viewData);
                }
            }
            return returnValue;
        }

        public abstract ViewData QueryTreeGrid (RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter);

        /// <summary>
        /// Returns one rebuilt difference view data per difference request that is loaded; skipped
        /// requests add nothing.
        /// </summary>
        public IEnumerable<ViewData> LoadSubTrees (RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests)
        {
            var returnValue = new List<ViewData>();

            // An empty request sequence returns an empty list before any grouping is done.
            if (!subTreeRequests.Any())
            {
                return returnValue;
            }
            foreach (var group in TreeGridServiceBase.GroupSubTreeRequestsByQueryId (subTreeRequests))
            {

                foreach (var projectPlanDifferenceSubTreeRequest in group.Value)
                {
                    long baselineRevisionPointId;
                    long currentRevisionPointId;
                    // Resolves which of the request's two plan sub-requests is the baseline and
                    // which is the current one; throws unless there are exactly two.
                    GetDifferenceRevisionPointIds (projectPlanDifferenceSubTreeRequest, out baselineRevisionPointId, out currentRevisionPointId);
                    var baselineProjectPlanSubTreeRequest = GetSubTreeRequestForProjectPlan (projectPlanDifferenceSubTreeRequest, baselineRevisionPointId, baselineRevisionPointId, currentRevisionPointId);
                    var currentProjectPlanSubTreeRequest = GetSubTreeRequestForProjectPlan (projectPlanDifferenceSubTreeRequest, currentRevisionPointId, baselineRevisionPointId, currentRevisionPointId);
                    // If the plan sub-request for either revision point cannot be found, nothing
                    // is loaded or added for this request.
                    if (baselineProjectPlanSubTreeRequest != null && currentProjectPlanSubTreeRequest != null)
                    {
                        // Refresh is skipped only when the difference request and both plan
                        // requests all agree on DontRefresh; both sides then get the same value.
                        baselineProjectPlanSubTreeRequest.DontRefresh = projectPlanDifferenceSubTreeRequest.DontRefresh && baselineProjectPlanSubTreeRequest.DontRefresh && currentProjectPlanSubTreeRequest.DontRefresh;
                        currentProjectPlanSubTreeRequest.DontRefresh = baselineProjectPlanSubTreeRequest.DontRefresh;
                        // The continue also skips the flag reset at the end of the loop, so a
                        // skipped request keeps its flags as they are.
                        if (baselineProjectPlanSubTreeRequest.DontRefresh || currentProjectPlanSubTreeRequest.DontRefresh)
                        {
                            continue;
                        }
                        // Loading all lazy children is requested if any of the three requests asks
                        // for it, and both sides are kept in step.
                        baselineProjectPlanSubTreeRequest.RefreshAllLazyChildren = projectPlanDifferenceSubTreeRequest.RefreshAllLazyChildren || baselineProjectPlanSubTreeRequest.RefreshAllLazyChildren || currentProjectPlanSubTreeRequest.RefreshAllLazyChildren;
                        currentProjectPlanSubTreeRequest.RefreshAllLazyChildren = baselineProjectPlanSubTreeRequest.RefreshAllLazyChildren;
                        var treeQueryService = TreeQueryServiceFactory.GetTreeQueryService (session, _projectPlanViewDataType.FullName);
                        // Each side is loaded in its own call with a one-item list, and only the
                        // first result is kept, which may be null.
                        var currentProjectPlanViewData = treeQueryService.LoadSubTrees (session, new List<SubTreeRequest>() { currentProjectPlanSubTreeRequest }).FirstOrDefault();
                        var baselineProjectPlanViewData = treeQueryService.LoadSubTrees (session, new List<SubTreeRequest>() { baselineProjectPlanSubTreeRequest }).FirstOrDefault();
                        // The subtree path always passes false for the filtered flag, unlike
                        // Refresh and QueryTreeGrid.
                        var ppDifferenceViewData = CreateViewDatas (session, currentProjectPlanViewData, baselineProjectPlanViewData, false).FirstOrDefault();
                        returnValue.Add (ppDifferenceViewData);
                    }
                    // Clears lazy-loading flags on the client request tree after it has been
                    // loaded, or after it was found to be incomplete.
                    ResetRefreshFlagForChildActivityViewDataCollections (projectPlanDifferenceSubTreeRequest, false);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Walks the whole request tree and clears RefreshAllLazyChildren on every node. In
        /// addition, any ActivityViewData request that has an ActivityViewData request anywhere
        /// above it is marked DontRefresh. For example, in difference → activity difference →
        /// activity A → activity B, only B is marked, because A's parent is not an activity
        /// request.
        /// </summary>
        private void ResetRefreshFlagForChildActivityViewDataCollections (SubTreeRequest subTreeRequest, bool parentIsActivityViewDataRequest)
        {
            subTreeRequest.RefreshAllLazyChildren = false;
            foreach (var subSubRequest in subTreeRequest.SubTreeSubRequests)
            {
                bool isActivityViewDataRequest = subSubRequest.ViewDataId.ViewDataTypeId == typeof (ActivityViewData).FullName;
                if (isActivityViewDataRequest && parentIsActivityViewDataRequest)
                {
                    subSubRequest.RefreshAllLazyChildren = false;
                    subSubRequest.DontRefresh = true;
                }
                ResetRefreshFlagForChildActivityViewDataCollections (subSubRequest, isActivityViewDataRequest || parentIsActivityViewDataRequest);
            }
        }

        /// <summary>
        /// The first revision point is the baseline, the second the current revision point
        /// </summary>
        private void GetDifferenceRevisionPointIds (SubTreeRequest projectPlanDifferenceSubTreeRequest, out long baselineRevisionPointId, out long currentRevisionPointId)
        {
            // Uses the type-only overload, so both live-entity and revision plan requests are
            // counted here.
            IList<SubTreeRequest> projectPlanSubTreeRequests = GetSubTreeSubRequests (projectPlanDifferenceSubTreeRequest, _projectPlanViewDataType);
            if (projectPlanSubTreeRequests.Count != 2)
            {
                throw new Exception ("invalid viewdata request");
            }
            // The plan whose entity id equals the difference request's entity id is the current
            // side; only the first sub-request is compared, and if it does not match, the second
            // is taken as current.
            if (projectPlanSubTreeRequests[0].ViewDataId.EntityId == projectPlanDifferenceSubTreeRequest.ViewDataId.EntityId)
            {
                baselineRevisionPointId = TreeGridServiceBase.GetRevisionPointId (projectPlanSubTreeRequests[1].ViewDataId.EntityId);
                currentRevisionPointId = TreeGridServiceBase.GetRevisionPointId (projectPlanSubTreeRequests[0].ViewDataId.EntityId);
            }
            else
            {
                baselineRevisionPointId = TreeGridServiceBase.GetRevisionPointId (projectPlanSubTreeRequests[0].ViewDataId.EntityId);
                currentRevisionPointId = TreeGridServiceBase.GetRevisionPointId (projectPlanSubTreeRequests[1].ViewDataId.EntityId);
            }
        }

        /// <summary>
        /// Picks the plan sub-request for one side and copies it without children. Its activity
        /// children are then rebuilt for that side only. If the baseline and current revision point
        /// ids are equal, both sides resolve to the same sub-request.
        /// </summary>
        private SubTreeRequest GetSubTreeRequestForProjectPlan (SubTreeRequest projectPlanDifferenceRequest, long requestRevisionPointId, long baselineRevisionPointId, long currentRevisionPointId)
        {
            var subRequestToUse = GetSubTreeSubRequests (projectPlanDifferenceRequest, _projectPlanViewDataType, requestRevisionPointId).FirstOrDefault();
            if (subRequestToUse == null)
            {
                return null;
            }

            var returnValue = CopySubTreeRequest (subRequestToUse, false);
            CreateSubTreeRequestsForChildViewDatas (projectPlanDifferenceRequest, returnValue, requestRevisionPointId, baselineRevisionPointId, currentRevisionPointId);
            return returnValue;
        }

        /// <summary>
        /// For each ActivityDifferenceViewData child, this picks the ActivityViewData request for
        /// the side being built. It copies that request and recurses with the difference child as
        /// the next client parent, so nested activity differences are flattened into plain activity
        /// requests under the new plan request.
        /// </summary>
        private void CreateSubTreeRequestsForChildViewDatas (SubTreeRequest clientParentRequest, SubTreeRequest newRequest, long requestRevisionPointId, long baselineRevisionPointId, long currentRevisionPointId)
        {
            foreach (var childRequest in GetSubTreeSubRequests (clientParentRequest, typeof (ActivityDifferenceViewData)))
            {
                var referenceRequest = GetSubTreeSubRequests (childRequest, typeof (ActivityViewData), baselineRevisionPointId).FirstOrDefault();
                var currentRequest = GetSubTreeSubRequests (childRequest, typeof (ActivityViewData), currentRevisionPointId).FirstOrDefault();
                // The side is chosen by comparing against the current revision point; when
                // baseline and current are equal, the current request always wins.
                var requestToUse = requestRevisionPointId == currentRevisionPointId ? currentRequest : referenceRequest;
                if (requestToUse != null)
                {
                    // These assignments change the client's own request before it is copied. A
                    // missing side counts as DontRefresh, so refresh is skipped only if the
                    // difference child and every present side allow it.
                    requestToUse.DontRefresh = (childRequest.DontRefresh && (referenceRequest == null || referenceRequest.DontRefresh) && (currentRequest != null ? currentRequest.DontRefresh : true));
                    requestToUse.RefreshAllLazyChildren = childRequest.RefreshAllLazyChildren || (referenceRequest != null && referenceRequest.RefreshAllLazyChildren) || (currentRequest != null ? currentRequest.RefreshAllLazyChildren : false);
                    // Copying with children keeps unrelated descendants, while plan, activity and
                    // difference children are rebuilt by the recursive call.
                    var newSubTreeRequest = CopySubTreeRequest (requestToUse, true);
                    CreateSubTreeRequestsForChildViewDatas (childRequest, newSubTreeRequest, requestRevisionPointId, baselineRevisionPointId, currentRevisionPointId);
                    newRequest.SubTreeSubRequests.Add (newSubTreeRequest);
                }
            }
        }

        /// <summary>
        /// Creates a new request that carries the identity, filter, query and refresh fields over,
        /// but starts with no sub-requests unless withChildren is set.
        /// </summary>
        private SubTreeRequest CopySubTreeRequest (SubTreeRequest request, bool withChildren)
        {
            var returnValue = new SubTreeRequest (request.ViewDataInstanceId, request.ObservedEntityIds, request.Version, request.AreLazyChildrenLoaded, request.ParentViewDataInstanceId, request.Filter);
            returnValue.QueryId = request.QueryId;
            returnValue.DataServiceKind = request.DataServiceKind;
            returnValue.DontRefresh = request.DontRefresh;
            returnValue.RefreshAllLazyChildren = request.RefreshAllLazyChildren;
            if (withChildren)
            {
                foreach (var child in request.SubTreeSubRequests)
                {
                    // Plan, activity and difference requests are never copied, at any depth,
                    // because the difference-splitting logic builds them per side.
                    if (child.ViewDataId.ViewDataTypeId != typeof (ProjectPlanDifferenceViewData).FullName && child.ViewDataId.ViewDataTypeId != typeof (ActivityProjectPlanDifferenceViewData).FullName && child.ViewDataId.ViewDataTypeId != typeof (ActivityDifferenceViewData).FullName && child.ViewDataId.ViewDataTypeId != typeof (ActivityViewData).FullName && child.ViewDataId.ViewDataTypeId != typeof (ActivityProjectPlanViewData).FullName && child.ViewDataId.ViewDataTypeId != typeof (ProjectPlanViewData).FullName)
                    {
                        returnValue.SubTreeSubRequests.Add (CopySubTreeRequest (child, true));
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Matches by type name and revision. A revision point of 0 selects only live-entity
        /// requests, and any other value selects only entity-revision requests with that exact
        /// point id; all other entity id kinds never match.
        /// </summary>
        private IList<SubTreeRequest> GetSubTreeSubRequests (SubTreeRequest parentRequest, Type viewDataType, long revisionPointId)
        {
            var returnValue = new List<SubTreeRequest>();
            foreach (SubTreeRequest subTreeRequest in parentRequest.SubTreeSubRequests)
            {
                if (subTreeRequest.ViewDataInstanceId.ViewDataId.ViewDataTypeId == viewDataType.FullName)
                {
                    var childEntityId = subTreeRequest.ViewDataId.EntityId;
                    if (revisionPointId == 0 && childEntityId.EntityIdKind == EntityIdKind.Entity)
                    {
                        returnValue.Add (subTreeRequest);
                    }
                    else if (revisionPointId != 0 && childEntityId.EntityIdKind == EntityIdKind.EntityRevision && TreeGridServiceBase.GetRevisionPointId (childEntityId) == revisionPointId)
                    {
                        returnValue.Add (subTreeRequest);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Matches on type name only, whatever the revision, keeping the original order.
        /// </summary>
        private IList<SubTreeRequest> GetSubTreeSubRequests (SubTreeRequest parentRequest, Type viewDataType)
        {
            return parentRequest.SubTreeSubRequests.Where (sr => sr.ViewDataInstanceId.ViewDataId.ViewDataTypeId == viewDataType.FullName).ToList();
        }

        public abstract List<ViewData> CreateViewDatas (RiaSession session, ViewData currentProjectPlanViewData, ViewData baselineProjectPlanViewData, bool isFilteredCvt);
        #region ITreeQueryService Members

        /// <summary>
        /// Always reports false and discards any value assigned to it.
        /// </summary>
        public bool IgnoreWhereCondition
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public ViewData ContextViewData
        {
            get;
            set;
        }

        #endregion

        #region ITreeQueryService Members


        /// <summary>
        /// Difference services report no archived content unless a subclass overrides this.
        /// </summary>
        public virtual bool ShowArchivedContent
        {
            get { return false; }
        }

        #endregion
    }
}
