/*
 * Blocks key presses and window closing while either of the two save commands is still working, so
 * a running save is not cut short by the user.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for GeneralisationSetDialog.xaml
/// </summary>
public partial class GeneralisationSetDialog
{
    public GeneralisationSetDialog()
    {
        InitializeComponent();
    }

    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Each button's command is expected to be a ViewCommand; neither the cast nor the command
        // is checked for null in this handler.
        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            e.Handled = true;
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The closing handler tolerates missing buttons or commands and then lets the window
        // close.
        if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
        {
            return;
        }

        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Setting Cancel while a save runs leaves the window open; the user can close it after
            // the command finishes.
            e.Cancel = true;
        }
    }
}
