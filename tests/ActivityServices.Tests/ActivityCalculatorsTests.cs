/*
 * Checks three things on objects built in memory: the planned hours per day of a generic resource,
 * the working time per day of a project user with several calendars, and the removal of a vertex
 * from an incidence-list graph. All durations are tick counts built from Hour.
 */
namespace ActivityServices.Tests
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaViewData;
    using Xunit;

    /// <summary>
    /// 093 calculators and the scheduling graph, on entities and view data in memory.
    /// </summary>
    public class ActivityCalculatorsTests
    {
        /// <summary>
        /// Ticks in one hour, so 8 * Hour is eight hours in the units the calculators count.
        /// </summary>
        private static readonly long Hour = TimeSpan.FromHours(1).Ticks;

        [Fact]
        public void AGenericResourceWithoutProjectCalendarWorksTheDefaultHours()
        {
            // Monday 4 to Wednesday 6 March 2024; the first and last day carry their own values.
            var perDay = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDayForGenericResource(
                new DateTime(2024, 3, 4, 8, 0, 0), new DateTime(2024, 3, 6, 16, 0, 0),
                new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>(),
                8 * Hour, 3 * Hour, 5 * Hour, null);

            // The first day gets its own 3 hours, Tuesday the default 8 and the last day its own
            // 5; the empty recordings collection changes none of them.
            Assert.Equal(new[] { 3 * Hour, 8 * Hour, 5 * Hour }, perDay);
        }

        [Fact]
        public void CalendarsStoredOutOfOrderStillCoverTheRange()
        {
            // Setting ProjectUser on each calendar is the only link the test makes between the
            // calendars and projectUser.
            var projectUser = new ProjectUser();
            // January, March onward and February, stored in that order: together they leave no gap.
            new Calendar { ProjectUser = projectUser, ValidFromDate = new DateTime(2024, 1, 1), ValidToDate = new DateTime(2024, 1, 31), AvailableWorkingTime = 8 * Hour };
            new Calendar { ProjectUser = projectUser, ValidFromDate = new DateTime(2024, 3, 1), AvailableWorkingTime = 7 * Hour };
            new Calendar { ProjectUser = projectUser, ValidFromDate = new DateTime(2024, 2, 1), ValidToDate = new DateTime(2024, 2, 29), AvailableWorkingTime = 6 * Hour };

            var perDay = ActivityResourceAvailableTimeCalculator.CalculateProjectUserWorkingTimePerDay(
                projectUser, new DateTime(2024, 1, 15), new DateTime(2024, 3, 15));

            // The range touches all three calendars, yet the expected figure per day is February's
            // 6 hours, not January's 8 or March's 7.
            Assert.Equal(6 * Hour, perDay);
        }

        [Fact]
        public void ARemovedVertexLeavesNoEdgesBehindInItsNeighbours()
        {
            var graph = new IncidenceListsGraph<string, string>();
            graph.AddVertex("before");
            graph.AddVertex("removed");
            graph.AddVertex("after");
            graph.AddEdge("before", "removed", "in");
            graph.AddEdge("removed", "after", "out");

            graph.RemoveVertex("removed");

            // Removing the middle of the chain before, removed, after must empty before's output
            // list and after's input list, while both outer vertices stay.
            Assert.Empty(graph.OutputIncidenceLists["before"]);
            Assert.Empty(graph.InputIncidenceLists["after"]);
            Assert.Equal(2, graph.CountVertices);
        }
    }
}
