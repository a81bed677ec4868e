/*
 * Runs the pass that follows applying a pattern, and checks that an activity listed as an inserted
 * stub and saved with no resources ends up with exactly one resource planned at one default
 * working day. The arrangement and the pass share one transaction, which is committed; a fresh
 * session then reads the activity back.
 */
namespace ActivityServices.Tests
{
    using System;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.PostImportServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 093's pass after a pattern is applied to a project, on the test database.
    /// </summary>
    public class PostImportApplyPatternServiceTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void AStubActivityWithoutResourcesKeepsTheResourceItGetsWithADayOfWork()
        {
            long stubId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Working time per day is held in ticks, so the assertion below expects the same
                // eight hours in ticks.
                var project = new Project { Name = "Apollo", DefaultWorkingTimePerDay = TimeSpan.FromHours(8).Ticks };
                var task = new IStereoType { Name = "Task" };
                var parent = new Activity { Name = "Plan", Project = project, StereoType = task };
                var stub = new Activity { Name = "Review", Project = project, Parent = parent, StereoType = task };
                session.Save(project);
                session.Save(task);
                // The global stereotype a new resource gets.
                session.Save(new IStereoType { Name = "Resource", ObjectiFType = typeof(ActivityResource).FullName });
                session.Save(parent);
                session.Save(stub);
                session.Flush();
                // The stub's id exists only after the flush above. It is needed both for the
                // context's stub list and for the reading session.
                stubId = stub.Id;

                // The session works in the project, as the import's does.
                session.SetExtendedSessionData("SessionContextOrDefault", project);
                // The context lists the stub by its id as a string. The pass receives the stub as
                // the only entity of its first list, and the second and third lists are empty.
                var context = new ImportContext { Configuration = new ImportConfiguration(false) };
                context.InsertedStubEntities.Add(stub.Id.ToString());
                new PostImportApplyPatternService().ExecutePostSystemMergeOperation(session, context,
                    new[] { EntityService.GetEntityId(session, stub) }, new EntityId[0], new EntityId[0]);
                // Committing stores the resource that the pass created, so the next session can
                // read it.
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Assert.Single fails on zero resources and on more than one, so a duplicated
                // resource fails the test too.
                var resource = Assert.Single(session.Get<Activity>(stubId).ActivityResources);
                Assert.Equal(TimeSpan.FromHours(8).Ticks, resource.PlannedWorkingTime);
            }
        }
    }
}
