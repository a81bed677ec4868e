using System.Windows;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog of a new package node (PackageNodeDialogModel), which the package diagram's AddPackageNodeStateMachine opens.
  /// </summary>
  public partial class PackageNodeDialog
  {
    public PackageNodeDialog()
    {
      this.InitializeComponent();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult to true closes the modal dialog and makes ShowDialog return true.
      this.DialogResult = true;
    }
  }
}
