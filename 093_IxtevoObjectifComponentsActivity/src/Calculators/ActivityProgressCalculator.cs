/*
 * Derives a parent activity's percentage done from how much of its child activities' work remains,
 * then walks up the parent chain recomputing ancestors. Both methods do nothing unless the
 * project's parent-progress setting is Calculated. The upward walk continues only while a level's
 * percentage actually changes, and the return value reports whether the starting activity changed.
 */
using System;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    internal static class ActivityProgressCalculator {
        internal static bool CalculateActivityProgressFromChildActivities(Activity activity) {
            if (activity.Project.ParentActivityProgressCalculation != ParentActivityProgressCalculationKind.Calculated) {
                return false;
            }

            if (!activity.ChildActivities.Any()) {
                return false;
            }

            // Planned total: automatically scheduled children contribute their Workload, all
            // others their FixedPlannedWorkload.
            var activitySum = activity.ChildActivities.Sum(
                ca => ca.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                          ? ca.Workload
                          : ca.FixedPlannedWorkload);

            var oldMilestoneOffset = 0L;
            // When a non-automatic parent has a fixed workload above its children's total, the
            // excess is treated as work still remaining and the fixed workload becomes the total,
            // e.g. fixed 100 with children summing to 60 gives an offset of 40 and a total of 100.
            if (activity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling && activity.FixedPlannedWorkload > activitySum) {
                oldMilestoneOffset = Math.Max(0, activity.FixedPlannedWorkload - activitySum);
                activitySum = activity.FixedPlannedWorkload;
            }

            // Despite its name, this accumulates remaining work, starting from the offset above.
            var finishedActivities = (double)oldMilestoneOffset;
            foreach (Activity childActivity in activity.ChildActivities) {
                double childActivityFinished = 0.0;
                if (childActivity.IsMilestone()) {
                    // Milestones are ignored, here.
                }
                else {
                    // Unstarted children count their whole workload as remaining, finished
                    // children add nothing, and started ones add the undone share, e.g. workload
                    // 80 at 25 percent adds 60.
                    if (!childActivity.IsStarted) {
                        childActivityFinished = childActivity.Workload;
                    }
                    else if (!childActivity.IsFinished) {
                        childActivityFinished = childActivity.Workload - (childActivity.Workload * childActivity.PercentageDone / 100);
                    }
                    finishedActivities += childActivityFinished;
                }
            }

            if (activitySum > 0) {
                // Progress is the share of the total not remaining, rounded by Convert.ToInt64 and
                // clamped to 0..100, e.g. total 100 with 60 remaining gives 40; a zero total
                // leaves the percentage untouched.
                var oldProgress = Convert.ToInt64((activitySum - finishedActivities) / activitySum * 100);
                long newProgress = Math.Max(0, oldProgress) > 100 ? 100 : Math.Max(0, oldProgress);
                
                if (activity.PercentageDone != newProgress) {
                    activity.PercentageDone = newProgress;
                    return true;
                }
            }
            return false;
        }

        internal static bool RecalculateActivityProgressForParentHierarchy(Activity activity) {
            if (activity == null || activity.Project == null) {
                return false;
            }

            if (activity.Project.ParentActivityProgressCalculation != ParentActivityProgressCalculationKind.Calculated) {
                return false;
            }

            // Recursion stops at the first ancestor whose rounded percentage is unchanged, so
            // unaffected branches are not revisited.
            var changed = CalculateActivityProgressFromChildActivities(activity);
            if (changed && activity.Parent != null)
                RecalculateActivityProgressForParentHierarchy(activity.Parent);
            return changed;
        }
    }
}
