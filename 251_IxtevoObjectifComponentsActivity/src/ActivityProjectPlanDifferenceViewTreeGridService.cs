/*
 * Builds the comparison tree that pairs a current activity project plan with a baseline one for
 * display in one grid. Refresh and QueryTreeGrid each load the two plans through the tree query
 * service registered for ActivityProjectPlanViewData. Refresh re-reads plans that the difference
 * view data already holds, while QueryTreeGrid queries them by revision point. Both then pass the
 * plans to CreateViewDatas, which wraps them in a single ActivityProjectPlanDifferenceViewData.
 * That method prefixes the current plan's grid columns and asks
 * ActivityDifferenceViewTreeGridService for the activity-level difference beneath the plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Passes ActivityProjectPlanViewData to the base class, which uses it to pick plan
    /// sub-requests and the plan tree query service in LoadSubTrees.
    /// </summary>
    public class ActivityProjectPlanDifferenceViewTreeGridService :ProjectPlanDifferenceViewTreeGridServiceBase
    {
        public ActivityProjectPlanDifferenceViewTreeGridService ()
            : base (typeof (ActivityProjectPlanViewData))
        {
        }

        public override Type ViewDataType
        {
            get { return typeof (ActivityProjectPlanDifferenceViewData); }
        }

        public override string SourceEntityFullName
        {
            get { return typeof (Activity).FullName; }
        }

        public override ViewData Refresh (RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Refresh only works from an existing difference view data; any other context type,
            // including null, raises an exception.
            var differenceViewData = contextViewData as ActivityProjectPlanDifferenceViewData;
            if (differenceViewData == null)
            {
                throw new Exception ("ActivityProjectPlanDifferenceViewData expected");
            }
            // The entity comes from the difference view data's QueryId rather than from
            // contextEntity, and the same entity is used for both plans.
            var entity = EntityService.QueryEntity (session, differenceViewData.QueryId);
            var treeGridService = (TreeGridServiceBase)TreeQueryServiceFactory.GetTreeQueryService (session, typeof (ActivityProjectPlanViewData).FullName);
            ActivityProjectPlanViewData currentPpViewData = null;
            // Either plan may be absent, and an absent plan stays null; each present plan is
            // refreshed by its own ViewDataId with no context view data and no filter.
            if (differenceViewData.CurrentActivityProjectPlan != null)
            {
                currentPpViewData = (ActivityProjectPlanViewData)treeGridService.Refresh (session, entity, differenceViewData.CurrentActivityProjectPlan.ViewDataId, depth, null, null);
            }
            ActivityProjectPlanViewData baselinePpViewData = null;
            if (differenceViewData.BaselineActivityProjectPlan != null)
            {
                baselinePpViewData = (ActivityProjectPlanViewData)treeGridService.Refresh (session, entity, differenceViewData.BaselineActivityProjectPlan.ViewDataId, depth, null, null);
            }

            // The entity counts as filtered only when it is a CustomizedViewType and at least one
            // child composition's view type has a non-empty Filter string.
            var cvt = entity as CustomizedViewType;
            // As in QueryTreeGrid, the filters of the child view types decide the flag.
            bool isFiltered = cvt != null && cvt.ChildCustomizedViewTypeCompositions.Any (comp => !string.IsNullOrEmpty (comp.ChildCustomizedViewType.Filter));
            return CreateViewDatas (session, currentPpViewData, baselinePpViewData, isFiltered).FirstOrDefault();
        }

        public override ViewData QueryTreeGrid (RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            var differenceViewInfoData = contextViewData as QueryProjectPlanDifferenceViewInfoData;
            if (differenceViewInfoData == null)
            {
                throw new Exception ("Query difference view data expected");
            }

            var entity = EntityService.QueryEntity (session, differenceViewInfoData.QueryId);
            var treeGridService = TreeQueryServiceFactory.GetTreeQueryService (session, typeof (ActivityProjectPlanViewData).FullName);
            // A missing current revision id becomes revision point 0, the same way the baseline is
            // handled below.
            long currentRevisionPointId = differenceViewInfoData.CurrentActivityRevisionId != null ? ((RevisionEntityId)differenceViewInfoData.CurrentActivityRevisionId).RevisionPointId : 0;
            var currentPpViewData = (ActivityProjectPlanViewData)treeGridService.QueryTreeGrid (session, entity, currentRevisionPointId, null, filter);
            // A missing baseline revision id maps to revision point 0 as well.
            long baselineRevisionPointId = differenceViewInfoData.BaselineActivityRevisionId != null ? ((RevisionEntityId)differenceViewInfoData.BaselineActivityRevisionId).RevisionPointId : 0;
            // Set only after the current plan is queried, so just the baseline query runs with it
            // on; nothing in this method sets it back.
            treeGridService.IgnoreWhereCondition = true;
            var baselinePpViewData = (ActivityProjectPlanViewData)treeGridService.QueryTreeGrid (session, entity, baselineRevisionPointId, null, filter);
            var cvt = entity as CustomizedViewType;
            bool isFiltered = cvt != null && cvt.ChildCustomizedViewTypeCompositions.Any (comp => !string.IsNullOrEmpty (comp.ChildCustomizedViewType.Filter));
            return CreateViewDatas (session, currentPpViewData, baselinePpViewData, isFiltered).FirstOrDefault ();
        }

        public override List<ViewData> CreateViewDatas (RiaSession session, ViewData currentViewData, ViewData baselineViewData, bool isFilteredCvt)
        {
            // The current plan is mandatory: a null or non-plan value throws
            // ArgumentNullException. The baseline is optional and becomes null if it is missing or
            // of another type.
            var ppMainViewData = currentViewData as ActivityProjectPlanViewData;
            if (ppMainViewData == null)
            {
                throw new ArgumentNullException ("currentViewData");
            }
            var ppMainRefViewData = baselineViewData as ActivityProjectPlanViewData;
            var ppDifferenceViewData = new ActivityProjectPlanDifferenceViewData();
            ppDifferenceViewData.DataServiceKind = DataServiceKind.TreeQueryService;
            ppDifferenceViewData.EntityId = ppMainViewData.EntityId;
            ppDifferenceViewData.QueryId = ppMainViewData.QueryId;
            ppDifferenceViewData.CurrentActivityProjectPlan = ppMainViewData;
            ppDifferenceViewData.BaselineActivityProjectPlan = ppMainRefViewData;
            // Only the current plan's columns are used, with keys rewritten so they resolve
            // through the current side of the difference view data.
            ppDifferenceViewData.GridColumns = GetGridColumns (ppMainViewData);
            ppDifferenceViewData.Name = ppMainViewData.Name;
            CreateChildViewDatas (session, ppDifferenceViewData, isFilteredCvt);
            return new List<ViewData>(){ ppDifferenceViewData};
        }

        /// <summary>
        /// Copies the current plan's column list and prefixes each key, for example "Start" becomes
        /// "CurrentActivity.Start".
        /// </summary>
        private ViewDataCollection<GridColumnViewData> GetGridColumns (ActivityProjectPlanViewData currentProjectPlanViewData)
        {
            var gridColumns = new ViewDataCollection<GridColumnViewData> (currentProjectPlanViewData.GridColumns.Items.ToList());
            foreach (var column in gridColumns.Items)
            {
                column.Key = "CurrentActivity." + column.Key;
            }
            return gridColumns;
        }

        /// <summary>
        /// Delegates the activity-level comparison to ActivityDifferenceViewTreeGridService,
        /// passing both plans and the filter flag through unchanged.
        /// </summary>
        private void CreateChildViewDatas (RiaSession session, ActivityProjectPlanDifferenceViewData viewData, bool isFilteredCvt)
        {
            var service = new ActivityDifferenceViewTreeGridService();

            // Takes the first result; if there is none, or it is not an
            // ActivityDifferenceViewData, ActivityDifference is set to null.
            var diffViewData =  service.CreateViewDatas(session, viewData.CurrentActivityProjectPlan, viewData.BaselineActivityProjectPlan, isFilteredCvt).FirstOrDefault() as ActivityDifferenceViewData;
            viewData.ActivityDifference = diffViewData;
        }
    }
}
