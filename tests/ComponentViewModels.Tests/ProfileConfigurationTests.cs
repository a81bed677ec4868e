/*
 * Tests the profile configuration window and the profile commands. Profile() builds window data
 * where the profile lists a hidden view type and a hidden stereotype. The tests check that loading
 * turns these into deselected items and that saving turns the current deselections back into those
 * lists. Most tests go through Component's recorded server, panes, view and workspace. The package
 * test swaps in InitServer, which answers both the init request for the new profile dialog and the
 * insert that follows. Queries made while saving or opening are answered with a freshly built
 * Profile().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ProfileConfigurationTests
    {
        private const string ProfileType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Profile";
        private static readonly EntityId ProfileId = new EntityId(ProfileType, "4", 1);
        /// <summary>
        /// New Guids are made once per test run; being static, every test in the run sees the same
        /// values.
        /// </summary>
        private static readonly Guid Requirements = Guid.NewGuid(), Core = Guid.NewGuid(), Diagram = Guid.NewGuid(), Table = Guid.NewGuid();
        /// <summary>
        /// Both stereotypes share one type string and differ only in their ids.
        /// </summary>
        private static readonly EntityId UseCase = new EntityId("StereoType", "11", 1), Feature = new EntityId("StereoType", "12", 1);

        public ProfileConfigurationTests()
        {
            Component.Start();
            // Cursor service calls made while loading or saving go to a recorder rather than
            // failing for lack of a service.
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        /// <summary>
        /// Builds an id with the number as its string form and version 1.
        /// </summary>
        private static EntityId Id(string type, int id) => new EntityId(type, id.ToString(), 1);

        /// <summary>
        /// Wraps the given items in a view data collection; called with no items it gives an empty
        /// one, as the profile's unused lists need.
        /// </summary>
        private static ViewDataCollection<T> List<T>(params T[] items) where T : ViewData => new ViewDataCollection<T>(items.ToList());

        /// <summary>A profile that hides the diagram view of the requirements component and the use case stereotype.</summary>
        private static ProfileConfigurationWindowData Profile() => new ProfileConfigurationWindowData
        {
            EntityId = ProfileId,
            Name = "Analyst",
            ApplicationComponents = List(
                new ApplicationComponentViewData
                {
                    EntityId = Id("Component", 1), Name = "Requirements", ComponentUuid = Requirements,
                    ViewTypes = List(
                        new ApplicationViewTypeViewData { EntityId = Id("ViewType", 1), Name = "Diagram", ViewUuid = Diagram, IsProfileRelevant = true },
                        new ApplicationViewTypeViewData { EntityId = Id("ViewType", 2), Name = "Table", ViewUuid = Table, IsProfileRelevant = true })
                },
                new ApplicationComponentViewData { EntityId = Id("Component", 2), Name = "Core", ComponentUuid = Core, IsCoreComponent = true }),
            ProfileComponents = List(new ProfileConfigurationComponentViewData
            {
                EntityId = Id("ProfileComponent", 1), ComponentUuid = Requirements, IsActive = true,
                ProfileViewTypes = List(new ProfileConfigurationViewTypeViewData { EntityId = Id("ProfileViewType", 1), ViewUuid = Diagram }),
                ProfileViewAttributes = List<ProfileConfigurationViewAttributeViewData>(),
                ProfileCommandTypes = List<ProfileConfigurationCommandTypeViewData>(),
                ProfileViewTypeCompositions = List<ProfileConfigurationViewTypeCompositionViewData>(),
                ProfileViewTypeExtensions = List<ProfileConfigurationViewTypeExtensionViewData>()
            }),
            ProfileStereoTypes = List(new ProfileConfigurationStereoTypeViewData { EntityId = Id("ProfileStereoType", 1), StereoTypeId = UseCase }),
            ApplicationStereotypesView = new ApplicationStereotypesViewData
            {
                EntityId = Id("Stereotypes", 1),
                StereoTypes = List(
                    new ApplicationSystemStereoTypeViewData { EntityId = UseCase, Name = "Use case" },
                    new ApplicationSystemStereoTypeViewData { EntityId = Feature, Name = "Feature" })
            }
        };

        /// <summary>
        /// A profile as it appears in a list, with only its id and name, which the commands act on.
        /// </summary>
        private static SystemProfileViewModel ListedProfile() =>
            Component.Loaded<SystemProfileViewModel>(new SystemProfileViewData { EntityId = ProfileId, Name = "Analyst" });

        [Fact]
        public void Window_ShowsWhatTheProfileHidesAsDeselectedAndCoreComponentsAsFixed()
        {
            // Loaded straight from the data, with no server query.
            var window = Component.Loaded<ProfileConfigurationWindowModel>(Profile());

            var requirements = window.ApplicationComponents.Single(c => c.Name == "Requirements");
            // Requirements is selected because the profile has an active component entry for it.
            Assert.True(requirements.IsSelected);
            // Diagram is listed in the profile's view types, and a listed view type shows as
            // deselected, so the list holds what is hidden.
            Assert.False(requirements.ViewTypes.Single(v => v.Name == "Diagram").IsSelected);
            Assert.True(requirements.ViewTypes.Single(v => v.Name == "Table").IsSelected);
            var core = window.ApplicationComponents.Single(c => c.Name == "Core");
            Assert.True(core.IsSelected);
            // Core has no profile entry at all, yet shows selected and disabled because it is a
            // core component.
            Assert.False(core.IsEnabled);
            // The Use case stereotype is listed in the profile, so it shows as deselected, while
            // Feature is not listed and stays selected.
            Assert.False(window.ApplicationStereotypesView.StereoTypes.Single(s => s.Name == "Use case").IsSelected);
            Assert.True(window.ApplicationStereotypesView.StereoTypes.Single(s => s.Name == "Feature").IsSelected);
        }

        [Fact]
        public void Window_SaveSendsWhatIsDeselectedNow()
        {
            // Any query made during saving is answered with the original profile data.
            Component.Server.QueryAnswer = request => Profile();
            var window = Component.Loaded<ProfileConfigurationWindowModel>(Profile());
            var requirements = window.ApplicationComponents.Single(c => c.Name == "Requirements");
            // Each selection is flipped, so the saved lists must match the new state rather than
            // the loaded one.
            requirements.ViewTypes.Single(v => v.Name == "Diagram").IsSelected = true;
            requirements.ViewTypes.Single(v => v.Name == "Table").IsSelected = false;
            window.ApplicationStereotypesView.StereoTypes.Single(s => s.Name == "Use case").IsSelected = true;
            window.ApplicationStereotypesView.StereoTypes.Single(s => s.Name == "Feature").IsSelected = false;

            Component.Command(window, typeof(ProfileConfigurationWindowSaveCommand)).Execute(window, null);

            var saved = Assert.IsType<ProfileConfigurationWindowData>(Component.Server.Updated.Single());
            // After the flips only Feature is deselected, so only Feature is written to the
            // profile's stereotype list.
            Assert.Equal(new[] { Feature }, saved.ProfileStereoTypes.Items.Select(s => s.StereoTypeId));
            var savedRequirements = saved.ProfileComponents.Items.Single(c => c.ComponentUuid == Requirements);
            // Likewise, Table replaces Diagram as the hidden view type of Requirements.
            Assert.Equal(new[] { Table }, savedRequirements.ProfileViewTypes.Items.Select(v => v.ViewUuid));
            // Core had no profile entry when loaded, but the saved data holds one marked active.
            Assert.True(saved.ProfileComponents.Items.Single(c => c.ComponentUuid == Core).IsActive);
        }

        [Fact]
        public void Window_LoadedWithoutAStereotypeView_SavesTheStereotypesTheProfileHides()
        {
            var profile = Profile();
            // With no stereotype view there are no selections to read.
            profile.ApplicationStereotypesView = null;
            Component.Server.QueryAnswer = request => profile;
            var window = Component.Loaded<ProfileConfigurationWindowModel>(profile);

            Component.Command(window, typeof(ProfileConfigurationWindowSaveCommand)).Execute(window, null);

            var saved = Assert.IsType<ProfileConfigurationWindowData>(Component.Server.Updated.Single());
            // The hidden stereotype list from the loaded profile is saved as it was, still holding
            // Use case.
            Assert.Equal(new[] { UseCase }, saved.ProfileStereoTypes.Items.Select(s => s.StereoTypeId));
        }

        [Fact]
        public void Window_ClosesItsPanes()
        {
            var window = Component.Loaded<ProfileConfigurationWindowModel>(Profile());

            Component.Command(window, typeof(ProfileConfigurationWindowClosePaneCommand)).Execute(window, null);

            // The window itself must be the first argument of the single pane-closing call.
            Assert.Same(window, Component.Panes.CallsOf("ClosePanesInDocumentContentHost").Single()[0]);
        }

        [Fact]
        public void Profile_OpensItsConfigurationWindowInTheDocumentArea()
        {
            Component.Server.QueryAnswer = request => Profile();
            var profile = ListedProfile();

            // Single fails unless the listed profile offers exactly one open command.
            profile.GenericCommands.OfType<ProfileCommandsOpenCommand>().Single().Execute(profile, null);

            var window = Assert.IsType<ProfileConfigurationWindowModel>(Component.Panes.CallsOf("OpenInDocumentContentHost").Single()[0]);
            // The opened window gets its name from the profile data that the query answered with.
            Assert.Equal("Analyst", window.Name);
        }

        [Fact]
        public void Profile_EditedInTheDialogIsSavedAndRenewsTheActiveProfile()
        {
            // The edit dialog loads this dialog data through the query.
            Component.Server.QueryAnswer = request => new ProfileDialogData { EntityId = ProfileId, Name = "Analyst" };
            var profile = ListedProfile();
            var edit = profile.GenericCommands.OfType<ProfileCommandsEditCommand>().Single();

            // The shown dialog is confirmed, so the edit goes on to save.
            Component.View.DialogAnswer = true;
            edit.Execute(profile, null);

            Assert.Equal("Analyst", Assert.IsType<ProfileDialogData>(Component.Server.Updated.Single()).Name);
            // After saving, the workspace is asked exactly once to update the active profile.
            Assert.Single(Component.Workspace.CallsOf("UpdateActiveProfile"));
        }

        [Fact]
        public void Profile_DeletedAfterConfirmation()
        {
            var profile = ListedProfile();

            profile.GenericCommands.OfType<ProfileCommandsDeleteCommand>().Single().Execute(profile, null);

            // The single delete request must carry the listed profile's id.
            Assert.Equal(ProfileId, Component.Server.Deleted.Single().EntityId);
        }

        [Fact]
        public void Package_CreatesANewProfilePrivateAndAmongItsChildren()
        {
            var server = new InitServer();
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(server, false);
            // The view model service now talks to InitServer, which serves both the new-profile
            // init and the insert.
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(Component.View);
            Component.View.DialogAnswer = true;
            // A plain view model with a system package id and no parent plays the package.
            var package = new ViewModel();
            package.Init(Id("Ixtevo.Objectif.Components.EntityComponent.Entities.SystemPackage", 1), null);
            IViewModelCommand command = new SystemPackageCommandsExtensionViewCreateProfileCommand();

            command.Execute(package, null);

            // Exactly one insert is made, and the new profile is marked private.
            var inserted = Assert.IsType<ProfileDialogData>(server.Inserted.Single());
            Assert.True(inserted.IsPrivate);
            // The server's answer becomes a profile view model named New among the package's
            // additional children.
            Assert.Equal("New", Assert.IsType<SystemProfileViewModel>(package.AdditionalChildren.Single()).Name);
        }

        /// <summary>Answers a new view data for each init request and the stored profile for an insert.</summary>
        private class InitServer : Server, IRiaService
        {
            IList<ViewData> IRiaService.InitViewDatas(SessionInfo s, ConversationData c, IEnumerable<InitRequest> r, out IList<ServerMessageInfo> m)
            {
                m = new List<ServerMessageInfo>();
                // Answers every init request with dialog data owned by the requesting element, so
                // the new profile belongs to the package.
                return r.Select(request => (ViewData)new ProfileDialogData { OwnerEntityId = request.OwnerEntityId }).ToList();
            }

            IList<ViewData> IRiaService.InsertViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<InsertRequest> r, out IList<ViewData> a, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
            {
                // The requests are materialised once because they are enumerated twice, by the
                // inherited call and by the Select below.
                var requests = r.ToList();
                // Passes the requests and all out values through the Server method of the same
                // name.
                InsertViewDatasAndQueryResult(s, c, requests, out a, out e, out m, out q);
                // Answers each insert with the same listed profile, id ProfileId and name New.
                return requests.Select(request => (ViewData)new SystemProfileViewData { EntityId = ProfileId, Name = "New" }).ToList();
            }
        }
    }
}
