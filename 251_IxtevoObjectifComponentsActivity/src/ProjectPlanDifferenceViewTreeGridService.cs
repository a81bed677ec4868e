/*
 * Builds a project plan difference view by running the project plan tree query twice, once for the
 * current state and once for the baseline, and wrapping both results in one
 * ProjectPlanDifferenceViewData. Refresh re-runs the queries from the view data ids held by an
 * existing difference view data, while QueryTreeGrid runs them at the revision points of the
 * requested revisions. Both entry points compute a flag for customized view types with filtered
 * child compositions and hand it to CreateViewDatas. CreateViewDatas copies the current plan's
 * header data and grid columns and delegates the per-activity comparison to
 * ActivityDifferenceViewTreeGridService.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ProjectPlanDifferenceViewTreeGridService : ProjectPlanDifferenceViewTreeGridServiceBase
    {
        /// <summary>
        /// The base receives the plain project plan view data type, while ViewDataType reports the
        /// difference view data type.
        /// </summary>
        public ProjectPlanDifferenceViewTreeGridService()
            : base(typeof(ProjectPlanViewData))
        {
        }

        public override Type ViewDataType
        {
            get { return typeof(ProjectPlanDifferenceViewData); }
        }

        public override string SourceEntityFullName
        {
            get { return typeof(Project).FullName; }
        }

        /// <summary>
        /// Needs a ProjectPlanDifferenceViewData as context; its QueryId names the entity both
        /// plans are re-queried from.
        /// </summary>
        public override ViewData Refresh(RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, 
            ViewData contextViewData, IEnumerable<Filter> filter)
        {
            var projectPlanDifferenceViewData = 
                contextViewData as ProjectPlanDifferenceViewData;
            if(projectPlanDifferenceViewData == null)
            {
                throw new Exception("ProjectPlanDifferenceViewData expected");
            }
            var querySourceEntity =
                EntityService.QueryEntity(session, projectPlanDifferenceViewData.QueryId);
            // The explicit cast throws InvalidCastException if the factory returns a service that
            // does not derive from TreeGridServiceBase.
            TreeGridServiceBase treeQueryService =
                (TreeGridServiceBase)TreeQueryServiceFactory.GetTreeQueryService(session,
                                                typeof(ProjectPlanViewData).FullName);

            ProjectPlanViewData currentQueryResult = null;
            // A missing current plan leaves currentQueryResult null, which makes CreateViewDatas
            // throw; a missing baseline is allowed and stays null.
            if (projectPlanDifferenceViewData.CurrentProjectPlan != null)
            {
                // Passes null context and filter, so the refresh runs without filters and only the
                // stored view data id and the requested depth decide the result.
                currentQueryResult = (ProjectPlanViewData)treeQueryService.Refresh(session,
                    querySourceEntity,
                    projectPlanDifferenceViewData.CurrentProjectPlan.ViewDataId, depth, 
                    contextViewData: null, filter: null);
            }

            ProjectPlanViewData baselineQueryResult = null;
            if (projectPlanDifferenceViewData.BaselineProjectPlan != null)
            {
                baselineQueryResult = (ProjectPlanViewData)treeQueryService.Refresh(session,
                    querySourceEntity,
                    projectPlanDifferenceViewData.BaselineProjectPlan.ViewDataId, depth, 
                    contextViewData: null, filter: null);
            }

            //The query into CVTs should be performed with the filter.
            //If the query root cannot fit into the CVT or CTPT filter set in the query above, its CVT and CTPT descendants should be excluded.
            //The least level of the CVTs and CTPTs result determines the relative level.
            var conn = querySourceEntity as CustomizedViewType;
            // As in QueryTreeGrid, the filters of the child compositions decide the flag.
            var queryInCvts = conn != null &&
                conn.ChildCustomizedViewTypeCompositions.Any(comp => !string.IsNullOrEmpty(comp.ChildCustomizedViewType.Filter));

            // CreateViewDatas always returns a one-element list, so FirstOrDefault yields the
            // difference view data itself.
            return CreateViewDatas(session, currentQueryResult, baselineQueryResult, queryInCvts).FirstOrDefault();
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity,
            long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            var queryDifferenceViewData = contextViewData as QueryProjectPlanDifferenceViewInfoData;
            if(queryDifferenceViewData == null)
            {
                throw new Exception("Query difference view data expected");
            }

            var querySourceEntity =
                EntityService.QueryEntity(session, queryDifferenceViewData.QueryId);

            // The same service instance runs both queries, so state set on it between the calls
            // affects the second one.
            var ser = TreeQueryServiceFactory.GetTreeQueryService(session, 
                typeof(ProjectPlanViewData).FullName);

            // A null current or baseline revision queries at revision point 0.
            var rev1 = queryDifferenceViewData.CurrentActivityRevisionId == null ? 0 :
                        ((RevisionEntityId)queryDifferenceViewData.CurrentActivityRevisionId).RevisionPointId;
            // The cast to RevisionEntityId above throws if a non-null revision id is of another
            // type; for example, a revision id with RevisionPointId 42 queries at point 42.
            var currentQueryResult = (ProjectPlanViewData)ser.QueryTreeGrid(session, querySourceEntity,
                rev1,
                contextViewData: null, filter: filter);

            var rev2 = queryDifferenceViewData.BaselineActivityRevisionId == null ? 0 :
                        ((RevisionEntityId)queryDifferenceViewData.BaselineActivityRevisionId).RevisionPointId;
            // Set after the current query so that only the baseline query runs with it; the flag
            // is not reset here and stays set on the service afterwards.
            ser.IgnoreWhereCondition = true;
            var baselineQueryResult = (ProjectPlanViewData)ser.QueryTreeGrid(session, querySourceEntity,
                rev2,
                contextViewData: null, filter: filter);

            //The query of diff into CVT or CTPT cannot pick up its Data Range check condition. In case of query diff into CVT/CTPT, the query result should exclude the rows that don't fit into the current query result.
            //In case of query on CVT or CTPT, the rows down the Query Root and should be marked “Filtered out.”
            var conn = querySourceEntity as CustomizedViewType;
            // True only when the source is a CustomizedViewType and at least one child
            // composition's child type has a non-empty Filter; any other source gives false.
            var queryInCvts = conn != null &&
                conn.ChildCustomizedViewTypeCompositions.Any(comp => !string.IsNullOrEmpty(comp.ChildCustomizedViewType.Filter));

            return CreateViewDatas(session, currentQueryResult, baselineQueryResult, queryInCvts).FirstOrDefault();
        }



        /// <summary>
        /// The current view data must be a ProjectPlanViewData; the baseline may be null or of
        /// another type, in which case it is treated as absent.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewData currentViewData, 
            ViewData baselineViewData, bool isFilteredCvt)
        {
            ProjectPlanViewData currentProjectPlanViewData = currentViewData as ProjectPlanViewData;
            if(currentProjectPlanViewData == null)
            {
                // Thrown also when currentViewData is not null but has a different type, since the
                // as-cast yields null.
                throw new ArgumentNullException("currentViewData");
            }
            ProjectPlanViewData baselineProjectPlanViewData = baselineViewData as ProjectPlanViewData;

            ProjectPlanDifferenceViewData projectPlanDifferenceViewData =
                new ProjectPlanDifferenceViewData();
            // Identity, query id and name come from the current plan, so the difference view keeps
            // the current plan's identity.
            projectPlanDifferenceViewData.DataServiceKind = DataServiceKind.QueryDataService;
            projectPlanDifferenceViewData.EntityId = currentProjectPlanViewData.EntityId;
            projectPlanDifferenceViewData.QueryId = currentProjectPlanViewData.QueryId;
            projectPlanDifferenceViewData.CurrentProjectPlan = currentProjectPlanViewData;
            projectPlanDifferenceViewData.BaselineProjectPlan = baselineProjectPlanViewData;
            // The grid columns are those of the current plan only, rewritten to address the
            // current side of each activity difference.
            projectPlanDifferenceViewData.GridColumns = GetGridColumns(currentProjectPlanViewData);
            projectPlanDifferenceViewData.Name = currentProjectPlanViewData.Name;

            CreateChildViewDatas(session, projectPlanDifferenceViewData, isFilteredCvt);

            return new List<ViewData> {projectPlanDifferenceViewData};
        }

        private ViewDataCollection<Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>
            GetGridColumns(ProjectPlanViewData currentProjectPlanViewData)
        {
            var viewDataCollection =
                new ViewDataCollection<Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(
                    currentProjectPlanViewData.GridColumns.Items.ToList());
            foreach (var item in viewDataCollection.Items)
            {
                // Each key gets the side prefix, for example "Name" becomes
                // "CurrentActivity.Name".
                item.Key = "CurrentActivity." + item.Key;
            }

            return viewDataCollection;
        }

        private void CreateChildViewDatas(RiaSession session, ProjectPlanDifferenceViewData viewData, bool isFilteredCvt)
        {
            // A new activity difference service is created on each call; it receives both whole
            // plans and the filter flag and returns the root activity differences.
            ActivityDifferenceViewTreeGridService activityDifferenceViewTreeGridService = new ActivityDifferenceViewTreeGridService();
            // Cast throws InvalidCastException if any returned item is not an
            // ActivityDifferenceViewData.
            var rootActivityDifferencesList = activityDifferenceViewTreeGridService.CreateViewDatas(session,
                viewData.CurrentProjectPlan, viewData.BaselineProjectPlan, isFilteredCvt).Cast<ActivityDifferenceViewData>().ToList();
            viewData.RootActivityDifferences =
                new ViewDataCollection<ActivityDifferenceViewData>(rootActivityDifferencesList);
        }
    }
}
