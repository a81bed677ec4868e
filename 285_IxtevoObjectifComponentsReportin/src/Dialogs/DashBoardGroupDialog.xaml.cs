/*
 * Keeps the dashboard group dialog from being used while its save command runs. While the save
 * button's ViewCommand reports IsWorking, attempts to close the window are cancelled and key
 * presses inside the dock panel are swallowed.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
        public partial class DashBoardGroupDialog
        {
            public DashBoardGroupDialog()
            {
                this.InitializeComponent();
            }

            private void DockPanel_PreviewKeyDown(object? sender, KeyEventArgs e)
            {
                // Handling the preview (tunnelling) event stops the key before any child control
                // or key binding inside the panel sees it, so no keyboard shortcut can start
                // another action mid-save.
                if ((ViewCommand)this.SaveButton.Command is { IsWorking: true })
                {
                    e.Handled = true;
                }
            }

            private void Window_Closing(object? sender, CancelEventArgs e)
            {
                if (this.SaveButton is null || this.SaveButton.Command is null)
                {
                    return;
                }

                if ((ViewCommand)this.SaveButton.Command is { IsWorking: true })
                {
                    e.Cancel = true;
                }
            }
        }
}
