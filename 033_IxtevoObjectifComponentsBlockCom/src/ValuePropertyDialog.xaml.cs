/*
 * Swallows key presses in the dock panel and refuses to close the window while either save command
 * reports IsWorking, so an unfinished save cannot be interrupted from the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for ValuePropertyDialog.xaml
/// </summary>
public partial class ValuePropertyDialog
{
    public ValuePropertyDialog()
    {
        InitializeComponent();
    }

    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Reads IsWorking through null-forgiving ViewCommand casts, so both buttons must have such
        // commands bound.
        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            e.Handled = true;
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Without both buttons and both commands the window may close as usual.
        if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
        {
            return;
        }

        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Cancel is set only when a save command is working.
            e.Cancel = true;
        }
    }
}
