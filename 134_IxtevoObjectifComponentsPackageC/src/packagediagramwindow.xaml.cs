using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// The package diagram (PackageDiagramWindowModel) as the document host shows it: its package nodes
  /// placed by their position and size.
  /// </summary>
  public partial class PackageDiagramWindow : UserControl
  {
    public PackageDiagramWindow()
    {
      this.InitializeComponent();
    }
  }
}
