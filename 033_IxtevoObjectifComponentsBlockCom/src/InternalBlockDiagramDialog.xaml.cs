/*
 * Code-behind whose OK handler sets DialogResult to true, which accepts and closes a window shown
 * modally.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

/// <summary>
///     Interaction logic for InternalBlockDiagramDialog.xaml
/// </summary>
public partial class InternalBlockDiagramDialog
{
    public InternalBlockDiagramDialog()
    {
        InitializeComponent();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        // The caller can read true from ShowDialog to know OK was chosen.
        DialogResult = true;
    }
}
