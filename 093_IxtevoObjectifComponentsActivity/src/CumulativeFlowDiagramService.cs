/*
 * Builds and stores the data behind a cumulative flow diagram: one point per report day, each
 * holding, per requirement state, a requirement count and a workload in man-days, serialized as
 * XML. ExecuteCommand routes operation ids to public methods. Those methods resolve a context
 * element (activity, package or project) from a diagram or dialog data.
 * CalculateCumulativeFlowDiagramDataPoints then loads the stored points and recalculates or
 * creates the current one. Workloads come from the hierarchical requirement query, and referenced
 * activities add the state collections of their remote diagram. The pane methods turn the points
 * into pane data and scale the value axis.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Helper;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramXmlSerializer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Service for the cumulative flow diagram operations, reached through ExecuteCommand; it keeps
    /// no state of its own, and every call works on the given session.
    /// </summary>
    public class CumulativeFlowDiagramService : IModelService
    {
        /// <summary>
        /// Dispatches on the exact operation id string, so a misspelt or unknown id throws rather
        /// than returning empty data. The Refresh and Calculate pane operations give the same
        /// result.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result;

            if (operationId == "CalculateCumulativeFlowDiagramPane")
            {
                result = CalculateCumulativeFlowDiagramPane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshCumulativeFlowDiagramPane")
            {
                result = RefreshCumulativeFlowDiagramPane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ResetDataPoints")
            {
                result = ResetDataPoints(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateStateNamesFromExisitingDataPoints")
            {
                result = CalculateStateNamesFromExisitingDataPoints(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateCumulativeFlowDiagramDataPoint")
            {
                result = CalculateCumulativeFlowDiagramDataPoint(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Returns a comma-joined list of the state names found in the XML of the stored points,
        /// for the dialog's context element; it returns an empty string when there are no points.
        /// </summary>
        public ViewData CalculateStateNamesFromExisitingDataPoints(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = new ResultViewData();

            // Only the first input view data is read. When it is missing or not dialog data, an
            // empty result comes back without its string set.
            var view = inputViewDatas.FirstOrDefault() as CumulativeFlowDiagramDialogData;

            if (view == null)
            {
                return result;
            }

            var contextElement = GetContextElement(session, view);
            var dataPoints = CumulativeFlowDiagramHelper.FindCumulativeFlowDiagramDataPoints(session, contextElement, true);

            if (dataPoints.Any())
            {
                // The per-point XML strings are handed as one list to the extension, which yields
                // the names that are then joined.
                result.StringResult = string.Join(",", dataPoints
                    .Select(datapoint => datapoint.StateNamesWithWorkload)
                    .ToList()
                    .GetStateNamesFromListOfXmlFormattedStates()
                );
            }
            else
            {
                result.StringResult = "";
            }

            return result;
        }

        /// <summary>
        /// Deletes every stored point found for the diagram's context and then rebuilds the pane,
        /// which creates a fresh point for the current report day.
        /// </summary>
        public ViewData ResetDataPoints(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike the dialog-based lookup, this path needs the diagram entity itself as
            // context.
            if (!(contextEntity is CumulativeFlowDiagram))
            {
                throw new ArgumentException("ContextEntity is not a CumulativeFlowDiagram");
            }

            var diagram = contextEntity as CumulativeFlowDiagram;
            var contextElement = GetContextElement(diagram);
            var dataPoints = CumulativeFlowDiagramHelper.FindCumulativeFlowDiagramDataPoints(session, contextElement, false);

            foreach (var dataPoint in dataPoints)
            {
                session.Delete(dataPoint);
            }

            // Flushing writes the deletions before the pane calculation queries the points again.
            session.Flush();

            var result = CalculateCumulativeFlowDiagramPane(session, contextEntity, inputViewDatas, filter) as CumulativeFlowDiagramPaneData;

            if (result == null)
            {
                throw new Exception("Panedata is null");
            }

            return result;
        }

        public ViewData RefreshCumulativeFlowDiagramPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return CalculateCumulativeFlowDiagramPane(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Public entry for pane calculation; it checks the context type and defers to the typed
        /// overload.
        /// </summary>
        public ViewData CalculateCumulativeFlowDiagramPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is CumulativeFlowDiagram))
            {
                throw new ArgumentException("ContextEntity is not a CumulativeFlowDiagram");
            }

            var cfd = (CumulativeFlowDiagram)contextEntity;

            return CalculateCumulativeFlowDiagramPane(session, cfd);
        }

        /// <summary>
        /// Builds the header from the diagram, recalculates and stores the current point through
        /// CalculateCumulativeFlowDiagramDataPoints, and converts each dated point into pane data.
        /// The axis maximum is computed last because it reads the converted points.
        /// </summary>
        private CumulativeFlowDiagramPaneData CalculateCumulativeFlowDiagramPane(RiaSession session, CumulativeFlowDiagram diagram)
        {
            var result = QueryCumulativeFlowDiagramPaneData(session, diagram);
            var contextElement = GetContextElement(diagram);
            // Undated points cannot be placed on the time axis and are left out, as the activity
            // range filter does, since the pane calculation needs a date.
            var dataPoints = CalculateCumulativeFlowDiagramDataPoints(session, contextElement).Where(dp => dp.Date.HasValue).ToList();

            // The helper gets the filtered list and the result before any point is converted.
            CumulativeFlowDiagramHelper.AddDefaultPaneDataPoint(session, diagram, dataPoints, result);

            foreach (var cfddp in dataPoints)
            {
                result.DataPoints.Add(CumulativeFlowDiagramHelper.CalculateCumulativeFlowDiagramPaneDataPoint(session, diagram, cfddp));
            }

            CalculateMaxValue(result);

            return result;
        }

        /// <summary>
        /// Loads the stored points for the context and adds the recalculated current point when it
        /// was newly created rather than found in the list. An activity context follows its start
        /// and end dates. Any other context always recalculates today's point.
        /// </summary>
        public List<CumulativeFlowDiagramDataPoint> CalculateCumulativeFlowDiagramDataPoints(RiaSession session, IElement contextElement)
        {
            var dataPoints = CumulativeFlowDiagramHelper.FindCumulativeFlowDiagramDataPoints(session, contextElement, true).ToList();
            CumulativeFlowDiagramDataPoint latestDataPoint = null;
            var actContext = contextElement as Activity;

            if (actContext != null)
            {
                latestDataPoint = CalculateCumulativeFlowDiagramDataPoint(session, actContext, dataPoints);
            }
            else
            {
                latestDataPoint = CalculateCumulativeFlowDiagramDataPoint(session, contextElement, GetReportDate(DateTime.Today), dataPoints);
            }

            // Without this check, a point that was matched and updated in place would appear twice
            // in the returned list.
            if (latestDataPoint != null && !dataPoints.Contains(latestDataPoint))
            {
                dataPoints.Add(latestDataPoint);
            }

            return dataPoints;
        }

        /// <summary>
        /// Chooses by the activity's dates whether and how to recalculate. Before the start, every
        /// stored point is deleted and one new point is created, so the list ends with only that
        /// point. While running, today's point is updated or created. After the end, a point is
        /// made only if none is stored for the end day; otherwise it returns null and nothing is
        /// added.
        /// </summary>
        private CumulativeFlowDiagramDataPoint CalculateCumulativeFlowDiagramDataPoint(RiaSession session, Activity contextActivity, List<CumulativeFlowDiagramDataPoint> dataPoints)
        {
            CumulativeFlowDiagramDataPoint result = null;

            // A referenced activity has its reference updated first, before its dates are read
            // below.
            if (contextActivity.IsReferenced())
            {
                new RemoteActivityService().UpdateActivityReference(session, contextActivity, null, null);
            }

            var hasStarted = HasActivityStarted(contextActivity);
            var hasEnded = HasActivityEnded(contextActivity);

            if (!hasStarted && !hasEnded)
            {
                dataPoints.ForEach(session.Delete);
                dataPoints.Clear();
                // Passing a new point selects the overload that takes a single point, so no lookup
                // among the deleted points happens.
                result = CalculateCumulativeFlowDiagramDataPoint(session, contextActivity, GetReportDate(DateTime.Today), new CumulativeFlowDiagramDataPoint(session));
            }
            else if (hasStarted && !hasEnded)
            {
                result = CalculateCumulativeFlowDiagramDataPoint(session, contextActivity, GetReportDate(DateTime.Today), dataPoints);
            }
            else if (hasEnded && !dataPoints.Any(cur => cur.Date.HasValue && GetReportDate(cur.Date.Value) == GetReportDate(contextActivity.EndDate)))
            {
                result = CalculateCumulativeFlowDiagramDataPoint(session, contextActivity, GetReportDate(DateTime.Today), dataPoints);
            }

            return result;
        }

        /// <summary>
        /// Reuses the existing point whose calendar day equals reportDate, comparing days only, so
        /// times of day do not matter. If no point matches, a new one is created, so each report
        /// day keeps at most one point from this path.
        /// </summary>
        private CumulativeFlowDiagramDataPoint CalculateCumulativeFlowDiagramDataPoint(RiaSession session, IElement contextElement, DateTime reportDate, IEnumerable<CumulativeFlowDiagramDataPoint> existingDataPoints)
        {
            var latestDataPoint = existingDataPoints.FirstOrDefault(cur => cur.Date.HasValue && GetReportDate(cur.Date.Value) == reportDate) ?? new CumulativeFlowDiagramDataPoint(session);

            return CalculateCumulativeFlowDiagramDataPoint(session, contextElement, reportDate, latestDataPoint);
        }

        /// <summary>
        /// Fills name, parent, date, stereotype and state XML on the given point and saves it,
        /// whether it is new or existing. An activity takes precedence over a package, and anything
        /// else is treated through its project.
        /// </summary>
        private CumulativeFlowDiagramDataPoint CalculateCumulativeFlowDiagramDataPoint(RiaSession session, IElement contextElement, DateTime reportDate, CumulativeFlowDiagramDataPoint latestDataPoint)
        {
            var package = contextElement as IPackage;
            var activity = contextElement as Activity;
            // The project supplies the working time per day used to turn planned ticks into
            // man-days.
            var project = contextElement as Project ?? contextElement.GetProject();

            if (activity != null)
            {
                // Runs before the state XML is built from the same element.
                CumulativeFlowDiagramHelper.FetchChildActivities(session, contextElement);

                latestDataPoint.Name = activity.Name;
                latestDataPoint.ParentElement = activity;
                // Once an activity has ended, its point is pinned to the end day, whatever report
                // date was asked for.
                latestDataPoint.Date = HasActivityEnded(activity) ? GetReportDate(activity.EndDate) : reportDate;
            }
            else if (package != null)
            {
                latestDataPoint.Name = package.Name;
                latestDataPoint.ParentElement = package;
                latestDataPoint.Date = reportDate;
            }
            else
            {
                latestDataPoint.Name = project.Name;
                latestDataPoint.ParentElement = project;
                latestDataPoint.Date = reportDate;
            }

            latestDataPoint.StereoType = session.GetGlobalStereoTypeByType(typeof(CumulativeFlowDiagramDataPoint));
            latestDataPoint.StateNamesWithWorkload = CalculateCumulativeFlowDiagramStateCollectionAsXmlString(session, contextElement, project, reportDate);
            session.SaveOrUpdate(latestDataPoint);

            return latestDataPoint;
        }

        /// <summary>
        /// Produces the state XML for a point. A referenced activity returns the remote diagram's
        /// XML for the date unchanged. Otherwise the local requirement states are computed and the
        /// collections of referenced leaf activities below it are merged in by state name.
        /// </summary>
        private string CalculateCumulativeFlowDiagramStateCollectionAsXmlString(RiaSession session, IElement contextElement, Project project, DateTime reportDate)
        {
            var remoteStateCollections = new List<CumulativeFlowDiagramStateCollection>();

            if (contextElement is Activity contextActivity)
            {
                if (contextActivity.IsReferenced())
                {
                    return CalculateRemoteStateCollectionFromActivityReferenceAsXmlString(session, reportDate, contextActivity);
                }

                remoteStateCollections = CalculateRemoteStateCollectionFromActivityReferences(session, reportDate, contextActivity);
            }

            var requirementsData = HierarchicalRequirementQuery.QueryHierarchicalRequirementData(session, project, contextElement);
            var localStateCollection = CalculateCumulativeFlowDiagramStateCollection(session, project, requirementsData);

            // Merging example: local "Done" with count 2 and workload 5, remote "Done" with count
            // 1 and workload 2, gives count 3 and workload 7. A remote state with no local match
            // is appended as it is.
            foreach (CumulativeFlowDiagramStateCollection item in remoteStateCollections)
            {
                foreach (var state in item.items)
                {
                    var equalStateFromLocalCollection = localStateCollection.items.FirstOrDefault(cur => cur.Name == state.Name);

                    if (equalStateFromLocalCollection == null)
                    {
                        localStateCollection.items.Add(state);
                    }
                    else
                    {
                        equalStateFromLocalCollection.RequirementCount += state.RequirementCount;
                        equalStateFromLocalCollection.RequirementWorkload += state.RequirementWorkload;
                    }
                }
            }

            return CFDXmlSerializer.ConvertCumulativeFlowDiagramStateCollectionToXml(localStateCollection);
        }

        /// <summary>
        /// Collects, from the activity tree walked by WithChildren, the activities that have no
        /// child activities and are referenced. It reads each one's remote state XML for the date
        /// and parses it back into a collection so it can be merged.
        /// </summary>
        private List<CumulativeFlowDiagramStateCollection> CalculateRemoteStateCollectionFromActivityReferences(RiaSession session, DateTime reportDate, Activity contextActivity)
        {
            var remoteOnlyChildActivities = contextActivity.WithChildren(act => act.ChildActivities)
                .Where(act => act.ChildActivities.Count == 0 && act.IsReferenced())
                .ToList();
            var result = new List<CumulativeFlowDiagramStateCollection>();

            foreach (var referencedActivity in remoteOnlyChildActivities)
            {
                var stateCollection = CFDXmlSerializer.ConvertXmlToCumulativeFlowDiagramStateCollection(CalculateRemoteStateCollectionFromActivityReferenceAsXmlString(session, reportDate, referencedActivity));
                result.Add(stateCollection);
            }

            return result;
        }

        /// <summary>
        /// Returns the remote diagram's stored XML for one day. That day is the activity's end date
        /// once it has ended, otherwise reportDate. Both failure cases throw a message-key string
        /// that carries the activity name.
        /// </summary>
        private string CalculateRemoteStateCollectionFromActivityReferenceAsXmlString(RiaSession session, DateTime reportDate, Activity contextActivity)
        {
            var remoteCfd = GetRemoteCumulativeFlowDiagram(session, contextActivity);
            if (remoteCfd == null)
            {
                throw new Exception(string.Format("_MESSAGE_|CumulativeFlowDiagramService_Exceptions_RemoteCumulativeFlowDiagramIsNull|{0}", contextActivity.Name));
            }
            var latestReportDate = HasActivityEnded(contextActivity) ? contextActivity.EndDate : reportDate;
            // Dates are matched by calendar day, so the remote side must hold a point for exactly
            // that day.
            var remoteStateCollection = remoteCfd.CumulativeFlowDiagramDataPoints.Items.FirstOrDefault(cur => GetReportDate(cur.Date) == latestReportDate.Date);

            if (remoteStateCollection == null)
            {
                throw new Exception(string.Format("_MESSAGE_|CumulativeFlowDiagramService_Exceptions_RemoteCumulativeFlowDiagramNoValidDataPointFound|{0}", contextActivity.Name));
            }

            return remoteStateCollection.StateNamesWithWorkload;
        }

        /// <summary>
        /// Gets the remote diagram data according to activity kind. A plain activity queries the
        /// view data of its referenced activity. A team gets it through RemoteHelper and then
        /// copies newer remote points locally. Any other kind yields null, which the caller turns
        /// into an exception.
        /// </summary>
        private static CumulativeFlowDiagramExchangeViewData GetRemoteCumulativeFlowDiagram(RiaSession session, Activity contextActivity)
        {
            CumulativeFlowDiagramExchangeViewData remoteCfd = null;

            if (contextActivity.ActivityKind == ActivityKind.Activity)
            {
                remoteCfd = ViewDataServiceFactory.QueryViewData<CumulativeFlowDiagramExchangeViewData>(session, contextActivity.ReferencedActivity, ViewEntityRetrievalDepth.Simple);
            }
            else if (contextActivity.ActivityKind == ActivityKind.Team)
            {
                remoteCfd = RemoteHelper.GetCumulativeFlowDiagramDataPoints(session, contextActivity);

                SynchronizeDataPoints(session, contextActivity, remoteCfd);
            }

            return remoteCfd;
        }

        /// <summary>
        /// Copies remote points into new local points for the team activity, taking only days after
        /// the latest local point's date. When no local point exists, all are copied. Each copy
        /// carries the remote date and XML plus the activity's name and the global stereotype.
        /// </summary>
        private static void SynchronizeDataPoints(RiaSession session, Activity contextActivity, CumulativeFlowDiagramExchangeViewData remoteCfd)
        {
            var latestDataPoint = CumulativeFlowDiagramHelper.FindCumulativeFlowDiagramDataPoints(session, contextActivity, true).OrderBy(cur => cur.Date).LastOrDefault();
            DateTime? latestDate = latestDataPoint?.Date;
            // The comparison is by day. With a latest local date of 5 May, remote points dated 5
            // May are skipped and those from 6 May on are copied.
            var remoteDataPoints = remoteCfd.CumulativeFlowDiagramDataPoints.Items.Where(datapoint => !latestDate.HasValue || GetReportDate(datapoint.Date) > latestDate.Value.Date);
            foreach (var dataPoint in remoteDataPoints)
            {
                var newTeamDataPoint = new CumulativeFlowDiagramDataPoint(session)
                {
                    Name = contextActivity.Name,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(CumulativeFlowDiagramDataPoint)),
                    Date = dataPoint.Date,
                    StateNamesWithWorkload = dataPoint.StateNamesWithWorkload
                };
                session.Save(newTeamDataPoint);
            }
        }

        /// <summary>
        /// Turns the per-state totals from the requirement tree into a state collection.
        /// </summary>
        private CumulativeFlowDiagramStateCollection CalculateCumulativeFlowDiagramStateCollection(RiaSession session, Project project, IEnumerable<HierarchicalRequirementProgressData> requirementsData)
        {
            var states = GetStoriesWorkloadInManDaysAndCount(session, project, requirementsData);

            return GetCumulativeFlowDiagramStatesFromDictionary(states);
        }

        /// <summary>
        /// Sums, per current state name, the man-day workload and the count of requirements. A
        /// requirement that is fixed or has no children counts once with its own planned value.
        /// Otherwise the method recurses into its children and merges their totals.
        /// </summary>
        private Dictionary<string, Tuple<double, long>> GetStoriesWorkloadInManDaysAndCount(RiaSession session, Project project, IEnumerable<HierarchicalRequirementProgressData> requirementsData)
        {
            var result = new Dictionary<string, Tuple<double, long>>();

            foreach (var dataPoint in requirementsData)
            {
                if (dataPoint.IsFixed || !dataPoint.ChildRequirements.Any())
                {
                    if (result.ContainsKey(dataPoint.CurrentStateName))
                    {
                        result[dataPoint.CurrentStateName] = new Tuple<double, long>(result[dataPoint.CurrentStateName].Item1 + ToValidDouble(TicksToManDays(project, dataPoint.PlannedValue)), result[dataPoint.CurrentStateName].Item2 + 1);
                    }
                    else
                    {
                        result.Add(dataPoint.CurrentStateName, new Tuple<double, long>(ToValidDouble(TicksToManDays(project, dataPoint.PlannedValue)), 1));
                    }
                }
                else
                {
                    foreach (var childRequirement in GetStoriesWorkloadInManDaysAndCount(session, project, dataPoint.ChildRequirements))
                    {
                        if (result.ContainsKey(childRequirement.Key))
                        {
                            result[childRequirement.Key] = new Tuple<double, long>(result[childRequirement.Key].Item1 + childRequirement.Value.Item1, result[childRequirement.Key].Item2 + childRequirement.Value.Item2);
                        }
                        else
                        {
                            result.Add(childRequirement.Key, childRequirement.Value);
                        }
                    }

                    // A parent's own share is its planned value minus the sum of its children's.
                    // Example: parent planned 10, children 3 and 4, gives 3, added to the parent's
                    // state with a count of 1. When the children sum to 10 or more, the parent
                    // adds nothing.
                    var summedUpChildRequirementWorkload = dataPoint.ChildRequirements.Sum(child => child.PlannedValue);
                    var dataPointTime = dataPoint.PlannedValue - summedUpChildRequirementWorkload;

                    if (dataPointTime > 0)
                    {
                        if (result.ContainsKey(dataPoint.CurrentStateName))
                        {
                            result[dataPoint.CurrentStateName] = new Tuple<double, long>(result[dataPoint.CurrentStateName].Item1 + ToValidDouble(TicksToManDays(project, dataPointTime)), result[dataPoint.CurrentStateName].Item2 + 1);
                        }
                        else
                        {
                            result.Add(dataPoint.CurrentStateName, new Tuple<double, long>(ToValidDouble(TicksToManDays(project, dataPointTime)), 1));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies each dictionary entry into a state item. Item1 is the workload and Item2 is the
        /// count.
        /// </summary>
        private CumulativeFlowDiagramStateCollection GetCumulativeFlowDiagramStatesFromDictionary(Dictionary<string, Tuple<double, long>> states)
        {
            var stateCollection = new CumulativeFlowDiagramStateCollection();

            foreach (var state in states)
            {
                stateCollection.items.Add(new CumulativeFlowDiagramState
                {
                    Name = state.Key,
                    RequirementWorkload = state.Value.Item1,
                    RequirementCount = state.Value.Item2
                });
            }

            return stateCollection;
        }

        /// <summary>
        /// Creates the pane header with an empty point collection. Only one of the context activity
        /// or package fields is filled, with the activity winning when both are set.
        /// </summary>
        private static CumulativeFlowDiagramPaneData QueryCumulativeFlowDiagramPaneData(RiaSession session, CumulativeFlowDiagram diagram)
        {
            var result = new CumulativeFlowDiagramPaneData()
            {
                EntityId = EntityService.GetEntityId(session, diagram),
                Name = diagram.Name,
                DisplayRequirementCount = diagram.DisplayRequirementCount,
                DataPoints = new ViewDataCollection<CumulativeFlowDiagramPaneDataPointData>()
            };

            if (diagram.ContextActivity != null)
            {
                result.ContextActivityId = EntityService.GetEntityId(session, diagram.ContextActivity);
                result.ContextActivityName = diagram.ContextActivity.Name;
            }
            else if (diagram.ContextPackage != null)
            {
                result.ContextPackageId = EntityService.GetEntityId(session, diagram.ContextPackage);
                result.ContextPackageName = diagram.ContextPackage.Name;
            }

            return result;
        }

        /// <summary>
        /// Resolves the diagram's context in the order activity, package, then the project of its
        /// instance. It returns null if none of these exist.
        /// </summary>
        private static IElement GetContextElement(CumulativeFlowDiagram diagram)
        {
            if (diagram.ContextActivity != null)
            {
                return diagram.ContextActivity;
            }

            if (diagram.ContextPackage != null)
            {
                return diagram.ContextPackage;
            }

            if (diagram.Instance.GetProject() != null)
            {
                return diagram.Instance.GetProject();
            }

            return null;
        }

        /// <summary>
        /// Dialog variant: looks entities up by id, falling back to the session's project when
        /// neither id is set.
        /// </summary>
        private static IElement GetContextElement(RiaSession session, CumulativeFlowDiagramDialogData dialogData)
        {
            if (dialogData.ContextActivityId != null)
            {
                return EntityService.QueryEntity<Activity>(session, dialogData.ContextActivityId);
            }

            if (dialogData.ContextPackageId != null)
            {
                return EntityService.QueryEntity<IPackage>(session, dialogData.ContextPackageId);
            }

            return session.GetProject();
        }

        /// <summary>
        /// Sets the axis maximum to the largest sum of the four per-point state values plus ten
        /// percent, rounded to one decimal. For example, a largest sum of 37 gives 40.7. A zero
        /// result, such as from all-zero points, becomes 100.
        /// </summary>
        private void CalculateMaxValue(CumulativeFlowDiagramPaneData result)
        {
            result.MaxValue = ToValidDouble(result.DataPoints.Items.TryMax(ev => ev.DefinedStoriesWorkloadOrCount + ev.DevelopmentStoriesWorkloadOrCount + ev.TestingStoriesWorkloadOrCount + ev.RealizedStoriesWorkloadOrCount));
            result.MaxValue = Math.Round(result.MaxValue + result.MaxValue / 10, 1);
            if (result.MaxValue == 0)
            {
                result.MaxValue = 100;
            }
        }

        /// <summary>
        /// Converts planned ticks to man-days. The project's working time per day is used when it
        /// is positive; otherwise the fixed default is used, including when the project is null.
        /// </summary>
        private double TicksToManDays(Project project, long ticks)
        {
            long defaultWorkingTimePerDay = 288000000000L;

            if (project != null && project.DefaultWorkingTimePerDay > 0)
            {
                defaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
            }

            return WorkloadUnitConverter.Convert(ticks, WorkloadUnit.ManDays, defaultWorkingTimePerDay);
        }

        /// <summary>
        /// Replaces NaN and infinities with 0 so they never reach the sums or the axis maximum.
        /// </summary>
        private double ToValidDouble(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }

            return value;
        }

        /// <summary>
        /// Strips the time of day. A missing date stands for today.
        /// </summary>
        private static DateTime GetReportDate(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return DateTime.Now.Date;
            }

            return dateTime.Value.Date;
        }

        /// <summary>
        /// Ended means strictly past the end date and time. Started means at or after the start, so
        /// an activity can count as started and ended at once.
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
        /// Accepts either an element or a diagram as context. With a diagram, the element is chosen
        /// as activity, then package, then the instance's project. It recalculates and stores the
        /// points. It returns null in every case, so callers get only the stored side effect.
        /// </summary>
        public ViewData CalculateCumulativeFlowDiagramDataPoint(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextElement = contextEntity as IElement;

            if (contextElement == null)
            {
                var cfd = contextEntity as CumulativeFlowDiagram;

                if (cfd != null)
                {
                    if (cfd.ContextActivity != null)
                    {
                        contextElement = cfd.ContextActivity;
                    }
                    else if (cfd.ContextPackage != null)
                    {
                        contextElement = cfd.ContextPackage;
                    }
                    else
                    {
                        contextElement = cfd.Instance.GetProject(session);
                    }
                }
            }

            if (contextElement == null)
            {
                return null;
            }

            CalculateCumulativeFlowDiagramDataPoints(session, contextElement);

            return null;
        }
    }
}
