/*
 * Builds a filter over ActivityViewData for a Gantt due date. It keeps activities whose end date
 * falls on or before the end of the due date's day and that are either not finished or end today
 * or later. Date parameters are passed as invariant-culture strings, so their format stays the
 * same whatever the machine culture is.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Helpers
{
    public static class GanttFilterHelper
    {
        /// <summary>
        /// Returns null when no due date is given, and a Filter whose condition tree is EndDate
        /// &lt;= dueDateTo AND (IsFinished = false OR EndDate &gt;= today) otherwise.
        /// </summary>
        public static Filter CreateProjectPlanActivityDueDateFilter(DateTime? filterDueDate)
        {
            if (filterDueDate == null)
                return null;

            // The lower bound is today's local date at midnight, taken from DateTime.Now, so the
            // result depends on the server clock and time zone.
            var now = DateTime.Now.Date;
            var dueDateFrom = now;
            // Extends the due date to the last second of its day: a due date at 14:30 on some day
            // becomes 23:59:59 on that same day, so activities ending any time that day still
            // match.
            var dueDateTo = filterDueDate.Value.Date.AddDays(1).AddSeconds(-1);

            // Outer group that ANDs the end-date upper bound with the nested OR group built below.
            var andCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };

            // Invariant culture formats the bound as "MM/dd/yyyy HH:mm:ss".
            var activityEndDateTo = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Date.ToString(),
                PropertyName = "EndDate",
                SqlOperator = "<=",
                NavigationPath = "Activity",
                Param = dueDateTo.ToString(CultureInfo.InvariantCulture),
                CombinationOperatorToPreviousCondition = Operator.AND
            };

            andCondition.AddSubCondition(activityEndDateTo);

            // Inner group; its own operator is AND, so it is ANDed to the upper bound as a whole.
            var orCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };

            var activityIsFinished = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Boolean.ToString(),
                PropertyName = "IsFinished",
                SqlOperator = "=",
                NavigationPath = "Activity",
                Param = "false",
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            orCondition.AddSubCondition(activityIsFinished);

            // This condition uses OR, so inside the inner group it turns "not finished" into "not
            // finished, or ending today or later".
            var activityEndDateFrom = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Date.ToString(),
                PropertyName = "EndDate",
                SqlOperator = ">=",
                NavigationPath = "Activity",
                Param = dueDateFrom.Date.ToString(CultureInfo.InvariantCulture),
                CombinationOperatorToPreviousCondition = Operator.OR
            };
            orCondition.AddSubCondition(activityEndDateFrom);

            // Nesting the OR group as one sub-condition keeps the OR from widening the end-date
            // upper bound.
            andCondition.AddSubCondition(orCondition);

            // The context type is the full name of ActivityViewData, and the collection name is
            // the literal "*".
            var filter = new Filter
            {
                ContextType = typeof(ActivityViewData).FullName,
                Condition = andCondition,
                CollectionName = "*"
            };
            return filter;
        }
    }
}
