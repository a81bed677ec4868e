/*
 * Tests how the workspace arranges its panes. It covers the content container and its content
 * pane, where browser and navigation panes go on desktop and web clients, and opening a pane from
 * a menu. It also covers the rules for vertical splits, removal of empty panes, splitting off a
 * document and closing all other documents. Each test builds a fresh workspace through
 * NewWorkspace and fills panes with OutputViewModel contents from NewContent.
 * RiaServiceConnection.ClientKind is static, so the tests that set it decide which layout the
 * open-pane commands produce for that run.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaFramework.Client.Tests;
using Xunit;

namespace WorkspaceViewModels.Tests
{
    public class WorkspacePaneTests
    {
        public WorkspacePaneTests()
        {
            Client.Start();
            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
        }

        private static WorkspaceViewModel NewWorkspace()
        {
            var workspace = new WorkspaceViewModel();
            // InitNew with null arguments is enough here, and the workspace starts with no panes,
            // as the pane counts below show.
            workspace.InitNew(null, null);
            return workspace;
        }

        private static ViewModel NewContent()
        {
            var content = new OutputViewModel();
            content.InitNew(null, null);
            return content;
        }

        [Fact]
        public void ContentPaneIsMadeOnceInsideOneContentContainer()
        {
            var workspace = NewWorkspace();

            // Calling twice must give the same pane, because the second call finds the existing
            // one instead of adding another.
            var first = workspace.GetOrCreateContentPane();
            var second = workspace.GetOrCreateContentPane();

            Assert.Same(first, second);
            // The content pane is not a direct workspace pane. It is the only child of a
            // ContentContainer pane.
            var container = Assert.Single(workspace.WorkspacePanes);
            Assert.Equal(WorkspacePaneKind.ContentContainer, container.PaneKind);
            Assert.Same(first, Assert.Single(container.WorkspacePanes));
            Assert.Equal(WorkspacePaneKind.Content, first.PaneKind);
        }

        [Fact]
        public void DesktopBrowserGoesRightOfTheNavigationPane()
        {
            // On the desktop client the browser and the navigation content each get their own
            // pane.
            RiaServiceConnection.ClientKind = ClientKind.Client;
            var workspace = NewWorkspace();

            var browser = new WorkspaceViewOpenBrowserPaneCommand().Init(workspace, NewContent(), null);
            var navigation = new WorkspaceViewOpenNavigationPaneCommand().Init(workspace, NewContent(), null);

            // Ordering by Position puts navigation first even though the browser was opened first,
            // so the browser's place does not follow opening order.
            var panes = workspace.WorkspacePanes.OrderBy(p => p.Position).ToList();
            Assert.Equal(2, panes.Count);
            Assert.Same(navigation.ParentViewModel, panes[0]);
            Assert.Same(browser.ParentViewModel, panes[1]);
        }

        [Fact]
        public void WebClientBrowserSharesTheNavigationPane()
        {
            // On the web client both commands place their contents in one pane, so the two
            // contents share a parent.
            RiaServiceConnection.ClientKind = ClientKind.WebClient;
            var workspace = NewWorkspace();

            var browser = new WorkspaceViewOpenBrowserPaneCommand().Init(workspace, NewContent(), null);
            var navigation = new WorkspaceViewOpenNavigationPaneCommand().Init(workspace, NewContent(), null);

            Assert.Same(navigation.ParentViewModel, browser.ParentViewModel);
        }

        // A menu click hands the command its view, not a content: the pane of the command's kind opens.
        [Fact]
        public void AMenuClickOpensThePaneOfItsKind()
        {
            var workspace = NewWorkspace();

            ((IViewModelCommand)new WorkspaceViewOpenNavigationPaneCommand()).Execute(workspace, "view");

            // A string argument instead of a content still creates exactly one pane, of Navigation
            // kind.
            Assert.Equal(WorkspacePaneKind.Navigation, Assert.Single(workspace.WorkspacePanes).PaneKind);
        }

        [Fact]
        public void OutputContentCannotBeSplitVertically()
        {
            var workspace = NewWorkspace();
            // The output content sits in an Output pane inside the content container, and the
            // document sits in the content pane. Only the pane kind differs, and that alone
            // decides whether the split may run.
            var output = workspace.GetOrCreateContentContainerPane().CreateWorkspacePane(WorkspacePaneKind.Output).CreatePaneContent(NewContent());
            var document = workspace.GetOrCreateContentPane().CreatePaneContent(NewContent());
            var command = new WorkspacePaneContentViewSplitVerticalCommand();

            Assert.False(command.CanExecute(output));
            Assert.True(command.CanExecute(document));
        }

        [Fact]
        public void EmptyPaneGoesButAnEmptyCenterPaneStays()
        {
            var workspace = NewWorkspace();
            var center = workspace.CreateWorkspacePane(WorkspacePaneKind.CenterPane);
            var output = workspace.CreateWorkspacePane(WorkspacePaneKind.Output);
            var removed = new List<WorkspacePaneViewModel>();

            // Both panes are empty. The CenterPane kind is kept, so only the Output pane lands in
            // removed and leaves the workspace.
            WorkspacePaneService.RemovePaneIfEmpty(center, removed);
            WorkspacePaneService.RemovePaneIfEmpty(output, removed);

            Assert.Same(output, Assert.Single(removed));
            Assert.Same(center, Assert.Single(workspace.WorkspacePanes));
        }

        // Splitting off the middle one of three documents hands back that document in its new pane.
        [Fact]
        public void SplittingOffADocumentReturnsThatDocument()
        {
            var documents = NewWorkspace().GetOrCreateContentPane();
            documents.CreatePaneContent(NewContent());
            var middle = documents.CreatePaneContent(NewContent());
            documents.CreatePaneContent(NewContent());

            // The result is a new pane content in a new pane, so the test compares the wrapped
            // content and not the pane content object.
            var moved = WorkspacePaneService.SplitPaneIntoSubPanes(documents, middle);

            Assert.Same(middle.Content, moved.Content);
        }

        [Fact]
        public void CloseAllButThisClosesTheOtherDocumentsOfEverySplitAndKeepsTheNavigation()
        {
            var workspace = NewWorkspace();
            var documents = workspace.GetOrCreateContentPane();
            var kept = documents.CreatePaneContent(NewContent());
            documents.CreatePaneContent(NewContent());
            var split = documents.CreatePaneContent(NewContent());
            // The navigation content lives in its own pane, apart from the document panes.
            var navigation = workspace.GetOrCreateWorkspacePane(WorkspacePaneKind.Navigation).CreatePaneContent(NewContent());
            // The client's command handler runs a pane content's menu command through IViewModelCommand.
            ((IViewModelCommand)new WorkspacePaneContentViewSplitVerticalCommand()).Execute(split, null);
            // After the split, exactly one pane of Content kind must sit directly under the
            // workspace.
            Assert.Single(workspace.WorkspacePanes, pane => pane.PaneKind == WorkspacePaneKind.Content);

            ((IViewModelCommand)new WorkspacePaneContentViewCloseAllButThisCommand()).Execute(kept, null);

            // Both sides are ordered by InstanceId, so the workspace's listing order does not
            // matter. Only the kept document and the navigation content survive, which means the
            // other document was closed, and so was the split one.
            Assert.Equal(new[] { kept, navigation }.OrderBy(content => content.InstanceId), workspace.GetAllWorkspacePaneContents().OrderBy(content => content.InstanceId));
            // Once the split pane has lost its document, no Content pane is left directly under
            // the workspace.
            Assert.DoesNotContain(workspace.WorkspacePanes, pane => pane.PaneKind == WorkspacePaneKind.Content);
        }
    }
}
