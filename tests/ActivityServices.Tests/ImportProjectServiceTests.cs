/*
 * Checks that importing a plan task into an existing activity tree updates the assignment already
 * there, using the PostgreSQL test fixture. The test commits a project, its user chain, a parent
 * and child activity and one assignment in a first session. It runs the non-public ImportTask
 * through reflection in a second session and reads the assignment back in a third. Only committed
 * rows pass from one step to the next, and only ids cross between sessions, because every entity
 * is loaded again.
 */
namespace ActivityServices.Tests
{
    using System;
    using System.Reflection;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoTasks;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 093's import of a project plan into existing activities, on the test database. The task of
    /// the file is imported as ImportActivitiesFromProject imports each of its tasks.
    /// </summary>
    public class ImportProjectServiceTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ReimportingATaskKeepsTheAssignmentOfAPersonTheFileNamesAgain()
        {
            // Only these two ids leave the arranging session; the later sessions load their
            // entities again by them.
            long activityId, assignmentId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The organization is flushed first, so its row is written before the project and
                // user that name it as Owner are saved.
                var organization = new Organization { Name = "Ixtevo" };
                session.Save(organization);
                session.Flush();
                var project = new Project { Name = "Apollo", DefaultWorkingTimePerDay = 8, Owner = organization };
                var databaseUser = new DatabaseUser { Name = "Ann Lee", Login = "ann.lee", FullName = "Ann Lee" };
                var user = new User { Name = "Ann Lee", DatabaseUser = databaseUser, Owner = organization };
                var projectUser = new ProjectUser { Name = "Ann Lee", User = user, Project = project, IsActive = true };
                var plan = new Activity { Name = "Plan", Project = project };
                var task = new IStereoType { Name = "Task" };
                var design = new Activity { Name = "Design", Project = project, Parent = plan, StereoType = task };
                // The assignment starts with a planned working time of 2, so any value the import
                // writes is visible in the final read.
                var assignment = new ActivityResource { Name = "Ann Lee", Project = project, ProjectUser = projectUser, PlannedWorkingTime = 2, Activity = design };
                session.Save(project);
                session.Save(databaseUser);
                session.Save(user);
                session.Save(projectUser);
                session.Save(task);
                // The global stereotype a new assignment gets.
                session.Save(new IStereoType { Name = "Resource", ObjectiFType = typeof(ActivityResource).FullName });
                session.Save(plan);
                session.Save(design);
                session.Save(assignment);
                // Committing makes the arrangement visible to the separate import session below.
                session.Commit();
                activityId = plan.Id;
                assignmentId = assignment.Id;
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var plan = session.Get<Activity>(activityId);
                // The task's assigned-staff entry uses the same name as the existing project user
                // and carries 480 against it.
                var task = new TaskInfo { Id = 1, Name = "Design", Start = new DateTime(2024, 3, 4), Finish = new DateTime(2024, 3, 5) };
                task.AssignedStaff.Add("Ann Lee", 480);
                // ActivityService is non-public, so it is created through reflection, with the
                // session as its only constructor argument, and is then passed to ImportTask.
                var activityService = Activator.CreateInstance(typeof(ImportProjectService).Assembly.GetType(typeof(ImportProjectService).Namespace + ".ActivityService"), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { session }, null);
                // ImportTask is non-public. Its arguments are the session, that service, null, the
                // project, the task and the plan activity that the existing design activity sits
                // under.
                typeof(ImportProjectService).GetMethod("ImportTask", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new ImportProjectService(), new[] { session, activityService, null, plan.Project, task, plan });
                // The import's changes must be committed before the third session can read them.
                session.Commit();
            }

            // A fresh session reads the stored row, not anything cached by the importing session.
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The same assignment, the only person of the task, now does all its work: the whole
                // default day.
                Assert.Equal<long?>(8, session.Get<ActivityResource>(assignmentId)?.PlannedWorkingTime);
            }
        }
    }
}
