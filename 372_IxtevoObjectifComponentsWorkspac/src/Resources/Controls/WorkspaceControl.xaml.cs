/*
 * Code-behind for the workspace's docking area. Floating tool windows get dock-manager-drawn
 * chrome and an attached event manager, and each pane's options menu is extended before it opens.
 * A "close all" entry appears when more than one document pane exists. A "go to definition" entry
 * with a separator appears when the active pane's view model allows it. That view model is kept in
 * a static field between the menu opening and the click, so the click acts on the pane that was
 * active when the menu opened.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Controls
{
    public partial class WorkspaceControl : UserControl
    {   
        private const string CloseAll_LocalizationKey = "WorkspacePaneContentView_CloseAll";
        private const string GotoDefinition_LocalizationKey = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands.WorkspacePaneContentViewGotoDefinitionCommand";
        /// <summary>
        /// These service and operation identifiers are passed unchanged to GotoDefinitionService
        /// for the navigation.
        /// </summary>
        private const string GotoServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string GotoOperationId = "QueryBrowserForGotoSemanticElement";
        /// <summary>
        /// Static, so every WorkspaceControl instance shares it; each menu opening overwrites it.
        /// </summary>
        private static ViewModel activePaneContext;

        public WorkspaceControl()
        {
            InitializeComponent();
        }

        private void MainDockingManager_ToolWindowLoaded(object sender, PaneToolWindowEventArgs e)
        {
            // The dock manager draws the floating window's frame instead of the operating system.
            e.Window.UseOSNonClientArea = false;
            // A floating pane's window is a root of its own, as the dialogs 283's ViewService opens: the
            // state machines its views list reach the event manager attached to it.
            Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager.AttachEventManagerIfNone(e.Window);
        }

        private void ContentPane_OptionsMenuOpening(object sender, PaneOptionsMenuOpeningEventArgs e)
        {
            // Only panes in the document area count, which matches what CloseAll_Click closes.
            var contentPanes = ((WpfPaneService)CoreViewServices.WpfViewService.PaneService).GetAllPanes().Where(pane => pane.PaneLocation == PaneLocation.Document).ToList();
            if (contentPanes.Count > 1)
            {
                var closeAllMenuItem = InitMenuItem(CloseAll_LocalizationKey);
                closeAllMenuItem.Click += CloseAll_Click;
                e.Items.Insert(1, closeAllMenuItem);
            }

            // Cleared first so that a click can't act on the view model from an earlier menu when
            // the current active pane has none.
            activePaneContext = null;
            ViewModel viewModelToClose = (MainDockingManager.ActivePane as FrameworkElement)?.DataContext as ViewModel;
            if (viewModelToClose == null)
            {
                return;
            }

            activePaneContext = viewModelToClose;


            if (!WorkspacePaneContentViewGotoDefinitionCommand.CanShowGotoDefinition(activePaneContext))
            {
                return;
            }

            var gotoItemMenu = InitMenuItem(GotoDefinition_LocalizationKey);
            gotoItemMenu.Click += GotoItem_Click;
            // When "close all" sits at index 1, the goto entry goes to 3, otherwise to 1. The
            // separator is then inserted at the same index, which pushes the goto entry down by
            // one so the separator sits directly above it. Without "close all", for example, the
            // separator ends at 1 and the goto entry at 2.
            int insertIdx = contentPanes.Count > 1 ? 3 : 1;
            e.Items.Insert(insertIdx, gotoItemMenu);

            var separator = new Separator();
            separator.SetResourceReference(FrameworkElement.StyleProperty, XamDockManager.MenuItemSeparatorStyleKey);
            e.Items.Insert(insertIdx, separator);
        }

        private void GotoItem_Click(object sender, RoutedEventArgs e)
        {
            if (activePaneContext == null)
            {
                return;
            }

            try
            {
                // A null id means there is nothing to navigate to. Any exception from the lookup
                // or the navigation is caught, and the click then has no further effect.
                var gotoEntity = WorkspacePaneContentViewGotoDefinitionCommand.GetGotoEntityId(activePaneContext);
                if (gotoEntity == null)
                {
                    return;
                }

                GotoDefinitionService.GotoDefinition(activePaneContext, gotoEntity, GotoServiceId, GotoOperationId,
                    new List<ViewModel>(), false, null, true, false);
            }
            catch
            {
            }
        }

        private void CloseAll_Click(object sender, RoutedEventArgs e)
        {
            // The document panes are collected into a list before any is closed, so removals don't
            // change the sequence being iterated.
            foreach (var pane in ((WpfPaneService)CoreViewServices.WpfViewService.PaneService).GetAllPanes().Where(pane => pane.PaneLocation == PaneLocation.Document).ToList())
            {
                // RemovePane makes the close command remove each pane from the dock manager.
                pane.CloseAction = PaneCloseAction.RemovePane;
                pane.ExecuteCommand(ContentPaneCommands.Close);
            }
        }

        private static MenuItem InitMenuItem(string localizationKey)
        {
            return new MenuItem { Header = CoreViewServices.LocalizationService.Localize(localizationKey) };
        }
    }
}
