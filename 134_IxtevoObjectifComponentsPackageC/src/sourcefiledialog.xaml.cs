using Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Properties;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageXaml.Dialogs
{
  /// <summary>
  /// Dialog for displaying and editing a Source File
  /// </summary>
  public partial class SourceFileDialog
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public SourceFileDialog()
    {
      // Fields and the save buttons are wired by bindings in the XAML; there are no handlers here.
      this.InitializeComponent();
    }
  }
}
