/*
 * Builds the budget and cost summary for a dashboard pane from either one Activity or a whole
 * Project. For an activity, AddActivityValuesToResult adds that activity's figures to a fresh
 * ActivityTreeViewData and derives its remaining-cost fields. For a project, the same helper runs
 * once per root activity and accumulates into the same result. The project branch then overwrites
 * several accumulated fields with root-level meanings. Those overwrites read the totals, so they
 * must run after the loop.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation
{
    public class ActivityCostsCalculation : DashBoardCalculationBase
    {
        public override DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Light; }
        }

        /// <summary>
        /// A null context returns null instead of throwing. Any element that is neither an Activity
        /// nor a Project raises the message-key exception.
        /// </summary>
        public override ViewData Calculate(RiaSession session, IElement contextElement)
        {

            if (contextElement == null)
            {
                return null;
            }

            var result = new ActivityTreeViewData();
            var contextActivity = contextElement as Activity;

            if (contextActivity != null)
            {
                AddActivityValuesToResult(result, contextActivity);
            }
            else
            {
                var contextProject = contextElement as Project;

                if (contextProject == null)
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextTypeActivity");
                }

                // Only root activities are visited. Each root's cumulated figures are expected to
                // cover its subtree, so children are not walked here and counting them again would
                // double the totals.
                foreach (var activity in contextProject.RootActivities)
                {
                    AddActivityValuesToResult(result, activity);
                }

                // The roots' summed CumulatedBudget is kept before being replaced, because it
                // becomes the distributed budget. Example: project budgets 100 and 50, roots
                // cumulated 80 and 40, give Cumulated 150, Distributed 120 and Free 30. The
                // Distributed and Free values the helper accumulated are discarded.
                var cumulatedDistributedBudget = result.CumulatedBudget;

                // With no budget entries the sum is 0, so FreeBudget goes negative by whatever the
                // roots hold.
                result.CumulatedBudget = contextProject.Budgets.Sum(b => b.Budget);
                result.DistributedBudget = cumulatedDistributedBudget;
                result.FreeBudget = result.CumulatedBudget - cumulatedDistributedBudget;

                result.AdditionalActualCosts = result.AdditionalActualCumulatedCosts;
                result.AdditionalPlannedCumulatedCosts = result.AdditionalPlannedCosts;
                result.AdditionalPlannedRemainingCosts = result.AdditionalPlannedCosts - result.AdditionalActualCosts;
                result.RemainingAdditionalPlannedCosts = 0;  //show PlannedCosts directly for root level
                result.RemainingAdditionalPlannedCumulatedCosts = result.AdditionalPlannedRemainingCosts;

                // Internal and external personal costs follow the same pattern: actual takes the
                // cumulated actual, cumulated planned takes planned, remaining planned is zeroed,
                // and remaining equals planned minus the new actual.
                result.InternalPersonalActualCosts = result.InternalPersonalActualCumulatedCosts;
                result.ExternalPersonalActualCosts = result.ExternalPersonalActualCumulatedCosts;
                result.InternalPersonalPlannedCumulatedCosts = result.InternalPersonalPlannedCosts;
                result.RemainingInternalPersonalPlannedCosts = 0;
                result.RemainingInternalPersonalCosts = result.InternalPersonalPlannedCosts - result.InternalPersonalActualCosts;
                result.ExternalPersonalPlannedCumulatedCosts = result.ExternalPersonalPlannedCosts;
                result.RemainingExternalPersonalPlannedCosts = 0;
                result.RemainingExternalPersonalCosts = result.ExternalPersonalPlannedCosts - result.ExternalPersonalActualCosts;
            }

            return result;
        }

        /// <summary>
        /// Every assignment is a += on the shared result, so calling this once for a fresh result
        /// copies one activity, and calling it repeatedly sums several activities.
        /// </summary>
        private void AddActivityValuesToResult(ActivityTreeViewData resultViewData, Activity contextActivity)
        {
            resultViewData.CumulatedBudget += contextActivity.CumulatedBudget;
            // Distributed budget is the sum of the children's cumulated budgets, and free budget
            // is the own cumulated budget minus that sum. Example: cumulated 100 with children 60
            // and 30 gives distributed 90 and free 10. With no children, free equals the whole
            // cumulated budget.
            resultViewData.DistributedBudget += contextActivity.ChildActivities.Sum(child => child.CumulatedBudget);
            resultViewData.FreeBudget += contextActivity.CumulatedBudget -
                                            contextActivity.ChildActivities.Sum(child => child.CumulatedBudget);

            resultViewData.InternalPersonalActualCosts += contextActivity.InternalPersonalActualCosts;
            resultViewData.InternalPersonalActualCumulatedCosts += contextActivity.InternalPersonalActualCumulatedCosts;
            resultViewData.InternalPersonalPlannedCosts += contextActivity.InternalPersonalPlannedCosts;
            resultViewData.InternalPersonalPlannedCumulatedCosts += contextActivity.InternalPersonalPlannedCumulatedCosts;
            resultViewData.ExternalPersonalActualCosts += contextActivity.ExternalPersonalActualCosts;
            resultViewData.ExternalPersonalActualCumulatedCosts += contextActivity.ExternalPersonalActualCumulatedCosts;
            resultViewData.ExternalPersonalPlannedCosts += contextActivity.ExternalPersonalPlannedCosts;
            resultViewData.ExternalPersonalPlannedCumulatedCosts += contextActivity.ExternalPersonalPlannedCumulatedCosts;
            resultViewData.AdditionalActualCosts += contextActivity.AdditionalActualCosts;
            resultViewData.AdditionalActualCumulatedCosts += contextActivity.AdditionalActualCumulatedCosts;

            resultViewData.AdditionalPlannedCosts += contextActivity.AdditionalPlannedCosts;
            resultViewData.AdditionalPlannedCumulatedCosts += contextActivity.AdditionalPlannedCumulatedCosts;
            // Each remaining value is a difference of the activity's own fields. Cost remaining is
            // planned minus actual, and planned remaining is planned minus cumulated planned.
            resultViewData.RemainingInternalPersonalCosts += contextActivity.InternalPersonalPlannedCosts - contextActivity.InternalPersonalActualCosts;
            resultViewData.RemainingInternalPersonalPlannedCosts += contextActivity.InternalPersonalPlannedCosts - contextActivity.InternalPersonalPlannedCumulatedCosts;
            resultViewData.RemainingExternalPersonalCosts +=
                contextActivity.ExternalPersonalPlannedCosts - contextActivity.ExternalPersonalActualCosts;
            resultViewData.RemainingExternalPersonalPlannedCosts +=
                contextActivity.ExternalPersonalPlannedCosts - contextActivity.ExternalPersonalPlannedCumulatedCosts;

            resultViewData.AdditionalPlannedRemainingCosts +=
                contextActivity.AdditionalPlannedCosts - contextActivity.AdditionalActualCosts;
            resultViewData.RemainingAdditionalPlannedCosts +=
                contextActivity.AdditionalPlannedCosts - contextActivity.AdditionalPlannedCumulatedCosts;
            // Example: cumulated planned 50, planned 20 and cumulated actual 30 add 40 to the
            // remaining cumulated planned costs.
            resultViewData.RemainingAdditionalPlannedCumulatedCosts +=
                contextActivity.AdditionalPlannedCumulatedCosts + contextActivity.AdditionalPlannedCosts -
                contextActivity.AdditionalActualCumulatedCosts;
        }
    }
}
