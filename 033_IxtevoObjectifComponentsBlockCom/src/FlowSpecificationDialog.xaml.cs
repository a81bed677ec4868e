/*
 * Keeps the dialog from taking keys or closing while its save or save-and-new command is still
 * running. Both handlers read IsWorking from the two buttons' commands cast to ViewCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for FlowSpecificationDialog.xaml
/// </summary>
public partial class FlowSpecificationDialog
{
    public FlowSpecificationDialog()
    {
        InitializeComponent();
    }

    private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Both buttons' commands must be ViewCommand instances here, since the null-forgiving
        // casts are dereferenced without a null check.
        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Handling the preview event stops the key from reaching any control inside the dock
            // panel.
            e.Handled = true;
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // If either button or its command is absent, the window closes without the IsWorking
        // check.
        if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
        {
            return;
        }

        if ((SaveAndNewButton.Command as ViewCommand)!.IsWorking || (SaveButton.Command as ViewCommand)!.IsWorking)
        {
            // Cancelling keeps the window open until both commands report they are no longer
            // working.
            e.Cancel = true;
        }
    }
}
