/*
 * Tests two workspace commands against recorders. The first decides whether a form command item
 * may run, depending on its form's execution kind. The second switches to the backstage, which
 * must load the user board and hide the workspace. The constructor starts the test client and
 * installs a dummy view model cache and localization services. It does this for every test, before
 * any view model is created.
 */
using System.Linq;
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

        /// <summary>
        /// Builds a create-with-form command item for form 7, with a package context element opened
        /// for creation, so only the form's execution kind differs between calls.
        /// </summary>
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

            // An item whose kind defers to the client's flag must not run, while the same item
            // with an explicit Create kind may.
            Assert.False(command.CanExecute(FormItem(FormExecutionKind.UseFormExecutionKindFlagOfClient)));
            Assert.True(command.CanExecute(FormItem(FormExecutionKind.Create)));
        }

        [Fact]
        public void SwitchingToBackstageShowsTheUserBoardThroughTheBackstageService()
        {
            var backstageService = new Recorder<IBackstageService>();
            BackstageService.SetBackstageServiceInstance(backstageService.Object);
            // The recorders are set up so the application's settings report ShowUserBoard as the
            // backstage content kind. The backstage reports that the user board is not yet
            // visible.
            var settings = new Recorder<IBackstageContentSettings>().On("get_BackstageContentKind", a => BackstageContentKind.ShowUserBoard).Object;
            var applicationSettings = new Recorder<IApplicationSettings>().On("get_BackstageContentSettings", a => settings).Object;
            var backstage = new Recorder<IBackstage>().On("get_IsUserBoardVisible", a => false).Object;
            var application = new Recorder<IApplication>().On("get_ApplicationSettings", a => applicationSettings).On("get_Backstage", a => backstage);
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application.Object).Object);
            // The pane service gets a recorder with nothing set up, and no call on it is checked.
            WpfViewService.PaneService = new Recorder<IWpfPaneService>().Object;

            new WorkspaceMenuViewSwitchToBackstageCommand().Execute(null, null);

            // Exactly one call, LoadUserBoard, must reach the backstage service. The application
            // must receive exactly one set of WorkspaceIsVisible, with the value false.
            Assert.Equal(new[] { "LoadUserBoard" }, backstageService.Calls.Select(c => c.Key));
            Assert.Equal(false, Assert.Single(Assert.Single(application.CallsOf("set_WorkspaceIsVisible"))));
        }
    }
}
