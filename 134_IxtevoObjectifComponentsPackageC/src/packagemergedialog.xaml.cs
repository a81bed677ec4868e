using System.Windows;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Code behind of Package Merge Dialog
  /// </summary>
  public partial class PackageMergeDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageMergeDialog()
    {
      // Fields are edited through bindings declared in the XAML.
      this.InitializeComponent();
    }

    /// <summary>
    /// Close button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult to true closes the modal dialog and reports acceptance of the merge.
      this.DialogResult = true;
    }
  }
}
