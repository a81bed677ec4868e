/*
 * Builds the values for a cumulative flow diagram. It picks the stored data points of an activity,
 * package or project, and for an activity it can trim them to the activity's date range. A stored
 * point becomes a pane point holding four values: the summed workload or the summed requirement
 * count for the diagram's backlog, development, testing and realized state lists. These totals
 * come from XML kept on the point, which is parsed again on each call and matched against
 * comma-separated state names. AddDefaultPaneDataPoint pads a pane that has too few points, and
 * each calculation first loads the child activities below the diagram's instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramXmlSerializer;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper
{
    public static class CumulativeFlowDiagramHelper
    {
        /// <summary>
        /// The activity test comes first, so an element that is both an activity and a package
        /// takes the activity path. Any element that is neither an activity nor a package is cast
        /// to Project and passed to the project overload, and getDataPointsInActivityRange only
        /// matters on the activity path.
        /// </summary>
        public static IEnumerable<CumulativeFlowDiagramDataPoint> FindCumulativeFlowDiagramDataPoints(RiaSession session,
            IElement contextElement, bool getDataPointsInActivityRange)
        {
            IEnumerable<CumulativeFlowDiagramDataPoint> result;

            Activity contextActivity = contextElement as Activity;
            IPackage contextPackage = contextElement as IPackage;
            Project contextProject = contextElement as Project;
            if (contextActivity != null)
            {
                // Fall 1: Das Element ist eine Aktivität.
                result = FindCumulativeFlowDiagramDataPoints(session, contextActivity, getDataPointsInActivityRange);
            }
            else if (contextPackage != null)
            {
                // Fall 2: Das Element ist ein Package, das kein Projekt ist.
                result = FindCumulativeFlowDiagramDataPoints(session, contextPackage);
            }
            else // contextProject
            {
                // Fall 3: Das Element ist ein Projekt.
                result = FindCumulativeFlowDiagramDataPoints(session, contextProject);
            }
            return result;
        }

        /// <summary>
        /// Project and package points are returned unfiltered; only the activity overload narrows
        /// them to a date range.
        /// </summary>
        public static IEnumerable<CumulativeFlowDiagramDataPoint> FindCumulativeFlowDiagramDataPoints(RiaSession session,
            Project contextProject)
        {
            return contextProject.GetCumulativeFlowDiagramDataPoints(session);
        }

        public static IEnumerable<CumulativeFlowDiagramDataPoint> FindCumulativeFlowDiagramDataPoints(RiaSession session,
            IPackage contextPackage)
        {
            return contextPackage.GetCumulativeFlowDiagramDataPoints(session);
        }

        public static IEnumerable<CumulativeFlowDiagramDataPoint> FindCumulativeFlowDiagramDataPoints(RiaSession session, 
            Activity contextActivity, bool getDataPointsInActivityRange)
        {
            // Datapoints aus aktueller Aktivität holen
            IEnumerable<CumulativeFlowDiagramDataPoint> dataPoints = contextActivity.GetCumulativeFlowDiagramDataPoints(session);
            // When the flag is false, every point the activity returns is passed through,
            // including points with no date.
            if (getDataPointsInActivityRange)
            {
                // Both ends and every point date are cut to midnight, so only calendar days are
                // compared: for an activity from 3 May 09:00 to 10 May 08:00, a point from 10 May
                // 23:59 is kept.
                DateTime startDate = GetReportDate(contextActivity.StartDate);
                DateTime endDate = GetReportDate(contextActivity.EndDate);
                // Where is deferred, so this filter runs only when the caller enumerates the
                // result, and it reads the activity's dates captured above.
                dataPoints = dataPoints.Where(cur =>
                {
                    // Undated points are always dropped when the range filter is on.
                    if (!cur.Date.HasValue)
                    {
                        return false;
                    }

                    return GetReportDate(cur.Date.Value) >= startDate && GetReportDate(cur.Date.Value) <= endDate;
                });
            }
            return dataPoints;
        }

        /// <summary>
        /// Appends only padding points to result.DataPoints and never the first point itself. It
        /// adds two points when the list is empty, one point when padding is needed, and nothing
        /// otherwise.
        /// </summary>
        public static void AddDefaultPaneDataPoint(RiaSession session, CumulativeFlowDiagram diagram, List<CumulativeFlowDiagramDataPoint> dataPoints, CumulativeFlowDiagramPaneData result)
        {
            // The caller passes dated points only, since OrderBy would sort null dates first and
            // the later calculation needs a date.
            CumulativeFlowDiagramDataPoint firstDatapoint = dataPoints.OrderBy(dp => dp.Date).FirstOrDefault();

            // Falls es gar keinen Datapoint gibt, auf den man zurückgreifen kann, fügen wir zwei Default-Datenpunkte ein
            if (firstDatapoint == null)
            {
                // With no point at all there is nothing to derive totals from, so two zero points
                // are added and the method returns before any calculation.
                AddTwoDefaultDataPoints(result);
                return;
            }

            // Berechne Cumulative Flow Diagram Pane Datapoint (Mit Status-Workloads) für den ersten Datenpunkt
            CumulativeFlowDiagramPaneDataPointData firstCfdPaneXmlDataPoint = CalculateCumulativeFlowDiagramPaneDataPoint(session, diagram, firstDatapoint);

            // True when the earliest point has development work or count but nothing in testing or
            // realized, whatever its backlog value is.
            bool onlyDefinedStories = firstCfdPaneXmlDataPoint.DevelopmentStoriesWorkloadOrCount != 0 &&
                               firstCfdPaneXmlDataPoint.TestingStoriesWorkloadOrCount == 0 &&
                               firstCfdPaneXmlDataPoint.RealizedStoriesWorkloadOrCount == 0;

            // Falls es zu wenig Datenpunkte gibt oder alle auf dem ersten Datenpunkt liegen, fügen wir einen Datenpunkt einen Tag vorher ein.
            if (dataPoints.Count < 2 || onlyDefinedStories)
            {
                result.DataPoints.Add(CalculateDefaultCumulativeFlowDiagramPaneDataPoint(session, diagram, firstDatapoint));
            }
        }

        /// <summary>
        /// Both dates come from DateTime.Now, read twice in local time, so the pane gets a flat
        /// zero line from one day ago up to now.
        /// </summary>
        private static void AddTwoDefaultDataPoints(CumulativeFlowDiagramPaneData result)
        {
            // Wenn kein Datenpunkt vorhanden ist, setzen wir zwei default-Datenpunkte
            CumulativeFlowDiagramPaneDataPointData defaultDataPoint1 = new CumulativeFlowDiagramPaneDataPointData
            {
                Date = DateTime.Now.AddDays(-1),
                DefinedStoriesWorkloadOrCount = ToValidDouble(0),
                DevelopmentStoriesWorkloadOrCount = ToValidDouble(0),
                TestingStoriesWorkloadOrCount = ToValidDouble(0),
                RealizedStoriesWorkloadOrCount = ToValidDouble(0)
            };
            CumulativeFlowDiagramPaneDataPointData defaultDataPoint2 = new CumulativeFlowDiagramPaneDataPointData
            {
                Date = DateTime.Now,
                DefinedStoriesWorkloadOrCount = ToValidDouble(0),
                DevelopmentStoriesWorkloadOrCount = ToValidDouble(0),
                TestingStoriesWorkloadOrCount = ToValidDouble(0),
                RealizedStoriesWorkloadOrCount = ToValidDouble(0)
            };
            result.DataPoints.Add(defaultDataPoint1);
            result.DataPoints.Add(defaultDataPoint2);
        }

        /// <summary>
        /// Berechnet den CumulativeFlowDiagramDataPoint (Datum, Worklaods pro Status)
        /// </summary>
        public static CumulativeFlowDiagramPaneDataPointData CalculateCumulativeFlowDiagramPaneDataPoint(RiaSession session, CumulativeFlowDiagram diagram, CumulativeFlowDiagramDataPoint existingDataPoint)
        {
            // The queried list is discarded, so this call matters only for what the query loads
            // into the NHibernate session before the state totals are read.
            FetchChildActivities(session, diagram.Instance);

            double definedStoriesWorkloadOrCount;
            double developmentStoriesWorkloadOrCount;
            double testingStoriesWorkloadOrCount;
            double realizedStoriesWorkloadOrCount;

            // Hole die Work in Man-Days der Stories, die in der Statelist sind
            if (!diagram.DisplayRequirementCount)
            {
                definedStoriesWorkloadOrCount = 
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.BacklogStateNames);
                developmentStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.DevelopmentStateNames);
                testingStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.TestingStateNames);
                realizedStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.RealizedStateNames);
            }
            // Hole die Anzahl der Stories, die in der Statelist sind
            else
            {
                definedStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.BacklogStateNames);
                developmentStoriesWorkloadOrCount =
                    GetCountOfStoriesInStatelist(existingDataPoint, diagram.DevelopmentStateNames);
                testingStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.TestingStateNames);
                realizedStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.RealizedStateNames);
            }

            // The date is checked only after all four sums, so a point without a date still gets
            // its XML parsed before this exception is thrown.
            if (!existingDataPoint.Date.HasValue)
            {
                throw new Exception("Date of existing datapoint doesn't exist");
            }

            return new CumulativeFlowDiagramPaneDataPointData
            {
                Date = existingDataPoint.Date.Value,
                DefinedStoriesWorkloadOrCount = ToValidDouble(definedStoriesWorkloadOrCount),
                DevelopmentStoriesWorkloadOrCount = ToValidDouble(developmentStoriesWorkloadOrCount),
                TestingStoriesWorkloadOrCount = ToValidDouble(testingStoriesWorkloadOrCount),
                RealizedStoriesWorkloadOrCount = ToValidDouble(realizedStoriesWorkloadOrCount)
            };
        }

        /// <summary>
        /// Berechnet den CumulativeFlowDiagramDataPoint (Datum, Worklaods pro Status) für einen Datenpunkt, der einen Tag vorher liegt
        /// </summary>
        public static CumulativeFlowDiagramPaneDataPointData CalculateDefaultCumulativeFlowDiagramPaneDataPoint(RiaSession session, CumulativeFlowDiagram diagram, CumulativeFlowDiagramDataPoint existingDataPoint)
        {
            // Same preload and same four totals as CalculateCumulativeFlowDiagramPaneDataPoint;
            // only the shape of the returned point differs.
            FetchChildActivities(session, diagram.Instance);

            double definedStoriesWorkloadOrCount;
            double developmentStoriesWorkloadOrCount;
            double testingStoriesWorkloadOrCount;
            double realizedStoriesWorkloadOrCount;

            // Hole die Work in Man-Days der Stories, die in der Statelist sind
            if (!diagram.DisplayRequirementCount)
            {
                definedStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.BacklogStateNames);
                developmentStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.DevelopmentStateNames);
                testingStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.TestingStateNames);
                realizedStoriesWorkloadOrCount =
                    GetWorkloadInManDaysOfStoriesInStatelist(existingDataPoint, diagram.RealizedStateNames);
            }
            // Hole die Anzahl der Stories, die in der Statelist sind
            else
            {
                definedStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.BacklogStateNames);
                developmentStoriesWorkloadOrCount =
                    GetCountOfStoriesInStatelist(existingDataPoint, diagram.DevelopmentStateNames);
                testingStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.TestingStateNames);
                realizedStoriesWorkloadOrCount = GetCountOfStoriesInStatelist(existingDataPoint, diagram.RealizedStateNames);
            }

            // Datenpunkt einen Tag vorher einfügen
            // Alle Anforderungen werden als definiert gezählt
            CumulativeFlowDiagramPaneDataPointData defaultDataPoint = new CumulativeFlowDiagramPaneDataPointData();
            if (!existingDataPoint.Date.HasValue)
            {
                throw new Exception("Date of existing datapoint doesn't exist");
            }
            // Dated one day before the existing point, so it precedes it on the time axis.
            defaultDataPoint.Date = existingDataPoint.Date.Value.AddDays(-1);
            // All four totals are folded into the defined band: totals of 3, 5, 2 and 4 give
            // defined 14 and zero for the other three, so the chart starts with everything in the
            // backlog.
            defaultDataPoint.DefinedStoriesWorkloadOrCount = ToValidDouble(definedStoriesWorkloadOrCount + developmentStoriesWorkloadOrCount + testingStoriesWorkloadOrCount + realizedStoriesWorkloadOrCount);
            defaultDataPoint.DevelopmentStoriesWorkloadOrCount = ToValidDouble(0);
            defaultDataPoint.TestingStoriesWorkloadOrCount = ToValidDouble(0);
            defaultDataPoint.RealizedStoriesWorkloadOrCount = ToValidDouble(0);
            return defaultDataPoint;
        }

        /// <summary>
        /// Sums RequirementCount over every parsed state whose name is in the list. A state that
        /// appears twice in the XML is added twice, and an empty list string gives 0.
        /// </summary>
        private static long GetCountOfStoriesInStatelist(CumulativeFlowDiagramDataPoint existingDataPoint, string stateList)
        {
            // Any XML that converts to null stops the whole calculation with an exception instead
            // of counting as zero.
            CumulativeFlowDiagramStateCollection statecollection = CFDXmlSerializer.ConvertXmlToCumulativeFlowDiagramStateCollection(existingDataPoint.StateNamesWithWorkload);
            if (statecollection == null)
            {
                throw new Exception("Statecollection doesn't exist");
            }

            // Erzeuge aus dem String für die Statelist eine IEnumerable<string> mit allen StateNames
            IEnumerable<string> stateNames = GetStateListFromString(stateList);

            long result = 0;
            foreach (var state in statecollection.items)
            {
                if (IsStateInList(state.Name, stateNames))
                {
                    result += state.RequirementCount;
                }
            }
            return result;
        }

        /// <summary>
        /// Same matching as GetCountOfStoriesInStatelist, but it sums RequirementWorkload, so a
        /// fractional workload is kept as it is.
        /// </summary>
        private static double GetWorkloadInManDaysOfStoriesInStatelist(CumulativeFlowDiagramDataPoint existingDataPoint, string stateList)
        {
            CumulativeFlowDiagramStateCollection statecollection = CFDXmlSerializer.ConvertXmlToCumulativeFlowDiagramStateCollection(existingDataPoint.StateNamesWithWorkload);
            if (statecollection == null)
            {
                throw new Exception("Statecollection doesn't exist");
            }

            // Erzeuge aus dem String für die Statelist eine IEnumerable<string> mit allen StateNames
            IEnumerable<string> stateNames = GetStateListFromString(stateList);

            double result = 0;
            foreach (var state in statecollection.items)
            {
                if (IsStateInList(state.Name, stateNames))
                {
                    result += state.RequirementWorkload;
                }
            }
            return result;
        }

        /// <summary>
        /// Drops the time of day, so range checks compare whole days only.
        /// </summary>
        private static DateTime GetReportDate(DateTime dateTime)
        {
            return dateTime.Date;
        }

        /// <summary>
        /// Example: " Open, In Progress,,Done " gives Open, In Progress and Done. The sequence is
        /// lazy, so the string is split again on each enumeration, and a null list throws as soon
        /// as Split is called.
        /// </summary>
        private static IEnumerable<string> GetStateListFromString(string list)
        {
            return list.Split(',').Select(state => state.Trim()).Where(state => !string.IsNullOrEmpty(state));
        }

        /// <summary>
        /// The match uses the default string comparison, so it is case-sensitive and needs the
        /// exact trimmed name; a state without a name never matches.
        /// </summary>
        private static bool IsStateInList(string stateName, IEnumerable<string> stateNames)
        {
            return stateName != null && stateNames.Contains(stateName);
        }

        /// <summary>
        /// NaN and both infinities become 0, so a pane point never carries them; any other value,
        /// negatives included, passes unchanged.
        /// </summary>
        private static double ToValidDouble(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// A null element makes this a no-op. Otherwise it loads activities with their owned
        /// elements joined in one query.
        /// </summary>
        public static void FetchChildActivities(RiaSession session, IElement contextElement)
        {
            if (contextElement != null)
            {
                ISession nHibernateSession = session.GetNHibernateSession();
                // In LIKE the underscore matches any single character, so the pattern matches
                // every HierarchicalOwnerId that starts with the context id and is at least one
                // character longer. It never matches the context id itself.
                nHibernateSession
                    .CreateCriteria<Activity>()
                    .SetFetchMode(nameof(Activity.OwnedElements), FetchMode.Join)
                    .Add(Restrictions.Like(nameof(Activity.HierarchicalOwnerId), contextElement.HierarchicalOwnerId + "_%"))
                    .List();
            }
        }
    }
}
