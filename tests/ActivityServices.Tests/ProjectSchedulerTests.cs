/*
 * Checks, inside one transaction that is never committed, that the project scheduler's search for
 * as-soon-as-possible start activities returns only the one activity missing from the network
 * plan's start vertices. A scheduling handler is built and filled through reflection, and then all
 * 501 other activities are added as start vertices. Finally the non-public GetStartASAPActivities
 * is invoked on a scheduler built over that same handler, so both share one network plan.
 */
namespace ActivityServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 093's scheduler of a project plan, on the test database that it queries. It is built as the
    /// services build it.
    /// </summary>
    public class ProjectSchedulerTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void AnUnlinkedActivityBesideMoreThanFiveHundredStartActivitiesIsFoundOnceAndAlone()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo" };
                var root = new Activity { Name = "Plan", Project = project, Owner = project };
                session.Save(project);
                session.Save(root);
                // 501 start activities of the network plan, so their ids make two blocks of the query.
                var starts = Enumerable.Range(1, 501).Select(i => new Activity { Name = "Step " + i, Project = project, Parent = root, Restriction = ActivityRestrictionKind.AsSoonAsPossible }).ToList();
                var unlinked = new Activity { Name = "Review", Project = project, Parent = root, Restriction = ActivityRestrictionKind.AsSoonAsPossible };
                starts.ForEach(a => session.Save(a));
                session.Save(unlinked);
                // Flushing writes all 502 children, so the handler's fetch below can find them in
                // the database.
                session.Flush();

                var handler = ActivityDateSchedulerTests.Create("SchedulingCoreObjectsHandler", session, project, root);
                // FetchBranch has to run on the root before NetworkPlan is read, because the plan
                // is filled from the handler only after this call.
                handler.GetType().GetMethod("FetchBranch").Invoke(handler, new object[] { root, true });
                var networkPlan = (IncidenceListsGraph<Activity, ControlFlow>)handler.GetType().GetProperty("NetworkPlan").GetValue(handler);
                // Each of the 501 activities becomes a start vertex, which leaves the unlinked
                // activity as the only child of the root that is not one.
                starts.ForEach(networkPlan.AddStartVertex);
                var scheduler = ActivityDateSchedulerTests.Create("ProjectScheduler", handler);
                // GetStartASAPActivities is non-public, hence the binding flags; its result is
                // cast to List<Activity>.
                var found = (List<Activity>)scheduler.GetType().GetMethod("GetStartASAPActivities", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, null);

                // Comparing the whole sequence of names checks that the activity is found, that it
                // appears only once and that nothing else is returned.
                Assert.Equal(new[] { "Review" }, found.Select(a => a.Name));
            }
        }
    }
}
