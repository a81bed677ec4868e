#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

#endregion

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
	public class OrganizationPerformanceCalculationService : IModelService
	{
		/// <summary>
		/// A revision point id of -1 means, that there is no revision point.
		/// </summary>
		private const int REVISIONPOINT_UNDEFINED = -1;

		/// <summary>
		/// A revision point id of 0 means, that the data is fetched from the current data rather than
		/// from a revision point.
		/// </summary>
		private const int REVISIONPOINT_CURRENTDATE = 0;
		
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter
			)
		{
			ViewData result = null;
			if (operationId == "CalculateOrganizationPerformanceChart")
			{
				result = CalculateOrganizationPerformanceChart(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CalculateOrganizationPerformanceChartForDashBoardItem")
			{				
				result = CalculateOrganizationPerformanceChartForDashBoardItem(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				// Only the two operation ids above are supported. Any other id fails the call.
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		public ViewData CalculateOrganizationPerformanceChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			OrganizationPerformanceChartInstance chartInstance = contextEntity as OrganizationPerformanceChartInstance;
			if (chartInstance == null)
			{
				// A context of any other type yields no chart instead of an error.
				return null;
			}

			// Organization for requirements list.
			Organization organization = chartInstance.Package.GetElementContext(session) as Organization;
			if (organization == null)
			{
				// A chart placed in a project reports on that project's parent organization.
				Project project = chartInstance.Package.GetElementContext(session) as Project;
				if (project != null)
				{
					// Use the parent organization.
					organization = project.ParentOrganization;
				}
			}
			// This is reached when the context is neither an organization nor a project, or when
			// the project has no parent organization.
			if (organization == null)
			{
				throw new Exception(string.Format("Reported organization for chart instance {0} could not be found", chartInstance.Name));
			}

			var chart = new OrganizationPerformanceChartViewData
			{
				Name = chartInstance.Name,
				DataPointInterval = chartInstance.DataPointInterval,
			};
			List<OrganizationPerformanceChartDataPointViewData> calculatedData = CalculateCreatedAndCompletedRequirementsByTime(session, chartInstance, organization);
			// Max throws on an empty sequence, so an empty chart gets 0 as its axis maximum.
			// Otherwise the axis maximum is the larger of the two counts over all points.
			chart.MaxYAxisValue = (calculatedData.Count == 0) ? 0 : calculatedData.Max(dp => Math.Max(dp.CreatedRequirements, dp.AcceptedRequirements));
			chart.ChartDataPoints = new ViewDataCollection<OrganizationPerformanceChartDataPointViewData>(calculatedData);
			
			return chart;
		}
		
		/// <summary>
		/// A null list gives an empty list, so nothing matches. Entries are trimmed, so "a, b"
		/// yields "a" and "b".
		/// </summary>
		private List<string> GetStateList(string list)
		{
			var stateList = new List<string>();
			if (list != null)
			{
				foreach(string state in list.Split(','))
				{
					stateList.Add(state.Trim());
				}
			}
			return stateList;
		}

		#region Create

		private List<OrganizationPerformanceChartDataPointViewData> CalculateCreatedAndCompletedRequirementsByTime(RiaSession session, OrganizationPerformanceChartInstance chartInstance, Organization organization)
		{
			DataPointInterval dataPointInterval = (DataPointInterval)chartInstance.DataPointInterval;
			DateTime currentReportDateTime = ReportDateUtil.GetReportDate(DateTime.Now);

			DateTime reportMinDate;
			DateTime reportMaxDate;
			GetReportedTimeSpan(chartInstance.ReportMinDate, chartInstance.ReportMaxDate, 
				(RelativeIntervalTimeUnit)chartInstance.ReportMinDateRelativeIntervalTimeUnit, chartInstance.ReportMinDateRelativeIntervalCount,
				out reportMinDate, out reportMaxDate);
			// An empty or inverted interval is rejected before any revision query runs.
			if (reportMaxDate <= reportMinDate)
			{
				throw new Exception("_MESSAGE_|OrganizationPerformanceCalculationService_Exception_InvalidReportInterval");
			}
			
			return QueryOrganizationPerformanceChartDataPointViewDatas(session, organization, chartInstance.StatesForCreatedRequirements, chartInstance.StatesForCompletedRequirements, reportMinDate, reportMaxDate, dataPointInterval);
		}

		public List<OrganizationPerformanceChartDataPointViewData> QueryOrganizationPerformanceChartDataPointViewDatas(RiaSession session
			, Organization organization
			, string statesForCreatedRequirements
			, string statesForCompletedRequirements
			, DateTime reportMinDate
			, DateTime reportMaxDate
			, DataPointInterval dataPointInterval)
		{
			// Get report dates.
			List<DateTime> reportDataPoints = ReportDateUtil.GetReportDataPoints(reportMinDate, reportMaxDate, dataPointInterval);
			// Extend report date time span by an additional data point needed for successful algorithm execution.
			reportDataPoints.Insert(0, reportMinDate.AddDays(-1));

			// Initialize resulting list of data points.
			List<OrganizationPerformanceChartDataPointViewData> dataPoints = new List<OrganizationPerformanceChartDataPointViewData>();

			// Get list of states for created requirements.
			long organizationId = organization.Id;
			List<string> stateNamesForCreatedRequirements = GetStateList(statesForCreatedRequirements);
			// Get list of states for completed requirements.
			List<string> stateNamesForCompletedRequirements = GetStateList(statesForCompletedRequirements);
			// Get view data for all revision points belonging to the given report date points.
			// Get view data for latest revision point.
			OrganizationPerformanceChartDataViewData latestData = QueryOrganizationRequirementStateViewData(session, organizationId, REVISIONPOINT_CURRENTDATE);
			// Dates on or after today's report date cannot have a revision point yet, so they read
			// the live data.
			Dictionary<DateTime, long> revisionPointIdsForDataPoints = GetRevisionPointIdsForDataPoints(session, reportDataPoints, ReportDateUtil.GetReportDate(DateTime.Now));
			
			Dictionary <long, OrganizationPerformanceChartDataViewData> revisionData = QueryOrganizationRequirementStateRevisionViewData(session, organizationId, GetRevisionPointIdsToFetch(revisionPointIdsForDataPoints));
			// Current data is stored under id 0. GetRevisionPointIdsToFetch skips ids <= 0, so
			// this Add cannot collide with a queried revision.
			revisionData.Add(REVISIONPOINT_CURRENTDATE, latestData);

			Dictionary<string, string> prevDataPointRequirementStatesByReqId = null;
			bool isFirstDataPoint = true;

			// Calculate all data points belonging to the past and store view data for org states.
			foreach (DateTime reportDate in reportDataPoints)
			{
				// Got view data for current revision point?
				OrganizationPerformanceChartDataViewData revisionDataForDataPoint = null;
				// Dates without any revision point map to -1, which is never a key in
				// revisionData. TryGetValue then leaves the data null, and that point is reported
				// with zero counts.
				revisionData.TryGetValue(revisionPointIdsForDataPoints[reportDate], out revisionDataForDataPoint);
				Dictionary<string, string> currentDataPointRequirementStatesByReqId = 
					(revisionDataForDataPoint == null) ? null : GetAllRequirementStates(revisionDataForDataPoint);

				// The first date is the extra day inserted before reportMinDate. It only serves as
				// the baseline for the first real interval and never becomes a chart point.
				if (!isFirstDataPoint)
				{
					if (currentDataPointRequirementStatesByReqId == null)
					{
						OrganizationPerformanceChartDataPointViewData dataPoint = new OrganizationPerformanceChartDataPointViewData();
						dataPoint.CreatedRequirements = 0L;
						dataPoint.AcceptedRequirements = 0L;

						dataPoint.ReportDateTime = reportDate;
						dataPoints.Add(dataPoint);
					}
					else
					{
						// Calculate data for data point belonging to report date.
						OrganizationPerformanceChartDataPointViewData dataPoint = CalculateCreatedAndCompletedRequirementsByTime(prevDataPointRequirementStatesByReqId, currentDataPointRequirementStatesByReqId
							, stateNamesForCreatedRequirements, stateNamesForCompletedRequirements);

						dataPoint.ReportDateTime = reportDate;
						dataPoints.Add(dataPoint);
					}
				}

				isFirstDataPoint = false;
				// This is updated even when the current states are null. A point that follows a
				// date without a snapshot then compares against nothing, so every requirement in a
				// created or completed state counts as new in that interval.
				prevDataPointRequirementStatesByReqId = currentDataPointRequirementStatesByReqId;
			}

			return dataPoints;
		}

		private static void GetReportedTimeSpan(DateTime? configuredReportMinDate, DateTime? configuredReportMaxDate, RelativeIntervalTimeUnit reportMinDateRelativeIntervalTimeUnit, long reportMinDateRelativeIntervalCount, out DateTime reportMinDate, out DateTime reportMaxDate)
		{
			DateTime today = DateTime.Now.Date;

			if (configuredReportMaxDate.HasValue)
			{
				reportMaxDate = configuredReportMaxDate.Value;
			}
			else
			{
				reportMaxDate = today;
			}
			if (configuredReportMinDate.HasValue)
			{
				reportMinDate = configuredReportMinDate.Value;
			}
			else
			{
				// With an unlisted time unit, the min date equals the max date, and the caller
				// rejects that as an empty interval.
				DateTime calculatedMinDate = reportMaxDate;
				try
				{
					switch (reportMinDateRelativeIntervalTimeUnit)
					{
						case RelativeIntervalTimeUnit.Day:
							calculatedMinDate = reportMaxDate.AddDays(-reportMinDateRelativeIntervalCount);
							break;

						case RelativeIntervalTimeUnit.Week:
							calculatedMinDate = reportMaxDate.AddDays(-7 * reportMinDateRelativeIntervalCount);
							// Relative week, month and year ranges are widened back to the start
							// of that calendar period. Example: 2 months before the 15th becomes
							// the 1st of that month.
							calculatedMinDate = DateTimeUtil.GetFirstDayOfWeek(calculatedMinDate);
							break;

						case RelativeIntervalTimeUnit.Month:
							calculatedMinDate = reportMaxDate.AddMonths((int) -reportMinDateRelativeIntervalCount);
							calculatedMinDate = DateTimeUtil.GetFirstDayOfMonth(calculatedMinDate);
							break;

						case RelativeIntervalTimeUnit.Year:
							calculatedMinDate = reportMaxDate.AddYears((int) -reportMinDateRelativeIntervalCount);
							calculatedMinDate = DateTimeUtil.GetFirstDayOfYear(calculatedMinDate);
							break;
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					// AddDays, AddMonths or AddYears overflow for large counts. The range then
					// starts at the earliest possible date instead of failing.
					calculatedMinDate = DateTime.MinValue;
				}

				reportMinDate = calculatedMinDate;
			}
		}

		private Dictionary<string, string> GetAllRequirementStates(OrganizationPerformanceChartDataViewData organization)
		{
			Dictionary<string, string> requirementStatesByReqId = new Dictionary<string, string>();
			AddAllRequirementStates(requirementStatesByReqId, organization);
			return requirementStatesByReqId;
		}

		private void AddAllRequirementStates(Dictionary<string, string> requirementStatesByReqId, OrganizationPerformanceChartDataViewData organization)
		{
			// Child organizations are included recursively, so the counts cover the whole subtree.
			foreach (OrganizationPerformanceChartDataViewData childOrganization in organization.ChildOrganizations.Items)
			{
				AddAllRequirementStates(requirementStatesByReqId, childOrganization);
			}
			// Collaboration projects are left out of the counts.
			foreach (OrganizationPerformanceChartProjectDataViewData project in organization.Projects.Items.Where(p => p.ProjectKind != EntityComponent.EntityEnums.ProjectKind.Collaboration))
			{				
				AddAllRequirementStates(requirementStatesByReqId, project);
			}
		}

		private void AddAllRequirementStates(Dictionary<string, string> requirementStatesByReqId, OrganizationPerformanceChartProjectDataViewData project)
		{
			foreach (OrganizationPerformanceChartPackageDataViewData package in project.Packages.Items)
			{
				AddAllRequirementStates(requirementStatesByReqId, package);
			}
		}

		private void AddAllRequirementStates(Dictionary<string, string> requirementStatesByReqId, OrganizationPerformanceChartPackageDataViewData package)
		{
			foreach (OrganizationPerformanceChartPackageDataViewData childPackage in package.Packages.Items)
			{
				AddAllRequirementStates(requirementStatesByReqId, childPackage);
			}
			foreach (OrganizationPerformanceChartRequirementDataViewData requirement in package.Requirements.Items.OrderBy(item => item.EntityId.Id))
			{
				// The key is the original id, so the same requirement matches across different
				// revision snapshots. If an id appears twice, the later write wins.
				requirementStatesByReqId[GetOriginalEntityId(requirement.EntityId)] = requirement.CurrentStateName;
			}
		}

		/// <summary>
		/// We need a special kind of data point calculation for this chart: we want to display how many requirements
		/// were created and how many requirements were completed in the respective time interval. While this means,
		/// that for a requirement, which is in state "created" at some report date and is in state "closed" at a later
		/// report date we will be displaying the requirement both in the list of created requirements as well as in the
		/// list of completed requirements.
		/// </summary>
		/// <param name="prevDataPointRequirementStatesByReqId">Requirement states by requirement id for previous data point.</param>
		/// <param name="currentDataPointRequirementStatesByReqId">Requirement states by requirement id for current data point.</param>
		/// <param name="stateNamesForCreatedRequirements">Names of states signaling creation of requirement.</param>
		/// <param name="stateNamesForCompletedRequirements">Names of states signaling completion of requirement.</param>
		/// <returns>OrganizationPerformanceChartDataPointViewData containing the number of created and completed requirements.</returns>
		private OrganizationPerformanceChartDataPointViewData CalculateCreatedAndCompletedRequirementsByTime(Dictionary<string, string> prevDataPointRequirementStatesByReqId
			, Dictionary<string, string> currentDataPointRequirementStatesByReqId
			, List<string> stateNamesForCreatedRequirements
			, List<string> stateNamesForCompletedRequirements)
		{
			// This is the return value.
			OrganizationPerformanceChartDataPointViewData dataPoint = new OrganizationPerformanceChartDataPointViewData();

			// Current data point values.
			long createdRequirements = 0;
			long acceptedRequirements = 0;

			// Collect data.
			foreach (KeyValuePair<string, string> stateInfo in currentDataPointRequirementStatesByReqId)
			{
				string reqId = stateInfo.Key;
				string prevDPState = null;
				if (prevDataPointRequirementStatesByReqId != null)
				{
					// Without a previous snapshot, prevDPState stays null.
					prevDataPointRequirementStatesByReqId.TryGetValue(reqId, out prevDPState);
				}
				string currDPState = stateInfo.Value;
				// Check whether an requirement is now in completed state.
				if (IsStateInList(currDPState, stateNamesForCompletedRequirements))
				{
					// Get state of this requirement in previous revision.
					if (!IsStateInList(prevDPState, stateNamesForCreatedRequirements) &&
						!IsStateInList(prevDPState, stateNamesForCompletedRequirements))
					{
						// Requirement was not created, yet.
						createdRequirements++;
					}
					// Requirement was not completed, yet.
					if (!IsStateInList(prevDPState, stateNamesForCompletedRequirements))
					{
						acceptedRequirements++;
					}
				}
				else
				{
					// Requirement is not closed, yet.
					// Check whether a requirement is in creation state.
					if (IsStateInList(currDPState, stateNamesForCreatedRequirements))
					{
						// Get state of this requirement in previous revision.
						if (!IsStateInList(prevDPState, stateNamesForCreatedRequirements))
						{
							createdRequirements++;
						}
					}
				}
			}
			// Assign resulting values.
			dataPoint.CreatedRequirements = createdRequirements;
			dataPoint.AcceptedRequirements = acceptedRequirements;

			return dataPoint;
		}

		private bool IsStateInList(string stateName, List<string> stateNames)
		{
			// A null state, meaning the requirement is absent from the previous snapshot, is never
			// in a list. That makes new requirements count as transitions.
			return (stateName != null) && stateNames.Contains(stateName);
		}

		#endregion

		#region Query revision data

		/// <summary>
		/// This method queries for the maximum revision point for each given data point.
		/// </summary>
		/// <param name="session">The RiaSession object.</param>
		/// <param name="dataPoints">List of data points for which we need to query the revision point.</param>
		/// <param name="currentReportDateTime">Current report date time.</param>
		/// <returns>Dictionary of date times mapped to revision point ids.</returns>
		private Dictionary<DateTime, long> GetRevisionPointIdsForDataPoints(RiaSession session, IEnumerable<DateTime> dataPoints, DateTime currentReportDateTime)
		{
			var revisionPointIdsForDataPoints = new Dictionary<DateTime, long>();
			
			foreach (DateTime dataPoint in dataPoints)
			{
				// Do not fetch this data from a revision point? (this means if report time is in the future)
				// Fetch from current data?
				if (dataPoint >= currentReportDateTime)
				{
					revisionPointIdsForDataPoints.Add(dataPoint, REVISIONPOINT_CURRENTDATE);
				}
				else
				{
					// Fetch from the latest revision point at the given point in time.
					revisionPointIdsForDataPoints.Add(dataPoint, GetMaxRevisionPointForReportDate(session, dataPoint));
				}
			}

			return revisionPointIdsForDataPoints;
		}

		/// <summary>
		/// Queries the maximum revision point id for the given data point.
		/// </summary>
		private long GetMaxRevisionPointForReportDate(RiaSession session, DateTime reportDateTime)
		{
			long revisionPointId = REVISIONPOINT_UNDEFINED;

			// Query max revision point id.
			string queryStr = "Select MAX(RevisionPointID) From RevisionPoint Where RevisionPoint.Time <= :reportDateTime";
			ISQLQuery query = session.GetNHibernateSession().CreateSQLQuery(queryStr);
			// The time is widened to 23:59:59 of the report day, so revision points taken at any
			// time on that day still count for it.
			query.SetParameter<DateTime>("reportDateTime", new DateTime(reportDateTime.Year, reportDateTime.Month, reportDateTime.Day, 23, 59, 59));

			object result = query.UniqueResult();
			// Only a long result is accepted. A null, a DBNull (no revision point up to that time)
			// or any other type keeps -1.
			if ((result != null) && (result != DBNull.Value) && (result is long))
			{
				revisionPointId = (long) result;
			}
			
			return revisionPointId;
		}

		private List<long> GetRevisionPointIdsToFetch(Dictionary<DateTime, long> revisionPointIdsForDataPoints)
		{
			var revisionPointIdsToFetch = new List<long>();
			foreach (KeyValuePair<DateTime, long> kvp in revisionPointIdsForDataPoints)
			{
				long rpId = kvp.Value;

				// Got no revision point at all?
				if ((rpId <= 0) || revisionPointIdsToFetch.Contains(rpId))
				{
					continue;
				}
				revisionPointIdsToFetch.Add(rpId);
			}

			return revisionPointIdsToFetch;
		}

		private string GetOriginalEntityId(EntityId entityId)
		{
			RevisionEntityId rEntityId = entityId as RevisionEntityId;
			if (rEntityId != null)
			{
				return rEntityId.OriginalId;
			}
			return entityId.Id;
		}

		/// <summary>
		/// Queries currently defined requirement states for all revision points in parallel.
		/// </summary>
		/// <param name="session">RiaSession object.</param>
		/// <param name="organizationId">Id of the reported organization.</param>
		/// <param name="revisionPointIds">List of ids of revision points to query.</param>
		/// <returns>Dictionary of organization performance chart data view datas mapped to revision point ids.</returns>
		private static Dictionary<long, OrganizationPerformanceChartDataViewData> QueryOrganizationRequirementStateRevisionViewData
			(RiaSession session, long organizationId, IEnumerable<long> revisionPointIds)
		{
			// Sync access object.
			object lockObject = new object();
			var revisionData = new Dictionary<long, OrganizationPerformanceChartDataViewData>();

			// Query each revision point in its own thread using a new RiaSession for this purpose in order
			// to avoid threading issues.
			Parallel.ForEach(revisionPointIds, (long revisionPointId) =>
			{
				RiaSession session2 = null;
				// Only the creation of the per-thread session is serialized. The queries
				// themselves run concurrently, each in its own session.
				lock (lockObject)
				{
					session2 = new RiaSession(session.SessionInfo, session.Identity);
				}
				// Snapshot isolation gives each query a consistent view. The transaction is only
				// read from, so it is rolled back rather than committed, also on error, and the
				// session is disposed.
				OrganizationPerformanceChartDataViewData result;
				using (session2)
				{
					session2.BeginTransaction(IsolationLevel.Snapshot);
					try
					{
						// Query data for requirements of this revision point.
						result = QueryOrganizationRequirementStateViewData(session2, organizationId, revisionPointId);
					}
					finally
					{
						session2.Rollback();
					}
				}
				
				// Append query result of requirement states.
				lock (lockObject)
				{
					// Dictionary is not thread-safe, so results are added under the shared lock.
					revisionData.Add(revisionPointId, result);
				}
			});

			return revisionData;
		}

		private static OrganizationPerformanceChartDataViewData QueryOrganizationRequirementStateViewData(RiaSession session, long organizationId, long revisionPointId)
		{
			EntityId organizationEntityId = TreeQueryDataReader.GetEntityId<Organization>(organizationId, revisionPointId);
			return TreeQueryDataReader.QueryTreeViewData<OrganizationPerformanceChartDataViewData>(session, organizationEntityId);
		}

		#endregion
		
		/// <summary>
		/// The dashboard variant uses fixed state names and a six-month range ending now, with
		/// monthly points.
		/// </summary>
		public ViewData CalculateOrganizationPerformanceChartForDashBoardItem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            Organization org = contextEntity as Organization;
			if (org == null)
			{
				return null;
			}

			var chart = new OrganizationPerformanceChartViewData
			{
				Name = "",
				DataPointInterval = 2L,
			};

            // maximal 6 months as a time interval
			List<OrganizationPerformanceChartDataPointViewData> calculatedData = QueryOrganizationPerformanceChartDataPointViewDatas(session, org, "definiert", "abgenommen", DateTime.Now.AddMonths(-6), DateTime.Now, DataPointInterval.MonthInterval);
            // Max throws on an empty sequence, so an empty result gets 0 as its axis maximum.
            chart.MaxYAxisValue = (calculatedData.Count == 0) ? 0 : calculatedData.Max(dp => Math.Max(dp.CreatedRequirements, dp.AcceptedRequirements));
            chart.ChartDataPoints = new ViewDataCollection<OrganizationPerformanceChartDataPointViewData>(calculatedData);

			return chart;
		}

	}
}
