/*
 * Runs the backstage view models against the test component's recording server, whose
 * OperationAnswer supplies replies and whose Operations lists each call as service id and
 * operation name. Each test calls Backstage.Start before anything else.
 */
using System.Linq;
using ComponentViewModels.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace BackstageViewModels.Tests
{
    public class BackstageTests
    {
        private const string Services = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.";
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "7", 1);

        [Fact]
        public void TheBackstageShowsTheUserBoardTheServerReturns()
        {
            Backstage.Start();
            // Every operation gets this user board, with no tile groups in it.
            Component.Server.OperationAnswer = operationId => new UserBoardViewData
            {
                UserBoardTileGroups = new ViewDataCollection<UserBoardTileGroupViewData>(),
            };

            BackstageService.LoadUserBoard();

            // Exactly one call is expected, named as the service id, a slash and the operation
            // name.
            Assert.Equal(new[] { Services + "UserBoardService/GetUserBoard" }, Component.Server.Operations);
            Assert.IsType<UserBoardViewModel>(Backstage.Application.Backstage.BackstageContent);
        }

        [Fact]
        public void AnOpenedProjectGetsItsMenuWithTheSettingsMenuActive()
        {
            Backstage.Start();

            // Opening a project of kind Project is expected to build the project menu rather than
            // an organization menu.
            BackstageService.InitProjectMenu(ProjectId, null, ProjectKind.Project, "Project");

            var menu = (BackstageMenuViewModel)Backstage.Application.BackstageMenu;
            // Same checks that the active menu is the very project menu instance.
            Assert.Same(menu.ProjectMenu, menu.ActiveMenu);
            Assert.Equal(ProjectId, menu.ProjectMenu.ProjectSettingsMenu.EntityId);
            Assert.Null(menu.OrganizationMenu);
        }
    }
}
