/*
 * Stops keys and window closing while the save or save-and-new command of the dialog reports
 * IsWorking, through two handlers that read the same two commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for SignalDialog.xaml
/// </summary>
public partial class SignalDialog
{
    public SignalDialog()
    {
        InitializeComponent();
    }

    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Commands are cast to ViewCommand with the null-forgiving operator, so both buttons need
        // one bound.
        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Closing with no buttons or commands present is allowed without checking IsWorking.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
        {
            return;
        }

        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Cancelling keeps the dialog open while either save is running.
            e.Cancel = true;
        }
    }
}
