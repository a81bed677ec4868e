/*
 * Computes resource-planning data points for one organization over a reporting period, for either
 * a chart instance or a user board tile. ExecuteCommand picks the entry point by operation id.
 * Each entry point finds the organization, works out the report start and end dates through the
 * GetReportDates overloads, and rejects empty intervals before calling CalculateResourcesByTime.
 * That method loads the resource data and the organization's project ids once, then cuts the
 * period into consecutive slices that end at each data point date. For each slice it computes
 * available working time, planned user time and requested resource time, splitting planned time
 * between the organization's own projects and other projects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Reporting;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Keeps no fields, so every call works only on the session, context entity and data passed in.
    /// </summary>
    public class ResourcePlanningReportCalculationService : IModelService
    {
        /// <summary>
        /// Unknown operation ids throw instead of returning null; a context entity of the wrong
        /// type makes the chosen method return null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "CalculateResourcePlanningChart")
            {
                resultViewData = CalculateResourcePlanningChart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateResourcePlanningTileContent")
            {
                resultViewData = CalculateResourcePlanningTileContent(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return resultViewData;
        }

		/// <summary>
		/// Returns null when the context is not a chart instance, and throws when no organization
		/// can be resolved or the interval is empty.
		/// </summary>
		public ViewData CalculateResourcePlanningChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            OrganizationResourceChartInstance chartInstance = contextEntity as OrganizationResourceChartInstance;
            if (chartInstance == null)
            {
                return null;
            }

            // The organization is resolved from the element context of the chart's package for
            // this session, not taken from the chart itself.
            Organization reportedOrganization = chartInstance.Package.GetElementContext(session) as Organization;

            if (reportedOrganization == null)
            {
                throw new Exception("Reported organization could not be found");
            }

            OrganizationResourcePlanningChartViewData resultViewData = new OrganizationResourcePlanningChartViewData()
            {
                Name = chartInstance.Name,
                ChartType = chartInstance.ChartType,
                DataPointInterval = chartInstance.DataPointInterval
            };

            DateTime reportMinDate;
            DateTime reportMaxDate;
            DataPointInterval dataPointInterval = (DataPointInterval)chartInstance.DataPointInterval;
            
            // Fills both dates from the chart's configured minimum, maximum and relative interval
            // settings.
            GetReportDates(chartInstance, out reportMinDate, out reportMaxDate);

            // The end must be strictly after the start, so equal dates also throw, for example a
            // relative count of zero days or a unit the switch below does not handle.
            if (reportMaxDate <= reportMinDate)
            {
                throw new Exception("invalid report interval");
            }

            List<OrganizationResourcePlanningDataPointViewData> dataPoints = CalculateResourcesByTime(session, reportedOrganization, reportMinDate, reportMaxDate, dataPointInterval);
            resultViewData.OrganizationResourcePlanningDataPoints = new ViewDataCollection<OrganizationResourcePlanningDataPointViewData>(dataPoints);
            // Only the chart result sets a working time unit; the tile result leaves it unset.
            resultViewData.WorkingTimeUnit = TimeUnit.Day;

            return resultViewData;
		}

        /// <summary>
        /// Feeds the chart's configured fields into the shared date computation.
        /// </summary>
        private void GetReportDates(OrganizationResourceChartInstance chartInstance, out DateTime reportMinDate, out DateTime reportMaxDate)
        {
            GetReportDates(chartInstance.ReportMinDate, chartInstance.ReportMaxDate, (RelativeIntervalTimeUnit)chartInstance.ReportMaxDateRelativeIntervalTimeUnit, chartInstance.ReportMaxDateRelativeIntervalCount, out reportMinDate, out reportMaxDate);
        }
        
        /// <summary>
        /// Feeds the tile's configured fields into the same shared date computation, so charts and
        /// tiles derive their periods identically.
        /// </summary>
        private void GetReportDates(UserBoardOrganizationResourcePlanningTileContent tileContent, out DateTime reportMinDate, out DateTime reportMaxDate)
        {
            GetReportDates(tileContent.ReportMinDate, tileContent.ReportMaxDate, (RelativeIntervalTimeUnit)tileContent.ReportMaxDateRelativeIntervalTimeUnit, tileContent.ReportMaxDateRelativeIntervalCount, out reportMinDate, out reportMaxDate);
        }

        /// <summary>
        /// When no minimum is configured, the period starts today. A configured maximum is used as
        /// is. Otherwise the maximum is derived from the relative unit and count, measured from the
        /// minimum date.
        /// </summary>
        private void GetReportDates(DateTime? configuredMinDate, DateTime? configuredMaxDate, RelativeIntervalTimeUnit reportMaxDateRelativeIntervalTimeUnit, long reportMaxDateRelativeIntervalCount, out DateTime reportMinDate, out DateTime reportMaxDate)
        {
            // Uses the local clock with the time of day removed, so a report without a configured
            // start begins at local midnight today.
            DateTime now = DateTime.Now.Date;
            DateTime actualMinDate = configuredMinDate.HasValue ? configuredMinDate.Value : now;
            DateTime actualMaxDate = actualMinDate;

            // An explicit maximum skips all relative logic and is returned unchanged, even if it
            // is before the minimum; the callers' interval check catches that case.
            if (configuredMaxDate != null)
            {
                actualMaxDate = (DateTime)configuredMaxDate;
                reportMinDate = actualMinDate;
                reportMaxDate = actualMaxDate;
                return;
            }

            try
            {
                // Units not listed here leave the maximum equal to the minimum, which the callers
                // then reject as an invalid interval.
                switch (reportMaxDateRelativeIntervalTimeUnit)
                {
                    case RelativeIntervalTimeUnit.Day:
                        // Day example: minimum 10 March with count 3 gives a maximum of 13 March.
                        actualMaxDate = actualMinDate.AddDays(reportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Week:
                        // Week example: count 1 gives the first day of the minimum's week plus 6
                        // days, the last day of that week; count 2 gives the last day of the
                        // following week.
                        DateTime firstDayOfWeek = DateTimeUtil.GetFirstDayOfWeek(actualMinDate);
                        actualMaxDate = firstDayOfWeek
                            .AddDays(7 * reportMaxDateRelativeIntervalCount - 1);
                        break;
                    case RelativeIntervalTimeUnit.Month:
                        DateTime firstDayOfMonth = DateTimeUtil.GetFirstDayOfMonth(actualMinDate);
                        // Month example: minimum 15 March with count 2 goes to 1 March, moves on
                        // one month to 1 April, and ends on 30 April. Count 1 ends on the last day
                        // of the minimum's own month.
                        actualMaxDate = DateTimeUtil
                            .GetLastDayOfMonth(firstDayOfMonth.AddMonths((int)reportMaxDateRelativeIntervalCount - 1));
                        break;
                    case RelativeIntervalTimeUnit.Year:
                        // Year example: count 1 ends on the last day of the minimum's year, and
                        // count 2 ends on the last day of the next year.
                        actualMaxDate = DateTimeUtil.GetLastDayOfYear(DateTimeUtil.GetFirstDayOfYear(actualMinDate)
                            .AddYears((int)reportMaxDateRelativeIntervalCount - 1));
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Adding past the largest date DateTime can hold throws; the period is then left
                // open-ended at the largest possible date instead of failing the report.
                actualMaxDate = DateTime.MaxValue;

            }

            reportMinDate = actualMinDate;
            reportMaxDate = actualMaxDate;
        }

        /// <summary>
        /// Mirrors the chart path, but the organization is the tile's element and the result
        /// carries only the data points.
        /// </summary>
        public ViewData CalculateResourcePlanningTileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UserBoardOrganizationResourcePlanningTileContent tileContent = contextEntity as UserBoardOrganizationResourcePlanningTileContent;
            if (tileContent == null)
            {
                return null;
            }

            // The organization is the element attached to the tile's board tile, not a package
            // context as in the chart path.
            Organization reportedOrganization = ((UserBoardTile)tileContent.UserBoardTile).Element as Organization;

            if (reportedOrganization == null)
            {
                throw new Exception("Reported organization could not be found");
            }

            DateTime reportMinDate;
            DateTime reportMaxDate;
            DataPointInterval dataPointInterval = (DataPointInterval)tileContent.DataPointInterval;

            GetReportDates(tileContent, out reportMinDate, out reportMaxDate);

            if (reportMaxDate <= reportMinDate)
            {
                throw new Exception("invalid report interval");
            }

            UserBoardTileOrganizationResourcePlanningViewData resultViewData = new UserBoardTileOrganizationResourcePlanningViewData();
            List<OrganizationResourcePlanningDataPointViewData> dataPoints = CalculateResourcesByTime(session, reportedOrganization, reportMinDate, reportMaxDate, dataPointInterval);
            resultViewData.OrganizationResourcePlanningDataPoints = new ViewDataCollection<OrganizationResourcePlanningDataPointViewData>(dataPoints);

            return resultViewData;
		}

        /// <summary>
        /// Resource data and the organization's project ids are queried once per report and then
        /// reused for every data point.
        /// </summary>
        private List<OrganizationResourcePlanningDataPointViewData> CalculateResourcesByTime(RiaSession session, Organization organization, DateTime reportMinDate, DateTime reportMaxDate, DataPointInterval dataPointInterval)
        {
            List<OrganizationResourcePlanningDataPointViewData> resultList = new List<OrganizationResourcePlanningDataPointViewData>();
            // The data point dates depend on the report bounds and the chosen interval.
            List<DateTime> dataPointDates = ReportDateUtil.GetReportDataPoints(reportMinDate, reportMaxDate, dataPointInterval);

            OrganizationResourceDataViewData resourceData = ResourcePlanningReportDataReader.QueryResourceData(session, organization.Id);
            IList<long> projectIdsOfOrganization = ResourcePlanningReportDataReader.GetProjectIdsOfOrganization(session, organization.HierarchicalOwnerId);

            // The first slice starts at the report start, and each later slice starts the day
            // after the previous point. For example, with a start of 1 March and points on 7 and
            // 14 March, the slices are 1 to 7 and 8 to 14 March.
            DateTime lastCheckedDate = reportMinDate;
            foreach (DateTime dataPointDate in dataPointDates)
            {
                OrganizationResourcePlanningDataPointViewData dataPoint = CalculateResources(resourceData, 
                                                                                            projectIdsOfOrganization,
                                                                                            lastCheckedDate, 
                                                                                            dataPointDate);
                resultList.Add(dataPoint);
                // Moving one day past the point keeps that day from being counted in two slices,
                // because all the calculators include both ends of the range.
                lastCheckedDate = dataPointDate.AddDays(1);
            }

            return resultList;
        }

        /// <summary>
        /// Builds one data point dated at the end of its slice. The three calculators write into
        /// the same fresh view data object, so the total must be summed only after all of them have
        /// run.
        /// </summary>
        private OrganizationResourcePlanningDataPointViewData CalculateResources(OrganizationResourceDataViewData resourceData, 
                                                                                IList<long> projectIdsOfOrganization,
                                                                                DateTime minDate, 
                                                                                DateTime maxDate)
        {
            OrganizationResourcePlanningDataPointViewData resultViewData = new OrganizationResourcePlanningDataPointViewData();
            resultViewData.ReportDateTime = maxDate;

            CalculateAvailableWorkingTime(resourceData, minDate, maxDate, resultViewData);
            // The planned-time calculators add to their fields with +=, which relies on each data
            // point starting from a new object with zero values.
            CalculatePlannedWorkingTimeForUsers(resourceData, minDate, maxDate, resultViewData, projectIdsOfOrganization);
            CalculatePlannedWorkingTimeForResourceRequest(resourceData, minDate, maxDate, resultViewData, projectIdsOfOrganization);

            resultViewData.TotalPlannedWorkingTime = resultViewData.PlannedWorkingTimeUsersInOrgProjects
                                                     + resultViewData.PlannedWorkingTimeUsersInOtherProjects
                                                     + resultViewData.PlannedWorkingTimeResourceRequestsInOrgProjects
                                                     + resultViewData.PlannedWorkingTimeResourceRequestsInOtherProjects;

            return resultViewData;
        }

        private void CalculateAvailableWorkingTime(OrganizationResourceDataViewData resourceData, 
                                                   DateTime minDate, 
                                                   DateTime maxDate, 
                                                   OrganizationResourcePlanningDataPointViewData resultViewData)
        {
            resultViewData.AvailableWorkingTime = ConvertTicksToHour(GetAvailableWorkingTimeInTicks(resourceData, minDate, maxDate));
        }

        /// <summary>
        /// Adds up the working time of each user's project memberships that have a calendar.
        /// Inactive or disabled memberships are skipped, and so are memberships whose project has
        /// no entry in the project calendars. Each day from minDate to maxDate, both included, is
        /// counted.
        /// </summary>
        private void CalculatePlannedWorkingTimeForUsers(OrganizationResourceDataViewData resourceData, DateTime minDate, DateTime maxDate, OrganizationResourcePlanningDataPointViewData resultViewData, IList<long> projectIdsOfOrganization)
        {
            double workingTimeInOrgProjects = 0;
            double workingTimeInOtherProjects = 0;
            // The lookup is rebuilt for every data point. Duplicate project ids make ToDictionary
            // throw, and ids that are not numeric make long.Parse throw.
            Dictionary<long, ProjectCalendarViewData> projectCalendars = resourceData.ProjectCalendars.Items.ToDictionary(cal => long.Parse(cal.EntityId.Id));

            foreach (OrganizationUserDataViewData user in resourceData.Users.Items)
            {
                UserCalendarViewData userCalendar = user.UserCalendar;

                foreach (OrganizationUserProjectUserDataViewData spu in user.ProjectUsers.Items.Where(su => su.ProjectUserCalendar != null))
                {

                    if (IsInActiveProjectUser(spu.ProjectUserCalendar))
                    {
                        continue;
                    }

                    long projectId = long.Parse(spu.ProjectUserCalendar.ProjectId.Id);

                    ProjectCalendarViewData projectCalendar = null;
                    if (projectCalendars.TryGetValue(projectId, out projectCalendar))
                    {
                        double workingTimeInProjectUser = 0;

                        DateTime date = minDate;
                        DateTime endDate = maxDate;

                        while (date <= endDate)
                        {
                            workingTimeInProjectUser += ActivityResourceWorkingTimeCalculator.GetProjectUserAvailableWorkingTimeInTicks(userCalendar, projectCalendar, spu.ProjectUserCalendar, date, false);
                            date = date.AddDays(1);
                        }

                        // Time in projects owned by the organization is kept apart from time the
                        // same users spend in any other project.
                        if (projectIdsOfOrganization.Contains(projectId))
                        {
                            workingTimeInOrgProjects += workingTimeInProjectUser;
                        }
                        else
                        {
                            workingTimeInOtherProjects += workingTimeInProjectUser;
                        }
                    }
                }
            }

            // The conversion runs once on the summed ticks, so the rounding loss from whole-unit
            // truncation happens once per category, not once per project.
            resultViewData.PlannedWorkingTimeUsersInOrgProjects += ConvertTicksToHour(workingTimeInOrgProjects);
            resultViewData.PlannedWorkingTimeUsersInOtherProjects += ConvertTicksToHour(workingTimeInOtherProjects);
        }

        /// <summary>
        /// A membership counts as inactive when it is not active or when its project user is
        /// disabled.
        /// </summary>
        private bool IsInActiveProjectUser(ProjectUserCalendarViewData projectUserCalendar)
        {
            return (!projectUserCalendar.IsActive || projectUserCalendar.ProjectUserIsDisabled);
        }

        /// <summary>
        /// For each resource request of each pool, counts the requested work time on every project
        /// working day. Only days where the request range overlaps the slice are counted, and the
        /// result is split into organization projects and other projects.
        /// </summary>
        private void CalculatePlannedWorkingTimeForResourceRequest(OrganizationResourceDataViewData resourceData, DateTime minDate, DateTime maxDate, OrganizationResourcePlanningDataPointViewData resultViewData, IList<long> projectIdsOfOrganization)
        {
            double workingTimeInOrgProjects = 0;
            double workingTimeInOtherProjects = 0;
            Dictionary<long, ProjectCalendarViewData> projectCalendars = resourceData.ProjectCalendars.Items.ToDictionary(cal => long.Parse(cal.EntityId.Id));

            foreach (OrganizationResourcePoolDataViewData resourcePool in resourceData.ResourcePools.Items)
            {

                foreach (OrganizationResourceRequestDataViewData resourceRequest in resourcePool.ResourceRequests.Items)
                {
                    long projectId = long.Parse(resourceRequest.ProjectId.Id);

                    ProjectCalendarViewData projectCalendar = null;
                    if (projectCalendars.TryGetValue(projectId, out projectCalendar))
                    {
                        // Both branches below overwrite this initial value. A missing start falls
                        // back to the project start date with the time removed, while an explicit
                        // DateFrom is used with its time as stored.
                        DateTime resReqStartDate = DateTime.MinValue;
                        if (!resourceRequest.DateFrom.HasValue)
                        {
                            resReqStartDate = projectCalendar.ProjectStartDate.Date;
                        }
                        else
                        {
                            resReqStartDate = resourceRequest.DateFrom.Value;
                        }

                        // A missing end falls back in the same way to the project end date.
                        DateTime resReqEndDate = DateTime.MaxValue;
                        if (!resourceRequest.DateTo.HasValue)
                        {
                            resReqEndDate = projectCalendar.ProjectEndDate.Date;
                        }
                        else
                        {
                            resReqEndDate = resourceRequest.DateTo.Value;
                        }

                        // WorkTime is added once for each working day and later passed through
                        // ConvertTicksToHour, so it is handled as ticks per day.
                        long requestedWorkTimePerDay = resourceRequest.WorkTime;

                        // The counted range is the overlap of the slice and the request. When they
                        // do not overlap, start is after end, the loop does not run, and the
                        // request adds zero. Example: a request from 1 to 10 March and a slice
                        // from 8 to 14 March give 8 to 10 March; if only 8 and 10 March are
                        // project working days, this adds twice the work time.
                        DateTime startDate = DateTimeUtil.GetMaxDate(minDate, resReqStartDate);
                        DateTime endDate = DateTimeUtil.GetMinDate(maxDate, resReqEndDate);
                        double requestedWorkingTime = 0;

                        while (startDate <= endDate)
                        {
                            if (ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(projectCalendar, startDate))
                            {
                                requestedWorkingTime += requestedWorkTimePerDay;
                            }
                            startDate = startDate.AddDays(1);
                        }

                        if (projectIdsOfOrganization.Contains(projectId))
                        {
                            workingTimeInOrgProjects += requestedWorkingTime;
                        }
                        else
                        {
                            workingTimeInOtherProjects += requestedWorkingTime;
                        }
                    }
                }
            }

            resultViewData.PlannedWorkingTimeResourceRequestsInOrgProjects += ConvertTicksToHour(workingTimeInOrgProjects);
            resultViewData.PlannedWorkingTimeResourceRequestsInOtherProjects += ConvertTicksToHour(workingTimeInOtherProjects);
        }

        /// <summary>
        /// TickCalculator converts the ticks to hours using the given constant, and the cast to
        /// long drops any fraction. The whole-number result is then divided by 8, so a converted
        /// value of 20 becomes 2.5.
        /// </summary>
        private double ConvertTicksToHour(double ticks)
        {
            long convertedValue = (long)TickCalculator.ConvertTicksInTimeUnit((long)ticks,
                                                                           TimeUnit.Hour,
                                                                           288000000000L);
            return convertedValue / 8d;
        }

        /// <summary>
        /// Users without a calendar, or whose calendar holds no entries, add nothing. For the rest,
        /// available ticks are added up day by day from minDate to maxDate, both included, across
        /// all users.
        /// </summary>
        private long GetAvailableWorkingTimeInTicks(OrganizationResourceDataViewData resourceData, DateTime minDate, DateTime maxDate)
        {
            long workingTimeInTicks = 0;
            foreach (OrganizationUserDataViewData user in resourceData.Users.Items)
            {
                if (user.UserCalendar == null || user.UserCalendar.Calendars.Items.Count==0)
                {
                    continue;
                }

                for (DateTime date = minDate; date <= maxDate; date = date.AddDays(1))
                {
                    workingTimeInTicks += ActivityResourceWorkingTimeCalculator.GetUserAvailableWorkingTimeInTicks(user.UserCalendar, date);
                }
            }

            return workingTimeInTicks;
        }
    }
}
