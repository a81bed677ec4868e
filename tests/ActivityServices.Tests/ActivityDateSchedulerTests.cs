namespace ActivityServices.Tests
{
    using System;
    using System.Reflection;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 093's schedulers of a single activity, on the test database that their project plan is
    /// fetched from. They are built as the services build them.
    /// </summary>
    public class ActivityDateSchedulerTests : IClassFixture<PostgreSqlDatabase>
    {
        private static readonly long Hour = TimeSpan.FromHours(1).Ticks;

        /// <summary>Builds one of 093's internal schedulers or their handler, as the services do.</summary>
        internal static object Create(string typeName, params object[] arguments)
        {
            return Activator.CreateInstance(typeof(ImportProjectService).Assembly.GetType(typeof(ImportProjectService).Namespace + ".Schedulers." + typeName),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arguments, null);
        }

        [DatabaseFact]
        public void AMovedEndWithFixedResourcesGivesTheDurationOfTheNewDates()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", DefaultWorkingDayStartTime = new DateTime(2024, 1, 1, 8, 0, 0), DefaultWorkingDayEndTime = new DateTime(2024, 1, 1, 16, 0, 0), DefaultWorkingTimePerDay = 8 * Hour };
                var activity = new Activity { Name = "Design", Project = project, CalculationMode = ActivityCalculationMode.FixedResources, SchedulingKind = ActivitySchedulingKind.AutomaticScheduling };
                session.Save(project);
                session.Save(activity);
                // One day from Monday 4 March 2024, its end then moved to Wednesday evening.
                activity.StartDate = new DateTime(2024, 3, 4, 8, 0, 0);
                activity.Duration = 8 * Hour;
                activity.EndDate = new DateTime(2024, 3, 6, 16, 0, 0);
                session.Flush();

                var scheduler = Create("SingleEndActivityDateScheduler", Create("SchedulingCoreObjectsHandler", session, project, activity), activity, false);
                scheduler.GetType().GetMethod("Schedule").Invoke(scheduler, null);

                // Three working days of eight hours.
                Assert.Equal(24 * Hour, activity.Duration);
            }
        }
    }
}
