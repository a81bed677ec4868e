/*
 * Holds the dialog open and swallows key presses while either of its two save commands is working,
 * both handlers reading IsWorking from the buttons' ViewCommand instances.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for SignalPropertyDialog.xaml
/// </summary>
public partial class SignalPropertyDialog
{
    public SignalPropertyDialog()
    {
        InitializeComponent();
    }

    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Both commands must be ViewCommand instances; this handler has no null guard, unlike the
        // closing one.
        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            e.Handled = true;
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Missing buttons or commands let the close go ahead unchecked.
        if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
        {
            return;
        }

        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Closing is refused only while a save command is working.
            e.Cancel = true;
        }
    }
}
