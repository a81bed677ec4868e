/*
 * Code-behind for a dialog whose only logic is the OK handler, which accepts the dialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for BlockValueTypePropertyDialog.xaml
/// </summary>
public partial class BlockValueTypePropertyDialog
{
    public BlockValueTypePropertyDialog()
    {
        InitializeComponent();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        // A true result tells the caller that opened the dialog with ShowDialog that the user
        // confirmed.
        DialogResult = true;
    }
}
