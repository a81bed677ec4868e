/*
 * Code-behind for the dashboard dialog. Closing the window is cancelled while the save button's
 * ViewCommand reports IsWorking. The OK handler sets DialogResult to true, which closes a dialog
 * shown with ShowDialog with a positive result.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
    public partial class DashBoardDialog
    {
        public DashBoardDialog()
        {
            this.InitializeComponent();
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

        void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
