/*
 * Checks that saving an activity's story board pane as a given user stores the pinned-state
 * settings in that user's settings instance for the activity's uuid. A first session commits the
 * owning chain, the activity with a fresh uuid and the global settings stereotype. A second
 * session, whose info carries the user's entity id, updates the pane. A third session reads the
 * settings back by user, key and uuid.
 */
namespace ActivityServices.Tests
{
    using System;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 161's story board pane of an activity, saved on the test database.
    /// </summary>
    public class UserStoryBoardPaneDataServiceTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void SavingThePaneKeepsTheUsersPinnedStates()
        {
            long userId, activityId;
            // The activity's uuid is the value that the settings are looked up by at the end.
            var uuid = Guid.NewGuid();
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var organization = new Organization { Name = "Ixtevo" };
                session.Save(organization);
                // The organization is flushed so that its row exists before the project and user
                // that name it as Owner are saved.
                session.Flush();
                var project = new Project { Name = "Apollo", Owner = organization };
                var databaseUser = new DatabaseUser { Name = "Ann Lee", Login = "ann.lee", FullName = "Ann Lee" };
                var user = new User { Name = "Ann Lee", DatabaseUser = databaseUser, Owner = organization };
                var activity = new Activity { Name = "Sprint 1", Project = project, Uuid = uuid };
                session.Save(project);
                session.Save(databaseUser);
                session.Save(user);
                session.Save(activity);
                // The global stereotype new board settings get.
                session.Save(new IStereoType { Name = "Story board settings", ObjectiFType = typeof(UserStoryBoardInstanceSettings).FullName });
                session.Commit();
                userId = user.Id;
                // Only the ids of the user and the activity are carried into the later sessions.
                activityId = activity.Id;
            }

            // A fixed string, so the stored value can be compared exactly after the round trip.
            const string pinned = "<PinnedStateSettings />";
            // Unlike the other sessions, this one carries the user's entity id, which ties the
            // saved settings to that user.
            using (var session = new RiaSession(new ObjectifSessionInfo { UserEntityId = new EntityId(typeof(User), userId.ToString()) }))
            {
                session.BeginTransaction();
                // On the pane data only ViewSettings is filled, with just the pinned-state text
                // set.
                ViewDataServiceFactory.UpdateViewData(session, session.Get<Activity>(activityId), new UserStoryBoardPaneData
                {
                    ViewSettings = new UserStoryBoardInstanceSettingsViewData { PinnedStateSettings = pinned }
                });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The settings instance is found on the user by the "ViewUuid" key and the
                // activity's uuid as a string, then wrapped to read its PinnedStateSettings.
                var settings = session.Get<User>(userId).GetInstanceOfSetting<UserStoryBoardInstanceSettings>(session, "ViewUuid", uuid.ToString());
                Assert.Equal(pinned, new UserStoryBoardInstanceSettings(session, settings).PinnedStateSettings);
            }
        }
    }
}
