using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace WorkspaceViewModels.Tests
{
    public class CommandTests
    {
        public CommandTests()
        {
            Client.Start();
            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
        }

        private static ViewGroupCommandItemViewModel FormItem(FormExecutionKind kind) =>
            ViewModelFactory.GetOrCreate<ViewGroupCommandItemViewModel>(null, new ViewGroupCommandItemViewData
            {
                CommandTypeFullName = "CreateWithForm",
                ReferencedFormId = new EntityId("Form", "7", 1),
                ReferencedFormFormExecutionKind = kind,
                CommandContextElementId = new EntityId("Package", "3", 1) { ElementAccessKind = AccessKind.Create },
            });

        [Fact]
        public void FormItemLeftToTheClientsFlagDoesNotRun()
        {
            var command = new ViewGroupCommandItemViewExecuteCommand();

            Assert.False(command.CanExecute(FormItem(FormExecutionKind.UseFormExecutionKindFlagOfClient)));
            Assert.True(command.CanExecute(FormItem(FormExecutionKind.Create)));
        }

        [Fact]
        public void SwitchingToBackstageShowsTheUserBoardThroughTheBackstageService()
        {
            var backstageService = new Stub<IBackstageService>();
            BackstageService.SetBackstageServiceInstance(backstageService.Object);
            var settings = new Stub<IBackstageContentSettings>().With("BackstageContentKind", BackstageContentKind.ShowUserBoard);
            var application = new Stub<IApplication>()
                .With("ApplicationSettings", new Stub<IApplicationSettings>().With("BackstageContentSettings", settings.Object).Object)
                .With("Backstage", new Stub<IBackstage>().With("IsUserBoardVisible", false).Object)
                .With("WorkspaceIsVisible", true);
            ApplicationService.SetApplicationServiceInstance(new Stub<IApplicationService>().With("Application", application.Object).Object);
            WpfViewService.PaneService = new Stub<IWpfPaneService>().Object;

            new WorkspaceMenuViewSwitchToBackstageCommand().Execute(null, null);

            Assert.Equal(new List<string> { "LoadUserBoard" }, backstageService.Calls);
            Assert.Equal(false, application.Values["WorkspaceIsVisible"]);
        }
    }
}
