using System.Windows;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing a Package Diagram.
  /// </summary>
  public partial class PackageDiagramDialog
  {

    /// <summary>
    /// Constructor
    /// </summary>
    public PackageDiagramDialog()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Close button click handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult to true closes a modally shown dialog and tells the caller to accept
      // the diagram.
      this.DialogResult = true;
    }
  }
}
