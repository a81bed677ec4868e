/*
 * Computes earned value figures (planned value, earned value, actual cost, variances and
 * performance indices) either for one tile as of today or as a dated series for a chart.
 * ExecuteCommand routes by operation id to the tile or chart entry point. Each entry point
 * validates its context entity and picks a baseline revision point, falling back to the first one
 * known for the activity. It then reads baseline, current and, for the chart, historical activity
 * trees through EarnedValueReportDataReader. CalculateEarnedValue walks those trees recursively:
 * planned value comes from baseline dates and the project calendar, earned value from percentage
 * done against baseline planned costs, and actual cost from dated entries up to the report date.
 * The recursive helpers write their results into the Calculated fields of the view data they are
 * given, so each total must be read right after the call that fills it, and a reused tree is
 * overwritten for every data point.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices {
    using System;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using AnalysisCoreConstants = Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Reporting;

    /// <summary>
    /// Holds no state apart from two constants; each call reads its data through the session and
    /// returns new view data, though the helpers write into the Calculated fields of the trees they
    /// read.
    /// </summary>
    public class EarnedValueCalculationService : IModelService {
        /// <summary>
        /// Revision point id meaning none: used when the project has no planning revision point and
        /// when no revision exists on or before a chart data point; such ids are never fetched, so
        /// their data resolves to null.
        /// </summary>
        private const int REVISIONPOINT_UNDEFINED = -1;
        /// <summary>
        /// Revision point id passed to the data reader to obtain the current data rather than a
        /// stored revision; chart points on or after today map to it.
        /// </summary>
        private const int REVISIONPOINT_CURRENTDATE = 0;

        /// <summary>
        /// Execute command implementation
        /// </summary>
        /// <param name="operationId">operationId</param>
        /// <param name="session">Session</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="inputViewDatas">Input viewdatas</param>
        /// <param name="filter">Filter</param>
        /// <returns>Result viewdata or null</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData viewData = null;
            // Operation ids are matched by exact, case-sensitive string, and any other id throws
            // rather than returning null.
            switch (operationId) {
                case "CalculateEarnedValueTileContent": {
                    viewData = this.CalculateEarnedValueTileContent(session, contextEntity, inputViewDatas, filter);
                    break;
                }
                case "CalculateEarnedValueChart": {
                    viewData = this.CalculateEarnedValueChart(session, contextEntity, inputViewDatas, filter);
                    break;
                }
                default: {
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
                }
            }
            return viewData;
        }

        public ViewData CalculateEarnedValueTileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // Returns null, not an error, when the context is not an earned value tile or its
            // element is not a Project; a missing baseline or context activity instead throws from
            // CalculateCurrentEarnedValue.
            if (!(contextEntity is UserBoardEarnedValueTileContent)) {
                return null;
            }
            var earnedValueTileContent = (UserBoardEarnedValueTileContent)contextEntity;
            // The hard cast expects the tile to be a UserBoardTile, while the as-cast lets any
            // other element type fall through to the null return below.
            var project = ((BackstageComponent.BackstageEntityWrappers.UserBoardTile)earnedValueTileContent.UserBoardTile).Element as Project;
            if (project == null) {
                return null;
            }

            // Uses the tile's own baseline, context activity and calculation mode, with today as
            // the report date.
            EarnedValueReportViewData earnedValueReportViewData = this.CalculateCurrentEarnedValue(session, project, earnedValueTileContent);
            if (earnedValueReportViewData == null) {
                return null;
            }
            // Nullable results are copied only when present, so an absent earned value, cost or
            // index leaves that tile property unset; planned value is not nullable and is copied
            // directly.
            var viewData = new UserBoardTileEarnedValueViewData();
            if (earnedValueReportViewData.EarnedValue.HasValue) {
                viewData.EarnedValue = earnedValueReportViewData.EarnedValue.Value;
            }
            if (earnedValueReportViewData.ActualCost.HasValue) {
                viewData.ActualCost = earnedValueReportViewData.ActualCost.Value;
            }
            viewData.PlannedValue = earnedValueReportViewData.PlannedValue;
            if (earnedValueReportViewData.CostPerformanceIndex.HasValue) {
                viewData.CostPerformanceIndex = earnedValueReportViewData.CostPerformanceIndex.Value;
            }
            if (earnedValueReportViewData.SchedulePerformanceIndex.HasValue) {
                viewData.SchedulePerformanceIndex = earnedValueReportViewData.SchedulePerformanceIndex.Value;
            }
            return viewData;
        }

        public ViewData CalculateEarnedValueChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // Unlike the tile entry point, the project is found through the chart's package rather
            // than through a tile element.
            var earnedValueChartInstance = contextEntity as EarnedValueChartInstance;
            if (earnedValueChartInstance == null) {
                return null;
            }

            var project = earnedValueChartInstance.Package.GetProject();
            if (project == null) {
                return null;
            }
            // One report per data point, in ascending date order, covering the baseline and
            // current activity dates and today.
            List<EarnedValueReportViewData> dataPoints = this.CalculateEarnedValueByTime(session, earnedValueChartInstance, project);
            var viewData = new EarnedValueReportChartViewData();
            viewData.Name = earnedValueChartInstance.Name;
            viewData.EarnedValueReportDataPoints = new ViewDataCollection<EarnedValueReportViewData>(dataPoints);
            // The chart's vertical scale is the largest of actual cost, earned value and planned
            // value across all points, with cleared future values counting as 0.
            viewData.MaxValue = dataPoints.Max(ev => Math.Max(ev.ActualCost ?? 0, Math.Max(ev.EarnedValue ?? 0, ev.PlannedValue)));
            // Example: a largest value of 200 becomes 220.
            viewData.MaxValue += (viewData.MaxValue / 10); // leave some gap above graph
            viewData.CurrencyUnit = project.CurrencyUnit;
            return viewData;
        }

        /// <summary>
        /// Project-level variant: the baseline is the project's planning revision point, and
        /// revision points come from the project's first root activity.
        /// </summary>
        private EarnedValueReportViewData CalculateCurrentEarnedValue(RiaSession session, Project project) {
            long projectId = project.Id;
            // A project without a planning revision point gets -1, which is never a key of the
            // revision point dictionary, so the fallback below replaces it.
            long projectBaselineRevisionPointId = project.PlanningRevisionPoint ?? EarnedValueCalculationService.REVISIONPOINT_UNDEFINED;
            Dictionary<long, DateTime> projectRevisionPointIds = this.GetProjectRevisionPointIds(session, project);
            // At least one revision point must exist, otherwise there is no baseline to compare
            // against.
            if (projectRevisionPointIds.Count == 0) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_NoPlanningBaselinesExist");
            }
            // If the chosen baseline is not among the revision points, the first dictionary entry
            // is used; GetActivityRevisionPointIds adds entries ordered by
            // ActivityRevisionPointId.
            if (!projectRevisionPointIds.ContainsKey(projectBaselineRevisionPointId)) {
                projectBaselineRevisionPointId = projectRevisionPointIds.First().Key;
            }
            // Report date and current date are both today with the time stripped, so costs dated
            // up to and including today count and planned value is measured at today.
            DateTime currentReportDateTime = GetReportDate(DateTime.Now);

            EarnedValueProjectDataViewData baselineData = EarnedValueReportDataReader.QueryProjectViewData(session, projectId, projectBaselineRevisionPointId);
            ProjectCalendarViewData baselineProjectCalendar = EarnedValueReportDataReader.QueryProjectCalendarViewData(session, projectId, projectBaselineRevisionPointId);

            // Revision point 0 reads the current state for earned value and actual cost.
            EarnedValueProjectDataViewData currentData = EarnedValueReportDataReader.QueryProjectViewData(session, projectId, EarnedValueCalculationService.REVISIONPOINT_CURRENTDATE);
            EarnedValueCalculationMode calculationMode = project.EarnedValueCalculationMode;

            return this.CalculateEarnedValue(baselineData, baselineProjectCalendar, currentData, calculationMode, currentReportDateTime, currentReportDateTime);
        }

        /// <summary>
        /// Activity-level variant for a tile: the tile must name a planning revision point, where 0
        /// counts as unset, and a context activity; that activity's subtree is compared with the
        /// same activity in the baseline.
        /// </summary>
        private EarnedValueReportViewData CalculateCurrentEarnedValue(RiaSession session, Project project, UserBoardEarnedValueTileContent tileContent) {
            long projectId = project.Id;
            if (tileContent.PlanningRevisionPoint == 0) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_ProjectHasNoPlanningBaselineSet");
            }
            if (tileContent.ContextActivity == null) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_NoContextActivitySet");
            }
            var contextActivityId = tileContent.ContextActivity.Id;
            // The tile's revision point is only a preference and is replaced below if the activity
            // has no revision at it.
            long activityBaselineRevisionPointId = tileContent.PlanningRevisionPoint;
            Dictionary<long, DateTime> activityRevisionPointIds = this.GetActivityRevisionPointIds(session, tileContent.ContextActivity);
            if (activityRevisionPointIds.Count == 0) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_NoPlanningBaselinesExist");
            }
            if (!activityRevisionPointIds.ContainsKey(activityBaselineRevisionPointId)) {
                activityBaselineRevisionPointId = activityRevisionPointIds.First().Key;
            }
            DateTime currentReportDateTime = GetReportDate(DateTime.Now);
            var baselineData = EarnedValueReportDataReader.QueryActivityViewData(session, contextActivityId, activityBaselineRevisionPointId);
            // The calendar is read at project level for the baseline revision point, so workday
            // counting follows the project's calendar as stored at that baseline.
            var baselineProjectCalendar = EarnedValueReportDataReader.QueryProjectCalendarViewData(session, projectId, activityBaselineRevisionPointId);

            var currentData = EarnedValueReportDataReader.QueryActivityViewData(session, contextActivityId, EarnedValueCalculationService.REVISIONPOINT_CURRENTDATE);
            // The tile stores the mode as a number, which is cast to the enum here.
            var calculationMode = (EarnedValueCalculationMode)tileContent.EarnedValueCalculationMode;

            return this.CalculateEarnedValue(baselineData, baselineProjectCalendar, currentData, calculationMode, currentReportDateTime, currentReportDateTime);
        }

        /// <summary>
        /// Produces one report per data point: each past point uses the newest revision on or
        /// before it, points from today on use the current data, and the baseline tree supplies
        /// planned value throughout.
        /// </summary>
        private List<EarnedValueReportViewData> CalculateEarnedValueByTime(RiaSession session, EarnedValueChartInstance earnedValueChartInstance, Project project) {
            var dataPoints = new List<EarnedValueReportViewData>();

            long projectId = project.Id;
            // Same validation as the tile variant: a zero planning revision point, no context
            // activity or no revision points at all each throw a message key.
            if (earnedValueChartInstance.PlanningRevisionPoint == 0) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_ProjectHasNoPlanningBaselineSet");
            }
            if (earnedValueChartInstance.ContextActivity == null) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_NoContextActivitySet");
            }
            var contextActivityId = earnedValueChartInstance.ContextActivity.Id;
            long activityBaselineRevisionPointId = earnedValueChartInstance.PlanningRevisionPoint;
            Dictionary<long, DateTime> activityRevisionPointIds = this.GetActivityRevisionPointIds(session, earnedValueChartInstance.ContextActivity);
            if (activityRevisionPointIds.Count == 0) {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EarnedValueChart_NoPlanningBaselinesExist");
            }
            if (!activityRevisionPointIds.ContainsKey(activityBaselineRevisionPointId)) {
                activityBaselineRevisionPointId = activityRevisionPointIds.First().Key;
            }
            DateTime currentReportDateTime = GetReportDate(DateTime.Now);
            // Baseline data is read once and reused for every point, so its planned values are
            // recomputed in place per point.
            var baselineData = EarnedValueReportDataReader.QueryActivityViewData(session, contextActivityId, activityBaselineRevisionPointId);
            var baselineProjectCalendar = EarnedValueReportDataReader.QueryProjectCalendarViewData(session, projectId, activityBaselineRevisionPointId);

            var calculationMode = (EarnedValueCalculationMode)earnedValueChartInstance.EarnedValueCalculationMode;
            var currentData = EarnedValueReportDataReader.QueryActivityViewData(session, contextActivityId, EarnedValueCalculationService.REVISIONPOINT_CURRENTDATE);
            // Data points span from the earliest start to the latest of the end dates and today.
            List<DateTime> reportDataPoints = this.GetReportDataPoints(baselineData, currentData, currentReportDateTime);
            // Maps each point to a revision point id: 0 for today and later, -1 where no revision
            // precedes it.
            Dictionary<DateTime, long> revisionPointIdsForDataPoints = this.GetRevisionPointIdsForDataPoints(session, activityRevisionPointIds, reportDataPoints, currentReportDateTime);
            // Only ids not already loaded are fetched; baseline and current data are added under
            // their own keys next, so each distinct revision tree is read once.
            var activityRevisionsData = EarnedValueReportDataReader.QueryActivityRevisionViewData(session, contextActivityId, this.GetRevisionPointIdsToFetch(revisionPointIdsForDataPoints, activityBaselineRevisionPointId));
            activityRevisionsData.Add(activityBaselineRevisionPointId, baselineData);
            activityRevisionsData.Add(EarnedValueCalculationService.REVISIONPOINT_CURRENTDATE, currentData);

            // Holds the previous data point; starting at MinValue means the first point is never
            // cleared.
            var oldDateTime = DateTime.MinValue;
            foreach (var reportDateTime in reportDataPoints) {
                EarnedValueActivityDataViewData activityData = null;
                // A -1 id has no entry, so TryGetValue leaves activityData null and
                // CalculateEarnedValue reports earned value and actual cost as 0 for that past
                // point.
                activityRevisionsData.TryGetValue(revisionPointIdsForDataPoints[reportDateTime], out activityData);
                // Each call recomputes planned value into the shared baseline tree and earned
                // value and actual cost into the revision tree, which several points can share;
                // the report copies the numbers before the next iteration overwrites them.
                var earnedValueReportViewData = this.CalculateEarnedValue(baselineData, baselineProjectCalendar, activityData, calculationMode, reportDateTime, currentReportDateTime);
                // Clearing depends on the previous point, so the first point at or after today
                // keeps its values and only later points lose them. Example: with weekly points on
                // days 7, 14 and 21 and today on day 10, day 14 still shows current earned value
                // and actual cost while day 21 is cleared.
                if (oldDateTime >= currentReportDateTime) {
                    this.ResetEarnedValueForFutureDataPoints(earnedValueReportViewData);
                }
                dataPoints.Add(earnedValueReportViewData);
                oldDateTime = reportDateTime;
            }
            return dataPoints;
        }

        /// <summary>
        /// Leaves planned value in place, so future points keep only the baseline planned value
        /// while measured values and their derived variances and indices become null.
        /// </summary>
        private void ResetEarnedValueForFutureDataPoints(EarnedValueReportViewData earnedValueReportViewData) {
            earnedValueReportViewData.ActualCost = null;
            earnedValueReportViewData.EarnedValue = null;
            earnedValueReportViewData.ScheduleVariance = null;
            earnedValueReportViewData.CostVariance = null;
            earnedValueReportViewData.SchedulePerformanceIndex = null;
            earnedValueReportViewData.CostPerformanceIndex = null;
        }

        /// <summary>
        /// Collects distinct positive ids, skipping the baseline, which is already loaded, 0 for
        /// current data and -1 for no revision.
        /// </summary>
        private List<long> GetRevisionPointIdsToFetch(Dictionary<DateTime, long> revisionPointIdsForDataPoints, long baselineRevisionPointId) {
            var revisionPointIdsToFetch = new List<long>();
            foreach (var revisionPointIdForDataPoint in revisionPointIdsForDataPoints) {
                var revisionPointId = revisionPointIdForDataPoint.Value;
                if (revisionPointId > 0 && revisionPointId != baselineRevisionPointId && !revisionPointIdsToFetch.Contains(revisionPointId)) {
                    revisionPointIdsToFetch.Add(revisionPointId);
                }
            }
            return revisionPointIdsToFetch;
        }

        /// <summary>
        /// Points from GetReportDataPoints are strictly ascending, so Add never meets a duplicate
        /// date key.
        /// </summary>
        private Dictionary<DateTime, long> GetRevisionPointIdsForDataPoints(RiaSession session, Dictionary<long, DateTime> contextRevisionPoints, List<DateTime> dataPoints, DateTime currentReportDateTime) {
            var revisionPointIdsForDataPoints = new Dictionary<DateTime, long>();
            foreach (var dataPoint in dataPoints) {
                if (dataPoint >= currentReportDateTime) {
                    revisionPointIdsForDataPoints.Add(dataPoint, EarnedValueCalculationService.REVISIONPOINT_CURRENTDATE);
                }
                else {
                    // Past points use the newest revision point whose date is not after the point,
                    // or -1 if none.
                    revisionPointIdsForDataPoints.Add(dataPoint, this.GetMaxRevisionPointForReportDate(contextRevisionPoints, dataPoint));
                }
            }
            return revisionPointIdsForDataPoints;
        }

        /// <summary>
        /// Builds the chart's dates. Example in week mode: a range from day 3 to day 41 gives days
        /// 3, 10, 17, 24, 31, 38 and then 41, because a step past the maximum is clamped to it and
        /// the loop stops once the maximum has been added.
        /// </summary>
        private List<DateTime> GetReportDataPoints(EarnedValueActivityDataViewData baselineData, EarnedValueActivityDataViewData currentData, DateTime currentReportDateTime) {
            var dataPoints = new List<DateTime>();

            DateTime reportMinDateTime = GetReportMinDate(baselineData, currentData);
            DateTime reportMaxDateTime = GetReportMaxDate(baselineData, currentData, currentReportDateTime);

            // Ranges under 150 days use weekly points, longer ones month-end points.
            AnalysisCoreConstants.DataPointInterval dataPointInterval = GetReportDataPointInterval(reportMinDateTime, reportMaxDateTime);

            // In month mode the minimum moves to the last day of the previous month and the
            // maximum to the last day of its own month. Example: a range from the 10th of one
            // month to the 20th seven months later starts at the end of the month before and ends
            // at the end of the final month.
            if (dataPointInterval == AnalysisCoreConstants.DataPointInterval.MonthInterval) {
                reportMinDateTime = GetLastDayOfMonth(reportMinDateTime.AddMonths(-1));
                reportMaxDateTime = GetLastDayOfMonth(reportMaxDateTime);
            }

            DateTime dataPoint = reportMinDateTime;
            while (dataPoint <= reportMaxDateTime) {
                dataPoints.Add(dataPoint);
                // Stops after adding the maximum, so the clamp below cannot add it a second time.
                if (dataPoint == reportMaxDateTime) {
                    break;
                }
                if (dataPointInterval == AnalysisCoreConstants.DataPointInterval.WeekInterval) {
                    dataPoint = dataPoint.AddDays(7);
                }
                else {
                    // Stepping from a month end adds a month and then snaps to that month's last
                    // day, so a point on the last day of a 28-day month leads to the last day of
                    // the next month, not its 28th.
                    dataPoint = GetLastDayOfMonth(dataPoint.AddMonths(1));
                }
                if (dataPoint > reportMaxDateTime) {
                    dataPoint = reportMaxDateTime;
                }
            }
            return dataPoints;
        }

        private AnalysisCoreConstants.DataPointInterval GetReportDataPointInterval(DateTime reportMinDateTime, DateTime reportMaxDateTime) {
            // Measures the whole span in days; both dates are already truncated to midnight.
            if ((reportMaxDateTime - reportMinDateTime).TotalDays < 150) {
                return AnalysisCoreConstants.DataPointInterval.WeekInterval;
            }
            return AnalysisCoreConstants.DataPointInterval.MonthInterval;
        }

        private DateTime GetFirstDayOfMonth(DateTime dateTime) {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }

        private DateTime GetLastDayOfMonth(DateTime dateTime) {
            // Example: any day in a leap-year February goes to the first of that February, then
            // the first of March, then one day back to the 29th.
            DateTime firstOfNextMonth = this.GetFirstDayOfMonth(dateTime);
            firstOfNextMonth = firstOfNextMonth.AddMonths(1);
            return firstOfNextMonth.AddDays(-1);
        }

        private DateTime GetReportMinDate(EarnedValueActivityDataViewData baselineData, EarnedValueActivityDataViewData currentData) {
            // A missing baseline or current tree counts as now in place of its start date.
            DateTime baselineDateTime = baselineData == null ? DateTime.Now : baselineData.StartDate;
            DateTime currentDateTime = currentData == null ? DateTime.Now : currentData.StartDate;
            // The earlier of the two start dates, with the time dropped.
            return this.GetReportDate(this.GetMinDate(baselineDateTime, currentDateTime));
        }

        private DateTime GetReportMaxDate(EarnedValueActivityDataViewData baselineData, EarnedValueActivityDataViewData currentData, DateTime currentReportDate) {
            // Missing trees count as now; the result is the latest of both end dates and today, so
            // the range reaches today even when all work ended earlier.
            DateTime baselineDateTime = baselineData == null ? DateTime.Now : baselineData.EndDate;
            DateTime currentDateTime = currentData == null ? DateTime.Now : currentData.EndDate;
            DateTime maxDate = this.GetMaxDate(baselineDateTime, currentDateTime);
            return this.GetReportDate(this.GetMaxDate(maxDate, currentReportDate));
        }

        private DateTime GetMaxDate(DateTime dateTime1, DateTime dateTime2) {
            return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
        }

        private DateTime GetMinDate(DateTime dateTime1, DateTime dateTime2) {
            return dateTime1 <= dateTime2 ? dateTime1 : dateTime2;
        }

        private Dictionary<long, DateTime> GetProjectRevisionPointIds(RiaSession session, Project project) {
            // Revision points of the project are taken from its first root activity only.
            return this.GetActivityRevisionPointIds(session, project.RootActivities.FirstOrDefault());
        }

        /// <summary>
        /// Maps each revision point at which the activity has a revision, from a fixed early lower
        /// bound up to now, to that revision point's time; entries are added in ascending
        /// ActivityRevisionPointId.
        /// </summary>
        private Dictionary<long, DateTime> GetActivityRevisionPointIds(RiaSession session, Activity activity) {
            var activityRevisions = activity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), DateTime.Now)
                                            .OrderBy(ar => ar.ActivityRevisionPointId);
            var revisionPointIds = new Dictionary<long, DateTime>();
            foreach (ActivityRevision activityRevision in activityRevisions) {
                // Each revision needs its own entity query to get its revision point's time.
                RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), activityRevision.ActivityRevisionPointId.ToString()));
                revisionPointIds.Add(revisionPoint.Id, revisionPoint.Time);
            }
            return revisionPointIds;
        }

        /// <summary>
        /// Relies on the dictionary's ascending id order also being ascending time order: it keeps
        /// the last id whose date-only time is not after the report date and stops at the first
        /// later one. Example: entries 5 at day 2 and 8 at day 20 give 5 for a point on day 14 and
        /// -1 for a point before day 2.
        /// </summary>
        private long GetMaxRevisionPointForReportDate(Dictionary<long, DateTime> revisionPointIds, DateTime reportDateTime) {
            long maxRevisionPointId = -1;
            foreach (KeyValuePair<long, DateTime> pair in revisionPointIds) {
                if (GetReportDate(pair.Value) > reportDateTime) {
                    break;
                }
                maxRevisionPointId = pair.Key;
            }
            return maxRevisionPointId;
        }

        /// <summary>
        /// Combines one baseline root and its matching revision root for one report date; with no
        /// revision tree, points up to today get 0 earned value and actual cost while later points
        /// leave both null.
        /// </summary>
        private EarnedValueReportViewData CalculateEarnedValue(EarnedValueActivityDataViewData baselineRootActivity, ProjectCalendarViewData baselineProjectCalendar, EarnedValueActivityDataViewData revisionRootActivity, EarnedValueCalculationMode calculationMode, DateTime reportDateTime, DateTime currentReportDateTime) {
            // Writes CalculatedPlannedValue into every node of the baseline tree before it is read
            // below.
            this.CalculatePlannedValue(baselineRootActivity, reportDateTime, calculationMode, baselineProjectCalendar);
            var earnedValueReportViewData = new EarnedValueReportViewData();
            earnedValueReportViewData.ReportDateTime = reportDateTime;
            if (baselineRootActivity.CalculatedPlannedValue.HasValue) {
                earnedValueReportViewData.PlannedValue = baselineRootActivity.CalculatedPlannedValue.Value;
            }
            if (revisionRootActivity == null) {
                if (reportDateTime <= currentReportDateTime) {
                    earnedValueReportViewData.EarnedValue = 0;
                    earnedValueReportViewData.ActualCost = 0;
                }
            }
            else {
                // Earned value is computed against the baseline tree's planned costs; actual cost
                // sums only the revision tree's entries dated up to the report date.
                this.CalculateEarnedValue(baselineRootActivity, revisionRootActivity, calculationMode);
                this.CalculateActualCostValue(revisionRootActivity, reportDateTime, calculationMode);
                earnedValueReportViewData.EarnedValue = revisionRootActivity.CalculatedEarnedValue;
                if (revisionRootActivity.CalculatedActualCost.HasValue) {
                    earnedValueReportViewData.ActualCost = revisionRootActivity.CalculatedActualCost.Value;
                }
            }

            // Variances and indices exist only when earned value does. Example: earned value 80,
            // planned value 100 and actual cost 90 give schedule variance -20, schedule index 0.8,
            // cost variance -10 and cost index about 0.89.
            if (earnedValueReportViewData.EarnedValue.HasValue) {
                earnedValueReportViewData.ScheduleVariance = earnedValueReportViewData.EarnedValue.Value - earnedValueReportViewData.PlannedValue;
                // A planned value that is not positive gives a schedule index of 0 instead of a
                // division by zero.
                if (earnedValueReportViewData.PlannedValue > 0) {
                    earnedValueReportViewData.SchedulePerformanceIndex = earnedValueReportViewData.EarnedValue.Value / earnedValueReportViewData.PlannedValue;
                }
                else {
                    earnedValueReportViewData.SchedulePerformanceIndex = 0;
                }

                if (earnedValueReportViewData.ActualCost.HasValue) {
                    earnedValueReportViewData.CostVariance = earnedValueReportViewData.EarnedValue.Value - earnedValueReportViewData.ActualCost.Value;
                    // Same guard for actual cost: a cost that is not positive gives a cost index
                    // of 0.
                    if (earnedValueReportViewData.ActualCost.Value > 0) {
                        earnedValueReportViewData.CostPerformanceIndex = earnedValueReportViewData.EarnedValue.Value / earnedValueReportViewData.ActualCost.Value;
                    }
                    else {
                        earnedValueReportViewData.CostPerformanceIndex = 0;
                    }
                }
            }

            return earnedValueReportViewData;
        }

        /// <summary>
        /// Project-level adapter: takes the first baseline root activity and finds the revision
        /// root with the same original id, so the two copies of one activity are matched by
        /// original id rather than entity id.
        /// </summary>
        private EarnedValueReportViewData CalculateEarnedValue(EarnedValueProjectDataViewData baselineData, ProjectCalendarViewData baselineProjectCalendar, EarnedValueProjectDataViewData revisionData, EarnedValueCalculationMode calculationMode, DateTime reportDateTime, DateTime currentReportDateTime) {
            EarnedValueActivityDataViewData baselineRootActivity = baselineData == null ? null : baselineData.RootActivities.Items.First();
            EarnedValueActivityDataViewData revisionRootActivity = null;
            if (revisionData != null && baselineRootActivity != null) {
                // A revision without a matching root leaves revisionRootActivity null, which the
                // called overload treats as no revision data.
                revisionRootActivity = revisionData.RootActivities.Items.FirstOrDefault(act => this.GetOriginalId(act.EntityId) == this.GetOriginalId((baselineRootActivity).EntityId));

            }
            return this.CalculateEarnedValue(baselineRootActivity, baselineProjectCalendar, revisionRootActivity, calculationMode, reportDateTime, currentReportDateTime);
        }

        /// <summary>
        /// Fills CalculatedEarnedValue on the current tree node by node. Example for a leaf: 40
        /// percent done against baseline planned costs of 500 gives 200.
        /// </summary>
        private void CalculateEarnedValue(EarnedValueActivityDataViewData baselineActivityData, EarnedValueActivityDataViewData currentActivityData, EarnedValueCalculationMode calculationMode) {
            currentActivityData.CalculatedEarnedValue = 0;
            if (IsLeafActivity(baselineActivityData) && IsLeafActivity(currentActivityData)) {
                currentActivityData.CalculatedEarnedValue = CalculatePercentValue(GetActualPercentageDone(currentActivityData, calculationMode), GetPlannedCosts(baselineActivityData));
                return;
            }

            // Children are keyed by original id so baseline and current copies line up;
            // ToDictionary throws if two children share one.
            var baselineChildActivities = baselineActivityData.ChildActivities.Items.ToDictionary(ad => this.GetOriginalId(ad.EntityId));
            var currentChildActivities = currentActivityData.ChildActivities.Items.ToDictionary(ad => this.GetOriginalId(ad.EntityId));

            // If the children no longer match the baseline, the parent's baseline planned costs
            // are multiplied by the percentage done derived from the current children. Example: a
            // current leaf whose baseline had children has none to weigh, so the percentage and
            // the earned value become 0.
            if (this.HasChildActivitiesChanged(baselineChildActivities, currentChildActivities)) {
                currentActivityData.CalculatedEarnedValue = CalculatePercentValue(GetRelativeActualPercentageDoneForChildActivities(currentActivityData, calculationMode), GetPlannedCosts(baselineActivityData));
                return;
            }

            // With unchanged children every current child has a baseline match, so the parent
            // becomes the sum of its children's earned values and its own planned costs are not
            // used.
            foreach (EarnedValueActivityDataViewData childActivityData in currentActivityData.ChildActivities.Items) {
                EarnedValueActivityDataViewData baselineChildActivityData;
                if (baselineChildActivities.TryGetValue(this.GetOriginalId(childActivityData.EntityId), out baselineChildActivityData)) {
                    this.CalculateEarnedValue(baselineChildActivityData, childActivityData, calculationMode);
                    currentActivityData.CalculatedEarnedValue += childActivityData.CalculatedEarnedValue;
                }
            }
        }

        private bool IsLeafActivity(EarnedValueActivityDataViewData activityDataViewData) {
            return activityDataViewData.ChildActivities.Items.Count == 0;
        }

        /// <summary>
        /// Equal counts plus every baseline key present in the current set mean identical key sets;
        /// anything else counts as changed.
        /// </summary>
        private bool HasChildActivitiesChanged(Dictionary<string, EarnedValueActivityDataViewData> baselineActivities, Dictionary<string, EarnedValueActivityDataViewData> currentActivities) {
            if (baselineActivities.Count != currentActivities.Count) {
                return true;
            }
            return !baselineActivities.Keys.All(baselineKey => currentActivities.ContainsKey(baselineKey));
        }

        /// <summary>
        /// Revision ids yield their OriginalId and plain ids their Id, so baseline and current
        /// nodes are compared by one key.
        /// </summary>
        private string GetOriginalId(EntityId entityId) {
            var revisionEntityId = entityId as RevisionEntityId;
            if (revisionEntityId != null) {
                return revisionEntityId.OriginalId;
            }
            return entityId.Id;
        }

        /// <summary>
        /// Weights the children's completion by their own planned costs from this tree, recursing
        /// into non-leaf children, and caps the result at 100. Example: children planned at 100 and
        /// 300 that are 50 and 100 percent done earn 50 and 300, giving 350 of 400, or 87.5
        /// percent.
        /// </summary>
        private double GetRelativeActualPercentageDoneForChildActivities(EarnedValueActivityDataViewData activityData, EarnedValueCalculationMode calculationMode) {
            double plannedCumulatedCostsOfChildren = 0;
            double cumulatedEarnedValueOfChildren = 0;

            foreach (EarnedValueActivityDataViewData childActivity in activityData.ChildActivities.Items) {
                plannedCumulatedCostsOfChildren += this.GetPlannedCosts(childActivity);
                if (this.IsLeafActivity(childActivity)) {
                    cumulatedEarnedValueOfChildren += CalculatePercentValue(GetActualPercentageDone(childActivity, calculationMode), GetPlannedCosts(childActivity));
                }
                else {
                    cumulatedEarnedValueOfChildren += CalculatePercentValue(GetRelativeActualPercentageDoneForChildActivities(childActivity, calculationMode), GetPlannedCosts(childActivity));
                }
            }

            double result = this.CalculatePercentage(cumulatedEarnedValueOfChildren, plannedCumulatedCostsOfChildren);
            if (result > 100) {
                result = 100;
            }
            return result;
        }

        /// <summary>
        /// Returns relativeValue as a percentage of value, or 0 when value is not positive.
        /// Example: 3 of 10 workdays gives 30.
        /// </summary>
        private double CalculatePercentage(double relativeValue, double value) {
            double result = 0;
            if (value > 0) {
                result = 100 * (relativeValue / value);
            }
            return result;
        }

        /// <summary>
        /// Inverse of CalculatePercentage: 25 percent of 400 gives 100.
        /// </summary>
        private double CalculatePercentValue(double percentage, double value) {
            return value * percentage / 100;
        }

        private double GetPlannedCosts(EarnedValueActivityDataViewData activityData) {
            // Only PersonalCostsPlanned feeds planned and earned value, whereas actual cost also
            // includes additional cost entries.
            return activityData.PersonalCostsPlanned;
        }



        /// <summary>
        /// Drops the time of day, so all date comparisons work on whole days.
        /// </summary>
        private DateTime GetReportDate(DateTime dateTime) {
            return dateTime.Date;
        }

        /// <summary>
        /// Leaves take planned costs times planned percentage; parents take the sum of their
        /// children and ignore their own planned costs.
        /// </summary>
        private void CalculatePlannedValue(EarnedValueActivityDataViewData baselineActivityData, DateTime reportDate, EarnedValueCalculationMode calculationMode, ProjectCalendarViewData baselineProjectCalendar) {
            // Resetting first matters because the same baseline tree is reused for every chart
            // point.
            baselineActivityData.CalculatedPlannedValue = 0;
            if (IsLeafActivity(baselineActivityData)) {
                baselineActivityData.CalculatedPlannedValue = CalculatePercentValue(GetPlannedPercentageDone(baselineActivityData, reportDate, calculationMode, baselineProjectCalendar), GetPlannedCosts(baselineActivityData));
                return;
            }

            foreach (EarnedValueActivityDataViewData childActivityData in baselineActivityData.ChildActivities.Items) {
                this.CalculatePlannedValue(childActivityData, reportDate, calculationMode, baselineProjectCalendar);
                baselineActivityData.CalculatedPlannedValue += childActivityData.CalculatedPlannedValue;
            }
        }

        /// <summary>
        /// Unlike planned and earned value, each node's actual cost is its own dated entries plus
        /// its children's totals, so costs booked on a parent activity count too.
        /// </summary>
        private void CalculateActualCostValue(EarnedValueActivityDataViewData activityData, DateTime reportDate, EarnedValueCalculationMode calculationMode) {
            activityData.CalculatedActualCost = GetActualCosts(activityData, reportDate);

            foreach (EarnedValueActivityDataViewData childActivityData in activityData.ChildActivities.Items) {
                this.CalculateActualCostValue(childActivityData, reportDate, calculationMode);
                activityData.CalculatedActualCost += childActivityData.CalculatedActualCost;
            }
        }

        private double GetActualCosts(EarnedValueActivityDataViewData activityData, DateTime reportDate) {
            return GetActualAdditionalCosts(activityData, reportDate) + GetActualPersonnelCosts(activityData, reportDate);
        }

        private double GetActualAdditionalCosts(EarnedValueActivityDataViewData activityData, DateTime reportDate) {
            double costs = 0;
            foreach (EarnedValueActivityCostDataViewData activityCostDataViewData in activityData.ActivityCosts.Items) {
                DateTime registrationDate;
                if (activityCostDataViewData.RegistrationDate.HasValue) {
                    registrationDate = activityCostDataViewData.RegistrationDate.Value;
                }
                else {
                    // A cost without a registration date counts from the activity's end date, so
                    // it appears only once the report reaches that date.
                    registrationDate = activityData.EndDate;
                }
                registrationDate = this.GetReportDate(registrationDate);
                if (registrationDate <= reportDate) {
                    costs += activityCostDataViewData.ActualCosts;
                }
            }

            return costs;
        }

        private double GetActualPersonnelCosts(EarnedValueActivityDataViewData activityData, DateTime reportDate) {
            double costs = 0;
            foreach (EarnedValueActivityWorkingTimeDataViewData activityWorkingTime in activityData.ActivityWorkingTimes.Items) {
                // Working-time entries without a date never count.
                if (!activityWorkingTime.DateValue.HasValue) {
                    continue;
                }
                if (this.GetReportDate(activityWorkingTime.DateValue.Value) <= reportDate) {
                    costs += activityWorkingTime.Costs;
                }
            }
            return costs;
        }

        /// <summary>
        /// Example: an activity whose finish date equals the report date counts as 100 percent
        /// planned; one starting the day after the report date counts as 0.
        /// </summary>
        private double GetPlannedPercentageDone(EarnedValueActivityDataViewData activityData, DateTime reportDate, EarnedValueCalculationMode calculationMode, ProjectCalendarViewData projectCalendar) {
            DateTime startDate = this.GetReportDate(activityData.StartDate);
            DateTime finishDate = this.GetReportDate(activityData.EndDate);
            if (finishDate <= reportDate) {
                return 100;
            }
            if (startDate > reportDate) {
                return 0;
            }
            // Only percentage-done mode spreads planned value over working days; the fixed modes
            // plan a flat share for any activity under way on the report date.
            if (calculationMode == EarnedValueCalculationMode.ActivityPercentageDone) {
                return this.GetPlannedPercentageDoneForDateInterval(projectCalendar, startDate, finishDate, reportDate);
            }
            return this.GetFixedPercentageDoneForStartedActivity(calculationMode);
        }

        /// <summary>
        /// In percentage-done mode the stored PercentageDone is used as it is, regardless of the
        /// started and finished flags.
        /// </summary>
        private double GetActualPercentageDone(EarnedValueActivityDataViewData activityData, EarnedValueCalculationMode calculationMode) {
            if (calculationMode == EarnedValueCalculationMode.ActivityPercentageDone) {
                return activityData.PercentageDone;
            }
            if (activityData.IsFinished) {
                return 100;
            }
            if (activityData.IsStarted) {
                return this.GetFixedPercentageDoneForStartedActivity(calculationMode);
            }
            return 0;
        }

        /// <summary>
        /// For a started but unfinished activity, FixedPercentageDone_0_100 gives 0, _25_75 gives
        /// 25 and _50_50 gives 50. Any unlisted mode also gives 0.
        /// </summary>
        private double GetFixedPercentageDoneForStartedActivity(EarnedValueCalculationMode calculationMode) {
            // Serves planned value, where under way means the report date lies within the baseline
            // dates, and earned value, where it follows the IsStarted flag.
            switch (calculationMode) {
                case EarnedValueCalculationMode.FixedPercentageDone_0_100: {
                    return 0;
                }
                case EarnedValueCalculationMode.FixedPercentageDone_25_75: {
                    return 25;
                }
                case EarnedValueCalculationMode.FixedPercentageDone_50_50: {
                    return 50;
                }
                default: {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Example: an activity over ten working days, reported on its third working day, gives 3
        /// of 10 workdays, so 30 percent; with no working day in the span the result is 0.
        /// </summary>
        private double GetPlannedPercentageDoneForDateInterval(ProjectCalendarViewData projectCalendar, DateTime startDate, DateTime finishDate, DateTime reportDate) {
            return this.CalculatePercentage(this.GetWorkdaysInInterval(projectCalendar, startDate, reportDate), this.GetWorkdaysInInterval(projectCalendar, startDate, finishDate));
        }

        private long GetWorkdaysInInterval(ProjectCalendarViewData projectCalendar, DateTime startDate, DateTime finishDate) {
            long workdays = 0;
            // Counts both ends inclusively, one day at a time, so each day of the span costs one
            // calendar check.
            for (DateTime current = startDate.Date; current <= finishDate.Date; current = current.AddDays(1)) {
                if (ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(projectCalendar, current)) {
                    workdays++;
                }
            }
            return workdays;
        }
    }
}
