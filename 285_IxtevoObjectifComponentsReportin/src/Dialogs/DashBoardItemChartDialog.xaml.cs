/*
 * Code-behind for the chart item dialog. It cancels any attempt to close the window while the save
 * button's ViewCommand reports IsWorking. If the button or its command is missing, the window
 * closes normally.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
    public partial class DashBoardItemChartDialog
    {
        public DashBoardItemChartDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Closing(object? sender, CancelEventArgs e)
        {
            if (SaveButton is null || SaveButton.Command is null)
            {
                return;
            }

            if ((ViewCommand)SaveButton.Command is { IsWorking: true })
            {
                e.Cancel = true;
            }
        }
    }
}
