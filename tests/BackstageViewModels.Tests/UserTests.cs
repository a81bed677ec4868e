/*
 * Tests backstage user and project-group commands against scripted collaborators.
 * Component.Server.OperationAnswer supplies the reply for each operation id, and
 * Component.Server.Operations records the service operations that were sent. Backstage.View
 * records messages and shown dialogs and gives DialogAnswer as the user's reply. Each test scripts
 * these first, then runs one command, validation or drop, and asserts on what was recorded:
 * messages, cursor calls, validation errors, the order of operations, or the state of the drag
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using ComponentViewModels.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace BackstageViewModels.Tests
{
    public class UserTests
    {
        /// <summary>
        /// Recorded operations are this prefix followed by the operation name, as the assertions on
        /// Operations compare them.
        /// </summary>
        private const string UserService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService/";
        private const string DatabaseUserService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService/";

        public UserTests()
        {
            // xUnit makes a new instance per fact, so Backstage.Start runs before each test.
            Backstage.Start();
        }

        [Fact]
        public void CreatingAProjectNeedsAnOrganizationTheUserMayCreateIn()
        {
            // Answers every operation id with the same create-project data, whose organization
            // list is empty, so there is no organization to create the project in.
            Component.Server.OperationAnswer = operationId => new CreateProjectViewData
            {
                Organizations = new ViewDataCollection<OrganizationViewData>(),
                ProjectTemplates = new ViewDataCollection<ProjectTemplateViewData>(),
                AllAvailableGeographicalRegions = new ViewDataCollection<GeographicalRegionViewData>(),
                AvailableProjectsFromCloudStorage = new ViewDataCollection<AvailableProjectFromCloudStorageViewData>(),
            };

            // Runs the command through the application's command lookup; the test then expects the
            // no-rights message and no backstage content shown.
            Component.Command(Backstage.Application, typeof(ApplicationCommandsCreateProjectCommand)).Execute(Backstage.Application, null);

            Assert.Equal(new[] { "@CreateProject_Error_NoRights@" }, Backstage.View.Messages);
            Assert.Null(Backstage.Application.Backstage.BackstageContent);
        }

        [Fact]
        public void TheWaitCursorIsResetWhenNoCreateProjectModelComesBack()
        {
            // The Recorder stands in for the cursor service and keeps its calls, so the test can
            // count ResetOverrideCursor.
            var cursor = new Recorder<ICursorService>();
            ViewModelService.SetCursorService(cursor.Object);

            // This test sets no OperationAnswer; it expects exactly one cursor reset and no dialog
            // shown.
            new CreateMenuViewCreateProjectCommand().Execute(Component.Loaded<CreateMenuViewModel>(new CreateMenuViewData()), null);

            Assert.Single(cursor.CallsOf("ResetOverrideCursor"));
            Assert.Empty(Backstage.View.ShownDialogs);
        }

        [Fact]
        public void AUsersEMailMustBeAnAddress()
        {
            var dialog = new DatabaseUserDialogModel();
            // InitNew(null) puts the dialog into its new-user state before any field is set.
            dialog.InitNew(null);

            // A value with no domain part must raise the e-mail validation error, and a full
            // address must clear it.
            dialog.EMail = "jane.doe";
            Assert.Contains("@UserDialogModel_Validation_EmailMustBeValid@", dialog.GetValidationErrors());

            dialog.EMail = "jane.doe@example.com";
            Assert.DoesNotContain("@UserDialogModel_Validation_EmailMustBeValid@", dialog.GetValidationErrors());
        }

        [Fact]
        public void SaveAndNewOnASavedDatabaseUserUpdatesIt()
        {
            // The EntityId marks this dialog as a saved database user rather than a new one.
            var dialog = Component.Loaded<DatabaseUserDialogModel>(new DatabaseUserDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser", "5", 1),
            });
            // Only InitializeDatabaseUserDialog gets data back, which gives the dialog something
            // to re-initialise from after saving; every other operation gets null.
            Component.Server.OperationAnswer = operationId => operationId == "InitializeDatabaseUserDialog" ? new DatabaseUserDialogData() : null;

            new DatabaseUserDialogSaveAndNewCommand().SaveDialogAndInitNew(dialog);

            // For a saved user, the first operation sent must be the update, not a create.
            Assert.Equal(DatabaseUserService + "UpdateDatabaseUser", Component.Server.Operations.First());
        }

        [Fact]
        public void UsersDroppedOnAGroupAreAddedToItWithTheirAvailabilities()
        {
            var group = Component.Loaded<ProjectGroupEntryViewModel>(new ProjectGroupEntryViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", "3", 1),
                ProjectGroupMemberUsers = new ViewDataCollection<ProjectGroupMemberUserViewData>(),
                ProjectGroupMemberGroups = new ViewDataCollection<ProjectGroupMemberGroupViewData>(),
            });
            var user = Component.Loaded<ProjectUserEntryViewModel>(new ProjectUserEntryViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "4", 1),
            });
            // The availabilities dialog data has no project groups. With DialogAnswer set to true,
            // the dialog counts as confirmed.
            Component.Server.OperationAnswer = operationId => new ProjectGroupMemberAvailabilitiesDialogData
            {
                ProjectGroups = new ViewDataCollection<ProjectGroupContextViewData>(),
            };
            Backstage.View.DialogAnswer = true;
            // Passed by ref, because the drop is expected to empty this list once the users are
            // added.
            var dragged = new List<ViewModel> { user };

            ((IViewModelDropWithDialogExtension)new ProjectGroupDropExtension()).ExecuteDropOn(group, ref dragged, DragDropType.Move, new SemanticPoint());

            // Exactly two operations must be sent, in this order: first the availabilities query,
            // then the add.
            Assert.Equal(new[] { UserService + "QueryProjectGroupMemberAvailabilitiesDialog", UserService + "AddProjectUsersToGroup" },
                Component.Server.Operations);
            Assert.Empty(dragged);
        }

        [Fact]
        public void AddingFunctionalScopesToAProjectGroupNeedsWriteRights()
        {
            // The group allows only Read and List, so the Write right is missing.
            var readOnlyGroup = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", "3", 1) { ElementAccessKind = AccessKind.Read | AccessKind.List };

            // The access check must refuse the add-functional-scope command for this group.
            Assert.False(readOnlyGroup.HasContextRequiredAccessKindToExecuteCommand(new ProjectGroupDialogAddFunctionalScopeAssignmentCommand()));
        }
    }
}
