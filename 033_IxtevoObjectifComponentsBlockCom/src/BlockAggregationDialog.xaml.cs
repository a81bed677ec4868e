/*
 * Sets DialogResult to true when OK is handled; for a window opened with ShowDialog this also
 * closes it.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs;

public partial class BlockAggregationDialog
{
    public BlockAggregationDialog()
    {
        InitializeComponent();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
