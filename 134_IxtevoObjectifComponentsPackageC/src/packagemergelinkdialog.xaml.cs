using System.Windows;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog of a package merge link (PackageMergeLinkDialogModel), which PackageMergeLinkViewEditCommand opens.
  /// </summary>
  public partial class PackageMergeLinkDialog
  {
    public PackageMergeLinkDialog()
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
