/*
 * Computes earned-value, burnup and per-state requirement figures for activities and projects from
 * stored KeyPerformanceIndicator rows, booked working time and costs, and the requirement tree. It
 * then shapes them into pane, tile, value-stream and tree-map view data. ExecuteCommand maps an
 * operation id to one public method, and most activity paths run through
 * CalculateKeyPerformanceIndicators: it loads the activity's stored indicators, recalculates and
 * saves the one for the report date, then the pane builders add synthetic start and end points,
 * sprint velocity and axis maxima. Recalculation also rewrites stored indicators of the preceding
 * six weeks and copies in indicators of referenced activities, so reading a pane writes through
 * session.SaveOrUpdate. The static HierarchicalRequirementQuery.FinalStateStereotype is set before
 * requirement queries run.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Helper;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class AgileEarnedValueService : IModelService
    {
        /// <summary>
        /// Lower bound for the sprint length, counted in working weekdays by GetNextSprintEndDate;
        /// the private CalculateAgileEarnedValuePane raises any smaller value to it, so an analysis
        /// configured with 0 or 1 yields sprints of 2 working days.
        /// </summary>
        private const long MIN_SPRINT_DURATION = 2;
        /// <summary>
        /// Sprint length used when the caller supplies none: plain activities, the costs pane,
        /// CalculateKeyPerformanceIndicators and the variable-duration operation when no
        /// ResultViewData is passed.
        /// </summary>
        private const long DEFAULT_SPRINT_DURATION = 10;

        /// <summary>
        /// Used only by the two per-state requirement queries, which log the error and then rethrow
        /// it unchanged.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AgileEarnedValueService));

        /// <summary>
        /// Routes a client operation id to one method by exact, case-sensitive string comparison.
        /// The Refresh and Reset operations cast the first input view data to the pane type they
        /// expect, so a view data of another type fails the cast before any calculation starts.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "CalculateAgileEarnedValuePane")
            {
                result = CalculateAgileEarnedValuePane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshAgileEarnedValuePane")
            {
                result = RefreshAgileEarnedValuePane(session, contextEntity, (AgileEarnedValuePaneData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "CalculateEarnedValueTileContent")
            {
                result = CalculateEarnedValueTileContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ResetDataPoints")
            {
                result = ResetDataPoints(session, contextEntity, (AgileEarnedValuePaneData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "RefreshBurnupChartInstance")
            {
                result = RefreshBurnupChartInstance(session, contextEntity, (BurnupChartInstancePaneData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "CalculateBurnupChartPane")
            {
                result = CalculateBurnupChartPane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateBurnupChartPaneDialog")
            {
                result = CalculateBurnupChartPaneDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetRequirementsWorkloadPerState")
            {
                result = GetRequirementsWorkloadPerState(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateKeyPerformanceIndicators")
            {
                result = CalculateKeyPerformanceIndicators(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetRequirementsCountPerState")
            {
                result = GetRequirementsCountPerState(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateAgileEarnedValuePaneByCosts")
            {
                result = CalculateAgileEarnedValuePaneByCosts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateValueStreamItemContent")
            {
                result = CalculateValueStreamItemContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateWorkloadValueStreamItemContent")
            {
                result = CalculateWorkloadValueStreamItemContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateTreeMapChart")
            {
                result = CalculateTreeMapChart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshTreeMapChart")
            {
                result = RefreshTreeMapChart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateAgileEarnedValuePaneWithVariableSprintDuration")
            {
                result = CalculateAgileEarnedValuePaneWithVariableSprintDuration(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Unknown ids raise an exception instead of returning null, so a misspelled
                // operation id surfaces as a server error rather than an empty pane.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Accepts only a plain Activity and runs the whole workload pane calculation for its side
        /// effect: the report-date indicator and the refreshed window of earlier indicators are
        /// saved through SaveOrUpdate. The pane itself is discarded and null is returned to the
        /// caller.
        /// </summary>
        public ViewData CalculateKeyPerformanceIndicators(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            // The default sprint length is passed only to satisfy the signature; velocity is
            // computed and thrown away with the rest of the pane.
            CalculateAgileEarnedValuePane(session, contextEntity, contextActivity, EarnedValueKind.Workload, DEFAULT_SPRINT_DURATION);
            return null;
        }

        /// <summary>
        /// Deletes every stored indicator of the activity and then rebuilds the pane. The context
        /// may be an Activity or an EarnedValueAnalysis wrapper, whose Activity is used. After the
        /// reset, FindKeyPerformanceIndicators finds nothing, so the refreshed chart holds at most
        /// the one newly calculated point plus the synthetic start and end points.
        /// </summary>
        public ViewData ResetDataPoints(RiaSession session, object contextEntity, AgileEarnedValuePaneData inputViewData, IEnumerable<Filter> filter)
        {
            Activity selectedActivity = contextEntity as Activity;

            if (selectedActivity == null)
            {
                var instance = contextEntity as ActivityEntityWrappers.EarnedValueAnalysis;
                if (instance != null)
                {
                    selectedActivity = instance.Activity;
                }
            }

            if (selectedActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }


            // Filters by Activity only, unlike FindKeyPerformanceIndicators, so rows dated outside
            // the activity's start and end are deleted as well.
            var existingDataPoints = session.GetNHibernateSession().CreateCriteria<KeyPerformanceIndicator>().Add(Restrictions.Eq("Activity", selectedActivity)).List<KeyPerformanceIndicator>();

            foreach (var dp in existingDataPoints)
            {
                dp.Remove();
            }

            // Pushes the pending deletions to the database before RefreshAgileEarnedValuePane
            // queries the same table through a new criteria query.
            session.Flush();

            return RefreshAgileEarnedValuePane(session, contextEntity, inputViewData, filter);
        }

        /// <summary>
        /// Recomputes the pane for the same context and copies InstanceId and Name from the input,
        /// so the client can match the result to the pane it already shows. The name built from the
        /// analysis ("EVA - ...") is replaced by the input's name.
        /// </summary>
        public ViewData RefreshAgileEarnedValuePane(RiaSession session, object contextEntity, AgileEarnedValuePaneData inputViewData, IEnumerable<Filter> filter)
        {
            // The calculation does not read inputViewDatas; the one-element array only satisfies
            // the parameter type.
            AgileEarnedValuePaneData result = (AgileEarnedValuePaneData)CalculateAgileEarnedValuePane(session, contextEntity, new[] { inputViewData }.AsEnumerable(), filter);
            result.InstanceId = inputViewData.InstanceId;     
            result.Name = inputViewData.Name;
            return result;
        }

        /// <summary>
        /// Accepts either a plain Activity or an EarnedValueAnalysis wrapper. A wrapper supplies
        /// the activity, sprint duration, value kind and the pane name "EVA - &lt;name&gt;"; a
        /// plain activity gets workload kind, the default sprint and an empty name.
        /// contextEntityObject keeps the wrapper, so the pane's EntityId identifies the analysis
        /// while ActivityId identifies the activity.
        /// </summary>
        public ViewData CalculateAgileEarnedValuePane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            string name = string.Empty;
            long sprintDuration = DEFAULT_SPRINT_DURATION;
            var earnedValueKind = EarnedValueKind.Workload;
            var contextEntityObject = (object)contextActivity;
            if ((contextEntity as ActivityEntityWrappers.EarnedValueAnalysis) is ActivityEntityWrappers.EarnedValueAnalysis evaAnalysis)
            {
                contextEntityObject = evaAnalysis;
                contextActivity = evaAnalysis.Activity;
                name = string.Format("EVA - {0}", evaAnalysis.Name);
                sprintDuration = evaAnalysis.SprintDuration;
                // The wrapper's kind is a different type, converted through int, so its numeric
                // values must line up with the EarnedValueKind enum.
                earnedValueKind = (EarnedValueKind)(int)evaAnalysis.EarnedValueKind;
            }

            // Reached with null when the context is neither an Activity nor an analysis that
            // carries one.
            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var paneData = CalculateAgileEarnedValuePane(session, contextEntityObject, contextActivity, earnedValueKind, sprintDuration);

            paneData.Name = name;
            paneData.EarnedValueKind = (long)earnedValueKind;
            return paneData;
        }

        /// <summary>
        /// Builds the pane in a fixed order. First it saves the indicators and maps them to chart
        /// points. Next it adds start and end points, then computes velocity from those points,
        /// synthetic ones included. After that come the axis maxima, which need the velocity
        /// points, and finally the workload per state, which reuses the requirement tree already
        /// loaded.
        /// </summary>
        private AgileEarnedValuePaneData CalculateAgileEarnedValuePane(RiaSession session, object contextEntity, Activity contextActivity, EarnedValueKind earnedValueKind, long sprintDuration)
        {
            // Clamp applied here so every public entry point, including the variable-duration
            // operation, is covered.
            if (sprintDuration < MIN_SPRINT_DURATION)
            {
                sprintDuration = MIN_SPRINT_DURATION;
            }
            var result = new AgileEarnedValuePaneData()
            {
                EntityId = EntityService.GetEntityId(session, contextEntity),
                ActivityId = EntityService.GetEntityId(session, contextActivity),
                ActivityName = contextActivity.Name,
                CurrencyUnit = contextActivity.Project.CurrencyUnit,
            };

            IEnumerable<HierarchicalRequirementProgressData> topRequirementData = null;
            // topRequirementData stays null when no indicator is recalculated (activity not yet
            // started, or ended with an end-date row already stored); the later steps then query
            // the tree themselves or skip it.
            var evaluationDatapoints = this.CalculateKeyPerformanceIndicators(session, contextActivity, out topRequirementData);

            this.QueryEarnedValueDataPoints(session, result, earnedValueKind, evaluationDatapoints);

            UpdateStartEndDataPoint(session, earnedValueKind, result, contextActivity, topRequirementData);

            // The velocity walk reads AgileEarnedValueDataPoints after UpdateStartEndDataPoint has
            // appended the start and end points, so those take part in lookups and interpolation.
            result.VelocityDataPoints = new ViewDataCollection<AgileEarnedValueVelocityDataPointData>(CalculateVelocity(session, contextActivity.StartDate, contextActivity.EndDate, sprintDuration, result.AgileEarnedValueDataPoints.Items, contextActivity.Project).ToList());

            result.SprintDuration = sprintDuration;

            // Must run after VelocityDataPoints is assigned because MaxValueVelocity is taken from
            // it.
            CalculateMaxValues(result);

            // Passing false means an ended activity with no tree loaded above gets no requirement
            // query here and an empty per-state list.
            result.RequirementWorkloadPerStateDataPoints = new ViewDataCollection<WorkloadPerStateDataPointData>(this.QueryRequirementWorkloadPerStateDataPoints(session, contextActivity, false, topRequirementData));

            return result;
        }

        /// <summary>
        /// Maps each stored indicator to a chart point, copying either the cost family or the
        /// workload family into the same shared fields. In workload mode CostPerformanceIndex
        /// receives WorkloadPerformanceIndex and ActualValue receives ActualWorkload. Story
        /// workloads are copied in both modes, and the input order is kept without sorting.
        /// </summary>
        private void QueryEarnedValueDataPoints(RiaSession session, AgileEarnedValuePaneData result, EarnedValueKind earnedValueKind, List<KeyPerformanceIndicator> activityDataPoints)
        {
            var objs = new List<AgileEarnedValueDataPointData>();

            foreach (KeyPerformanceIndicator activityDataPoint in activityDataPoints)
            {
                var entity = new AgileEarnedValueDataPointData();
                entity.EntityId = EntityService.GetEntityId(session, activityDataPoint);
                entity.Date = activityDataPoint.Date;
                entity.StoriesCompletedWorkload = activityDataPoint.StoriesCompletedWorkload;
                entity.StoriesPlannedWorkload = activityDataPoint.StoriesPlannedWorkload;

                if (earnedValueKind == EarnedValueKind.Costs)
                {
                    entity.PlannedValue = activityDataPoint.PlannedValueCosts;
                    entity.EarnedValue = activityDataPoint.EarnedValueCosts;
                    entity.ScheduledPerformanceIndex = activityDataPoint.ScheduledPerformanceIndexCosts;
                    entity.EstimatedCompletion = activityDataPoint.EstimatedCompletionCosts;
                    entity.EstimateAtComplete = activityDataPoint.EstimateAtCompleteCosts;
                    entity.CostPerformanceIndex = activityDataPoint.CostsPerformanceIndex;
                    entity.ActualValue = activityDataPoint.ActualCosts;
                }
                else
                {
                    entity.PlannedValue = activityDataPoint.PlannedValue;
                    entity.EarnedValue = activityDataPoint.EarnedValue;
                    entity.ScheduledPerformanceIndex = activityDataPoint.ScheduledPerformanceIndex;
                    entity.EstimatedCompletion = activityDataPoint.EstimatedCompletion;
                    entity.EstimateAtComplete = activityDataPoint.EstimateAtComplete;
                    entity.CostPerformanceIndex = activityDataPoint.WorkloadPerformanceIndex;
                    entity.ActualValue = activityDataPoint.ActualWorkload;
                }

                objs.Add(entity);
            }

            result.AgileEarnedValueDataPoints = new ViewDataCollection<AgileEarnedValueDataPointData>(objs);
        }

        /// <summary>
        /// Sets the final-state stereotype used by requirement queries, loads the activity's stored
        /// indicators within its date range, and recalculates the current one. The returned list
        /// holds every stored indicator in range plus the recalculated one. The requirement tree is
        /// handed out so callers avoid a second query.
        /// </summary>
        public List<KeyPerformanceIndicator> CalculateKeyPerformanceIndicators(RiaSession session, Activity contextActivity, out IEnumerable<HierarchicalRequirementProgressData> topRequirementData)
        {
            topRequirementData = null;

            HierarchicalRequirementQuery.FinalStateStereotype = session.GetGlobalStereoTypeByName("FinalState");
            var evaluationDatapoints = FindKeyPerformanceIndicators(session, contextActivity).ToList();
            KeyPerformanceIndicator dataPoint = this.CalculateAgileEarnedValueDataPoint(session, contextActivity, ref topRequirementData, evaluationDatapoints);
            // The inner calculation already appends a newly created indicator to
            // evaluationDatapoints, so the Contains check keeps it from being listed twice.
            if (dataPoint != null && !evaluationDatapoints.Contains(dataPoint))
            {
                evaluationDatapoints.Add(dataPoint);
            }
            return evaluationDatapoints;
        }

        /// <summary>
        /// Chooses the report date. A running activity is evaluated for today, while an ended
        /// activity is evaluated for its end date only when no stored row falls on that day.
        /// Otherwise nothing is recalculated and null is returned. Referenced activities first get
        /// their reference refreshed. Example: activity from 1 to 20 March, today 25 March, a row
        /// dated 20 March exists: null.
        /// </summary>
        private KeyPerformanceIndicator CalculateAgileEarnedValueDataPoint(RiaSession session, Activity contextActivity, ref IEnumerable<HierarchicalRequirementProgressData> topRequirementData, List<KeyPerformanceIndicator> activityDataPoints)
        {
            if (contextActivity.IsReferenced())
            {
                RemoteActivityService remoteActivityService = new RemoteActivityService();
                remoteActivityService.UpdateActivityReference(session, contextActivity, null, null);
            }
            KeyPerformanceIndicator result = null;
            bool hasActivityStarted = this.HasActivityStarted(contextActivity);
            bool hasActivityEnded = this.HasActivityEnded(contextActivity);
            if (hasActivityStarted && !hasActivityEnded)
            {
                result = this.CalculateAgileEarnedValueDataPoint(session, contextActivity, GetReportDate(DateTime.Today), activityDataPoints, out topRequirementData);
            }
            else if (hasActivityEnded && !activityDataPoints.Any((KeyPerformanceIndicator cur) => GetReportDate(cur.Date) == GetReportDate(contextActivity.EndDate)))
            {
                result = this.CalculateAgileEarnedValueDataPoint(session, contextActivity, GetReportDate(contextActivity.EndDate), activityDataPoints, out topRequirementData);
            }
            return result;
        }

        /// <summary>
        /// Walks the activity in sprints of sprintDuration working weekdays, taking each sprint's
        /// completed-story gain and a running average over the sprints finished so far. Each sprint
        /// adds two points with the same velocity, at its start and its end, which draws a step
        /// line. Example: gains of 8 and 4 give velocities 8 then 6.
        /// </summary>
        private IEnumerable<AgileEarnedValueVelocityDataPointData> CalculateVelocity(RiaSession session, DateTime activityStartDate, DateTime activityEndDate, long sprintDuration, IEnumerable<AgileEarnedValueDataPointData> dataPoints, Project parentProject)
        {
            var velocityDataPoints = new List<AgileEarnedValueVelocityDataPointData>();

            var workingDayCalculator = new ProjectWorkingDayCalculator(parentProject, session.GetNHibernateSession());

            // Dates are cut to midnight so equality against data point days and the comparison
            // with DateTime.Today work on whole days.
            activityStartDate = GetReportDate(activityStartDate);
            activityEndDate = GetReportDate(activityEndDate);
            var intervalStart = activityStartDate;
            var intervalEnd = activityStartDate;

            var sprintCount = 1;
            double velocityStorySum = 0;
            do
            {
                intervalStart = intervalEnd;
                intervalEnd = GetNextSprintEndDate(intervalEnd, activityEndDate, sprintDuration, workingDayCalculator);

                // Stops at the first sprint that ends after today, so an unfinished sprint is not
                // plotted; start equal to end happens when the previous sprint was cut off at the
                // activity end.
                if (intervalEnd > DateTime.Today || intervalStart == intervalEnd)
                {
                    break;
                }

                // Sprint gains are summed, so a sprint with no gain still counts in the divisor
                // below and lowers the average.
                velocityStorySum += ToValidDouble(CalculateStoriesRealizedInSprint(sprintDuration, intervalStart, intervalEnd, dataPoints, workingDayCalculator));

                var velocity = velocityStorySum / sprintCount;

                velocityDataPoints.Add(new AgileEarnedValueVelocityDataPointData()
                {
                    Date = intervalStart,
                    Velocity = velocity,
                });

                velocityDataPoints.Add(new AgileEarnedValueVelocityDataPointData()
                {
                    Date = intervalEnd,
                    Velocity = velocity,
                });

                sprintCount++;

                // Moves to the next working weekday so the following sprint starts on a working
                // day; that day is also the one the loop condition compares with the activity end.
                // Example: a sprint ending Friday is followed by one starting Monday.
                intervalEnd = intervalEnd.AddDays(1);
                while (!workingDayCalculator.IsWorkingWeekday(intervalEnd))
                {
                    intervalEnd = intervalEnd.AddDays(1);
                }
            } while (intervalEnd < activityEndDate);

            // Prevents drawing crash, leave ViewData empty
            if (velocityDataPoints.Count == 0)
            {
                // The two points carry only dates (start at midnight, end at the last tick of the
                // end day), so the axis spans the whole activity while velocity keeps its default.
                velocityDataPoints.Add(new AgileEarnedValueVelocityDataPointData()
                {
                    Date = activityStartDate,
                });

                activityEndDate = activityEndDate.AddDays(1).AddTicks(-1);

                velocityDataPoints.Add(new AgileEarnedValueVelocityDataPointData()
                {
                    Date = activityEndDate,
                });
            }

            return velocityDataPoints;
        }

        /// <summary>
        /// Gain of completed-story workload over one sprint, read from an indicator on the exact
        /// day when one exists and otherwise interpolated. Negative differences, such as stories
        /// reopened during the sprint, are reported as 0.
        /// </summary>
        private double CalculateStoriesRealizedInSprint(long sprintDuration, DateTime sprintStartDate, DateTime sprintEndDate, IEnumerable<AgileEarnedValueDataPointData> dataPoints, ProjectWorkingDayCalculator workingDayCalculator)
        {
            // With no points there is nothing to interpolate between, and the interpolation below
            // would dereference a null neighbour.
            if (!dataPoints.Any())
            {
                return 0;
            }

            double storiesCompletedAtSprintStart = 0;
            double storiesCompletedAtSprintEnd = 0;

            // sprintStartDate is already at midnight, so only the point's date part is compared.
            var storiesCompletedAtSprintStartDataPoint = dataPoints.FirstOrDefault(cur => GetReportDate(cur.Date) == sprintStartDate);
            if (storiesCompletedAtSprintStartDataPoint != null)
            {
                storiesCompletedAtSprintStart = storiesCompletedAtSprintStartDataPoint.StoriesCompletedWorkload;
            }
            else
            {
                storiesCompletedAtSprintStart = InterpolateStoriesCompletedOnDate(sprintStartDate, dataPoints, workingDayCalculator);
            }

            var storiesCompletedAtSprintEndDataPoint = dataPoints.FirstOrDefault(cur => GetReportDate(cur.Date) == sprintEndDate);
            if (storiesCompletedAtSprintEndDataPoint != null)
            {
                storiesCompletedAtSprintEnd = storiesCompletedAtSprintEndDataPoint.StoriesCompletedWorkload;
            }
            else
            {
                // Without an exact end-day point the end value is sampled on the next working day,
                // the same day the next sprint takes its start value from, so consecutive sprints
                // join without a gap.
                var nextWorkingDay = sprintEndDate.AddDays(1);
                while (!workingDayCalculator.IsWorkingWeekday(nextWorkingDay))
                {
                    nextWorkingDay = nextWorkingDay.AddDays(1);
                }

                storiesCompletedAtSprintEnd = InterpolateStoriesCompletedOnDate(nextWorkingDay, dataPoints, workingDayCalculator);
            }

            return Math.Max(0, storiesCompletedAtSprintEnd - storiesCompletedAtSprintStart);
        }

        /// <summary>
        /// Linear interpolation of completed-story workload by working days between the
        /// neighbouring points; with only one neighbour its value is returned unchanged. Example:
        /// lower Monday 3rd at 10, upper Friday 7th at 20, five working days inclusive; for
        /// Wednesday 5th the count is 3, minus 1 gives 2/5, so 10 + 10 * 0.4 = 14.
        /// </summary>
        private double InterpolateStoriesCompletedOnDate(DateTime reportDate, IEnumerable<AgileEarnedValueDataPointData> dataPoints, ProjectWorkingDayCalculator workingDayCalculator)
        {
            var lowerDataPoint = AgileEarnedValueDataPointHelper.GetPreviousDataPoint(reportDate, dataPoints);
            var upperDataPoint = AgileEarnedValueDataPointHelper.GetNextDataPoint(reportDate, dataPoints);

            if (lowerDataPoint == null)
            {
                return upperDataPoint.StoriesCompletedWorkload;
            }

            if (upperDataPoint == null)
            {
                return lowerDataPoint.StoriesCompletedWorkload;
            }

            var storiesCompletedWorkloadDelta = upperDataPoint.StoriesCompletedWorkload - lowerDataPoint.StoriesCompletedWorkload;
            double workdaysFromLower2NextDataPoint = GetWorkdaysInInterval(lowerDataPoint.Date, upperDataPoint.Date, workingDayCalculator);
            // The minus 1 makes the lower point's own day yield a factor of 0, so the lower value
            // is returned for that day.
            var interpolationValue = (GetWorkdaysInInterval(lowerDataPoint.Date, reportDate, workingDayCalculator) - 1) / workdaysFromLower2NextDataPoint;
            return lowerDataPoint.StoriesCompletedWorkload + storiesCompletedWorkloadDelta * interpolationValue;
        }

        /// <summary>
        /// Counts the start day as day 1 whether or not it is a working day, then adds days until
        /// sprintDuration working weekdays are reached; the result is clamped to the activity end.
        /// Example: duration 10 from Monday 3rd without holidays ends Friday 14th; duration 2 from
        /// a Friday ends the following Monday.
        /// </summary>
        private DateTime GetNextSprintEndDate(DateTime sprintStartDate, DateTime activityEndDate, long sprintDuration, ProjectWorkingDayCalculator workingDayCalculator)
        {
            DateTime nextSprintEndDate = sprintStartDate;

            int nextCurrentSprintDuration = 1;
            while (nextCurrentSprintDuration < sprintDuration)
            {
                nextSprintEndDate = nextSprintEndDate.AddDays(1);
                if (workingDayCalculator.IsWorkingWeekday(nextSprintEndDate))
                {
                    nextCurrentSprintDuration++;
                }
            }

            if (activityEndDate < nextSprintEndDate)
            {
                return activityEndDate;
            }
            return nextSprintEndDate;
        }

        /// <summary>
        /// Makes sure the earned-value chart has a point on the activity start and one at the end
        /// of the end day. A local reference is replaced by its referenced activity for dates and
        /// totals. A missing start point is seeded from the first listed point or, when there are
        /// none, from planned totals. The end point takes planned totals and the full
        /// requirement-tree story workloads, plus the indices of the latest point.
        /// </summary>
        private void UpdateStartEndDataPoint(RiaSession session, EarnedValueKind earnedValueKind, AgileEarnedValuePaneData paneDate, Activity activity, IEnumerable<HierarchicalRequirementProgressData> topRequirementData)
        {
            var contextActivity = activity;

            if (contextActivity.ActivityKind == ActivityKind.LocalActivityReference)
            {
                contextActivity = contextActivity.ReferencedActivity;
            }

            // When start and end fall on the same day, the existing points are moved to the last
            // tick of that day so the new start point at midnight sorts before them. Example: a
            // point at 3 March 00:00 moves to 3 March 23:59:59.9999999, after which the end check
            // finds two points and adds nothing.
            bool startAndEndOnSameDay = GetReportDate(contextActivity.StartDate) == GetReportDate(contextActivity.EndDate);

            if (!paneDate.AgileEarnedValueDataPoints.Items.Any(cur => GetReportDate(cur.Date) == GetReportDate(contextActivity.StartDate)) || startAndEndOnSameDay)
            {
                if (startAndEndOnSameDay)
                {
                    foreach (var point in paneDate.AgileEarnedValueDataPoints.Items)
                    {
                        DateTime pointDate = GetReportDate(point.Date);
                        pointDate = pointDate.AddDays(1);

                        point.Date = pointDate.AddTicks(-1);
                    }
                }

                var startPoint = new AgileEarnedValueDataPointData()
                {
                    Date = GetReportDate(contextActivity.StartDate)
                };

                // Takes the first item of the list as it stands, so the start point shows the same
                // planned story workload and indices as the first point listed.
                if (paneDate.AgileEarnedValueDataPoints.Items.Any())
                {
                    var firstPoint = paneDate.AgileEarnedValueDataPoints.Items.FirstOrDefault();
                    startPoint.StoriesPlannedWorkload = firstPoint.StoriesPlannedWorkload;
                    startPoint.ScheduledPerformanceIndex = firstPoint.ScheduledPerformanceIndex;
                    startPoint.CostPerformanceIndex = firstPoint.CostPerformanceIndex;
                }
                else
                {
                    startPoint.StoriesPlannedWorkload = startPoint.EstimatedCompletion;

                    if (earnedValueKind == EarnedValueKind.Costs)
                    {
                        startPoint.EstimateAtComplete = this.GetTotalPlannedCosts(contextActivity);
                        startPoint.EstimatedCompletion = this.TicksToManDays(contextActivity, contextActivity.Duration);
                    }
                    else
                    {
                        startPoint.EstimateAtComplete = this.TicksToManDays(contextActivity, this.GetTotalPlannedWorkloadInTicks(contextActivity));
                        startPoint.EstimatedCompletion = this.TicksToManDays(contextActivity, contextActivity.Duration);
                    }
                }

                // A start point for an activity not yet begun gets neutral indices of 1.0,
                // matching what CalculateIndicator stores for dates before the start.
                if (!contextActivity.IsStarted && contextActivity.StartDate.Date > DateTime.Now.Date)
                {
                    startPoint.ScheduledPerformanceIndex = 1.0;
                    startPoint.CostPerformanceIndex = 1.0;
                }

                paneDate.AgileEarnedValueDataPoints.Add(startPoint);
            }

            // Adds an end point when none falls on the end day or when fewer than two points
            // exist, so a line can always be drawn between two dates.
            if (!paneDate.AgileEarnedValueDataPoints.Items.Any((AgileEarnedValueDataPointData cur) => GetReportDate(cur.Date) == GetReportDate(contextActivity.EndDate)) || paneDate.AgileEarnedValueDataPoints.Items.Count < 2)
            {
                DateTime reportDate = GetReportDate(DateTime.Now.Date);
                if (HasActivityEnded(contextActivity))
                {
                    reportDate = GetReportDate(contextActivity.EndDate);
                }

                var kpiExchangeViewData = new KeyPerformanceIndicatorExchangeViewData() { Date = reportDate };

                // Loads the requirement tree only when the indicator calculation did not already
                // provide it; the child activities are loaded into the session first.
                if (topRequirementData == null)
                {
                    FetchChildActivities(session, contextActivity);

                    topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextActivity);
                }

                // Last() cannot fail here: either a point on the start date already existed or the
                // start point was just added above.
                var latestDataPoint = paneDate.AgileEarnedValueDataPoints.Items.OrderBy(cur => cur.Date).Last();
                var workload = this.TicksToManDays(contextActivity, this.GetTotalPlannedWorkloadInTicks(contextActivity));
                var costs = this.GetTotalPlannedCosts(contextActivity);

                var endPoint = new AgileEarnedValueDataPointData();
                DateTime endDate = GetReportDate(contextActivity.EndDate);
                endDate = endDate.AddDays(1);
                endPoint.Date = endDate.AddTicks(-1);
                // kpiExchangeViewData is a new instance with only Date set, so the story totals
                // come from the requirement tree counted with non-agile requirements included.
                endPoint.StoriesPlannedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesPlanned(topRequirementData, true)) + kpiExchangeViewData.StoriesPlannedWorkload;
                endPoint.StoriesCompletedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesCompleted(topRequirementData, true)) + kpiExchangeViewData.StoriesCompletedWorkload;
                endPoint.ScheduledPerformanceIndex = latestDataPoint.ScheduledPerformanceIndex;
                endPoint.CostPerformanceIndex = latestDataPoint.CostPerformanceIndex;

                // The end point's planned value and estimate at complete both equal the activity's
                // total plan in the selected unit, so the planned line ends at the full budget.
                if (earnedValueKind == EarnedValueKind.Costs)
                {
                    endPoint.PlannedValue = costs;
                    endPoint.EstimateAtComplete = costs;
                }
                else
                {
                    endPoint.PlannedValue = workload;
                    endPoint.EstimateAtComplete = workload;
                }

                paneDate.AgileEarnedValueDataPoints.Add(endPoint);
            }
        }
        /// <summary>
        /// Burnup counterpart of the method above, following the same start-day, same-day and
        /// end-day rules. It only fills story workloads: the start point copies the planned story
        /// workload of the first listed point, and the end point takes planned and completed story
        /// workload from the requirement tree.
        /// </summary>
        private void UpdateStartEndDataPoint(RiaSession session, BurnupChartInstancePaneData paneDate, Activity activity, IEnumerable<HierarchicalRequirementProgressData> topRequirementData)
        {
            var contextActivity = activity;

            if (contextActivity.ActivityKind == ActivityKind.LocalActivityReference)
            {
                contextActivity = contextActivity.ReferencedActivity;
            }

            bool startAndEndOnSameDay = GetReportDate(contextActivity.StartDate) == GetReportDate(contextActivity.EndDate);

            if (!paneDate.DataPoints.Items.Any(cur => GetReportDate(cur.Date) == GetReportDate(contextActivity.StartDate)) || startAndEndOnSameDay)
            {
                if (startAndEndOnSameDay)
                {
                    foreach (var point in paneDate.DataPoints.Items)
                    {
                        DateTime pointDate = GetReportDate(point.Date);
                        pointDate = pointDate.AddDays(1);

                        point.Date = pointDate.AddTicks(-1);
                    }
                }

                var startPoint = new BurnupChartInstanceDataPointViewData()
                {
                    Date = GetReportDate(contextActivity.StartDate)
                };

                if (paneDate.DataPoints.Items.Any())
                {
                    var firstPoint = paneDate.DataPoints.Items.FirstOrDefault();
                    startPoint.StoriesPlannedWorkload = firstPoint.StoriesPlannedWorkload;
                }
                
                paneDate.DataPoints.Add(startPoint);
            }

            if (!paneDate.DataPoints.Items.Any((BurnupChartInstanceDataPointViewData cur) => GetReportDate(cur.Date) == GetReportDate(contextActivity.EndDate)) || paneDate.DataPoints.Items.Count < 2)
            {
                DateTime reportDate = GetReportDate(DateTime.Now.Date);
                if (HasActivityEnded(contextActivity))
                {
                    reportDate = GetReportDate(contextActivity.EndDate);
                }

                var kpiExchangeViewData = new KeyPerformanceIndicatorExchangeViewData() { Date = reportDate };

                if (topRequirementData == null)
                {
                    FetchChildActivities(session, contextActivity);

                    topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextActivity);
                }
                
                var endPoint = new BurnupChartInstanceDataPointViewData();
                DateTime endDate = GetReportDate(contextActivity.EndDate);
                endDate = endDate.AddDays(1);
                endPoint.Date = endDate.AddTicks(-1);
                endPoint.StoriesPlannedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesPlanned(topRequirementData, true)) + kpiExchangeViewData.StoriesPlannedWorkload;
                endPoint.StoriesCompletedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesCompleted(topRequirementData, true)) + kpiExchangeViewData.StoriesCompletedWorkload;

                paneDate.DataPoints.Add(endPoint);
            }
        }

        /// <summary>
        /// Public entry that computes and saves the indicator for a given report date, discarding
        /// the requirement tree.
        /// </summary>
        public KeyPerformanceIndicator CalculateAgileEarnedValueDataPoint(RiaSession session, Activity contextActivity, DateTime reportDate, List<KeyPerformanceIndicator> existingDataPoints)
        {
            IEnumerable<HierarchicalRequirementProgressData> _;
            return this.CalculateAgileEarnedValueDataPoint(session, contextActivity, reportDate, existingDataPoints, out _);
        }

        /// <summary>
        /// Sums the daily values whose keys lie in fromDate..toDate, both ends included, relying on
        /// the ascending key order of SortedDictionary to stop at the first key past toDate. A null
        /// dictionary yields 0. Example: keys 1, 2 and 5 March with values 3, 4 and 6, range 2 to 4
        /// March: 4.
        /// </summary>
        private double CumulateValuesFromDateToDate(DateTime fromDate, DateTime toDate, SortedDictionary<DateTime, double> valuesByDate)
        {
            double sumOfValues = 0;
            if (valuesByDate != null)
            {
                foreach (KeyValuePair<DateTime, double> keyValuePair in valuesByDate)
                {
                    if (keyValuePair.Key >= fromDate)
                    {
                        if (keyValuePair.Key > toDate)
                        {
                            break;
                        }
                        else
                        {
                            sumOfValues += keyValuePair.Value;
                        }
                    }
                }
            }

            return sumOfValues;
        }

        /// <summary>
        /// Selects stored indicators in the 42 days before the report date, with the report date
        /// itself only when includeReportDate is true, keyed by their full timestamp; a second row
        /// with the same timestamp is dropped. fromDate is the earliest selected day, or the report
        /// date when none is found. Example: report date 15 April gives a window from 4 March.
        /// </summary>
        private SortedDictionary<DateTime, KeyPerformanceIndicator> GetIndicatorsToUpdate(DateTime reportDate, IEnumerable<KeyPerformanceIndicator> existingDataPoints, bool includeReportDate, out DateTime fromDate, out DateTime minIntervallDate)
        {
            DateTime fromReportDate = reportDate.Subtract(new TimeSpan(42, 0, 0, 0));
            minIntervallDate = fromReportDate;
            SortedDictionary<DateTime, KeyPerformanceIndicator> result = new SortedDictionary<DateTime, KeyPerformanceIndicator>();
            foreach (KeyPerformanceIndicator keyPerformanceIndicator in existingDataPoints.Where((KeyPerformanceIndicator i) => (GetReportDate(i.Date) >= fromReportDate) && (includeReportDate ? (GetReportDate(i.Date) <= reportDate) : (GetReportDate(i.Date) < reportDate))))
            {
                if (!result.ContainsKey(keyPerformanceIndicator.Date))
                {
                    result.Add(keyPerformanceIndicator.Date, keyPerformanceIndicator);
                }
            }
            if (result.Count != 0)
            {
                fromDate = GetReportDate(result.Keys.First());
            }
            else
            {
                fromDate = reportDate;
            }
            return result;
        }

        /// <summary>
        /// Rewrites the stored indicators of the window before the report date whose actual
        /// workload or costs no longer match the bookings. The running total starts with everything
        /// booked before the window and adds each booking day once, then recomputes the indices of
        /// changed rows and saves them. The final running totals and the day after the last
        /// indicator are returned so the caller can add the rest up to the report date.
        /// </summary>
        private void UpdateActualWorkloadAndCostsBeforeReportDate(RiaSession session, ProjectWorkingDayCalculator workingDayCalculator, Activity contextActivity, DateTime reportDate, IEnumerable<KeyPerformanceIndicator> existingDataPoints, out DateTime lastIndicatorDate, out double lastIndicatorActualWorkload, out double lastIndicatorActualCosts, out SortedDictionary<DateTime, double> actualWorkingTimes, out SortedDictionary<DateTime, double> actualCosts)
        {
            DateTime minIntervallDate, fromDate;
            
            var indicatorsToUpdate = GetIndicatorsToUpdate(reportDate, existingDataPoints, false, out fromDate, out minIntervallDate);
            Activity parentActivity = contextActivity;
            if (parentActivity.ActivityKind == ActivityKind.LocalActivityReference)
            {
                parentActivity = parentActivity.ReferencedActivity;
            }
            // Bookings are read for the referenced activity when the context is a local reference,
            // and include all descendants through the hierarchical id.
            GetActualWorkTimeAndCostsBeforeDate(session, parentActivity, fromDate, out lastIndicatorActualWorkload, out lastIndicatorActualCosts);
            this.GetActualWorkTimeAndCostsByDate(session, parentActivity, fromDate, reportDate, out actualWorkingTimes, out actualCosts);

            lastIndicatorDate = fromDate;
            foreach (var kpi in indicatorsToUpdate.Values)
            {
                DateTime kpiDate = GetReportDate(kpi.Date);
                // Example: 600 minutes booked before 1 March, 60 on 1 March and 120 on 3 March,
                // indicators on 2 and 4 March: 660 for 2 March, then counting resumes on 3 March
                // and 4 March gets 780.
                double thisIndicatorActualWorkload = lastIndicatorActualWorkload + CumulateValuesFromDateToDate(lastIndicatorDate, kpi.Date, actualWorkingTimes);
                double thisIndicatorActualCosts = lastIndicatorActualCosts + CumulateValuesFromDateToDate(lastIndicatorDate, kpi.Date, actualCosts);
                
                // Booked time is treated as minutes and converted to man-days before comparing
                // with the stored value; costs are compared unconverted.
                double mdaysThisIndicatorActualWorkload = ToValidDouble(this.MinutesToManDays(parentActivity, thisIndicatorActualWorkload));
                if (((mdaysThisIndicatorActualWorkload >= 0.0) && (mdaysThisIndicatorActualWorkload != kpi.ActualWorkload)) || ((thisIndicatorActualCosts >= 0.0) && (thisIndicatorActualCosts != kpi.ActualCosts)))
                {
                    var kpiExchangeViewData = GetKpiExchangeViewDataFrom(kpi);
                    kpiExchangeViewData.ActualWorkload = mdaysThisIndicatorActualWorkload;
                    kpiExchangeViewData.ActualCosts = thisIndicatorActualCosts;

                    // The recalculated row keeps its stored earned and planned values, since
                    // GetKpiExchangeViewDataFrom copies them; only the actuals change, and the
                    // indices are evaluated for the row's own day.
                    this.CalculateIndicator(session, workingDayCalculator, parentActivity, kpiExchangeViewData, kpiDate);

                    UpdateKeyPerformanceIndicator(session, kpi.Date, kpi, kpiExchangeViewData);
                }
                // Starting the next range one day after the indicator keeps a booking day from
                // being counted in two consecutive indicators.
                lastIndicatorDate = kpi.Date.AddDays(1);
                lastIndicatorActualWorkload = thisIndicatorActualWorkload;
                lastIndicatorActualCosts = thisIndicatorActualCosts;
            }
        }

        /// <summary>
        /// Computes and saves the indicator for one report date. A remote reference only copies the
        /// remote project's indicators. Otherwise the earlier window is refreshed first, then
        /// totals, earned and planned value from classic leaves or from agile requirements,
        /// actuals, story workloads and referenced leaves feed the exchange data. The stored row
        /// for the report date is then updated or created.
        /// </summary>
        private KeyPerformanceIndicator CalculateAgileEarnedValueDataPoint(RiaSession session, Activity contextActivity, DateTime reportDate, List<KeyPerformanceIndicator> existingDataPoints, out IEnumerable<HierarchicalRequirementProgressData> topRequirementData)
        {
            topRequirementData = null;

            if (contextActivity.ActivityKind == ActivityKind.RemoteActivityReference)
            {
                // Get the values from this activity in the remote project
                return this.GetKeyPerformanceIndicatorExternally(session, reportDate, null, contextActivity, existingDataPoints);
            }
            
            // Update the stored indicators to be sure they're up to date
            var workingDayCalculator = new ProjectWorkingDayCalculator(contextActivity.Project, session.GetNHibernateSession());

            DateTime lastIndicatorDate;
            double lastIndicatorActualWorkload, lastIndicatorActualCosts;
            SortedDictionary<DateTime, double> actualWorkingTimes, actualCosts;
            this.UpdateActualWorkloadAndCostsBeforeReportDate(session, workingDayCalculator, contextActivity, reportDate, existingDataPoints, out lastIndicatorDate, out lastIndicatorActualWorkload, out lastIndicatorActualCosts, out actualWorkingTimes, out actualCosts);
            // Locally get values summarized from activity including referenced ones in other project from this project
            if (contextActivity.ActivityKind == ActivityKind.LocalActivityReference)
            {
                contextActivity = contextActivity.ReferencedActivity;
            }
            FetchChildActivities(session, contextActivity);
            topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextActivity);

            // Initialize custom exchange view data with values from local project values
            var kpiExchangeViewData = new KeyPerformanceIndicatorExchangeViewData()
            {
                Date = reportDate
            };
            
            // Totals come from the resolved activity, so a local reference is measured against the
            // referenced activity's plan.
            double totalPlannedWorkload = this.TicksToManDays(contextActivity, this.GetTotalPlannedWorkloadInTicks(contextActivity));
            double totalPlannedCosts = this.GetTotalPlannedCosts(contextActivity);
            double activityDurationInManDays = this.TicksToManDays(contextActivity, contextActivity.Duration);

            bool contextActivityCalculated = false;
            bool allChildrenAreClassic = false;

            double earnedValue;
            double plannedValue;
            double earnedValueCosts;
            double plannedValueCosts;

            CalculateEarnedPlannedValueOfClassicActivities(workingDayCalculator, contextActivity, reportDate, out earnedValue, out plannedValue, out earnedValueCosts, out plannedValueCosts, out contextActivityCalculated, out allChildrenAreClassic);
            
            // Summed classic planned value is used when the activity itself is a classic leaf or
            // every leaf is classic; any agile leaf switches to a linear spread of the total over
            // working days.
            if (contextActivityCalculated || allChildrenAreClassic)
            { 
                kpiExchangeViewData.PlannedValue = plannedValue;
                kpiExchangeViewData.PlannedValueCosts = plannedValueCosts;
            }
            else
            { 
                // Planned values are calculated by date progress. Only the time dimension is linear calculated
                // and based on the total planned workload resp. total planned costs.
                kpiExchangeViewData.PlannedValue = CalculatePlannedValueByDateProgress(session, contextActivity, totalPlannedWorkload, activityDurationInManDays);
                kpiExchangeViewData.PlannedValueCosts = CalculatePlannedValueByDateProgress(session, contextActivity, totalPlannedCosts, activityDurationInManDays);
            }
            // Actual workload equals the running total after the refreshed window plus bookings
            // from the day after the last stored indicator up to the report date.
            kpiExchangeViewData.ActualWorkload = this.MinutesToManDays(contextActivity, lastIndicatorActualWorkload + CumulateValuesFromDateToDate(lastIndicatorDate, kpiExchangeViewData.Date, actualWorkingTimes));
            kpiExchangeViewData.ActualCosts = lastIndicatorActualCosts + CumulateValuesFromDateToDate(lastIndicatorDate, kpiExchangeViewData.Date, actualCosts);
            kpiExchangeViewData.StoriesPlannedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesPlanned(topRequirementData, true));
            kpiExchangeViewData.StoriesCompletedWorkload = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesCompleted(topRequirementData, true));

            if (contextActivityCalculated)
            { 
                kpiExchangeViewData.EarnedValue = earnedValue;
                kpiExchangeViewData.EarnedValueCosts = earnedValueCosts;
            }
            else
            { 
                // Counts only realized requirements whose IsParentActivityAgileRecursive is set,
                // since includeNonAgileRequirements is false; this is added to the classic earned
                // value.
                double earnedValueInClassicActivities = this.TicksToManDays(contextActivity, CalculateWorkloadStoriesCompleted(topRequirementData, false));
                kpiExchangeViewData.EarnedValue = earnedValue + earnedValueInClassicActivities;

                // the minimal sum is equal to earned value of classical values (costs)
                kpiExchangeViewData.EarnedValueCosts = earnedValueCosts;

                // Earned costs from requirements are the same share of planned costs as their
                // workload is of planned workload, capped at 100 percent. Example: 20 of 50
                // planned days completed and 10000 planned costs add 4000. A zero planned workload
                // adds nothing instead of dividing by zero.
                if (totalPlannedWorkload > 0)
                {
                    // only the share of earned value of classical calculated activities could be added
                    double totalWorkHoursPercentageDone = (earnedValueInClassicActivities / totalPlannedWorkload) * 100;
                    if (totalWorkHoursPercentageDone > 100)
                    {
                        totalWorkHoursPercentageDone = 100;
                    }
                    kpiExchangeViewData.EarnedValueCosts += (totalPlannedCosts * totalWorkHoursPercentageDone) / 100;
                }
            }

            // Referenced leaves add their actual workload, earned value and story workloads before
            // the indices are computed, so the ratios include them.
            this.CalculateEarnedValueForReferencedLeafActivitiesFromOtherProjects(session, contextActivity, reportDate, kpiExchangeViewData);

            // Indices and estimates are evaluated against today's date, also when the report date
            // is the activity end date.
            this.CalculateIndicator(session, workingDayCalculator, contextActivity, kpiExchangeViewData, DateTime.Now.Date);

            var kpiTodaysDataPoint = existingDataPoints.FirstOrDefault((KeyPerformanceIndicator cur) => GetReportDate(cur.Date) == reportDate);
            if (kpiTodaysDataPoint == null)
            {
                // contextActivity is the referenced activity here when the input was a local
                // reference, so a new row is tied to that activity; the row is added to the
                // caller's list so later lookups find it.
                kpiTodaysDataPoint = new KeyPerformanceIndicator() { Activity = contextActivity };
                existingDataPoints.Add(kpiTodaysDataPoint);
            }

            return this.UpdateKeyPerformanceIndicator(session, reportDate, kpiTodaysDataPoint, kpiExchangeViewData);
        }
        /// <summary>
        /// Fills the performance indices and estimates: index = earned value over planned value or
        /// over actuals, in workload and in costs, with NaN and Infinity stored as 0. Before the
        /// start every index is 1.0. Estimates divide the plan by an index, or add actuals and
        /// elapsed days when nothing is earned yet. Example: planned 40 days, earned 10, actual 20:
        /// index 0.5, estimate 80.
        /// </summary>
        private void CalculateIndicator(RiaSession session, ProjectWorkingDayCalculator projectWorkingDayCalculator, Activity contextActivity, KeyPerformanceIndicatorExchangeViewData kpiExchangeViewData, DateTime calcForDate)
        {
            if (contextActivity.StartDate.Date > calcForDate)
            {
                kpiExchangeViewData.ScheduledPerformanceIndex = 1.0;
                kpiExchangeViewData.WorkloadPerformanceIndex = 1.0;
                kpiExchangeViewData.ScheduledPerformanceIndexCosts = 1.0;
                kpiExchangeViewData.CostsPerformanceIndex = 1.0;
            }
            else
            { 
                // Project is already / still running
                kpiExchangeViewData.ScheduledPerformanceIndex = ToValidDouble(kpiExchangeViewData.EarnedValue / kpiExchangeViewData.PlannedValue);
                kpiExchangeViewData.WorkloadPerformanceIndex = ToValidDouble(kpiExchangeViewData.EarnedValue / kpiExchangeViewData.ActualWorkload);
                kpiExchangeViewData.ScheduledPerformanceIndexCosts = ToValidDouble(kpiExchangeViewData.EarnedValueCosts / kpiExchangeViewData.PlannedValueCosts);
                kpiExchangeViewData.CostsPerformanceIndex = ToValidDouble(kpiExchangeViewData.EarnedValueCosts / kpiExchangeViewData.ActualCosts); 
            }

            double totalPlannedWorkload = this.TicksToManDays(contextActivity, this.GetTotalPlannedWorkloadInTicks(contextActivity));
            double totalPlannedCosts = this.GetTotalPlannedCosts(contextActivity);
            double activityDurationInManDays = this.TicksToManDays(contextActivity, contextActivity.Duration);
           
            // The fallback estimate applies when the activity is past its start date but not
            // marked started, or has earned nothing; dividing by a zero index would otherwise give
            // 0 through ToValidDouble.
            if ((!contextActivity.IsStarted && contextActivity.StartDate.Date <= calcForDate) || (Math.Abs(kpiExchangeViewData.EarnedValue) <= 0.0))
            {
                kpiExchangeViewData.EstimateAtComplete = totalPlannedWorkload + kpiExchangeViewData.ActualWorkload;
                // Elapsed duration from the start to the calculation date comes from
                // ProjectDurationScheduler, with 1 added to it.
                double projectCurrentDuration = ProjectDurationScheduler.CalculateDurationInDays(contextActivity.Project, projectWorkingDayCalculator, contextActivity.StartDate.Date, calcForDate) + 1;
                kpiExchangeViewData.EstimatedCompletion = activityDurationInManDays + projectCurrentDuration;
            }
            else
            {
                kpiExchangeViewData.EstimateAtComplete = ToValidDouble(totalPlannedWorkload / kpiExchangeViewData.WorkloadPerformanceIndex);
                // Example: duration 20 man-days, earned 10, planned 8: index 1.25, so estimated
                // completion 16.
                kpiExchangeViewData.EstimatedCompletion = ToValidDouble(activityDurationInManDays / kpiExchangeViewData.ScheduledPerformanceIndex);
            }
            
            if ((!contextActivity.IsStarted && contextActivity.StartDate.Date <= calcForDate) || (Math.Abs(kpiExchangeViewData.EarnedValueCosts) <= 0.0))
            {
                kpiExchangeViewData.EstimateAtCompleteCosts = totalPlannedCosts + kpiExchangeViewData.ActualCosts;
                double projectCurrentDuration = ProjectDurationScheduler.CalculateDurationInDays(contextActivity.Project, projectWorkingDayCalculator, contextActivity.StartDate.Date, calcForDate) + 1;
                kpiExchangeViewData.EstimatedCompletionCosts = activityDurationInManDays + projectCurrentDuration;
            }
            else
            {
                kpiExchangeViewData.EstimateAtCompleteCosts = ToValidDouble(totalPlannedCosts / kpiExchangeViewData.CostsPerformanceIndex);
                kpiExchangeViewData.EstimatedCompletionCosts = ToValidDouble(activityDurationInManDays / kpiExchangeViewData.ScheduledPerformanceIndexCosts); 
            }
        }

        /// <summary>
        /// For every non-milestone referenced leaf below the activity, loads its stored indicators
        /// and merges the referenced values into currentKPI. A local reference is merged from the
        /// other activity in the same database, and a remote reference that has a uuid is merged
        /// from the remote project.
        /// </summary>
        private void CalculateEarnedValueForReferencedLeafActivitiesFromOtherProjects(RiaSession session, Activity contextActivity, DateTime reportDate, KeyPerformanceIndicatorExchangeViewData currentKPI)
        {
            foreach (var referencedActivity in this.GetLeafActivities(contextActivity).Where(cur => cur.IsReferenced() && !cur.IsMilestone()).ToList())
            {
                var evaluationDatapoints = FindKeyPerformanceIndicators(session, referencedActivity).ToList();
                if (referencedActivity.ActivityKind == ActivityKind.LocalActivityReference)
                {
                    this.GetKeyPerformanceIndicatorLocally(session, reportDate, currentKPI, referencedActivity, evaluationDatapoints);
                }

                if (referencedActivity.RemoteActivityUuid != null && referencedActivity.ActivityKind == ActivityKind.RemoteActivityReference)
                {
                    this.GetKeyPerformanceIndicatorExternally(session, reportDate, currentKPI, referencedActivity, evaluationDatapoints);
                }
            }
        }

        /// <summary>
        /// Recursively recalculates the referenced activity's own indicators, which also saves
        /// them. It then copies them as rows of the reference activity and adds the report-date
        /// values to the caller's indicator. A missing target raises an exception whose message key
        /// carries the reference name.
        /// </summary>
        private void GetKeyPerformanceIndicatorLocally(RiaSession session, DateTime reportDate, KeyPerformanceIndicatorExchangeViewData currentKPI, Activity referencedActivity, List<KeyPerformanceIndicator> existingDataPoints)
        {
            if (referencedActivity.ReferencedActivity == null)
            {
                throw new NullReferenceException($"_MESSAGE_|AgileEarnedValueService_Exceptions_ReferencedActivityIsNull|{referencedActivity.Name}");
            }
            IEnumerable<HierarchicalRequirementProgressData> remoteTopRequirementData;
            List<KeyPerformanceIndicator> kpiDPs = this.CalculateKeyPerformanceIndicators(session, referencedActivity.ReferencedActivity, out remoteTopRequirementData);
            if (kpiDPs == null)
            {
                return;
            }
            UpdateOrCreateDataPointsAndUpdateCallerKpi(session, reportDate, currentKPI, referencedActivity, existingDataPoints, GetKpiExchangeViewDataFrom(kpiDPs));
        }

        /// <summary>
        /// Fetches the referenced activity's indicators from the remote project and copies them.
        /// When called for a remote-reference context with no caller indicator, the copied row on
        /// the report date becomes that activity's own data point.
        /// </summary>
        private KeyPerformanceIndicator GetKeyPerformanceIndicatorExternally(RiaSession session, DateTime reportDate, KeyPerformanceIndicatorExchangeViewData currentKPI, Activity referencedActivity, List<KeyPerformanceIndicator> existingDataPoints)
        {
            ViewDataCollection<KeyPerformanceIndicatorExchangeViewData> remoteKeyPerformanceIndicators = this.GetExternalKeyPerformanceIndicators(session, referencedActivity);
            if (remoteKeyPerformanceIndicators == null)
            {
                return null;
            }
            return UpdateOrCreateDataPointsAndUpdateCallerKpi(session, reportDate, currentKPI, referencedActivity, existingDataPoints, remoteKeyPerformanceIndicators);
        }

        /// <summary>
        /// With a list of existing rows, copies each source indicator from the 42-day window onward
        /// into the matching local row, or into a new row added to the list. Rows are matched by
        /// exact timestamp and saved against the reference activity. The report-date row is
        /// remembered. Without a list it only looks up the report-date source. Only actual
        /// workload, earned value and story workloads are added to the caller; costs are not.
        /// </summary>
        private KeyPerformanceIndicator UpdateOrCreateDataPointsAndUpdateCallerKpi(RiaSession session, DateTime reportDate, KeyPerformanceIndicatorExchangeViewData callerKPI, Activity referencedActivity, IList<KeyPerformanceIndicator> existingDataPoints, ViewDataCollection<KeyPerformanceIndicatorExchangeViewData> externalKeyPerformanceIndicatorsToCopy)
        {
            if (externalKeyPerformanceIndicatorsToCopy == null)
            {
                return null;
            }

            KeyPerformanceIndicator result = null;
            KeyPerformanceIndicatorExchangeViewData reportKpi = null;

            // Calculate Referenced Activity curves in detail if Host Activity is drawn in detail
            if (existingDataPoints != null)
            {
                DateTime fromReportDate;
                DateTime minIntervallDate;
                var existingDateDataPointsDictionary = GetIndicatorsToUpdate(reportDate, existingDataPoints, true, out fromReportDate, out minIntervallDate);

                foreach (KeyPerformanceIndicatorExchangeViewData currentReferenceKPI in externalKeyPerformanceIndicatorsToCopy.Items.OrderBy(u => GetReportDate(u.Date)))
                {
                    // Source indicators older than the window start are skipped, so only the last
                    // six weeks of history are copied.
                    if (currentReferenceKPI.Date < minIntervallDate)
                    {
                        continue;
                    }

                    KeyPerformanceIndicator kpi;
                    if (!existingDateDataPointsDictionary.TryGetValue(currentReferenceKPI.Date, out kpi))
                    {
                        kpi = new KeyPerformanceIndicator();
                        if (!existingDataPoints.Contains(kpi))
                        {
                            existingDataPoints.Add(kpi);
                        }
                    }

                    // The report date is compared with the full timestamp here, while the branch
                    // without a list compares date parts.
                    if (currentReferenceKPI.Date == reportDate)
                    {
                        result = kpi;
                        reportKpi = currentReferenceKPI;
                    }
                    this.UpdateKeyPerformanceIndicator(session, referencedActivity, currentReferenceKPI, currentReferenceKPI.Date, kpi);
                }
            }
            else
            {
                reportKpi = externalKeyPerformanceIndicatorsToCopy.Items.FirstOrDefault((KeyPerformanceIndicatorExchangeViewData cur) => GetReportDate(cur.Date) == reportDate);
            }

            if (callerKPI != null && reportKpi != null)
            {
                // in case of composite: Add referenced leaf activity values to composite activity values
                callerKPI.ActualWorkload += reportKpi.ActualWorkload;
                callerKPI.EarnedValue += reportKpi.EarnedValue;
                callerKPI.StoriesPlannedWorkload += reportKpi.StoriesPlannedWorkload;
                callerKPI.StoriesCompletedWorkload += reportKpi.StoriesCompletedWorkload;
            }

            return result;
        }

        /// <summary>
        /// Converts each stored indicator to exchange data in list order, keeping every stored
        /// field.
        /// </summary>
        private ViewDataCollection<KeyPerformanceIndicatorExchangeViewData> GetKpiExchangeViewDataFrom(List<KeyPerformanceIndicator> keyPerformanceIndicators)
        {
            var result = new ViewDataCollection<KeyPerformanceIndicatorExchangeViewData>();

            foreach (KeyPerformanceIndicator entity in keyPerformanceIndicators)
            {
                result.Add(GetKpiExchangeViewDataFrom(entity));
            }

            return result;
        }

        private KeyPerformanceIndicatorExchangeViewData GetKpiExchangeViewDataFrom(KeyPerformanceIndicator keyPerformanceIndicator)
        {
            return new KeyPerformanceIndicatorExchangeViewData()
            {
                Date = keyPerformanceIndicator.Date,
                ActualWorkload = keyPerformanceIndicator.ActualWorkload,
                EarnedValue = keyPerformanceIndicator.EarnedValue,
                PlannedValue = keyPerformanceIndicator.PlannedValue,
                StoriesCompletedWorkload = keyPerformanceIndicator.StoriesCompletedWorkload,
                StoriesPlannedWorkload = keyPerformanceIndicator.StoriesPlannedWorkload,
                EstimateAtComplete = keyPerformanceIndicator.EstimateAtComplete,
                EstimatedCompletion = keyPerformanceIndicator.EstimatedCompletion,
                WorkloadPerformanceIndex = keyPerformanceIndicator.WorkloadPerformanceIndex,
                ScheduledPerformanceIndex = keyPerformanceIndicator.ScheduledPerformanceIndex,
                PlannedValueCosts = keyPerformanceIndicator.PlannedValueCosts,
                EarnedValueCosts = keyPerformanceIndicator.EarnedValueCosts,
                ScheduledPerformanceIndexCosts = keyPerformanceIndicator.ScheduledPerformanceIndexCosts,
                EstimatedCompletionCosts = keyPerformanceIndicator.EstimatedCompletionCosts,
                EstimateAtCompleteCosts = keyPerformanceIndicator.EstimateAtCompleteCosts,
                ActualCosts = keyPerformanceIndicator.ActualCosts,
                CostsPerformanceIndex = keyPerformanceIndicator.CostsPerformanceIndex
            };
        }

        /// <summary>
        /// Retrieves the remote indicators through RemoteHelper. Any failure is rethrown as an
        /// exception whose message key carries the reference name, the remote project name and the
        /// original message in parentheses, together with the original's inner exception.
        /// </summary>
        private ViewDataCollection<KeyPerformanceIndicatorExchangeViewData> GetExternalKeyPerformanceIndicators(RiaSession session, Activity referencedActivity)
        {
            var activityEarnedValueExchangeViewData = new ActivityReferenceEarnedValueExchangeViewData();
            try
            {
                activityEarnedValueExchangeViewData = RemoteHelper.GetKeyPerformanceIndicators(session, referencedActivity);
            }
            catch (Exception ex)
            {
                throw new Exception($"_MESSAGE_|AgileEarnedValueService_Exceptions_ReferencedActivityIsNull_Remote|{referencedActivity.Name}|{referencedActivity.RemoteProject.Name}|{$" ({ex.Message})"}", ex.InnerException);
            }

            // A null answer from the remote side yields null, and callers then skip the merge.
            if (activityEarnedValueExchangeViewData == null)
            {
                return null;
            }
            return activityEarnedValueExchangeViewData.KeyPerformanceIndicators;
        }

        /// <summary>
        /// Sums earned and planned value over the classic leaves, or over the activity itself when
        /// it has no children and is classic. Only entries of kind Activity are summed, so
        /// references are left to the referenced-leaf merge. Workload is summed in ticks and
        /// converted once with the context activity's project settings. Example: a leaf of 10 days
        /// at 40 percent done and 60 percent planned adds 4 earned and 6 planned days.
        /// </summary>
        private void CalculateEarnedPlannedValueOfClassicActivities(ProjectWorkingDayCalculator workingDayCalculator, Activity activity, DateTime reportDate,
            out double earnedValueInManDays, out double plannedValueInManDays, out double earnedValueCosts, out double plannedValueCosts, out bool contextActivityCalculated, out bool allChildrenAreClassic)
        {
            long earnedValue = 0;
            long plannedValue = 0;

            earnedValueCosts = 0;
            plannedValueCosts = 0;

            contextActivityCalculated = false;
            var leafActivities = GetLeafActivities(activity);
            // An activity without leaves reports allChildrenAreClassic as false because of the
            // Any() test.
            allChildrenAreClassic = leafActivities.Any() && leafActivities.All(cur => cur.EarnedValueCalculationKind == EarnedValueActivityCalculationKind.Classic);
            var evaProcessActivities = leafActivities.Where(cur => cur.EarnedValueCalculationKind == EarnedValueActivityCalculationKind.Classic).ToList();
            if (!leafActivities.Any() && activity.EarnedValueCalculationKind == EarnedValueActivityCalculationKind.Classic)
            {
                evaProcessActivities.Add(activity);
                contextActivityCalculated = true;
            }

            foreach (Activity currentActivity in evaProcessActivities.Where(cur => cur.ActivityKind == ActivityKind.Activity)) 
            {
                var workloadInTicks = GetTotalPlannedWorkloadInTicks(currentActivity);
                var totalPlannedCosts = GetTotalPlannedCosts(currentActivity);
                var earnedValuePercentageDone = GetEarnedValuePercentageDone(currentActivity);

                // The long percentage is divided by a double 100, so 40 percent gives the factor
                // 0.4 instead of integer 0.
                earnedValue += Convert.ToInt64(workloadInTicks * (earnedValuePercentageDone / (double)100));
                earnedValueCosts += totalPlannedCosts * (earnedValuePercentageDone / (double)100);

                var plannedPercentageDone = this.GetPlannedPercentageDone(currentActivity, reportDate, workingDayCalculator);

                plannedValue += Convert.ToInt64(workloadInTicks * (plannedPercentageDone / 100));
                // Planned costs are rounded to a whole number by Convert.ToInt64, while earned
                // costs above keep their fraction.
                plannedValueCosts += Convert.ToInt64(totalPlannedCosts * (plannedPercentageDone / 100));
            }
            
            earnedValueInManDays = ToValidDouble(this.TicksToManDays(activity, earnedValue));
            plannedValueInManDays = ToValidDouble(this.TicksToManDays(activity, plannedValue));
        }

        /// <summary>
        /// Planned percentage at the report date. It is 100 from the end day onward, 0 before the
        /// start, a working-day ratio in percentage-done mode, and otherwise the fixed starting
        /// share of the chosen mode. Dates are compared on whole days.
        /// </summary>
        private double GetPlannedPercentageDone(Activity activity, DateTime reportDate, ProjectWorkingDayCalculator workingDayCalculator)
        {
            DateTime startDate = GetReportDate(activity.StartDate);
            DateTime finishDate = GetReportDate(activity.EndDate);

            if (finishDate <= reportDate) // Activity has end
            {
                return 100;
            }
            
            if (startDate > reportDate) // Activity has not yet started
            {
                return 0;
            }

            if (activity.EarnedValueProgressCalculationKind == EarnedValueCalculationMode.ActivityPercentageDone)
            {
                return this.GetPlannedPercentageDoneForDateInterval(startDate, finishDate, reportDate, workingDayCalculator);
            }
            return this.GetFixedPercentageDoneForStartedActivity(activity.EarnedValueProgressCalculationKind);
        }

        /// <summary>
        /// Example: start Monday 3rd, finish Friday 14th (10 working days), report Wednesday 5th (3
        /// working days, both ends counted): 30 percent.
        /// </summary>
        private double GetPlannedPercentageDoneForDateInterval(DateTime startDate, DateTime finishDate, DateTime reportDate, ProjectWorkingDayCalculator workingDayCalculator)
        {
            return this.CalculatePercentage(this.GetWorkdaysInInterval(startDate, reportDate, workingDayCalculator), this.GetWorkdaysInInterval(startDate, finishDate, workingDayCalculator));
        }

        /// <summary>
        /// Returns 0 when the base is zero or negative, so an interval without working days does
        /// not divide by zero.
        /// </summary>
        private double CalculatePercentage(double relativeValue, double value)
        {
            double result = 0;

            if (value > 0) 
            {
                result = 100 * (relativeValue / value);
            }

            return result;
        }

        /// <summary>
        /// Counts working weekdays from start to end, both included, on whole days; an end before
        /// the start gives 0.
        /// </summary>
        private long GetWorkdaysInInterval(DateTime startDate, DateTime endDate, ProjectWorkingDayCalculator workingDayCalculator)
        {
            long result = 0;

            for (DateTime iDate = GetReportDate(startDate); iDate <= GetReportDate(endDate); iDate = iDate.AddDays(1))
            {
                if (workingDayCalculator.IsWorkingWeekday(iDate))
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Earned percentage. Percentage-done mode uses the activity's own PercentageDone. Other
        /// modes give 100 when finished, the fixed starting share when started, and 0 otherwise.
        /// </summary>
        private long GetEarnedValuePercentageDone(Activity activity)
        {
            if (activity.EarnedValueProgressCalculationKind == EarnedValueCalculationMode.ActivityPercentageDone)
            {
                return activity.PercentageDone;
            }

            if (activity.IsFinished)
            {
                return 100;
            }

            if (activity.IsStarted)
            {
                return this.GetFixedPercentageDoneForStartedActivity(activity.EarnedValueProgressCalculationKind);
            }

            return 0;
        }

        /// <summary>
        /// Share credited to a started but unfinished activity: 0, 25 or 50 for the three fixed
        /// modes and 0 for any other; the remaining share is credited only when
        /// GetEarnedValuePercentageDone sees the activity finished.
        /// </summary>
        private long GetFixedPercentageDoneForStartedActivity(EarnedValueCalculationMode calculationMode)
        {
            switch (calculationMode)
            {
                case EarnedValueCalculationMode.FixedPercentageDone_0_100:
                    return 0;
                case EarnedValueCalculationMode.FixedPercentageDone_25_75:
                    return 25;
                case EarnedValueCalculationMode.FixedPercentageDone_50_50:
                    return 50;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Runs a native SQL query that sums booked working time and internal costs per DateValue
        /// for the activity and all its descendants between two dates, both included. The result
        /// fills two sorted dictionaries keyed by DateValue as returned. Grouping is by the full
        /// DateValue, so the keys keep any time of day.
        /// </summary>
        private void GetActualWorkTimeAndCostsByDate(RiaSession session, Activity contextActivity, DateTime fromDate, DateTime toDate, out SortedDictionary<DateTime, double> workingTimeByDate, out SortedDictionary<DateTime, double> costsByDate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"SELECT ")
           .AppendLine(@" DateValue, Sum(ACTIVITYWORKINGTIME.ACTUALWORKINGTIME) as SumWorkingTimeOnDate, Sum(ACTIVITYWORKINGTIME.INTERNALCOSTS) as SumInternalCostsOnDate ")
           .AppendLine(@" FROM ACTIVITYWORKINGTIME ")
           .AppendLine(@"   INNER JOIN Activity on ACTIVITYWORKINGTIME.ACTIVITY = ACTIVITY.ID ")
           .AppendLine(@"   INNER JOIN IElement on ACTIVITY.ID = IElement.IElementID ")
           .AppendLine(@" WHERE HierarchicalOwnerId like :hierarchicalOwnerIdPattern ")
           .AppendFormat(@" AND CAST(DateValue AS DATE) >= CONVERT(DATE, '{0}', 20) ", fromDate.Date.ToString("yyyy-MM-dd hh:mm:ss")).AppendLine()
           .AppendFormat(@" AND CAST(DateValue AS DATE) <= CONVERT(DATE, '{0}', 20) ", toDate.Date.ToString("yyyy-MM-dd hh:mm:ss")).AppendLine()
           .AppendLine(@"   GROUP BY DateValue ")
           .AppendLine(@"   ORDER BY DateValue ");

            var query = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            // The prefix pattern selects the activity and every element whose hierarchical id
            // starts with the activity's id.
            query.SetString("hierarchicalOwnerIdPattern", contextActivity.HierarchicalOwnerId + "%");
            var workingTimesPerDate = EntityService.ExecuteSQLQuery(session, query);

            workingTimeByDate = new SortedDictionary<DateTime, double>();
            costsByDate = new SortedDictionary<DateTime, double>();

            try
            {
                foreach (object[] resultObject in workingTimesPerDate)
                {
                    DateTime dateValue;
                    // The driver may return the date as DateTime or as another type, which
                    // Convert.ToDateTime turns into a DateTime.
                    if (resultObject[0] is DateTime)
                    {
                        dateValue = (DateTime)resultObject[0];
                    }
                    else
                    {
                        dateValue = Convert.ToDateTime(resultObject[0]);
                    }

                    // Only the first row per identical key is kept, so both dictionaries always
                    // hold the same keys.
                    if (!workingTimeByDate.ContainsKey(dateValue))
                    {
                        var workingTimeOnDate = ToValidDouble(Convert.ToDouble(resultObject[1]));
                        var costsOnDate = ToValidDouble(Convert.ToDouble(resultObject[2]));

                        workingTimeByDate.Add(dateValue, workingTimeOnDate);
                        costsByDate.Add(dateValue, costsOnDate);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Can't get actual worktime by date.", ex);
            }

            return;
        }

        /// <summary>
        /// Totals of booked working time and internal costs strictly before the given day for the
        /// activity and its descendants; an empty result gives zeros. Conversion errors are wrapped
        /// in an exception with a fixed message.
        /// </summary>
        internal void GetActualWorkTimeAndCostsBeforeDate(RiaSession session, Activity contextActivity, DateTime beforeDate, out double workTime, out double costs)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"SELECT ")
           .AppendLine(@" Sum(ACTIVITYWORKINGTIME.ACTUALWORKINGTIME) as SumWorkingTimeOnDate, Sum(ACTIVITYWORKINGTIME.INTERNALCOSTS) as SumInternalCostsOnDate ")
           .AppendLine(@" FROM ACTIVITYWORKINGTIME ")
           .AppendLine(@"   INNER JOIN Activity on ACTIVITYWORKINGTIME.ACTIVITY = ACTIVITY.ID ")
           .AppendLine(@"   INNER JOIN IElement on ACTIVITY.ID = IElement.IElementID ")
           .AppendLine(@" WHERE HierarchicalOwnerId like :hierarchicalOwnerIdPattern ")
           .AppendFormat(@" AND CAST(DateValue AS DATE) < CONVERT(DATE, '{0}', 20) ", beforeDate.Date.ToString("yyyy-MM-dd hh:mm:ss")).AppendLine();

            var query = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateSQLQuery(sb.ToString());
            query.SetString("hierarchicalOwnerIdPattern", contextActivity.HierarchicalOwnerId + "%");
            
            var workingTimesPerDate = EntityService.ExecuteSQLQuery(session, query);

            try
            {
                if (workingTimesPerDate != null && workingTimesPerDate.Count > 0)
                {
                    var resultObject = workingTimesPerDate[0] as object[];
                    workTime = ToValidDouble(Convert.ToDouble(resultObject[0]));
                    costs = ToValidDouble(Convert.ToDouble(resultObject[1]));
                }
                else
                {
                    workTime = 0;
                    costs = 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Can't get actual worktime before date.", ex);
            }


            return;
        }

        /// <summary>
        /// Collects the descendants without children, depth first; the activity itself is never
        /// included, so an activity without children gives an empty list.
        /// </summary>
        private IEnumerable<Activity> GetLeafActivities(Activity activity)
        {
            List<Activity> list = new List<Activity>();
            foreach (Activity childActivity in activity.ChildActivities)
            {
                if (childActivity.ChildActivities.Any())
                {
                    list.AddRange(this.GetLeafActivities(childActivity));
                }
                else
                {
                    list.Add(childActivity);
                }
            }
            return list;
        }

        /// <summary>
        /// Loads every descendant activity, with OwnedElements joined, into the NHibernate session
        /// in one query; the returned list is dropped, only the session's loaded entities matter
        /// for the requirement query that follows. The "_%" pattern needs at least one more
        /// character, which excludes the activity itself.
        /// </summary>
        private void FetchChildActivities(RiaSession session, Activity contextActivity)
        {
            session.GetNHibernateSession().CreateCriteria<Activity>()
                .SetFetchMode("OwnedElements", FetchMode.Join)
                .Add(Restrictions.Like("HierarchicalOwnerId", contextActivity.HierarchicalOwnerId + "_%"))
                .List();
        }

        /// <summary>
        /// This is done to correct the case where the result contains "INFINITY".
        /// </summary>
        /// <param name="value">The double value in question.</param>
        /// <returns>A valid double value or "0".</returns>
        private double ToValidDouble(double value)
        {
            // 0/0 gives NaN and x/0 gives Infinity; both appear in the index divisions when a
            // divisor is zero, and callers then store or plot 0.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Loads all indicators of the activity and keeps, in memory, those whose day lies between
        /// the activity's start and end days, both included; rows outside stay in the database but
        /// are ignored by every calculation here.
        /// </summary>
        public static IEnumerable<KeyPerformanceIndicator> FindKeyPerformanceIndicators(RiaSession session, Activity activity)
        {
            IList<KeyPerformanceIndicator> result = session.GetNHibernateSession()
                .CreateCriteria<KeyPerformanceIndicator>()
                .Add(Restrictions.Eq("Activity", activity))
                .List<KeyPerformanceIndicator>();


            DateTime startDate = GetReportDate(activity.StartDate);
            DateTime endDate = GetReportDate(activity.EndDate);
            return result.Where((KeyPerformanceIndicator cur) => GetReportDate(cur.Date) >= startDate && GetReportDate(cur.Date) <= endDate).ToList();
        }

        /// <summary>
        /// Sums the planned value of realized requirements, treating a fixed requirement or a leaf
        /// as one unit and otherwise descending into children. With includeNonAgileRequirements
        /// false, only units with IsParentActivityAgileRecursive count. A unit that fails the test
        /// still recurses into its children. Example: a fixed, unrealized parent with realized
        /// children of 3 and 2 gives 5. Callers convert the sum with TicksToManDays.
        /// </summary>
        private long CalculateWorkloadStoriesCompleted(IEnumerable<HierarchicalRequirementProgressData> requirementsData, bool includeNonAgileRequirements)
        {
            long result = 0;
            foreach (var requirementData in requirementsData)
            {
                if (requirementData.IsRealized && (includeNonAgileRequirements || requirementData.IsParentActivityAgileRecursive) && (requirementData.IsFixed || !requirementData.ChildRequirements.Any()))
                {
                    result += Convert.ToInt64(requirementData.PlannedValue);
                }
                else
                {
                    result += this.CalculateWorkloadStoriesCompleted(requirementData.ChildRequirements, includeNonAgileRequirements);
                }
            }

            return result;
        }

        /// <summary>
        /// Sums planned value of units (fixed requirements or leaves). A unit excluded by the agile
        /// test is expanded into its children with the flag set to true, so all its children count.
        /// Example: a fixed, non-agile parent with children 4 and 3, flag false: 7.
        /// </summary>
        private long CalculateWorkloadStoriesPlanned(IEnumerable<HierarchicalRequirementProgressData> requirementsData, bool includeNonAgileRequirements)
        {
            long result = 0;

            foreach (var requirementData in requirementsData)
            {
                if ((includeNonAgileRequirements || requirementData.IsParentActivityAgileRecursive) && (requirementData.IsFixed || !requirementData.ChildRequirements.Any()))
                {
                    result += requirementData.PlannedValue;
                }
                else
                {
                    result += this.CalculateWorkloadStoriesPlanned(requirementData.ChildRequirements, true);
                }
            }

            return result;
        }

        private void CalculateWorkloadPerStateId(IEnumerable<HierarchicalRequirementProgressData> requirementsData, Dictionary<long, double> workloadPerStateId)
        {
            foreach (var requirementData in requirementsData)
            {
                if (requirementData.IsFixed || !requirementData.ChildRequirements.Any())
                {
                    double currentWorkload = 0;
                    workloadPerStateId.TryGetValue(requirementData.CurrentStateId, out currentWorkload);
                    workloadPerStateId[requirementData.CurrentStateId] += currentWorkload + requirementData.PlannedValue;
                }
                else
                {
                    this.CalculateWorkloadPerStateId(requirementData.ChildRequirements, workloadPerStateId);
                }
            }
        }

        /// <summary>
        /// Linear planned value: once the activity has ended the full total is returned, otherwise
        /// the total is scaled by working days from the start to today over the duration in
        /// man-days. Example: duration 20, 5 days elapsed, total 40: 10. A start after today counts
        /// 0 days, and a zero duration yields 0 through ToValidDouble.
        /// </summary>
        private double CalculatePlannedValueByDateProgress(RiaSession session, Activity contextActivity, double totalPlannedValue, double activityDurationInManDays)
        {
            var workingDayCalculator = new ProjectWorkingDayCalculator(contextActivity.Project, session.GetNHibernateSession());

            double countedWorkingDays = activityDurationInManDays;
            if (!HasActivityEnded(contextActivity))
            {
                countedWorkingDays = GetWorkdaysInInterval(contextActivity.StartDate, System.DateTime.Today, workingDayCalculator);
            }
            return ToValidDouble((countedWorkingDays / activityDurationInManDays) * totalPlannedValue);
        }

        /// <summary>
        /// Scheduled activities use their fixed planned workload, unscheduled ones their Workload;
        /// the value is in ticks and converted by callers.
        /// </summary>
        private long GetTotalPlannedWorkloadInTicks(Activity activity)
        {
            long result;
            if (activity.SchedulingKind != ActivitySchedulingKind.NoScheduling)
            {
                result = activity.FixedPlannedWorkload;
            }
            else
            {
                result = activity.Workload;
            }
            return result;
        }

        private double GetTotalPlannedCosts(Activity activity)
        {
            return activity.InternalPersonalPlannedCosts;
        }


        /// <summary>
        /// Builds a user-board tile for a wrapper whose tile element is a Project; other contexts
        /// give null. The figures come from the tile's ContextActivity through
        /// CalculateCurrentEarnedValue, which may recalculate and save an indicator. Nullable
        /// figures are copied only when set. The unit is the project's currency or a localization
        /// key for person days.
        /// </summary>
        public ViewData CalculateEarnedValueTileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextContent = contextEntity as ActivityEntityWrappers.UserBoardEarnedValueTileContent;

            if (contextContent == null)
            {
                return null;
            }

            var contextProject = ((BackstageComponent.BackstageEntityWrappers.UserBoardTile)contextContent.UserBoardTile).Element as Project;

            if (contextProject == null)
            {
                return null;
            }

            var earnedValueKind = (EarnedValueKind)contextContent.EarnedValueKind;

            var activity = contextContent.ContextActivity;

            var currentData = this.CalculateCurrentEarnedValue(session, activity, earnedValueKind);

            if (currentData == null)
            {
                return null;
            }

            var viewData = new UserBoardTileEarnedValueViewData()
            {
                PlannedValue = currentData.PlannedValue,
                ActivityName = activity.Name,
            };

            if (currentData.EarnedValue != null)
            {
                viewData.EarnedValue = (double)currentData.EarnedValue;
            }

            if (currentData.ActualCost != null)
            {
                viewData.ActualCost = (double)currentData.ActualCost;
            }

            if (currentData.CostPerformanceIndex != null)
            {
                viewData.CostPerformanceIndex = (double)currentData.CostPerformanceIndex;
            }

            if (currentData.SchedulePerformanceIndex != null)
            {
                viewData.SchedulePerformanceIndex = (double)currentData.SchedulePerformanceIndex;
            }

            if (earnedValueKind == EarnedValueKind.Costs)
            {
                viewData.EarnedValueUnit = contextProject.CurrencyUnit;
            }
            else
            {
                viewData.EarnedValueUnit = "_LOCALIZE_|AgileEarnedValuePane_ShortUnit_PersonDays";
            }
            

            return viewData;
        }

        /// <summary>
        /// Maps the current indicator to report data in the requested kind, with all figures 0 when
        /// there is none. In workload mode ActualCost receives ActualWorkload and
        /// CostPerformanceIndex receives WorkloadPerformanceIndex.
        /// </summary>
        private EarnedValueReportViewData CalculateCurrentEarnedValue(RiaSession session, Activity contextActivity, EarnedValueKind earnedValueKind)
        {
            var kpi = CalculateCurrentEarnedValueDataPoint(session, contextActivity, earnedValueKind);

            if (kpi == null)
            {
                return new EarnedValueReportViewData()
                {
                    EarnedValue = 0,
                    PlannedValue = 0,
                    ActualCost = 0,
                    SchedulePerformanceIndex = 0,
                    CostPerformanceIndex = 0,
                };
            }

            if (earnedValueKind == EarnedValueKind.Costs)
            {
                return new EarnedValueReportViewData()
                {
                    EarnedValue = kpi.EarnedValueCosts,
                    PlannedValue = kpi.PlannedValueCosts,
                    ActualCost = kpi.ActualCosts,
                    SchedulePerformanceIndex = kpi.ScheduledPerformanceIndexCosts,
                    CostPerformanceIndex = kpi.CostsPerformanceIndex,
                };
            }
            else
            {
                return new EarnedValueReportViewData()
                {
                    EarnedValue = kpi.EarnedValue,
                    PlannedValue = kpi.PlannedValue,
                    ActualCost = kpi.ActualWorkload,
                    SchedulePerformanceIndex = kpi.ScheduledPerformanceIndex,
                    CostPerformanceIndex = kpi.WorkloadPerformanceIndex,
                };
            }
        }

        /// <summary>
        /// Current indicator for tiles and value streams. A running activity is recalculated for
        /// today. An ended activity uses its stored end-day row and calculates one only when it is
        /// missing. An activity not yet started gives null. Unlike the pane path, references are
        /// not refreshed first.
        /// </summary>
        private KeyPerformanceIndicator CalculateCurrentEarnedValueDataPoint(RiaSession session, Activity contextActivity, EarnedValueKind earnedValueKind)
        {
            HierarchicalRequirementQuery.FinalStateStereotype = session.GetGlobalStereoTypeByName("FinalState");

            bool hasActivityStarted = this.HasActivityStarted(contextActivity);
            bool hasActivityEnded = this.HasActivityEnded(contextActivity);

            var evaluationDatapoints = FindKeyPerformanceIndicators(session, contextActivity).ToList();

            KeyPerformanceIndicator dataPoint = null;
            if (hasActivityStarted && !hasActivityEnded)
            {
                dataPoint = CalculateAgileEarnedValueDataPoint(session, contextActivity, GetReportDate(DateTime.Today), evaluationDatapoints);
            }
            else if (hasActivityEnded)
            {
                dataPoint = evaluationDatapoints.FirstOrDefault((KeyPerformanceIndicator cur) => GetReportDate(cur.Date) == GetReportDate(contextActivity.EndDate));
                if (dataPoint == null) // Activity has no dataPoint on its finish date
                {
                    dataPoint = CalculateAgileEarnedValueDataPoint(session, contextActivity, GetReportDate(contextActivity.EndDate), evaluationDatapoints);
                }
            }

            return dataPoint;
        }

        /// <summary>
        /// Recomputes a burnup pane for an Activity or a BurnupChartInstance wrapper and copies
        /// InstanceId and Name from the input pane, so the client can replace it in place.
        /// </summary>
        public ViewData RefreshBurnupChartInstance(RiaSession session, object contextEntity, BurnupChartInstancePaneData inputViewData, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            object contextEntityObject = contextActivity;
            if ((contextEntity as Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance) is Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance burnupChartInstance)
            {
                contextEntityObject = burnupChartInstance;
                contextActivity = burnupChartInstance.Activity;
            }

            var paneData = CalculateBurnupChartInstancePane(session, contextEntityObject, contextActivity);
            paneData.InstanceId = inputViewData.InstanceId;
            paneData.Name = inputViewData.Name;
            return paneData;

        }

        /// <summary>
        /// Builds a burnup pane. A BurnupChartInstance supplies the activity and the name "Burnup -
        /// &lt;name&gt;"; a plain Activity gets an empty name. Any other context throws.
        /// </summary>
        public ViewData CalculateBurnupChartPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            string name = string.Empty;
            object contextEntityObject = contextActivity;
            if ((contextEntity as Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance) is Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance burnupChartInstance)
            {
                contextEntityObject = burnupChartInstance;
                contextActivity = burnupChartInstance.Activity;
                name = string.Format("Burnup - {0}", burnupChartInstance.Name);
            }

            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var burnupChartInstancePaneData = CalculateBurnupChartInstancePane(session, contextEntityObject, contextActivity);
            
            burnupChartInstancePaneData.Name = name;
            return burnupChartInstancePaneData;
        }

        /// <summary>
        /// Recalculates and saves the indicators, converts them to burnup points and adds the start
        /// and end points. The axis maximum is set to the larger story maximum plus 10 percent,
        /// rounded to one decimal. Example: 42 gives 46.2, and 0 falls back to 100.
        /// </summary>
        private BurnupChartInstancePaneData CalculateBurnupChartInstancePane(RiaSession session, object contextEntity, Activity contextActivity)
        {
            var result = new BurnupChartInstancePaneData()
            {
                EntityId = EntityService.GetEntityId(session, contextEntity),
                ActivityName = contextActivity.Name
            };

            IEnumerable<HierarchicalRequirementProgressData> topRequirementData = null;
            var evaluationDatapoints = this.CalculateKeyPerformanceIndicators(session, contextActivity, out topRequirementData);

            result.DataPoints = ViewDataServiceFactory.QueryViewDataCollection<BurnupChartInstanceDataPointViewData>(session, evaluationDatapoints, 0);

            UpdateStartEndDataPoint(session, result, contextActivity, topRequirementData);

            result.MaxValueStoriesCompleted = Math.Max(result.DataPoints.Items.TryMax(ev => ev.StoriesCompletedWorkload), result.DataPoints.Items.TryMax(ev => ev.StoriesPlannedWorkload));
            result.MaxValueStoriesCompleted = Math.Round(result.MaxValueStoriesCompleted + (result.MaxValueStoriesCompleted / 10), 1);
            if (result.MaxValueStoriesCompleted == 0)
            {
                result.MaxValueStoriesCompleted = 100;
            }

            return result;
        }

        /// <summary>
        /// Same calculation as the burnup pane, repackaged for a dialog; the dialog's Name is the
        /// activity name from the pane data.
        /// </summary>
        public ViewData CalculateBurnupChartPaneDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            string name = string.Empty;
            object contextEntityObject = contextActivity;
            if ((contextEntity as Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance) is Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance burnupChartInstance)
            {
                contextEntityObject = burnupChartInstance;
                contextActivity = burnupChartInstance.Activity;
                name = $"Burnup - {burnupChartInstance.Name}";
            }

            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var burnupChartInstancePaneData = CalculateBurnupChartInstancePane(session, contextEntityObject, contextActivity);

            var result = new BurnupChartInstancePaneDialogData()
            {
                EntityId = burnupChartInstancePaneData.EntityId,
                Name = burnupChartInstancePaneData.ActivityName,
                MaxValueStoriesCompleted = burnupChartInstancePaneData.MaxValueStoriesCompleted,
                DataPoints = burnupChartInstancePaneData.DataPoints
            };

            return result;
        }

        /// <summary>
        /// Per-state requirement workload for an Activity or IPackage; passing true queries the
        /// tree also for activities that have ended.
        /// </summary>
        public ViewData GetRequirementsWorkloadPerState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextAsElement = contextEntity as IElement;
            if (!(contextAsElement is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity) && !(contextAsElement is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))
            {
                throw new Exception("Context element must be of kind activity or Package");
            }
            var result = new RequirementsWorkloadPerStateViewData();
            result.EntityId = EntityService.GetEntityId(session, contextAsElement);
            result.RequirementWorkloadPerStateDataPoints = new ViewDataCollection<WorkloadPerStateDataPointData>(this.QueryRequirementWorkloadPerStateDataPoints(session, contextAsElement, true, null));
            return result;
        }

        /// <summary>
        /// Counts requirement nodes per current state, parents and children alike, for an Activity
        /// or IPackage. Each state id is resolved to its IState, and ids without an entity are
        /// skipped. Points are sorted by state position, then name, and the count is placed in the
        /// Workload field. Errors are logged and rethrown.
        /// </summary>
        public ViewData GetRequirementsCountPerState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                if (!(contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)
                    && !(contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))
                {
                    throw new ArgumentException("Context element has to be of type Activity or IPackage", "contextEntity");
                }

                var result = new RequirementsWorkloadPerStateViewData();
                result.EntityId = EntityService.GetEntityId(session, contextEntity);
                result.RequirementWorkloadPerStateDataPoints = new ViewDataCollection<WorkloadPerStateDataPointData>();

                Dictionary<long, double> countPerStateId = new Dictionary<long, double>();

                IEnumerable<HierarchicalRequirementProgressData> topRequirementData = null;
                if (contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)
                {
                    topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextEntity as Ixtevo.Objectif.Components.EntityComponent.Entities.Activity);
                }
                else
                {
                    topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextEntity as Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage);
                }

                if (topRequirementData != null)
                {
                    this.GetCountPerStateId(topRequirementData, countPerStateId);
                }

                var dataPoints = new List<WorkloadPerStateDataPointData>();
                foreach (var pair in countPerStateId)
                {
                    long stateId = pair.Key;
                    double count = pair.Value;
                    var state = EntityService.QueryEntity<IState>(session, new EntityId(typeof(IState), stateId.ToString(), 0));
                    if (state == null)
                    {
                        continue;
                    }

                    var dataPoint = new WorkloadPerStateDataPointData()
                    {
                        StateId = EntityService.GetEntityId(session, state),
                        StateIcon = state.Icon,
                        StateName = state.Name,
                        StatePosition = state.Position,
                        Workload = count
                    };

                    dataPoints.Add(dataPoint);
                }
                result.RequirementWorkloadPerStateDataPoints = new ViewDataCollection<WorkloadPerStateDataPointData>(dataPoints.OrderBy(s => s.StatePosition).ThenBy(s => s.StateName).ToList());

                return result;
            }
            catch(Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }

        }

        /// <summary>
        /// Adds each requirement's own share of planned value to its current state: its planned
        /// value minus the sum of its direct children's, with zero or negative shares skipped.
        /// Example: a parent of 10 with children of 4 and 3 adds 3 to the parent's state, and 4 and
        /// 3 to the children's.
        /// </summary>
        private void GetWorkloadPerStateId(IEnumerable<HierarchicalRequirementProgressData> requirementsData, Dictionary<long, double> workloadsPerStateId)
        {
            foreach (var requirementData in requirementsData)
            {
                if (requirementData.ChildRequirements.Any())
                {
                    this.GetWorkloadPerStateId(requirementData.ChildRequirements, workloadsPerStateId);
                }

                var workload = requirementData.PlannedValue;
                long childsWorkload = requirementData.ChildRequirements.Sum(child => child.PlannedValue);
                long realWorkload = workload - childsWorkload;

                if (realWorkload <= 0)
                {
                    continue;
                }

                if (workloadsPerStateId.ContainsKey(requirementData.CurrentStateId))
                {
                    workloadsPerStateId[requirementData.CurrentStateId] += realWorkload;
                }
                else
                {
                    workloadsPerStateId[requirementData.CurrentStateId] = realWorkload;
                }
            }
        }

        /// <summary>
        /// Adds 1 per requirement node to its current state, children first, so every level of the
        /// tree is counted.
        /// </summary>
        private void GetCountPerStateId(IEnumerable<HierarchicalRequirementProgressData> requirementsData, Dictionary<long, double> countPerStateId)
        {
            foreach (var requirementData in requirementsData)
            {
                if (requirementData.ChildRequirements.Any())
                {
                    this.GetCountPerStateId(requirementData.ChildRequirements, countPerStateId);
                }

                if (countPerStateId.ContainsKey(requirementData.CurrentStateId))
                {
                    countPerStateId[requirementData.CurrentStateId] += 1;
                }
                else
                {
                    countPerStateId[requirementData.CurrentStateId] = 1;
                }
            }
        }

        /// <summary>
        /// Converts ticks to man-days through WorkloadUnitConverter, using the project's working
        /// time per day when it is positive and the constant fallback otherwise.
        /// </summary>
        private double TicksToManDays(Activity activity, long ticks)
        {
            Project project = activity.Project;
            long defaultWorkingTimePerDay = 288000000000; // Hardcoded in TickCalculator ... 
            if (project != null && project.DefaultWorkingTimePerDay > 0)
            {
                defaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
            }

            return Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter.WorkloadUnitConverter.Convert(ticks, WorkloadUnit.Time, defaultWorkingTimePerDay);
        }

        /// <summary>
        /// Inverse of TicksToManDays, multiplying by the same per-day value; the cast drops any
        /// fraction of a tick.
        /// </summary>
        private long ManDaysToTicks(Activity activity, double manDays)
        {
            Project project = activity.Project;
            long defaultWorkingTimePerDay = 288000000000; // Hardcoded in TickCalculator ... 
            if (project != null && project.DefaultWorkingTimePerDay > 0)
            {
                defaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
            }

            return (long)(manDays * defaultWorkingTimePerDay);
        }

        /// <summary>
        /// Converts booked minutes to ticks with TickCalculator, then to man-days with the
        /// project's day length.
        /// </summary>
        private double MinutesToManDays(Activity activity, double minutes)
        {
            return this.TicksToManDays(activity, TickCalculator.Calculate(minutes, TimeUnit.Minute));
        }

        /// <summary>
        /// Sets chart axis maxima from the data with headroom rounded to one decimal: 10 percent
        /// for stories and values, 20 percent for velocity. Zero maxima fall back to 100, 100 and
        /// 50, and the performance-index axis reaches at least 1.2. Example: a highest index of 0.9
        /// gives 0.99, rounded to 1.0, so the axis uses 1.2.
        /// </summary>
        private static void CalculateMaxValues(AgileEarnedValuePaneData result)
        {
            result.MaxValueStoriesCompleted = Math.Max(result.AgileEarnedValueDataPoints.Items.TryMax(ev => ev.StoriesCompletedWorkload), result.AgileEarnedValueDataPoints.Items.TryMax(ev => ev.StoriesPlannedWorkload));
            result.MaxValueStoriesCompleted = Math.Round(result.MaxValueStoriesCompleted + (result.MaxValueStoriesCompleted / 10), 1);
            if (result.MaxValueStoriesCompleted == 0)
            {
                result.MaxValueStoriesCompleted = 100;
            }

            result.MaxValuePerformanceIndex = result.AgileEarnedValueDataPoints.Items.TryMax(ev => Math.Max(ev.ScheduledPerformanceIndex, ev.CostPerformanceIndex));
            result.MaxValuePerformanceIndex = Math.Max(1.2, Math.Round(result.MaxValuePerformanceIndex + (result.MaxValuePerformanceIndex / 10), 1));

            result.MaxValueEarnedValue = result.AgileEarnedValueDataPoints.Items.TryMax(ev => Math.Max(ev.EarnedValue, ev.PlannedValue));
            result.MaxValueEarnedValue = Math.Round(result.MaxValueEarnedValue + (result.MaxValueEarnedValue / 10), 1);
            if (result.MaxValueEarnedValue == 0)
            {
                result.MaxValueEarnedValue = 100;
            }

            result.MaxValueVelocity = result.VelocityDataPoints.Items.TryMax(cur => cur.Velocity);
            result.MaxValueVelocity = Math.Round(result.MaxValueVelocity + (result.MaxValueVelocity / 5), 1);
            if (result.MaxValueVelocity == 0)
            {
                result.MaxValueVelocity = 50;
            }
        }

        /// <summary>
        /// Copies exchange data into the row unchanged, sets Activity and date and saves it; used
        /// for copies of referenced indicators, where the values are taken as delivered.
        /// </summary>
        private KeyPerformanceIndicator UpdateKeyPerformanceIndicator(RiaSession session, Activity contextActivity, KeyPerformanceIndicatorExchangeViewData exchangeViewData, DateTime reportDate, KeyPerformanceIndicator latestDataPoint)
        {
            latestDataPoint.Activity = contextActivity;
            latestDataPoint.Date = reportDate;
            latestDataPoint.ActualWorkload = exchangeViewData.ActualWorkload;
            latestDataPoint.PlannedValue = exchangeViewData.PlannedValue;
            latestDataPoint.StoriesPlannedWorkload = exchangeViewData.StoriesPlannedWorkload;
            latestDataPoint.StoriesCompletedWorkload = exchangeViewData.StoriesCompletedWorkload;
            latestDataPoint.EarnedValue = exchangeViewData.EarnedValue;
            latestDataPoint.ScheduledPerformanceIndex = exchangeViewData.ScheduledPerformanceIndex;
            latestDataPoint.WorkloadPerformanceIndex = exchangeViewData.WorkloadPerformanceIndex;
            latestDataPoint.EstimatedCompletion = exchangeViewData.EstimatedCompletion;
            latestDataPoint.EstimateAtComplete = exchangeViewData.EstimateAtComplete;
            latestDataPoint.PlannedValueCosts = exchangeViewData.PlannedValueCosts;
            latestDataPoint.EarnedValueCosts = exchangeViewData.EarnedValueCosts;
            latestDataPoint.ScheduledPerformanceIndexCosts = exchangeViewData.ScheduledPerformanceIndexCosts;
            latestDataPoint.EstimatedCompletionCosts = exchangeViewData.EstimatedCompletionCosts;
            latestDataPoint.EstimateAtCompleteCosts = exchangeViewData.EstimateAtCompleteCosts;
            latestDataPoint.ActualCosts = exchangeViewData.ActualCosts;
            latestDataPoint.CostsPerformanceIndex = exchangeViewData.CostsPerformanceIndex;

            session.SaveOrUpdate(latestDataPoint);

            return latestDataPoint;
        }

        /// <summary>
        /// Copies exchange data into the row with each value passed through ToValidDouble and saves
        /// it; the row's Activity is left as it is.
        /// </summary>
        private KeyPerformanceIndicator UpdateKeyPerformanceIndicator(RiaSession session, DateTime reportDate, KeyPerformanceIndicator latestDataPoint, KeyPerformanceIndicatorExchangeViewData kpiExchangeViewData)
        {
            latestDataPoint.Date = reportDate;
            latestDataPoint.ActualWorkload = ToValidDouble(kpiExchangeViewData.ActualWorkload);
            latestDataPoint.PlannedValue = ToValidDouble(kpiExchangeViewData.PlannedValue);
            latestDataPoint.StoriesPlannedWorkload = ToValidDouble(kpiExchangeViewData.StoriesPlannedWorkload);
            latestDataPoint.StoriesCompletedWorkload = ToValidDouble(kpiExchangeViewData.StoriesCompletedWorkload);
            latestDataPoint.EarnedValue = ToValidDouble(kpiExchangeViewData.EarnedValue);
            latestDataPoint.ScheduledPerformanceIndex = ToValidDouble(kpiExchangeViewData.ScheduledPerformanceIndex);
            latestDataPoint.EstimatedCompletion = ToValidDouble(kpiExchangeViewData.EstimatedCompletion);
            latestDataPoint.WorkloadPerformanceIndex = ToValidDouble(kpiExchangeViewData.WorkloadPerformanceIndex);
            latestDataPoint.EstimateAtComplete = ToValidDouble(kpiExchangeViewData.EstimateAtComplete);
            latestDataPoint.PlannedValueCosts = ToValidDouble(kpiExchangeViewData.PlannedValueCosts);
            latestDataPoint.EarnedValueCosts = ToValidDouble(kpiExchangeViewData.EarnedValueCosts);
            latestDataPoint.ScheduledPerformanceIndexCosts = ToValidDouble(kpiExchangeViewData.ScheduledPerformanceIndexCosts);
            latestDataPoint.EstimatedCompletionCosts = ToValidDouble(kpiExchangeViewData.EstimatedCompletionCosts);
            latestDataPoint.EstimateAtCompleteCosts = ToValidDouble(kpiExchangeViewData.EstimateAtCompleteCosts);
            latestDataPoint.ActualCosts = ToValidDouble(kpiExchangeViewData.ActualCosts);
            latestDataPoint.CostsPerformanceIndex = ToValidDouble(kpiExchangeViewData.CostsPerformanceIndex);

            session.SaveOrUpdate(latestDataPoint);

            return latestDataPoint;
        }

        /// <summary>
        /// Cuts the time of day so indicators are compared and stored by calendar day.
        /// </summary>
        private static DateTime GetReportDate(DateTime dateTime)
        {
            return dateTime.Date;
        }

        /// <summary>
        /// Compares full timestamps, so an EndDate stored at midnight makes the activity count as
        /// ended for the whole of that day.
        /// </summary>
        private bool HasActivityEnded(Activity activity)
        {
            return DateTime.Now > activity.EndDate;
        }

        private bool HasActivityStarted(Activity activity)
        {
            return DateTime.Now >= activity.StartDate;
        }

        /// <summary>
        /// Per-state planned workload. It uses the given tree, or queries one for an activity (only
        /// when queryForFinishedActivities is set or the activity has not ended) or for a package.
        /// Each state id is resolved to its IState, and ids without an entity are skipped. Results
        /// are sorted by position, then name, and errors are logged and rethrown.
        /// </summary>
        private List<WorkloadPerStateDataPointData> QueryRequirementWorkloadPerStateDataPoints(RiaSession session, IElement contextAsElement, bool queryForFinishedActivities, IEnumerable<HierarchicalRequirementProgressData> topRequirementData)
        {
            try
            {
                var result = new List<WorkloadPerStateDataPointData>();

                if (topRequirementData == null)
                {
                    if (contextAsElement is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity && (queryForFinishedActivities || !this.HasActivityEnded(contextAsElement as Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)))
                    {
                        topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextAsElement as Ixtevo.Objectif.Components.EntityComponent.Entities.Activity);
                    }
                    else if (contextAsElement is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
                    {
                        topRequirementData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, contextAsElement as Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage);
                    }
                }

                if (topRequirementData != null)
                {
                    Dictionary<long, double> workloadsPerStateId = new Dictionary<long, double>();
                    this.GetWorkloadPerStateId(topRequirementData, workloadsPerStateId);
                    foreach (var pair in workloadsPerStateId)
                    {
                        var state = EntityService.QueryEntity<IState>(session, new EntityId(typeof(IState), pair.Key.ToString(), 0));
                        if (state != null)
                        {
                            var dataPoint = new WorkloadPerStateDataPointData()
                            {
                                StateId = EntityService.GetEntityId(session, state),
                                StateIcon = state.Icon,
                                StateName = state.Name,
                                StatePosition = state.Position,
                                Workload = pair.Value
                            };

                            result.Add(dataPoint);
                        }
                    }
                }

                return result.OrderBy(s => s.StatePosition).ThenBy(s => s.StateName).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Costs-based pane for a plain Activity with the default sprint length and an empty name.
        /// </summary>
        public ViewData CalculateAgileEarnedValuePaneByCosts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity contextActivity = contextEntity as Activity;
            string name = string.Empty;
            long sprintDuration = DEFAULT_SPRINT_DURATION;
            var earnedValueKind = EarnedValueKind.Costs;

            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var paneData = CalculateAgileEarnedValuePane(session, contextActivity, contextActivity, earnedValueKind, sprintDuration);

            paneData.Name = name;
            paneData.EarnedValueKind = (long)earnedValueKind;
            return paneData;
        }


        /// <summary>
        /// Value-stream item in costs; the result's EntityId is replaced with the value stream's id
        /// so the client can match it.
        /// </summary>
        public ViewData CalculateValueStreamItemContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var valueStream = contextEntity as ValueStream;

            if (valueStream == null)
            {
                return null;
            }

            var viewData = CalculateValueStreamItemContent(session, valueStream.ValueStreamProject, EarnedValueKind.Costs);
            viewData.EntityId = EntityService.GetEntityId(session, valueStream);
            return viewData;
        }

        /// <summary>
        /// Workload counterpart of the costs item above, also returning the value stream's id.
        /// </summary>
        public ViewData CalculateWorkloadValueStreamItemContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var valueStream = contextEntity as ValueStream;

            if (valueStream == null)
            {
                return null;
            }

            var viewData = CalculateValueStreamItemContent(session, valueStream.ValueStreamProject, EarnedValueKind.Workload);
            viewData.EntityId = EntityService.GetEntityId(session, valueStream);
            return viewData;
        }

        /// <summary>
        /// Aggregates the current indicators of all root activities of a project into one
        /// value-stream summary. Values and estimates are summed. Indices are summed and, with
        /// several roots, averaged over the root count. With several roots the estimated completion
        /// becomes the working duration from the earliest start to the latest projected end.
        /// </summary>
        private ValueStreamsViewActivityEarnedValueViewData CalculateValueStreamItemContent(RiaSession session, Project contextProject, EarnedValueKind earnedValueKind)
        {
            var viewData = new ValueStreamsViewActivityEarnedValueViewData();
            viewData.EntityId = EntityService.GetEntityId(session, contextProject);

            // A null project yields only the EntityId, with every figure left unset.
            if (contextProject == null)
            {
                return viewData;
            }

            var workingDayCalculator = new ProjectWorkingDayCalculator(contextProject, session.GetNHibernateSession());
            viewData.CurrencyUnit = contextProject.CurrencyUnit;
            viewData.EarnedValueKind = (long)earnedValueKind;
            viewData.EarnedValue = 0;
            viewData.PlannedValue = 0;
            viewData.ActualValue = 0;
            viewData.ScheduledPerformanceIndex = 0;
            viewData.CostPerformanceIndex = 0;
            viewData.EstimateAtComplete = 0;
            viewData.EstimatedCompletion = 0;

            var rootActivities = contextProject.RootActivities.ToList();

            if (!rootActivities.Any())
            {
                return viewData;
            }

            // maxDate starts at the earliest start date and only grows with the projected ends
            // below.
            DateTime minDate = rootActivities.Min(a => a.StartDate);
            DateTime maxDate = minDate;

            foreach (var rootActivity in rootActivities)
            {
                // Special Case: Obviously there is no earned value calculated for the activity -> take plan values
                var activityKpi = this.CalculateCurrentEarnedValueDataPoint(session, rootActivity, earnedValueKind);
                // Roots without an indicator contribute planned totals to the estimates. A root
                // whose start lies in the future contributes indices of 1.0, and one not started
                // whose end has passed contributes its full planned value.
                if (activityKpi == null)
                {
                    double plannedValue;
                    if (earnedValueKind == EarnedValueKind.Costs)
                    {
                        plannedValue = this.GetTotalPlannedCosts(rootActivity);
                        viewData.EstimateAtComplete += plannedValue;
                        viewData.EstimatedCompletion += TicksToManDays(rootActivity, rootActivity.Duration);
                    }
                    else
                    {
                        plannedValue = this.TicksToManDays(rootActivity, this.GetTotalPlannedWorkloadInTicks(rootActivity));
                        viewData.EstimateAtComplete += plannedValue;
                        viewData.EstimatedCompletion += TicksToManDays(rootActivity, rootActivity.Duration);
                    }

                    if (!rootActivity.IsStarted)
                    {
                        if (rootActivity.StartDate.Date > DateTime.Now.Date)
                        {
                            viewData.ScheduledPerformanceIndex += 1.0;
                            viewData.CostPerformanceIndex += 1.0;
                            continue;
                        }

                        if (rootActivity.EndDate.Date <= DateTime.Now.Date)
                        {
                            viewData.PlannedValue += plannedValue;
                            continue;
                        }
                    }

                    continue;
                }

                double estimatedCompletionInManDays = 0;

                if (earnedValueKind == EarnedValueKind.Costs)
                {
                    viewData.EarnedValue += activityKpi.EarnedValueCosts;
                    viewData.PlannedValue += activityKpi.PlannedValueCosts;
                    viewData.ActualValue += activityKpi.ActualCosts;
                    viewData.ScheduledPerformanceIndex += activityKpi.ScheduledPerformanceIndexCosts;
                    viewData.CostPerformanceIndex += activityKpi.CostsPerformanceIndex;
                    viewData.EstimateAtComplete += activityKpi.EstimateAtCompleteCosts;
                    viewData.EstimatedCompletion += activityKpi.EstimatedCompletionCosts;

                    estimatedCompletionInManDays = activityKpi.EstimatedCompletionCosts;
                }
                else
                {
                    viewData.EarnedValue += activityKpi.EarnedValue;
                    viewData.PlannedValue += activityKpi.PlannedValue;
                    viewData.ActualValue += activityKpi.ActualWorkload;
                    viewData.ScheduledPerformanceIndex += activityKpi.ScheduledPerformanceIndex;
                    viewData.CostPerformanceIndex += activityKpi.WorkloadPerformanceIndex;
                    viewData.EstimateAtComplete += activityKpi.EstimateAtComplete;
                    viewData.EstimatedCompletion += activityKpi.EstimatedCompletion;

                    estimatedCompletionInManDays = activityKpi.EstimatedCompletion;
                }

                // The projected end is the root's start plus its estimated completion in man-days,
                // converted to ticks and laid over the project's working calendar.
                DateTime endDateInDetail = workingDayCalculator.AddDurationInTicks(rootActivity.StartDate, this.ManDaysToTicks(rootActivity, estimatedCompletionInManDays));

                if (endDateInDetail > maxDate)
                {
                    maxDate = endDateInDetail;
                }
            }

            // With one root the summed man-day estimate is kept; with several it is replaced by
            // the span in days from the scheduler.
            if (rootActivities.Count > 1)
            {
                viewData.EstimatedCompletion = ProjectDurationScheduler.CalculateDurationInDays(contextProject, workingDayCalculator, minDate, maxDate);
            }

            if (rootActivities.Count > 1)
            {
                // Example: roots with indices 1.0 (not yet started) and 0.8 average to 0.9.
                viewData.CostPerformanceIndex = viewData.CostPerformanceIndex / rootActivities.Count;
                viewData.ScheduledPerformanceIndex = viewData.ScheduledPerformanceIndex / rootActivities.Count;
            }

            return viewData;
        }

        /// <summary>
        /// Builds a tree map with one node per project. Inside a project the nodes are the projects
        /// of its recursive value streams; otherwise they are the projects of the organization and
        /// all its child organizations, without benchmark or rejected projects and without
        /// duplicates. Each node carries the value-stream summary plus planned totals, and a value
        /// stream id only in the project case.
        /// </summary>
        public ViewData CalculateTreeMapChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var instance = contextEntity as Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance;
            if (instance == null)
            {
                throw new Exception("contextEntity must be of type EarnedValueTreeMapChartInstance");
            }

            var viewData = new EarnedValueTreeMapChartInstancePaneData();
            
            viewData.EntityId = EntityService.GetEntityId(session, instance);
            viewData.Name = instance.Name;

            viewData.Nodes = new ViewDataCollection<EarnedValueTreeMapChartNodeViewData>();
            viewData.EarnedValueKind = instance.EarnedValueKind;
            viewData.ColorIndicatorValueKind = instance.ColorIndicatorValueKind;

            List<Project> projectList;

            // Use ValueStreams in case of hierarchal evaluation inside a project, else top most projects of the organisation are displayed
            List<ValueStream> valueStreamsOfContextProject = null;
            IElement parentProjectElementContext = instance.Instance.GetElementContext();
            Project parentProject = parentProjectElementContext as Project;
            if (parentProject != null)
            {
                // We have a project context. Hierarchical projects form value streams are considered here
                valueStreamsOfContextProject = parentProject.GetRecursiveValueStreams();
                // Value streams without a project are dropped before their projects are collected.
                projectList = valueStreamsOfContextProject.Where(v => v.ValueStreamProject != null).Select(v => v.ValueStreamProject).ToList();
            }
            else
            {
                // We can only have an organisation in other cases for this service
                Organization organisation = parentProjectElementContext as Organization;
                if (organisation == null)
                {
                    throw new Exception("context for chart could not be found");
                }

                projectList = organisation.WithChildren(o => o.ChildOrganizations).SelectMany(o => o.Projects).ToList();
            }

            // limit
            projectList = projectList.Where(p => p.ProjectKind != ProjectKind.Benchmark && p.ProjectStatus != ProjectStatusKind.Rejected).Distinct().ToList();

            foreach (var project in projectList)
            {
                var contextContent = this.CalculateValueStreamItemContent(session, project, (EarnedValueKind)instance.EarnedValueKind);

                var valueStreamNodeData = new EarnedValueTreeMapChartNodeViewData();
                valueStreamNodeData.EntityId = EntityService.GetEntityId(session, project);
                valueStreamNodeData.Name = project.Name;
                valueStreamNodeData.StereoTypeHierarchy = project.StereoType.GetStereoTypeHierarchy(session);
                valueStreamNodeData.ProjectStatus = project.ProjectStatus;

                if (project.CurrentState != null)
                {
                    valueStreamNodeData.ProjectCurrentStateName = project.CurrentState.Name;
                    valueStreamNodeData.ProjectCurrentStateIcon = project.CurrentState.Icon;
                }

                var projectValueStream = valueStreamsOfContextProject?.FirstOrDefault(v => v.ValueStreamProject == project);
                if (projectValueStream != null)
                {
                    valueStreamNodeData.ValueStreamId = EntityService.GetEntityId(session, projectValueStream);
                }
                valueStreamNodeData.PlannedValue = contextContent.PlannedValue;
                valueStreamNodeData.EarnedValue = contextContent.EarnedValue;
                valueStreamNodeData.ActualValue = contextContent.ActualValue;
                valueStreamNodeData.ScheduledPerformanceIndex = contextContent.ScheduledPerformanceIndex;
                valueStreamNodeData.CostPerformanceIndex = contextContent.CostPerformanceIndex;
                valueStreamNodeData.CurrencyUnit = project.CurrencyUnit;
                valueStreamNodeData.EstimatedCompletion = contextContent.EstimatedCompletion;
                valueStreamNodeData.EstimateAtComplete = contextContent.EstimateAtComplete;
                valueStreamNodeData.TotalPlannedCosts = project.RootActivities.Sum(a => a.InternalPersonalPlannedCosts);
                // Total workload sums each root's Workload in man-days, not the fixed planned
                // workload used elsewhere for scheduled activities.
                valueStreamNodeData.TotalPlannedWorkload = project.RootActivities.Sum(a => TicksToManDays(a,a.Workload));  
                viewData.Nodes.Add(valueStreamNodeData);
            }

            return viewData;
        }

        /// <summary>
        /// Recomputes the tree map when the input holds a tree-map pane whose EntityId still
        /// resolves to a chart instance, and copies InstanceId and Name from the input. The
        /// recomputation itself is driven by contextEntity; the queried instance is only checked
        /// for existence.
        /// </summary>
        public ViewData RefreshTreeMapChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var inputViewData = inputViewDatas.OfType<EarnedValueTreeMapChartInstancePaneData>().FirstOrDefault();
            if (inputViewData == null)
            {
                return null;
            }

            var instance = EntityService.QueryEntity<Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance>(session, inputViewData.EntityId);
            if (instance == null)
            {
                throw new Exception("contextEntity must be of type EarnedValueTreeMapChartInstance");
            }

            var viewData = (EarnedValueTreeMapChartInstancePaneData)CalculateTreeMapChart(session, contextEntity, inputViewDatas, filter);

            viewData.InstanceId = inputViewData.InstanceId;
            viewData.Name = inputViewData.Name;
            return viewData;
        }

        /// <summary>
        /// Workload pane whose sprint length is read from the LongResult of the first input when it
        /// is a ResultViewData, otherwise the default; values below 2 are raised to 2 by the pane
        /// builder. The context is used as an Activity directly and the name stays empty.
        /// </summary>
        public ViewData CalculateAgileEarnedValuePaneWithVariableSprintDuration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var sprintDuration = inputViewDatas.FirstOrDefault() as CoreComponent.CoreViewDatas.ResultViewData;
            var contextActivity = contextEntity as Activity;
            string name = string.Empty;
            
            long myDuration = sprintDuration == null ? DEFAULT_SPRINT_DURATION : sprintDuration.LongResult;
            
            var earnedValueKind = EarnedValueKind.Workload;
            var paneData = CalculateAgileEarnedValuePane(session, contextActivity, contextActivity, earnedValueKind, myDuration);

            paneData.Name = name;
            paneData.EarnedValueKind = (long)earnedValueKind;
            return paneData;
        }
    }
}
