/*
 * Drives backstage model services and view-data services through the same factories the server
 * uses, and checks their results, their refusals and what they store. Most tests run on the
 * PostgreSQL test fixture: they commit their arrangement in one session, run the operation in a
 * second session that may carry a logged-on user's id, and read the outcome back in a third. That
 * way each step sees only committed rows. The three tests marked Fact need no database, because
 * they fail on argument checks or decide on settings held in memory. Two helpers cover a single
 * call and the two-factor round trip.
 */
namespace BackstageServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.PostImportServices;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
    using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// The server reaches each operation by the service id and operation id the client sends
    /// (ModelServiceFactory), in the product's NHibernate session on the test PostgreSQL.
    /// </summary>
    public class BackstageServicesTests : IClassFixture<PostgreSqlDatabase>
    {
        /// <summary>
        /// The service ids passed to ModelServiceFactory are this namespace followed by the
        /// service's class name.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.";

        /// <summary>
        /// Runs one operation in a new session that has no transaction and no logged-on user, and
        /// passes the inputs on as a list.
        /// </summary>
        private static ViewData Execute(string serviceId, string operation, object contextEntity, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(new RiaSession(new SessionInfo()), serviceId, operation, contextEntity, inputs.ToList());
        }

        /// <summary>
        /// A two-factor operation on the database user, stored first, in a transaction of its own as
        /// RiaService runs a client's; the user then read back from the database.
        /// </summary>
        private static TwoFactorAuthenticationAuthenticationStatus TwoFactor(string operation, ref DatabaseUser user, ViewData input)
        {
            ViewData result;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Saving in a committed transaction of its own gives the user an id and a row
                // before the operation loads it by that id.
                session.Save(user);
                session.Commit();
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The context is the user loaded again by id in this session, not the instance
                // saved above, so the operation works on what the database holds.
                result = ModelServiceFactory.ExecuteCommand(session, Services + "TwoFactorAuthenticationService", operation, session.Get<DatabaseUser>(user.Id), new List<ViewData> { input });
                session.Commit();
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The ref parameter is replaced by the user reloaded in a third session, so
                // callers assert on stored values, not on the object they built.
                user = session.Get<DatabaseUser>(user.Id);
            }
            // Each two-factor operation called here is expected to return this result type; any
            // other type makes the cast throw and the test fail.
            return ((TwoFactorAuthenticationAuthenticationResultData)result).Status;
        }

        [DatabaseFact]
        public void LogonOperation_AsksForTheLoggedOnDatabaseUser()
        {
            // The session info names no user, so the service has no logged-on database user to
            // find; the test checks the exact message.
            var e = Assert.Throws<Exception>(() => Execute(Services + "BackstageService", "InitUserBoard", null));
            Assert.Equal("Current user could not be found.", e.Message);
        }

        [Fact]
        public void CopyingDroppedMembers_TakesOnlyTheAvailabilitiesDialog()
        {
            // A null session is passed, so the test expects the input-type check to refuse the
            // call before the session is used; a ProjectGroupContextViewData is the wrong input
            // kind.
            var e = Assert.Throws<ArgumentException>(() => ModelServiceFactory.ExecuteCommand(null, UserService.ModelServiceId, "DropMembersOnGroupForCopy", null, new ViewData[] { new ProjectGroupContextViewData() }));
            // StartsWith fixes only the beginning of the message and allows any text after it.
            Assert.StartsWith("inputViewData must be of type 'ProjectGroupMemberAvailabilitiesDialogData'", e.Message);
        }

        [Fact]
        public void CreatingAnAccessToken_TakesOnlyADatabaseUserAsContext()
        {
            // A User, not a DatabaseUser, is passed as context with a null session, and the
            // context-type check is expected to refuse it first.
            var e = Assert.Throws<ArgumentException>(() => ModelServiceFactory.ExecuteCommand(null, DatabaseUserService.ModelServiceId, "CreateAccessToken", new User(), new ViewData[] { new ResultViewData() }));
            Assert.StartsWith("Context must be database user", e.Message);
        }

        /// <summary>
        /// Two plain users: the one logged on may not set the other's password, create an access
        /// token for them or record presence in their name (270's DatabaseUserService checks it so
        /// for UpdateDatabaseUser, 167's presence view is read-only for another user).
        /// </summary>
        [DatabaseFact]
        public void APlainUser_MayNotResetThePasswordCreateATokenOrRecordPresenceOfAnother()
        {
            // The ids are kept as EntityId values: the next session uses one to log on as the
            // first user and the other to load the second user.
            EntityId alanId, barbaraId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var alan = new DatabaseUser { Name = "Alan", Login = "alan" };
                var barbara = new DatabaseUser { Name = "Barbara", Login = "barbara" };
                session.Save(alan);
                session.Save(barbara);
                session.Commit();
                alanId = EntityService.GetEntityId(session, alan);
                barbaraId = EntityService.GetEntityId(session, barbara);
            }

            // This session acts as the first user, because its info carries that user's entity id,
            // so each rights check below runs for them.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = alanId }))
            {
                session.BeginTransaction();
                // The second user is loaded in the acting session, because it is the context of
                // every refused operation.
                var barbara = EntityService.QueryEntity<DatabaseUser>(session, barbaraId);
                // This local helper runs one operation with the second user as context and returns
                // the message of the exception, which must be of exactly type Exception; a derived
                // type or no throw fails the test.
                string Refusal(string service, string operation, ViewData input) =>
                    Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(session, Services + service, operation, barbara, new List<ViewData> { input })).Message;

                // The refusal is a key separated by vertical bars whose last field is the acting
                // user's login. The same text is expected for the password reset and for token
                // creation.
                Assert.Equal("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|alan", Refusal("DatabaseUserService", "ResetPassword", new DatabaseUserPasswordResetRequestViewData { NewPassword = "Secret-123" }));
                Assert.Equal("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|alan", Refusal("DatabaseUserService", "CreateAccessToken", new DatabaseUserAccessTokenDialogData { Name = "ci", Token = "t0ken", ExpirationDateTime = DateTime.UtcNow.AddDays(1) }));
                // Presence recording is refused with a different key that carries no login.
                Assert.Equal("EmployeePresenceService_Exception_NoGrantedRights", Refusal("EmployeePresenceService", "RecordEmployeePresence", new EmployeePresenceEntryViewData { Date = DateTime.Today }));
            }
        }

        [DatabaseFact]
        public void ActivatingWithACodeOfTheNewSecret_MakesItTheUsersSecret()
        {
            // The user is not saved here; the TwoFactor helper saves it before running the
            // operation.
            var user = new DatabaseUser { Name = "Ada", Login = "ada" };
            // The secret and its activation code come from the product's own helpers. The code is
            // the first of the current codes for this new secret, so it matches the secret being
            // activated.
            byte[] secret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            var request = new TwoFactorAuthenticationConfigurationSecretRequestViewData
            {
                Secret = secret,
                IsSecretTemporary = true,
                ActivationCode = secret.GetCurrentAuthenticationCodes(TimeSpan.Zero).First()
            };

            // The reloaded user is expected to hold the same secret bytes and to be marked as
            // configured.
            Assert.Equal(TwoFactorAuthenticationAuthenticationStatus.Activated, TwoFactor("ActivateTwoFactorAuthenticationCode", ref user, request));
            Assert.Equal(secret, user.TwoFactorAuthenticationSecret);
            Assert.True(user.IsTwoFactorAuthenticationConfigured);
        }

        [DatabaseFact]
        public void APinOfTheTemporarySecret_AuthenticatesButTheAuthenticatorMustBeSetUpAgain()
        {
            // The user has only a temporary secret, valid for thirty more minutes, and is already
            // marked as configured, so the test can see that flag drop.
            byte[] temporarySecret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            var user = new DatabaseUser
            {
                Name = "Grace", Login = "grace",
                IsTwoFactorAuthenticationConfigured = true,
                TemporaryTwoFactorAuthenticationSecret = temporarySecret,
                TemporaryTwoFactorAuthenticationSecretExpirationDateTime = DateTime.UtcNow.AddMinutes(30)
            };
            // The pin is a current code of the temporary secret, since the user has no permanent
            // secret yet.
            var pin = new ResultViewData { StringResult = temporarySecret.GetCurrentAuthenticationCodes(TimeSpan.Zero).First() };

            Assert.Equal(TwoFactorAuthenticationAuthenticationStatus.AuthenticatedWithTemporarySecret, TwoFactor("AuthenticateWithPin", ref user, pin));
            // Authenticating with the temporary secret uses it up: the temporary secret is
            // cleared, a permanent one appears and the configured flag is reset.
            Assert.Null(user.TemporaryTwoFactorAuthenticationSecret);
            Assert.NotNull(user.TwoFactorAuthenticationSecret);
            Assert.False(user.IsTwoFactorAuthenticationConfigured);
        }

        [Fact]
        public void ConfiguredProperties_AreSetOnProjectsCreatedFromATemplateOnly()
        {
            // The settings hold one configured property of type Double. The two contexts share
            // these settings and differ only in ImportType.
            var settings = new CreateOrgOrProjectImportSettings(false);
            settings.Properties["Budget"] = new CreateOrgOrProjectConfigurationPropertySetting("Budget", XmiConfigurationPropertyType.Double, new List<Guid>());
            var creation = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Import, CreateOrgOrProjectImportSettings = settings } };
            var restore = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Restore, CreateOrgOrProjectImportSettings = settings } };
            var service = new PostImportProjectConfigurationPropertyUpdateService();

            // No session is passed, because the decision rests on the context alone: an import
            // qualifies and a restore does not.
            Assert.True(service.CanExecutePostSystemCreationOperation(null, creation));
            Assert.False(service.CanExecutePostSystemCreationOperation(null, restore));
        }

        /// <summary>
        /// A user's settings for a project as the client saves them (395's ProjectSettingsViewModel
        /// sends the navigation-bar and layout options): 082's ProjectSettingsViewDataService writes
        /// them back.
        /// </summary>
        [DatabaseFact]
        public void SavedProjectSettings_KeepTheNavigationBarAndLayoutOptions()
        {
            EntityId userId, settingsId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser { Name = "Linus", Login = "linus" };
                session.Save(user);
                // Name is set to the empty string and the navigation-bar option starts as true, so
                // setting it to false later is a visible change.
                var settings = new ProjectSettings(session) { Name = string.Empty, DatabaseUser = user, ProjectUuid = Guid.NewGuid().ToString(), ShowNavigationBarWhenOpeningProject = true };
                session.SaveOrUpdate(settings);
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
                settingsId = EntityService.GetEntityId(session, settings);
            }

            // The update runs as the database user who owns the settings, whose id this session
            // info carries.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                // The view data is queried by its type name and the settings' entity id. IsType
                // fails the test if another view-data type comes back.
                var viewData = Assert.IsType<ProjectSettingsViewData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(ProjectSettingsViewData).FullName, settingsId)));
                // The navigation-bar option is turned off and the layout option is turned on
                // before one update writes both.
                viewData.ShowNavigationBarWhenOpeningProject = false;
                viewData.DontLoadLayoutSettingsWhenOpeningProject = true;
                ViewDataServiceFactory.UpdateViewData(session, viewData);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // A new session reads the stored row, not the entities cached by the updating
                // session.
                var settings = EntityService.QueryEntity<ProjectSettings>(session, settingsId);
                Assert.False(settings.ShowNavigationBarWhenOpeningProject);
                Assert.True(settings.DontLoadLayoutSettingsWhenOpeningProject);
            }
        }

        /// <summary>
        /// A navigation bar link item saved with another stereotype chosen: 082's
        /// ViewGroupLinkItemViewDataService takes it over, as it does for the other item kinds.
        /// </summary>
        [DatabaseFact]
        public void ALinkItemSavedWithAnotherStereotype_TakesIt()
        {
            EntityId itemId, otherId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Two stereotypes are saved: the item is stored under the first, and the update
                // chooses the second.
                var link = new IStereoType { Name = "Link" };
                var webLink = new IStereoType { Name = "Web link" };
                session.Save(link);
                session.Save(webLink);
                var item = new ViewGroupLinkItem(session) { Name = "Docs", Link = "https://example.org/docs", StereoType = link };
                session.SaveOrUpdate(item);
                session.Commit();
                itemId = EntityService.GetEntityId(session, item);
                otherId = EntityService.GetEntityId(session, webLink);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The item is read back as view data through the factory, as the client would
                // receive it, before it is changed.
                var viewData = Assert.IsType<ViewGroupLinkItemViewData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(ViewGroupLinkItemViewData).FullName, itemId)));
                // Only the stereotype id changes, to the entity id of the second stereotype.
                viewData.StereoTypeId = otherId;
                ViewDataServiceFactory.UpdateViewData(session, viewData);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The stereotypes have distinct names, so comparing names shows which one the item
                // holds.
                Assert.Equal("Web link", EntityService.QueryEntity<ViewGroupLinkItem>(session, itemId).StereoType.Name);
            }
        }

        /// <summary>
        /// A navigation bar reference saved pointing at another element with another stereotype:
        /// 082's ViewGroupReferenceTreeItemViewDataService gives the stereotype to the element now
        /// referenced and leaves the one no longer referenced as it was.
        /// </summary>
        [DatabaseFact]
        public void AReferenceSavedWithAnotherElementAndStereotype_GivesItToTheNewElement()
        {
            EntityId itemId, oldId, newId, otherId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var board = new IStereoType { Name = "Board" };
                var chart = new IStereoType { Name = "Chart" };
                session.Save(board);
                session.Save(chart);
                // Both organizations start with the first stereotype, so the two assertions can
                // tell which one the update changed.
                var oldElement = new Organization { Name = "Old", StereoType = board };
                var newElement = new Organization { Name = "New", StereoType = board };
                var group = new ViewGroup { Name = "Favourites" };
                session.SaveOrUpdate(oldElement);
                session.SaveOrUpdate(newElement);
                session.SaveOrUpdate(group);
                // The item links the view group to the old organization; ClientElement and
                // ServerElement are set on its Instance before it is saved.
                var item = new ViewGroupReferenceItem(session) { Name = string.Empty, ParentViewGroup = group };
                item.Instance.ClientElement = group;
                item.Instance.ServerElement = oldElement;
                session.SaveOrUpdate(item);
                session.Commit();
                itemId = EntityService.GetEntityId(session, item);
                oldId = EntityService.GetEntityId(session, oldElement);
                newId = EntityService.GetEntityId(session, newElement);
                otherId = EntityService.GetEntityId(session, chart);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var viewData = Assert.IsType<ViewGroupReferenceTreeItemViewData>(ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(ViewGroupReferenceTreeItemViewData).FullName, itemId)));
                // One update both points the reference at the new organization and chooses the
                // other stereotype.
                viewData.ServerElementId = newId;
                viewData.StereoTypeId = otherId;
                ViewDataServiceFactory.UpdateViewData(session, viewData);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The new organization is expected to hold the chosen stereotype while the old one
                // keeps its first.
                Assert.Equal("Chart", EntityService.QueryEntity<Organization>(session, newId).StereoType.Name);
                Assert.Equal("Board", EntityService.QueryEntity<Organization>(session, oldId).StereoType.Name);
            }
        }

        /// <summary>
        /// A group to be assigned, prepared new under its project (no group yet): 167's
        /// AssignableGroupViewDataService takes the owner from the project.
        /// </summary>
        [DatabaseFact]
        public void ANewAssignableGroup_IsInitialisedUnderItsProject()
        {
            EntityId projectId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo" };
                session.SaveOrUpdate(project);
                session.Commit();
                projectId = EntityService.GetEntityId(session, project);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // InitViewData prepares view data for a new group with the project as context.
                // Nothing is saved, so no transaction is opened.
                var viewData = ViewDataServiceFactory.InitViewData<AssignableGroupViewData>(session, EntityService.QueryEntity<Project>(session, projectId));
                // EqualsIgnoreVersion compares the two ids while ignoring their version.
                Assert.True(projectId.EqualsIgnoreVersion(viewData.OwnerEntityId));
            }
        }

        /// <summary>
        /// The availability dialog of a project with a group: 167's
        /// ProjectGroupMemberAvailabilitiesDialogDataService lists the project's groups.
        /// </summary>
        [DatabaseFact]
        public void TheAvailabilityDialogOfAProject_ListsItsGroups()
        {
            EntityId projectId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Gemini" };
                session.Save(project);
                // The project is flushed so that its row exists before the group is saved with the
                // project as Owner.
                session.Flush();
                session.Save(new ProjectGroup { Name = "Crew", Owner = project });
                session.Commit();
                projectId = EntityService.GetEntityId(session, project);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The dialog data is queried with the project as context. Its group list is
                // compared by name in full, so exactly one group is expected.
                var viewData = ViewDataServiceFactory.QueryViewData<ProjectGroupMemberAvailabilitiesDialogData>(session, EntityService.QueryEntity<Project>(session, projectId), 1);
                Assert.Equal(new[] { "Crew" }, viewData.ProjectGroups.Items.Select(g => g.Name));
            }
        }

        /// <summary>
        /// A new user prepared for the project user dialog (no user yet): 167's
        /// ProjectUserDialogUserViewDataService offers every region to choose from.
        /// </summary>
        [DatabaseFact]
        public void ANewProjectUser_IsOfferedEveryRegion()
        {
            EntityId userId, projectId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser { Name = "Margaret", Login = "margaret" };
                var project = new Project { Name = "Mercury" };
                session.Save(user);
                session.Save(project);
                // The region is saved with no link to the user or the project, so the dialog can
                // offer it only by listing regions in general.
                session.Save(new GeographicalRegion { Name = "Bavaria", Culture = "de-DE" });
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
                projectId = EntityService.GetEntityId(session, project);
            }

            // Unlike the arranging session, this one carries the database user's id while the
            // dialog data is prepared.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                var viewData = ViewDataServiceFactory.InitViewData<ProjectUserDialogUserViewData>(session, EntityService.QueryEntity<Project>(session, projectId));
                // Contains allows other regions in the list besides the one saved here.
                Assert.Contains("Bavaria", viewData.AllAvailableGeographicalRegions.Items.Select(r => r.Name));
            }
        }

        /// <summary>
        /// A new organization saved under its parent without a stereotype chosen: 167's
        /// OrganizationViewDataService gives it the global Organization stereotype.
        /// </summary>
        [DatabaseFact]
        public void ANewOrganizationSavedWithoutAStereotype_TakesTheGlobalOne()
        {
            EntityId parentId, childId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The global stereotype is the one whose ObjectiFType holds the full name of the
                // Organization type.
                var global = new IStereoType { Name = "Organization", ObjectiFType = typeof(Organization).FullName };
                session.Save(global);
                var parent = new Organization { Name = "Company", StereoType = global };
                session.SaveOrUpdate(parent);
                session.Commit();
                parentId = EntityService.GetEntityId(session, parent);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Only a name and the parent's id are given. InsertViewData returns the new
                // organization's entity id, which the reading session uses.
                childId = ViewDataServiceFactory.InsertViewData(session, new OrganizationViewData { Name = "Sales", OwnerEntityId = parentId });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The null-conditional turns a missing stereotype into a failed comparison with
                // null instead of an exception.
                Assert.Equal("Organization", EntityService.QueryEntity<Organization>(session, childId).StereoType?.Name);
            }
        }
    }
}
