/*
 * Computes project resource workload as per-day tick values of available and planned working time
 * for project users, project groups, resource requests and work with no assigned resource, and
 * converts them into the requested time unit. Chart requests come in through ExecuteCommand and
 * the CalculateProjectResourceWorkloadChart overloads, which resolve a project and a report
 * window, sum the per-day values into chart data points and, for a portfolio, merge the results of
 * every linked project. CalculateProjectResourceWorkloads and CalculateUserWorkloads return
 * per-resource and per-user day series instead of chart points. Every path first fills the private
 * entity-id lists, then loads calendars for those ids into the private dictionaries, and only then
 * runs the per-day calculations that read them, so one instance holds the state of one calculation
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using ProjectGroup = Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup;
using ProjectUser = Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser;
using User = Ixtevo.Objectif.Components.EntityComponent.Entities.User;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
	/// <summary>
	/// Implements IModelService. The fields below are per-calculation state: each public entry
	/// point overwrites them before use, and the helpers read them instead of taking them as
	/// parameters.
	/// </summary>
	public class ProjectResourceCalculationService : IModelService
	{
		/// <summary>
		/// Project-user calendars keyed by the project user's EntityId.Id string. The key set also
		/// decides which project users get available-time and planned-time entries in the chart
		/// paths.
		/// </summary>
		private Dictionary<string, ProjectUserCalendarViewData> _projectUserCalendars;
		/// <summary>
		/// User calendars keyed by the user's EntityId.Id. They are reached from a project-user
		/// calendar through its UserId, and a missing entry makes the per-project-user helpers
		/// return null instead of a dictionary.
		/// </summary>
		private Dictionary<string, UserCalendarViewData> _userCalendars;
		/// <summary>
		/// Users whose calendars are queried. In the project paths it is built in step with
		/// _projectUserEntityIds; in CalculateUserWorkloads it is a copy of the caller's list.
		/// </summary>
		private List<EntityId> _userEntityIds;
		/// <summary>
		/// Project users in scope. Their Id strings are the keys CalculateWorkloads and the result
		/// builder expect to find in the per-project-user dictionaries.
		/// </summary>
		private List<EntityId> _projectUserEntityIds;
		/// <summary>
		/// Project groups in scope; CalculatePlannedWorkingTimesForGroupMembers and the group
		/// result step iterate this list.
		/// </summary>
		private List<EntityId> _projectGroupEntityIds;
		/// <summary>
		/// Resource requests in scope; CalculateWorkloads and the guarded request query read it.
		/// </summary>
		private List<EntityId> _resourceRequestEntityIds;

		/// <summary>
		/// Dispatches by operation id. Only "CalculateProjectResourceWorkloadChart" is recognised,
		/// and any other id, null included, throws, so a null result only ever comes from the chart
		/// method itself. The filter argument is passed along, but the chart overloads it reaches
		/// do not read it.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			ViewData result = null;

			if (operationId == "CalculateProjectResourceWorkloadChart")
			{
				result = CalculateProjectResourceWorkloadChart(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}

			return result;
		}

		/// <summary>
		/// Chooses the chart variant from the runtime type of contextEntity: a chart instance
		/// supplies its own settings, while a project uses query info only when inputViewDatas
		/// holds exactly one item of that type. Any other type, or a null context, yields null
		/// rather than an error.
		/// </summary>
		public ViewData CalculateProjectResourceWorkloadChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			if (contextEntity == null)
			{
				return null;
			}

			if (contextEntity is ProjectResourceWorkloadChartInstance)
			{
				// Calculate resource workload chart for the given execution context
				return CalculateProjectResourceWorkloadChart(session, (ProjectResourceWorkloadChartInstance)contextEntity);
			}

			if (contextEntity is Project)
			{
				// Count() and First() each enumerate inputViewDatas, so it is walked more than
				// once. Two items, or one item of another type, fall through to the default
				// project chart.
				if (inputViewDatas != null && inputViewDatas.Count() == 1 && inputViewDatas.First() is QueryProjectResourceWorkloadChartViewInfoData)
				{
					// Calculate resource workload chart for the given query info
					return CalculateProjectResourceWorkloadChart(session, (Project)contextEntity, (QueryProjectResourceWorkloadChartViewInfoData)inputViewDatas.First());
				}

				// Calculate default resource workload chart for project
				return CalculateProjectResourceWorkloadChart(session, (Project)contextEntity);
			}

			return null;
		}

		/// <summary>
		/// Default chart for a project: no activity or group context and no report window, so the
		/// calculation spans the project's start to end date, with continuous data points expressed
		/// in hours.
		/// </summary>
		public ViewData CalculateProjectResourceWorkloadChart(RiaSession session, Project project)
		{
			const DataPointInterval dataPointInterval = DataPointInterval.Continuous;
			const TimeUnit resultTimeUnit = TimeUnit.Hour;

			var resultViewData = CalculateProjectWorkloadChartData(session, project, null, null, resultTimeUnit, null, null, dataPointInterval);
			// Identity, name, unit and interval are set here rather than in
			// CreateResultChartViewData, which only fills the report dates and the data points.
			resultViewData.EntityId = EntityService.GetEntityId(session, project);
			resultViewData.Name = project.Name;
			resultViewData.WorkingTimeUnit = resultTimeUnit;
			resultViewData.DataPointInterval = (long)dataPointInterval;

			return resultViewData;
		}

		/// <summary>
		/// Same as the default chart, but the point interval and report window come from the query
		/// info, and its ChartInstanceId is copied back into InstanceId of the result.
		/// </summary>
		public ViewData CalculateProjectResourceWorkloadChart(RiaSession session, Project project, QueryProjectResourceWorkloadChartViewInfoData queryInfo)
		{
			// The stored interval is a number cast to the enum; the cast itself does not check
			// that the value is a defined member.
			var dataPointInterval = (DataPointInterval)queryInfo.DataPointInterval;
			const TimeUnit resultTimeUnit = TimeUnit.Hour;

			var resultViewData = CalculateProjectWorkloadChartData(session, project, null, null, resultTimeUnit, queryInfo.ReportMinDate, queryInfo.ReportMaxDate, dataPointInterval);
			resultViewData.EntityId = EntityService.GetEntityId(session, project);
			resultViewData.Name = project.Name;
			resultViewData.WorkingTimeUnit = resultTimeUnit;
			resultViewData.DataPointInterval = (long)dataPointInterval;
			resultViewData.InstanceId = queryInfo.ChartInstanceId;

			return resultViewData;
		}

		/// <summary>
		/// Chart defined by a stored chart instance. The element context of its package must be a
		/// Project, otherwise this throws; the instance's context activity, project group, report
		/// window and point interval then narrow the calculation.
		/// </summary>
		public ViewData CalculateProjectResourceWorkloadChart(RiaSession session, ProjectResourceWorkloadChartInstance chartInstance)
		{
			var project = chartInstance.Package.GetElementContext(session) as Project;
			if (project == null)
			{
				throw new Exception("Project could not be found");
			}

			const TimeUnit resultTimeUnit = TimeUnit.Hour;

			DateTime reportMinDate;
			DateTime reportMaxDate;
			// Resolves the report dates first, because the instance may store only a count and a
			// unit for the end date instead of an absolute date.
			GetReportDates(chartInstance, out reportMinDate, out reportMaxDate);

			var resultViewData = CalculateProjectWorkloadChartData(session, project, chartInstance.ContextActivity, chartInstance.ProjectGroup, resultTimeUnit, reportMinDate, reportMaxDate, (DataPointInterval)chartInstance.DataPointInterval);
			// Unlike the project overloads, identity and name come from the chart instance, not
			// from the project.
			resultViewData.EntityId = EntityService.GetEntityId(session, chartInstance);
			resultViewData.Name = chartInstance.Name;
			resultViewData.WorkingTimeUnit = resultTimeUnit;
			resultViewData.DataPointInterval = chartInstance.DataPointInterval;
			return resultViewData;
		}

		/// <summary>
		/// Routes to the portfolio merge only when neither an activity nor a group context is given
		/// and the project contains at least one value stream with a linked project. Any context
		/// always restricts the calculation to this one project.
		/// </summary>
		private ProjectResourceWorkloadChartViewData CalculateProjectWorkloadChartData(RiaSession session, Project project, Activity contextActivity, ProjectGroup projectGroup, TimeUnit resultTimeUnit, DateTime? reportMinDate, DateTime? reportMaxDate, DataPointInterval dataPointInterval)
		{
			// For portfolio projects: if no specific context is specified, then all activities with their corresponding resources from the portfolio hierarchy are used for the calculation
			if (contextActivity == null && projectGroup == null)
			{
				if (project.ContainedValueStreams.Where(v => v.ValueStreamProject != null).Any())
				{
					return CalculateChartDataForPortfolio(session, project, resultTimeUnit, reportMinDate, reportMaxDate, dataPointInterval);
				}
			}

			// For project or if a context is specified, then use standard calculation
			return CalculateChartDataForProject(session, project.Id, contextActivity, projectGroup, resultTimeUnit, reportMinDate, reportMaxDate, dataPointInterval);
		}

		/// <summary>
		/// Calculates each project of the portfolio separately and folds the results into the first
		/// one. The set is every project linked through the recursive value streams plus the
		/// portfolio itself, de-duplicated, so the portfolio's own activities count once. Data
		/// points are matched by ReportDateTime: equal dates are summed field by field, and new
		/// dates are appended to the end of the collection without re-sorting. The report window
		/// widens to cover every project. The result is never null, because the portfolio itself is
		/// always in the list.
		/// </summary>
		private ProjectResourceWorkloadChartViewData CalculateChartDataForPortfolio(RiaSession session, Project portfolio, TimeUnit resultTimeUnit, DateTime? reportMinDate, DateTime? reportMaxDate, DataPointInterval dataPointInterval)
		{
			var projects = portfolio.GetRecursiveValueStreams().Where(v => v.ValueStreamProject != null).Select(v => v.ValueStreamProject).ToList();
			projects.Add(portfolio);
			var allProjects = projects.Distinct().ToList();

			ProjectResourceWorkloadChartViewData resultViewData = null;
			Dictionary<DateTime, ProjectResourceWorkloadDataPointViewData> resultDataPointsPerDay = null;
			foreach (var p in allProjects)
			{
				var viewData = CalculateChartDataForProject(session, p.Id, null, null, resultTimeUnit, reportMinDate, reportMaxDate, dataPointInterval);

				if (resultViewData == null)
				{
					// This is the first project -> create result data
					resultViewData = viewData;
					// ToDictionary needs distinct ReportDateTime values within one result, and a
					// duplicate would throw. The dictionary and the returned collection share the
					// same point objects, so adding into a dictionary entry also updates the
					// returned collection.
					resultDataPointsPerDay = viewData.ResourceWorkloadDataPoints.Items.ToDictionary(dp => dp.ReportDateTime);
				}
				else
				{
					// All except first project -> extend result data
					if (viewData.ReportMinDate < resultViewData.ReportMinDate)
					{
						resultViewData.ReportMinDate = viewData.ReportMinDate;
					}

					if (viewData.ReportMaxDate > resultViewData.ReportMaxDate)
					{
						resultViewData.ReportMaxDate = viewData.ReportMaxDate;
					}

					foreach (var dataPoint in viewData.ResourceWorkloadDataPoints.Items)
					{
						ProjectResourceWorkloadDataPointViewData existingDataPoint;
						if (resultDataPointsPerDay.TryGetValue(dataPoint.ReportDateTime, out existingDataPoint))
						{
							// The totals are summed rather than recomputed. They still equal the
							// sum of their parts, because each source point was built with that
							// relation in CreateResultChartViewData.
							existingDataPoint.TotalPlannedWorkingTime += dataPoint.TotalPlannedWorkingTime;
							existingDataPoint.PlannedWorkingTimeUsers += dataPoint.PlannedWorkingTimeUsers;
							existingDataPoint.PlannedWorkingTimeGroups += dataPoint.PlannedWorkingTimeGroups;
							existingDataPoint.PlannedWorkingTimeResourceRequests += dataPoint.PlannedWorkingTimeResourceRequests;
							existingDataPoint.PlannedWorkingTimePlannedWork += dataPoint.PlannedWorkingTimePlannedWork;

							existingDataPoint.TotalAvailableWorkingTime += dataPoint.TotalAvailableWorkingTime;
							existingDataPoint.AvailableWorkingTimeUsers += dataPoint.AvailableWorkingTimeUsers;
							existingDataPoint.AvailableWorkingTimeResourceRequests += dataPoint.AvailableWorkingTimeResourceRequests;
						}
						else
						{
							// A date that only a later project produces takes that project's own
							// point object, and any further project with the same date adds into
							// it.
							resultDataPointsPerDay.Add(dataPoint.ReportDateTime, dataPoint);
							resultViewData.ResourceWorkloadDataPoints.Add(dataPoint);
						}
					}
				}
			}

			return resultViewData;
		}

		/// <summary>
		/// Computes chart data for one project over two windows. The calculation window is the
		/// report dates clamped to the project's start and end and is where times are computed; the
		/// result window is the raw report dates and is where points are emitted. The entity-id
		/// lists and calendars are then loaded into the fields, available and planned times are
		/// computed per resource and day, and the branch on contextActivity, projectGroup or
		/// neither decides which resources contribute.
		/// </summary>
		private ProjectResourceWorkloadChartViewData CalculateChartDataForProject(RiaSession session, long projectId, Activity contextActivity, ProjectGroup projectGroup, TimeUnit resultTimeUnit, DateTime? reportMinDate, DateTime? reportMaxDate, DataPointInterval dataPointInterval)
		{
			// Query calendar relevant data and calculate planning period of the project
			var projectEntityId = TreeQueryDataReader.GetEntityId<Project>(projectId);
			var projectCalendar = TreeQueryDataReader.QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityId);
			// Dates are truncated to midnight so that every per-day dictionary uses date-only keys
			// and lookups by date.Date match.
			var calculationMinDate = reportMinDate.HasValue ? reportMinDate.Value.Date : projectCalendar.ProjectStartDate.Date;
			var calculationMaxDate = reportMaxDate.HasValue ? reportMaxDate.Value.Date : projectCalendar.ProjectEndDate.Date;

			// Ensure the calculation dates are within the project dates
			if (calculationMinDate < projectCalendar.ProjectStartDate.Date)
			{
				calculationMinDate = projectCalendar.ProjectStartDate.Date;
			}
			if (calculationMaxDate > projectCalendar.ProjectEndDate.Date)
			{
				calculationMaxDate = projectCalendar.ProjectEndDate.Date;
			}

			// If report dates are available, then use them to only calculate for the report dates; otherwise use calculation dates
			var resultMinDate = reportMinDate.HasValue ? reportMinDate.Value.Date : calculationMinDate;
			var resultMaxDate = reportMaxDate.HasValue ? reportMaxDate.Value.Date : calculationMaxDate;

			// Get activity resources for project users (if no context specified)
			var workloadRetrievalFilters = CreateWorkloadActivityFilter(calculationMinDate, calculationMaxDate);
			var projectData = TreeQueryDataReader.QueryTreeViewData<ProjectResourceWorkloadCalculationViewData>(session, projectEntityId, workloadRetrievalFilters);

			// Must run before QueryUserCalendars, which queries calendars for the id lists filled
			// here; which lists are filled depends on the context.
			InitEntityIdLists(session, projectData, projectGroup, contextActivity);

			// Query user calendar data
			QueryUserCalendars(session, projectData);

			// Calculation of available working times per resource and day
			var availableWorkingTimesForProjectUsers = GetProjectUserAvailableWorkingTimes(calculationMinDate, calculationMaxDate, projectCalendar);

			var availableWorkingTimesForResourceRequests = GetResourceRequestAvailableWorkingTimes(projectData, calculationMinDate, calculationMaxDate, projectCalendar);

			// Calculation of planned working times per group and day
			Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectUsers;
			Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForResourceRequests;
			Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectGroups;
			Dictionary<DateTime, double> plannedWorkingTimesForUnspecifiedResource;

			// Activity context: finds the context activity's view data in the queried tree by
			// comparing string ids, then computes every category only from that activity's
			// subtree.
			if (contextActivity != null)
			{
				// Contextual resource workload calculation for a specific activity

				// Determine activity data
				ActivityWorkloadCalculationViewData activityData = null;
				foreach (var rootActivity in projectData.RootActivities.Items)
				{
					// WithChildren flattens a root and all its descendants, and the first match
					// wins. If no root contains the activity, every planned dictionary stays empty
					// while the available times are still reported.
					activityData = rootActivity.WithChildren(a => a.ChildActivities.Items).ToList().FirstOrDefault(a => a.EntityId.Id == contextActivity.Id.ToString());

					if (activityData != null)
					{
						break;
					}
				}

				if (activityData != null)
				{
					plannedWorkingTimesForProjectUsers = GetPlannedWorkingTimesForProjectUsers(activityData, calculationMinDate, calculationMaxDate, projectCalendar);
					plannedWorkingTimesForResourceRequests = GetPlannedWorkingTimesForResourceRequests(session, activityData, contextActivity, calculationMinDate, calculationMaxDate, projectCalendar);
					plannedWorkingTimesForProjectGroups = GetPlannedWorkingTimesForProjectGroups(projectData, activityData, calculationMinDate, calculationMaxDate, projectCalendar);
					plannedWorkingTimesForUnspecifiedResource = GetPlannedWorkingTimesForUnspecifiedResource(activityData, projectEntityId, calculationMinDate, calculationMaxDate, projectCalendar);
				}
				else
				{
					plannedWorkingTimesForProjectUsers = new Dictionary<string, Dictionary<DateTime, double>>();
					plannedWorkingTimesForResourceRequests = new Dictionary<string, Dictionary<DateTime, double>>();
					plannedWorkingTimesForProjectGroups = new Dictionary<string, Dictionary<DateTime, double>>();
					plannedWorkingTimesForUnspecifiedResource = new Dictionary<DateTime, double>();
				}
			}
			else if (projectGroup != null)
			{
				// Contextual resource workload calculation for a specific project group

				availableWorkingTimesForResourceRequests = new Dictionary<string, Dictionary<DateTime, double>>();

				// Group context: resource requests are left out on both the available and the
				// planned side, and the unspecified resource gets no planned time. Planned time is
				// computed for the group's direct project-user members only, while
				// InitEntityIdLists also included the users of nested groups.
				plannedWorkingTimesForProjectUsers = GetPlannedWorkingTimesForProjectUsers(projectData, projectGroup, calculationMinDate, calculationMaxDate, projectCalendar);
				plannedWorkingTimesForResourceRequests = new Dictionary<string, Dictionary<DateTime, double>>();
				plannedWorkingTimesForProjectGroups = GetPlannedWorkingTimesForProjectGroup(projectData, projectGroup, calculationMinDate, calculationMaxDate, projectCalendar);
				plannedWorkingTimesForUnspecifiedResource = new Dictionary<DateTime, double>();

				var groupsCalculationViewData = QueryProjectGroupsCalculationData(session, projectEntityId);

				// Inverts the group-to-user percentages into user-to-group, so each user's
				// available time can be scaled by its share in this group. Nested groups are
				// counted here with a base availability of 1.0.
				var relativeUserAssignmentsPerGroup = CalculateRelativeGroupAssignmentPerUser(groupsCalculationViewData.ProjectGroups.Items);

				if (relativeUserAssignmentsPerGroup != null)
				{
					// Replaces the unscaled available times computed above: each selected user now
					// contributes only its percentage in this group, and a user with no share in
					// it contributes zero.
					availableWorkingTimesForProjectUsers = GetProjectUserAvailableWorkingTimesInGroup(projectGroup.Id.ToString(), calculationMinDate, calculationMaxDate, projectCalendar, relativeUserAssignmentsPerGroup);
				}
			}
			else
			{
				// No context: all users, requests and groups of the project, plus activity
				// resources with no resource, which are matched against the project calendar's id.
				plannedWorkingTimesForProjectUsers = GetPlannedWorkingTimesForProjectUsers(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
				plannedWorkingTimesForResourceRequests = GetPlannedWorkingTimesForResourceRequests(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
				plannedWorkingTimesForProjectGroups = GetPlannedWorkingTimesForProjectGroups(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
				plannedWorkingTimesForUnspecifiedResource = GetPlannedWorkingTimesForUnspecifiedResource(projectData, projectEntityId, calculationMinDate, calculationMaxDate, projectCalendar);
			}

			// Both windows are passed on: points are generated for the result window but only
			// filled where they overlap the calculation window.
			return CreateResultChartViewData(resultMinDate, resultMaxDate, calculationMinDate, calculationMaxDate, dataPointInterval, resultTimeUnit, availableWorkingTimesForProjectUsers, availableWorkingTimesForResourceRequests, plannedWorkingTimesForProjectUsers, plannedWorkingTimesForResourceRequests, plannedWorkingTimesForProjectGroups, plannedWorkingTimesForUnspecifiedResource);
		}

		/// <summary>
		/// Resolves the report window of a chart instance. The start is ReportMinDate or, when that
		/// is unset, today's local date. An absolute ReportMaxDate wins; otherwise the end is
		/// derived from the start using a relative count and unit, and an unrecognised unit leaves
		/// the end equal to the start.
		/// </summary>
		private void GetReportDates(ProjectResourceWorkloadChartInstance chartInstance, out DateTime reportMinDate, out DateTime reportMaxDate)
		{
			var today = DateTime.Now;
			var currentDate = today.Date;

			// A stored ReportMinDate keeps its time of day here; it is truncated later, in
			// CalculateChartDataForProject.
			var reportMinDateBase = chartInstance.ReportMinDate.HasValue ? chartInstance.ReportMinDate.Value : currentDate;
			var reportMaxDateCalculated = reportMinDateBase;

			// An absolute end date returns at once and ignores the relative count and unit.
			if (chartInstance.ReportMaxDate.HasValue)
			{
				// Absolute report max date
				reportMaxDateCalculated = chartInstance.ReportMaxDate.Value;

				reportMinDate = reportMinDateBase;
				reportMaxDate = reportMaxDateCalculated;
				return;
			}

			// Relative max date
			switch ((RelativeIntervalTimeUnit)chartInstance.ReportMaxDateRelativeIntervalTimeUnit)
			{
				// Example: a count of 5 ends five days after the start, giving a six-day inclusive
				// window, because the result loops include both ends.
				case RelativeIntervalTimeUnit.Day:
					{
						// Reference date + count days
						reportMaxDateCalculated = reportMinDateBase.AddDays(chartInstance.ReportMaxDateRelativeIntervalCount);
						break;
					}
				case RelativeIntervalTimeUnit.Week:
					{
						// First day of reference week (Saturday) + count weeks - 1 * 7 days per week - Calculated End date = Friday of the last selected week
						var reportMinDateBaseFirstDayOfWeek = DateTimeUtil.GetFirstDayOfWeek(reportMinDateBase);
						// Example: a count of 2 ends 13 days after the first day of the start's
						// week, the last day of the second week. A count of 0 ends the day before
						// that week begins, which lies before the start and leaves an empty
						// window.
						reportMaxDateCalculated = reportMinDateBaseFirstDayOfWeek.AddDays((7 * chartInstance.ReportMaxDateRelativeIntervalCount) - 1);
						break;
					}
				case RelativeIntervalTimeUnit.Month:
					{
						// Beginning of the reference month + count months - 1 + end of the month
						var reportMinDateBaseFirstDayOfMonth = DateTimeUtil.GetFirstDayOfMonth(reportMinDateBase);
						// Example: a count of 3 moves two months on from the first day of the
						// start's month and takes that month's last day, so the window covers
						// three calendar months. The count is cast to int for AddMonths.
						reportMaxDateCalculated = DateTimeUtil.GetLastDayOfMonth(reportMinDateBaseFirstDayOfMonth.AddMonths((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));
						break;
					}
				// Same scheme by years: a count of 1 ends on the last day of the start's own year,
				// and a count of 2 on the last day of the following year.
				case RelativeIntervalTimeUnit.Year:
					{
						// Beginning of the reference year + count year - 1 + end of the year
						reportMaxDateCalculated = DateTimeUtil.GetLastDayOfYear(DateTimeUtil.GetFirstDayOfYear(reportMinDateBase).AddYears((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));
						break;
					}
			}

			reportMinDate = reportMinDateBase;
			reportMaxDate = reportMaxDateCalculated;
		}

		/// <summary>
		/// Turns the per-resource, per-day tick dictionaries into chart points. ReportDateUtil
		/// supplies the point end dates for the result window, and each point covers the days from
		/// the day after the previous point, or from the result start, through its own date,
		/// inclusive. A point is zeroed when it ends before the calculation window or starts after
		/// it. Otherwise each category is summed over the point's days and converted from ticks to
		/// resultTimeUnit, and the totals are sums of the converted parts.
		/// </summary>
		private ProjectResourceWorkloadChartViewData CreateResultChartViewData(DateTime resultMinDate, DateTime resultMaxDate, DateTime calculationMinDate, DateTime calculationMaxDate, DataPointInterval dataPointInterval, TimeUnit resultTimeUnit, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForProjectUsers, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForResourceRequests, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectUsers, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForResourceRequests, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectGroups, Dictionary<DateTime, double> plannedWorkingTimesForUnspecifiedResource)
		{
			var resultViewData = new ProjectResourceWorkloadChartViewData
			{
				ReportMinDate = resultMinDate,
				ReportMaxDate = resultMaxDate,
			};

			var dataPoints = new List<ProjectResourceWorkloadDataPointViewData>();
			var resultDateTimes = ReportDateUtil.GetReportDataPoints(resultMinDate, resultMaxDate, dataPointInterval);

			var reportStartDateTime = resultMinDate;
			foreach (var dateTime in resultDateTimes)
			{
				// Create data points
				var dataPoint = new ProjectResourceWorkloadDataPointViewData();
				dataPoint.ReportStartDateTime = reportStartDateTime;
				dataPoint.ReportDateTime = dateTime;

				// Example: with a calculation window of day 10 to day 50, a point covering day 5
				// to day 11 overlaps and is filled. Days 5 to 9 add nothing, because no dictionary
				// holds entries for days outside the calculation window.
				if ((dateTime < calculationMinDate) || (reportStartDateTime > calculationMaxDate))
				{
					// Empty if datapointperiod is outside of planning period

					// 1. AvailableWorkingTimeInDataPoint = 0
					// 2. PlannedWorkingTimeInDataPoint = 0
					dataPoint.AvailableWorkingTimeUsers = 0;
					dataPoint.AvailableWorkingTimeResourceRequests = 0;
					dataPoint.TotalAvailableWorkingTime = 0;
					dataPoint.PlannedWorkingTimeUsers = 0;
					dataPoint.PlannedWorkingTimeResourceRequests = 0;
					dataPoint.PlannedWorkingTimeGroups = 0;
					dataPoint.PlannedWorkingTimePlannedWork = 0;
					dataPoint.TotalPlannedWorkingTime = 0;
				}
				else
				{
					// 1. AvailableWorkingTimeInDataPoint = Sum(ResourceWorkloadsPerDay.AvailableWorkingTimePerDay)
					dataPoint.AvailableWorkingTimeUsers = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(availableWorkingTimesForProjectUsers, reportStartDateTime, dateTime), resultTimeUnit);
					dataPoint.AvailableWorkingTimeResourceRequests = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(availableWorkingTimesForResourceRequests, reportStartDateTime, dateTime), resultTimeUnit);
					// Converting each part before adding keeps the totals equal to the sum of the
					// shown parts, with no separate rounding step.
					dataPoint.TotalAvailableWorkingTime = dataPoint.AvailableWorkingTimeUsers + dataPoint.AvailableWorkingTimeResourceRequests;

					// 2. PlannedWorkingTimeInDataPoint: Sum(ResourceWorkloadsPerDay.PlannedWorkingTimePerDay)
					dataPoint.PlannedWorkingTimeUsers = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(plannedWorkingTimesForProjectUsers, reportStartDateTime, dateTime), resultTimeUnit);
					dataPoint.PlannedWorkingTimeResourceRequests = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(plannedWorkingTimesForResourceRequests, reportStartDateTime, dateTime), resultTimeUnit);
					dataPoint.PlannedWorkingTimeGroups = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(plannedWorkingTimesForProjectGroups, reportStartDateTime, dateTime), resultTimeUnit);
					dataPoint.PlannedWorkingTimePlannedWork = TickCalculator.ConvertTicksInTimeUnit(GetTotalWorkingTime(plannedWorkingTimesForUnspecifiedResource, reportStartDateTime, dateTime), resultTimeUnit);
					// The planned total includes work with no assigned resource, while the
					// available total only has users and requests; groups and the unspecified
					// resource add no capacity of their own here.
					dataPoint.TotalPlannedWorkingTime = dataPoint.PlannedWorkingTimeUsers + dataPoint.PlannedWorkingTimeResourceRequests + dataPoint.PlannedWorkingTimeGroups + dataPoint.PlannedWorkingTimePlannedWork;
				}

				dataPoints.Add(dataPoint);

				// The next point starts the day after this one ends, so consecutive points tile
				// the result window without gaps or overlap.
				reportStartDateTime = dateTime.AddDays(1);
			}

			resultViewData.ResourceWorkloadDataPoints = new ViewDataCollection<ProjectResourceWorkloadDataPointViewData>(dataPoints);

			return resultViewData;
		}

		/// <summary>
		/// Sums every resource's ticks over the inclusive day range; a resource whose dictionary is
		/// null contributes zero through the single-day overload.
		/// </summary>
		private double GetTotalWorkingTime(Dictionary<string, Dictionary<DateTime, double>> workingTimesPerDayPerResource, DateTime minDate, DateTime maxDate)
		{
			var totalTime = 0.0;

			foreach (var workingTimesPerDay in workingTimesPerDayPerResource)
			{
				totalTime += GetTotalWorkingTime(workingTimesPerDay.Value, minDate, maxDate);
			}

			return totalTime;
		}

		/// <summary>
		/// Inclusive on both ends, with one lookup per day. If minDate is later than maxDate the
		/// loop does not run and the sum is 0.
		/// </summary>
		private double GetTotalWorkingTime(Dictionary<DateTime, double> workingTimesPerDay, DateTime minDate, DateTime maxDate)
		{
			var totalTime = 0.0;

			for (var date = minDate; date <= maxDate; date = date.AddDays(1))
			{
				totalTime += GetTotalWorkingTime(workingTimesPerDay, date);
			}

			return totalTime;
		}

		/// <summary>
		/// Looks up by date only, so callers may pass a DateTime with a time part. A null
		/// dictionary or a missing day counts as zero, which lets sparse dictionaries stand for
		/// days without work.
		/// </summary>
		private double GetTotalWorkingTime(Dictionary<DateTime, double> workingTimesPerDay, DateTime dateTime)
		{
			double totalTime;
			if (workingTimesPerDay != null && workingTimesPerDay.TryGetValue(dateTime.Date, out totalTime))
			{
				return totalTime;
			}

			return 0.0;
		}

		/// <summary>
		/// Capacity left per day for work with no assigned resource: the positive remaining
		/// capacity of all project users, plus that of all resource requests, minus what the groups
		/// have planned, with each group's planned time capped at its own available time. Example:
		/// users have 10 h left, requests 2 h, and one group plans 5 h but has only 4 h available,
		/// so the day gets 10 + 2 - 4 = 8 h. Every day of the range gets an entry.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForUnspecifiedResource(DateTime dateFrom, DateTime dateTo, Dictionary<string, Dictionary<DateTime, double>> workloadsForProjectUsers, Dictionary<string, Dictionary<DateTime, double>> workloadsForResourceRequests, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForGroups, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForProjectGroups)
		{
			var availableWorkingTimes = new Dictionary<DateTime, double>();

			var dateTimesForUsers = GetAvailableWorkingTimes(dateFrom, dateTo, workloadsForProjectUsers);
			var dateTimesForResourceRequests = GetAvailableWorkingTimes(dateFrom, dateTo, workloadsForResourceRequests);

			// Reads _projectGroupEntityIds, so the group list and both group dictionaries must
			// come from the same calculation.
			var plannedWorkingTimesForMembers = CalculatePlannedWorkingTimesForGroupMembers(availableWorkingTimesForProjectGroups, plannedWorkingTimesForGroups, _projectGroupEntityIds, dateFrom, dateTo);

			for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
			{
				var totalAvailableWorkingTimeForDay = GetTotalWorkingTime(dateTimesForUsers, date) + GetTotalWorkingTime(dateTimesForResourceRequests, date) - GetTotalWorkingTime(plannedWorkingTimesForMembers, date);
				availableWorkingTimes.Add(date.Date, totalAvailableWorkingTimeForDay);
			}

			return availableWorkingTimes;
		}

		/// <summary>
		/// For each listed group and day, takes the smaller of planned and available time and sums
		/// it over the groups, so a group planned beyond its capacity only counts up to that
		/// capacity. Every id in resourceEntityIds must be a key of both dictionaries, because the
		/// indexer throws otherwise. An empty list yields an empty dictionary, which reads as zero
		/// on every day.
		/// </summary>
		private Dictionary<DateTime, double> CalculatePlannedWorkingTimesForGroupMembers(Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForGroups, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForGroups, List<EntityId> resourceEntityIds, DateTime dateFrom, DateTime dateTo)
		{
			var plannedWorkingTimesForGroupMembers = new Dictionary<DateTime, double>();

			foreach (var resourceEntityId in resourceEntityIds)
			{
				var availableWorkingTimesForGroup = availableWorkingTimesForGroups[resourceEntityId.Id];
				var plannedWorkingTimesForGroup = plannedWorkingTimesForGroups[resourceEntityId.Id];

				for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
				{
					var totalAvailableWorkingTimeForDay = GetTotalWorkingTime(availableWorkingTimesForGroup, date);
					// Example: 6 h planned against 4 h available counts 4 h; 3 h planned against 4
					// h available counts 3 h.
					var totalPlannedWorkingTimeForDay = Math.Min(GetTotalWorkingTime(plannedWorkingTimesForGroup, date), totalAvailableWorkingTimeForDay);

					if (plannedWorkingTimesForGroupMembers.ContainsKey(date.Date))
					{
						plannedWorkingTimesForGroupMembers[date.Date] += totalPlannedWorkingTimeForDay;
					}
					else
					{
						plannedWorkingTimesForGroupMembers[date.Date] = totalPlannedWorkingTimeForDay;
					}
				}
			}

			return plannedWorkingTimesForGroupMembers;
		}

		/// <summary>
		/// Per day, sums only the resources whose value on that day is positive, so an overbooked
		/// resource with negative remaining time cannot cancel another's free time. Example: +3 h
		/// and -2 h give 3 h, not 1 h. Every day of the range gets an entry, zero when nobody is
		/// free.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimes(DateTime dateFrom, DateTime dateTo, Dictionary<string, Dictionary<DateTime, double>> workloadsForResources)
		{
			var availableWorkingTimesPerDay = new Dictionary<DateTime, double>();
			for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
			{
				double totalAvailableTime = 0;
				foreach (var availableWorkingTimes in workloadsForResources)
				{
					var availableWorkingTime = GetTotalWorkingTime(availableWorkingTimes.Value, date.Date);

					if (availableWorkingTime <= 0)
					{
						// Only consider positive available working times
						continue;
					}

					totalAvailableTime += availableWorkingTime;
				}

				availableWorkingTimesPerDay.Add(date.Date, totalAvailableTime);
			}

			return availableWorkingTimesPerDay;
		}

		/// <summary>
		/// Builds available time per group from the users' remaining capacity and their percentage
		/// in that group. Groups with no entry in the percentage map are left out of the result, so
		/// later lookups for them find nothing.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetAvailableWorkingTimesForProjectGroups(IEnumerable<ProjectGroupCalculationViewData> systemGroups, DateTime dateFrom, DateTime dateTo, Dictionary<string, Dictionary<string, double>> relativeUserAssignmentsPerGroup, Dictionary<string, Dictionary<DateTime, double>> workloadsForProjectUsers)
		{
			var workloadsForProjectGroups = new Dictionary<string, Dictionary<DateTime, double>>();

			// workloadsForProjectUsers are calculated without consideration of the project groups -> calculate these workloads in consideration of project groups
			foreach (var systemGroup in systemGroups)
			{
				Dictionary<string, double> relativeUserAssignmentsForGroup;
				if (relativeUserAssignmentsPerGroup.TryGetValue(systemGroup.EntityId.Id, out relativeUserAssignmentsForGroup))
				{
					var workloadsForProjectUsersInGroupContext = GetAvailableWorkingTimesForProjectGroup(dateFrom, dateTo, systemGroup.EntityId.Id, relativeUserAssignmentsForGroup, workloadsForProjectUsers);
					workloadsForProjectGroups.Add(systemGroup.EntityId.Id, workloadsForProjectUsersInGroupContext);
				}
			}

			return workloadsForProjectGroups;
		}

		/// <summary>
		/// Example: a user with 8 h left on a day and a share of 60 in this group adds 4.8 h,
		/// because the share is a percentage and is divided by 100. A user with 0 h or less that
		/// day adds nothing and creates no entry. Users in the percentage map without a workload
		/// dictionary are skipped, and days with no contributor stay absent, which
		/// GetTotalWorkingTime reads as zero.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForProjectGroup(DateTime dateFrom, DateTime dateTo, string projectGroupId, Dictionary<string, double> relativeUserAssignmentsForGroup, Dictionary<string, Dictionary<DateTime, double>> workloadsForProjectUsers)
		{
			var availableWorkingTimesForGroup = new Dictionary<DateTime, double>();

			foreach (var relativeUserAssignment in relativeUserAssignmentsForGroup)
			{
				var userId = relativeUserAssignment.Key;
				var relativeUserAssignmentValue = relativeUserAssignment.Value;

				Dictionary<DateTime, double> availableWorkingTimesForUser;

				// workloadsForProjectUsers contains all workloads irrespective of groups or resource requests -> only take workloads of considered users
				if (workloadsForProjectUsers.TryGetValue(userId, out availableWorkingTimesForUser))
				{
					for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
					{
						var availableWorkingTimeForUserForDay = GetTotalWorkingTime(availableWorkingTimesForUser, date);

						if (availableWorkingTimeForUserForDay <= 0)
						{
							// Only consider positive available working times
							continue;
						}

						// Take relative group assignment into account (if user is member of group)
						var availableWorkingTimeForGroupAndUserForDay = availableWorkingTimeForUserForDay * relativeUserAssignmentValue / 100;

						if (availableWorkingTimesForGroup.ContainsKey(date.Date))
						{
							availableWorkingTimesForGroup[date.Date] += availableWorkingTimeForGroupAndUserForDay;
						}
						else
						{
							availableWorkingTimesForGroup[date.Date] = availableWorkingTimeForGroupAndUserForDay;
						}
					}
				}
			}

			return availableWorkingTimesForGroup;
		}

		/// <summary>
		/// Maps each group id to the percentage each project user contributes to it, following
		/// nested groups. With considerTopMostGroupAvailability, a group's base is 1 minus the
		/// share it has already given to the groups that contain it; without it every base is 1.0.
		/// Example: group B sits with 0.4 inside group A, so B's base is 0.6 and a user with 1.0 in
		/// B gets 60 for B, while A counts the same user at 40 through B.
		/// </summary>
		private Dictionary<string, Dictionary<string, double>> CalculateRelativeUserAssignmentPerGroup(IEnumerable<ProjectGroupCalculationViewData> projectGroups, bool considerTopMostGroupAvailability)
		{
			var projectGroupsList = projectGroups.ToList();
			var userAssignments = new Dictionary<string, Dictionary<string, double>>();

			foreach (var projectGroup in projectGroupsList)
			{
				var availabilityOfGroupInParent = 1.0;

				if (considerTopMostGroupAvailability)
				{
					// Get availability of top most group directly in relation with its parent group
					var groupsContainingProjectGroup = projectGroupsList.SelectMany(g => g.GroupMembers.Items).Where(m => m.MemberGroup != null && m.MemberGroup.EntityId.EqualsIgnoreVersion(projectGroup.EntityId));
					// Memberships are matched by entity id ignoring version, and their
					// RelativeAvailability values are summed, so membership in several parent
					// groups lowers the base further.
					availabilityOfGroupInParent = 1.0 - groupsContainingProjectGroup.Sum(m => m.RelativeAvailability);
				}

				var relativeUserAssignmentsForGroup = new Dictionary<string, double>();
				AddRelativeUserAssignments(relativeUserAssignmentsForGroup, projectGroup, availabilityOfGroupInParent);

				userAssignments.Add(projectGroup.EntityId.Id, relativeUserAssignmentsForGroup);
			}

			return userAssignments;
		}

		/// <summary>
		/// Adds member shares as percentages, multiplying by the parent's share on each level of
		/// nesting, and adds up repeated appearances of the same user. Example: a user held
		/// directly in the group with 0.5 and again through a subgroup held at 0.4, in which it has
		/// 1.0, gets 0.5 x 100 + 0.4 x 1.0 x 100 = 90. A member with neither a project-user id nor
		/// a group is ignored.
		/// </summary>
		private void AddRelativeUserAssignments(Dictionary<string, double> userAssignments, ProjectGroupCalculationViewData projectGroup, double relativeAvailabilityInParentGroup)
		{
			foreach (var member in projectGroup.GroupMembers.Items)
			{
				// Multiplying here carries the whole chain of parent shares down to the users of
				// deeply nested groups.
				var actualRelativeMemberAvailability = relativeAvailabilityInParentGroup * member.RelativeAvailability;

				if (member.MemberProjectUserId != null)
				{
					// Member is project user -> add user assignment
					var userId = member.MemberProjectUserId.Id;
					if (userAssignments.ContainsKey(userId))
					{
						userAssignments[userId] += actualRelativeMemberAvailability * 100;
					}
					else
					{
						userAssignments.Add(userId, actualRelativeMemberAvailability * 100);
					}
				}
				else if (member.MemberGroup != null)
				{
					// Member is a project group -> also consider members of the group
					AddRelativeUserAssignments(userAssignments, member.MemberGroup, actualRelativeMemberAvailability);
				}
			}
		}

		/// <summary>
		/// Turns group, user, percent into user, group, percent so a caller can look up one user's
		/// share in each group. The inner Add cannot collide, because each group gives one value
		/// per user. The result is always a dictionary, empty when there are no groups.
		/// </summary>
		private Dictionary<string, Dictionary<string, double>> CalculateRelativeGroupAssignmentPerUser(IEnumerable<ProjectGroupCalculationViewData> projectGroups)
		{
			var userAssignmentsPerGroup = CalculateRelativeUserAssignmentPerGroup(projectGroups, false);
			var groupAssignmentPerUser = new Dictionary<string, Dictionary<string, double>>();

			foreach (var userAssignmentForGroup in userAssignmentsPerGroup)
			{
				foreach (var assignmentForUser in userAssignmentForGroup.Value)
				{
					if (!groupAssignmentPerUser.ContainsKey(assignmentForUser.Key))
					{
						groupAssignmentPerUser.Add(assignmentForUser.Key, new Dictionary<string, double>());
					}

					groupAssignmentPerUser[assignmentForUser.Key].Add(userAssignmentForGroup.Key, assignmentForUser.Value);
				}
			}

			return groupAssignmentPerUser;
		}

		/// <summary>
		/// Remaining capacity per listed resource and day: available minus planned, which turns
		/// negative when a resource is overbooked. Every listed id must be a key in both
		/// dictionaries or the indexer throws; a null inner dictionary is allowed and counts as
		/// zero.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> CalculateWorkloads(Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimes, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimes, List<EntityId> resourceEntityIds, DateTime dateFrom, DateTime dateTo)
		{
			var workloadsPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var resourceEntityId in resourceEntityIds)
			{
				workloadsPerResource.Add(resourceEntityId.Id, CalculateWorkload(availableWorkingTimes[resourceEntityId.Id], plannedWorkingTimes[resourceEntityId.Id], dateFrom, dateTo));
			}

			return workloadsPerResource;
		}

		/// <summary>
		/// Example: 8 h available and 10 h planned give -2 h, which GetAvailableWorkingTimes and
		/// the group helpers later ignore when summing free time.
		/// </summary>
		private Dictionary<DateTime, double> CalculateWorkload(Dictionary<DateTime, double> availableWorkingTimes, Dictionary<DateTime, double> plannedWorkingTimes, DateTime dateFrom, DateTime dateTo)
		{
			var workloadsPerDay = new Dictionary<DateTime, double>();

			for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
			{
				var availableTime = GetTotalWorkingTime(availableWorkingTimes, date);
				var plannedTime = GetTotalWorkingTime(plannedWorkingTimes, date);
				workloadsPerDay.Add(date.Date, availableTime - plannedTime);
			}

			return workloadsPerDay;
		}

		/// <summary>
		/// Runs the per-user calendar calculation in parallel over the loaded project-user
		/// calendars. The lock is there because Dictionary does not support concurrent Add; the
		/// calendar dictionaries are only read inside the loop. A project user whose user calendar
		/// is missing gets a null entry.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetProjectUserAvailableWorkingTimes(DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var lockObject = new object();
			var projectUserAvailableWorkingTimes = new Dictionary<String, Dictionary<DateTime, double>>();

			Parallel.ForEach(
				_projectUserCalendars.Keys,
				projectUserId =>
				{
					// Calculate available working times for each project user
					var availableWorkingTimes = GetAvailableWorkingTimesForProjectUser(dateFrom, dateTo, projectUserId, projectCalendar);

					// Only the insertion is locked, so the calendar calculation itself still runs
					// in parallel.
					lock (lockObject)
					{
						projectUserAvailableWorkingTimes.Add(projectUserId, availableWorkingTimes);
					}
				}
			);

			return projectUserAvailableWorkingTimes;
		}

		/// <summary>
		/// One entry per day of the inclusive range, each the ticks the calculator derives from the
		/// user, project and project-user calendars. Returns null, not an empty dictionary, when
		/// either calendar is missing; the downstream sums read that as zero.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForProjectUser(DateTime dateFrom, DateTime dateTo, string projectUserId, ProjectCalendarViewData projectCalendar)
		{
			ProjectUserCalendarViewData projectUserCalendar;
			if (!_projectUserCalendars.TryGetValue(projectUserId, out projectUserCalendar))
			{
				return null;
			}

			UserCalendarViewData userCalendar;
			if (!_userCalendars.TryGetValue(projectUserCalendar.UserId.Id, out userCalendar))
			{
				return null;
			}

			var availableWorkingTimes = new Dictionary<DateTime, double>();
			for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
			{
				availableWorkingTimes.Add(date.Date, ActivityResourceWorkingTimeCalculator.GetProjectUserAvailableWorkingTimeInTicks(userCalendar, projectCalendar, projectUserCalendar, date));
			}

			return availableWorkingTimes;
		}

		/// <summary>
		/// Group-context variant: only users with at least one group share are computed, each
		/// scaled by its share in contextGroupId. Users without any share are left out rather than
		/// added with zero.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetProjectUserAvailableWorkingTimesInGroup(string contextGroupId, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar, Dictionary<string, Dictionary<string, double>> relativeGroupAssignmentPerUser)
		{
			var lockObject = new object();
			var projectUserAvailableWorkingTimes = new Dictionary<String, Dictionary<DateTime, double>>();

			Parallel.ForEach(
				_projectUserCalendars.Keys,
				projectUserId =>
				{
					// Calculate available working times for each project user
					Dictionary<string, double> relativeGroupAssignments;

					if (relativeGroupAssignmentPerUser.TryGetValue(projectUserId, out relativeGroupAssignments))
					{
						var availableWorkingTimes = GetAvailableWorkingTimesForProjectUserInGroup(dateFrom, dateTo, projectUserId, projectCalendar, contextGroupId, relativeGroupAssignments);

						lock (lockObject)
						{
							projectUserAvailableWorkingTimes.Add(projectUserId, availableWorkingTimes);
						}
					}
				}
			);

			return projectUserAvailableWorkingTimes;
		}

		/// <summary>
		/// Example: 8 h on a day and a share of 60 in the context group give 4.8 h. The per-day
		/// values are changed in place on the dictionary just built for this user.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForProjectUserInGroup(DateTime dateFrom, DateTime dateTo, string projectUserId, ProjectCalendarViewData projectCalendar, string contextGroupId, Dictionary<string, double> relativeGroupAssignments)
		{
			var availableWorkingTimesForUser = GetAvailableWorkingTimesForProjectUser(dateFrom, dateTo, projectUserId, projectCalendar);

			double relativeGroupAssignment;
			// When the user's shares do not include the context group, TryGetValue leaves the
			// share at 0, so every day of that user becomes 0.
			relativeGroupAssignments.TryGetValue(contextGroupId, out relativeGroupAssignment);

			// ToList copies the keys first, so the loop does not enumerate a dictionary it is
			// writing to.
			foreach (var dateTime in availableWorkingTimesForUser.Keys.ToList())
			{
				availableWorkingTimesForUser[dateTime] *= relativeGroupAssignment / 100;
			}

			return availableWorkingTimesForUser;
		}

		/// <summary>
		/// One entry per resource request in projectData, keyed by its id string.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetResourceRequestAvailableWorkingTimes(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var resourceRequestData in projectData.ResourceRequests.Items)
			{
				var availableWorkingTimes = GetAvailableWorkingTimesForResourceRequest(resourceRequestData.DateFrom, resourceRequestData.DateTo, resourceRequestData.WorkTime, dateFrom, dateTo, projectCalendar);
				workingTimesPerDayPerResource.Add(resourceRequestData.EntityId.Id, availableWorkingTimes);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// A request offers its WorkTime on every project working day inside both its own span and
		/// the calculation window; an unset start or end falls back to the project's start or end.
		/// Days outside those spans, and non-working days, get no entry and read as zero. Example:
		/// a request from day 5 to day 8 with a window of day 7 to day 20 yields entries for days 7
		/// and 8 if both are working days.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForResourceRequest(DateTime? resourceRequestDateFrom, DateTime? resourceRequestDateTo, long resourceRequestWorkTime, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var projectStartDate = projectCalendar.ProjectStartDate.Date;
			var projectEndDate = projectCalendar.ProjectEndDate.Date;

			// If (start|end) date of resource request are not defined, then it is bound to project (start|end) date
			var resourceRequestedDateFrom = projectStartDate;
			var resourceRequestedDateTo = projectEndDate;

			if (resourceRequestDateFrom != null)
			{
				resourceRequestedDateFrom = resourceRequestDateFrom.Value;
			}

			if (resourceRequestDateTo != null)
			{
				resourceRequestedDateTo = resourceRequestDateTo.Value;
			}

			var availableWorkingTimesPerDay = new Dictionary<DateTime, double>();

			// The day loop is skipped entirely when the request span and the window do not
			// overlap.
			if ((resourceRequestedDateTo >= dateFrom) && (resourceRequestedDateFrom <= dateTo))
			{
				for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
				{
					if (date >= resourceRequestedDateFrom && date <= resourceRequestedDateTo && ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(projectCalendar, date))
					{
						availableWorkingTimesPerDay.Add(date.Date, resourceRequestWorkTime);
					}
				}
			}

			return availableWorkingTimesPerDay;
		}

		/// <summary>
		/// Planned time for every loaded project user over the whole project tree; users whose
		/// calendars are incomplete get a null entry.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectUsers(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectUserCalendar in _projectUserCalendars.Values)
			{
				var workingTimesPerDay = GetPlannedWorkingTimesForProjectUser(projectData, dateFrom, dateTo, projectUserCalendar.EntityId, projectCalendar);
				workingTimesPerDayPerResource.Add(projectUserCalendar.EntityId.Id, workingTimesPerDay);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Planned time only for project users that are direct members of projectGroup, matched by
		/// id string; members of nested groups are not included here.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectUsers(ProjectResourceWorkloadCalculationViewData projectData, ProjectGroup projectGroup, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();
			var projectUsers = projectGroup.ChildProjectGroupMembers.Where(member => member.MemberProjectUser != null).Select(member => member.MemberProjectUser).ToList();

			foreach (var projectUserCalendar in _projectUserCalendars.Values)
			{
				if (projectUsers.Any(pgu => pgu.Id.ToString() == projectUserCalendar.EntityId.Id))
				{
					var workingTimesPerDay = GetPlannedWorkingTimesForProjectUser(projectData, dateFrom, dateTo, projectUserCalendar.EntityId, projectCalendar);
					workingTimesPerDayPerResource.Add(projectUserCalendar.EntityId.Id, workingTimesPerDay);
				}
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Planned time per loaded project user, restricted to the context activity's subtree.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectUsers(ActivityWorkloadCalculationViewData activityData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectUserCalendar in _projectUserCalendars.Values)
			{
				var availableWorkingTimes = GetPlannedWorkingTimesForProjectUser(activityData, dateFrom, dateTo, projectUserCalendar.EntityId, projectCalendar);
				workingTimesPerDayPerResource.Add(projectUserCalendar.EntityId.Id, availableWorkingTimes);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Sums a project user's planned ticks per day over the leaf activities in the tree that
		/// assign this user and overlap the window. The calculator spreads each assignment's
		/// planned time over the activity's days using the user, project and project-user
		/// calendars, and AddPlannedWorkingTimes keeps only the days inside the window. Returns
		/// null, not an empty dictionary, when either calendar is missing.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForProjectUser(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, EntityId projectUserId, ProjectCalendarViewData projectCalendar)
		{
			ProjectUserCalendarViewData projectUserCalendar;
			if (!_projectUserCalendars.TryGetValue(projectUserId.Id, out projectUserCalendar))
			{
				return null;
			}

			UserCalendarViewData userCalendar;
			if (!_userCalendars.TryGetValue(projectUserCalendar.UserId.Id, out userCalendar))
			{
				return null;
			}

			// For each activity: Determine time duration of planned work of activity in working times per day
			var activityResouces = GetActivityResourcesForProjectResource(projectData, dateFrom, dateTo, projectUserId, projectCalendar);

			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var activityResouceWithActivity in activityResouces)
			{
				var activityResource = activityResouceWithActivity.Key;
				var activity = activityResouceWithActivity.Value;

				// The calculator gets the full activity span, not the window, so the array it
				// returns starts at the activity's start date; AddPlannedWorkingTimes relies on
				// that alignment.
				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activity.StartDate, activity.EndDate, activityResource.ActivityResourceWorkingTimes, activityResource.PlannedWorkingTime, activityResource.PlannedWorkingTimeOnFirstDay, activityResource.PlannedWorkingTimeOnLastDay, userCalendar, projectCalendar, projectUserCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, activity.StartDate, activity.EndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Same as the project-tree overload, but only activities under the given activity view
		/// data are searched.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForProjectUser(ActivityWorkloadCalculationViewData activityData, DateTime dateFrom, DateTime dateTo, EntityId projectUserId, ProjectCalendarViewData projectCalendar)
		{
			ProjectUserCalendarViewData projectUserCalendar;
			if (!_projectUserCalendars.TryGetValue(projectUserId.Id, out projectUserCalendar))
			{
				return null;
			}

			UserCalendarViewData userCalendar;
			if (!_userCalendars.TryGetValue(projectUserCalendar.UserId.Id, out userCalendar))
			{
				return null;
			}

			// For each activity: Determine time duration of planned work of activity in working times per day
			var activityResouces = GetActivityResourcesForProjectResource(activityData, dateFrom, dateTo, projectUserId, projectCalendar);

			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var activityResouceWithActivity in activityResouces)
			{
				var activityResource = activityResouceWithActivity.Key;
				var activity = activityResouceWithActivity.Value;

				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activity.StartDate, activity.EndDate, activityResource.ActivityResourceWorkingTimes, activityResource.PlannedWorkingTime, activityResource.PlannedWorkingTimeOnFirstDay, activityResource.PlannedWorkingTimeOnLastDay, userCalendar, projectCalendar, projectUserCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, activity.StartDate, activity.EndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Unspecified resource: activity resources with no request, group or user fall back to the
		/// project calendar's id in GetResourceEntityId, so projectEntityId must match that id,
		/// ignoring version, to find them.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForUnspecifiedResource(ProjectResourceWorkloadCalculationViewData projectData, EntityId projectEntityId, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			return GetPlannedWorkingTimesForGenericResource(projectData, dateFrom, dateTo, projectEntityId, projectCalendar);
		}

		private Dictionary<DateTime, double> GetPlannedWorkingTimesForUnspecifiedResource(ActivityWorkloadCalculationViewData activityData, EntityId projectEntityId, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			return GetPlannedWorkingTimesForGenericResource(activityData, dateFrom, dateTo, projectEntityId, projectCalendar);
		}

		/// <summary>
		/// Planned time per resource request in projectData, spread with the project calendar only.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForResourceRequests(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var resourceRequestData in projectData.ResourceRequests.Items)
			{
				var workingTimesPerDay = GetPlannedWorkingTimesForGenericResource(projectData, dateFrom, dateTo, resourceRequestData.EntityId, projectCalendar);
				workingTimesPerDayPerResource.Add(resourceRequestData.EntityId.Id, workingTimesPerDay);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Activity-context variant: walks the entity tree of the context activity, takes the
		/// resources of its leaf activities that reference a request, and spreads each one over the
		/// subtree of the activity view data.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForResourceRequests(RiaSession session, ActivityWorkloadCalculationViewData activityData, Activity contextActivity, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			// Leaves are selected by having no child activities, the same rule the view-data
			// traversal uses.
			foreach (var activityResource in contextActivity.WithChildren(a => a.ChildActivities).Where(activity => !activity.ChildActivities.Any()).SelectMany(activity => activity.ActivityResources))
			{
				if (activityResource.ResourceRequest != null)
				{
					var workingTimesPerDay = GetPlannedWorkingTimesForGenericResource(activityData, dateFrom, dateTo, EntityService.GetEntityId(session, activityResource.ResourceRequest), projectCalendar);
					workingTimesPerDayPerResource.Add(EntityService.GetEntityId(session, activityResource.ResourceRequest).Id, workingTimesPerDay);
				}
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Planned time per project group over the whole tree. Groups are handled as generic
		/// resources and spread with the project calendar only.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectGroups(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var plannedWorkingTimesPerGroup = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectGroupData in projectData.ProjectGroups.Items)
			{
				var plannedWorkingTimesPerDay = GetPlannedWorkingTimesForGenericResource(projectData, dateFrom, dateTo, projectGroupData.EntityId, projectCalendar);
				plannedWorkingTimesPerGroup.Add(projectGroupData.EntityId.Id, plannedWorkingTimesPerDay);
			}

			return plannedWorkingTimesPerGroup;
		}

		/// <summary>
		/// Only the given group, looked up by id string; returns an empty dictionary when that
		/// group is not in the queried data.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectGroup(ProjectResourceWorkloadCalculationViewData projectData, ProjectGroup projectGroup, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var plannedWorkingTimesPerGroup = new Dictionary<string, Dictionary<DateTime, double>>();

			var projectGroupData = projectData.ProjectGroups.Items.FirstOrDefault(group => group.EntityId.Id == projectGroup.Id.ToString());

			if (projectGroupData != null)
			{
				var plannedWorkingTimesPerDay = GetPlannedWorkingTimesForGenericResource(projectData, dateFrom, dateTo, projectGroupData.EntityId, projectCalendar);
				plannedWorkingTimesPerGroup.Add(projectGroupData.EntityId.Id, plannedWorkingTimesPerDay);
			}

			return plannedWorkingTimesPerGroup;
		}

		/// <summary>
		/// Planned time per project group, restricted to the context activity's subtree.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectGroups(ProjectResourceWorkloadCalculationViewData projectData, ActivityWorkloadCalculationViewData activityData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var plannedWorkingTimesPerGroup = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectGroupData in projectData.ProjectGroups.Items)
			{
				var plannedWorkingTimesPerDay = GetPlannedWorkingTimesForGenericResource(activityData, dateFrom, dateTo, projectGroupData.EntityId, projectCalendar);
				plannedWorkingTimesPerGroup.Add(projectGroupData.EntityId.Id, plannedWorkingTimesPerDay);
			}

			return plannedWorkingTimesPerGroup;
		}

		/// <summary>
		/// Like the project-user version, but it uses the generic calculator, which needs only the
		/// project calendar, and never returns null.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForGenericResource(ProjectResourceWorkloadCalculationViewData projectData, DateTime dateFrom, DateTime dateTo, EntityId resourceId, ProjectCalendarViewData projectCalendar)
		{
			// For each activity: Determine time duration of planned work of activity in working times per day
			var activityResourcesWithAssignments = GetActivityResourcesForProjectResource(projectData, dateFrom, dateTo, resourceId, projectCalendar);
			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var activityResouceWithActivity in activityResourcesWithAssignments)
			{
				var activityResource = activityResouceWithActivity.Key;
				var activity = activityResouceWithActivity.Value;

				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDayForGenericResource(activity.StartDate, activity.EndDate, activityResource.ActivityResourceWorkingTimes, activityResource.PlannedWorkingTime, activityResource.PlannedWorkingTimeOnFirstDay, activityResource.PlannedWorkingTimeOnLastDay, projectCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, activity.StartDate, activity.EndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Same as the project-tree variant, limited to the subtree of the given activity view
		/// data.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForGenericResource(ActivityWorkloadCalculationViewData activityData, DateTime dateFrom, DateTime dateTo, EntityId resourceId, ProjectCalendarViewData projectCalendar)
		{
			var activityResourcesWithAssignments = GetActivityResourcesForProjectResource(activityData, dateFrom, dateTo, resourceId, projectCalendar);

			// For each activity: Determine time duration of planned work of activity in working times per day
			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var activityResouceWithActivity in activityResourcesWithAssignments)
			{
				var activityResource = activityResouceWithActivity.Key;
				var activity = activityResouceWithActivity.Value;

				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDayForGenericResource(activity.StartDate, activity.EndDate, activityResource.ActivityResourceWorkingTimes, activityResource.PlannedWorkingTime, activityResource.PlannedWorkingTimeOnFirstDay, activityResource.PlannedWorkingTimeOnLastDay, projectCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, activity.StartDate, activity.EndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Adds one activity resource's planned ticks to the running per-day totals. The array
		/// holds one value per calendar day from the activity's start date, so the index advances
		/// on every day, including days outside the window, to keep days and values aligned.
		/// Example: an activity starting two days before dateFrom uses array index 2 for dateFrom.
		/// The array must have at least one element per day from the start date through the end
		/// date.
		/// </summary>
		private void AddPlannedWorkingTimes(Dictionary<DateTime, double> plannedWorkingTimes, DateTime dateFrom, DateTime dateTo, long[] plannedWorkingTimesPerDayFromActivityStart, DateTime activityStartDate, DateTime activityEndDate)
		{
			// Add planned working times of current activity to total planned working times
			var dayIndexInActivity = 0;
			// Truncating both dates means the loop counts calendar days regardless of the time of
			// day on the activity dates.
			for (var date = activityStartDate.Date; date <= activityEndDate.Date; date = date.AddDays(1))
			{
				if (date >= dateFrom && date <= dateTo)
				{
					var plannedWorkingTimeOfActivityResourceOnDay = plannedWorkingTimesPerDayFromActivityStart[dayIndexInActivity];

					// A non-positive value adds zero but still creates the day's entry, so the day
					// shows up as zero rather than missing.
					if (plannedWorkingTimeOfActivityResourceOnDay <= 0)
					{
						plannedWorkingTimeOfActivityResourceOnDay = 0;
					}

					if (plannedWorkingTimes.ContainsKey(date.Date))
					{
						plannedWorkingTimes[date.Date] += plannedWorkingTimeOfActivityResourceOnDay;
					}
					else
					{
						plannedWorkingTimes[date.Date] = plannedWorkingTimeOfActivityResourceOnDay;
					}
				}

				dayIndexInActivity++;
			}
		}

		/// <summary>
		/// Collects the leaf activity resources of the whole project tree that belong to the given
		/// resource and overlap the window, mapped to their activity. The dictionary is keyed by
		/// the activity-resource view data object, so each object appears once.
		/// </summary>
		private Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData> GetActivityResourcesForProjectResource(ProjectResourceWorkloadCalculationViewData projectData, DateTime minDate, DateTime maxDate, EntityId resourceEntityId, ProjectCalendarViewData projectCalendar)
		{
			var activityResources = new Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData>();

			foreach (var rootActivityData in projectData.RootActivities.Items)
			{
				AddActivityResourcesForProjectResource(activityResources, rootActivityData, minDate, maxDate, resourceEntityId, projectCalendar);
			}

			return activityResources;
		}

		private Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData> GetActivityResourcesForProjectResource(ActivityWorkloadCalculationViewData activityData, DateTime minDate, DateTime maxDate, EntityId resourceEntityId, ProjectCalendarViewData projectCalendar)
		{
			var activityResources = new Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData>();
			AddActivityResourcesForContextActivity(activityResources, activityData, minDate, maxDate, resourceEntityId, projectCalendar);

			return activityResources;
		}

		/// <summary>
		/// Checks overlap by date only, with a start not after the window end and an end not before
		/// the window start. Only leaves are taken, because a parent's span covers its children's
		/// and would count their work twice. Children are visited whatever the parent's own dates
		/// are.
		/// </summary>
		private void AddActivityResourcesForProjectResource(Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData> activityResources, ActivityWorkloadCalculationViewData activityData, DateTime reportDateFrom, DateTime reportDateTo, EntityId resourceEntityId, ProjectCalendarViewData projectCalendar)
		{
			if (activityData.StartDate.Date <= reportDateTo)
			{
				if (activityData.EndDate.Date >= reportDateFrom)
				{
					// A leaf is an activity whose ChildActivities collection is empty in the
					// queried data.
					if (activityData.ChildActivities.Items.Count == 0)
					{
						// Activity is leaf - no timeline overlapping
						// Check if its activity resources work with the given resource

						foreach (var resourceData in activityData.ActivityResources.Items)
						{
							var currentResourceEntityId = GetResourceEntityId(resourceData, projectCalendar.EntityId);
							// Matches when both ids are null or when they are equal ignoring
							// version, so an id carrying a different version still counts for the
							// same resource.
							if ((currentResourceEntityId == null && resourceEntityId == null) || (currentResourceEntityId != null && currentResourceEntityId.EqualsIgnoreVersion(resourceEntityId)))
							{
								// The activity resource is for the given resource
								activityResources.Add(resourceData, activityData);
							}
						}
					}
				}
			}

			// Traverse all relevant child activities
			foreach (var childActivityData in activityData.ChildActivities.Items)
			{
				// Recursion goes down the full depth of the tree, one call per activity.
				AddActivityResourcesForProjectResource(activityResources, childActivityData, reportDateFrom, reportDateTo, resourceEntityId, projectCalendar);
			}
		}

		/// <summary>
		/// Same matching and traversal as AddActivityResourcesForProjectResource, started from one
		/// activity instead of the root list.
		/// </summary>
		private void AddActivityResourcesForContextActivity(Dictionary<ActivityResourceWorkloadCalculationViewData, ActivityWorkloadCalculationViewData> activityResources, ActivityWorkloadCalculationViewData activityData, DateTime reportDateFrom, DateTime reportDateTo, EntityId resourceEntityId, ProjectCalendarViewData projectCalendar)
		{
			if (activityData.StartDate.Date <= reportDateTo)
			{
				if (activityData.EndDate.Date >= reportDateFrom)
				{
					if (activityData.ChildActivities.Items.Count == 0)
					{
						// Activity is leaf - no timeline overlapping
						// Check if its activity resources work with the given resource

						foreach (var resourceData in activityData.ActivityResources.Items)
						{
							var currentResourceEntityId = GetResourceEntityId(resourceData, projectCalendar.EntityId);
							if ((currentResourceEntityId == null && resourceEntityId == null) || (currentResourceEntityId != null && currentResourceEntityId.EqualsIgnoreVersion(resourceEntityId)))
							{
								// The activity resource is for the given resource
								activityResources.Add(resourceData, activityData);
							}
						}
					}
				}
			}

			// Traverse all relevant child activities
			foreach (var childActivityData in activityData.ChildActivities.Items)
			{
				AddActivityResourcesForContextActivity(activityResources, childActivityData, reportDateFrom, reportDateTo, resourceEntityId, projectCalendar);
			}
		}

		/// <summary>
		/// Resolves which resource an activity resource counts for, in a fixed order: resource
		/// request, then project group, then project user, then the project itself as the
		/// unspecified resource. An activity resource naming both a group and a user therefore
		/// counts only for the group.
		/// </summary>
		private EntityId GetResourceEntityId(ActivityResourceWorkloadCalculationViewData activityResource, EntityId projectEntityId)
		{
			if (activityResource.ResourceRequestId != null)
			{
				// Resource request
				return activityResource.ResourceRequestId;
			}

			if (activityResource.ProjectGroupId != null)
			{
				// Project group
				return activityResource.ProjectGroupId;
			}

			if (activityResource.ProjectUserId != null)
			{
				// Project user
				return activityResource.ProjectUserId;
			}

			// If nothing is specified, then it is project EntityrId aka unspecified resource
			return projectEntityId;
		}

		/// <summary>
		/// Loads both calendar dictionaries from the current id lists, keyed by EntityId.Id;
		/// duplicate keys in a query result would make ToDictionary throw.
		/// </summary>
		private void QueryUserCalendars(RiaSession session, ProjectResourceWorkloadCalculationViewData projectData)
		{
			_userCalendars = TreeQueryDataReader.QueryTreeViewData<UserCalendarViewData>(session, _userEntityIds).ToDictionary(cal => cal.EntityId.Id);
			_projectUserCalendars = TreeQueryDataReader.QueryTreeViewData<ProjectUserCalendarViewData>(session, _projectUserEntityIds).ToDictionary(cal => cal.EntityId.Id);
		}

		/// <summary>
		/// No-context lists: every project user, its user, every group and every request of the
		/// queried project. The user list follows the project-user list one to one, so a user with
		/// several project users appears more than once.
		/// </summary>
		private void InitEntityIdLists(ProjectResourceWorkloadCalculationViewData projectData)
		{
			_projectUserEntityIds = projectData.ProjectUsers.Items.Select(user => TreeQueryDataReader.GetEntityId<ProjectUser>(long.Parse(user.EntityId.Id))).ToList();
			_userEntityIds = projectData.ProjectUsers.Items.Select(user => TreeQueryDataReader.GetEntityId<User>(long.Parse(user.UserId.Id))).ToList();
			_projectGroupEntityIds = projectData.ProjectGroups.Items.Select(group => TreeQueryDataReader.GetEntityId<ProjectGroup>(long.Parse(group.EntityId.Id))).ToList();
			_resourceRequestEntityIds = projectData.ResourceRequests.Items.Select(request => request.EntityId).ToList();
		}

		/// <summary>
		/// Fills the four id lists for the chosen context, with the same precedence as
		/// CalculateChartDataForProject: activity first, then group, then all resources.
		/// </summary>
		private void InitEntityIdLists(RiaSession session, ProjectResourceWorkloadCalculationViewData projectData, ProjectGroup projectGroup, Activity contextActivity)
		{
			// if context activity is specified, then work with activity context
			if (contextActivity != null)
			{
				_projectUserEntityIds = new List<EntityId>();
				_userEntityIds = new List<EntityId>();
				_projectGroupEntityIds = new List<EntityId>();
				_resourceRequestEntityIds = new List<EntityId>();

				var activityProjectUserIds = new List<string>();
				var activityProjectGroupIds = new List<string>();
				var activityResourceRequestIds = new List<string>();

				// WithChildren covers the context activity and all its descendants, not only the
				// leaves. A project group assignment brings in its direct project-user members as
				// well as the group itself.
				foreach (var activityResource in contextActivity.WithChildren(a => a.ChildActivities).SelectMany(activity => activity.ActivityResources))
				{
					if (activityResource.ProjectUser != null)
					{
						activityProjectUserIds.Add(activityResource.ProjectUser.Id.ToString());
					}

					if (activityResource.ProjectGroup != null)
					{
						var projectUserIds = activityResource.ProjectGroup.ChildProjectGroupMembers.Where(member => member.MemberProjectUser != null).Select(member => member.MemberProjectUser.Id.ToString()).ToList();

						activityProjectUserIds.AddRange(projectUserIds);
						activityProjectGroupIds.Add(activityResource.ProjectGroup.Id.ToString());
					}

					if (activityResource.ResourceRequest != null)
					{
						activityResourceRequestIds.Add(activityResource.ResourceRequest.Id.ToString());
					}
				}

				activityProjectUserIds = activityProjectUserIds.Distinct().ToList();
				activityProjectGroupIds = activityProjectGroupIds.Distinct().ToList();
				activityResourceRequestIds = activityResourceRequestIds.Distinct().ToList();

				// The lists are limited to entries that also exist in projectData, so resources
				// outside the queried tree are dropped even when they are assigned.
				_projectUserEntityIds = projectData.ProjectUsers.Items
					.Where(projectUser => activityProjectUserIds.Contains(projectUser.EntityId.Id))
					.Select(projectUser => TreeQueryDataReader.GetEntityId<ProjectUser>(long.Parse(projectUser.EntityId.Id))).ToList();

				_userEntityIds = projectData.ProjectUsers.Items
					.Where(projectUser => activityProjectUserIds.Contains(projectUser.EntityId.Id))
					.Select(projectUser => TreeQueryDataReader.GetEntityId<User>(long.Parse(projectUser.UserId.Id))).ToList();

				_projectGroupEntityIds = projectData.ProjectGroups.Items
					.Where(group => activityProjectGroupIds.Contains(group.Id))
					.Select(group => TreeQueryDataReader.GetEntityId<ProjectGroup>(long.Parse(group.EntityId.Id))).ToList();

				_resourceRequestEntityIds = projectData.ResourceRequests.Items
					.Where(request => activityResourceRequestIds.Contains(request.Id))
					.Select(request => request.EntityId).ToList();

				return;
			}

			// if project group is specified, then work with project group context
			if (projectGroup != null)
			{
				// Group context: users from the group and all nested groups, compared by id
				// string.
				var projectUserIds = GetProjectUserIdsRecursive(session, projectGroup).Select(entityId => entityId.Id.ToString()).ToList();

				_projectUserEntityIds = projectData.ProjectUsers.Items
					.Where(projectUser => projectUserIds.Contains(projectUser.EntityId.Id))
					.Select(projectUser => TreeQueryDataReader.GetEntityId<ProjectUser>(long.Parse(projectUser.EntityId.Id))).ToList();

				_userEntityIds = projectData.ProjectUsers.Items
					.Where(projectUser => projectUserIds.Contains(projectUser.EntityId.Id))
					.Select(projectUser => TreeQueryDataReader.GetEntityId<User>(long.Parse(projectUser.UserId.Id))).ToList();

				_projectGroupEntityIds = projectData.ProjectGroups.Items
					.Where(group => group.EntityId.Id.Equals(projectGroup.Id.ToString()))
					.Select(group => TreeQueryDataReader.GetEntityId<ProjectGroup>(long.Parse(group.EntityId.Id))).ToList();

				// No resource requests and, in the group list, only the context group itself.
				_resourceRequestEntityIds = new List<EntityId>();
				return;
			}

			// standard workload context with all resources
			InitEntityIdLists(projectData);
		}

		/// <summary>
		/// Per-resource day series. When the project's own id is among the requested ids, the
		/// unspecified resource's free capacity depends on every resource of the project, so the
		/// full calculation runs; otherwise only the requested resources, plus members of requested
		/// groups, are loaded, and the unspecified resource gets no planned work.
		/// </summary>
		public ProjectResourcesWorkloadViewData CalculateProjectResourceWorkloads(RiaSession session, EntityId projectEntityId, List<EntityId> resourceEntityIds, DateTime dateFrom, DateTime dateTo, TimeUnit resultTimeUnit)
		{
			if (resourceEntityIds.Any(id => id.EqualsIgnoreVersion(projectEntityId)))
			{
				// Values containing UnspecifiedAssignment need global workload calculations -> query everything in one batch
				return CalculateProjectResourceWorkloadsForAllProjectResources(session, projectEntityId, resourceEntityIds, dateFrom, dateTo, resultTimeUnit);
			}

			// Values not containing UnspecifiedAssignment only need workload calculations of the given resources
			return CalculateProjectResourceWorkloadsForSelectedResourcesWithoutPlannedWork(session, projectEntityId, resourceEntityIds, dateFrom, dateTo, resultTimeUnit);
		}

		/// <summary>
		/// Calculates only the requested resources. Ids are split by EntityTypeId against the full
		/// type names of ProjectUser, ProjectGroup and ResourceRequest, so ids of any other type
		/// are ignored here. Requested groups pull in their member project users, because group
		/// availability is derived from those users' remaining capacity; those extra users are
		/// computed but only returned when they were requested too. The unspecified resource gets
		/// empty dictionaries and reads zero on every day.
		/// </summary>
		public ProjectResourcesWorkloadViewData CalculateProjectResourceWorkloadsForSelectedResourcesWithoutPlannedWork(RiaSession session, EntityId projectEntityId, List<EntityId> resourceEntityIds, DateTime dateFrom, DateTime dateTo, TimeUnit resultTimeUnit)
		{
			// Unlike the chart path, the window is not clamped to the project's start and end
			// dates.
			var calculationMinDate = dateFrom.Date;
			var calculationMaxDate = dateTo.Date;

			// Query calendar relevant data and calculate planning period of the project
			var projectCalendar = TreeQueryDataReader.QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityId);

			// Calculation of available working times per resource and day
			_projectUserEntityIds = resourceEntityIds.Where(entityId => entityId.EntityTypeId == typeof(ProjectUser).FullName).ToList();
			_projectGroupEntityIds = resourceEntityIds.Where(entityId => entityId.EntityTypeId == typeof(ProjectGroup).FullName).ToList();
			_resourceRequestEntityIds = resourceEntityIds.Where(entityId => entityId.EntityTypeId == typeof(ResourceRequest).FullName).ToList();

			List<ProjectGroupCalculationViewData> systemGroups = null;
			Dictionary<string, Dictionary<string, double>> relativeUserAssignmentsPerGroup = null;

			// Query calculation data for all project groups
			if (_projectGroupEntityIds.Count > 0)
			{
				var projectGroupsCalculationViewData = QueryProjectGroupsCalculationData(session, projectEntityId);
				var memberProjectUserEntityIds = GetAllMemberProjectUserIds(_projectGroupEntityIds, projectGroupsCalculationViewData);
				// Adds member users that were not already requested, compared ignoring version, so
				// each project user is calculated once.
				_projectUserEntityIds.AddRange(memberProjectUserEntityIds.Where(entityId => !_projectUserEntityIds.Any(id => id.EqualsIgnoreVersion(entityId))));

				systemGroups = projectGroupsCalculationViewData.ProjectGroups.Items.Where(group => _projectGroupEntityIds.Any(id => id.EqualsIgnoreVersion(group.EntityId))).ToList();
				// Percentages are computed over all project groups, not only the requested ones,
				// so nested shares and parent deductions use the whole group structure.
				relativeUserAssignmentsPerGroup = CalculateRelativeUserAssignmentPerGroup(projectGroupsCalculationViewData.ProjectGroups.Items, true);
			}

			// Query user calendar data
			_projectUserCalendars = TreeQueryDataReader.QueryTreeViewData<ProjectUserCalendarViewData>(session, _projectUserEntityIds).ToDictionary(cal => cal.EntityId.Id);
			// User ids are taken from the loaded project-user calendars, so a project user without
			// a calendar adds no user calendar either.
			_userEntityIds = _projectUserCalendars.Values.Select(calendar => calendar.UserId).ToList();
			_userCalendars = TreeQueryDataReader.QueryTreeViewData<UserCalendarViewData>(session, _userEntityIds).ToDictionary(cal => cal.EntityId.Id);

			// Determination of the activity filters to reduce the queried calculation data to all activities relevant for all considered resources
			var workloadRetrievalFilters = CreateResourceActivityFilter(calculationMinDate, calculationMaxDate);
			// Each per-type query skips the round trip and returns an empty list when its id list
			// is empty.
			var projectUserData = QueryProjectUserWorkloadCalculationData(session, workloadRetrievalFilters);
			var resourceRequestData = QueryResourceRequestWorkloadCalculationData(session, workloadRetrievalFilters);
			var projectGroupData = QueryProjectGroupWorkloadCalculationData(session, workloadRetrievalFilters);

			var availableWorkingTimesForProjectUsers = GetProjectUserAvailableWorkingTimes(calculationMinDate, calculationMaxDate, projectCalendar);
			var availableWorkingTimesForResourceRequests = GetResourceRequestAvailableWorkingTimes(resourceRequestData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForProjectUsers = GetPlannedWorkingTimesForProjectUsers(projectUserData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForResourceRequests = GetPlannedWorkingTimesForResourceRequests(resourceRequestData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForProjectGroups = GetPlannedWorkingTimesForProjectGroups(projectGroupData, calculationMinDate, calculationMaxDate, projectCalendar);

			Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForProjectGroups = null;
			// Group availability exists only when groups were requested; otherwise it stays null
			// and the result builder emits no group series.
			if (systemGroups != null && relativeUserAssignmentsPerGroup != null)
			{
				var workloadsForProjectUsers = CalculateWorkloads(availableWorkingTimesForProjectUsers, plannedWorkingTimesForProjectUsers, _projectUserEntityIds, calculationMinDate, calculationMaxDate);
				availableWorkingTimesForProjectGroups = GetAvailableWorkingTimesForProjectGroups(systemGroups, calculationMinDate, calculationMaxDate, relativeUserAssignmentsPerGroup, workloadsForProjectUsers);
			}

			// Empty dictionaries rather than null, so the unspecified series, if requested, reads
			// as zeros.
			var availableWorkingTimesForUnspecifiedResource = new Dictionary<DateTime, double>();
			var plannedWorkingTimesForUnspecifiedResource = new Dictionary<DateTime, double>();

			return CreateResourceWorkloadResultViewData(projectEntityId, calculationMinDate, calculationMaxDate, resultTimeUnit, resourceEntityIds, availableWorkingTimesForProjectUsers, availableWorkingTimesForResourceRequests, availableWorkingTimesForProjectGroups, availableWorkingTimesForUnspecifiedResource, plannedWorkingTimesForProjectUsers, plannedWorkingTimesForResourceRequests, plannedWorkingTimesForProjectGroups, plannedWorkingTimesForUnspecifiedResource);
		}

		/// <summary>
		/// Collects the project users reachable from each listed group, through nested groups as
		/// well, without duplicates when compared ignoring version. Group ids produced by the
		/// traversal are filtered out by type name.
		/// </summary>
		private List<EntityId> GetAllMemberProjectUserIds(List<EntityId> projectGroupIds, ProjectGroupsCalculationViewData projectGroupsCalculationViewData)
		{
			var projectUserIds = new List<EntityId>();

			foreach (var groupId in projectGroupIds)
			{
				var group = projectGroupsCalculationViewData.ProjectGroups.Items.FirstOrDefault(g => g.EntityId.EqualsIgnoreVersion(groupId));
				var allMembers = GetAllGroupMembers(new List<ProjectGroupCalculationViewData>() { group });
				projectUserIds.AddRange(allMembers.Where(id => id.EntityTypeId == typeof(ProjectUser).FullName && !projectUserIds.Any(puid => puid.EqualsIgnoreVersion(id))));
			}

			return projectUserIds;
		}

		/// <summary>
		/// Full calculation over the whole project for the window, in dependency order: available
		/// and planned times per resource; remaining capacity per user and request; group
		/// availability from the users' remaining capacity scaled by their group percentages; and
		/// last the unspecified resource's availability from whatever is left after users, requests
		/// and groups.
		/// </summary>
		private ProjectResourcesWorkloadViewData CalculateProjectResourceWorkloadsForAllProjectResources(RiaSession session, EntityId projectEntityId, List<EntityId> resourceEntityIds, DateTime dateFrom, DateTime dateTo, TimeUnit resultTimeUnit)
		{
			var calculationMinDate = dateFrom.Date;
			var calculationMaxDate = dateTo.Date;

			// Query calendar relevant data and calculate planning period of the project
			var projectCalendar = TreeQueryDataReader.QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityId);

			// Get activity resources for project users (if no context specified)
			var workloadRetrievalFilters = CreateWorkloadActivityFilter(calculationMinDate, calculationMaxDate);
			var projectData = TreeQueryDataReader.QueryTreeViewData<ProjectResourceWorkloadCalculationViewData>(session, projectEntityId, workloadRetrievalFilters);

			// All resources of the project go into the id lists, since the unspecified result
			// depends on every one of them.
			InitEntityIdLists(projectData);

			// Query user calendar data
			QueryUserCalendars(session, projectData);

			// Calculation of available working times per resource and day
			var relativeUserAssignmentsPerGroup = CalculateRelativeUserAssignmentPerGroup(projectData.ProjectGroups.Items, true);

			// Available times are keyed by the loaded project-user calendars, while the id lists
			// come from the queried project data.
			var availableWorkingTimesForProjectUsers = GetProjectUserAvailableWorkingTimes(calculationMinDate, calculationMaxDate, projectCalendar);
			var availableWorkingTimesForResourceRequests = GetResourceRequestAvailableWorkingTimes(projectData, calculationMinDate, calculationMaxDate, projectCalendar);

			// Calculation of planned working times per group and day
			var plannedWorkingTimesForProjectUsers = GetPlannedWorkingTimesForProjectUsers(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForResourceRequests = GetPlannedWorkingTimesForResourceRequests(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForProjectGroups = GetPlannedWorkingTimesForProjectGroups(projectData, calculationMinDate, calculationMaxDate, projectCalendar);
			var plannedWorkingTimesForUnspecifiedResource = GetPlannedWorkingTimesForUnspecifiedResource(projectData, projectEntityId, calculationMinDate, calculationMaxDate, projectCalendar);

			// Both CalculateWorkloads calls index the dictionaries with every listed id, so each
			// project user in the tree must have a loaded calendar or the indexer throws. The
			// request dictionaries are both built from the same request list, so their keys match
			// _resourceRequestEntityIds.
			var workloadsForProjectUsers = CalculateWorkloads(availableWorkingTimesForProjectUsers, plannedWorkingTimesForProjectUsers, _projectUserEntityIds, calculationMinDate, calculationMaxDate);
			var workloadsForResourceRequests = CalculateWorkloads(availableWorkingTimesForResourceRequests, plannedWorkingTimesForResourceRequests, _resourceRequestEntityIds, calculationMinDate, calculationMaxDate);
			// Group availability is built from the users' remaining capacity, not their raw
			// availability, so time already planned for a user directly is not offered again
			// through its groups.
			var availableWorkingTimesForProjectGroups = GetAvailableWorkingTimesForProjectGroups(projectData.ProjectGroups.Items, calculationMinDate, calculationMaxDate, relativeUserAssignmentsPerGroup, workloadsForProjectUsers);
			// Must come after group availability, because the group planned time subtracted there
			// is capped at each group's available time.
			var availableWorkingTimesForUnspecifiedResource = GetAvailableWorkingTimesForUnspecifiedResource(calculationMinDate, calculationMaxDate, workloadsForProjectUsers, workloadsForResourceRequests, plannedWorkingTimesForProjectGroups, availableWorkingTimesForProjectGroups);

			return CreateResourceWorkloadResultViewData(projectEntityId, calculationMinDate, calculationMaxDate, resultTimeUnit, resourceEntityIds, availableWorkingTimesForProjectUsers, availableWorkingTimesForResourceRequests, availableWorkingTimesForProjectGroups, availableWorkingTimesForUnspecifiedResource, plannedWorkingTimesForProjectUsers, plannedWorkingTimesForResourceRequests, plannedWorkingTimesForProjectGroups, plannedWorkingTimesForUnspecifiedResource);
		}

		/// <summary>
		/// Assembles the response. For each category it walks the requested ids, or the category's
		/// own list when none are given, and emits a series for every id that has both an available
		/// and a planned dictionary; an id of another category is skipped without error. The
		/// calendar-available series is passed as an empty dictionary each time, so that field
		/// reads zero.
		/// </summary>
		private ProjectResourcesWorkloadViewData CreateResourceWorkloadResultViewData(EntityId projectEntityId, DateTime calculationMinDate, DateTime calculationMaxDate, TimeUnit resultTimeUnit, List<EntityId> resultResourceEntityIds, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForProjectUsers, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForResourceRequests, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesForProjectGroups, Dictionary<DateTime, double> availableWorkingTimesForUnspecifiedResource, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectUsers, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForResourceRequests, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesForProjectGroups, Dictionary<DateTime, double> plannedWorkingTimesForUnspecifiedResource)
		{
			var resultViewData = new ProjectResourcesWorkloadViewData();
			var workloads = new List<ProjectResourceWorkloadViewData>();

			if (availableWorkingTimesForProjectUsers != null && plannedWorkingTimesForProjectUsers != null)
			{
				// Project user results
				AddProjectResourceWorkloads(workloads, resultResourceEntityIds ?? _projectUserEntityIds, availableWorkingTimesForProjectUsers, plannedWorkingTimesForProjectUsers, calculationMinDate, calculationMaxDate, resultTimeUnit);
			}

			if (availableWorkingTimesForResourceRequests != null && plannedWorkingTimesForResourceRequests != null)
			{
				// Resource request results
				AddProjectResourceWorkloads(workloads, resultResourceEntityIds ?? _resourceRequestEntityIds, availableWorkingTimesForResourceRequests, plannedWorkingTimesForResourceRequests, calculationMinDate, calculationMaxDate, resultTimeUnit);
			}

			if (availableWorkingTimesForProjectGroups != null && plannedWorkingTimesForProjectGroups != null)
			{
				// Project group user results
				AddProjectResourceWorkloads(workloads, resultResourceEntityIds ?? _projectGroupEntityIds, availableWorkingTimesForProjectGroups, plannedWorkingTimesForProjectGroups, calculationMinDate, calculationMaxDate, resultTimeUnit);
			}

			// The unspecified series is appended when no ids are given or when the project id is
			// among them, compared ignoring version.
			if (resultResourceEntityIds == null || resultResourceEntityIds.Any(id => projectEntityId.EqualsIgnoreVersion(id)))
			{
				// Unspecified resource result
				workloads.Add(CreateResourceWorkloadViewData(projectEntityId, calculationMinDate, calculationMaxDate, availableWorkingTimesForUnspecifiedResource, new Dictionary<DateTime, double>(), plannedWorkingTimesForUnspecifiedResource, resultTimeUnit));
			}

			resultViewData.ProjectResourceWorkloads = new ViewDataCollection<ProjectResourceWorkloadViewData>(workloads);

			return resultViewData;
		}

		/// <summary>
		/// Loads the group structure of the project, with members and their relative
		/// availabilities.
		/// </summary>
		private ProjectGroupsCalculationViewData QueryProjectGroupsCalculationData(RiaSession session, EntityId projectEntityId)
		{
			var projectGroupCalculationViewData = TreeQueryDataReader.QueryTreeViewData<ProjectGroupsCalculationViewData>(session, projectEntityId);
			return projectGroupCalculationViewData;
		}

		/// <summary>
		/// Flattens the members of the given groups recursively into group ids followed by
		/// project-user ids, each list de-duplicated. Each id is re-created through
		/// TreeQueryDataReader with its entity type, so callers can filter by EntityTypeId; the raw
		/// member ids are parsed as long.
		/// </summary>
		private List<EntityId> GetAllGroupMembers(IEnumerable<ProjectGroupCalculationViewData> systemGroups)
		{
			var systemGroupIds = new List<EntityId>();
			var projectUserIds = new List<EntityId>();

			foreach (var systemGroup in systemGroups)
			{
				AppendAllGroupMembers(systemGroup, systemGroupIds, projectUserIds);
			}

			var allEntityIds = new List<EntityId>();
			// Groups come first in the result, then project users; GetAllMemberProjectUserIds
			// keeps only the latter.
			allEntityIds.AddRange(systemGroupIds.Select(id => TreeQueryDataReader.GetEntityId<ProjectGroup>(long.Parse(id.Id))));
			allEntityIds.AddRange(projectUserIds.Select(id => TreeQueryDataReader.GetEntityId<ProjectUser>(long.Parse(id.Id))));

			return allEntityIds;
		}

		/// <summary>
		/// Depth-first. A project-user member is recorded and not descended into; a group member is
		/// recorded once, but its members are visited on each appearance. A group without a members
		/// collection adds nothing.
		/// </summary>
		private void AppendAllGroupMembers(ProjectGroupCalculationViewData systemGroup, List<EntityId> systemGroupIds, List<EntityId> projectUserIds)
		{
			if (systemGroup.GroupMembers == null)
			{
				return;
			}

			foreach (var member in systemGroup.GroupMembers.Items)
			{
				if (member.MemberProjectUserId != null)
				{
					if (!projectUserIds.Contains(member.MemberProjectUserId))
					{
						projectUserIds.Add(member.MemberProjectUserId);
					}

					continue;
				}

				if (member.MemberGroup != null)
				{
					if (!systemGroupIds.Contains(member.MemberGroup.EntityId))
					{
						systemGroupIds.Add(member.MemberGroup.EntityId);
					}

					AppendAllGroupMembers(member.MemberGroup, systemGroupIds, projectUserIds);
				}
			}
		}

		/// <summary>
		/// Emits one series per requested id present in both dictionaries; ids missing from either
		/// dictionary, or belonging to other categories, produce nothing.
		/// </summary>
		private void AddProjectResourceWorkloads(List<ProjectResourceWorkloadViewData> resourceWorkloads, List<EntityId> resourceEntityIds, Dictionary<string, Dictionary<DateTime, double>> availableWorkingTimesByResourceId, Dictionary<string, Dictionary<DateTime, double>> plannedWorkingTimesByResourceId, DateTime minDate, DateTime maxDate, TimeUnit resultTimeUnit)
		{
			foreach (var resourceEntityId in resourceEntityIds)
			{
				Dictionary<DateTime, double> availableWorkingTimes;
				Dictionary<DateTime, double> plannedWorkingTimes;
				if (availableWorkingTimesByResourceId.TryGetValue(resourceEntityId.Id, out availableWorkingTimes) && plannedWorkingTimesByResourceId.TryGetValue(resourceEntityId.Id, out plannedWorkingTimes))
				{
					resourceWorkloads.Add(CreateResourceWorkloadViewData(resourceEntityId, minDate, maxDate, availableWorkingTimes, new Dictionary<DateTime, double>(), plannedWorkingTimes, resultTimeUnit));
				}
			}
		}

		/// <summary>
		/// Skips the query for an empty id list and returns an empty list instead.
		/// </summary>
		private List<ProjectUserWorkloadCalculationViewData> QueryProjectUserWorkloadCalculationData(RiaSession session, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			if (_projectUserEntityIds.Count == 0)
			{
				return new List<ProjectUserWorkloadCalculationViewData>();
			}

			var projectUserData = TreeQueryDataReader.QueryTreeViewData<ProjectUserWorkloadCalculationViewData>(session, _projectUserEntityIds, filters);
			return projectUserData;
		}

		private List<ResourceRequestWorkloadCalculationViewData> QueryResourceRequestWorkloadCalculationData(RiaSession session, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			if (_resourceRequestEntityIds.Count == 0)
			{
				return new List<ResourceRequestWorkloadCalculationViewData>();
			}

			var resourceRequestData = TreeQueryDataReader.QueryTreeViewData<ResourceRequestWorkloadCalculationViewData>(session, _resourceRequestEntityIds, filters);
			return resourceRequestData;
		}

		private List<ProjectGroupWorkloadCalculationViewData> QueryProjectGroupWorkloadCalculationData(RiaSession session, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			if (_projectGroupEntityIds.Count == 0)
			{
				return new List<ProjectGroupWorkloadCalculationViewData>();
			}

			var projectGroupData = TreeQueryDataReader.QueryTreeViewData<ProjectGroupWorkloadCalculationViewData>(session, _projectGroupEntityIds, filters);
			return projectGroupData;
		}

		/// <summary>
		/// Filter for the per-resource queries: activity resources whose activity is not under a
		/// pattern, whose activity is a leaf, and whose activity overlaps the window. Overlap means
		/// a start no later than the last second of maxDate's day and an end no earlier than
		/// midnight of minDate's day, so activities touching either boundary day count. Parameters
		/// are formatted with the invariant culture, so the text does not depend on the current
		/// culture.
		/// </summary>
		private List<Ixtevo.RiaFramework.RiaFilter.Filter> CreateResourceActivityFilter(DateTime minDate, DateTime maxDate)
		{
			// Filter 1 - Activities
			var activityPatternNotExistsCondition = CreateIsNotPatternActivityResourceCondition("ActivityResource.Activity");
			// The leaf condition is a custom SQL fragment evaluated on the activity resource's
			// row; see CreateIsActivityResourceOfLeafActivityFilter.
			var activityResourceOfActivityLeafFilter = CreateIsActivityResourceOfLeafActivityFilter("ActivityResource");

			// Filter 2 - - Time related constraints

			// Condition is contained in period:
			// HierarchicalElement.StartDate <= Parameter.MaxDate AND HierarchicalElement.EndDate >= Parameter.MinDate
			var filter2StartDateCondition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.Model.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = "<=",
				PropertyName = "Activity StartDate",
				NavigationPath = "ActivityResource.Activity",
				Param = new DateTime(maxDate.Year, maxDate.Month, maxDate.Day, 23, 59, 59).ToString(CultureInfo.InvariantCulture),
			};

			// Paired with the start-date condition above, this expresses the interval overlap test
			// rather than containment in the window.
			var filter2EndDateCondition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.Model.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = ">=",
				PropertyName = "Activity EndDate",
				NavigationPath = "ActivityResource.Activity",
				Param = new DateTime(minDate.Year, minDate.Month, minDate.Day, 0, 0, 0).ToString(CultureInfo.InvariantCulture),
			};

			// Sub-conditions are combined with AND in the order they are added; the first one has
			// no previous condition to combine with.
			var filter2Condition = new CombinedCondition();
			filter2Condition.AddSubCondition(activityPatternNotExistsCondition);
			activityResourceOfActivityLeafFilter.CombinationOperatorToPreviousCondition = Operator.AND;
			filter2Condition.AddSubCondition(activityResourceOfActivityLeafFilter);
			filter2StartDateCondition.CombinationOperatorToPreviousCondition = Operator.AND;
			filter2Condition.AddSubCondition(filter2StartDateCondition);
			filter2EndDateCondition.CombinationOperatorToPreviousCondition = Operator.AND;
			filter2Condition.AddSubCondition(filter2EndDateCondition);

			filter2Condition.CombinationOperatorToPreviousCondition = Operator.AND;

			var filter2 = new Ixtevo.RiaFramework.RiaFilter.Filter
			{
				ContextType = typeof(ResourceActivityCalculationViewData).FullName,
				CollectionName = "*",
				Condition = filter2Condition,
			};

			return new List<Ixtevo.RiaFramework.RiaFilter.Filter> { filter2 };
		}

		/// <summary>
		/// Filter for the project-tree query: activities overlapping the window, combined by AND
		/// with a condition from HierarchicalElementExistsConditions on direct child activities. It
		/// uses the same day-boundary rule as CreateResourceActivityFilter, applied directly to the
		/// Activity path.
		/// </summary>
		private List<Ixtevo.RiaFramework.RiaFilter.Filter> CreateWorkloadActivityFilter(DateTime minDate, DateTime maxDate)
		{
			// Filter 1 - Activities
			var activityPatternLeafCondition = HierarchicalElementExistsConditions.CreateDirectChildExistsSqlCondition(true, "Activity", "Activity");

			// Filter 2 - - Time related constraints

			// Condition is contained in period:
			// HierarchicalElement.StartDate <= Parameter.MaxDate AND HierarchicalElement.EndDate >= Parameter.MinDate
			var filter2StartDateCondition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.Model.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = "<=",
				PropertyName = "StartDate",
				NavigationPath = "Activity",
				Param = new DateTime(maxDate.Year, maxDate.Month, maxDate.Day, 23, 59, 59).ToString(CultureInfo.InvariantCulture),
			};

			var filter2EndDateCondition = new QueryCondition
			{
				PropertyKind = ViewAttributeKind.Model.ToString(),
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = ">=",
				PropertyName = "EndDate",
				NavigationPath = "Activity",
				Param = new DateTime(minDate.Year, minDate.Month, minDate.Day, 0, 0, 0).ToString(CultureInfo.InvariantCulture),
			};

			// Here the date conditions come first and the child-activity condition is added last,
			// each joined by AND.
			var filter2Condition = new CombinedCondition();
			filter2Condition.AddSubCondition(filter2StartDateCondition);
			filter2EndDateCondition.CombinationOperatorToPreviousCondition = Operator.AND;
			filter2Condition.AddSubCondition(filter2EndDateCondition);
			activityPatternLeafCondition.CombinationOperatorToPreviousCondition = Operator.AND;
			filter2Condition.AddSubCondition(activityPatternLeafCondition);

			filter2Condition.CombinationOperatorToPreviousCondition = Operator.AND;

			var filter2 = new Ixtevo.RiaFramework.RiaFilter.Filter
			{
				ContextType = typeof(ActivityWorkloadCalculationViewData).FullName,
				CollectionName = "*",
				Condition = filter2Condition,
			};

			return new List<Ixtevo.RiaFramework.RiaFilter.Filter> { filter2 };
		}

		/// <summary>
		/// Wraps one resource's day series; the resource id is carried through as given.
		/// </summary>
		private ProjectResourceWorkloadViewData CreateResourceWorkloadViewData(EntityId resourceId, DateTime minDate, DateTime maxDate, Dictionary<DateTime, double> availableWorkingTimes, Dictionary<DateTime, double> calendarAvailableWorkingTimes, Dictionary<DateTime, double> plannedWorkingTimes, TimeUnit resultTimeUnit)
		{
			var resultViewData = new ProjectResourceWorkloadViewData
			{
				ResourceId = resourceId,
			};

			List<ResourceWorkloadPerDayViewData> workloadsPerDay = CreateResourceWorkloadsPerDay(minDate, maxDate, availableWorkingTimes, calendarAvailableWorkingTimes, plannedWorkingTimes, resultTimeUnit);
			resultViewData.ResourceWorkloadsPerDay = new ViewDataCollection<ResourceWorkloadPerDayViewData>(workloadsPerDay);

			return resultViewData;
		}

		/// <summary>
		/// One entry per day of the inclusive range, even when every dictionary is empty or null,
		/// with each value converted from ticks.
		/// </summary>
		private List<ResourceWorkloadPerDayViewData> CreateResourceWorkloadsPerDay(DateTime minDate, DateTime maxDate, Dictionary<DateTime, double> availableWorkingTimes, Dictionary<DateTime, double> calendarAvailableWorkingTimes, Dictionary<DateTime, double> plannedWorkingTimes, TimeUnit resultTimeUnit)
		{
			var workloadsPerDay = new List<ResourceWorkloadPerDayViewData>();

			for (var date = minDate; date <= maxDate; date = date.AddDays(1))
			{
				var day = date.Date;
				var workloadPerDay = CreateResourceWorkloadPerDay(day, GetTotalWorkingTime(availableWorkingTimes, day), GetTotalWorkingTime(calendarAvailableWorkingTimes, day), GetTotalWorkingTime(plannedWorkingTimes, day), resultTimeUnit);
				workloadsPerDay.Add(workloadPerDay);
			}

			return workloadsPerDay;
		}

		/// <summary>
		/// Converts each tick sum on its own; no total or difference is derived here.
		/// </summary>
		private ResourceWorkloadPerDayViewData CreateResourceWorkloadPerDay(DateTime dateTime, double availableWorkingTime, double calendarAvailableWorkingTime, double plannedWorkingTime, TimeUnit resultTimeUnit)
		{
			var day = dateTime.Date;
			var workloadPerDay = new ResourceWorkloadPerDayViewData
			{
				ReportDateTime = day,
				AvailableWorkingTime = TickCalculator.ConvertTicksInTimeUnit(availableWorkingTime, resultTimeUnit),
				CalendarAvailableWorkingTime = TickCalculator.ConvertTicksInTimeUnit(calendarAvailableWorkingTime, resultTimeUnit),
				PlannedWorkingTime = TickCalculator.ConvertTicksInTimeUnit(plannedWorkingTime, resultTimeUnit),
			};

			return workloadPerDay;
		}

		/// <summary>
		/// Per-resource-query variant: planned time per request from the activity-resource rows
		/// returned for it.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForResourceRequests(List<ResourceRequestWorkloadCalculationViewData> resourceRequestsData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var resourceRequestData in resourceRequestsData)
			{
				var workingTimesPerDay = GetPlannedWorkingTimesForResourceRequest(resourceRequestData, dateFrom, dateTo, resourceRequestData.EntityId, projectCalendar);
				workingTimesPerDayPerResource.Add(resourceRequestData.EntityId.Id, workingTimesPerDay);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Per-resource-query variant for groups, spread with the project calendar only.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectGroups(List<ProjectGroupWorkloadCalculationViewData> projectGroupsData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var plannedWorkingTimesPerGroup = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectGroupData in projectGroupsData)
			{
				var plannedWorkingTimesPerDay = GetPlannedWorkingTimesForProjectGroup(projectGroupData, dateFrom, dateTo, projectGroupData.EntityId, projectCalendar);
				plannedWorkingTimesPerGroup.Add(projectGroupData.EntityId.Id, plannedWorkingTimesPerDay);
			}

			return plannedWorkingTimesPerGroup;
		}

		/// <summary>
		/// Per-resource-query variant for project users; a user whose calendars are missing gets a
		/// null entry.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetPlannedWorkingTimesForProjectUsers(List<ProjectUserWorkloadCalculationViewData> projectUsersData, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var projectUserData in projectUsersData)
			{
				var workingTimesPerDay = GetPlannedWorkingTimesForProjectUser(projectUserData, dateFrom, dateTo, projectUserData.EntityId, projectCalendar);
				workingTimesPerDayPerResource.Add(projectUserData.EntityId.Id, workingTimesPerDay);
			}

			return workingTimesPerDayPerResource;
		}

		/// <summary>
		/// Uses the activity dates carried on each activity-resource row instead of walking an
		/// activity tree; returns null when a calendar is missing.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForProjectUser(ProjectUserWorkloadCalculationViewData projectUserData, DateTime dateFrom, DateTime dateTo, EntityId projectUserId, ProjectCalendarViewData projectCalendar)
		{
			ProjectUserCalendarViewData projectUserCalendar;
			if (!_projectUserCalendars.TryGetValue(projectUserId.Id, out projectUserCalendar))
			{
				return null;
			}

			UserCalendarViewData userCalendar;
			if (!_userCalendars.TryGetValue(projectUserCalendar.UserId.Id, out userCalendar))
			{
				return null;
			}

			// These rows were already narrowed by the query filter to leaf activities overlapping
			// the window.
			var resourceActivities = projectUserData.ActivityResources.Items;

			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var resourceActivity in resourceActivities)
			{
				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(resourceActivity.ActivityStartDate, resourceActivity.ActivityEndDate, resourceActivity.ActivityResourceWorkingTimes, resourceActivity.PlannedWorkingTime, resourceActivity.PlannedWorkingTimeOnFirstDay, resourceActivity.PlannedWorkingTimeOnLastDay, userCalendar, projectCalendar, projectUserCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, resourceActivity.ActivityStartDate, resourceActivity.ActivityEndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Request availability over the rows returned by the per-type query, with the same rules
		/// as the project-data variant.
		/// </summary>
		private Dictionary<string, Dictionary<DateTime, double>> GetResourceRequestAvailableWorkingTimes(List<ResourceRequestWorkloadCalculationViewData> resourceRequests, DateTime dateFrom, DateTime dateTo, ProjectCalendarViewData projectCalendar)
		{
			var workingTimesPerDayPerResource = new Dictionary<string, Dictionary<DateTime, double>>();

			foreach (var resourceRequest in resourceRequests)
			{
				var availableWorkingTimes = GetAvailableWorkingTimesForResourceRequest(resourceRequest.DateFrom, resourceRequest.DateTo, resourceRequest.WorkTime, dateFrom, dateTo, projectCalendar);
				workingTimesPerDayPerResource.Add(resourceRequest.EntityId.Id, availableWorkingTimes);
			}

			return workingTimesPerDayPerResource;
		}

		private Dictionary<DateTime, double> GetPlannedWorkingTimesForResourceRequest(ResourceRequestWorkloadCalculationViewData resourceRequestData, DateTime dateFrom, DateTime dateTo, EntityId resourceRequestId, ProjectCalendarViewData projectCalendar)
		{
			return GetPlannedWorkingTimesForGenericResource(resourceRequestData.ActivityResources.Items, dateFrom, dateTo, resourceRequestId, projectCalendar);
		}

		private Dictionary<DateTime, double> GetPlannedWorkingTimesForProjectGroup(ProjectGroupWorkloadCalculationViewData projectGroupData, DateTime dateFrom, DateTime dateTo, EntityId projectGroupId, ProjectCalendarViewData projectCalendar)
		{
			return GetPlannedWorkingTimesForGenericResource(projectGroupData.ActivityResources.Items, dateFrom, dateTo, projectGroupId, projectCalendar);
		}

		/// <summary>
		/// Spreads each row with the project calendar only and adds the days that fall inside the
		/// window.
		/// </summary>
		private Dictionary<DateTime, double> GetPlannedWorkingTimesForGenericResource(List<ResourceActivityCalculationViewData> activityResources, DateTime dateFrom, DateTime dateTo, EntityId resourceId, ProjectCalendarViewData projectCalendar)
		{
			var resourceActivities = activityResources;
			var plannedWorkingTimesPerDay = new Dictionary<DateTime, double>();
			foreach (var resourceActivity in resourceActivities)
			{
				var plannedWorkingTimeOfActivityPerDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDayForGenericResource(resourceActivity.ActivityStartDate, resourceActivity.ActivityEndDate, resourceActivity.ActivityResourceWorkingTimes, resourceActivity.PlannedWorkingTime, resourceActivity.PlannedWorkingTimeOnFirstDay, resourceActivity.PlannedWorkingTimeOnLastDay, projectCalendar);
				AddPlannedWorkingTimes(plannedWorkingTimesPerDay, dateFrom, dateTo, plannedWorkingTimeOfActivityPerDay, resourceActivity.ActivityStartDate, resourceActivity.ActivityEndDate);
			}

			return plannedWorkingTimesPerDay;
		}

		/// <summary>
		/// Condition that the activity at the given navigation path has no ancestor of the pattern
		/// kind, built with the shared hierarchical helper.
		/// </summary>
		private static ConditionBase CreateIsNotPatternActivityResourceCondition(string activityNavigationPath)
		{
			return HierarchicalElementExistsConditions.CreateHierarchicalParentExistsSqlCondition(true, activityNavigationPath, "Pattern");
		}

		/// <summary>
		/// Custom SQL fragment that holds when no element of type Activity has the same OwnerId as
		/// the joined element.
		/// </summary>
		public static ConditionBase CreateIsActivityResourceOfLeafActivityFilter(string activityResourceNavigationPath)
		{
			// "{JoinTableAlias}" is passed as a format argument, so its braces survive
			// string.Format and the placeholder text stays in the fragment.
			var nestedSql = string.Format("Not Exists (SELECT 'x' FROM IElement childActivityElement WHERE childActivityElement.EntityTypeName = '{0}' and  childActivityElement.OwnerId = {1}.OwnerId)", typeof(Activity).Name, "{JoinTableAlias}");
			var param = string.Format("<Param ConditionContextEntityNavigationPath=\"{0}\" ConditionContextEntityTypeName=\"{1}\">{2}</Param>", activityResourceNavigationPath, typeof(IElement).Name, nestedSql);
			var conditionCondition = new SqlCondition { Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param };

			return conditionCondition;
		}

		/// <summary>
		/// Per-day ticks from the user's own calendar, independent of any project; returns null
		/// when that calendar is not loaded.
		/// </summary>
		private Dictionary<DateTime, double> GetAvailableWorkingTimesForUser(DateTime dateFrom, DateTime dateTo, string userId)
		{
			UserCalendarViewData userCalendar;
			if (!_userCalendars.TryGetValue(userId, out userCalendar))
			{
				return null;
			}

			var availableWorkingTimes = new Dictionary<DateTime, double>();
			for (var date = dateFrom; date <= dateTo; date = date.AddDays(1))
			{
				availableWorkingTimes.Add(date, ActivityResourceWorkingTimeCalculator.GetUserAvailableWorkingTimeInTicks(userCalendar, date));
			}

			return availableWorkingTimes;
		}

		/// <summary>
		/// Skips the query for an empty user list and returns an empty list instead.
		/// </summary>
		private List<UserWorkloadCalculationViewData> QueryUserWorkloadCalculationData(RiaSession session, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			if (_userEntityIds.Count == 0)
			{
				return new List<UserWorkloadCalculationViewData>();
			}

			var userData = TreeQueryDataReader.QueryTreeViewData<UserWorkloadCalculationViewData>(session, _userEntityIds, filters);
			return userData;
		}

		/// <summary>
		/// Per-user series across all of a user's projects. After querying each user's project
		/// users and their activity resources, it loads the calendars of all involved projects,
		/// project users and users into the fields. For each user it reports available time from
		/// the user calendar alone, calendar-available time summed over the user's project users,
		/// and planned time summed over them, plus one series per project user. Project users whose
		/// project calendar was not loaded are skipped.
		/// </summary>
		public UsersWorkloadViewData CalculateUserWorkloads(RiaSession session, List<EntityId> userEntityIds, DateTime dateFrom, DateTime dateTo, TimeUnit resultTimeUnit)
		{
			var calculationMinDate = dateFrom.Date;
			var calculationMaxDate = dateTo.Date;

			// Get user entity id
			_userEntityIds = new List<EntityId>(userEntityIds);

			// Get activity resources for project users (if no context specified)
			var workloadRetrievalFilters = CreateResourceActivityFilter(calculationMinDate, calculationMaxDate);
			// The resource filter restricts the returned activity resources to leaf, non-pattern
			// activities overlapping the window.
			var userDatas = QueryUserWorkloadCalculationData(session, workloadRetrievalFilters);

			// Get project users of all users
			_projectUserEntityIds = userDatas
				.SelectMany(user => user.ProjectUsers.Items.Select(pu => pu.EntityId).ToList()).ToList();

			// Init all required project calendar ids based on result data
			var projectEntityIds = GetProjectEntityIds(userDatas);

			// Get project calendars of all projects and project users where user works for
			var projectCalendars = TreeQueryDataReader.QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityIds).ToDictionary(cal => cal.EntityId.Id);
			// Project calendars are keyed by the project's id string, which is how
			// projectUserData.ProjectId.Id looks them up below.
			_projectUserCalendars = TreeQueryDataReader.QueryTreeViewData<ProjectUserCalendarViewData>(session, _projectUserEntityIds).ToDictionary(cal => cal.EntityId.Id);

			// Get user calendars of all users of result data
			_userCalendars = TreeQueryDataReader.QueryTreeViewData<UserCalendarViewData>(session, userEntityIds).ToDictionary(cal => cal.EntityId.Id);

			var results = new List<UserWorkloadViewData>();
			foreach (var userData in userDatas)
			{
				// Create result view data for user
				var resultViewData = new UserWorkloadViewData();
				resultViewData.EntityId = userData.EntityId;

				var userWorkloadsPerProjectUser = new List<ProjectResourceWorkloadViewData>();

				// Calculation of available working times per resource and day
				var availableWorkingTimesForUser = GetAvailableWorkingTimesForUser(calculationMinDate, calculationMaxDate, userData.EntityId.Id);
				// Running per-day sum of the user's availability over all of its project users,
				// each computed with its own project's calendar.
				var combinedAvailableWorkingTimesCalendarOverlaping = new Dictionary<DateTime, double>();
				var plannedWorkingTimesPerProjectUser = new Dictionary<string, Dictionary<DateTime, double>>();

				foreach (var projectUserData in userData.ProjectUsers.Items)
				{
					ProjectCalendarViewData projectCalendar;
					// Only project users whose project calendar was loaded take part in
					// availability, planned time and the per-project-user series.
					if (projectCalendars.TryGetValue(projectUserData.ProjectId.Id, out projectCalendar))
					{
						var availableWorkingTimesPerProjectUser = GetAvailableWorkingTimesForProjectUser(calculationMinDate, calculationMaxDate, projectUserData.EntityId.Id, projectCalendar);

						foreach (var availableWorkingTimePerProjectUser in availableWorkingTimesPerProjectUser)
						{
							if (!combinedAvailableWorkingTimesCalendarOverlaping.ContainsKey(availableWorkingTimePerProjectUser.Key))
							{
								combinedAvailableWorkingTimesCalendarOverlaping.Add(availableWorkingTimePerProjectUser.Key, availableWorkingTimePerProjectUser.Value);
								continue;
							}

							// Later project users add into the same per-day entry, so the value
							// grows with each project the user works in.
							combinedAvailableWorkingTimesCalendarOverlaping[availableWorkingTimePerProjectUser.Key] += availableWorkingTimePerProjectUser.Value;
						}

						// Determine project user specific planned work
						var plannedWorkingTimesPerDayPerProjectUser = GetPlannedWorkingTimesForProjectUser(projectUserData, calculationMinDate, calculationMaxDate, projectUserData.EntityId, projectCalendar);
						// Planned time is stored per project user, so the day totals below can sum
						// across all of the user's projects.
						plannedWorkingTimesPerProjectUser.Add(projectUserData.EntityId.Id, plannedWorkingTimesPerDayPerProjectUser);

						var workloadsPerProjectUser = CreateResourceWorkloadViewData(projectUserData.EntityId, calculationMinDate, calculationMaxDate, availableWorkingTimesPerProjectUser, combinedAvailableWorkingTimesCalendarOverlaping, plannedWorkingTimesPerDayPerProjectUser, resultTimeUnit);

						userWorkloadsPerProjectUser.Add(workloadsPerProjectUser);
					}
				}

				// Create user workloads per day
				var userWorkloadsPerDay = new List<ResourceWorkloadPerDayViewData>();

				for (var date = calculationMinDate; date <= calculationMaxDate; date = date.AddDays(1))
				{
					var day = date.Date;
					// The three-argument overload sums the planned ticks of all the user's project
					// users for this single day.
					var userWorkloadPerDay = CreateResourceWorkloadPerDay(day, GetTotalWorkingTime(availableWorkingTimesForUser, day), GetTotalWorkingTime(combinedAvailableWorkingTimesCalendarOverlaping, day), GetTotalWorkingTime(plannedWorkingTimesPerProjectUser, day, day), resultTimeUnit);
					userWorkloadsPerDay.Add(userWorkloadPerDay);
				}

				resultViewData.ProjectUsers = new ViewDataCollection<ProjectResourceWorkloadViewData>(userWorkloadsPerProjectUser);
				resultViewData.ResourceWorkloadsPerDay = new ViewDataCollection<ResourceWorkloadPerDayViewData>(userWorkloadsPerDay);
				results.Add(resultViewData);
			}

			var resultData = new UsersWorkloadViewData() { Users = new ViewDataCollection<UserWorkloadViewData>(results) };
			return resultData;
		}

		/// <summary>
		/// Distinct project ids of all project users, rebuilt as Project-typed entity ids from the
		/// parsed numeric id; Contains relies on EntityId equality.
		/// </summary>
		private List<EntityId> GetProjectEntityIds(IEnumerable<UserWorkloadCalculationViewData> userDatas)
		{
			var projectEntityIds = new List<EntityId>();

			foreach (var userData in userDatas)
			{
				foreach (var projectUserData in userData.ProjectUsers.Items)
				{
					var projectEntityId = TreeQueryDataReader.GetEntityId<Project>(long.Parse(projectUserData.ProjectId.Id));
					if (!projectEntityIds.Contains(projectEntityId))
					{
						projectEntityIds.Add(projectEntityId);
					}
				}
			}

			return projectEntityIds;
		}

		/// <summary>
		/// Depth-first collection of the project users in the group and in all nested groups,
		/// converted to entity ids through the session, then made unique by Id, keeping the first
		/// occurrence. De-duplication runs on every level of the recursion.
		/// </summary>
		private IEnumerable<EntityId> GetProjectUserIdsRecursive(RiaSession session, ProjectGroup projectGroup)
		{
			var projectUserIds = new List<EntityId>();

			var memberProjectGroups = projectGroup.ChildProjectGroupMembers.Where(member => member.MemberProjectGroup != null).ToList();
			if (memberProjectGroups.Any())
			{
				memberProjectGroups.ForEach(member =>
				{
					// Add all recursive project group IDs
					projectUserIds.AddRange(GetProjectUserIdsRecursive(session, member.MemberProjectGroup));
				});
			}

			var memberProjectUsers = projectGroup.ChildProjectGroupMembers.Where(member => member.MemberProjectUser != null).ToList();
			if (memberProjectUsers.Any())
			{
				memberProjectUsers.ForEach(member =>
				{
					// Add project user IDs
					projectUserIds.Add(EntityService.GetEntityId(session, member.MemberProjectUser));
				});
			}

			// Create distinct list from all final project user ids and return
			projectUserIds = projectUserIds
				.GroupBy(userId => userId.Id)
				.Select(group => group.First()).ToList();
			// The result holds project users only; the nested groups themselves are not included.
			return projectUserIds;
		}
	}
}
