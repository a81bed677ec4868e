/*
 * Keeps the KPI item dialog from being used while its save command runs. While the save button's
 * ViewCommand reports IsWorking, key presses in the dock panel are swallowed and closing the
 * window is cancelled.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
    public partial class DashBoardItemKPIDialog
    {
        public DashBoardItemKPIDialog()
        {
            this.InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object? sender, KeyEventArgs e)
        {
            // Marking the preview event handled stops the key before any control inside the panel
            // receives it.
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
